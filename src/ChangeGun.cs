/*
 * Lays a set of child gun transforms out on an arc around this object and tweens them in and out.
 * Awake gathers the children and works out the spacing. Start folds every gun to the center at
 * zero scale. show(index) fans out all guns except one onto a circle of radius Radius, and hide()
 * folds the same guns back. hide() skips the index that the last show call stored, so it is meant
 * to follow show.
 */
using UnityEngine;

public class ChangeGun : MonoBehaviour {
	
	Transform[] Guns;
	
	int gunCount;
	
	public bool isShow = false;
	
	public Vector2 Angle;
	
	float deltaAngle;
	
	float deltaRadian;
	float radianStart;
	float radianEnd;
	
	int indexNotShow;
	float time = 0.5f;
	
	float Radius = 3.7f;
	
	void Awake() {
		gunCount = transform.childCount;
		Guns = new Transform[gunCount];
		for (int i=0;i<gunCount;i++) Guns[i] = transform.GetChild(i);
		
		radianStart = getRadian(Angle.x);
		radianEnd = getRadian(Angle.y);
		
		// The span is split into gunCount-2 steps because one gun is always left out, which leaves
		// gunCount-1 guns, from Angle.x to Angle.y inclusive; e.g. 5 children and Angle (0,180)
		// give steps of 60°, so guns sit at 0, 60, 120 and 180.
		deltaRadian = (radianEnd - radianStart)/(gunCount-2);
		deltaAngle = (this.Angle.y-this.Angle.x)/ (gunCount - 2);
	}
	
	// Use this for initialization
	void Start () {
		for (int i=0;i<gunCount;i++) {
			Transform Gun = Guns[i];
			float angle0 = Angle.x + deltaAngle * i;
			
			Gun.localPosition = Vector3.zero;
			Gun.localScale = Vector3.zero;
			
			// Guns start collapsed at the pivot, rotated +90° from their slot angle, which matches
			// the pose hide tweens back to.
			Gun.localEulerAngles = new Vector3(0, 0, angle0 + 90);
		}
		transform.rotation = Quaternion.identity;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void show(int indexNotShow) {
		isShow = true;
		
		this.indexNotShow = indexNotShow;
		
		// j counts only the guns that are shown, so the skipped index leaves no gap in the arc.
		int j = 0;
		for (int i=0;i<gunCount;i++) {
			if (i == indexNotShow) continue;
			Transform Gun = Guns[i];
			
			float angle0 = Angle.x + deltaAngle * j;
			float radian = radianStart + deltaRadian * j;
			
			// Positions are local offsets on a circle of radius 3.7; an angle of 90° gives (0,
			// 3.7).
			Vector2 PosAim = getPos(radian);
			Vector3 ScaleAim = new Vector3(1.6f, 1.6f, 1);
			Vector3 EulerAim = new Vector3(0, 0, angle0 - 90);
			Custom.TweenTransform.Begin(Gun.gameObject, time, PosAim, ScaleAim, EulerAim);
			j++;
		}
	}
	
	public void hide() {
		isShow = false;
		
		int j = 0;
		for (int i=0;i<gunCount;i++) {
			// Uses the index stored by the last show; before any show it is 0, so the first child
			// is skipped.
			if (i == indexNotShow) continue;
			Transform Gun = Guns[i];
			
			float angle0 = Angle.x + deltaAngle * j;
			
			Vector2 PosAim = Vector3.zero;
			Vector3 ScaleAim = Vector3.zero;
			Vector3 EulerAim = new Vector3(0, 0, angle0 + 90);
			Custom.TweenTransform.Begin(Gun.gameObject, time, PosAim, ScaleAim, EulerAim);
			j++;
		}
	}
	
	Vector2 getPos(float radian) {
		return new Vector2(Radius * Mathf.Cos(radian), Radius * Mathf.Sin(radian));
	}
	
	float getRadian(float angle) {
		return angle * Mathf.PI / 180;
	}
	
	void setActive(bool isActive) {
		for (int i = 0; i < gunCount; i++) {
			Guns[i].gameObject.SetActive(isActive);
		}
	}
}
