/*
 * Moves, rotates and optionally scales its object each physics step in world space. It disables
 * itself once runTimer seconds have passed since it started.
 */
using UnityEngine;

public class MoveAndRotate : MonoBehaviour
{
    [SerializeField]
    Vector3 movementVector = Vector3.zero;
    [SerializeField]
    Vector3 rotationVector = Vector3.zero;
    [SerializeField]
    float scale = 1;
    [SerializeField]
    bool useTick;
    [SerializeField]
    bool useScale;
    public float runTimer;

    float tick;
    float timer;

    // Update is called once per frame
    void FixedUpdate () {

        if (Time.timeScale == 0 ) return;

        tick = Time.deltaTime;
        timer += Time.deltaTime;

        Move();
        Rotate();
        Scale();
        RunUntil();

    }

    public void Move () {

        Vector3 MoTemp = movementVector;

        // With useTick the vectors are per-second rates: (0,0,2) at a 0.02 s step moves 0.04 units
        // per step. Without it they apply whole on each step.
        if (useTick) {
            MoTemp *= tick;
        }

        transform.Translate(MoTemp, Space.World);
    }

    public void Rotate () {

        Vector3 RoTemp = rotationVector;

        if (useTick) {

            RoTemp *= tick;
        }

        transform.Rotate(RoTemp, Space.World);
    }

    public void Scale () {
        if (useScale) {
            transform.localScale = new Vector3(scale, scale, scale);
        }
    }

    void RunUntil() {

        // A runTimer of 0 stops it after the first step.
        if (timer > runTimer) {
            this.enabled = false;
        }

    }
}
