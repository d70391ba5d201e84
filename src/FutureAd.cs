/*
 * Downloads a short text at startup, takes its first two comma-separated fields as variabila and
 * link_app, and then fetches an image into textura. The image request starts only after the text
 * arrives without error and is not empty.
 */
using UnityEngine;
using System.Collections;

public class FutureAd : MonoBehaviour
{
    public Texture2D textura;
    [HideInInspector]
    public string variabila;
    public string link_app;

    public void Awake()
    {
        WWW www = new WWW("http://www.selvonex.example/adandroid.txt");
        StartCoroutine(WaitForLink(www));
    }

    IEnumerator WaitForLink(WWW www)
    {
        yield return www;

        if (www.error == null && www.text != string.Empty)
        {
            var s = www.text.Split(',');
            variabila = s[0];
            link_app = s[1];

            WWW www2 = new WWW("http://www.selvonex.example/adandroid.png");
            StartCoroutine(WaitForTexture(www2));
        }
    }

    IEnumerator WaitForTexture(WWW www)
    {
        yield return www;

        // A failed image download leaves textura at its Inspector value.
        if (www.error == null)
        {
            textura = www.texture;
        }
    }  
}
