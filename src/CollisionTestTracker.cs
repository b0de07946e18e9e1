using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// Keeps the traces of each collision step so they can be inspected or drawn; callers must
    /// clear it.
    /// </summary>
    class CollisionTestTracker
    {
        /// <summary>
        /// The collision tests that were run
        /// </summary>
        public List<CollisionTest> Tests { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public CollisionTestTracker()
        {
            // The initial capacity of 12 is only a starting size; the list grows as needed.
            Tests = new List<CollisionTest>(12);
        }

        /// <summary>
        /// Add a collision test that was run
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void AddTest(ref Vector2 start, ref Vector2 end)
        {
            Tests.Add(new CollisionTest(ref start, ref end, false));
        }

        /// <summary>
        /// Adds a path that was chosen
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void AddPath(ref Vector2 start, ref Vector2 end)
        {
            Tests.Add(new CollisionTest(ref start, ref end, true));
        }

        /// <summary>
        /// Clears out the list 
        /// </summary>
        public void Clear()
        {
            Tests.Clear();
        }
    }
}
