/*
 * Declares a screen: Update returns an IScreen each frame, and Draw renders.
 */
using Microsoft.Xna.Framework;
namespace Tiny.Screens
{
    interface IScreen
    {
        IScreen Update(GameTime gameTime);
        void Draw(GameTime gameTime);
    }
}
