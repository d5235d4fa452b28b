// Stand-in for the ControlFreak2 input asset (not the asset): CF2Input reads the host's input,
// as UnityEngine.Input does here.
using UnityEngine;

namespace ControlFreak2
{
    public static class CF2Input
    {
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
        public static bool GetKey(KeyCode key) { return Input.GetKey(key); }
        public static bool GetKeyDown(KeyCode key) { return Input.GetKeyDown(key); }
        public static bool GetMouseButton(int button) { return Input.GetMouseButton(button); }
        public static bool GetMouseButtonDown(int button) { return Input.GetMouseButtonDown(button); }
    }
}
