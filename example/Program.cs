// The start: plays the engine's part. It loads the scenes that Unity would load, plays one
// player's session with the input a player gives and prints what the HUD shows as it changes.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static class Program
{
    static readonly Dictionary<UILabel, string> shown = new Dictionary<UILabel, string>();

    public static void Register()
    {
        Engine.AddScene("Gameplay", Gameplay.Scene);
    }

    public static void Main(string[] args)
    {
        Register();
        Level.level = 1;
        Engine.LoadScene("Gameplay");
        Say("scene " + Engine.loadedScene + ": map " + Level.map + " level " + Level.level + ", " + Gameplay.main.vController.name);
        Wait(0.5f);
        Press(Gameplay.buttons["seatbelt"], true);
        Press(Gameplay.buttons["seatbelt"], false);
        Wait(1);
        Press(Gameplay.buttons["accelerate"], true);
        Wait(4);
        Press(Gameplay.buttons["accelerate"], false);
        Wait(1);
    }

    /// <summary>Frames for the given seconds, printing each HUD label that changed.</summary>
    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += Time.fixedDeltaTime)
        {
            Engine.Frame();
            Show();
        }
    }

    static void Show()
    {
        MainGameplay m = Gameplay.main;
        if (m == null) return;
        foreach (UILabel label in new[] { m.popup.popup, m.xp_label, m.vehSpeedLabel, m.wf_title })
        {
            string text = label.gameObject.activeInHierarchy ? label.text.Replace("\n", " ") : "";
            string before;
            shown.TryGetValue(label, out before);
            bool speedStep = label != m.vehSpeedLabel || before == null || text == "0" || Math.Abs(int.Parse(text) / 10 - int.Parse(before == "" ? "0" : before) / 10) > 0;
            if (text != (before ?? "") && text != "" && speedStep)
                Say(label.name.ToLower() + ": " + text + (label == m.vehSpeedLabel ? " " + m.metrics.text : ""));
            if (speedStep) shown[label] = text;
        }
    }

    static void Say(string line)
    {
        Console.WriteLine("[" + Time.time.ToString("F2") + "s] " + line);
    }
}
