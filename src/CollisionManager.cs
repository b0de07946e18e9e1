using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// Steers a fish toward a target by tracing lines across the tile grid and picking a reachable
    /// distance.
    /// </summary>
    class CollisionManager
    {
        private static Random random = new Random();

        private struct CollisionTestAngle
        {
            /// <summary>
            /// Pi/20 in radians, so each aspect step is 9 degrees.
            /// </summary>
            private const double PiOver20 = 0.15707963705062866;
            public double angle;
            public float weight;
            public float scaleMin;

            /// <summary>
            /// An aspect of 3 gives an angle of 3 × 9 = 27 degrees.
            /// </summary>
            public CollisionTestAngle(int aspect, float weight, float scaleMin)
            {
                this.angle = aspect * PiOver20;
                this.weight = weight;
                this.scaleMin = scaleMin;
            }
        }

        /// <summary>
        /// Angles, relative to the direct line, at which extra traces are run
        /// to find a path around obstacles.
        /// </summary>
        private static CollisionTestAngle[] CollisionAngles
            = new CollisionTestAngle[] {
                new CollisionTestAngle(3, 1.0f, 0f),
                new CollisionTestAngle(-3, 1.0f, 0f),
                new CollisionTestAngle(6, 1.0f, 0f),
                new CollisionTestAngle(-6, 1.0f, 0f),
                new CollisionTestAngle(9, 1.0f, 0f),
                new CollisionTestAngle(-9, 1.0f, 0f),
                new CollisionTestAngle(12, 0.6f, 0f),
                new CollisionTestAngle(-12, 0.6f, 0f),
                new CollisionTestAngle(1, 1.0f, 0f),
                new CollisionTestAngle(-1, 1.0f, 0f),
                new CollisionTestAngle(4, 1.0f, 0f),
                new CollisionTestAngle(-4, 1.0f, 0f),
                new CollisionTestAngle(7, 1.0f, 0f),
                new CollisionTestAngle(-7, 1.0f, 0f),
                new CollisionTestAngle(10, 1.0f, 0f),
                new CollisionTestAngle(-10, 1.0f, 0f),
                new CollisionTestAngle(13, 0.4f, 0f),
                new CollisionTestAngle(-13, 0.4f, 0f),
                new CollisionTestAngle(2, 1.0f, 0f),
                new CollisionTestAngle(-2, 1.0f, 0f),
                new CollisionTestAngle(5, 1.0f, 0f),
                new CollisionTestAngle(-5, 1.0f, 0f),
                new CollisionTestAngle(8, 1.0f, 0f),
                new CollisionTestAngle(-8, 1.0f, 0f),
                new CollisionTestAngle(11, 1.0f, 0f),
                new CollisionTestAngle(-11, 1.0f, 0f),
            };

        /// <summary>
        /// We need one extra element because the first one holds the direct beeline trace
        /// </summary>
        private static float[] collisionResults = new float[CollisionAngles.Length + 1];

        /// <summary>
        /// Steps along the line from start towards end until it is blocked.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="normalStep"></param>
        /// <param name="color"></param>
        /// <param name="neutralOnly"></param>
        /// <param name="water"></param>
        /// <returns></returns>
        public static Vector2 CollideLine(Vector2 start, Vector2 end,
            Vector2 normalStep, ColorType color, bool neutralOnly,
            ref Tile[,] water)
        {
            // The trace steps by normalStep each iteration, so it is expected to be a unit vector.
            float normalStepX = normalStep.X;
            float normalStepY = normalStep.Y;
            float xLoc = start.X;
            float yLoc = start.Y;
            float xLocEnd = end.X;
            float yLocEnd = end.Y;

            /// This prevents us from testing outside of the range
            /// of our closed interval.  These calcs note where we
            /// crossed over and put the end point at the very edge.
            /// X starts from the leftside of the level and goes to
            /// the right side of the level.
            if (xLocEnd < 0)
            {
                // The end is slid back along the line to x = 0; a step with zero X would divide by
                // zero here.
                yLocEnd += normalStepY * (0 - xLocEnd) / normalStepX;
                xLocEnd = 0;
            }
            else if (xLocEnd >= Settings.GridWidth)
            {
                // The level is 800 wide, so the end is clamped to that edge along the line
                // direction.
                yLocEnd -= normalStepY * (xLocEnd - Settings.GridWidth) / normalStepX;
                xLocEnd = Settings.GridWidth;
            }
            /// This prevents us from testing outside of the range
            /// of our closed interval.  These calcs note where we
            /// crossed over and put the end point at the very edge.
            /// Y starts at the top of the level and goes to the
            /// bottom of the level.
            if (yLocEnd < 0)
            {
                // Y is clipped after X, so an end beyond a corner ends up on whichever edge it
                // reaches last.
                xLocEnd += normalStepX * (0 - yLocEnd) / normalStepY;
                yLocEnd = 0;
            }
            else if (yLocEnd >= Settings.GridHeight)
            {
                // The level is 480 high.
                xLocEnd -= normalStepX * (yLocEnd - Settings.GridHeight) / normalStepY;
                yLocEnd = Settings.GridHeight;
            }

            /// Run the line test
            while ((xLocEnd - xLoc) * normalStepX + (yLocEnd - yLoc) * normalStepY > 0.49)
            {
                float nextXLoc = xLoc + normalStepX;
                float nextYLoc = yLoc + normalStepY;
                int xLocInt = (int)nextXLoc;
                int yLocInt = (int)nextYLoc;

                /// The line stops at the edges of the level, at neutral tiles,
                /// and at tiles of its own color unless only neutral tiles block it.
                if (0 <= xLocInt && xLocInt < Settings.GridWidth
                 && 0 <= yLocInt && yLocInt < Settings.GridHeight
                 && !((water[xLocInt, yLocInt].Color == color && !neutralOnly)
                      || water[xLocInt, yLocInt].Color == ColorType.Neutral))
                {
                    // The position only advances into free tiles, so the returned point is the
                    // last one that was not blocked.
                    xLoc = nextXLoc;
                    yLoc = nextYLoc;
                }
                else
                {
                    break;
                }
            }
            return new Vector2(xLoc, yLoc);
        }

        /// <summary>
        /// Runs a line test offset from the direct line by the given angle
        /// and radius.
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="radius"></param>
        /// <param name="start"></param>
        /// <param name="target"></param>
        /// <param name="normalDifference"></param>
        /// <param name="color"></param>
        /// <param name="neutralOnly"></param>
        /// <param name="colisionTestTracker"></param>
        /// <param name="water"></param>
        /// <returns>the squared distance the test got before it was blocked</returns>
        public static float TestAngle(double angle, float radius, 
            ref Vector2 start, ref Vector2 target, ref Vector2 normalDifference,
            ColorType color, bool neutralOnly, CollisionTestTracker colisionTestTracker,
            ref Tile[,] water)
        {
            // The start and target are both shifted sideways by the radius along this angle, so
            // the trace runs parallel to the direct line.
            Vector2 normalAngleDif = new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));

            Vector2 tryStart = start + normalAngleDif;
            Vector2 tryTarget = target + normalAngleDif;

            Vector2 curPos = CollisionManager.CollideLine(tryStart, tryTarget,
                normalDifference, color, neutralOnly, ref water);

            float result;
            // The result is squared, matching how callers compare it with squared speeds.
            Vector2.DistanceSquared(ref tryStart, ref curPos, out result);

            colisionTestTracker.AddTest(ref tryStart, ref curPos);

            return result;
        }

        /// <summary>
        /// Doing the actual collision detection to make the vector a valid
        /// path it can traverse.  It tests the line from the front of the fish
        /// towards the target and also along each of the angles above to hug obstacles.
        /// </summary>
        /// <param name="curPos"></param>
        /// <param name="scale"></param>
        /// <param name="target"></param>
        /// <param name="maxDistanceSquared"></param>
        /// <param name="color"></param>
        /// <param name="colisionTestTracker"></param>
        /// <param name="water"></param>
        /// <param name="minDistanceSquared"></param>
        /// <returns></returns>
        public static Vector2 Collide(Vector2 curPos, float scale, Vector2 target,
            double maxDistanceSquared, ColorType color, CollisionTestTracker colisionTestTracker,
            ref Tile[,] water, out double minDistanceSquared)
        {
            // Both ends are jittered by up to ±4 px each call, so the results differ from one
            // frame to the next.
            curPos += new Vector2((float)random.NextDouble() * 8.0f - 4.0f, (float)random.NextDouble() * 8.0f - 4.0f);
            target += new Vector2((float)random.NextDouble() * 8.0f - 4.0f, (float)random.NextDouble() * 8.0f - 4.0f);
            // The radius is 25 px for each unit of scale.
            float radius = scale * Settings.FishSize;
            Vector2 difference = target - curPos;
            float absolutelyMinimumProgressDistanceSquared = difference.LengthSquared();
            // If the target is within about 0.3 px there is nothing to trace, and zero distance
            // signals arrival.
            if(absolutelyMinimumProgressDistanceSquared < 0.1){
                minDistanceSquared = 0;
                return curPos;
            }

            Vector2 normalDifference = difference;
            normalDifference.Normalize();

            Vector2 normalCenteredDifference = radius * normalDifference;

            float normalCenteredDifferenceX = normalCenteredDifference.X;
            float normalCenteredDifferenceY = normalCenteredDifference.Y;

            // The direct trace starts one radius ahead of the centre, so it tests where the fish's
            // front would go.
            Vector2 newTarget = CollisionManager.CollideLine(curPos + normalCenteredDifference,
                target + normalCenteredDifference, normalDifference, color,
                false, ref water);

            // The radius offset is taken back off so the result is a centre position again.
            Vector2 result = new Vector2(newTarget.X - normalCenteredDifferenceX,
                newTarget.Y - normalCenteredDifferenceY);
            float testRes;
            Vector2.DistanceSquared(ref curPos, ref result, out testRes);

            colisionTestTracker.AddTest(ref curPos, ref newTarget);

            double defaultAngle = Math.Atan2(normalDifference.Y, normalDifference.X);

            minDistanceSquared = testRes;
            // Slot 0 holds the direct trace and slots 1 onward hold the angled traces.
            collisionResults[0] = testRes;

            int index;
            int testIndex = 1;
            for (index = 0; index < CollisionAngles.Length; ++index)
            {
                // Every scaleMin is currently 0, so no angle is ever skipped for a positive scale.
                if (CollisionAngles[index].scaleMin > scale)
                {
                    break;
                }

                double angle = defaultAngle + CollisionAngles[index].angle;
                float curRes = TestAngle(angle, radius, ref curPos,
                    ref target, ref normalDifference, color,
                    CollisionAngles[index].weight < 1.0f,
                    colisionTestTracker, ref water);
                collisionResults[testIndex++] = curRes;
                minDistanceSquared = Math.Min(minDistanceSquared, curRes);
            }

            // Only the filled slots are sorted in ascending order.
            Array.Sort(collisionResults, 0, testIndex);
            // The fifth-shortest result is used, so the four most blocked traces cannot stall the
            // fish; this needs at least five results.
            minDistanceSquared = collisionResults[4];
            // If the chosen sorted result is the direct trace, use the direct result.
            if (minDistanceSquared == testRes)
            {
                return result;
            }

            // now this will project out the collision to the point
            float distance = (float)Math.Sqrt(minDistanceSquared);
            // The chosen distance is applied along the direct heading from the jittered centre.
            Vector2 firstResult = new Vector2(curPos.X + distance * normalDifference.X,
                                curPos.Y + distance * normalDifference.Y);
            return firstResult;
        }

		/// <summary>
        /// Finds the fish that touch the given fish, so they can be merged into it.
        /// </summary>
        /// <param name="fish"></param>
        /// <param name="fishes"></param>
        /// <returns>the touching fish, or null if there are none</returns>
        public static List<FishEntity> CheckMerge(FishEntity fish, List<FishEntity> fishes)
        {
            // Null rather than an empty list is returned when nothing touches, so callers test for
            // null.
            List<FishEntity> result = null;
            foreach (FishEntity other in fishes)
            {
                // IntersectsFish skips the fish itself, dead fish and
                // fish of another color.
                if (other.IntersectsFish(fish))
                {
                    if (result == null)
                    {
                        result = new List<FishEntity>();
                    }
                    result.Add(other);
                }
            }
            return result;
        }
    }
}
