/*
 * Reveals the mesh, and the optional sprite, when an echo touches it, and hides both once
 * visibleTime has passed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowText : MonoBehaviour {

    public float visibleTime;
    MeshRenderer rend;
    bool countDown;
    public SpriteRenderer spr;

    float timer;


    void Start()
    {
        rend = GetComponent<MeshRenderer>();  
    }

	// Update is called once per frame
	void Update () {
        // Hiding is checked before the timer advances each frame.
        TurnOff();

        if(countDown)
        {
            timer += Time.deltaTime;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Echo")
        {
            rend.enabled = true;
            if(spr)
            {
                spr.enabled = true;
            }
            // A repeat echo does not reset the timer, so the text hides on its first schedule.
            countDown = true;           
        }
    }

    void TurnOff()
    {
        if(countDown && timer > visibleTime)
        {
            rend.enabled = false;
            if (spr)
            {
                spr.enabled = false;
            }
            timer = 0;
            countDown = false;
        }
    }
}
