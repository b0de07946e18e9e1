/*
 * Holds a level's tile grid and fish and moves both forward or backward along a frame timeline.
 * ImportLevel builds the grid and fish list from a level image, and must run before GetFishAt,
 * IsDone or Update, since those read Fishies. SetTileColor records each changed tile in a
 * per-frame rewind stack and queues it in tilesToUpdate. Update later uses that stack to undo tile
 * changes when the frame id goes backwards.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Tiny.Graphics;

namespace Tiny
{
    /// <summary>
    /// Black and White are also used as array indices in IsDone, so their values must stay 0 and 1.
    /// </summary>
    enum ColorType
    {
        Black = 0,
        White = 1,
        Neutral = 2,
    };

    class World
    {
        public double lastFrameId;
        public Tile[,] Level;
        public uint[] WhiteMask;
        public uint[] BlackMask;
        public List<FishEntity> Fishies;
        /// <summary>
        /// Tiles whose colour changed and still need processing; filled by import, SetTileColor and
        /// rewinds.
        /// </summary>
        public Queue<Tile> tilesToUpdate = new Queue<Tile>();
        /// <summary>
        /// Newest frame on top; each entry groups the tiles changed during one frame id. The
        /// constructor's 8000 is only an initial capacity.
        /// </summary>
        private Stack<TileRewindFrame> RewindFrames;
        public CollisionTestTracker CollisionTestTracker { get; private set; }

        public World()
        {
            lastFrameId = 0;
            CollisionTestTracker = new CollisionTestTracker();
            Level = new Tile[Settings.GridWidth, Settings.GridHeight];
            RewindFrames = new Stack<TileRewindFrame>(8000);
        }

        /// <summary>
        /// Returns the first fish in list order whose IntersectsPoint accepts the point, or null if
        /// none does.
        /// </summary>
        public FishEntity GetFishAt(Vector2 position, float distanceSquared)
        {
            foreach (FishEntity fish in Fishies)
            {
                if (fish.IntersectsPoint(position, distanceSquared))
                    return fish;
            }

            return null;
        }

        /// <summary>
        /// Counts living fish per colour; the level is done once no colour has more than one alive.
        /// For example, two living black fish return false, and one black plus one white return
        /// true.
        /// </summary>
        public bool IsDone()
        {
            uint[] count = new uint[2];

            foreach (FishEntity fish in Fishies)
            {
                PositionStackItem psi = fish.Position();
                if (psi.IsAlive)
                    count[(int)fish.color]++;
            }

            for (int i = 0; i < count.Length; i++)
            {
                if (count[i] > 1)
                    return false;
            }
            return true;
        }

        public void SetTileColor(double frameId, int x, int y, ColorType color, bool ignoreQueue = false)
        {
            Tile tile = Level[x, y];
            if (tile.SetColor(frameId, color))
            {
                TileRewindFrame curFrame = null;
                // Reuse the top frame only if it belongs to this same frameId, so several changes
                // in one frame share one rewind entry.
                if (RewindFrames.Count != 0)
                {
                    curFrame = RewindFrames.Peek();
                    if (frameId != curFrame.FrameId)
                        curFrame = null;
                }
                if (curFrame == null)
                {
                    curFrame = new TileRewindFrame(frameId);
                    RewindFrames.Push(curFrame);
                }
                curFrame.AddTile(tile);
                // The tile is still recorded for rewind when ignoreQueue is set; only the update
                // queue is skipped.
                if (!ignoreQueue)
                {
                    tilesToUpdate.Enqueue(tile);
                }
            }
        }

        public void Update(double frameId)
        {
            //if we're running backwards, don't adjust the level frame
            //just move the fish and level
            if (lastFrameId > frameId)
            {
                //update fish
                foreach (FishEntity fishEntity in Fishies)
                {
                    fishEntity.Rewind(frameId);
                }

                //search the rewind stack to get the level back in order
                if (RewindFrames.Count > 0)
                {
                    TileRewindFrame curFrame = RewindFrames.Peek();

                    // Frames are undone newest first and popped for as long as Rewind reports
                    // true. The loop stops at the first frame that returns false, or when the
                    // stack empties.
                    while (curFrame.Rewind(frameId, ref tilesToUpdate))
                    {
                        RewindFrames.Pop();
                        if (RewindFrames.Count == 0)
                            break;
                        curFrame = RewindFrames.Peek();
                    }
                }
            }
            //otherwise update our level frame and update our fish frame
            else if (lastFrameId < frameId)
            {
                // Delta is the forward step, e.g. from 10 to 12.5 it is 2.5, and is passed to each
                // fish's Advance.
                double delta = frameId - lastFrameId;
                bool newFrameAccess = false;

                foreach (FishEntity fish in Fishies)
                {
                    newFrameAccess = fish.Advance(frameId, delta, this) || newFrameAccess;
                }
            }
            lastFrameId = frameId;
        }

        public void ImportLevel(GraphicsManager graphicsManager, ContentManager contentManager, Texture2D levelImage, string whiteMaskLocation, string blackMaskLocation)
        {
            Fishies = new List<FishEntity>();

            // The image is indexed against Level's fixed grid size, so it must be no wider than
            // GridWidth and no taller than GridHeight.
            uint[] levelPixels = new uint[levelImage.Width * levelImage.Height];
            levelImage.GetData<uint>(levelPixels);

            Texture2D mask = contentManager.Load<Texture2D>(whiteMaskLocation);
            WhiteMask = new uint[mask.Width * mask.Height];
            mask.GetData<uint>(WhiteMask);
            mask = contentManager.Load<Texture2D>(blackMaskLocation);
            BlackMask = new uint[mask.Width * mask.Height];
            mask.GetData<uint>(BlackMask);
            Texture2D hoverTexture = contentManager.Load<Texture2D>("Fish\\HoverIndicator");
            FishSprite hoverSprite = new FishSprite(graphicsManager.SpriteBatch, hoverTexture);
            Texture2D glowTexture = contentManager.Load<Texture2D>("Fish\\FishGlow");
            FishSprite glow = new FishSprite(graphicsManager.SpriteBatch, glowTexture);

            // Pixel data is row-major, so index advances once per x and runs from 0 to
            // Width*Height-1.
            int index = 0;
            for (int y = 0; y < levelImage.Height; y++)
            {
                for (int x = 0; x < levelImage.Width; x++, index++)
                {
                    switch (levelPixels[index])
                    {
                        case 0xff404040: //black fish
                            // A fish pixel gets a tile of the opposite colour under the fish; the
                            // white-fish case below does the same with a black tile.
                            Level[x, y] = new Tile(ColorType.White, x, y);
                            tilesToUpdate.Enqueue(Level[x, y]);
                            Fishies.Add(new FishEntity(new Vector2(x, y), 1.0f, ColorType.Black, graphicsManager.BlackFishSprite, hoverSprite, glow));
                            break;
                        case 0xff808080: //white fish
                            Level[x, y] = new Tile(ColorType.Black, x, y);
                            tilesToUpdate.Enqueue(Level[x, y]);
                            Fishies.Add(new FishEntity(new Vector2(x, y), 1.0f, ColorType.White, graphicsManager.WhiteFishSprite, hoverSprite, glow));
                            break;
                        case 0xff000000: //black level
                            Level[x, y] = new Tile(ColorType.Black, x, y);
                            tilesToUpdate.Enqueue(Level[x, y]);
                            break;
                        case 0xffffffff: //white level
                            Level[x, y] = new Tile(ColorType.White, x, y);
                            tilesToUpdate.Enqueue(Level[x, y]);
                            break;
                        case 0xffff0000: //neutral level
                            Level[x, y] = new Tile(ColorType.Neutral, x, y);
                            tilesToUpdate.Enqueue(Level[x, y]);
                            break;
                        default:
                            // Any unlisted pixel colour also becomes a neutral tile, so every cell
                            // gets a Tile and is queued.
                            Level[x, y] = new Tile(ColorType.Neutral, x, y);
                            tilesToUpdate.Enqueue(Level[x, y]);
                            break;
                    }
                }
            }

            // After the whole grid exists, each fish's start position is run through collision
            // against its own colour. The result is written to psi.Position. The collision
            // distance is discarded.
            foreach (FishEntity fish in Fishies)
            {
                double collisionDistance = 0;
                PositionStackItem psi = fish.Position();
                psi.Position = CollisionManager.Collide(psi.Position, psi.Scale, psi.Position, Settings.TouchRadiusSquared, fish.color, CollisionTestTracker, ref Level, out collisionDistance);
            }
        }
    }
}
