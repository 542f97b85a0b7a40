/*
 * Plays the named sound through GameApplication whenever this object receives OnClick.
 */
using UnityEngine;

public class SoundOnClick : MonoBehaviour
{
    public string soundName = "click";

    void OnClick()
    {
        GameApplication.instance.playSound(soundName);
    }
}
