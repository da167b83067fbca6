using UnityEngine;

public class SpawnInfo : MonoBehaviour {

    /// <summary>
    /// Plain flags stored on a spawn point, with no behaviour of their own.
    /// </summary>
    public bool used;
    public bool monedaUsed;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
