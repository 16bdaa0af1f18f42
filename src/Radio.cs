/*
 * Plays a radio and enables its ObjectEcho when turned on. The player entering its trigger turns
 * it on the first time only.
 */
using UnityEngine;

public class Radio : MonoBehaviour {

    private AudioSource source;
    public bool radioOn;
    private int count;

    // Start is called before the first frame update
    void Start () {

        source = GetComponent<AudioSource>();

    }

    public void TurnOn () {

        source.enabled = true;
        GetComponent<ObjectEcho>().enabled = true;
        radioOn = true;

    }

    public void TurnOff () {

        source.enabled = false;
        GetComponent<ObjectEcho>().enabled = false;
        radioOn = false;

    }

    void OnTriggerEnter(Collider other) {

        if (other.tag == "Player" && count == 0) {

            TurnOn();
            // TurnOff leaves count unchanged, so later entries never turn the radio back on.
            count++;

        }
    }
}
