/*
 * Animates a walking pedestrian and marks its crossing trigger while it stands inside. It becomes
 * a physics ragdoll when a collider tagged Car enters its trigger.
 */
using UnityEngine;

public class WalkHuman : MonoBehaviour 
{
    public Animation anim;
    private Rigidbody[] rigids;

    private bool is_ragdoll = false;

    public iMove iMoveScript;

    public GameObject trigger_masini;

    void Start()
    {
        // Child rigidbodies are gathered once and kept kinematic, so animation moves the body
        // until a hit.
        rigids = GetComponentsInChildren<Rigidbody>();
        MakeKinematic(true);
        trigger_masini.GetComponent<Collider>().tag = "Untagged";
    }

	void LateUpdate () 
    {
        if(is_ragdoll == false)
        {
            if (anim.isPlaying == false)
                anim.Play();
        }
        else
        {
            anim.Stop();
        }

        // Retagged every frame: "trecere_pietoni", which Vehicle penalizes, while the pedestrian's
        // position is inside the collider's bounds, and "Untagged" otherwise.
        if (trigger_masini.GetComponent<Collider>().bounds.Contains(transform.position))
        {
            trigger_masini.GetComponent<Collider>().tag = "trecere_pietoni";
        }
        else
        {
            trigger_masini.GetComponent<Collider>().tag = "Untagged";
        }
	}

    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Car")
        {
            Debug.Log("entered");
            anim.Stop();
            anim.enabled = false;
            iMoveScript.Stop();
            // The movement script is destroyed so it can no longer move the body. Releasing the
            // rigidbodies afterwards lets physics take over.
            Destroy(iMoveScript);
            is_ragdoll = true;
            MakeKinematic(false);
            
        }
    }

    void MakeKinematic(bool onOff)
    {
        foreach (Rigidbody rigid in rigids)
        {
            rigid.isKinematic = onOff;
        }
    }
}
