/*
 * Loads the scene stored in CurrentLevel (default 2) asynchronously, showing progress in an
 * image's fill and blinking a loading text about once per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public int level;
    public Image image;
    public Text load;

    private float loadTimer;
    void Start()
    {
        level = PlayerPrefs.GetInt("CurrentLevel", 2);
        StartCoroutine(LoadingHold());
    }

    void Update()
    {
        loadTimer += Time.deltaTime;

        // Each time more than a second has built up, the text's active state flips and the timer
        // starts again.
        if(loadTimer > 1f)
        {
            if(load.isActiveAndEnabled)
            {
                load.gameObject.SetActive(false);            
            }          
            else
                load.gameObject.SetActive(true);

            loadTimer = 0f;
        }
    }

    IEnumerator LoadingHold()
    {
        var game = SceneManager.LoadSceneAsync(level);

        // progress runs from 0 to 1, which matches fillAmount's range; the loop yields each frame
        // until loading is done.
        while (game.progress < 1f)
        {
            image.fillAmount = game.progress;
            yield return new WaitForEndOfFrame();
        }
    }
}
