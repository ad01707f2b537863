/*
 * Keeps a label in step with the stored sound setting every frame, using the same key and "on"
 * default as SoundManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSound : MonoBehaviour {

    public Text text;

    void Update()
    {
        if (PlayerPrefs.GetString("sound", SoundConstants.soundOn) == SoundConstants.soundOff)
        {
            text.text = "SOUND: OFF";
        }
        else
        {
            text.text = "SOUND: ON";
        }
    }
}
