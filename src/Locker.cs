/*
 * Spawns an echo from this object's EchoAttributes unless the player is inside.
 */
using UnityEngine;

public class Locker : MonoBehaviour {

    public bool playerInside;

    public void Echo () {

        if (!playerInside) {

            GetComponent<EchoAttributes>().Spawn();

        }

    }

}
