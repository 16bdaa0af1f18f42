/*
 * Spawns paired footstep echoes while the enemy moves, alternating the child echo's side on each
 * step.
 */
using UnityEngine;

public class EnemyEcho : MonoBehaviour
{
    public bool moving;
    /// <summary>
    /// Sets the pause between steps: walkReset restarts at this value and a step fires once it
    /// exceeds 1, so 0.5 gives about 0.5 s, 0 gives 1 s and -1 gives 2 s of moving.
    /// </summary>
    [Range(-1f, 0.5f)]
    public float walkSpeed ;
    public float defaultSpeed;
    private float walkReset;

    public Transform model;
    private Transform feet;
    private int count;

    void Start()
    {
        feet = gameObject.transform.GetChild(0);
        defaultSpeed = walkSpeed;
    }

    void Update ()
    {
        if (moving)
        {
            walkReset += Time.deltaTime;
        }
        if (walkReset > 1f)
        {
            EchoAttributes leftFoot = transform.GetChild(0).GetComponent<EchoAttributes>();
            EchoAttributes rightFoot = transform.GetComponent<EchoAttributes>();

            // Flips the child echo's aspect and x offset on each step, moving it between +0.3 and
            // -0.3.
            if(leftFoot.echoAspect == 1f)
            {
                leftFoot.echoAspect = -1f;
                leftFoot.echoOffset = new Vector3(0.3f, 0f, 0f);
            }
            else
            {
                leftFoot.echoAspect = 1f;
                leftFoot.echoOffset = new Vector3(-0.3f, 0f, 0f);
            }
            walkReset = walkSpeed;
            leftFoot.Spawn();
            rightFoot.Spawn();
        }
    }
}
