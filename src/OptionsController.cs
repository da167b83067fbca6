/*
 * Keeps three on/off settings (sound, music and shadows) in PlayerPrefs and shows each one on its
 * button's sprite. Music is applied by muting the vehicle soundtrack, and shadows by changing the
 * quality settings. Start loads the stored values once. After that, UI buttons call ChangeOption
 * to flip one setting, which updates the flag, sprite, stored value and effect together. Other
 * scripts reach this object through the static instance set in Awake and check soundState before
 * playing effects.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OptionsController : MonoBehaviour
{
    /// <summary>
    /// Serializable so each option's button and its two sprites can be assigned in the Inspector.
    /// </summary>
    [Serializable]
    public class Option
    {
        public Button button;
        public Sprite Activated;
        public Sprite Desactivated;
    }
    public static OptionsController instance;
    public Option Sound;
    public Option Music;
    public Option Shadows;
    public bool soundState;
    public bool musicState;
    public bool shadowState;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        LoadOptions();
    }
    void LoadOptions()
    {
        // A stored 0 means on and 1 means off. Because GetInt returns 0 for a missing key, every
        // option starts enabled on first launch.
        if(PlayerPrefs.GetInt("Sound") == 0)
        {
            soundState = true;
            Sound.button.GetComponent<Image>().sprite = Sound.Activated;
        }
        else
        {
            soundState = false;
            Sound.button.GetComponent<Image>().sprite = Sound.Desactivated;

        }
        if (PlayerPrefs.GetInt("Music") == 0)
        {
            musicState = true;
            Music.button.GetComponent<Image>().sprite = Music.Activated;
            // Requires VehicleManager.instance and its soundtrack to exist by the time Start runs.
            VehicleManager.instance.soundtrack.mute = false;
        }
        else
        {
            musicState = false;
            Music.button.GetComponent<Image>().sprite = Music.Desactivated;
            VehicleManager.instance.soundtrack.mute = true;
        }
        if (PlayerPrefs.GetInt("Shadows") == 0)
        {
            shadowState = true;
            Shadows.button.GetComponent<Image>().sprite = Shadows.Activated;
            // Quality
            QualitySettings.shadows = ShadowQuality.All;
        }
        else
        {
            shadowState = false;
            Shadows.button.GetComponent<Image>().sprite = Shadows.Desactivated;
            QualitySettings.shadows = ShadowQuality.Disable;

        }
       
    }
    /// <summary>
    /// Expects exactly "sound", "music" or "shadow" (not "Shadows"), and any other text changes
    /// nothing. Each branch flips the flag and writes the opposite stored value; for example,
    /// turning music off stores 1 and mutes the soundtrack.
    /// </summary>
    public void ChangeOption(string text)
    {
        if (text == "sound")
        {
            if (soundState)
            {
                Sound.button.GetComponent<Image>().sprite = Sound.Desactivated;
                soundState = false;
                PlayerPrefs.SetInt("Sound", 1);
            }
            else
            {
                Sound.button.GetComponent<Image>().sprite = Sound.Activated;
                soundState = true;
                PlayerPrefs.SetInt("Sound", 0);

            }
        }
        if (text == "music")
        {
            if (musicState)
            {
                Music.button.GetComponent<Image>().sprite = Music.Desactivated;
                musicState = false;
                PlayerPrefs.SetInt("Music", 1);
                VehicleManager.instance.soundtrack.mute = true;


            }
            else
            {
                Music.button.GetComponent<Image>().sprite = Music.Activated;
                musicState = true;
                PlayerPrefs.SetInt("Music", 0);
                VehicleManager.instance.soundtrack.mute = false;

            }

        }
        if (text == "shadow")
        {
            if (shadowState)
            {
                Shadows.button.GetComponent<Image>().sprite = Shadows.Desactivated;
                shadowState = false;
                PlayerPrefs.SetInt("Shadows", 1);
                QualitySettings.shadows = ShadowQuality.Disable;
            }
            else
            {
                Shadows.button.GetComponent<Image>().sprite = Shadows.Activated;
                shadowState = true;
                PlayerPrefs.SetInt("Shadows", 0);
                QualitySettings.shadows = ShadowQuality.All;
            }

        }
    }
}
