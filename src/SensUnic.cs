/*
 * Hides the assigned object when DisableIntersiz is called; does nothing if none is assigned.
 */
using UnityEngine;

public class SensUnic : MonoBehaviour
{
    public GameObject interzi_to_disable;


    public void DisableIntersiz()
    {
        if (interzi_to_disable != null)
        {
            interzi_to_disable.SetActive(false);
        }
    }
}
