/*
 * Shows one level as locked or playable from Level's unlocked count for the current map and
 * vehicle type, and starts that level when clicked.
 */
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    public GameObject locked;
    public GameObject text;
    public int id;
    public bool canplay = false;

    public void RefreshState()
    {
        // The count is the number of open levels: with a count of 3, ids 0 to 2 are playable and
        // id 3 is locked.
        if (Level.GetUnlockedLevels(Level.map, Level.vehicle_type) > id)
        {
            enabled = true;
            locked.SetActive(false);
            text.SetActive(true);
            canplay = true;
        }
        else
        {
            enabled = false;
            locked.SetActive(true);
            text.SetActive(false);
            canplay = false;
        }
    }

    // a click on a playable level starts it through the loading scene
    void OnClick()
    {
        if (canplay)
        {
            // Level.level and Level.loadGame are set before LoadLevel, so they carry the chosen
            // level into the next scene.
            Level.level = id;
            Level.loadGame = 1;
            Application.LoadLevel("LoadGameplay");
        }
    }
}
