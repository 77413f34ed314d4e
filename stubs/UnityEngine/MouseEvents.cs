// Stand-in for Unity's mouse messages on colliders (part of the engine stand-in): a press and release of the
// pointer on the same collider, found by a ray from Camera.main, sends OnMouseUpAsButton to its object.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class MouseEvents
    {
        static GameObject pressed;

#pragma warning disable CA2255 // the engine installs its own frame step when the stand-in loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Install() => Engine.physicsStep += Send;

        static void Send()
        {
            if (Input.GetMouseButtonDown(0)) pressed = UnderPointer();
            if (!Input.GetMouseButtonUp(0)) return;
            var released = UnderPointer();
            if (pressed != null && released == pressed) pressed.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            pressed = null;
        }

        static GameObject UnderPointer()
        {
            var camera = Camera.main;
            if (camera == null) return null;
            return Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;
        }
    }
}
