/*
 * Drives an enemy's sight and search behaviour. Trigger callbacks record whether the player is
 * inside this object's trigger volume, and each physics step Range casts a ray toward the player,
 * starting a chase when it hits an object tagged Player who is not hiding. If the player hides or
 * leaves the trigger mid-chase, searching is set, and the agent follows the player's current
 * position for up to eight seconds before giving up and asking AIMovement for a new location.
 */
using UnityEngine;
using UnityEngine.AI;

public class AIVision : MonoBehaviour
{
    private RaycastHit hit;
    private NavMeshAgent nav;
    public bool searching;

    public AudioClip[] locatedSFX;
    public AudioClip[] lostSFX;
    /// <summary>
    /// Shared by the located and lost clips, so each blocks the other for its length plus 1.5
    /// seconds; a 2 s clip at time 10 blocks until 13.5.
    /// </summary>
    private float nextSound;

    /// <summary>
    /// Counts down only while searching, and is reset to 8 on every step that is not searching or
    /// when the player is seen.
    /// </summary>
    public float searchTimer = 8f;
    private float rayRange = 5f;

    private bool inRange;

    void Start ()
    {
        nav = GetComponent<NavMeshAgent>();
    }

    void FixedUpdate ()
    {
        Range();

        Vector3 distance = nav.destination - transform.position;
        Debug.DrawRay(transform.position, distance, Color.green);

        if (searching)
            {
                nav.destination = PlayerMovement.currentPos;
                searchTimer -= Time.deltaTime;
                GetComponent<AIMovement>().chasing = false;

                if(searchTimer <= 0f)
                {
                    searching = false;
                    
                    if (Time.time >= nextSound)
                    {
                        int i = Random.Range(0, lostSFX.Length);
                        AudioSource.PlayClipAtPoint(lostSFX[i], transform.position);
                        nextSound = Time.time + lostSFX[i].length + 1.5f;
                    }
                    GetComponent<AIMovement>().NewLocation();
                }
            }
        else
            {
                searchTimer = 8f;
            }
    }

    void Range()
    {
        Vector3 dir = (PlayerMovement.currentPos - transform.position).normalized;
        Debug.DrawRay(transform.position, dir * rayRange, Color.red);

        // Only the trigger callbacks set inRange, so the ray is cast only while the player is
        // inside the trigger volume, and it still has to hit the player within rayRange.
        if (inRange == true)
        {
            if (!PlayerMovement.hiding)
            {
                if (Physics.Raycast(transform.position, dir, out hit, rayRange))
                {
                    if (hit.transform.tag == "Player")
                    {
                        GetComponent<AIMovement>().chasing = true;
                        searching = false;
                        searchTimer = 8f;

                        if (Time.time >= nextSound)
                        {
                            int i = Random.Range(0, locatedSFX.Length);
                            AudioSource.PlayClipAtPoint(locatedSFX[i], transform.position);
                            nextSound = Time.time + locatedSFX[i].length + 1.5f;
                        }
                    }
                }
            }
            else if (PlayerMovement.hiding == true && GetComponent<AIMovement>().chasing == true)
            {
                // Hiding turns only an ongoing chase into a search; a player who hides before
                // being seen is ignored.
                searching = true;
            }         
        } 
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.transform.tag == "Player")
        {
            transform.GetComponent<AIMovement>().pause = true;
            if (other.transform.GetComponent<PlayerMovement>().invulnerable == false)
            {
                other.transform.GetComponent<PlayerMovement>().DamageTaken(1);
            }
        }
    }

    void OnTriggerStay(Collider other)
    {
        if(other.transform.tag == "Player")
            {
                inRange = true;
            }
    }

    void OnTriggerExit(Collider other)
    {
        if(other.tag == "Player")
        {
            inRange = false;
        }

        // The destination set here lasts one step, because the search branch of FixedUpdate
        // replaces it with PlayerMovement.currentPos; walkSpeed 0 makes EnemyEcho step about once
        // a second.
        if(other.tag == "Player" && GetComponent<AIMovement>().chasing == true)
        {
            GetComponent<AIMovement>().chasing = false;
            nav.SetDestination(other.transform.position);
            searching = true;
            GetComponent<EnemyEcho>().walkSpeed = 0f;
        }
    }
}
