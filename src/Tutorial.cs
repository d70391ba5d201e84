/*
 * Destroys the assigned tut object when this is clicked.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour {

	public GameObject tut;


	void OnClick(){
	
		Destroy (tut);
	
	}
}
