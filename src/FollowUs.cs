/*
 * Opens the configured URL when the OnClick handler is invoked.
 */
using UnityEngine;

public class FollowUs : MonoBehaviour {

    public string URL = "https://www.facebook.com/samplestudio";

    public void OnClick()
    {
        Application.OpenURL(URL);
    }
}
