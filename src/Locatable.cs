/*
 * Makes an object glow when an echo pings it, then fades the glow out. Start picks per-renderer
 * materials by tag and swaps in glow or glow2. Ping starts a glow, and FixedUpdate fades it
 * through DeGlow until intensity reaches zero. customGlow drives outline colour and width instead
 * of emission, and multiGlow selects the mats array over the single mat.
 */
using UnityEngine;

public class Locatable : MonoBehaviour {

    [Range(0, 5)]
    public float defaultIntensity = 3f;

    float intensity;
    bool pinged, deglow;

    public Color color;

    Material mat;
    Material[] mats;

    public bool multiGlow;
    public bool customGlow;

    public Material glow;
    public Material glow2;

    EnemyEcho eEcho;

    void Start()
    {
        // Reading .material gives each renderer its own material instance, so fading one object
        // leaves others that share the asset untouched.
        if (customGlow)
        {
            // multiGlow needs mats, which is filled only for Lockers and, with customGlow, for
            // Doors.
            if (transform.tag == "Locker")
            {
                mats = new Material[transform.childCount];
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).GetComponent<MeshRenderer>().material = glow2;
                    mats[i] = transform.GetChild(i).GetComponent<MeshRenderer>().material;
                }
            }
            else if (transform.tag == "Door")
            {
                mats = new Material[transform.childCount];
                for (int i = 0; i < transform.childCount; i++)
                {
                    transform.GetChild(i).GetComponent<MeshRenderer>().material = glow2;
                    mats[i] = transform.GetChild(i).GetComponent<MeshRenderer>().material;
                }
            }
            else if (transform.tag == "Enemy")
            {
                GetComponent<SkinnedMeshRenderer>().material = glow2;
                mat = GetComponent<SkinnedMeshRenderer>().material;
                eEcho = GetComponentInParent<EnemyEcho>();
            }
            else
            {
                GetComponent<MeshRenderer>().material = glow2;
                mat = GetComponent<MeshRenderer>().material;
            }
            
            
        }
        else
        {
            // Here Locker children keep their current materials; only their instances are
            // collected.
            if (transform.tag == "Locker")
            {
                mats = new Material[transform.childCount];
                for (int i = 0; i < transform.childCount; i++)
                {
                    mats[i] = transform.GetChild(i).GetComponent<MeshRenderer>().material;
                }
            }
            else if (transform.tag == "Door")
            {
                transform.GetChild(0).GetComponent<MeshRenderer>().material = glow;
                mat = transform.GetChild(0).GetComponent<MeshRenderer>().material;
            }
            else if (transform.tag == "Enemy")
            {
                GetComponent<SkinnedMeshRenderer>().material = glow;
                mat = GetComponent<SkinnedMeshRenderer>().material;
                eEcho = GetComponentInParent<EnemyEcho>();
            }
            else
            {
                GetComponent<MeshRenderer>().material = glow;
                mat = GetComponent<MeshRenderer>().material;
            }            
        }
    }

    void FixedUpdate()
    {
        if (deglow)
        {
            DeGlow();
        }
    }

    public void Ping()
    {
        // The pinged flag blocks a new glow until the current fade finishes, so repeated echoes do
        // not reset intensity.
        if (!pinged)
        {
            Glow();
            pinged = true;
        }

    }

    void Glow()
    {
        intensity = defaultIntensity;

        if (transform.tag == "Enemy")
        {
            // Enemy meshes stay hidden except while they glow.
            GetComponent<SkinnedMeshRenderer>().enabled = true;
        }

        if (multiGlow)
        {
            foreach(Material mat in mats)
            {
                if (customGlow)
                {
                    mat.SetVector("_FirstOutlineColor", color);
                    mat.SetFloat("_FirstOutlineWidth", 0.1f);
                }
                else
                {
                    mat.EnableKeyword("_EMISSION");
                    // Emission starts at color times 3, which matches the fade's starting point
                    // when defaultIntensity is 3.
                    mat.SetVector("_EmissionColor", color * 3f);
                }
            }

            deglow = true;
        }
        else
        {
            if (customGlow)
            {
                this.mat.SetVector("_FirstOutlineColor", color);
                this.mat.SetFloat("_FirstOutlineWidth", 0.1f);
            }
            else
            {
                this.mat.EnableKeyword("_EMISSION");
                this.mat.SetVector("_EmissionColor", color * 3f);
            }

            deglow = true;
        }
    }

    void DeGlow()
    {
        if (customGlow)
        {
            // Outline glows fade at 1 unit per second and emission glows at 2, so the default
            // intensity of 3 lasts 3 s or 1.5 s.
            intensity -= Time.deltaTime;
        }
        else
        {
            intensity -= Time.deltaTime * 2f; 
        }

        if (multiGlow)
        {
            foreach(Material mat in mats)
            {
                if (customGlow)
                {
                    mat.SetVector("_FirstOutlineColor", color * intensity);
                }
                else
                {
                    mat.SetVector("_EmissionColor", color * intensity);
                }
            }
        }
        else
        {
            if (customGlow)
            {
                mat.SetVector("_FirstOutlineColor", color * intensity);
            }
            else
            {
                mat.SetVector("_EmissionColor", color * intensity);
            }            
        }

        if (intensity <= 0)
        {
            if (transform.tag == "Enemy")
            {


                // Ending an enemy glow reverses the detach done by AIMovement and SpawnEcho: the
                // model is reparented, its holder is snapped to zero local position and rotation,
                // and the frozen animator resumes.
                GetComponent<SkinnedMeshRenderer>().enabled = false;
                eEcho.model.parent = eEcho.transform.GetChild(0).GetChild(0);
                transform.parent.localPosition = Vector3.zero;
                transform.parent.localRotation = Quaternion.identity;

                Animator animator = GetComponentInParent<Animator>();

                if(animator)
                {
                    animator.speed = 1;
                }

            }

            // Clearing both flags stops the fade and lets the next Ping glow again.
            pinged = false;
            deglow = false;
        }
    }
}
