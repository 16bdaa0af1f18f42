/*
 * Shows the game-over canvas when the static gameOver flag is raised, unless Victory.levelFinished
 * is set, freezing player movement and audio and filling in a random hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{
    public string[] hints;
    private UIManager ui;
    private GameObject player;

    public static bool gameOver;
    private bool check;
    void Start()
    {
        gameOver = false;
        check = false;
        
        ui = GetComponentInParent<UIManager>();
        ui.gameOver.SetActive(false);
    }

    void Update()
    {
        if (!Victory.levelFinished)
        {
            if (gameOver)
            {
                ShowGameOverCanvas();
                // check is set after the first call, so ShowGameOverCanvas does its setup only on
                // the first frame that gameOver is seen.
                check = true;
            }
        } 
    }

    void ShowGameOverCanvas()
    {
        if (!check)
        {
            PlayerMovement.playerMovementEnabled = false;
            AudioListener.pause = true;
            Cursor.visible = true;
            ui.gameOver.SetActive(true);
            gameOver = true;

            // Child 1 of the canvas gets focus, so a controller can pick it straight away.
            ui.es.SetSelectedGameObject(ui.gameOver.transform.GetChild(1).gameObject);
            ui.es.firstSelectedGameObject = ui.gameOver.transform.GetChild(1).gameObject;

            RandomHint();
        }     
    }

    private void RandomHint()
    {
        // Random.Range with ints excludes the upper bound, so the index runs from 0 to
        // hints.Length - 1.
        int hint = Random.Range(0,hints.Length);
        ui.gameOver.transform.GetChild(4).GetChild(0).GetComponent<Text>().text = hints[hint];
    }
}
