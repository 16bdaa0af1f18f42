/*
 * While switched on, spawns an echo from its first child about once a second. TurnOn and TurnOff
 * toggle the audio source, the ObjectEcho component and that loop together.
 */
using UnityEngine;

public class Noisemaker : MonoBehaviour {

    private AudioSource source;
    public bool noiseMakerOn;
    private float echoTimer;

    // Start is called before the first frame update
    void Start () {

        source = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update () {

        if (noiseMakerOn == true) {

            echoTimer += Time.deltaTime;

            if (echoTimer >= 1) {
                transform.GetChild(0).GetComponent<EchoAttributes>().Spawn();
                // Resetting to zero drops any overshoot, so each interval runs slightly over one
                // second.
                echoTimer = 0;
            }

        }
    }

    public void TurnOn() {
        source.enabled = true;
        GetComponent<ObjectEcho>().enabled = true;
        noiseMakerOn = true;
    }

    public void TurnOff() {
        source.enabled = false;
        GetComponent<ObjectEcho>().enabled = false;
        noiseMakerOn = false;
    }
}
