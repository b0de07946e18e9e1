using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Tiny.Graphics;
using Tiny.Input;

namespace Tiny
{
    /// <summary>
    /// Every fish is represented by this structure.  Moves the fish along its
    /// paths, keeps its history for rewinding and draws it to the screen.
    /// </summary>
    class FishEntity
    {

        /// <summary>
        /// Append-only history of this fish's states, one entry per change; the last entry is the
        /// current state and rewinding trims it.
        /// </summary>
        private List<PositionStackItem> Positions;

        /// <summary>
        /// Earlier paths stay on the stack so rewinding can pop them in reverse order.
        /// </summary>
        private Stack<Path> Paths;

        private Path activePath;
        
        /// <summary>
        /// The color of the fish.
        /// </summary>
        public ColorType color;

        /// <summary>
        /// fish model/sprite.
        /// </summary>
        private FishSprite sprite;
        
        /// <summary>
        /// The hoverIndicator.
        /// </summary>
        private TouchIndicator hoverIndicator;

        /// <summary>
        /// fish glow model/sprite.
        /// </summary>
        private FishGlow glow;

        /// <summary>
        /// whether or not we will add the wake, spinning fishes make non spinning wake.
        /// </summary>
        private bool addSpinningWake;
        /// <summary>
        /// Whether a path is currently being drawn for this fish.
        /// </summary>
        public bool IsSelected { get { return !(null == activePath); } }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="position">The initial position.</param>
        /// <param name="scale">The initial size (scale)</param>
        /// <param name="color">The initial color.</param>
        public FishEntity(Vector2 position, float scale, ColorType color, FishSprite sprite, FishSprite hoverIndicatorSprite, FishSprite fishGlow)
        {
            activePath = null;

            Paths = new Stack<Path>(10);
            Positions = new List<PositionStackItem>(1024);
            // The seed entry at frame 0 keeps the history from ever being empty, since rewinds
            // only drop frames after the target frame.
            Positions.Add(new PositionStackItem(0.0, 0.0, scale, position, Vector2.Zero, true));

            this.color = color;
            this.sprite = sprite;
            this.hoverIndicator = new TouchIndicator(hoverIndicatorSprite);
            this.glow = new FishGlow(fishGlow);
        }

        /// <summary>
        /// Moves the fish along the path until it either runs out of speed
        /// or it completes the path.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="deltaFrameId"></param>
        /// <param name="world"></param>
        /// <returns></returns>
        public bool Advance(double frameId, double deltaFrameId, World world)
        {
            bool track = false;
            PositionStackItem position = Positions[Positions.Count - 1];
            if (position.IsAlive && Paths.Count != 0)
            {
                Path path = Paths.Peek();

                // speed calculation
                double speed = Settings.FishSpeedInPixelsPerSecond * deltaFrameId;
                speed *= speed;
                double remainingSpeed = speed;    /// remaining speed after many reaches
                Vector2 itrPosition = position.Position;
                bool needUpdatesSearch = false;

                /// Find out how many waypoints this fish could hit on its path
                /// moving as fast it is going to move.
                WaypointStackItem currentWaypoint = path.GetCurrentWaypoint();
                // A fish can pass several waypoints in one frame while it still has budget left.
                while (null != currentWaypoint && remainingSpeed > 0.5)
                {
                    track = true;
                    Vector2 waypointPosition = currentWaypoint.Position;
                    double minDistanceSquared;
                    Vector2 newPos = CollisionManager.Collide(itrPosition, position.Scale,
                        waypointPosition, remainingSpeed, color, world.CollisionTestTracker, ref world.Level, out minDistanceSquared);
                    if (minDistanceSquared < 0.5)
                    {
                        currentWaypoint = path.NextWaypoint();
                        // The spinning wake only starts when the path ends with almost no movement
                        // spent this frame, and only on the second such frame in a row.
                        if (currentWaypoint == null && remainingSpeed >= speed - 5)
                        {
                            if (addSpinningWake)
                            {
                                /// give the fish the spinning wake affect
                                float spinningScale = position.Scale * Settings.FishSize;
                                Vector2 tangent = waypointPosition - position.Position;
                                tangent.Normalize();
                                // The wake is painted behind the fish, 3.15 to 3.9 radii back
                                // along the line to the waypoint.
                                Vector2 target = position.Position + spinningScale * -3.9f * tangent;
                                Vector2 currentPos = position.Position + spinningScale * -3.15f * tangent;
                                WakeMaker.MakeWake(world, color, currentPos, position.Scale, target, target, frameId);
                            }

                            addSpinningWake = true;
                        }
                        else
                        {
                            addSpinningWake = false;
                        }
                    }
                    else
                    {
                        // The budget runs out partway through this step, so the move is cut short
                        // in proportion to the remaining distance.
                        if (remainingSpeed < minDistanceSquared)
                        {
                            Vector2 difference = newPos - itrPosition;

                            // The fraction compares real lengths: sqrt(100)/sqrt(400) = 0.5, so
                            // half the step is taken.
                            double fraction = Math.Sqrt(remainingSpeed) / Math.Sqrt(minDistanceSquared);
                            difference.X = (float)(difference.X * fraction);
                            difference.Y = (float)(difference.Y * fraction);

                            remainingSpeed = 0;
                            newPos = itrPosition + difference;
                        }
                        else
                        {
                            // Squared distances are subtracted here, which is not the same as
                            // subtracting real lengths.
                            remainingSpeed -= minDistanceSquared;
                        }
                        addSpinningWake = false;
                        needUpdatesSearch = true;
                        itrPosition = newPos;
                    }
                }

                if (needUpdatesSearch)
                {
                    // Wakes are made before MoveTo so the history still ends at the old position.
                    WakeMaker.MakeWakes(world, color, Positions, itrPosition, frameId, position.idleFrameId);
                    MoveTo(frameId, world, position.Scale, position.Position, itrPosition);
                    position = Positions[Positions.Count - 1];                    

                    List<FishEntity> collisions;
                    // The check repeats because growing can make the fish touch more of its own
                    // color.
                    do
                    {
                        collisions = CollisionManager.CheckMerge(this, world.Fishies);
                        if (collisions != null)
                        {
                            FishEntity fish = collisions[0];
                            // Only the first touching fish is taken on each pass; it is then
                            // marked dead so it stops matching.
                            ConsumeFish(frameId, fish.Position().Scale);
                            position = Positions[Positions.Count - 1];
                            fish.MarkInactive(frameId);
                        }
                    } while (collisions != null);
                }
                else if(!IsSelected)
                {
                    // idleFrameId is changed in place on the latest history entry, so rewinding
                    // does not restore it.
                    position.idleFrameId = frameId;
                }
            }
            else if (position.IsAlive)
            {
                position.idleFrameId = frameId;
            }

            return track;
        }

        /// <summary>
        /// Gets the active path.
        /// </summary>
        /// <returns></returns>
        public Path GetActivePath()
        {
            PositionStackItem position = this.Position();
            if (position.IsAlive && Paths.Count != 0)
            {
                return Paths.Peek();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// gets our activepath going.
        /// </summary>
        public void StartPath()
        {
            PositionStackItem position = Positions[Positions.Count - 1];            
            activePath = new Path(position.Position);
            Paths.Push(activePath);
        }

        /// <summary>
        /// Add a waypoint to the active path if it is far enough away from the fish.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="position"></param>
        public void AddWaypoint(double frameId, Vector2 position)
        {
            // The square of the touch radius times scale is compared with a squared distance, so
            // waypoints close to the fish are dropped.
            float touchDistanceSquared = Settings.PixelWidthForTouchRadiusForScaleOf1 * Settings.PixelWidthForTouchRadiusForScaleOf1 * Position().Scale;
            if (!IntersectsPoint(position, touchDistanceSquared))
            {
                activePath.AddWaypoint(frameId, position);
            }            
        }

        /// <summary>
        /// Ends the current path by setting its current waypoint to the
        /// position of the fish.
        /// </summary>
        public void EndPath()
        {
            if (null != activePath)
            {
                activePath.EndWaypoints(Position().Position);
            }
            activePath = null;
        }

        /// <summary>
        /// Checks to see if this fish intersects another given fish.
        /// </summary>
        /// <param name="fish"></param>
        /// <returns></returns>
        public bool IntersectsFish(FishEntity fish)
        {
            PositionStackItem thisPosition = Position();
            PositionStackItem otherPosition = fish.Position();

            // Check to make sure the current position is valid, and that the fish
            // aren't the same.
            if (!thisPosition.IsAlive || !otherPosition.IsAlive || this == fish || color != fish.color)
            {
                return false;
            }

            // Gets the difference
            Vector2 difference = thisPosition.Position - otherPosition.Position;

            // Squares the result
            float distanceSquared = difference.LengthSquared();
            // The touch distance grows with the sum of the squared scales, so two fish of scale 1
            // touch within sqrt(2) touch radii.
            float collisionDistanceSquared =
                Settings.PixelWidthForTouchRadiusForScaleOf1 * Settings.PixelWidthForTouchRadiusForScaleOf1 *
                (thisPosition.Scale * thisPosition.Scale + otherPosition.Scale * otherPosition.Scale);

            // If it intersects
            return (distanceSquared <= collisionDistanceSquared);
        }

        /// <summary>
        /// Checks to see if this fish intersects a given point.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="distanceSquared">Distance squared, because we are using
        /// vectors and squaring them to calculate the distance</param>
        /// <returns></returns>
        public bool IntersectsPoint(Vector2 point, float distanceSquared)
        {
            PositionStackItem position = Positions[Positions.Count - 1];

            if (position.IsAlive)
            {
                return (position.Position - point).LengthSquared() < distanceSquared;
            }

            return false;
        }

        /// <summary>
        /// Consume another given fish, growing this one.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="scale"></param>
        public void ConsumeFish(double frameId, float scale)
        {
            PositionStackItem position = Position();

            // The area is kept: scales 3 and 4 merge into scale 5.
            float newScale = (float)Math.Sqrt(position.Scale * position.Scale + scale * scale);
            Positions.Add(new PositionStackItem(frameId, position.idleFrameId, newScale, position.Position, position.Velocity, true));
        }

        /// <summary>
        /// Marks this fish as inactive.
        /// </summary>
        /// <param name="frameId"></param>
        public void MarkInactive(double frameId)
        {
            PositionStackItem position = Position();
            Positions.Add(new PositionStackItem(frameId, position.idleFrameId, position.Scale, position.Position, position.Velocity, false));
        }

        /// <summary>
        /// Moves the fish to a new position.
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="world"></param>
        /// <param name="scale"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public void MoveTo(double frameId, World world, float scale, Vector2 from, Vector2 to)
        {
            PositionStackItem position = Position();
            // The from argument is not used; the current state supplies idleFrameId.
            Positions.Add(new PositionStackItem(frameId, position.idleFrameId, scale, to, Vector2.Zero, true));
        }

        /// <summary>
        /// Enables time rewinding.
        /// </summary>
        /// <param name="frameId"></param>
        public void Rewind(double frameId)
        {
            addSpinningWake = false;

            Path path;
            if (Paths.Count > 0)
            {
                path = Paths.Peek();
                // A path whose waypoints are all removed is popped, and rewinding goes on into the
                // path below it.
                while (path.Rewind(frameId))
                {
                    Paths.Pop();
                    if (Paths.Count == 0)
                    {
                        break;
                    }
                    else
                    {
                        path = Paths.Peek();
                    }
                }
            }

            // rewinding the position
            PositionStackItem position = Positions[Positions.Count - 1];
            // The frame-0 seed entry always stays, so this loop cannot empty the list when frameId
            // is zero or more.
            while (position.FrameId > frameId)
            {
                Positions.RemoveAt(Positions.Count - 1);
                position = Positions[Positions.Count - 1];
            }
        }

        /// <summary>
        /// Draws this fish.
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="screenScale"></param>
        public void Draw(GameTime gameTime, float screenScale)
        {
            PositionStackItem position = Positions[Positions.Count - 1];
            if (position.IsAlive)
            {
                // The constant 0.390625 is 25/64.
                float drawScale = position.Scale * 0.390625f * screenScale;
                sprite.Draw(position.Position * screenScale, drawScale, Color.White);
                glow.Draw(position.Position, drawScale);
                hoverIndicator.Update(position.Position, position.Scale, IsSelected);
                hoverIndicator.Draw(position.Position, drawScale, position.Scale);
            }
        }

        /// <summary>
        /// Gets the current position.
        /// </summary>
        /// <returns></returns>
        public PositionStackItem Position()
        {
            return Positions[Positions.Count - 1];
        }
    }
}
