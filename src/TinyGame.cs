using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;

using Tiny.Graphics;
using Tiny.Screens;

namespace Tiny
{
    /// <summary>
    /// The xna Game object. Hands content loading, updating and drawing
    /// on to the graphics manager and the screen manager.
    /// </summary>
    public class TinyGame : Game
    {
        /// <summary>
        /// The object that wraps up Xna's GraphicsDeviceManager. Provides some additional
        /// organization and makes it more functional.
        /// </summary>
        private GraphicsManager graphicsManager;
        /// <summary>
        /// The game screen manager.
        /// </summary>
        private ScreenManager screenManager;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TinyGame()
        {
            // The graphics manager is built here because XNA expects the GraphicsDeviceManager to
            // exist before Initialize runs.
            graphicsManager = new GraphicsManager(new GraphicsDeviceManager(this));
            Content.RootDirectory = "Content";
            // A fixed step of 66 ms gives about 15 updates a second, so game time advances in
            // coarse frames.
            TargetElapsedTime = TimeSpan.FromMilliseconds(Settings.FrameMilliseconds);
            // Only free drag gestures are reported, since paths are drawn by dragging.
            TouchPanel.EnabledGestures = GestureType.FreeDrag;

            IsMouseVisible = true;
        }

        /// <summary>
        /// Called after the Game is constructed, creates the screen manager.
        /// </summary>
        protected override void Initialize()
        {
            // The screen manager is created before base.Initialize, which is what calls
            // LoadContent.
            screenManager = new ScreenManager(graphicsManager);
            base.Initialize();
        }

        /// <summary>
        /// Called after Initialize() and just before Update() and Draw() is first called,
        /// loads the content (graphics and audio).
        /// </summary>
        protected override void LoadContent()
        {
            // Graphics content is loaded before screen content so screens can rely on it.
            graphicsManager.LoadContent(Content);
            screenManager.LoadContent(Content);
        }

        /// <summary>
        /// Allows the game to run logic.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            screenManager.Update(gameTime);
            
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the current screens.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            screenManager.Draw(gameTime);

            base.Draw(gameTime);
        }
    }
}
