/*
 * Paints a fish's wake into the tile grid. MakeWakes walks back over up to the 20 newest position
 * records and, for each one far enough from the target, calls MakeWake, aiming each wake at the
 * position of the one before. MakeWake sweeps arcs of points around its target and recolors the
 * tile under each through World.SetTileColor under the given frame id.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Tiny
{
    class WakeMaker
    {
         public static void MakeWakes(World world, ColorType color, List<PositionStackItem> positions,
            Vector2 target, double frameid, double lastIdleFrame)
        {
            Vector2 nextTarget = target;
            float minDistanceFromTarget = 6;

            for(int i = 0; i < positions.Count && i < 20; i++){
                PositionStackItem pos = positions[positions.Count - 1 - i];
                // Stops at a record from or before the last idle frame; records at frame 0, such
                // as a fish's first one, do not stop the walk.
                if(pos.FrameId <= lastIdleFrame && pos.FrameId != 0)
                {
                    return;
                }
                if ((target - pos.Position).Length() > minDistanceFromTarget)
                {
                    MakeWake(
                        world, color, pos.Position, pos.Scale, nextTarget, target, frameid);
                    nextTarget = pos.Position;
                    // Multiplies the threshold by 2.5, so 6 becomes 15 and then 37.5, and each
                    // older wake must lie farther out.
                    minDistanceFromTarget += minDistanceFromTarget * 1.5f;
                }
            }
        }

        public static void MakeWake(World world, ColorType color,
            Vector2 curPos, float scale, Vector2 target, Vector2 finalTarget, double frameid)
        {
            float radius = Settings.FishSize;

            Vector2 difference = curPos - target;

            float length = difference.Length() < 1 ? 1 : difference.Length();
            Vector2 normalTrailSection = radius * difference / length;
            normalTrailSection.Normalize();

            float startStep = radius * 1.2f * scale;
            // A length of 8 gives 1.2 + 0.7 × 2 = 2.6 fish radii for the trail's far end, so the
            // trail grows with the cube root of the gap.
            float scaleFactor = (1.2f + 0.7f * (float)Math.Pow(length, 1f / 3f));
            float endStep = radius * scaleFactor;
            for (int trailStep = (int)startStep; trailStep < endStep; trailStep++)
            {
                Vector2 iterateOnTrailSection = curPos + normalTrailSection * trailStep;
                int reduceEffectWithRadius = (int)Math.Log(
                    difference.LengthSquared());
                int radiusCircleReduceSprawl = (int)(((endStep - trailStep) * reduceEffectWithRadius) + (trailStep / startStep));
                float steps = (MathHelper.PiOver4 / radiusCircleReduceSprawl);
                int circleBrushSteps = (int)(radiusCircleReduceSprawl * (endStep / trailStep));
                
                int circleStart = (int)(-circleBrushSteps - radiusCircleReduceSprawl * MathHelper.PiOver4);
                int circleEnd = (int)(circleBrushSteps - radiusCircleReduceSprawl * MathHelper.PiOver4);

                for (int i = circleStart + circleEnd / 2; i < circleEnd + circleStart / 2; i++)
                {
                    // Rotates this step's offset from curPos by i × steps + π/4 and places it
                    // around target, so each i paints one point of an arc.
                    float targetcos = (float)(Math.Cos(i * steps + MathHelper.PiOver4));
                    float targetsin = (float)(Math.Sin(i * steps + MathHelper.PiOver4));
                    float x = ((iterateOnTrailSection.X - curPos.X) * targetcos -
                        (iterateOnTrailSection.Y - curPos.Y) * targetsin + target.X);
                    float y = ((iterateOnTrailSection.X - curPos.X) * targetsin +
                        (iterateOnTrailSection.Y - curPos.Y) * targetcos + target.Y);

                    // Clamped so the integer tile indices stay inside the grid.
                    x = x < 0.0f ? 0.0f : x >= Settings.GridWidth ? Settings.GridWidth - 1 : x;
                    y = y < 0.0f ? 0.0f : y >= Settings.GridHeight ? Settings.GridHeight - 1 : y;
                    world.SetTileColor(frameid, (int)(x), (int)(y), color, false);
                }
            }
        }
    }
}
