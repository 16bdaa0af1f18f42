using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Objective pickup. On player contact it stores its number and shows the notice for three seconds,
/// then destroys itself.
/// </summary>
public class ObjectiveUpdate : MonoBehaviour

{

    public int objective;
    private bool collected;
    private float timer;
    private float timer2;
    private bool fading;

    private UIManager ui;
    private Image img;

    // Start is called before the first frame update

    void Start () {

        ui = GameObject.Find("UI").GetComponent<UIManager>();
        img = ui.objective.transform.GetChild(1).GetComponent<Image>();

    }

    // Update is called once per frame

    void Update () {

        if (collected == true) {

            img.gameObject.SetActive(true);

            timer += Time.deltaTime;
            timer2 += Time.deltaTime;

            // Hiding and destroying at three seconds ends the notice, so the pickup cannot fire
            // again.
            if (timer > 3f) {
                img.gameObject.SetActive(false);
                collected = false;
                timer = 0;
                Destroy(gameObject);
            }

            // Each fade starts once: away while timer2 is below one second, then in. The fade-in
            // resets timer2 to zero when it ends, so the notice fades away again.
            if (timer2 < 1f && !fading) {
                fading = true;
                StartCoroutine(FadeImage(true, img));
            }

            else if (timer2 > 1f && fading) {
                fading = false;

                StopAllCoroutines();
                StartCoroutine(FadeImage(false, img));

            }

        }

    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == "Player") {
            // Written to PlayerPrefs but not flushed here. A later PlayerPrefs.Save persists it.
            PlayerPrefs.SetInt("CurrentObjective", objective);
            collected = true;
        }

    }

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
