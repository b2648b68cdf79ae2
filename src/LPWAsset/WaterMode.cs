using System;

namespace LPWAsset
{
    //The water rendering mode!
    [Flags]
    public enum WaterMode
    {
        /// <summary>
        /// Simple is 0, meaning no flag is set. Reflective | Refractive gives 3, and
        /// HasFlag(Simple) is always true.
        /// </summary>
        Simple = 0,
        Reflective = 1,
        Refractive = 2,
    }
}
