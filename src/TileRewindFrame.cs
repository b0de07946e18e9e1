using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// Time travel recording history of the color tiles.
    /// </summary>
    class TileRewindFrame
    {
        /// <summary>
        /// The frame this record belongs to.
        /// </summary>
        public double FrameId;
        
        /// <summary>
        /// List of tiles.
        /// </summary>
        private List<Tile> tiles;
        
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="frameId">The frame id.</param>
        public TileRewindFrame(double frameId)
        {
            FrameId = frameId;
            tiles = new List<Tile>(20);
        }

        /// <summary>
        /// Adds a tile to the list
        /// </summary>
        /// <param name="tile"></param>
        public void AddTile(Tile tile)
        {
            tiles.Add(tile);
        }

        /// <summary>
        /// Rewinds time, changing the tile color that the fish walk over.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="tileQueue"></param>
        /// <returns></returns>
        public bool Rewind(double frameId, ref Queue<Tile> tileQueue)
        {
            // Only records newer than the target frame are undone; tiles whose color changed are
            // queued so they can be redrawn.
            if (FrameId > frameId)
            {
                foreach (Tile tile in tiles)
                {
                    ColorType oldColor = tile.Color;

                    tile.Rewind(frameId);

                    ColorType newColor = tile.Color;

                    if (oldColor != newColor)
                    {
                        tileQueue.Enqueue(tile);
                    }
                }
                return true;
            }
            return false;
        }
    }
}
