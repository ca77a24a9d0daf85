/*
 * A mutable point; MathVector.movePolar changes x and y in place.
 */
namespace CommonAI.RTS
{
    public class Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float X { get { return x; } }
        public float Y { get { return y; } }
    }
}
