using UnityEngine;
using UnityEngine.UI;

public class SceneFade : MonoBehaviour
{
    public Image img;
    public bool fadeOut;
    public bool fadeIn;
    public GameObject player;
    private UIManager ui;
    private LevelManager level;

    // Use this for initialization
    void Start()
    {
        // Starts fully opaque so a fade-out reveals the scene.
        img.canvasRenderer.SetAlpha(1f);
        ui = GameObject.Find("UI").GetComponent<UIManager>();
        level = GameObject.Find("UI").GetComponent<LevelManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // A set flag starts one CrossFadeAlpha and is cleared. If both flags are set, the fade-in
        // call comes last.
        if (fadeOut == true)
        {
            img.CrossFadeAlpha(0f, 2f, false);
            fadeOut = false;
            if (img.canvasRenderer.GetAlpha() == 0f)
            {
                Debug.Log("CHECK");
            }
        }
        if (fadeIn == true)
        {
            img.CrossFadeAlpha(1, 2f, false);
            fadeIn = false;
        }

        if(LevelManager.cutSceneActive == true)
        {
            if(Input.GetButtonDown("Esc"))
            {
                Signal();
            }
        }
    }

    /// <summary>
    /// Ends the cutscene: hides it, enables the player and starts the tutorial. Esc triggers it
    /// during a cutscene.
    /// </summary>
    public void Signal()
    {
        level.cutScene.SetActive(false);
        LevelManager.cutSceneActive = false;
        player.SetActive(true);
        ui.GetComponent<Tutorial>().LoadTutorial();
    }
}
