/*
 * Saves the player's position and this checkpoint's number to PlayerPrefs when the player enters
 * its trigger.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public int checkNumber;

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player")
        {
            PlayerPrefs.SetFloat("PlayerX", PlayerMovement.currentPos.x);
            PlayerPrefs.SetFloat("PlayerY", PlayerMovement.currentPos.y);
            PlayerPrefs.SetFloat("PlayerZ", PlayerMovement.currentPos.z);
            PlayerPrefs.SetInt("Checkpoint", checkNumber);
            PlayerPrefs.Save();

            // Destroying the checkpoint means it saves at most once.
            Destroy(gameObject);
        }
    }
}
