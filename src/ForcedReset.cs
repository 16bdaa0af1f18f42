using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.SceneManagement;

//This script resets the scene when the "ResetObject" button is pressed.
[RequireComponent(typeof(GUITexture))]

public class ForcedReset : MonoBehaviour
{

    void Update()
    {
        if(CrossPlatformInputManager.GetButtonDown("ResetObject"))
        {
            // Reloads, by name, the scene at index 0 among the loaded scenes, which need not be
            // the active scene.
            SceneManager.LoadScene (SceneManager.GetSceneAt (0).name);
        }
    }
}
