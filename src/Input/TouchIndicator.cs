/*
 * Animates a spinning sprite around a fish. Update, called each frame with the fish's position,
 * fades the sprite in and spins it while the cursor is near or the fish is selected, and fades it
 * out otherwise. Draw renders it at the current angle and opacity.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tiny.Graphics;

namespace Tiny.Input
{
    class TouchIndicator
    {
        private FishSprite sprite;
        private float angle;
        private float speed;
        private float transparency;

        public TouchIndicator(FishSprite sprite)
        {
            this.sprite = sprite;
            angle = 0;
            speed = 0;
            transparency = 0;
        }

        public void Update(Vector2 position, float fishScale, bool isFishSelected)
        {
            float maxDistanceSquared = fishScale;
            maxDistanceSquared *= maxDistanceSquared;
            // The reach grows with the fish: fishScale 2 gives 4 * 625 = 2500, which is a 50-pixel
            // radius.
            maxDistanceSquared *= Settings.TouchRadiusSquared;
            var mouseState = Mouse.GetState();
            var mouseLocation = new Vector2(mouseState.X, mouseState.Y);

            var mouseIsNear = (position - mouseLocation).LengthSquared() <= maxDistanceSquared;

            const float basetrans = 0.14f;
            const float basespeed = 0.2f;
            const float snaptrans = 0.28f;
            const float snapspeed = 0.42f;

            if (mouseIsNear || isFishSelected)
            {
                angle += speed;
                angle %= (float)Math.PI*2;

                // A selected fish speeds up by 0.084 per update up to the 0.42 cap; otherwise
                // speed moves by 0.04 toward 0.2 and swings back and forth around it.
                var accel = basespeed*(isFishSelected ? snapspeed : (speed > basespeed ? -1 : 1)*basespeed);
                speed += accel;
                speed = Math.Min(speed, snapspeed);
                // Opacity rises by 0.14 per update, reaching full after 8 updates, and falls by
                // 0.28, vanishing after 4.
                transparency = MathHelper.Clamp(transparency + basetrans, 0f, 1f);
            }
            else
            {
                transparency = MathHelper.Clamp(transparency - snaptrans, 0f,1f);
            }
        }

        public void Draw(Vector2 position, float drawScale, float fishScale)
        {
            if (transparency > 0)
            {
                sprite.Draw(position, angle, drawScale, new Color(transparency, transparency, transparency, transparency));
            }
        }
    }
}
