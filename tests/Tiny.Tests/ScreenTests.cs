/*
 * Drives the level sequence of ScreenManager through its private state: the tests read private
 * fields by reflection, set currentLevel directly and ask for the next game screen. After each
 * GetNextGameScreen call, the level being played is recovered from currentLevel, which the tests
 * expect to point one past it. Levels lists the map names in the order they are expected to be
 * played.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Tiny.Input;
using Tiny.Screens;
using Xunit;
using static Tiny.Tests.GameHost;

namespace Tiny.Tests
{
    public class ScreenTests
    {
        private static readonly string[] Levels =
        {
            "Snake", "Maze", "Unity", "Disjoint", "Complements", "Swapper", "WhiteRescue", "Trapped", "Starfish",
            "NarrowPass", "Triad", "DoubleTriple", "Inverse", "Tree2", "InBetween", "Pairs", "TwoRings", "Credits",
        };

        /// <summary>
        /// Reads a private instance field by name; if no such field exists, GetField returns null
        /// and the call throws NullReferenceException.
        /// </summary>
        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// The map of the level being played, which is the one before currentLevel.
        /// </summary>
        private static string Playing(ScreenManager screens)
        {
            var levels = (LevelInfo[])Field(screens, "Levels");
            // Adding the length before the modulo keeps index 0 from going negative: with 18
            // levels and currentLevel 0, this reads index (0 + 17) % 18 = 17, the last level.
            return levels[(screens.currentLevel + levels.Length - 1) % levels.Length].ImageDataLocation;
        }

        [Fact]
        public void GameStartsOnTheIntroScreenAndItsNextScreenPlaysTheFirstLevel()
        {
            Run((game, graphics) =>
            {
                var screens = (ScreenManager)Field(game, "screenManager");
                Assert.IsType<IntroScreen>(screens.CurrentScreen);

                Assert.IsType<GameScreen>(screens.GetNextGameScreen());
                Assert.Equal(@"Maps\Snake", Playing(screens));
            });
        }

        [Fact]
        public void LevelsArePlayedInOrderAndWrapToTheFirst()
        {
            Run((game, graphics) =>
            {
                var screens = new ScreenManager(graphics);
                screens.LoadContent(game.Content);

                // Select is lazy, so GetNextGameScreen runs only while Assert.Equal enumerates
                // played, once per item and in order. The 19 calls cover all 18 levels and one
                // wrap back to Snake.
                var played = Enumerable.Range(0, Levels.Length + 1).Select(i =>
                {
                    screens.GetNextGameScreen();
                    return Playing(screens);
                });

                Assert.Equal(Levels.Append("Snake").Select(name => @"Maps\" + name), played);
            });
        }

        [Fact]
        public void BackRestartAndSkipLandOnTheRightLevelFromTheFirstAndTheLast()
        {
            Run((game, graphics) =>
            {
                // From 0 the screen plays Snake, and from 17 it plays Credits. Change -2 lands on
                // the level before, -1 on the same one and 0 on the next, wrapping at both ends.
                var cases = new[]
                {
                    (from: 0, change: -2, to: "Credits"), (from: 0, change: -1, to: "Snake"), (from: 0, change: 0, to: "Maze"),
                    (from: 17, change: -2, to: "TwoRings"), (from: 17, change: -1, to: "Credits"), (from: 17, change: 0, to: "Snake"),
                };
                foreach (var (from, change, to) in cases)
                {
                    // A fresh manager per case keeps earlier cases from moving currentLevel.
                    var screens = new ScreenManager(graphics);
                    screens.LoadContent(game.Content);
                    screens.currentLevel = from;
                    var screen = (GameScreen)screens.GetNextGameScreen();
                    ((InputManager)Field(screen, "inputManager")).ChangeLevelTo = change;

                    Assert.IsType<GameScreen>(screen.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(Settings.FrameMilliseconds))));
                    Assert.Equal(@"Maps\" + to, Playing(screens));
                }
            });
        }
    }
}
