/*
 * Copies width and height onto a UIWidget every LateUpdate, in edit mode too, rounding to the
 * nearest integer, so 10.6 becomes 11.
 */
using UnityEngine;


[ExecuteInEditMode]
public class AnimatedWidget : MonoBehaviour
{
    public float width = 1;
    public float height = 1;

    private UIWidget mWidget;
    
    private void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        LateUpdate();
    }
    
    private void LateUpdate()
    {
        if (mWidget != null)
        {
            mWidget.width = Mathf.RoundToInt(width);
            mWidget.height = Mathf.RoundToInt(height);
        }
    }
}
