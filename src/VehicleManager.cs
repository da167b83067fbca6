using UnityEngine;

/// <summary>
/// Plays the car's engine and the soundtrack. The engine pitch follows the player's speed between
/// the bounds set on the car's Sonido.
/// </summary>
public class VehicleManager : MonoBehaviour
{
    public static VehicleManager instance;

    public AudioSource engineSound;
    public AudioSource soundtrack;

    public float minPitch;
    public float maxPitch;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Sonido sonido = FindObjectOfType<PlayerController>().GetComponent<Sonido>();
        engineSound.clip = sonido.engineSound;
        minPitch = sonido.minPitch;
        maxPitch = sonido.maxPitch;
        engineSound.pitch = minPitch;
    }

    void Update()
    {
        PlayerController player = PlayerController.instance;
        engineSound.pitch = Mathf.Lerp(minPitch, maxPitch, player.currentSpeed / player.maxSpeed);
    }

    public void StopSounds()
    {
        engineSound.Stop();
        soundtrack.Stop();
    }
}
