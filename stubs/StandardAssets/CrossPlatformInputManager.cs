// Stand-in for the Standard Assets CrossPlatformInputManager (not the original): hands on to Input.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
    }
}
