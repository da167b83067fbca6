/*
 * Builds an endless track from pooled road pieces. Awake places a first piece at the origin and
 * records the player's starting pose. Start fills queue pools for three road sets, obstacles and
 * coins, then SpawnPistas chains pieces forward and scatters obstacles and coins on each piece's
 * spawn points. pistaInstance holds the most recent piece and anchors the next one, so
 * SetFirstRoad must run before any spawning. RoadReset restores player and game state, destroys
 * pieces and obstacles, rebuilds the pools and spawns six pieces again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoadManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; Rotate reaches AddToPool and coinsQueue through it.
    /// </summary>
    public static RoadManager instance;

    public GameObject player;

    [Space(5)]
    [Header("Road Configuration")]
    public GameObject roadCollider;
    /// <summary>
    /// Pieces spawned in Start; each road pool holds roadAmount + 2 instances, so with 6 every road
    /// queue gets 8.
    /// </summary>
    public int roadAmount;
    /// <summary>
    /// Both counts are rerolled per piece in SpawnPistas, and the coin step reads whatever
    /// cantidadMonedas last held.
    /// </summary>
    public int cantidadObstacles;
    public int cantidadMonedas;

    [Space]
    public int maxObstacles;
    public int minObstacles;

    [Space]
    public int minMonedas;
    public int maxMonedas;

    [Range(0.0f, 1.0f)]
    public float coinFrequency;

    /// <summary>
    /// Z distance between consecutive pieces; SetRoads and RoadReset set it to 37.4.
    /// </summary>
    public float distanciaPistas;

    [Header("Objects Spawns")]
    public Transform pistasParent;
    public Transform obstaclesParent;
    public Transform coinsParent;
    [Space]
    public GameObject coin;
    public GameObject pistaInstance;
    public int coinMaxAmount;

    [Space]
    [Header("Planes Count")]
    public int currentRoadCount;
    public int minRoads;
    public int maxRoads;
    public int roadLimit;

    /// <summary>
    /// Names are compared exactly against Land, Bridge and Desert; a name outside these matches no
    /// branch.
    /// </summary>
    public string[] currentPlane = new string[] { "Land", "Bridge" };
    [Header("Planes Prefabs")]
    public string currentPlanePlaying;

    public GameObject[] LandRoads = new GameObject[0];
    public GameObject[] BridgeRoads = new GameObject[0];
    public GameObject[] DesertRoads = new GameObject[0];
    public GameObject[] obstacles = new GameObject[0];

    /// <summary>
    /// RoadReset destroys and clears these objects.
    /// </summary>
    public List<GameObject> wheelSkidMarks = new List<GameObject>();

    /// <summary>
    /// Each queue is a round-robin pool served by GetFromPool.
    /// </summary>
    public Queue<GameObject> landRoadsQueue = new Queue<GameObject>();
    public Queue<GameObject> bridgeRoadsQueue = new Queue<GameObject>();
    public Queue<GameObject> desertRoadsQueue = new Queue<GameObject>();
    public Queue<GameObject> avaliableObstacles = new Queue<GameObject>();
    public Queue<GameObject> coinsQueue = new Queue<GameObject>();
    public Queue<GameObject> currentRoadsQueue = new Queue<GameObject>();


    Vector3 firstRoadSpawnPosition;
    /// <summary>
    /// Captured in Awake so RoadReset can put the player back.
    /// </summary>
    Vector3 firstPlayerPos;
    Quaternion firstPlayerRot;

    /// <summary>
    /// SetFirstRoad runs before pistaInstance's position is read; the pools are still empty here,
    /// so the first piece is a fresh instance, not a pooled one.
    /// </summary>
    private void Awake()
    {
        instance = this;
        SetFirstRoad();

        player = GameObject.FindGameObjectWithTag("Player");
        firstPlayerPos = player.transform.position;
        firstPlayerRot = player.transform.rotation;
        firstRoadSpawnPosition = pistaInstance.transform.position;
    }

    private void Start()
    {
        // Pools are filled before spawning because SpawnPistas takes every piece, obstacle and
        // coin from them.
        SetRoadPools();
        SetObstaclesPool();
        SetCoinsPool();
        
        SpawnPistas(roadAmount, true);
    }

    /// <summary>
    /// Creates the anchor piece at the origin. A Bridge pick still uses a Land prefab and is
    /// recorded as Land. The piece's RoadData component is disabled.
    /// </summary>
    void SetFirstRoad()
    {
        currentRoadCount = 0;
        string plane = currentPlane[Random.Range(0, currentPlane.Length)];
        // With minRoads 3 and maxRoads 6 the limit is 3, 4 or 5.
        roadLimit = Random.Range(minRoads, maxRoads);

        if (plane == "Land" || plane == "Bridge")
        {
            pistaInstance = Instantiate(LandRoads[Random.Range(0, this.LandRoads.Length)], Vector3.zero, Quaternion.identity);
            pistaInstance.transform.parent = pistasParent;
            pistaInstance.GetComponent<RoadData>().enabled = false;

            currentPlanePlaying = "Land";
        }

        if (plane == "Desert")
        {
            pistaInstance = Instantiate(DesertRoads[Random.Range(0, DesertRoads.Length)], Vector3.zero, Quaternion.identity);
            pistaInstance.transform.parent = pistasParent;
            pistaInstance.GetComponent<RoadData>().enabled = false;

            currentPlanePlaying = "Desert";
        }
    }

    /// <summary>
    /// Only switches plane and limit for the pieces that follow; it creates no piece, and here
    /// Bridge stays Bridge.
    /// </summary>
    void SetRoads()
    {
        string plane = currentPlane[Random.Range(0, currentPlane.Length)];
        roadLimit = Random.Range(minRoads, maxRoads);

        currentPlanePlaying = plane;
        currentRoadCount = 0;

        if (plane == "Land" || plane == "Bridge" || plane == "Desert")
        {
            distanciaPistas = 37.4f;
        }       
    }

    public void SetRoadPools()
    {
        // Each road array must be non-empty, because indexing an empty array throws.
        for (int i = 0; i < roadAmount + 2; i++)
        {
            var instance = Instantiate(LandRoads[Random.Range(0, this.LandRoads.Length)]);
            instance.name = "LandRoad " + i;
            instance.transform.SetParent(pistasParent);
            AddToPool(instance, false, landRoadsQueue);
        }

        for (int i = 0; i < roadAmount + 2; i++)
        {
            var instance = Instantiate(BridgeRoads[Random.Range(0, BridgeRoads.Length)]);
            instance.name = "BridgeRoad " + i;
            instance.transform.SetParent(pistasParent);
            AddToPool(instance, false, bridgeRoadsQueue);
        }

        for (int i = 0; i < roadAmount + 2; i++)
        {
            var instance = Instantiate(DesertRoads[Random.Range(0, DesertRoads.Length)]);
            instance.name = "DesertRoad " + i;
            instance.transform.SetParent(pistasParent);
            AddToPool(instance, false, desertRoadsQueue);
        }
    }

    /// <summary>
    /// Makes two passes over the prefab count, taking a random prefab each time, so 4 prefabs give
    /// 8 instances in which some prefabs may repeat or be missing.
    /// </summary>
    public void SetObstaclesPool()
    {
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < obstacles.Length; j++)
            {
                var instance = Instantiate(obstacles[Random.Range(0, obstacles.Length)]);
                instance.name = "Obstacle" + i;
                instance.transform.SetParent(obstaclesParent);
                AddToPool(instance, false, avaliableObstacles);
            }
        }
    }

    /// <summary>
    /// Filled once from Start; RoadReset neither clears nor refills this pool.
    /// </summary>
    public void SetCoinsPool()
    {
        for (int i = 0; i < coinMaxAmount; i++)
        {
            var instance = Instantiate(coin);
            instance.name = "Coins" + i;
            instance.transform.SetParent(coinsParent);
            AddToPool(instance, false, coinsQueue);
        }
    }


    /// <summary>
    /// The Contains scan keeps an object in a queue only once, so returning something GetFromPool
    /// handed out just hides it.
    /// </summary>
    public void AddToPool(GameObject instance, bool active, Queue<GameObject> queue)
    {
        instance.SetActive(active);
        if (!queue.Contains(instance))
        {
            queue.Enqueue(instance);
        }
    }

    /// <summary>
    /// Round-robin: the queue never shrinks, and an object handed out stays queued, so AddToPool
    /// only disables it. Dequeue throws InvalidOperationException on an empty queue.
    /// </summary>
    public GameObject GetFromPool(Queue<GameObject> queue)
    {
        // Because the object goes back to the tail, a pool of 8 hands out the same object again on
        // the ninth call, even if it is still visible.
        GameObject instance = queue.Dequeue();
        instance.SetActive(true);
        queue.Enqueue(instance);
        return instance;
    }


    private void Update()
    {

    }

    /// <summary>
    /// Places amount pieces one after another, each distanciaPistas further on z than pistaInstance
    /// and sharing its rotation, then makes it the new pistaInstance. started selects the path used
    /// by Start and RoadReset. In that path Land and Bridge both draw from the Land queue, and the
    /// batch's first piece gets no obstacles.
    /// </summary>
    public void SpawnPistas(int amount, bool started)
    {
        for (int i = 0; i < amount; i++)
        {
            // The plane can change only on a batch's last piece, once the count has reached the
            // limit. With limit 4 and single-piece calls, the fifth call switches plane, resets
            // the count to 0, and the increment makes it 1.
            if (i == amount - 1 && currentRoadCount >= roadLimit)
            {
                SetRoads();
            }

            currentRoadCount++;

            // Each piece sits 0.00001 lower than the previous one.
            Vector3 spawnPos = pistaInstance.transform.position + new Vector3(0, -0.00001f, distanciaPistas);
            Quaternion spawnRotation = pistaInstance.transform.rotation;

            roadCollider.transform.position = spawnPos;

            if (started)
            {
                if (currentPlanePlaying == "Land" || currentPlanePlaying == "Bridge")
                {
                    pistaInstance = GetFromPool(landRoadsQueue);
                }

                if (currentPlanePlaying == "Desert")
                {
                    pistaInstance = GetFromPool(desertRoadsQueue);
                }
            }

            else
            {
                if (currentPlanePlaying == "Land")
                {
                    pistaInstance = GetFromPool(landRoadsQueue);
                }

                if (currentPlanePlaying == "Bridge")
                {
                    pistaInstance = GetFromPool(bridgeRoadsQueue);
                }

                if (currentPlanePlaying == "Desert")
                {
                    pistaInstance = GetFromPool(desertRoadsQueue);
                }
            }


            pistaInstance.transform.position = spawnPos;
            pistaInstance.transform.rotation = spawnRotation;
            pistaInstance.transform.SetParent(pistasParent);

            // Pooled pieces come back with the flags from their last use, so spawn points are
            // cleared before obstacles and coins are placed.
            for (int k = 0; k < pistaInstance.GetComponent<RoadData>().spawns.transform.childCount; k++)
            {
                pistaInstance.GetComponent<RoadData>().spawns.transform.GetChild(k).GetComponent<SpawnInfo>().used = false;
            }

            for (int k = 0; k < pistaInstance.GetComponent<RoadData>().coinSpawns.transform.childCount; k++)
            {
                pistaInstance.GetComponent<RoadData>().coinSpawns.transform.GetChild(k).GetComponent<SpawnInfo>().monedaUsed = false;
            }

            // Only the piece at index amount / 2 - 1 is tagged Road: the third piece for amount 6,
            // and none for amount 1, where the index is -1. The tag is never cleared, so a reused
            // piece keeps it.
            if (i == amount / 2 - 1)
            {
                pistaInstance.tag = "Road";
            }

            if (started)
            {
                // Skipping i == 0 also leaves cantidadMonedas from the previous roll for that
                // piece's coins.
                if (i > 0)
                {
                    int j = 0;
                    int usedSpawns = 0;
                    cantidadObstacles = Random.Range(minObstacles, maxObstacles);
                    cantidadMonedas = Random.Range(minMonedas, maxMonedas);

                    // j advances only when the downward ray hits something, whether the obstacle
                    // is kept or returned; the loop also ends once every spawn point is used.
                    while (j < cantidadObstacles && usedSpawns < pistaInstance.GetComponent<RoadData>().spawns.transform.childCount)
                    {
                        // Spawn points are drawn with replacement, so picking a used one only
                        // costs another iteration.
                        GameObject spawn = pistaInstance.GetComponent<RoadData>().spawns.transform.GetChild(Random.Range(0, pistaInstance.GetComponent<RoadData>().spawns.transform.childCount)).gameObject;

                        if (spawn.GetComponent<SpawnInfo>().used == false)
                        {
                            spawn.GetComponent<SpawnInfo>().used = true;
                            usedSpawns++;

                            GameObject instance = GetFromPool(avaliableObstacles);
                            // Starting 5 units up keeps the 12-unit downward ray above the
                            // surface; a hit on a Normal-tagged object lifts the obstacle 0.5
                            // above the hit point.
                            instance.transform.position = spawn.transform.position + Vector3.up * 5;
                            instance.transform.rotation = spawn.transform.rotation;

                            RaycastHit hit;

                            // If the ray hits nothing, the obstacle stays active 5 units above the
                            // spawn point and j does not advance.
                            if (Physics.Raycast(instance.transform.position, Vector3.down, out hit, 12))
                            {
                                if (hit.transform.tag == "Normal")
                                {
                                    instance.transform.position = hit.point + new Vector3(0f, 0.5f, 0f);
                                    j++;
                                }

                                else
                                {
                                    j++;
                                    // A hit on anything not tagged Normal hides the obstacle but
                                    // still counts toward cantidadObstacles.
                                    AddToPool(instance, false, avaliableObstacles);
                                }
                            }
                        }
                    }
                }
            }

            else
            {
                // Same placement as the started branch, but applied to every piece, including the
                // first.
                int j = 0;
                int usedSpawns = 0;
                cantidadObstacles = Random.Range(minObstacles, maxObstacles);
                cantidadMonedas = Random.Range(minMonedas, maxMonedas);

                while (j < cantidadObstacles && usedSpawns < pistaInstance.GetComponent<RoadData>().spawns.transform.childCount)
                {
                    GameObject spawn = pistaInstance.GetComponent<RoadData>().spawns.transform.GetChild(Random.Range(0, pistaInstance.GetComponent<RoadData>().spawns.transform.childCount)).gameObject;

                    if (spawn.GetComponent<SpawnInfo>().used == false)
                    {
                        spawn.GetComponent<SpawnInfo>().used = true;
                        usedSpawns++;

                        GameObject instance = GetFromPool(avaliableObstacles);
                        instance.transform.position = spawn.transform.position + Vector3.up * 5;
                        instance.transform.rotation = spawn.transform.rotation;

                        RaycastHit hit;

                        if (Physics.Raycast(instance.transform.position, Vector3.down, out hit, 12))
                        {
                            if (hit.transform.tag == "Normal")
                            {
                                instance.transform.position = hit.point + new Vector3(0f, 0.5f, 0f);
                                j++;
                            }

                            else
                            {
                                j++;
                                AddToPool(instance, false, avaliableObstacles);
                            }
                        }
                    }
                }

            }


            // Coin spots are drawn with replacement, and a spot that already has a coin is skipped
            // without a retry, so asking for 5 coins can place fewer.
            if (Random.value < coinFrequency)
            {
                for (int j = 0; j < cantidadMonedas; j++)
                {
                    GameObject spawn = pistaInstance.GetComponent<RoadData>().coinSpawns.transform.GetChild(Random.Range(0, pistaInstance.GetComponent<RoadData>().coinSpawns.transform.childCount)).gameObject;

                    if (spawn.GetComponent<SpawnInfo>().monedaUsed == false)
                    {
                        GameObject instance = GetFromPool(coinsQueue);
                        instance.transform.position = spawn.transform.position + Vector3.up * 0.7f;
                        instance.transform.rotation = spawn.transform.rotation;

                        spawn.GetComponent<SpawnInfo>().monedaUsed = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Restores player pose, speed, crash flag, game flags and audio first, then empties pools and
    /// destroys their objects before rebuilding them. The coin queue is left as is, so existing
    /// coins keep circulating.
    /// </summary>
    public void RoadReset()
    {
        distanciaPistas = 37.4f;

        player.transform.position = firstPlayerPos;
        player.transform.rotation = firstPlayerRot;

        PlayerController.instance.currentSpeed = 0;
        PlayerController.playerCrashed = false;

        GameManager.instance.SetScore();
        GameManager.instance.gameOverPanel.SetActive(false);
        GameManager.instance.score = 1;
        GameManager.instance.gameOver = false;
        GameManager.instance.can = true;
        GameManager.instance.earnedCoinsTxt.gameObject.SetActive(false);

        if (OptionsController.instance.soundState)
        {
            VehicleManager.instance.engineSound.Play();
        }

        VehicleManager.instance.engineSound.pitch = VehicleManager.instance.minPitch;

        if (OptionsController.instance.musicState)
        {
            VehicleManager.instance.soundtrack.Play();
        }

        // Queues are emptied before their members are destroyed, so no pool keeps references to
        // destroyed objects.
        avaliableObstacles.Clear();
        landRoadsQueue.Clear();
        bridgeRoadsQueue.Clear();
        desertRoadsQueue.Clear();

        if (wheelSkidMarks.Count > 0)
        {
            for (int i = 0; i < wheelSkidMarks.Count; i++)
            {
                Destroy(wheelSkidMarks[i]);
            }
            wheelSkidMarks.Clear();
        }

        // Destroy takes effect at the end of the frame, so childCount stays fixed during this loop
        // and every child is reached.
        for (int i = 0; i < obstaclesParent.childCount; i++)
        {
            Destroy(obstaclesParent.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < pistasParent.childCount; i++)
        {
            Destroy(pistasParent.transform.GetChild(i).gameObject);
        }

        // The new first piece is created after the destroy loops, so it survives them. Six pieces
        // are spawned whatever roadAmount is.
        SetFirstRoad();
        SetRoadPools();
        SetObstaclesPool();
        SpawnPistas(6, true);
    }
}
