/*
 * Draws a line segment on an already-begun SpriteBatch by stretching and rotating a texture strip
 * between two points, with a helper that turns a direction into a rotation angle.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zennetor.XNA.Graphics
{
    public static class DrawLineUtility
    {
        public static void DrawLine(SpriteBatch spriteBatch, Texture2D texture, Vector2 pointA, Vector2 pointB, float opacity, Color color)
        {
            // NaN coordinates would produce a NaN length and angle, so such lines are skipped.
            if (float.IsNaN(pointA.X) || float.IsNaN(pointA.Y) || float.IsNaN(pointB.X) || float.IsNaN(pointB.Y))
            {
                return;
            }
            var length = Vector2.Distance(pointA, pointB);
            var rect = new Rectangle((int)pointA.X, (int)pointA.Y, (int)length, texture.Height);
            var angle = Vector2ToAngle(pointA.X - pointB.X, pointA.Y - pointB.Y);
            // The strip pivots at the middle of its left edge, so pointA stays fixed and the strip
            // is centred across the line. Its width is the distance truncated to whole pixels.
            var origin = new Vector2(0, texture.Height/2f);

            // All four channels are scaled by opacity, as premultiplied-alpha blending expects.
            color.A = (byte)(color.A*opacity);
            color.R = (byte)(color.R*opacity);
            color.G = (byte)(color.G*opacity);
            color.B = (byte)(color.B*opacity);

            spriteBatch.Draw(texture, rect, null, color, angle, origin, SpriteEffects.None, 0);
        }

        public static float Vector2ToAngle(float x, float y)
        {
            if (float.IsNaN(x) || float.IsNaN(y))
            {
                return 0f;
            }
            var angle = 0f;

            if (x > 0 && y <= 0)
            {
                angle = (float) Math.Atan2(-y, x) + (float) Math.PI/2;
            }
            else if (x < 0 && y <= 0)
            {
                angle = (float) Math.PI*3/2 - (float) Math.Atan2(-y, -x);
            }
            else if (x < 0 && y >= 0)
            {
                angle = (float) Math.PI*3/2 + (float) Math.Atan2(y, -x);
            }
            else if (x > 0 && y > 0)
            {
                angle = (float) Math.PI/2 - (float) Math.Atan2(y, x);
            }
            else if (x == 0 && y < 1)
            {
                return (float) Math.PI/2;
            }
            else
            {
                angle = 0f;
            }

            // For example, A (0,0) and B (10,0) give x -10 and y 0. The second branch yields 3π/2,
            // and 2π - (2π mod 2π) is about 2π, a full turn, so the strip runs along +x from A.
            angle = 2*(float) Math.PI - (angle + (float) Math.PI/2)%(2*(float) Math.PI);

            return angle;
        }
    }
}
