using UnityEngine;

/// <summary>
/// Destroys itself as soon as nothing lies below a point 2 units above it. The ray has unlimited
/// length.
/// </summary>
public class RoadDestroyer : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        RaycastHit hit;
        
        if (Physics.Raycast(transform.position + Vector3.up * 2, Vector3.down, out hit))
        {
            
        }else
        {
            Destroy(this.gameObject);
        }
    }
}
