using UnityEngine;

public class Keycard : MonoBehaviour {

    public int number;
    public AudioClip clip;

    // Start is called before the first frame update
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }

    public void playSFX() {

        // The clip may be left unassigned, and then no sound plays.
        if (clip) {

            AudioSource.PlayClipAtPoint(clip, transform.position, .4f);

        }

    }

}
