using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Tiny
{
    /// <summary>
    /// Shows how much time has passed in the current puzzle.
    /// </summary>
    class ClockUI
    {

        /// <summary>
        /// Sprite for the face of the clock.
        /// </summary>
        Texture2D clockFace;
        /// <summary>
        /// Sprite for the minute hand of the clock.
        /// </summary>
        Texture2D clockMinuteHand;
        /// <summary>
        /// Sprite for the hour hand of the clock.
        /// </summary>
        Texture2D clockHourHand;

        /// <summary>
        /// Origin.
        /// </summary>
        Vector2 origin;
        /// <summary>
        /// When the puzzle started
        /// </summary>
        long startTime;

        /// <summary>
        /// Fading on and off.
        /// </summary>
        float transparency;

        /// <summary>
        /// inits the clock
        /// </summary>
        /// <param name="content"></param>
        public ClockUI(ContentManager content)
        {
            clockFace = content.Load<Texture2D>(@"UI\clockFace");
            clockMinuteHand = content.Load<Texture2D>(@"UI\clockMinuteHand");
            clockHourHand = content.Load<Texture2D>(@"UI\clockHourHand");
            // The origin is the face centre, so the face and both hands rotate about the same
            // point.
            origin = new Vector2(clockFace.Width / 2f, clockFace.Height / 2f);

            // Ticks are 100 ns units; the hands measure elapsed time from this moment.
            startTime = DateTime.Now.Ticks;
            transparency = 0;
        }

        /// <summary>
        /// draws the clock
        /// </summary>
        /// <param name="spriteBatch"></param>
        /// <param name="active"></param>
        public void Draw(SpriteBatch spriteBatch, bool active)
        {
            // Fades in over about 15 draws (0.07 each) and out twice as fast (0.14 each), always
            // held within 0 to 1.
            if (active)
            {
                transparency = MathHelper.Clamp(transparency + 0.07f, 0, 1);
            }
            else
            {
                transparency = MathHelper.Clamp(transparency - 0.14f, 0, 1);
            }
            if (transparency > 0)
            {
                // Every channel is scaled by the same value, which suits premultiplied alpha
                // blending.
                Color drawColor = new Color(transparency, transparency, transparency, transparency);
                spriteBatch.Draw(clockFace, Settings.ClockPosition, null, drawColor, 0, origin, 1, SpriteEffects.None, 1);
                // One turn of the minute hand is 2π × 1,000,000 ticks, about 0.63 s; the value is
                // negative, so the hand runs counterclockwise.
                spriteBatch.Draw(clockMinuteHand, Settings.ClockPosition, null, drawColor, ((float)(startTime - DateTime.Now.Ticks)) / 1000000 % MathHelper.TwoPi, origin, 1, SpriteEffects.None, 1);
                // The hour hand runs twelve times slower than the minute hand.
                spriteBatch.Draw(clockHourHand, Settings.ClockPosition, null, drawColor, ((float)(startTime - DateTime.Now.Ticks)) / 12000000 % MathHelper.TwoPi, origin, 1, SpriteEffects.None, 1);
            }
        }
    }
}
