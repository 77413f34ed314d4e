/*
 * These are serializable tween enums for play direction and for enabling or disabling the target.
 * Reverse and Forward sit at -1 and 1 around Toggle at 0, and DisableCondition uses the same
 * signs.
 */
using System;

namespace AnimationOrTween
{
    [System.Serializable]
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    [System.Serializable]
    public enum EnableCondition
    {
        DoNothing = 0,
        EnableThenPlay = 1,
        IgnoreDisabledState = 2,
    }

    [System.Serializable]
    public enum DisableCondition
    {
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}
