/*
 * Stores a bomb count and mirrors it in its label each time the count is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BomdItemComponent : MonoBehaviour {

	[SerializeField]
	Text LblNumbBomd;

	public int numbBomd;

	public void setNumbetBomd(int _count){

		numbBomd = _count;
		LblNumbBomd.text = numbBomd.ToString();
	}
}
