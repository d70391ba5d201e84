using UnityEngine;

/// <summary>
/// The LoadGameplay scene's script: sends the game on to the gameplay (Level.loadGame 1) or the
/// main menu (0).
/// </summary>
public class LoadGameplay : MonoBehaviour
{
	void Start()
	{
		if (Level.loadGame == 1)
			Application.LoadLevel("Gameplay");
		else
			Application.LoadLevel("MainMenu");
	}
}
