/*
 * Grows an echo's projector and sphere trigger outward and pings the Locatable of each tagged
 * object the trigger reaches. EchoAttributes.Spawn sets its fields before Start applies them to
 * the Projector, and AIMovement reads the alert flag to alert an enemy. Depending on its flags,
 * the echo is destroyed after destroy seconds or on passing maxRange.
 */
using UnityEngine;

public class SpawnEcho : MonoBehaviour {

    public float size;
    public float speed;
    public float destroy;
    public float aspect;
    public float farClip;

    public Material mat;

    public float echoCurrentDistance;
    public float maxRange;
    public float fadeOutSpeed;

    public bool destroyTimer;
    public bool destroyRange;
    public bool alert;

    float spawnTimer;

    static Locatable[] locatables;
    Color colour;
    RaycastHit hit;


	// Use this for initialization
	void Start () {
        locatables = FindObjectsOfType<Locatable>();

        transform.GetComponent<Projector>().material = mat;
        transform.GetComponent<Projector>().orthographicSize = size;
        transform.GetComponent<Projector>().aspectRatio = aspect;
        transform.GetComponent<Projector>().farClipPlane = farClip;
	}
	
	void FixedUpdate () {
        echoCurrentDistance += Time.deltaTime * speed;
        spawnTimer += Time.deltaTime;

        if(echoCurrentDistance < maxRange)
        {
            // Growth stops at maxRange; with speed 5 and a 0.02 s step, the radius and size grow
            // by 0.1 per step.
            transform.GetComponent<SphereCollider>().radius += speed * Time.deltaTime;
            transform.GetComponent<Projector>().orthographicSize += speed * Time.deltaTime;
            
            transform.GetComponent<Projector>().nearClipPlane -= speed * Time.deltaTime;
            // The far clip plane shrinks by fadeOutSpeed per physics step rather than per second,
            // pulling in the projection's depth.
            transform.GetComponent<Projector>().farClipPlane -= fadeOutSpeed;
        }

        if(destroyTimer)
        {
            if (spawnTimer > destroy)
            {
                Destroy(gameObject);
            }
        }

        if(destroyRange)
        {
            if(echoCurrentDistance > maxRange)
            {
                Destroy(gameObject);
            }
        }
	}

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Enemy")
        {
            other.GetComponent<Locatable>().Ping();
            // An enemy's animator is frozen and its model detached so the glow marks where the
            // echo hit it; Locatable.DeGlow reattaches the model.
            other.GetComponentInParent<Animator>().speed = 0;
            other.transform.parent.parent = null;
        }
        if(other.tag == "Object")
        {
            other.GetComponent<Locatable>().Ping();
        }
        if(other.tag == "Key")
        {
            other.GetComponent<Locatable>().Ping();
        }
        if(other.tag ==  "Locker")
        {
            // A locker holding the player is not lit, so the hidden player stays unseen.
            if (!other.GetComponent<Locker>().playerInside)
            {
                other.GetComponent<Locatable>().Ping();
            }
        }
        if(other.tag == "Finish")
        {
            other.GetComponent<Locatable>().Ping();
        }
        if (other.tag == "Door")
        {
            other.GetComponent<Locatable>().Ping();
        }
        if (other.tag == "Radio")
        {
            other.GetComponent<Locatable>().Ping();
        }
        if (other.tag == "Noisemaker")
        {
            other.GetComponent<Locatable>().Ping();
        }
        if (other.tag == "Grabbable")
        {
            other.GetComponent<Locatable>().Ping();
        }
    }   
}
