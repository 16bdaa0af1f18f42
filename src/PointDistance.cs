/*
 * Tracks this object's distance to the player's current position, and also updates it in the
 * editor through OnValidate.
 */
using UnityEngine;

public class PointDistance : MonoBehaviour {

    public float distanceFromPlayer;
    public static float distance;

    // Update is called once per frame

    private void Update() {

        distanceFromPlayer = Vector3.Distance(transform.position, PlayerMovement.currentPos);
        // The value is static, so with several instances it holds whichever instance updated last.
        distance = distanceFromPlayer;

    }

    private void OnValidate() {

        distanceFromPlayer = Vector3.Distance(transform.position, PlayerMovement.currentPos);
        distance = distanceFromPlayer;

    }
}
