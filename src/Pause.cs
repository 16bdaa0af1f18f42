using UnityEngine;

/// <summary>
/// gamePaused and optionsSelected are static so Options and other scripts can read them.
/// </summary>
public class Pause : MonoBehaviour
{

    private UIManager ui;
    public static bool gamePaused = false;
    public static bool optionsSelected = false;
    // Use this for initialization
    void Start()
    {
        ui = GetComponentInParent<UIManager>();
        ui.pause.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (gamePaused == false)
        {
            // Pausing is allowed only while the player can move and no cutscene is running.
            if (Input.GetButtonDown("Esc") && PlayerMovement.playerMovementEnabled == true && LevelManager.cutSceneActive == false)
            {
                Time.timeScale = 0f;
                ui.pause.SetActive(true);
                gamePaused = true;
                // timeScale does not stop audio, so the listener is paused separately.
                AudioListener.pause = true;
                Cursor.visible = true;
                PlayerMovement.playerMovementEnabled = false;
                // Child 1 of the pause panel gets focus so keyboard or pad navigation starts
                // there.
                ui.es.SetSelectedGameObject(ui.pause.transform.GetChild(1).gameObject);
                ui.es.firstSelectedGameObject = ui.pause.transform.GetChild(1).gameObject;
            }
        }else if (gamePaused && Input.GetButtonDown("Esc") && Options.active == false) 
        {
            // Esc resumes only with options closed, so Esc inside options does not also drop out
            // of pause.
            UnPause();
        }

        // Runs once after options open. optionsSelected stays true until CloseOptions clears it.
        if(Options.active && optionsSelected == false)
        {
            Options.returnedToPause = false;
            ui.es.SetSelectedGameObject(ui.options.transform.GetChild(1).gameObject);
            ui.es.firstSelectedGameObject = ui.options.transform.GetChild(1).gameObject;
            optionsSelected = true;
        }
    }

    public void UnPause()
    {
        Time.timeScale = 1f;
        ui.pause.SetActive(false);
        gamePaused = false;
        AudioListener.pause = false;
        Cursor.visible = false;
        PlayerMovement.playerMovementEnabled = true;
    }


}
