/*
 * Plays the shared two-colour level through World and checks its rules for tiles and fish:
 * loading, steering, being stopped by neutral water or water of the fish's own colour, painting
 * the wake, merging same-coloured fish and rewinding. Each test loads a fresh world, picks fish by
 * their known starting points and gives them a target. It then advances frames with Play, whose
 * return value is passed as the starting frame of a later call.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;
using static Tiny.Tests.GameHost;

namespace Tiny.Tests
{
    /// <summary>
    /// The level map of every level: white water left of x = 400 with black fish at (150,160) and
    /// (250,320), black water right of it with white fish at (550,160) and (650,320).
    /// </summary>
    public class WorldTests
    {
        private static FishEntity FishAt(World world, float x, float y)
        {
            return world.GetFishAt(new Vector2(x, y), 100);
        }

        /// <summary>
        /// Begins a new path with a single waypoint at frame 0 and returns the fish, so lookup and
        /// steering fit in one expression.
        /// </summary>
        private static FishEntity Steer(FishEntity fish, float x, float y)
        {
            fish.StartPath();
            fish.AddWaypoint(0, new Vector2(x, y));
            return fish;
        }

        [Fact]
        public void ImportLevelMakesTheTilesAndFishThatItsPixelsSay()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);

                Assert.Equal(ColorType.White, world.Level[0, 0].Color);
                Assert.Equal(ColorType.White, world.Level[399, 479].Color);
                Assert.Equal(ColorType.Black, world.Level[400, 0].Color);
                Assert.Equal(ColorType.Black, world.Level[799, 479].Color);
                // A fish pixel is water of the other colour.
                Assert.Equal(ColorType.White, world.Level[150, 160].Color);
                Assert.Equal(ColorType.Black, world.Level[550, 160].Color);

                Assert.Equal(4, world.Fishies.Count);
                Assert.Equal(ColorType.Black, FishAt(world, 150, 160).color);
                Assert.Equal(ColorType.Black, FishAt(world, 250, 320).color);
                Assert.Equal(ColorType.White, FishAt(world, 550, 160).color);
                Assert.Equal(ColorType.White, FishAt(world, 650, 320).color);
                Assert.All(world.Fishies, fish => Assert.Equal(1f, fish.Position().Scale));
                Assert.False(world.IsDone());
            });
        }

        [Fact]
        public void SteeredFishSwimsPaintsItsWakeAndStopsAtNeutralAndItsOwnColour()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);
                // A neutral wall across the white water below the first fish.
                for (int x = 0; x < 400; x++)
                {
                    for (int y = 250; y < 270; y++)
                    {
                        world.Level[x, y] = new Tile(ColorType.Neutral, x, y);
                    }
                }
                // The first fish heads for (210, 420), across the wall at y 250 to 269. The second
                // heads for (700, 420), past x = 400 where black water, its own colour, begins.
                var down = Steer(FishAt(world, 150, 160), 210, 420);
                var right = Steer(FishAt(world, 250, 320), 700, 420);

                Play(world, 0, 60);

                // Each is expected to stop short of the barrier it met: above y 250 for the first
                // and left of x 400 for the second, after moving at least 30 and 70 pixels.
                Assert.InRange(down.Position().Position.Y, 190, 250);
                Assert.InRange(right.Position().Position.X, 320, 400);
                // The water it left behind is painted in its own colour.
                Assert.Equal(ColorType.Black, world.Level[150, 160].Color);
                Assert.Equal(ColorType.Black, world.Level[250, 320].Color);
                // A wall tile stays neutral, so the wake does not paint through it.
                Assert.Equal(ColorType.Neutral, world.Level[150, 252].Color);
            });
        }

        [Fact]
        public void FishSteeredAlongAStraightLineSwimAllTheWayToItsEnd()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);
                // Every target lies in water of the colour opposite its fish, on a straight line
                // that stays in that water, so no barrier stands between a fish and its target.
                var targets = new[] { new Vector2(360, 160), new Vector2(40, 320), new Vector2(550, 440), new Vector2(650, 40) };
                var fishes = new[] { FishAt(world, 150, 160), FishAt(world, 250, 320), FishAt(world, 550, 160), FishAt(world, 650, 320) };
                for (int i = 0; i < fishes.Length; i++)
                {
                    Steer(fishes[i], targets[i].X, targets[i].Y);
                }

                Play(world, 0, 45);

                for (int i = 0; i < fishes.Length; i++)
                {
                    Assert.InRange(Vector2.Distance(targets[i], fishes[i].Position().Position), 0, 10);
                }
            });
        }

        [Fact]
        public void EveryFishWithAPathMovesInTheSameFrame()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);
                var first = Steer(FishAt(world, 150, 160), 100, 40);
                var second = Steer(FishAt(world, 250, 320), 330, 440);
                var firstAt = first.Position().Position;
                var secondAt = second.Position().Position;

                // One frame is enough for both fish to leave their starting points.
                Play(world, 0, 1);

                Assert.NotEqual(firstAt, first.Position().Position);
                Assert.NotEqual(secondAt, second.Position().Position);
            });
        }

        [Fact]
        public void FishOfOneColourSteeredTogetherMergeAndFinishTheLevel()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);
                // Each fish is steered onto the starting point of the other fish of its colour:
                // black from (150,160) to (250,320), white from (550,160) to (650,320).
                Steer(FishAt(world, 150, 160), 250, 320);
                Steer(FishAt(world, 550, 160), 650, 320);

                Play(world, 0, 60);

                foreach (var color in new[] { ColorType.Black, ColorType.White })
                {
                    var fishes = world.Fishies.Where(fish => fish.color == color).Select(fish => fish.Position()).ToList();
                    Assert.Single(fishes, position => position.IsAlive);
                    // 1.4142 is √2 to four places, compared to three decimals. The one living fish
                    // of each colour is expected to have that scale, and the other fish of that
                    // colour to be no longer alive.
                    Assert.Equal(1.4142f, fishes.Single(position => position.IsAlive).Scale, 3);
                }
                Assert.True(world.IsDone());
            });
        }

        [Fact]
        public void RewindPutsFishPathsAndTilesBackAsTheyWereAtThatFrame()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);
                var fish = FishAt(world, 150, 160);
                fish.StartPath();
                fish.AddWaypoint(Frame, new Vector2(200, 300));
                // then is the frame reached after 6 frames; position and every tile colour are
                // recorded there.
                var then = Play(world, 0, 6);
                var position = fish.Position().Position;
                // Cast<Tile> flattens the two-dimensional Level in row-major order, so the two
                // colour arrays compare tile by tile.
                var colors = world.Level.Cast<Tile>().Select(tile => tile.Color).ToArray();

                var now = Play(world, then, 40);
                // A second waypoint added at frame now gives the path two waypoints, which the
                // rewind must drop.
                fish.AddWaypoint(now, new Vector2(300, 400));
                Play(world, now, 20);
                Assert.Equal(2, fish.GetActivePath().Waypoints.Count);
                Assert.NotEqual(position, fish.Position().Position);

                // Updating the world with an earlier frame rewinds it: the fish returns to where
                // it was, the later waypoint is gone, and every tile, including the wake painted
                // since, has its old colour back.
                world.Update(then);

                Assert.Equal(position, fish.Position().Position);
                Assert.Single(fish.GetActivePath().Waypoints);
                Assert.Equal(colors, world.Level.Cast<Tile>().Select(tile => tile.Color).ToArray());
            });
        }
    }
}
