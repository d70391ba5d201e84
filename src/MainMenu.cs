using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Menu scene controller: level buttons, sliding panels and the cloud save of unlocked levels.
/// </summary>
public class MainMenu : MonoBehaviour
{
	public LevelButton[] level_buttons;
	public CustomPanel[] panels;
	public int current_panel = 0;	// the panel that is open
	CloudData cloudData;

	void Start()
	{
		// a pause in the gameplay may have stopped time and sound before the menu was loaded
		Time.timeScale = 1;
		AudioListener.volume = 1;

		PlayGamesPlatform.Activate();
		cloudData = new CloudData(this);

		for (int i = 0; i < level_buttons.Length; i++)
		{
			level_buttons[i].RefreshState();
		}
	}

	// opens that panel and closes the one that is open
	public void SetPanel(int id)
	{
		if (current_panel != id)
		{
			panels[current_panel].Close();
		}
		panels[id].Open();
		current_panel = id;
	}

	// cloud buttons
	public void SaveCloud()
	{
		cloudData.SaveCloudData();
	}

	public void LoadCloud()
	{
		cloudData.GetCloudData();
	}
}
