using System;
using Microsoft.Xna.Framework;

using Tiny.Graphics;

namespace Tiny
{
    /// <summary>
    /// Draws fish glow.
    /// </summary>
    class FishGlow
    {

        /// <summary>
        /// the fish glow sprite.
        /// </summary>
        private FishSprite sprite;

        /// <summary>
        /// When we started.
        /// </summary>
        long startTime;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sprite"></param>
        public FishGlow(FishSprite sprite)
        {
            this.sprite = sprite;

            startTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// Draw.
        /// </summary>
        /// <param name="position">fish pos</param>
        /// <param name="drawScale">fish scale</param>
        public void Draw(Vector2 position, float drawScale)
        {
            // Ticks × 1e-7 gives seconds.
            float t = (DateTime.Now.Ticks - startTime) * 1e-7f;
            
            float transparency = (float)Math.Cos(t);
            // cos to the 16th power gives a short pulse near each multiple of π seconds and near
            // zero light otherwise.
            transparency *= transparency;
            transparency *= transparency;

            transparency *= transparency;
            transparency *= transparency;

            // Taking 0.01 off before clamping cuts off the faint tail, so the sprite is skipped
            // most of the time.
            transparency -= 0.01f;
            transparency = MathHelper.Clamp(transparency, 0, 1);
            transparency *= 0.65f;

            if (transparency > 0)
            {
                sprite.Draw(position, 0, drawScale, new Color(transparency, transparency, transparency, transparency));
            }
        }
    }
}
