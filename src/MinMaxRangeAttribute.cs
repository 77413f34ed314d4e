using UnityEngine;

public class MinMaxRangeAttribute : PropertyAttribute
{
    //These variables store the min and max values for the Range Slider that will be made for them in the MinMaxRangeDrawer script
    public float minLimit;
    public float maxLimit;

    ///<summary>
    ///Attribute used to make a float or int variable in a script be restricted to a specific minimum and maximum value.
    ///</summary>
    ///<param name="minLimit">The minimum allowable value.</param>
    ///<param name="maxLimit">The maximum allowable value.</param>
    public MinMaxRangeAttribute(float minLimit, float maxLimit)
    {
        // These only store the limits for the drawer to read.
        this.minLimit = minLimit;
        this.maxLimit = maxLimit;
    }
}
