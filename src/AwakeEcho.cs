using UnityEngine;

public class AwakeEcho : MonoBehaviour {

    /// <summary>
    /// Fires on every enable, not only the first, so toggling the object emits a new echo.
    /// </summary>
    void OnEnable() {
        GetComponent<EchoAttributes>().Spawn();
    }
	// Update is called once per frame
	void Update () {
	
	}
}
