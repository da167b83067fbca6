using UnityEngine;

/// <summary>
/// Holds the engine clip and pitch bounds as inspector data only.
/// </summary>
public class Sonido : MonoBehaviour {

    public AudioClip engineSound;
    public float minPitch;
    public float maxPitch;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
