/*
 * While the game is paused, makes resume the event system's first selection and reselects
 * something whenever nothing is selected, so keyboard or gamepad navigation keeps working.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class FirstSelected : MonoBehaviour
{
    [SerializeField] private Button retry;
    [SerializeField] private Button resume;
    [SerializeField] private Button nextLevel;
    [SerializeField] private Button _return;

    [SerializeField] private GameObject input;
    [SerializeField] private EventSystem es;  

    public static GameObject store;

    void Update()
    {
        // store holds the value from before this frame's reassignment, so on the first paused
        // frame a lost selection goes back to the earlier first selection, and after that to
        // resume.
        store = es.firstSelectedGameObject;

        if (Pause.gamePaused)
        {
            es.firstSelectedGameObject = resume.gameObject;

            if(es.currentSelectedGameObject == null)
            {
                es.SetSelectedGameObject(store);
            }
        }
    }
}
