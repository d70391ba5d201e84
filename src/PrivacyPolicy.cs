/*
 * Opens the privacy policy web page when this object receives OnClick.
 */
using UnityEngine;

public class PrivacyPolicy : MonoBehaviour {


	void OnClick () {
		Application.OpenURL("http://www.gamestudio.example/privacy-policy/");
	}
}
