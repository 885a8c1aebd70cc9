/*
 * Holds one inspector-assigned GameObject reference and has no behaviour.
 */
using UnityEngine;

public class TabCustom : MonoBehaviour {
	
	[SerializeField] public GameObject list; 
}
