/*
 * Applies the inspector rotation once when rotate is ticked, then clears the flag.
 */
using UnityEngine;

public class RotateTest : MonoBehaviour
{
    public bool rotate;
    public Quaternion rotation;
    void Start()
    {
       
    }

    void Update()
    {
        if(rotate)
        {
            transform.rotation = rotation;
            rotate = false;
        }
    }
}
