/*
 * Shows the start image and hands control to the first game screen when the left mouse button is
 * released after a press.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tiny.Graphics;

namespace Tiny.Screens
{
    class IntroScreen : IScreen
    {
        private GraphicsManager graphicsManager;
        private ScreenManager screenManager;

        private MouseState previousMouseState;

        private Texture2D background;

        public IntroScreen(GraphicsManager graphicsManager, ScreenManager screenManager)
        {
            this.graphicsManager = graphicsManager;
            this.screenManager = screenManager;
        }

        public void LoadContent(ContentManager content)
        {
            background = content.Load<Texture2D>(@"UI\StartScreen");
        }

        public IScreen Update(GameTime gameTime)
        {
            IScreen nextScreen = this;

            var mouseState = Mouse.GetState();
            // Only the release after a press counts, so holding the button does nothing until it
            // is let go. The first frame compares against a default state in which the button is
            // released.
            if (mouseState.LeftButton == ButtonState.Released && ButtonState.Pressed == previousMouseState.LeftButton)
            {
                nextScreen = screenManager.GetNextGameScreen();
            }
            previousMouseState = mouseState;
            return nextScreen;
        }

        public void Draw(GameTime gameTime)
        {
            graphicsManager.SpriteBatch.Begin();
            // Drawn unscaled at the top-left corner.
            graphicsManager.SpriteBatch.Draw(background, Vector2.Zero, Color.White);
            graphicsManager.SpriteBatch.End();
        }
    }
}
