/*
 * Copies the alpha field onto a UIWidget and a UIPanel on the same object every LateUpdate, in
 * edit mode too, so animating the field changes what is drawn.
 */
using UnityEngine;


[ExecuteInEditMode]
public class AnimatedAlpha : MonoBehaviour
{
    [Range(0, 1)]
    public float alpha = 1;

    private UIWidget mWidget;


    private void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        mPanel = GetComponent<UIPanel>();
        LateUpdate();
    }

    private UIPanel mPanel;

    private void LateUpdate()
    {
        if (mWidget != null)
            mWidget.alpha = alpha;

        if (mPanel != null)
            mPanel.alpha = alpha;
    }
}
