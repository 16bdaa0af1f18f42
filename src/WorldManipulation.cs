/*
 * Applies inspector switches for gravity, time scale, invulnerability, a light and a spawn
 * override. Start resets gravity and gameSpeed to defaults and applies the spawn override once.
 * Update reapplies the other switches every frame, so inspector changes take effect during play.
 */
using UnityEngine;

public class WorldManipulation : MonoBehaviour
{
    [SerializeField]
    private bool changeGravity;

    [SerializeField]
    private bool changeGameSpeed;

    [SerializeField]
    private bool godMode;

    [SerializeField]
    private bool lightsOn;

    [SerializeField]
    private bool spawnOverride;

    [SerializeField]
    private bool resetCheckpoints;

    [SerializeField] float gameSpeed;
    [SerializeField] Vector3 gravity;
    [SerializeField] Vector3 spawn;

    [SerializeField]GameObject light;

    GameObject player;

    Vector3 defaultGravity = new Vector3(0, -10, 0);

    // Start is called before the first frame update
    void Start()
    {

        gravity = defaultGravity;
        gameSpeed = 1f;
        
        player = GameObject.Find("Player");

        SpawnPoint();
    }

    // Update is called once per frame
    void Update()
    {

        Gravity();
        GameSpeed();
        GodMode();
        LightsOn();
        Reset();
    }

    void Gravity () {

        if (changeGravity == false) {

            // When off, this restores the default gravity every frame, replacing gravity set
            // anywhere else.
            Physics.gravity = defaultGravity;

        }

        else {
            Physics.gravity = gravity;
        }
    }

    void GameSpeed () {
        // Time.timeScale is written only while this is on, so turning it off keeps the last speed.
        if (changeGameSpeed == true) {

            Time.timeScale = gameSpeed;

        }
    }

    void GodMode () {

        if (godMode == true) {
            // This only ever sets true, so clearing godMode leaves the player invulnerable.
            player.GetComponent<PlayerMovement>().invulnerable = true;
        }

    }

    void SpawnPoint () {
        if (spawnOverride == true) {

            player.transform.position = spawn;

        }
    }

    void LightsOn () {

        if (lightsOn == true) {

            light.SetActive(true);

        } else {

            light.SetActive(false);

        }

    }

    void Reset () {

        // This runs every frame while set. Checkpoint -1 is the value LevelManager and Tutorial
        // treat as a fresh run.
        if (resetCheckpoints) {

            PlayerPrefs.SetInt("CurrentObjective", 0);
            PlayerPrefs.SetFloat("PlayerX", 0);
            PlayerPrefs.SetFloat("PlayerY", 2f);
            PlayerPrefs.SetFloat("PlayerZ", 0);
            PlayerPrefs.SetInt("Checkpoint", -1);

        }

    }


}
