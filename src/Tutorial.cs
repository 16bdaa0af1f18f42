/*
 * Shows the tutorial panel on a fresh level-two run, pausing audio and player movement, and
 * resumes play when the player skips or continues. LoadTutorial must run first, because it sets ui
 * for the other methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour {

    UIManager ui;

    GameObject player;

    private void Awake () {

        player = GameObject.Find("Player");

    }

    public void Wrapper() {
        StartCoroutine(SkipTutorial());
    }

    IEnumerator SkipTutorial () {

        ui.tutorial.SetActive(false);
        AudioListener.pause = false;

        // Skipping moves the player to a fixed point. After a one-second scaled-time wait it saves
        // checkpoint 0, which no longer matches the -1 test in LoadTutorial.
        player.transform.position = new Vector3(26, 0.4f, 0);

        yield return new WaitForSeconds(1);

        LevelManager.SaveCheckpoint(0);

        PlayerMovement.playerMovementEnabled = true;

        ui.objective.SetActive(true);

    }

    public void LoadTutorial() {

        ui = GameObject.Find("UI").GetComponent<UIManager>();

        if (PlayerPrefs.GetInt("CurrentLevel") == 2 && PlayerPrefs.GetInt("Checkpoint") == -1) {

            ui.tutorial.SetActive(true);
            ui.es.SetSelectedGameObject(ui.tutorial.transform.GetChild(2).gameObject);
            ui.es.firstSelectedGameObject = ui.tutorial.transform.GetChild(2).gameObject;


            PlayerMovement.playerMovementEnabled = false;
            AudioListener.pause = true;

        }

    }

    public void DontSkip() {

        ui.tutorial.SetActive(false);
        AudioListener.pause = false;

        PlayerMovement.playerMovementEnabled = true;

        // Continuing moves the player to a different fixed point and saves no checkpoint.
        player.transform.position = new Vector3(-13, 0.4f, 0);
        ui.objective.SetActive(true);

    }

}
