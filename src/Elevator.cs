/*
 * Plays a clip when NextLevel is called, and flags the level finished if the game clock has passed
 * the clip's length.
 */
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public AudioClip clip;
    private float timer;
    void Start()
    {
        timer = clip.length;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void NextLevel()
    {
        AudioSource.PlayClipAtPoint(clip, transform.position);
        if(Time.time >= timer)
        {
            Victory.levelFinished = true;
        }
    }
}
