/*
 * First-person controller that each frame reads input, moves the Rigidbody along the body's yaw,
 * turns the camera with the mouse, and emits echo pings for footsteps and a manual echo.
 * Interaction uses a 2.5-unit ray from the screen centre to handle lockers, keycard doors, keys,
 * the elevator, radios, and objects to carry or throw. Crouching, table hiding, a three-second
 * sprint allowance, leaning cameras and capture once damage reaches 2 run from Update through
 * private helpers. Static playerMovementEnabled, hiding and currentPos are shared with other
 * classes, and Start depends on a fixed child order: 0 camera, 2 footstep echo, 3 inventory, 4
 * lean cameras.
 */
using UnityEngine;
using UnityEngine.PlayerLoop;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Both speeds are overwritten each frame from the MouseX and MouseY preferences, so the
    /// inspector values only matter until the first Update.
    /// </summary>
    [SerializeField] private float yawSpeed = 3f; //Camera sensitivity
    [SerializeField] private float pitchSpeed = 3f;

    /// <summary>
    /// Seconds of sprint left; it is spent while sprinting and refilled to 3 after 3 seconds at
    /// zero.
    /// </summary>
    private float sprint = 3f; //sprint duration

    [SerializeField] private float defaultSpeed;
    /// <summary>
    /// Cooldown in seconds between manual echoes; echoTimer starts at this value, so the first echo
    /// is available at once.
    /// </summary>
    [SerializeField] private float echoAvailable;

    private string axisX = "Horizontal";
    private string axisZ = "Vertical";

    public AudioClip[] taps;
    public AudioClip hurtSFX;
    public AudioClip sprintSFX;
    public AudioClip caughtSFX;
    public AudioClip ringSFX;
    public AudioClip footstepSFX;

    public bool invulnerable;

    /// <summary>
    /// Static so other classes can halt the player; while it is false, movement, look, crouch,
    /// sprint, lean and footstep pings stop and the cursor is unlocked.
    /// </summary>
    public static bool playerMovementEnabled;
    /// <summary>
    /// True while inside a locker or crouched under a table.
    /// </summary>
    public static bool hiding;

    /// <summary>
    /// Copied from transform.position at the start of each Update for other scripts to read.
    /// </summary>
    public static Vector3 currentPos;

    public GameObject heldObject;

    private Rigidbody rig;
    /// <summary>
    /// One RaycastHit shared by Interact and Crouch; each overwrites it before reading it.
    /// </summary>
    private RaycastHit hit;

    private float moveX;
    private float moveZ;
    private float speed;

    private float sprintTimer;
    private float echoTimer;
    private float moveTimer;
    private float grabTimer;
    private float damageTimer;
    private float pingTimer;

    /// <summary>
    /// Time.time before which no new footstep or sprint sound starts; both write it, so neither
    /// starts while the other's clip plus its gap is still running.
    /// </summary>
    private float nextSound;

    /// <summary>
    /// Accumulated view angles in degrees; yaw has no bound, while Update clamps pitch to ±89.
    /// </summary>
    private float camYaw;
    private float camPitch;

    private GameObject cam;

    private bool crouching;
    private bool underTable;
    private bool sprinting;
    /// <summary>
    /// Set by the capturing hit; Update then counts grabTimer up to 2 seconds before raising
    /// GameOver.gameOver.
    /// </summary>
    private bool captured;
    private bool leaning;

    private CapsuleCollider col;

    private GameObject locker;
    private GameObject[] leanCams = new GameObject[2]; 

    private GameObject table;
    /// <summary>
    /// Indexed by keycard number, so numbers 0 to 4 fit; a non-null slot means that card has been
    /// picked up.
    /// </summary>
    public GameObject[] keycard = new GameObject[5];
    private GameObject inventory;

    /// <summary>
    /// Hits taken so far; below 2 the player is only hurt, and at 2 or more the player is captured.
    /// </summary>
    private int damage;
    private int layerMask;
    void Start()
    {
        rig = GetComponent<Rigidbody>();
        col = GetComponent<CapsuleCollider>();

        cam = transform.GetChild(0).gameObject;

        camYaw = cam.transform.eulerAngles.y; //Camera rotation X
        camPitch = cam.transform.eulerAngles.x; //Camera rotation Y
        speed = defaultSpeed;
        echoTimer = echoAvailable;
        playerMovementEnabled = true;

        inventory = transform.GetChild(3).gameObject;

        // The spawn point comes from the saved PlayerX/Y/Z, which MainMenu.NewGame and
        // LoadScenes.LevelSelect reset to (0, 2, 0).
        transform.position = new Vector3(PlayerPrefs.GetFloat("PlayerX"), PlayerPrefs.GetFloat("PlayerY"), PlayerPrefs.GetFloat("PlayerZ"));
        leanCams[0] = transform.GetChild(4).GetChild(0).gameObject;
        leanCams[1] = transform.GetChild(4).GetChild(1).gameObject;
        // Raycasts skip layers 8, 9 and 10: the mask has every bit set except 256 + 512 + 1024.
        layerMask = ~(1 << 8 | 1 << 9 | 1 << 10);
    }

    void Update()
    {
        moveX = Input.GetAxis(axisX); 
        moveZ = Input.GetAxis(axisZ);

        currentPos = transform.position;
        // Interact, Echo and Use run even when movement is disabled, which is how releasing
        // Interact gets the player out of a locker.
        Interact();
        Echo();
        Use();

        echoTimer += Time.deltaTime;

        // Read again each frame, so sensitivity changes saved in the options take effect at once;
        // the default is 3.
        yawSpeed = PlayerPrefs.GetFloat("MouseX", 3f);
        pitchSpeed = PlayerPrefs.GetFloat("MouseY", 3f);
        
        if (captured)
        {
            grabTimer += Time.deltaTime;

            // GameOver.Update sees the flag on its next frame and shows the game-over canvas
            // unless the level is finished.
            if (grabTimer > 2f)
            {
                GameOver.gameOver = true;
                captured = false;
            }         
        }

        if (invulnerable)
        {
            // Invulnerability from DamageTaken lifts once damageTimer passes 3 seconds.
            damageTimer += Time.deltaTime;
            if (damageTimer > 3f)
            {
                invulnerable = false;
            }
        }
            
        if (playerMovementEnabled)
        {
            Crouch();
            Sprint();
            Lean();

            // While leaning, input moves neither the body nor the camera; the lean camera is shown
            // instead.
            if(!leaning)
            {
                // The input vector is built in local space and rotated by the yaw-only body
                // rotation, which leaves the current vertical velocity as it is so gravity still
                // acts; with moveZ 1, speed 4 and yaw 90 the velocity becomes (4, vy, 0).
                rig.velocity = rig.transform.rotation * new Vector3(moveX * speed, rig.velocity.y, moveZ * speed);

                camYaw += (Input.GetAxis("Mouse X") * yawSpeed);
                // Pitch is reduced by Mouse Y so that moving the mouse up looks up, and is clamped
                // to ±89 so the view never flips over the vertical.
                camPitch = Clamp(camPitch - Input.GetAxis("Mouse Y") * pitchSpeed, -89f, 89f);
                cam.transform.rotation = Quaternion.AngleAxis(camYaw, Vector3.up) * Quaternion.AngleAxis(camPitch, Vector3.right);
                // The body takes only the yaw, so looking up or down does not tilt the direction
                // of movement.
                rig.transform.rotation = Quaternion.AngleAxis(camYaw, Vector3.up);
            }         

            Cursor.visible = false;
            moveTimer += Time.deltaTime;
            // This is the EchoAttributes on child 2, separate from the one on the player itself
            // that Echo() uses.
            EchoAttributes echo = transform.GetChild(2).GetComponent<EchoAttributes>(); //Echo ping for movement

            if (!crouching)
            {
                // A footstep ping needs either axis beyond ±0.6, comes at most once every 0.5
                // seconds, and crouched movement makes none.
                if (moveX > 0.6f || moveX < -0.6f || moveZ > 0.6f || moveZ < -0.6f)
                {
                    if (moveTimer > 0.5f)
                    {
                        // Sprinting pings are much larger: speed and range of 14, against 3.35 and
                        // 3.10 when walking.
                        if (sprinting)
                        {
                            echo.echoSpeed = 14f;
                            echo.echoRange = 14f;                               
                        }

                        else
                        {
                            echo.echoSpeed = 3.35f;
                            echo.echoRange = 3.10f;
                        }
                        
                        echo.Spawn();

                        if (Time.time >= nextSound)
                        {
                            AudioSource.PlayClipAtPoint(footstepSFX, transform.position, 0.1f);
                            // The next footstep sound waits for this clip's length plus 0.5
                            // seconds.
                            nextSound = Time.time + footstepSFX.length + 0.5f;
                        }

                        moveTimer = 0;
                    }
                }
            }
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
            Cursor.lockState = CursorLockMode.None;
    }

    private void Echo()
    {
        // The Echo axis counts only when it reads exactly 1, such as a fully pressed trigger.
        if (Input.GetButton("Echo") || Input.GetAxis("Echo") == 1)
        {
            if (echoTimer >= echoAvailable)
            {
                // Random.Range with ints excludes the top, so any clip in taps can be chosen.
                AudioSource.PlayClipAtPoint(taps[UnityEngine.Random.Range(0, taps.Length)], transform.position, 0.5f);
                EchoAttributes echo = GetComponent<EchoAttributes>();
                echo.Spawn();
                echoTimer = 0f;
            }
        }
    }

    private void Interact()
    {
        float distance = 2.5f;
        Ray ray = cam.GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));

        Debug.DrawLine(ray.origin, ray.origin + ray.direction * distance, Color.red);

        // Locker entry uses GetButton, so while the button is held it fires on every frame and
        // repeats this setup.
        if (Input.GetButton("Interact") && !leaning)
        {
            if (Physics.Raycast(ray.origin, ray.direction, out hit, distance,layerMask))
            {
                if (hit.transform.tag == "Locker")
                {
                    // Enters the locker: the first child of the locker's parent is shown, the
                    // player's first two children are hidden, and collider, gravity and velocity
                    // are switched off so the body stays put.
                    hit.transform.parent.transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(1).gameObject.SetActive(false);
                    col.enabled = false;
                    rig.useGravity = false;
                    rig.velocity = Vector3.zero;
                    rig.angularVelocity = Vector3.zero;
                    playerMovementEnabled = false;
                    // Stored so that the button release and DamageTaken can reach the same locker.
                    locker = hit.transform.gameObject;
                    hiding = true;
                    locker.GetComponent<Locker>().Echo();
                    locker.GetComponent<Locker>().playerInside = true;
                }
            }
        }

        // The other interactions use GetButtonDown, so each toggle or pickup happens once per
        // press.
        if(Input.GetButtonDown("Interact") && !leaning)
        {
            if (Physics.Raycast(ray.origin, ray.direction, out hit, distance, layerMask))
            {
                if (hit.transform.tag == "Door")
                {
                    Door currentDoor = hit.transform.gameObject.GetComponentInParent<Door>();

                    //Check if door is the Exit Door or requires a keycard
                    if (hit.transform.name != "Exit Door")
                    {
                        // Ordinary doors check the keycard slot only when the door asks for one;
                        // the exit-door branch always checks keycard[keycardNo].
                        if (currentDoor.keycard)
                        {
                            int door = currentDoor.keycardNo;
                            if (keycard[door] != null)
                            {
                                currentDoor.DoorCheck();
                            }
                            else
                                currentDoor.Deny();
                        }
                        else
                            currentDoor.DoorCheck();
                    }
                    else
                    {
                        int exitDoor = currentDoor.keycardNo;
                        if (keycard[exitDoor] != null)
                        {                           
                            currentDoor.DoorCheck();
                        }
                        else
                            currentDoor.Deny();
                    }
                }

                //Check if player has collided with keycard
                if (hit.transform.tag == "Key")
                {
                    Keycard currentCard = hit.transform.GetComponent<Keycard>();

                    currentCard.playSFX();

                    int card = currentCard.number; //Keycard number 

                    //Update keycard status
                    if (card > -1)
                    {
                        // A negative card number skips the checkpoint save and the inventory;
                        // either way the key is hidden.
                        LevelManager.SaveCheckpoint(card);
                        keycard[card] = currentCard.gameObject;                      
                        // The card object moves under the inventory child and stays referenced by
                        // keycard[card].
                        currentCard.transform.parent = inventory.transform;
                    }
                    currentCard.gameObject.SetActive(false); //Hide key from game world

                }

                //Check if player has collided with the elevator door
                if (hit.transform.tag == "Finish")
                {
                    // Movement is frozen before the elevator takes over.
                    playerMovementEnabled = false;
                    hit.transform.GetComponent<Elevator>().NextLevel();
                }
                
                //Check if player has collided with radio
                if (hit.transform.tag == "Radio")
                {
                    Radio radio = hit.transform.GetComponent<Radio>();
                    if (radio.radioOn)
                    {
                        radio.TurnOff();
                    }
                    else
                        radio.TurnOn();
                }

                //Check if player is hitting a grabbable or noisemaker object
                if (hit.transform.tag == "Grabbable" || hit.transform.tag == "Noisemaker")
                {
                    // With empty hands the hit object is picked up; otherwise the held object is
                    // thrown, which also needs the ray to be on a Grabbable or Noisemaker.
                    if (heldObject == null)
                    {
                        hit.transform.GetComponent<Grabbable>().PickUp(transform);
                        heldObject = hit.transform.gameObject;
                        // Held objects face straight ahead, centred one unit forward if Grabbable,
                        // or shifted lower left if Noisemaker.
                        heldObject.transform.localRotation = Quaternion.identity;

                        if (hit.transform.tag == "Grabbable")
                        {
                            heldObject.transform.localPosition = new Vector3(0f, 0f, 1f);
                        }

                        if (hit.transform.tag == "Noisemaker")
                        {
                            heldObject.transform.localPosition = new Vector3(-0.214f, -0.297f, 1f);
                        }
                        // Pings once on pickup; Use keeps pinging it about once a second while it
                        // is held.
                        hit.transform.GetComponent<Locatable>().Ping();
                    }
                    else if (heldObject)
                    {
                        heldObject.GetComponent<Grabbable>().Throw(transform);
                        heldObject = null;
                    }
                }
            }
        }

        if (Input.GetButtonUp("Interact"))
        {
            if (hiding)
            {
                // Releasing Interact leaves a locker but not a table, which Crouch handles.
                if (!underTable)
                {
                    // The player is placed at the second child of the locker's parent and the view
                    // is turned 180 degrees.
                    transform.position = locker.transform.parent.transform.GetChild(1).position;
                    camYaw += 180;
                    locker.transform.parent.transform.GetChild(0).gameObject.SetActive(false);
                    transform.GetChild(0).gameObject.SetActive(true);
                    transform.GetChild(1).gameObject.SetActive(true);
                    locker.GetComponent<Locker>().playerInside = false;
                    col.enabled = true;
                    rig.useGravity = true;
                    hiding = false;
                    playerMovementEnabled = true;
                }

            }        
        }
    }

    private void Use()
    {
        if (heldObject != null)
        {
            // pingTimer runs only while something is held and resets after each ping, so pings
            // come just over one second apart.
            pingTimer += Time.deltaTime;

            if (pingTimer > 1f)
            {
                heldObject.GetComponent<Locatable>().Ping();
                pingTimer = 0f;
            }

            // Use toggles a held Noisemaker; it has no effect on other held objects.
            if (Input.GetButtonDown("Use"))
            {
                if (heldObject.tag == "Noisemaker")
                {
                    Noisemaker noiseMaker = heldObject.GetComponent<Noisemaker>();
                    Debug.Log(heldObject.name);

                    if(noiseMaker.noiseMakerOn)
                    {
                        noiseMaker.TurnOff();
                    }
                    else
                        noiseMaker.TurnOn();
                }
            }
        }
    }

    private void Crouch()
    {     
        //Crouch

        if (PlayerPrefs.GetInt("ToggleCrouch", 1) == 0)
        {
            // ToggleCrouch 0 means hold to crouch: letting go stands up unless the player is under
            // a table.
            if (Input.GetButton("Crouch") == true)
            {
                crouching = true;
            }
            else if (!underTable)
            {
                crouching = false;
                speed = defaultSpeed;
                cam.transform.position = transform.position + new Vector3(0f, 0.2f, 0f);
            }
        }

        // ToggleCrouch 1, the default, flips crouching on each press, and again will not stand up
        // under a table.
        if (PlayerPrefs.GetInt("ToggleCrouch", 1) == 1)
        {
            if (Input.GetButtonDown("Crouch"))
            {
                if (!crouching)
                    crouching = true;
            
                else if (!underTable)
                {
                    crouching = false;
                    speed = defaultSpeed;
                }
            }
        }

        if (crouching)
        {
            // Height drops from 1.5 to 0.6 and speed is halved, so a defaultSpeed of 4 gives 2.
            col.height = 0.6f;
            speed = defaultSpeed / 2f;
            cam.transform.position = transform.position + new Vector3(0f, 0.2f, 0f); //Set camera position when crouching

            // Table detection casts straight up for 10 units from the body; the debug ray draws
            // only the first unit.
            Vector3 rayDown = Vector3.up;
            Debug.DrawRay(transform.position, rayDown * 1f, Color.blue);

            //If player is underneath table
            if (Physics.Raycast(transform.position, rayDown, out hit, 10f))
            {
                // A Table overhead marks the player as hidden and tells that table; any other hit
                // clears both, and no hit at all leaves them as they were.
                if (hit.transform.tag == "Table")
                {
                    underTable = true;
                    hit.transform.GetComponent<Table>().underTable = true; 
                    table = hit.transform.gameObject;
                    hiding = true; 
                }
                else
                {
                    underTable = false;
                    
                    if(table)
                    {
                        table.transform.GetComponent<Table>().underTable = false;
                    }

                    hiding = false;
                }
            }
        }
        
        else
        {
            col.height = 1.5f;
            cam.transform.position = transform.position + new Vector3(0f, 1f, 0f); //Set camera position back to standing position
        }
    }

    private void Sprint()
    {
        // sprint is the remaining allowance in seconds, spent only on frames where sprint input
        // and movement beyond ±0.4 happen together.
        if (sprint > 0f)
        {
            if (!crouching)
            { 
                //Sprint
                if (Input.GetButtonDown("Sprint") || Input.GetAxis("Sprint") == 1)
                {
                    if (moveX > 0.4f || moveX < -0.4f || moveZ > 0.4f || moveZ < -0.4f)
                    {
                        // Sprinting doubles speed; with the axis held fully, this lasts 3 seconds
                        // of frames.
                        speed = defaultSpeed * 2f;
                        sprint -= Time.deltaTime;
                        sprinting = true;

                        if (Time.time >= nextSound)
                        {
                            AudioSource.PlayClipAtPoint(sprintSFX, transform.position, 0.4f);
                            nextSound = Time.time + sprintSFX.length + 0.3f;
                        }
                    }
                }

                // Releasing the button, or the axis reading 0, brings back normal speed.
                if (Input.GetButtonUp("Sprint") || Input.GetAxis("Sprint") == 0)
                {
                    speed = defaultSpeed;
                    sprinting = false;
                }           
            }
        }

        // Once the allowance is spent, sprinting is locked until sprintTimer passes 3 seconds, and
        // then the full 3 seconds come back.
        if (sprint <= 0f)
        {
            sprintTimer += Time.deltaTime;

            speed = defaultSpeed;
            sprinting = false;

            if (sprintTimer > 3f)
            {
                sprint = 3f;
                sprintTimer = 0f;
            }
        }

        if(sprint > 3f)
        {
            sprint = 3f;
        }
    }

    //Player damaged
    public void DamageTaken(int value) 
    {
        // Hits add up: with a value of 1, the first hit blurs the view and plays the hurt sounds,
        // and the second reaches 2 and captures.
        damage += value;

        if (damage < 2)
        {
            cam.GetComponent<Blur>().enabled = true;

            AudioSource.PlayClipAtPoint(hurtSFX, transform.position);
            AudioSource.PlayClipAtPoint(ringSFX, transform.position);
            invulnerable = true;
        }

        //If player gets hit whilst in a locker and not under a table
        if (hiding && !underTable)
        {
            // The whole locker parent is deactivated and the player's first two children are shown
            // again, while movement stays disabled.
            playerMovementEnabled = false;
            locker.transform.parent.gameObject.SetActive(false);
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(true);
            locker.GetComponent<Locker>().playerInside = false;
            hiding = false;
        }

        if (damage >= 2)
        {
            captured = true;
            playerMovementEnabled = false;

            // The camera is detached and parked at (500, 500, 500) for the grab scene.
            cam.transform.parent = null;
            cam.transform.position = new Vector3(500f, 500f, 500f);
            cam.transform.GetChild(0).gameObject.SetActive(true); //Activate grab cutscene

            // When caught under a table, the scene plays the Crawling state at a different offset
            // and table hiding ends.
            if (underTable)
            {
                cam.transform.GetChild(0).GetComponentInChildren<Animator>().Play("Crawling");
                cam.transform.GetChild(0).localPosition = new Vector3(0.22f, 0.402f, 1.61f);
                hiding = false;
                underTable = false;
            }
                        
            AudioSource.PlayClipAtPoint(caughtSFX, cam.transform.position, 0.2f);
            col.enabled = false;
            // Looks up the object named UI by name to hide its objective display.
            GameObject.Find("UI").GetComponent<UIManager>().objective.SetActive(false);
        }
    }

    public void Lean()
    {
        // A lean starts only when not already leaning, not crouched and with empty hands; the
        // return keeps both sides from starting in the same frame.
        if(Input.GetButton("LeanLeft") && !leaning && !crouching && !heldObject)
        {
            leanCams[0].SetActive(true);            
            cam.SetActive(false);
            leaning = true;
            return;
        }

        if(Input.GetButton("LeanRight") && !leaning && !crouching && !heldObject)
        {
            leanCams[1].SetActive(true);               
            cam.SetActive(false);
            leaning = true;
            return;
        }

        //If player lets go of lean buttons
        if(Input.GetButtonUp("LeanLeft") || Input.GetButtonUp("LeanRight"))
        {
            // Releasing either lean button brings back the main camera and hides both lean
            // cameras.
            cam.SetActive(true);
            leanCams[0].SetActive(false);
            leanCams[1].SetActive(false);
            leaning = false;
        }
    }

    private float Clamp(float angle, float minAngle, float maxAngle)
    {
        // Takes one full turn off values beyond ±360 and then clamps: -370 becomes -10 and stays
        // -10, while 95 is clamped to 89.
        if (angle > 360f)
            angle -= 360f;
        else if (angle < -360f)
            angle += 360f;

        return Mathf.Clamp(angle, minAngle, maxAngle);
    }
}
