using UnityEngine;

/// <summary>
/// Script used on the item itself.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
    /// <summary>
    /// Reference to the equipment slot where this attachment point will be attached.
    /// </summary>

    public InvBaseItem.Slot slot;

    GameObject mPrefab;
    GameObject mChild;

    /// <summary>
    /// Attach the specified prefab to this point.
    /// </summary>

    public GameObject Attach(GameObject prefab)
    {
        // The same prefab returns the existing child untouched; a null prefab only removes the old
        // child.
        if (mPrefab != prefab)
        {
            mPrefab = prefab;

            // Remove the previous child
            if (mChild != null)
            {
                Destroy(mChild);
            }

            // Create a new child
            if (mPrefab != null)
            {
                Transform t = transform;
                mChild = (GameObject)Instantiate(mPrefab, t.position, t.rotation);
                Transform ct = mChild.transform;
                // Parent first, then reset the local transform, so the child sits exactly on this
                // point at unit scale.
                ct.parent = t;
                ct.localPosition = Vector3.zero;
                ct.localRotation = Quaternion.identity;
                ct.localScale = Vector3.one;
            }
        }
        return mChild;
    }
}
