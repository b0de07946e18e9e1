/*
 * Checks the ground texture after one UpdateTexture pass over a level whose left half is white
 * water and right half black. Coloured water should come out pure white or pure black. A 10×10
 * neutral block should be drawn from a different mask, with its border blackened. A single black
 * tile surrounded by white should turn white.
 */
using Xunit;
using static Tiny.Tests.GameHost;

namespace Tiny.Tests
{
    public class GroundTests
    {
        [Fact]
        public void EachTileIsDrawnFromTheMaskOfItsColourAndALoneTileIsAbsorbed()
        {
            Run((game, graphics) =>
            {
                var world = LoadLevel(game, graphics);
                // A neutral block in the white water.
                for (int x = 50; x < 60; x++)
                {
                    for (int y = 50; y < 60; y++)
                    {
                        world.Level[x, y] = new Tile(ColorType.Neutral, x, y);
                        // Each replaced tile is queued in tilesToUpdate as well as written to
                        // Level, since the assertions expect the texture pass to redraw it.
                        world.tilesToUpdate.Enqueue(world.Level[x, y]);
                    }
                }
                // A lone black tile between two white ones.
                world.SetTileColor(Frame, 100, 100, ColorType.Black);
                var creator = graphics.texManager;
                creator.ResetNeutralBuffer();

                creator.UpdateTexture(ref world.WhiteMask, ref world.BlackMask, Frame, ref world);

                // Reads back the whole 800×480 texture; the pixel at (x, y) is at index x + y *
                // 800.
                var pixels = new uint[800 * 480];
                creator.defaultTex.GetData(pixels);
                Assert.Equal(0xffffffff, pixels[10 + 10 * 800]);
                Assert.Equal(0xff000000, pixels[700 + 10 * 800]);
                // Neutral water is drawn from the neutral mask, blackened next to coloured water.
                Assert.DoesNotContain(pixels[55 + 55 * 800], new[] { 0xffffffff, 0xff000000 });
                // (50, 50) is the block's corner, touching white water.
                Assert.Equal(0xff000000, pixels[50 + 50 * 800]);
                Assert.Equal(ColorType.White, world.Level[100, 100].Color);
                Assert.Equal(0xffffffff, pixels[100 + 100 * 800]);
            });
        }
    }
}
