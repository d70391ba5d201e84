using UnityEngine;

/// <summary>
/// The chosen level and vehicle, kept across scenes, and the stored settings behind PlayerPrefs.
/// </summary>
public static class Level
{
	public static int freeride = 0;		// 0 normal, 1 car crash, 2 free roam
	public static int map = 0;
	public static int level = 0;
	public static int vehicle_type = 0;	// 0 car, 1 bus, 2 truck
	public static int vehicle = 0;
	public static int loadGame = 1;		// 1 loads the gameplay, 0 the main menu

	public static bool challenge0, challenge1, challenge2, challenge3, challenge4, challenge5, challenge6, challenge7;

	// the garage's mod switch, as the gameplay reads it
	public static int mods_selected
	{
		get { return GetMods(); }
		set { SetMods(value); }
	}

	public static int GetSpeed() { return PlayerPrefs.GetInt("speed", 0); }				// 0 km/h, 1 mph
	public static int GetDrivingMode() { return PlayerPrefs.GetInt("driving_mode", 1); }	// 0 tilt, 1 buttons, 2 wheel
	public static float GetSensitivity() { return PlayerPrefs.GetFloat("sensitivity", 1f); }
	public static int GetGear() { return PlayerPrefs.GetInt("gear", 0); }					// 0 automatic, 1 manual, 2 H-shifter

	// at least the first level of each map and vehicle type is playable
	public static int GetUnlockedLevels(int m, int type) { int count = PlayerPrefs.GetInt("unlocked_" + m + "_" + type, 1); return count < 1 ? 1 : count; }
	public static void SetUnlockedLevels(int m, int type, int count) { PlayerPrefs.SetInt("unlocked_" + m + "_" + type, count); }

	public static int GetTotalXp() { return PlayerPrefs.GetInt("total_xp", 0); }
	public static void SetTotalXp(int xp) { PlayerPrefs.SetInt("total_xp", xp); }

	public static int GetMods() { return PlayerPrefs.GetInt("mods", 0); }
	public static void SetMods(int on) { PlayerPrefs.SetInt("mods", on); }
	public static float GetHp() { return PlayerPrefs.GetFloat("mod_hp", 600f); }
	public static void SetHp(float hp) { PlayerPrefs.SetFloat("mod_hp", hp); }
	public static float GetTorque() { return PlayerPrefs.GetFloat("mod_torque", 600f); }
	public static void SetTorque(float torque) { PlayerPrefs.SetFloat("mod_torque", torque); }
	public static float GetWeight() { return PlayerPrefs.GetFloat("mod_weight", 1260f); }
	public static void SetWeight(float weight) { PlayerPrefs.SetFloat("mod_weight", weight); }
	public static int GetModColor() { return PlayerPrefs.GetInt("mod_color", 0); }
	public static void SetModColor(int color) { PlayerPrefs.SetInt("mod_color", color); }
}
