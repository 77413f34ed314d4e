/*
 * Copies the current color picker's value onto the attached widget's color, caching the widget on
 * first use and doing nothing when no picker is current.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class SetColorPickerColor : MonoBehaviour
{
	[System.NonSerialized]
	private UIWidget mWidget;

	public void SetToCurrent ()
	{
		if(mWidget == null)
		{
			mWidget = this.GetComponent<UIWidget>();
		}

		if (UIColorPicker.current != null)
			mWidget.color = UIColorPicker.current.value;
	}
}
