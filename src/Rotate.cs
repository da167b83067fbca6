using UnityEngine;

public class Rotate : MonoBehaviour
{
    public Vector3 angle;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        transform.Rotate(angle * speed *  Time.deltaTime);

        RaycastHit hitInfo;
        // The ray has no length limit. A coin with nothing at all below it goes back to the coin
        // pool disabled.
        if (Physics.Raycast(transform.position, Vector3.down, out hitInfo))
        {
            return;
        }
        RoadManager.instance.AddToPool(gameObject, false, RoadManager.instance.coinsQueue);
    }
}
