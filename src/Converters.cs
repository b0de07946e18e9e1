/*
 * Maps a ColorType to an XNA Color, using the enum's integer value as an index into the table.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tiny
{
    static class Converters
    {
        static Color[] XnaColors = new Color[] { Color.Black, Color.White, Color.Orange };

        public static Color ToXnaColor(this ColorType type)
        {
            return XnaColors[(int)type];
        }
    }
}
