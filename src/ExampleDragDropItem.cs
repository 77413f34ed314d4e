using UnityEngine;

/// <summary>
/// Simple example script of how the UIDragDropItem can be used to create drag & drop functionality.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Item (Example)")]
public class ExampleDragDropItem : UIDragDropItem
{
    public GameObject prefab;

    /// <summary>
    /// When the item is dropped, replace the item's parent with this panel.
    /// </summary>

    protected override void OnDragDropRelease (GameObject surface)
	{
        if (surface != null)
        {
            ExampleDragDropSurface ddSurface = surface.GetComponent<ExampleDragDropSurface>();

            if (ddSurface != null)
            {
                // Instead of reparenting, a fresh copy of prefab is spawned under the surface, and
                // the dragged original is destroyed below.
                GameObject go = NGUITools.AddChild(ddSurface.gameObject, prefab);

                // Apply the newly dropped object to the surface
                go.transform.localScale = ddSurface.transform.localScale;
                Transform t = go.transform;
                // Placed at the world point of UICamera's last hit.
                t.position = UICamera.lastWorldPosition;
                if (ddSurface.rotatePlacedObject)
                    t.rotation = Quaternion.LookRotation(UICamera.lastHit.normal) * Quaternion.Euler(90f, 0f, 0f);

                // Ensure that the original gets deleted
                NGUITools.Destroy(gameObject);
                return;
            }
        }
        // Used when there is no surface or no ExampleDragDropSurface on it.
        base.OnDragDropRelease(surface);
	}
}
