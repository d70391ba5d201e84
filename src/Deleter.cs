using UnityEngine;

/// <summary>
/// No methods here; the class only carries the to_delete reference.
/// </summary>
public class Deleter : MonoBehaviour 
{
	public GameObject to_delete;	// reference to the GO to destroy
}
