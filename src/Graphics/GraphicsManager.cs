/*
 * Owns the shared SpriteBatch and the drawing resources the screens use: two fish sprites, a 1x1
 * white texture, the line texture and the TextureCreator that paints the ground. LoadContent must
 * run before any draw method, because every resource is created there and both fish sprites are
 * bound to that one SpriteBatch. DrawGround refreshes the ground texture from the world and
 * stretches it over the back buffer. DrawPath and DrawLine draw waypoint lines with the line
 * texture.
 */
using Zennetor.XNA.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tiny.Graphics
{
    class GraphicsManager
    {
        public SpriteBatch SpriteBatch { get; private set; }

        private GraphicsDeviceManager graphics;
        public TextureCreator texManager;
        public Texture2D EmptyTexture { get; private set; }
        public FishSprite BlackFishSprite { get; private set;}
        public FishSprite WhiteFishSprite { get; private set;}
        private Texture2D lineTexture;

        public GraphicsManager(GraphicsDeviceManager graphics)
        {
            this.graphics = graphics;
        }

        public void LoadContent(ContentManager content)
        {
            var device = graphics.GraphicsDevice;
            SpriteBatch = new SpriteBatch(device);

            var blackFishTexture = content.Load<Texture2D>(@"Fish\BlackFish");
            BlackFishSprite = new FishSprite(SpriteBatch, blackFishTexture);

            var whiteFishTexture = content.Load<Texture2D>(@"Fish\WhiteFish");
            WhiteFishSprite = new FishSprite(SpriteBatch, whiteFishTexture);

            texManager = new TextureCreator(graphics.GraphicsDevice, content);

            EmptyTexture = new Texture2D(device, 1, 1);
            // A single white pixel, so drawing it with a tint into a destination rectangle fills
            // that rectangle with the tint.
            EmptyTexture.SetData(new []{Color.White});

            lineTexture = content.Load<Texture2D>(@"UI\Selector");
        }

        public void DrawGround(ref World world, double frameId)
        {
            texManager.UpdateTexture(ref world.WhiteMask, ref world.BlackMask, frameId, ref world);
            // The ground texture is GridWidth x GridHeight (800x480) and is stretched to the
            // preferred back buffer size.
            SpriteBatch.Draw(texManager.defaultTex, new Rectangle(0, 0, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight), Color.White);
        }

        public void DrawPath(Path path, bool isSelected, float screenScale)
        {
            var segment = true;

            var current = Vector2.Zero;

            var pathEnd = isSelected ? path.GetPreviousWaypoint() : path.GetCurrentWaypoint();

            current = path.StartPosition * screenScale;
            Vector2 previous;
            foreach (var waypointStackItem in path.Waypoints)
            {
                previous = current;
                current = waypointStackItem.Position;

                // Once pathEnd is reached the flag stays false, so lines are drawn only for the
                // segments ending at pathEnd and at every later waypoint. The start position is
                // scaled by screenScale, while waypoint positions are used as stored.
                if (waypointStackItem == pathEnd)
                {
                    segment = false;
                }
                if (!segment)
                {
                    DrawLine(ref previous, ref current, Color.White); 
                }
            }
            {
                if (isSelected)
                {
                    var mouseState = Mouse.GetState();
                    var mousePosition = new Vector2(mouseState.X, mouseState.Y);
                    // For a selected path, one last line runs from the final point to the live
                    // mouse position.
                    DrawLine(ref current, ref mousePosition, Color.White);
                }
            }
        }

        public void DrawLine(ref Vector2 start, ref Vector2 end, Color color)
        {
            DrawLineUtility.DrawLine(SpriteBatch, lineTexture, start, end, .8f, color);
        }

        public double GetScreenRatio()
        {
            // Ratio of back buffer height to the 480-row grid; a 960-pixel-high buffer gives 2.0.
            return graphics.PreferredBackBufferHeight/(double)Settings.GridHeight;
        }
    }
}
