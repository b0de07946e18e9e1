/*
 * A full-grid fade overlay tied to level time. Update records the current time, and Draw blends
 * the 1x1 white texture over the 800x480 area only while that time lies between the start and end
 * times.
 */
using System;
using Microsoft.Xna.Framework;
using Tiny.Graphics;

namespace Tiny.Screens
{
    internal class TransitionStackItem
    {
        private double frameId;

        private double currentFrameId;

        private double endFrameId;

        private bool isFadeIn;

        public TransitionStackItem(double frameId, double endFrameId, bool isFadeIn)
        {
            this.frameId = frameId;
            currentFrameId = frameId;
            this.endFrameId = endFrameId;
            this.isFadeIn = isFadeIn;
        }

        public void Update(double frameId)
        {
            currentFrameId = frameId;
        }

        public void Draw(GraphicsManager graphicsManager)
        {
            if (currentFrameId >= frameId && endFrameId >= currentFrameId)
            {
                // SmoothStep eases the elapsed fraction into opacity: halfway through, 0.5 * 255
                // floors to 127, and a fade-in flips that to 128, so fade-ins run from opaque to
                // clear.
                byte transparency = (byte)Math.Floor(MathHelper.SmoothStep(0, 1, (float)(currentFrameId - frameId) / (float)(endFrameId - frameId)) * 255);
                if (isFadeIn) transparency = (byte)(255 - transparency);
                var color = new Color(transparency, transparency, transparency, transparency);
                var location = new Rectangle(0, 0, Settings.GridWidth, Settings.GridHeight);
                graphicsManager.SpriteBatch.Draw(graphicsManager.EmptyTexture, location, null, color);
            }
        }
    }
}
