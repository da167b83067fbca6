/*
 * Keeps a shared instance holding its own AudioSource and four clip holders; TapSound plays the
 * tap clip as a one-shot only while the options' sound state is on.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public static SoundController instance;

    [System.Serializable]
    public class Sonidos
    {
        public AudioClip effect;
    }

    public Sonidos crash;
    public Sonidos coin;
    public Sonidos reward;
    public Sonidos tap;

    public AudioSource audioSource;


    private void Awake()
    {
        instance = this;
        audioSource = GetComponent<AudioSource>();
    }

    public void TapSound()
    {
        if (OptionsController.instance.soundState)
        {
            audioSource.PlayOneShot(tap.effect);
        }
    }

}
