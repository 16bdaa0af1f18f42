/*
 * Drives an enemy on the NavMesh: unposted enemies wander to random points within 10 units, posted
 * ones return to their spawn point, and any enemy heads to an alerting echo's position or chases
 * the player. The location marker follows the agent's destination each physics step, so reaching
 * it fires OnTriggerEnter, which picks the next goal. PauseMovement runs last so that a pause
 * overrides any speed set earlier in the step.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(NavMeshAgent))]
public class AIMovement : MonoBehaviour {

    [SerializeField]
    private float speed;
    [SerializeField]
    private Vector3 bodyRotation;
    public bool posted;
    public bool pause;

    Vector3 currentPos;

    public Vector3 goingTo;
    public Transform location;
    GameObject body;


    NavMeshAgent nav;


    bool foundInLocker;
    bool foundUnderTable;
    public bool chasing;
    public bool checking;

    bool alerted;

    public AudioClip alertSFX;

    NavMeshHit hit;

    float echoTimer;
    float pauseTimer;

    Vector3 spawnPos;

    Animator ani;

    EnemyEcho eEcho;

    public GameObject[] enemies;

    float nextSound;

    // Use this for initialization
    void Start () {
        eEcho = GetComponent<EnemyEcho>();
        ani = eEcho.model.GetComponent<Animator>();

        spawnPos = transform.position;
        spawnPos.y = -0.9966667f;

        nav = GetComponent<NavMeshAgent>();
        body = transform.GetChild(0).gameObject;
        if (!posted)
        {
            nav.SetDestination(RandomNavMeshLocation(10));
        }


        // Starting at 1 makes the first chasing step ping at once rather than after a second.
        echoTimer = 1;
    }

    void FixedUpdate () {
        currentPos = transform.position;
        goingTo = nav.destination;

        location.position = nav.destination;

        body.transform.Rotate(bodyRotation.x, bodyRotation.y, bodyRotation.z);

        if (checking)
        {
            Check();
        }

        if(chasing)
        {
            nav.destination = PlayerMovement.currentPos;
            echoTimer += Time.deltaTime;
            // Chase speed is 2.2 times base, so a speed of 3 gives 6.6.
            nav.speed = speed * 2.2f;
            eEcho.walkSpeed = eEcho.defaultSpeed + 0.35f;

            // Each second of chasing, the model glows, its animator freezes and it is unparented,
            // so the glow stays where it was seen while the agent moves on; Locatable.DeGlow
            // reattaches it when the glow fades.
            if (echoTimer >= 1)
            {
                eEcho.model.GetComponentInChildren<Locatable>().Ping();
                ani.speed = 0f;
                eEcho.model.transform.parent = null;
                echoTimer = 0;
            }
        }
        else if(!chasing)
        {
            nav.speed = speed;

            if (posted)
            {
                // An alert stops this re-targeting, so the position passed to Alert stays the
                // destination until it is reached.
                if(!alerted)
                {
                    nav.SetDestination(spawnPos);
                }
            }
        }

        if(GetComponent<AIVision>().searchTimer < 5)
        {
            checking = false;
        }

        // Last, so a pause overrides the speed set above.
        PauseMovement();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.name == location.name)
        {
            if (!posted)
            {
                nav.SetDestination(RandomNavMeshLocation(10));
                // Toggling the trigger off and on resets its contacts, so the marker can register
                // the agent again.
                location.GetComponent<BoxCollider>().enabled = false;
                location.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                // A posted enemy clears its alert on arrival and heads back to its spawn point.
                if(alerted)
                {
                    alerted = false;
                    nav.SetDestination(spawnPos);
                    location.GetComponent<BoxCollider>().enabled = false;
                    location.GetComponent<BoxCollider>().enabled = true;
                }
            }
        }

        if(other.tag == "Echo")
        {
            // Only the enemy whose name matches AlertManager.nearestEnemy reacts to an alerting
            // echo.
            if ((other.GetComponent<SpawnEcho>().alert) && (AlertManager.nearestEnemy == transform.name))
            {
                // Throttles the alert sound so it does not overlap itself: a 1.5 s clip played at
                // time 10 blocks replays until 11.5, while Alert still runs for every matching
                // echo.
                if (Time.time >= nextSound)
                {
                    AudioSource.PlayClipAtPoint(alertSFX, transform.position, 2);
                    nextSound = Time.time + alertSFX.length;
                }
                Alert(other.transform.position);
                Debug.Log(transform.name + " ALERTED");
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if(other.tag == "Check")
        {
            // Hiding spots are inspected only after the search has run over 5 s. Check consumes
            // the found flags on a later physics step, and checking is cleared again once
            // searchTimer falls under 5.
            if ((GetComponent<AIVision>().searchTimer > 5) && GetComponent<AIVision>().searching)
            {
                checking = true;
                if (other.name == "Check Locker" && other.transform.parent.GetComponentInChildren<Locker>().playerInside)
                {
                    foundInLocker = true;
                }

                if (other.name == "Check Table" && other.transform.parent.GetComponentInChildren<Table>().underTable)
                {
                    foundUnderTable = true;
                }

                transform.LookAt(other.transform);
            }
        }
    }

    void OnCollisionEnter(Collision other)
    {
        if(other.transform.tag == "Door")
        {
            Door door = other.transform.GetComponent<Door>();
            door.Open();
            door.autoClose = true;
        }

        if(other.transform.tag == "Noisemaker")
        {
            other.transform.GetComponent<Noisemaker>().TurnOff();
        }
    }

    void Check()
    {
        GameObject player = GameObject.Find("Player");

        // Finding the player deals 2 damage and deactivates this enemy.
        if (foundInLocker)
        {
            player.transform.GetComponent<PlayerMovement>().DamageTaken(2);
            foundInLocker = false;
            gameObject.SetActive(false);
        }

        if(foundUnderTable)
        {
            player.transform.GetComponent<PlayerMovement>().DamageTaken(2);
            foundUnderTable = false;
            gameObject.SetActive(false);
        }
    }

    public void Alert(Vector3 position)
    {
        nav.destination = position;
        alerted = true;
    }

    public void PauseMovement()
    {
        if(pause)
        {
            // Speed is held at zero until more than 3 s have accumulated, then base speed returns;
            // a chasing agent regains its faster speed on the next step.
            pauseTimer += Time.deltaTime;
            nav.speed = 0;
            if(pauseTimer > 3)
            {
                nav.speed = speed;
                pause = false;
                pauseTimer = 0;
            }

        }
    }

    public void NewLocation()
    {
        if(!posted)
        {
            nav.SetDestination(RandomNavMeshLocation(10));
        }
        else
        {
            nav.SetDestination(spawnPos);
        }
        location.GetComponent<BoxCollider>().enabled = false;
        location.GetComponent<BoxCollider>().enabled = true;
    }


    Vector3 RandomNavMeshLocation(float r)
    {
        Vector3 randDir = Random.insideUnitSphere * r;
        randDir += transform.position;
        Vector3 finalPos = Vector3.zero;
        // The random point is snapped to the nearest NavMesh position within r on area mask 1; if
        // no position is found, the world origin is returned.
        if (NavMesh.SamplePosition(randDir, out hit, r, 1))
        {
            finalPos = hit.position;
        }
        return finalPos;
    }
}
