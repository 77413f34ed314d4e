using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MyUtils
{
    public static bool IsClickOnUI()
    {
        bool isOverUI = false;
        // Throws when the scene has no EventSystem; a touch is checked by its finger id, else the
        // mouse pointer.
        if (EventSystem.current.IsPointerOverGameObject(Input.touchCount > 0 ? Input.GetTouch(0).fingerId : -1))
        {
            isOverUI = true;
        }

        return isOverUI;
    }
}
