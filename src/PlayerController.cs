/*
 * Drives the player car. Each physics step sets the Rigidbody's velocity along its facing, ramps
 * speed toward a cap and steers from mouse or touch input. Sustained touch drags lay skid-mark
 * trails under both tires and play a skid sound. Trigger contacts extend the road, flag passed
 * road pieces and collect coins. Hitting an obstacle, fence or trailer ends the run by setting the
 * static playerCrashed flag, which both this script and RoadData check.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    public static PlayerController instance;
    Vector3 force;
    [Header("PlayerStats")]
    public float crashForce;
    public float maxSpeed;
    public float currentSpeed;
    public float kms;
    public float rotSpeed;
    Rigidbody rb;
    public GameObject skidMarkTrailer;
    [Space]
    public GameObject skidmarkLeft;
    public GameObject skidmarkRight;
    [Space]
    public GameObject LeftTire;
    public GameObject righTire;
    /// <summary>
    /// Static, so other scripts read it without a reference. Because it outlives this object, Start
    /// resets it to false.
    /// </summary>
    public static bool playerCrashed;
    [Space]
    [Header("CarSounds")]
    public AudioSource carSkidFX;
    float rotX;


    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start () {
        rb = GetComponent<Rigidbody>();
        currentSpeed = 0.1f;
        playerCrashed = false;
    }



    float touchX;
    float touchMagnitude;
    public float accelerationSpeed = 50f;

    [Space]
    [Header("WheelSkidTires")]
    [Range(0f, 1f)]
    public float skidTiresWidth = 0.25f;
    [Range(0f, 1f)]
    public float EffectRange = 0.3f;
    [Range(0f, 1f)]
    public float YDistance = 1;

        void FixedUpdate()
    {
        // Zeroing the inputs after a crash makes the skid test below take its else branch, which
        // detaches any trails and stops the skid sound.
        if (playerCrashed)
        {
            rotX = 0;
            touchX = 0;
            touchMagnitude = 0;
        }

        // Efecto de Derrape


        if (touchMagnitude > EffectRange)
        {
            // touchMagnitude is read before this step's input updates it. With EffectRange 0.3 and
            // a 0.02 s step, about 16 steps of dragging pass before skidding starts.
            if (!carSkidFX.isPlaying)
            {
                if (OptionsController.instance.soundState)
                {
                    carSkidFX.Play();
                }
            }
            // Spawnear Skid marks
            RaycastHit hit;
            // A child count of zero means no trail is attached yet, so each tire carries at most
            // one. A trail spawns only if a ray of length YDistance below the tire hits an object
            // tagged Normal, the tag roads receive in OnTriggerEnter.
            if (LeftTire.transform.childCount == 0)
            {
                if (Physics.Raycast(LeftTire.transform.position, Vector3.down, out hit, YDistance))
                {
                    if (hit.transform.tag == "Normal")
                    {
                        GameObject temporal_prefab = Instantiate(skidMarkTrailer, LeftTire.transform.position, LeftTire.transform.rotation);
                        temporal_prefab.transform.SetParent(LeftTire.transform);
                        temporal_prefab.GetComponent<TrailRenderer>().startWidth = skidTiresWidth;
                        temporal_prefab.GetComponent<TrailRenderer>().endWidth = skidTiresWidth;
                    }
                }
            }
            if (righTire.transform.childCount == 0)
            {
                if (Physics.Raycast(righTire.transform.position, Vector3.down, out hit, YDistance))
                {
                    if (hit.transform.tag == "Normal")
                    {
                        GameObject temporal_prefab = Instantiate(skidMarkTrailer, righTire.transform.position, righTire.transform.rotation);
                        temporal_prefab.transform.SetParent(righTire.transform);
                        temporal_prefab.GetComponent<TrailRenderer>().startWidth = skidTiresWidth;
                        temporal_prefab.GetComponent<TrailRenderer>().endWidth = skidTiresWidth;
                    }
                }
            }
   


        }
        else
        {
            // When the skid ends, each trail is added to RoadManager.wheelSkidMarks and
            // unparented. It stays in the world, and the tire is free for a new trail.
            if (LeftTire.transform.childCount>0)
            {
                RoadManager.instance.wheelSkidMarks.Add(LeftTire.transform.GetChild(0).gameObject);
                LeftTire.transform.GetChild(0).transform.parent = null;
            }
            if (righTire.transform.childCount>0)
            {
                RoadManager.instance.wheelSkidMarks.Add(righTire.transform.GetChild(0).gameObject);
                righTire.transform.GetChild(0).transform.parent = null;
            }
      
            carSkidFX.Stop();

        }


        // Placed after the skid logic so trails are still detached after a crash or before the
        // game starts.
        if (playerCrashed || !GameManager.startGame)
        {
            return;
        }

        // Time.deltaTime equals the fixed step here. Speed can overshoot maxSpeed by one
        // increment; for example, kms 2 with a 0.02 s step adds 0.04 per step.
        if(currentSpeed < maxSpeed)
        {
            currentSpeed += kms * Time.deltaTime;
        }
        rotX = Input.GetAxis("Mouse X");

        // Velocity is overwritten every step, so the body moves only along its forward direction
        // at currentSpeed, with no vertical speed kept.
        rb.velocity = transform.forward * currentSpeed;
        transform.Rotate(new Vector3(0, rotX, 0) * Time.deltaTime * accelerationSpeed);
        // Only a moving first touch steers. touchMagnitude grows while it is at most 1, and any
        // other touch state resets it to 0.
        if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
        {
            if (touchMagnitude <= 1)
            {
                touchMagnitude += Time.deltaTime;
            }
            touchX = Input.GetTouch(0).deltaPosition.x;
            transform.Rotate(new Vector3(0, touchX, 0) * Time.deltaTime * rotSpeed);
        }
        else
        {
            touchMagnitude = 0;
        }
        

    }

    /// <summary>
    /// Retagging Road to Normal makes each piece call SpawnPistas only once and lets skid marks be
    /// laid on it.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Road")
        {
            RoadManager.instance.SpawnPistas(4, false);
            other.tag = "Normal";
        }
        if(other.GetComponent<RoadData>() != null)
        {
            other.GetComponent<RoadData>().destroy = true;
        }
        // Each pickup stores the coin count in PlayerPrefs under Monedas, then returns the coin to
        // RoadManager's coin pool.
        if(other.gameObject.tag == "Coin"){
            FindObjectOfType<GameManager>().monedas++;
            if (OptionsController.instance.soundState)
            {
                SoundController.instance.audioSource.PlayOneShot(SoundController.instance.coin.effect);
            }
            PlayerPrefs.SetInt("Monedas", FindObjectOfType<GameManager>().monedas);
            RoadManager.instance.AddToPool(other.gameObject, false,RoadManager.instance.coinsQueue); //SACO COINS
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Obstacle" || collision.gameObject.tag == "Cerca" || collision.gameObject.tag == "Trailer")
        {
            if(collision.gameObject.tag == "Cerca")
            {
                Debug.Log(collision.relativeVelocity.magnitude/currentSpeed);
            }
            if (!playerCrashed)
            {
                VehicleManager.instance.StopSounds();
                if (OptionsController.instance.soundState)
                {
                    SoundController.instance.audioSource.PlayOneShot(SoundController.instance.crash.effect);
                }

                // Matched by object name, not tag. The trailer's parent is marked crashed, and
                // both bodies are freed from their constraints before being pushed.
                if (collision.gameObject.name == "Trailer")
                {
                    
                    collision.transform.parent.GetComponent<TrafficIA>().crashed = true;
                    collision.transform.parent.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    collision.transform.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

                    // The push is (random x in -1..1, 1, 1) scaled by the hit body's speed and
                    // crashForce at the first contact. Integer Random.Range excludes 90, so each
                    // torque axis gets 1 to 89.
                    collision.rigidbody.AddForceAtPosition(new Vector3(Random.Range(-1f,1f), 1, 1) * collision.rigidbody.velocity.magnitude * crashForce, collision.contacts[0].point);
                    collision.rigidbody.AddTorque(new Vector3(Random.Range(1, 90), Random.Range(1, 90), Random.Range(1, 90)));
                }
                FindObjectOfType<ScreenshotSharer>().CaptureScreen();
                // Freeing all constraints lets the player's body tumble from the forces applied
                // below.
                rb.constraints = RigidbodyConstraints.None;

                if (collision.gameObject.GetComponent<TrafficIA>() != null)
                {
                    collision.gameObject.GetComponent<TrafficIA>().crashed = true;

                    collision.rigidbody.AddForceAtPosition(new Vector3(Random.Range(-1f, 1f), 1, 1) * collision.rigidbody.velocity.magnitude * crashForce, collision.contacts[0].point);
                    collision.rigidbody.AddTorque(new Vector3(Random.Range(1, 90), Random.Range(1, 90), Random.Range(1, 90)));

                }
                playerCrashed = true;

                rb.AddForceAtPosition(new Vector3(Random.Range(-1f, 1f), 1, 1)* rb.velocity.magnitude * crashForce, collision.contacts[0].point);
                rb.AddTorque(new Vector3(Random.Range(1, 90), Random.Range(1, 90), Random.Range(1, 90)));

            }
        }
    }
}
