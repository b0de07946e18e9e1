/*
 * Runs one level. It keeps the level clock frameId, which advances with game time or runs backward
 * while rewinding, and it feeds that clock to input and the world. Finishing the level, or a
 * level-change key, starts a fade-out, and after SecondsAfterDone seconds of level time
 * ScreenManager supplies the next screen; rewinding to before the finish point cancels this. Draw
 * paints the ground, the selection line, the fish, the top transition and the clock in that order,
 * inside one immediate-mode batch, so call order is layering order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Tiny.Graphics;
using Tiny.Input;

namespace Tiny.Screens
{
    class GameScreen : IScreen
    {
        private GraphicsManager graphicsManager;
        private ScreenManager screenManager;

        private World world;
        /// <summary>
        /// Level time in seconds, never negative; it is the time base for world updates, input
        /// waypoints and transitions.
        /// </summary>
        public double frameId;

        private bool isDone;
        private bool isDoneOverride;
        private double doneFrameId;
        private double endFrameId;

        private Stack<TransitionStackItem> transitions;

        private ClockUI clockDisplay;

        private InputManager inputManager;

        public GameScreen(GraphicsManager graphicsManager, ContentManager contentManager, ScreenManager screenManager)
        {
            this.graphicsManager = graphicsManager;
            this.screenManager = screenManager;

            inputManager = new InputManager();

            transitions = new Stack<TransitionStackItem>(2);
            // A fade-in over the first 1.5 seconds; frameId is still 0 at this point.
            transitions.Push(new TransitionStackItem(frameId, frameId + 1.5, true));

            clockDisplay = new ClockUI(contentManager);

        }

        public void LoadContent(ContentManager content, LevelInfo levelInfo)
        {
            world = new World();
            var image = content.Load<Texture2D>(levelInfo.ImageDataLocation);
            world.ImportLevel(graphicsManager, content, image, levelInfo.WhiteImageMapLocation, levelInfo.BlackImageMapLocation);
            graphicsManager.texManager.ResetNeutralBuffer();
        }


        public IScreen Update(GameTime gameTime)
        {
            if (world != null)
            {
                double elapsed = gameTime.ElapsedGameTime.TotalSeconds;

                // IsRewinding was set by the previous frame's HandleInput, so input changes the
                // clock one frame later. Rewinding stops at 0 because at most frameId itself is
                // subtracted.
                if (inputManager.IsRewinding)
                {
                    frameId -= Math.Min(frameId, elapsed);

                }
                else
                {
                    frameId += elapsed;
                }

                inputManager.HandleInput(frameId, world);

                world.Update(frameId);
                {
                    if (inputManager.ChangeLevelTo != null)
                    {
                        // The override bypasses the fade-out timing: the branch below returns the
                        // next screen in this same call.
                        isDoneOverride = true;
                        screenManager.currentLevel += inputManager.ChangeLevelTo.Value;
                    }
                    if ((!isDone && world.IsDone()) || isDoneOverride)
                    {
                        isDone = true;
                        doneFrameId = frameId;
                        endFrameId = frameId + Settings.SecondsAfterDone;
                        transitions.Push(new TransitionStackItem(frameId, frameId + Settings.SecondsAfterDone, false));
                    }
                    // Rewinding to before the finish time undoes the finish. The pushed fade-out
                    // stays on the stack but draws nothing outside its time range.
                    if (doneFrameId > frameId)
                    {
                        isDone = false;
                        doneFrameId = 0;
                        endFrameId = 0;
                    }
                    if ((isDone && frameId >= endFrameId) || isDoneOverride)
                    {
                        return screenManager.GetNextGameScreen();
                    }
                    // Only the most recent transition is updated and drawn.
                    var transition = transitions.Peek();
                    transition.Update(frameId);
                }
            }
            return this;
        }

        public void Draw(GameTime gameTime)
        {
            if (world != null)
            {
                var screenRatio = (float) graphicsManager.GetScreenRatio();
                graphicsManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                graphicsManager.DrawGround(ref world, frameId);
                {
                    foreach (var fish in world.Fishies)
                    {

                        if (fish.IsSelected)
                        {
                            if (fish.Position() != null)
                            {
                                // A throwaway two-point path from the fish to the cursor draws the
                                // selection line.
                                var path = new Path(fish.Position().Position);
                                path.AddWaypoint(0, new Vector2(Mouse.GetState().X, Mouse.GetState().Y));
                                graphicsManager.DrawPath(path, true, screenRatio);
                            }

                        }

                    }
                }
                foreach (var fish in world.Fishies)
                {
                    fish.Draw(gameTime, screenRatio);
                }
                {
                    var transition = transitions.Peek();
                    transition.Draw(graphicsManager);
                }
                {
                    clockDisplay.Draw(graphicsManager.SpriteBatch, inputManager.IsRewinding);
                }
                graphicsManager.SpriteBatch.End();
            }
        }
    }
}
