/*
 * Orders zone objects by their distance to a point fixed at construction, nearest first, for use
 * as a sort comparer.
 */
using System.Collections.Generic;

namespace CommonAI.Zone.Helper
{
    public class NearObjectSorter<T> : IComparer<T> where T : Instance.InstanceZoneObject
    {
        float X, Y;

        public NearObjectSorter(float x, float y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Equal distances compare as 0, so the sort decides their order.
        /// </summary>
        public int Compare(T x, T y)
        {
            float xa = RTS.MathVector.getDistance(x.X, x.Y, X, Y);
            float xb = RTS.MathVector.getDistance(y.X, y.Y, X, Y);
            if (xa < xb)
                return -1;
            else if (xb < xa)
                return 1;
            else
                return 0;
        }
    }
}
