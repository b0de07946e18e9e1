/*
 * Builds the 800x480 ground texture pixel by pixel from three colour layers: a white mask and a
 * black mask passed in from the world, and a neutral mask loaded from content that is darkened
 * once per level near coloured tiles. Each UpdateTexture call first writes the tiles queued in
 * world.tilesToUpdate into graphArray. It then rechecks those same tiles and recolours any tile
 * whose two opposite neighbours share another colour, queueing the affected tiles for the next
 * call. It ends by uploading graphArray to defaultTex. ResetNeutralBuffer must be called after a
 * new level loads so the neutral layer is rebuilt for that level.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Tiny.Graphics
{
    struct TextureCreatorPackage
    {
        public Texture2D whiteMask;

        public Texture2D blackMask;

        public TextureCreatorPackage(Texture2D wm, Texture2D bm)
        {
            whiteMask = wm;
            blackMask = bm;
        }
    }

    class TextureCreator
    {
        public Texture2D defaultTex;

        /// <summary>
        /// Packed colour per grid pixel in row-major order, where index = x + y * GridWidth, so
        /// tile (10, 2) is 10 + 2 * 800 = 1610. It persists between calls, so each frame changes
        /// only the pixels of queued tiles.
        /// </summary>
        private uint[] graphArray;

        /// <summary>
        /// Neutral layer exactly as loaded. neutralMask is the working copy that CreateBlackBuffer
        /// paints, and MakeCopyOfNeutralMask restores it from this one.
        /// </summary>
        private uint[] firstNeutralMask;

        private uint[] neutralMask;


        /// <summary>
        /// Set once the working neutral mask has been darkened for the current level, so
        /// CreateBlackBuffer does its work only once until ResetNeutralBuffer clears the flag.
        /// </summary>
        private bool hasPreProcessedBuffer;

        public TextureCreator(GraphicsDevice graphics, ContentManager contentManager)
        {
            hasPreProcessedBuffer = false;
            defaultTex = new Texture2D(graphics, Settings.GridWidth, Settings.GridHeight);
            graphArray = new uint[Settings.GridWidth * Settings.GridHeight]; 

            var neutraltex = contentManager.Load<Texture2D>(@"UI\NeutralMask");
            firstNeutralMask = new uint[neutraltex.Width * neutraltex.Height];
            neutralMask = new uint[neutraltex.Width*neutraltex.Height];
            neutraltex.GetData(firstNeutralMask);

            MakeCopyOfNeutralMask();

        }

        private void MakeCopyOfNeutralMask()
        {
            for (int i = 0; i < firstNeutralMask.Length; i++)
            {
                neutralMask[i] = firstNeutralMask[i];
            }
        }

        public void UpdateTexture(ref uint[] whiteMask, ref uint[] blackMask,  double lastFrame, ref World world)
        {
            //Maintaining color continuity is important so this is how we're going to test it out
            UpdateArrayDifference(ref whiteMask, ref blackMask, ref world, lastFrame);
            // Uploads the whole array each call; graphArray's length must equal the texture's 800
            // * 480 pixel count.
            defaultTex.SetData(graphArray);

        }

        public void ResetNeutralBuffer()
        {
            hasPreProcessedBuffer = false;
            MakeCopyOfNeutralMask();
        }

        private void CreateBlackBuffer(Tile[,] water)
        {
            if (hasPreProcessedBuffer)
            {
                return;
            }
            hasPreProcessedBuffer = true;

            var index = 0;
            for (int j = 0; j < water.GetLength(1); j++)
            {
                for (int i = 0; i < water.GetLength(0); i++)
                {
                    var status = false;
                    for (int yOff = -3; yOff <= 3; yOff++)
                    {
                        for (int xOff = -3; xOff <= 3; xOff++)
                        {
                            // Searches the 7x7 window around the tile, skipping offsets on the
                            // tile's own row and column, and stops at the first in-grid tile that
                            // is not neutral. The matching pixel of the working neutral mask then
                            // becomes black.
                            if (xOff != 0 && yOff != 0)
                            {
                                var y = j + yOff;
                                var x = i + xOff;

                                if (x >= 0 && x < water.GetLength(0) && y >= 0 && y < water.GetLength(1) && water[x,y].Color != ColorType.Neutral)
                                {
                                    neutralMask[index] = Converters.ToXnaColor(ColorType.Black).PackedValue;
                                    status = true;
                                    break;
                                }
                            }
                        }
                        if (status)
                        {
                            break;
                        }
                    }
                    // The index advances across each row before moving to the next row, which
                    // matches the row-major layout when the grid is GridWidth wide.
                    index++;
                }
            }

        }

        private void UpdateArrayDifference(ref uint[] whiteMask, ref uint[] blackMask, ref World world, double frameId)
        {  
            CreateBlackBuffer(world.Level);

            // Snapshot of this frame's queue. The first loop drains the live queue into
            // graphArray, and the second loop examines the snapshot, so any tiles it enqueues are
            // drawn only on the next call.
            var queue = new Queue<Tile>(world.tilesToUpdate);
            while (world.tilesToUpdate.Count > 0)
            {
                var tile = world.tilesToUpdate.Dequeue();
                var current = tile.Color;
                var x = tile.xLoc;
                var y = tile.yLoc;

                var index = x + y * Settings.GridWidth;

                UpdateGraphArray(current, index, whiteMask, blackMask);
            }
            while (queue.Count > 0)
            {
                var tile = queue.Dequeue();
                var current = tile.Color;
                var x = tile.xLoc;
                var y = tile.yLoc;

                var index = x + y * Settings.GridWidth;
                if (x > 0 && x < Settings.GridWidth - 1)
                {
                    var xl = world.Level[x - 1, y];
                    var xr = world.Level[x + 1, y];

                    // A tile flanked left and right by the same other colour takes that colour;
                    // for example, a white tile between two black ones turns black. The world tile
                    // is recoloured, the three tiles above and below (where they are in the grid)
                    // and both flanks are queued, and the tile's own pixel is painted at once.
                    if (xl.Color != current && xr.Color != current && xl.Color == xr.Color)
                    {
                        var toColor = xl.Color;
                        world.SetTileColor(frameId, x, y, toColor, false);
                        if (y > 0)
                        {
                            world.tilesToUpdate.Enqueue(world.Level[xl.xLoc, xl.yLoc - 1]);
                            world.tilesToUpdate.Enqueue(world.Level[xr.xLoc, xr.yLoc - 1]);
                            world.tilesToUpdate.Enqueue(world.Level[tile.xLoc, tile.yLoc - 1]);
                        }
                        if (y < Settings.GridHeight - 1)
                        {
                            world.tilesToUpdate.Enqueue(world.Level[xl.xLoc, xl.yLoc + 1]);
                            world.tilesToUpdate.Enqueue(world.Level[xr.xLoc, xr.yLoc + 1]);
                            world.tilesToUpdate.Enqueue(world.Level[tile.xLoc, tile.yLoc + 1]);
                        }

                        world.tilesToUpdate.Enqueue(xl);
                        world.tilesToUpdate.Enqueue(xr);

                        UpdateGraphArray(toColor, index, whiteMask, blackMask);
                    }
                }
                // The same rule applied vertically, using the colour the tile had before the
                // horizontal check; here the columns beside the three tiles are queued instead.
                if (y > 0 && y < Settings.GridHeight - 1)
                {
                    var yl = world.Level[x, y-1];
                    var yr = world.Level[x, y+1];
                    if (yl.Color != current && yr.Color != current && yl.Color == yr.Color)
                    {
                        var toColor = yl.Color;
                        world.SetTileColor(frameId, x, y, toColor, false);
                        if (x > 0)
                        {
                            world.tilesToUpdate.Enqueue(world.Level[yl.xLoc - 1, yl.yLoc]);
                            world.tilesToUpdate.Enqueue(world.Level[yr.xLoc - 1, yr.yLoc]);
                            world.tilesToUpdate.Enqueue(world.Level[tile.xLoc - 1, tile.yLoc]);
                        }
                        if (x < Settings.GridWidth - 1)
                        {
                            world.tilesToUpdate.Enqueue(world.Level[yl.xLoc + 1, yl.yLoc]);
                            world.tilesToUpdate.Enqueue(world.Level[yr.xLoc + 1, yr.yLoc]);
                            world.tilesToUpdate.Enqueue(world.Level[tile.xLoc + 1, tile.yLoc]);
                        }

                        world.tilesToUpdate.Enqueue(yl);
                        world.tilesToUpdate.Enqueue(yr);

                        UpdateGraphArray(toColor, index, whiteMask, blackMask);
                    }
                }
            }
        }



        private void UpdateGraphArray(ColorType color, int index, uint[] whiteMask, uint[] blackMask)
        {
            // Copies the pixel from the layer matching the tile's colour; any other ColorType
            // value leaves the pixel unchanged.
            switch (color)
            {
                case ColorType.White:
                    graphArray[index] = whiteMask[index];
                    break;
                case ColorType.Black:
                    graphArray[index] = blackMask[index];
                    break;
                case ColorType.Neutral:
                    graphArray[index] = neutralMask[index];
                    break;
            }
        }
    }
}
