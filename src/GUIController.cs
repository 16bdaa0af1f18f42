/*
 * Remembers the last selected UI object and reselects it whenever the event system's selection
 * becomes empty, such as after a click on blank space.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIController : MonoBehaviour 
{
    [SerializeField] private EventSystem es;
    public static GameObject store;

    void Start()
    {
        store = es.firstSelectedGameObject;
    }

    void Update()
    {
        if (es.currentSelectedGameObject != store)
        {
            if (es.currentSelectedGameObject == null)
            {
                es.SetSelectedGameObject(store);
            }
            else
                store = es.currentSelectedGameObject; 
        }
    }
}
