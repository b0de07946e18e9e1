using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// Color tiles that the fish actually walk over and change color so you have the next
    /// move.
    /// </summary>
    class Tile
    {
        private Stack<TileStackItem> TileStack;
        public ColorType Color;
        public int xLoc;
        public int yLoc;

        /// <summary>
        /// Sets up this tiles color based on xloc and yloc coordinates.
        /// </summary>
        /// <param name="initialColor">The first color of the tile from the level design.</param>
        /// <param name="xCoordinate">The x coordinate.</param>
        /// <param name="yCoordinate">The y coordinate.</param>
        public Tile(ColorType initialColor, int xCoordinate, int yCoordinate)
        {
            TileStack = new Stack<TileStackItem>(20);
            // The frame-0 base entry is never popped by Rewind while frameId is zero or more, so
            // Peek always has an item.
            TileStack.Push(new TileStackItem(0.0, initialColor));

            Color = initialColor;
            xLoc = xCoordinate;
            yLoc = yCoordinate;
        }

        /// <summary>
        /// Rewinds the color to the color it had at the given frame.
        /// </summary>
        /// <param name="frameId"></param>
        public void Rewind(double frameId)
        {
            // peeks first, bounces out if check is never true to keep things quick
            TileStackItem tileStackItem = TileStack.Peek();
            while (tileStackItem.FrameId > frameId)
            {
                TileStack.Pop();
                tileStackItem = TileStack.Peek();
                // The color follows the stack top after each pop.
                Color = TileStack.Peek().Color;
            }
        }

        /// <summary>
        /// Sets the color of this tile to the given color.
        /// </summary>
        /// <param name="frameId">The frame id.</param>
        /// <param name="color">The new color.</param>
        public bool SetColor(double frameId, ColorType color)
        {
            TileStackItem tileStackItem = TileStack.Peek();

            // Color changes so it goes along with the frame the fish is in.  Neutral tiles
            // never change.
            if (tileStackItem.Color != color && tileStackItem.Color != ColorType.Neutral)
            {
                TileStack.Push(new TileStackItem(frameId, color));
                Color = color;
                return true;
            }
            return false;
        }
    }
}
