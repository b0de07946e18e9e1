using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tiny.Graphics;

namespace Tiny.Tests
{
    /// <summary>
    /// Runs every test body on the one thread that owns the game, since the game's graphics
    /// device belongs to the thread that made it. The game is started once, as the program starts
    /// it, and its GraphicsDeviceManager and ContentManager are handed to the tests.
    /// </summary>
    static class GameHost
    {
        /// <summary>
        /// One frame of world time, in seconds.
        /// </summary>
        public const double Frame = Settings.FrameMilliseconds / 1000;

        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        private static TinyGame game;
        private static GraphicsManager graphics;

        static GameHost()
        {
            new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable())
                {
                    action();
                }
            }) { IsBackground = true }.Start();
        }

        public static void Run(Action<TinyGame, GraphicsManager> body)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        if (game == null)
                        {
                            game = new TinyGame();
                            game.RunOneFrame();
                            graphics = new GraphicsManager((GraphicsDeviceManager)game.Services.GetService(typeof(IGraphicsDeviceManager)));
                            graphics.LoadContent(game.Content);
                        }
                        body(game, graphics);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>
        /// Loads a level the way GameScreen.LoadContent does.
        /// </summary>
        public static World LoadLevel(TinyGame game, GraphicsManager graphics)
        {
            var world = new World();
            world.ImportLevel(graphics, game.Content, game.Content.Load<Texture2D>(@"Maps\Snake"), @"UI\WhiteMask", @"UI\BlackMask");
            return world;
        }

        /// <summary>
        /// Runs world time forwards from frameId by the given number of frames.
        /// </summary>
        public static double Play(World world, double frameId, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                frameId += Frame;
                world.Update(frameId);
            }
            return frameId;
        }
    }
}
