using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// One entry in the color history of a tile.
    /// </summary>
    class TileStackItem
    {
        /// <summary>
        /// The FrameId.
        /// </summary>
        public double FrameId;

        /// <summary>
        /// Color of the tile.
        /// </summary>
        public ColorType Color;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="color"></param>
        public TileStackItem(double frameId, ColorType color)
        {
            FrameId = frameId;
            Color = color;
        }
    }
}
