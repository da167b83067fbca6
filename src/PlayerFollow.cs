using UnityEngine;

/// <summary>
/// Follows only the target's z at a fixed zPOS behind. x and y stay wherever the camera was placed.
/// </summary>
public class PlayerFollow : MonoBehaviour {

    public Transform target;

    public float zPOS;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        Vector3 tempPos = new Vector3(this.transform.position.x, this.transform.position.y, target.transform.position.z - zPOS);
        transform.position = tempPos;


    }
}
