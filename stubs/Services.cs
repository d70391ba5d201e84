// Plain stand-ins of the game's outside services: the Google Play Games plug-in (cloud save slots
// kept in memory), the Facebook SDK (records the story it would post) and the HeyZap ad SDK
// (counts the interstitials it would show). None of them talks to a server.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public interface OnStateLoadedListener
    {
        void OnStateLoaded(bool success, int slot, byte[] data);
        byte[] OnStateConflict(int slot, byte[] localData, byte[] serverData);
        void OnStateSaved(bool success, int slot);
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        public readonly Dictionary<int, byte[]> slots = new Dictionary<int, byte[]>();

        public static PlayGamesPlatform Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            slots[slot] = (byte[])data.Clone();
            listener.OnStateSaved(true, slot);
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            byte[] data;
            bool held = slots.TryGetValue(slot, out data);
            listener.OnStateLoaded(held, slot, data);
        }
    }
}

public class FacebookSNS
{
    static FacebookSNS instance;
    public readonly List<string[]> posts = new List<string[]>();

    public static FacebookSNS Instance()
    {
        if (instance == null) instance = new FacebookSNS();
        return instance;
    }

    public void PostStoryWithFeedDialog(string to, string name, string caption, string description, string link, string picture, string source)
    {
        posts.Add(new[] { to, name, caption, description, link, picture, source });
        Debug.Log("Facebook story: " + description + " " + link);
    }
}

public static class HZInterstitialAd
{
    public static int shown;

    public static void show(string tag)
    {
        shown++;
        Debug.Log("Interstitial ad shown");
    }
}
