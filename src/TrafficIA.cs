using UnityEngine;

/// <summary>
/// A traffic vehicle drives forward along its own transform until the player crashes into it.
/// </summary>
public class TrafficIA : MonoBehaviour
{
    public bool crashed;
    public float speed;

    Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (!crashed)
        {
            rb.velocity = transform.forward * speed;
        }
    }
}
