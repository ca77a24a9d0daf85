using System;

namespace CommonAI.RTS
{
    public static class MathVector
    {
        /// <summary>
        /// The direction of (dx, dy) in radians, from the x axis.
        /// </summary>
        public static float getDegree(float dx, float dy)
        {
            return (float)Math.Atan2(dy, dx);
        }

        /// <summary>
        /// Moves v in place by distance in the direction angle.
        /// </summary>
        public static void movePolar(Vector2 v, float angle, float distance)
        {
            v.x += (float)Math.Cos(angle) * distance;
            v.y += (float)Math.Sin(angle) * distance;
        }

        public static float getDistance(Vector2 a, Vector2 b)
        {
            return getDistance(a.x, a.y, b.x, b.y);
        }

        public static float getDistance(float x1, float y1, float x2, float y2)
        {
            float dx = x2 - x1;
            float dy = y2 - y1;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
