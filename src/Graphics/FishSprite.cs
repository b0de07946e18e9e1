/*
 * Draws one fish texture through the shared SpriteBatch, centred on a position with a scale and
 * tint and an optional rotation. Calls must come between that batch's Begin and End.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tiny.Graphics
{
    internal class FishSprite
    {
        private Texture2D texture;
        private Vector2 origin;
        private SpriteBatch spriteBatch;

        public FishSprite(SpriteBatch spriteBatch, Texture2D texture)
        {
            this.spriteBatch = spriteBatch;
            this.texture = texture;
            // With the origin at the texture centre, position is the sprite's centre and the pivot
            // for rotation and scale; a 50x30 texture gives (25, 15).
            origin = new Vector2(texture.Width/2f, texture.Height/2f);
        }

        public void Draw(Vector2 position, float scale, Color color)
        {
            spriteBatch.Draw(texture, position, null, color, 0, origin, scale, SpriteEffects.None, 0);
        }

        public void Draw(Vector2 position, float rotation, float scale, Color color)
        {
            spriteBatch.Draw(texture, position, null, color, rotation, origin, scale, SpriteEffects.None, 1);
        }
    }
}
