/*
 * Spawns echoes from an object once on request, every spawnTimer seconds, and on impact. For a
 * useDrop object, the impact echo's range becomes its peak speed since the last impact, so a fall
 * reaching 6 m/s gives a range of 6.
 */
using UnityEngine;

public class ObjectEcho : MonoBehaviour {

    public bool spawnOnce;
    public bool spawnCont;
    public bool useDrop;
    public float spawnTimer;
    public AudioClip clip;
    public float maxVel;

    float timer;

    void FixedUpdate()
    {
        if (spawnOnce)
        {
            GetComponent<EchoAttributes>().Spawn();
            spawnOnce = false;
        }

        if (spawnCont && timer > spawnTimer)
        {
            GetComponent<EchoAttributes>().Spawn();
            timer = 0;
        }

        if (useDrop)
        {
            if (maxVel < GetComponent<Rigidbody>().velocity.magnitude)
            {
                maxVel = GetComponent<Rigidbody>().velocity.magnitude;
            }
        }

        timer += Time.deltaTime;
       
    }

    void OnCollisionEnter(Collision collision)
    {
        // Impact sounds are skipped for the first 2 s after load, and an impact echo needs 0.4 s
        // since the last spawn.
        if (Time.timeSinceLevelLoad > 2f && clip)
        {
            AudioSource.PlayClipAtPoint(clip, transform.position);
        }


        if (timer > 0.4f)
        {
            GetComponent<EchoAttributes>().echoRange = maxVel;
            maxVel = 0;
            GetComponent<EchoAttributes>().Spawn();
            timer = 0;
        }
        
    }
}
