/*
 * Fixed tuning values shared across the game; the 800x480 grid size sets the ground texture size
 * and the screen scale.
 */
using Microsoft.Xna.Framework;

namespace Tiny
{
    class Settings
    {
        public const int GridHeight = 480;

        public const int GridWidth = 800;

        public const double FrameMilliseconds = 66;

        public const double SecondsAfterDone = 1.5;

        public const int FishSize = 25;

        /// <summary>
        /// Touch radius in pixels of a fish of scale 1; its square is TouchRadiusSquared.
        /// </summary>
        public const int PixelWidthForTouchRadiusForScaleOf1 = 25;

        public const float FishSpeedInPixelsPerSecond = 200;

        /// <summary>
        /// Stored squared so touch tests can compare squared distances: 25 * 25 = 625, matching the
        /// scale-1 radius above.
        /// </summary>
        public const float TouchRadiusSquared = 625;

        public const float CollisionBuffer = 1.01f;

        public const float MinimumSurroundRatio = .7f;

        public const float WakeAngle = MathHelper.PiOver4;

        public const bool GlobalNothingHappened = true;

        public static Vector2 ClockPosition = new Vector2(741, 421);
    }
}
