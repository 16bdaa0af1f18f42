/*
 * Activates level entries from the saved LevelUnlocked: the default of 2 shows levels[0], and a
 * value of 4 shows levels[0] through levels[2].
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelect : MonoBehaviour
{
    public GameObject[] levels;
    void Start()
    {
        int levelUnlocked = PlayerPrefs.GetInt("LevelUnlocked", 2);

        for (int i = 0; i <= levelUnlocked - 2; i++)
        {
            levels[i].SetActive(true);
        }
    }

    void Update()
    {
        
    }
}
