using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyUtils
{
    public static bool IsClickOnUI()
    {
        bool isOverUI = false;
        // Throws when the scene has no EventSystem; with no argument this checks the mouse
        // pointer, not touches.
        if (EventSystem.current.IsPointerOverGameObject())
        {
            isOverUI = true;
        }

        return isOverUI;
    }
}
