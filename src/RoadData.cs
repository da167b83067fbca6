/*
 * Carries per-road-piece data: a destroy flag set by the player's trigger, spawn holders, a type
 * string and destroyTime, which Start resets to 2.
 */
using UnityEngine;

public class RoadData : MonoBehaviour {

    public bool destroy;
    public float destroyTime = 6;
    public GameObject spawns;
    public GameObject coinSpawns;
    public string Tipo;


    // Use this for initialization
    void Start () {
        destroy = false;
        destroyTime = 2;
	}


    void Update()
    {
        if (PlayerController.playerCrashed || !GameManager.startGame)
        {
            return;
        }
    }



}
