using UnityEngine;

/// <summary>
/// Simple script that when the item is dropped on it, will reparent the item to the surface's transform.
/// Use in conjunction with the example script: ExampleDragDropItem.
/// </summary>

[AddComponentMenu("NGUI/Examples/Drag and Drop Surface (Example)")]
public class ExampleDragDropSurface : MonoBehaviour
{
    /// <summary>
    /// When true, dropped copies are turned to match the hit surface normal.
    /// </summary>
    public bool rotatePlacedObject = false;
}
