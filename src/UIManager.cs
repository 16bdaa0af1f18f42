/*
 * Holds the EventSystem and panel references shared by Options, Pause, UIEcho and Victory. Each
 * frame it enables the objective's TypeWriterText while Info is held, provided no cutscene, pause,
 * options panel or game over is active.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIManager : MonoBehaviour
{

    public EventSystem es;

    public GameObject mainMenu;

    public GameObject about;
    public GameObject options;
    public GameObject confirm;
    public GameObject levelSelect;

    public GameObject pause;
    public GameObject gameOver;
    public GameObject levelFinish;
    public GameObject objective;

    public GameObject tutorial;


    void Update()
    {
        Info();
    }

    private void Info()
    {
        if(Input.GetButton("Info") && LevelManager.cutSceneActive == false
            && Pause.gamePaused == false && Options.active == false && GameOver.gameOver == false)
        {
            // This only enables the component; nothing here turns it off.
            objective.GetComponent<TypeWriterText>().enabled = true;
        }
    }

}
