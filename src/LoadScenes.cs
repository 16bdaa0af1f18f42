/*
 * Gives UI buttons and a trigger ways to load scenes or quit, and publishes the active scene's
 * name each frame in the static sceneName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScenes : MonoBehaviour
{
    [SerializeField] private int loadScene;
    public static string levelsUnlocked;
    public static string sceneName;

    private Scene scene;


    void Update()
    {
        SceneName();
    }

    public void Load(int level)
    {
        // Pause effects are undone first, because timeScale, AudioListener.pause and the static
        // Pause.gamePaused all outlive a scene load.
        Time.timeScale = 1f;
        Pause.gamePaused = false;
        AudioListener.pause = false;
        SceneManager.LoadScene(level);
    }

    public void Save()
    {
   
    }

    public void ExitGame()
    {
        Application.Quit();
    }
 
    void OnTriggerEnter(Collider other)
    {
        // Only a collider tagged Player starts loading the inspector-set loadScene.
        if (other.tag == "Player")
        {
           SceneManager.LoadScene(loadScene);
        }
    }

    public void SceneName()
    {
        scene = SceneManager.GetActiveScene();
        sceneName = scene.name;
    }

    public static void LoadLevel(int level)
    {
        SceneManager.LoadScene(level);
    }

    public void LevelSelect(int level)
    {
        //Reset values in order to spawn from beginning of level
        PlayerPrefs.SetInt("CurrentObjective",0);
        PlayerPrefs.SetFloat("PlayerX",0f);
        PlayerPrefs.SetFloat("PlayerY",2f);
        PlayerPrefs.SetFloat("PlayerZ",0f);
        // CurrentLevel is the build index that LoadingScreen loads asynchronously; Load(1) then
        // switches to build index 1 with the pause state cleared.
        PlayerPrefs.SetInt("CurrentLevel",level);
        PlayerPrefs.SetInt("Checkpoint",-1);

        Load(1);
    }
}
