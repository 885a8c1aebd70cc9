using UnityEngine;

public class BaseController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	virtual
	 public void Init(){
		
		AudioSource a = gameObject.GetComponent<AudioSource> ();
		if (a != null) {
			// Sound is muted only when the stored "sound" preference (AppConfig.Effect) is 0. A
			// missing key also reads as 0, so sound starts muted until the settings are saved.
			if(PlayerPrefs.GetInt("sound") == 0){
				a.mute = true;
			}else{
				a.mute = false;
			}

			a.Play ();
		}
	}
}
