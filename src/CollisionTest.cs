using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// Records one traced line, including whether it became a path that was taken.
    /// </summary>
    class CollisionTest
    {
        // start position of the collosion test
        public Vector2 start;
        // end position of the collision.
        public Vector2 end;
        // wether or not it was a path selected
        public bool wasUsed;

        // Constructor to make the collision test for us.
        public CollisionTest(ref Vector2 start, ref Vector2 end, bool wasUsed)
        {
            this.start = start;
            this.end = end;
            this.wasUsed = wasUsed;
        }
    }
}
