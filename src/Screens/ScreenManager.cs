/*
 * Holds the ordered level list and the screen currently shown, starting with the intro screen.
 * Each Update asks the current screen for its successor, so a screen switches by returning another
 * one. GetNextGameScreen builds a fresh GameScreen for the level at currentLevel and then advances
 * the index, so after a load currentLevel names the following level; level-change requests adjust
 * it before the next call. LoadContent must run before the first game screen is built, because
 * without content the game screen gets no world and does nothing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Tiny.Graphics;

namespace Tiny.Screens
{
    internal struct LevelInfo
    {
        public string ImageDataLocation;

        public string WhiteImageMapLocation;

        public string BlackImageMapLocation;
        public LevelInfo(string imageDataLocation, string whiteImageMapLocation, string blackImageMapLocation) : this()
        {
            ImageDataLocation = imageDataLocation;
            WhiteImageMapLocation = whiteImageMapLocation;
            BlackImageMapLocation = blackImageMapLocation;
        }
    }

    class ScreenManager
    {
        public IScreen CurrentScreen { get; private set; }

        /// <summary>
        /// 18 entries; the last one shows the credits and is followed by the first again, because
        /// the index wraps.
        /// </summary>
        private readonly LevelInfo[] Levels =
        {
            new LevelInfo(@"Maps\Snake", @"UI\WhiteMask", @"UI\BlackMaskSnake"),
            new LevelInfo(@"Maps\Maze",@"UI\WhiteMask", @"UI\BlackMaskMaze"),
            new LevelInfo(@"Maps\Unity",@"UI\WhiteMaskUnity", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Disjoint",@"UI\WhiteMaskDisjoint", @"UI\BlackMaskDisjoint"),
            new LevelInfo(@"Maps\Complements",@"UI\WhiteMaskComplements", @"UI\BlackMaskComplements"),
            new LevelInfo(@"Maps\Swapper",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\WhiteRescue",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Trapped",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Starfish",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\NarrowPass",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Triad",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\DoubleTriple",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Inverse",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Tree2",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\InBetween",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\Pairs",@"UI\WhiteMask", @"UI\BlackMask"),
            new LevelInfo(@"Maps\TwoRings",@"UI\WhiteMask", @"UI\BlackMask"),
            //Credits!
            new LevelInfo(@"Maps\Credits",@"UI\WhiteMaskCredits", @"UI\BlackMaskCredits"), 
        };

        private IntroScreen IntroScreen;
        private GameScreen GameScreen;
        private GraphicsManager graphicsManager;

        private ContentManager content;

        /// <summary>
        /// Index of the level the next GetNextGameScreen call loads; it can be briefly negative
        /// after a back request.
        /// </summary>
        public int currentLevel;

        public ScreenManager(GraphicsManager graphicsManager)
        {
            this.graphicsManager = graphicsManager;
            IntroScreen = new IntroScreen(graphicsManager, this);
            CurrentScreen = IntroScreen;
        }

        public void LoadContent(ContentManager content)
        {
            this.content = content;
            IntroScreen.LoadContent(content);
            if (GameScreen != null)
            {
                // Reloads the level being played, which is one before currentLevel: with
                // currentLevel 0 that is (0 + 18 - 1) % 18 = 17.
                GameScreen.LoadContent(content, Levels[(currentLevel + Levels.Length - 1) % Levels.Length]);
            }
        }

        public void Update(GameTime gameTime)
        {
            CurrentScreen = CurrentScreen.Update(gameTime);
        }

        public void Draw(GameTime gameTime)
        {
            CurrentScreen.Draw(gameTime);
        }

        public IScreen GetNextGameScreen()
        {
            GameScreen = new GameScreen(graphicsManager, content, this);
            if (content != null)
            {
                // One list length is added to a negative index. Playing level 0 leaves
                // currentLevel at 1, a back request makes it -1, and -1 + 18 = 17 loads the
                // credits.
                if (currentLevel < 0)
                {
                    currentLevel += Levels.Length;
                }
                var level = currentLevel;
                currentLevel = (currentLevel + 1)%Levels.Length;
                GameScreen.LoadContent(content, Levels[level]);
            }
            return GameScreen;
        }
    }
}
