using UnityEngine;

public class CheckEcho : MonoBehaviour {

    public bool checkEcho = false;


	// Update is called once per frame
	void Update () {
	    // This is a one-shot switch. Setting checkEcho emits one echo on the next frame, and then
	    // the flag clears itself.
	    if(checkEcho)
        {
            GetComponent<EchoAttributes>().Spawn();
            checkEcho = false;
        }	
	}
}
