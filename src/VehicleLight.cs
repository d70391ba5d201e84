/*
 * Switches one lamp between its on and off look by swapping mesh materials and toggling flare
 * objects. After InitCarMod, an instantiated halo flare replaces the single-material swap.
 */
using UnityEngine;

public class VehicleLight : MonoBehaviour 
{
    public Material matOn;
    public Material matOff;
    public bool doubleMat = false;
    public bool has_flares = false;
    public bool halo = false;
    public GameObject[] flares;

    //*************************
	public void TurnLight(bool on)
	{
        if (doubleMat == true)
        {
            // A new two-element array fills both slots with the same material, replacing whatever
            // slots the renderer had.
            MeshRenderer mesh_ren = this.GetComponent<MeshRenderer>();
            Material[] mats = new Material[2];
            if (on == true) for (int i = 0; i < mats.Length; i++) mats[i] = matOn;
            else for (int i = 0; i < mats.Length; i++) mats[i] = matOff;

            mesh_ren.materials = mats;
        }
        else
        {
            // Once InitCarMod sets halo, the mesh material is left alone and only the flares
            // change.
            if (halo == false)
            {
                if (on == true) this.GetComponent<MeshRenderer>().material = matOn;
                else this.GetComponent<MeshRenderer>().material = matOff;
            }
        }

        //has flares
        if (has_flares)
        {
            for (int i = 0; i < flares.Length; i++)
            {
                if (on == true)
                {
                    flares[i].SetActive(true);
                }
                else
                {
                    flares[i].SetActive(false);
                }
            }
        }
	}

    //*******************************************
    public void InitCarMod(Vector3 pos, int color)
    {
        flares = new GameObject[1];
        // Loads the prefab "halo" plus the number (3 gives "halo3") at pos and parents it to this
        // lamp so it moves with it. Any previous flares array is replaced.
        flares[0] = (GameObject)Instantiate(Resources.Load("halo" + color.ToString()), pos, Quaternion.identity);
        flares[0].transform.parent = this.transform;
        halo = true;
        
        has_flares = true;
    }
}
