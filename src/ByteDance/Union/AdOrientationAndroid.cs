/*
 * Maps AdOrientation values to the integer codes passed to Android: 1 for Vertical and 2 for
 * Horizontal.
 */
using System;

namespace ByteDance.Union
{
    static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical: return 1;
                case AdOrientation.Horizontal: return 2;
                // Any other value throws here instead of sending an unknown code to Android.
                default: throw new NotSupportedException(string.Format("Unknown AdOrientation:{0}", orientation));
            }
        }
    }
}
