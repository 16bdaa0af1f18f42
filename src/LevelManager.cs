/*
 * Restores collected keycards onto the player from the saved checkpoint, starts the cutscene on a
 * fresh level-two run, and shows a fading save notice after each checkpoint save. SaveCheckpoint
 * is static and only raises the static saving flag. Update then turns that flag into a
 * three-second display of saveCanvas, with a fade-out and a fade-in of its image.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{

    public GameObject[] keycards;
    public GameObject saveCanvas;
    public GameObject cutScene;

    public static bool cutSceneActive;
    static bool saving;
    float timer;
    float timer2;
    bool fading;

    GameObject player;

    // Start is called before the first frame update
    void Start() {

        int i = PlayerPrefs.GetInt("Checkpoint");
        player = GameObject.Find("Player");

        // Checkpoint N means keycards 0 to N are held. A checkpoint of 1 attaches keycards 0 and
        // 1, while -1 attaches none. An unset key reads as 0 and attaches the first keycard.
        for (int j = 0; j < i + 1; j++) {

            keycards[j].transform.parent = player.transform.GetChild(3);
            player.GetComponent<PlayerMovement>().keycard[j] = keycards[j];
            keycards[j].SetActive(false);

        }

        if (cutScene && PlayerPrefs.GetInt("CurrentLevel") == 2 && PlayerPrefs.GetInt("Checkpoint") == -1) {

            cutScene.SetActive(true);
            GameObject.Find("UI").GetComponent<UIManager>().objective.SetActive(false);
            player.SetActive(false);

            cutSceneActive = true; 

        }
    }

    // Update is called once per frame
    void Update() {

        if (saving == true) {

            saveCanvas.SetActive(true);

            timer += Time.deltaTime;
            timer2 += Time.deltaTime;

            // After three seconds all save-notice state resets, ready for the next save.
            if (timer > 3f) {
                saveCanvas.SetActive(false);
                saving = false;
                timer = 0;
                timer2 = 0;
                fading = false;
                return;
            }

            // The fade-out starts once. After one second it is stopped and a fade-in runs, which
            // resets timer2 to zero when done, so the image fades out again if time remains.
            if (timer2 < 1f && !fading) {
                fading = true;
                StartCoroutine(FadeImage(true, saveCanvas.GetComponentInChildren<Image>()));
            }

            else if (timer2 > 1f && fading) {
                fading = false;

                StopAllCoroutines();
                StartCoroutine(FadeImage(false, saveCanvas.GetComponentInChildren<Image>()));

            }

        }

    }

    public static void SaveCheckpoint (int checkNumber) {

        PlayerPrefs.SetFloat("PlayerX", PlayerMovement.currentPos.x);
        PlayerPrefs.SetFloat("PlayerY", PlayerMovement.currentPos.y);
        PlayerPrefs.SetFloat("PlayerZ", PlayerMovement.currentPos.z);
        PlayerPrefs.SetInt("Checkpoint", checkNumber);
        PlayerPrefs.Save();

        saving = true;

    }

    /// <summary>
    /// Alpha steps by the frame time on each frame, so each direction lasts about one second.
    /// </summary>
    IEnumerator FadeImage(bool fadeAway, Image image) {

        // fade from opaque to transparent

        if (fadeAway) {
            // loop over 1 second backwards
            for (float i = 1; i >= 0; i -= Time.deltaTime) {
                // set color with i as alpha
                image.color = new Color(1, 1, 1, i);
                yield return null;
            }
        }

        // fade from transparent to opaque

        else {
            // loop over 1 second

            for (float i = 0; i <= 1; i += Time.deltaTime) {
                // set color with i as alpha
                image.color = new Color(1, 1, 1, i);
                yield return null;

            }
            timer2 = 0;
        }
    }
}
