/*
 * Polls mouse and keyboard once per frame and turns them into game commands: level changes on key
 * release, a rewind flag, and drawing fish paths with the left mouse button. HandleInput stores
 * the mouse state at the end of each call, so the edge tests compare against the previous call.
 * ActiveFish holds the picked fish from the press that selects it until the button is released or
 * rewinding begins.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tiny.Input
{
    class InputManager
    {
        public bool IsRewinding { get; set; }

        /// <summary>
        /// Level step requested by a key release: -2 for comma, -1 for R, 0 for period, and null
        /// for none. GameScreen adds it to ScreenManager.currentLevel, which already points one
        /// past the playing level, so these steps give the previous, the same and the next level.
        /// </summary>
        public int? ChangeLevelTo { get; set; }

        public FishEntity ActiveFish { get; set; }

        private bool IsBackPressed;
        private bool IsNextPressed;
        private bool IsRestartPressed;

        private MouseState previousMouseState;

        public InputManager()
        {
            IsRewinding = false;
            ChangeLevelTo = null;

            IsBackPressed = false;
            IsNextPressed = false;
            IsRestartPressed = false;

            previousMouseState = new MouseState();
        }


        private void StartPath(World world, Vector2 position)
        {
            if (ActiveFish != null)
            {
                ActiveFish.EndPath();
            }
            ActiveFish = world.GetFishAt(position, Settings.TouchRadiusSquared);
            if (ActiveFish != null)
            {
                ActiveFish.StartPath();
            }

        }

        private void UpdatePath(double frameId, World world, Vector2 position)
        {
            if (ActiveFish != null)
            {
                ActiveFish.AddWaypoint(frameId, position);
            }
        }

        private void EndPath()
        {
            if (ActiveFish != null)
            {
                ActiveFish.EndPath();
            }
            ActiveFish = null;
        }

        public void HandleInput(double frameId, World world)
        {
            var mouseState = Mouse.GetState();
            var state = Keyboard.GetState();

            bool isback = state.IsKeyDown(Keys.OemComma);
            // Acts on release rather than press, so holding the key requests the change only once
            // it is let go.
            if (!isback && IsBackPressed)
            {
                ChangeLevelTo = -2;
            }
            IsBackPressed = isback;

            bool isnext = state.IsKeyDown(Keys.OemPeriod);
            if (!isnext && IsNextPressed)
            {
                ChangeLevelTo = 0;
            }
            IsNextPressed = isnext;

            bool isrestart = state.IsKeyDown(Keys.R);
            if (!isrestart && IsRestartPressed)
            {
                ChangeLevelTo = -1;
            }
            IsRestartPressed = isrestart;
            

            // Including the previous right-button state keeps rewinding on for one extra call
            // after the button is released.
            IsRewinding =  ButtonState.Pressed == mouseState.RightButton ||
                ButtonState.Pressed == previousMouseState.RightButton || 
                state.IsKeyDown(Keys.Space) || state.IsKeyDown(Keys.Z) || state.IsKeyDown(Keys.Back);

            if (!IsRewinding && ButtonState.Pressed == mouseState.LeftButton)
            {
                // On the press edge, picks a fish at the cursor within TouchRadiusSquared; while
                // the button is held, a waypoint is added only when the cursor has moved.
                if (ButtonState.Pressed != previousMouseState.LeftButton)
                {
                    StartPath(world, new Vector2(mouseState.X, mouseState.Y));
                }
                else if (mouseState.X != previousMouseState.X || mouseState.Y != previousMouseState.Y)
                {
                    UpdatePath(frameId, world, new Vector2(mouseState.X, mouseState.Y));
                }
            }
            else
            {
                EndPath();
            }
            previousMouseState = mouseState;
        }
    }
}
