/*
 * Adds a read-only indexer to a queue of points, counting from the front so the oldest point is
 * index 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace PathDrawing
{
    public class WaypointList : Queue<Vector2>
    {
        public Vector2 this[int index]
        {
            get
            {
                Vector2 result = Vector2.Zero;
                foreach (Vector2 item in this)
                {
                    --index;
                    // An index past the end returns Vector2.Zero.
                    if (index < 0)
                    {
                        result = item;
                        break;
                    }
                }
                return result;
            }
        }
    }
}
