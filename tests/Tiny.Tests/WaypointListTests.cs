/*
 * Checks that WaypointList returns waypoints by index in the order they were enqueued, and gives
 * Vector2.Zero rather than throwing for an index past the last one.
 */
using Microsoft.Xna.Framework;
using PathDrawing;
using Xunit;

namespace Tiny.Tests
{
    public class WaypointListTests
    {
        [Fact]
        public void WaypointListReadsByIndexAndGivesZeroPastItsEnd()
        {
            var list = new WaypointList();
            list.Enqueue(new Vector2(1, 2));
            list.Enqueue(new Vector2(3, 4));

            Assert.Equal(new Vector2(1, 2), list[0]);
            Assert.Equal(new Vector2(3, 4), list[1]);
            Assert.Equal(Vector2.Zero, list[2]);
        }
    }
}
