using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tiny
{
    /// <summary>
    /// A point on a path tagged with the frame it was added, so rewinding can remove it.
    /// </summary>
    class WaypointStackItem
    {
        /// <summary>
        /// Frame id of the waypoint
        /// </summary>
        public double FrameId;

        /// <summary>
        /// Position of the waypoint where it want the fish head to be
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="position"></param>
        public WaypointStackItem(double frameId, Vector2 position)
        {
            FrameId = frameId;
            Position = position;
        }
    }
}
