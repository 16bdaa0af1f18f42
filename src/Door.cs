/*
 * Operates a door whose panel, child index 1, turns 90 degrees about Y to open and back to close,
 * while its BoxCollider becomes a trigger when open so it stops blocking. Open, Close and Deny
 * each spawn an echo through EchoAttributes and play their clip under one shared cooldown. A door
 * named "Exit Door" never opens, and opening it flags Victory.levelFinished instead.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    public AudioClip openSfx;
    public AudioClip closeSfx;
    public AudioClip denySfx;

    public bool keycard;
    public int keycardNo;
    public bool autoClose;

    /// <summary>
    /// After any of the three clips plays, the others wait for its full length.
    /// </summary>
    private float nextSound;

    private float timer;
    private bool open;

    void FixedUpdate()
    {
        if (open) {timer += Time.deltaTime;}

        if(autoClose && timer > 2f)
        {
            timer = 0f;
            open = false;
            // Clearing autoClose makes the automatic close happen once, two seconds after opening;
            // timer is reset only in this branch.
            autoClose = false;
            GetComponent<BoxCollider>().isTrigger = false;
            transform.GetChild(1).Rotate(new Vector3(0f, 90f, 0f));
        }
    }

    public void DoorCheck()
    {
        if(!open)
            Open();
        else
            Close();
    }

    public void Open()
    {
        if (!open)
        {
            if(gameObject.name != "Exit Door")
            {
                GetComponent<EchoAttributes>().Spawn();
                GetComponent<BoxCollider>().isTrigger = true;
                transform.GetChild(1).Rotate(new Vector3(0f, -90f, 0f));
                open = true;

                if(openSfx && Time.time >= nextSound)
                {
                    AudioSource.PlayClipAtPoint(openSfx, transform.position, 0.2f);
                    nextSound = Time.time + openSfx.length;
                }
            }
            else
            {
                Victory.levelFinished = true;
            }
        }
    }

    public void Close()
    {
        GetComponent<EchoAttributes>().Spawn();
        GetComponent<BoxCollider>().isTrigger = false;
        transform.GetChild(1).Rotate(new Vector3(0f, 90f, 0f));
        open = false;

        if (closeSfx && Time.time >= nextSound)
        {
            AudioSource.PlayClipAtPoint(closeSfx, transform.position, 0.2f);
            nextSound = Time.time + closeSfx.length;
        }
    }

    public void Deny()
    {
        GetComponent<EchoAttributes>().Spawn();
        if (denySfx && Time.time >= nextSound)
        {
            AudioSource.PlayClipAtPoint(denySfx, transform.position, 0.2f);
            nextSound = Time.time + denySfx.length;
        }
    }
}
