/*
 * Finishes a level when a collider tagged Player enters this trigger: time stops, the finish panel
 * shows and the static levelFinished flag is set. Update then runs a one-time setup that disables
 * player movement and focuses the panel's child at index 1. Save advances the saved level and
 * unlock count and resets the objective, checkpoint and position keys.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

public class Victory : MonoBehaviour
{
    [SerializeField]
    AudioClip goalReached;
    private UIManager ui;
    /// <summary>
    /// Static, so other scripts can read or set it. Start resets it on each scene load.
    /// </summary>
    public static bool levelFinished;
    private float timer;
    private bool check;

    // Use this for initialization
    void Start()
    {
        levelFinished = false;
        check = false;
        ui = GetComponentInParent<UIManager>();
        ui.levelFinish.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (levelFinished)
        {
            TargetVictory();
            // check is set after the first call, so TargetVictory's body runs only in the first
            // frame in which levelFinished is true.
            check = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Time.timeScale = 0f;
            levelFinished = true;
            ui.levelFinish.SetActive(true);
            Cursor.visible = true;
        }
    }

    void TargetVictory()
    {
        if (check == false)
        {
            ui.levelFinish.SetActive(true);
            Cursor.visible = true;

            Time.timeScale = 0f;
            PlayerMovement.playerMovementEnabled = false;
            ui.es.SetSelectedGameObject(ui.levelFinish.transform.GetChild(1).gameObject);
            ui.es.firstSelectedGameObject = ui.levelFinish.transform.GetChild(1).gameObject;
        }
    }

    public void Save()
    {
        // GetInt defaults to 0, so a missing key saves 1, and level 2 becomes 3.
        PlayerPrefs.SetInt("CurrentLevel", PlayerPrefs.GetInt("CurrentLevel") + 1);
        PlayerPrefs.SetInt("CurrentObjective", 0);
        PlayerPrefs.SetInt("Checkpoint", -1);
        PlayerPrefs.SetFloat("PlayerX", 0);
        PlayerPrefs.SetFloat("PlayerY", 0);
        PlayerPrefs.SetFloat("PlayerZ", 0);

        PlayerPrefs.SetInt("LevelUnlocked", PlayerPrefs.GetInt("LevelUnlocked") + 1);
        // Flushes these keys to storage at once rather than waiting for Unity to save them.
        PlayerPrefs.Save();
    }
}
