/*
 * Mirrors the unlocked-level counts kept in Level, one per map and vehicle type, into Google Play
 * Games cloud state slots and back. SaveCloudData packs each count into four bytes with
 * BitConverter and hands the slot to the platform. GetCloudData requests the same slots, and
 * OnStateLoaded decodes each reply and writes it back into Level. A slot number encodes both keys:
 * the map index plus 0, 100 or 1000 for vehicle types 0, 1 and 2. When local and server copies
 * conflict, the local bytes win.
 */
using UnityEngine;
using System;
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class CloudData : OnStateLoadedListener
{
    /// <summary>
    /// GetCloudData reads level_buttons from this menu, so it must be set before that call.
    /// </summary>
    private MainMenu mainMenu;

    public CloudData(MainMenu mm)
    {
        mainMenu = mm;
    }

    public void SaveCloudData()
    {
        // Vehicle type 0 uses the bare map index as its slot; a count of 7 is stored as the four
        // bytes of a 32-bit int in the machine's byte order.
        byte[] bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(0, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(0, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(0, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(0, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(1, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(1, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(2, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(2, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(3, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(3, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(4, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(4, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(5, 0));
        (Social.Active as PlayGamesPlatform).UpdateState(5, bytes, this);

        // Vehicle type 1 adds 100 to the map index, so map 2 lands in slot 102.
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(0, 1));
        (Social.Active as PlayGamesPlatform).UpdateState(100, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(1, 1));
        (Social.Active as PlayGamesPlatform).UpdateState(101, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(2, 1));
        (Social.Active as PlayGamesPlatform).UpdateState(102, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(3, 1));
        (Social.Active as PlayGamesPlatform).UpdateState(103, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(4, 1));
        (Social.Active as PlayGamesPlatform).UpdateState(104, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(5, 1));
        (Social.Active as PlayGamesPlatform).UpdateState(105, bytes, this);

        // Vehicle type 2 adds 1000, which OnStateLoaded subtracts again to recover the map index.
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(0, 2));
        (Social.Active as PlayGamesPlatform).UpdateState(1000, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(1, 2));
        (Social.Active as PlayGamesPlatform).UpdateState(1001, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(2, 2));
        (Social.Active as PlayGamesPlatform).UpdateState(1002, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(3, 2));
        (Social.Active as PlayGamesPlatform).UpdateState(1003, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(4, 2));
        (Social.Active as PlayGamesPlatform).UpdateState(1004, bytes, this);
        bytes = BitConverter.GetBytes(Level.GetUnlockedLevels(5, 2));
        (Social.Active as PlayGamesPlatform).UpdateState(1005, bytes, this);
    }

    /// <summary>
    /// Requests the same eighteen slots that SaveCloudData writes, and each reply is handled by
    /// OnStateLoaded.
    /// </summary>
    public void GetCloudData()
    {
        (Social.Active as PlayGamesPlatform).LoadState(0, this);
        (Social.Active as PlayGamesPlatform).LoadState(1, this);
        (Social.Active as PlayGamesPlatform).LoadState(2, this);
        (Social.Active as PlayGamesPlatform).LoadState(3, this);
        (Social.Active as PlayGamesPlatform).LoadState(4, this);
        (Social.Active as PlayGamesPlatform).LoadState(5, this);
        (Social.Active as PlayGamesPlatform).LoadState(100, this);
        (Social.Active as PlayGamesPlatform).LoadState(101, this);
        (Social.Active as PlayGamesPlatform).LoadState(102, this);
        (Social.Active as PlayGamesPlatform).LoadState(103, this);
        (Social.Active as PlayGamesPlatform).LoadState(104, this);
        (Social.Active as PlayGamesPlatform).LoadState(105, this);
        (Social.Active as PlayGamesPlatform).LoadState(1000, this);
        (Social.Active as PlayGamesPlatform).LoadState(1001, this);
        (Social.Active as PlayGamesPlatform).LoadState(1002, this);
        (Social.Active as PlayGamesPlatform).LoadState(1003, this);
        (Social.Active as PlayGamesPlatform).LoadState(1004, this);
        (Social.Active as PlayGamesPlatform).LoadState(1005, this);

        // Each button is refreshed from the values Level holds when this loop runs, and a reply
        // applied later shows only after RefreshState is called again.
        for (int i = 0; i < mainMenu.level_buttons.Length; i++)
        {
            mainMenu.level_buttons[i].RefreshState();
        }
    }

    /// <summary>
    /// Save results are ignored, so a failed UpdateState leaves no trace here.
    /// </summary>
    public void OnStateSaved(bool success, int slot)
    {
    }

    public void OnStateLoaded(bool success, int slot, byte[] data)
    {
        // A failed load leaves the stored count in Level unchanged.
        if (success)
        {
            // Reverses SaveCloudData's encoding by reading the first four bytes as an int, and
            // null or shorter data counts as 0.
            int level = (data != null && data.Length >= 4) ? BitConverter.ToInt32(data, 0) : 0;
            // A count of 0, from empty data or a stored zero, becomes 1, so level id 0 stays
            // playable under LevelButton's count > id test.
            if (level == 0) level = 1;
            // The slot range picks the vehicle type: slot 4 gives map 4 with type 0, slot 103
            // gives map 3 with type 1, and slot 1005 gives map 5 with type 2.
            if (slot < 100)
            {
                Level.SetUnlockedLevels(slot, 0, level);
            }
            else if (slot >= 100 && slot < 1000)
            {
                Level.SetUnlockedLevels(slot - 100, 1, level);
            }
            else
            {
                Level.SetUnlockedLevels(slot - 1000, 2, level);
            }
        }
    }

    public byte[] OnStateConflict(int slot, byte[] local, byte[] server)
    {
        // Keeps the device's bytes and drops the server copy whenever the two disagree.
        return local;
    }
}
