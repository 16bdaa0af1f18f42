using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;

public class EventSystemChecker : MonoBehaviour
{
    void Awake()
    {
        // An EventSystem is created only when none exists, so a scene that already has one is left
        // as it is.
        if (!FindObjectOfType<EventSystem>()) // If there is no event system
        {
            GameObject eventSystem = new GameObject("EventSystem"); // Create a game object
            eventSystem.AddComponent<EventSystem>(); // Add the event system
            eventSystem.AddComponent<StandaloneInputModule>().forceModuleActive = true; // Add the input module and force it to work in build mode
        }
    }
}
