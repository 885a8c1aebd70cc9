/*
 * Lets the player drop a bomb that uses up one of their bombs, spawns an explosion effect and
 * kills fish within a radius, then snaps back to where it started. Start also sizes the Bg and
 * Border UI squares so that they match the blast circle on screen.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
	private Vector3 default_pos;
	private Vector3 delta_pos;
	public PlayOffline playOffline;
	public float radius;
	public Canvas canvas;
	public GameObject Bg;
	public GameObject Border;

	[SerializeField]
	private GameObject BomdExplore;	 

	// Use this for initialization
	void Start () {
		default_pos = transform.position;
		// The orthographic size is half the view height in world units, so the result is the blast
		// diameter in canvas units. For example, radius 2, size 5 and canvas height 1000 give 0.4
		// × 1000 = 400.
		float camera_scale = radius/Camera.main.orthographicSize;
		float size = canvas.GetComponent<RectTransform>().rect.height*camera_scale;
		Bg.GetComponent<RectTransform>().sizeDelta = new Vector2 (size, size);
		Bg.SetActive (false);
		Border.GetComponent<RectTransform> ().sizeDelta = new Vector2 (size, size);
		Border.SetActive (false);
	}
	// Update is called once per frame
	void Update () {
		
	}

	public void Boom(){
		// With no bombs left, the bomb only returns to its start position.
		if(BaseGameController.myPlayer.numbBomd <= 0 ){
			transform.position = default_pos;
			return;
		}
		BaseGameController.myPlayer.numbBomd--;
		playOffline.UpdateItemCount();
		Instantiate(BomdExplore, transform.position, Quaternion.identity);
		Vector3 pos =  this.transform.position;
		// The shifted bit limits the search to colliders on the Fish layer, and of those only
		// objects tagged FISH_0 are killed.
		Collider2D[] col = Physics2D.OverlapCircleAll(pos, radius, 1 << LayerMask.NameToLayer("Fish"));
		Debug.Log("------------------------"+col.Length.ToString());
		foreach (var collider in col) {
			Debug.Log("----------------"+collider.GetComponent<FishController>().fishData.fishID);
			if(collider.gameObject.tag == "FISH_0"){
				collider.GetComponent<FishController>().DieBecauseBoom(pos,radius);
			}
		}
		transform.position = default_pos;
	}
}
