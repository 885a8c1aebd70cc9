/*
 * A MonoBehaviour whose Start and Update hooks are empty and which holds no state.
 */
using UnityEngine;

public class FishHistory : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
