// Stand-in for NGUI's event system (plain): a UICamera on a camera casts the pointer into the scene each
// frame, keeps where it hit, and sends OnPress, OnClick, OnDragStart, OnDrag and OnDragEnd to the object
// pressed; a UIDragDropItem follows the pointer while dragged and is released on the object under it.
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public static Vector2 lastEventPosition;
    public static Vector3 lastWorldPosition;
    public static RaycastHit lastHit;
    internal static GameObject hoveredObject;
    internal static Camera currentCamera;

    GameObject mPressed;
    bool mDragging;

    void Update()
    {
        Vector2 pos = Input.mousePosition;
        Vector2 delta = pos - lastEventPosition;
        lastEventPosition = pos;
        currentCamera = GetComponent<Camera>();
        RaycastHit hit;
        hoveredObject = null;
        if (Physics.Raycast(currentCamera.ScreenPointToRay(pos), out hit))
        {
            lastHit = hit;
            lastWorldPosition = hit.point;
            hoveredObject = hit.collider.gameObject;
        }

        if (Input.GetMouseButtonDown(0))
        {
            mPressed = hoveredObject;
            mDragging = false;
            Notify(mPressed, "OnPress", true);
        }
        else if (mPressed != null && Input.GetMouseButton(0) && delta != Vector2.zero)
        {
            if (!mDragging) Notify(mPressed, "OnDragStart", null);
            mDragging = true;
            Notify(mPressed, "OnDrag", delta);
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (mDragging) Notify(mPressed, "OnDragEnd", null);
            Notify(mPressed, "OnPress", false);
            if (!mDragging && mPressed == hoveredObject) Notify(mPressed, "OnClick", null);
            mPressed = null;
        }
    }

    static void Notify(GameObject go, string message, object arg)
    {
        if (go != null) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
    }
}

/// Dragged, it leaves its collider off so the pointer finds what lies under it; released on nothing
/// that takes it, it goes back where it was.
public class UIDragDropItem : MonoBehaviour
{
    Transform mParent;
    Vector3 mStartPosition;
    float mDistance;

    protected virtual void OnDragStart()
    {
        mParent = transform.parent;
        mStartPosition = transform.localPosition;
        Transform cam = UICamera.currentCamera.transform;
        mDistance = Vector3.Dot(transform.position - cam.position, cam.forward);
        SetCollider(false);
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        Vector2 pos = UICamera.lastEventPosition;
        transform.position = UICamera.currentCamera.ScreenToWorldPoint(new Vector3(pos.x, pos.y, mDistance));
    }

    protected virtual void OnDragEnd()
    {
        SetCollider(true);
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        transform.SetParent(mParent, false);
        transform.localPosition = mStartPosition;
    }

    void SetCollider(bool on)
    {
        Collider c = GetComponent<Collider>();
        if (c != null) c.enabled = on;
    }
}
