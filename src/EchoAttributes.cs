/*
 * Holds an object's echo settings and, on Spawn, instantiates the echo prefab and copies those
 * settings onto its SpawnEcho. ObjectEcho, CheckEcho and AwakeEcho call Spawn when their own
 * conditions are met.
 */
using UnityEngine;

public class EchoAttributes : MonoBehaviour {
    public GameObject echo;
    public Material echoColour;
    public AudioClip noise;

    [Range(-3,3)]
    public float startingSize;
    [Range(0,10)]
    public float echoSpeed;
    [Range(-1,1)]
    public float echoAspect;
    [Range(0,30)]
    public float echoRange;
    [Range(0,5)]
    public float destroyAfter;
    [Range(0,2)]
    public float fadeSpeed;
    public Vector3 echoOffset;
    public float farClip = 50f; 

    public bool useParent;
    public bool useDefaultRotation;
    public bool ignoreLayer;
    public bool alertable;
    public bool destroyOnRange;
    public bool destroyOnTimer;
    public bool noCollider;

    GameObject spawnedEcho;

    public void Spawn(){
        // The object's rotation is applied on top of the prefab's own orientation.
        Quaternion rotation = transform.rotation * echo.transform.rotation;

        // useParent takes priority over useDefaultRotation, and a parented echo follows the object
        // as it moves.
        if(useParent){
            spawnedEcho = Instantiate(echo, transform.position + echoOffset, rotation, transform);
        }
        else if (useDefaultRotation)
        {
            spawnedEcho = Instantiate(echo, transform.position + echoOffset, echo.transform.rotation);
        }
        else
        {
            spawnedEcho = Instantiate(echo, transform.position + echoOffset, rotation);
        }

      
        if (ignoreLayer){
            spawnedEcho.layer = 9;
        }
        if (noCollider)
        {
            spawnedEcho.GetComponent<SphereCollider>().enabled = false;
        }

        SpawnEcho script = spawnedEcho.GetComponent<SpawnEcho>();

        // The values are copied right after Instantiate, before the new SpawnEcho's Start runs, so
        // Start sizes the projector from them.
        script.speed = echoSpeed;
        script.maxRange = echoRange;
        script.destroy = destroyAfter;
        script.mat = echoColour;
        script.destroyRange = destroyOnRange;
        script.destroyTimer = destroyOnTimer;
        script.size = startingSize;
        script.aspect = echoAspect;
        script.fadeOutSpeed = fadeSpeed;
        script.alert = alertable;
        script.farClip = farClip;

        if (noise)
        {
            AudioSource.PlayClipAtPoint(noise, transform.position, 0.1f);
        }
    }
}
