using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// A single snapshot of a fish's state at a frame.
    /// </summary>
    class PositionStackItem
    {
        /// <summary>
        /// When it last sat still
        /// </summary>
        public double idleFrameId;

        /// <summary>
        /// Active frame ID that the fish is on
        /// </summary>
        public double FrameId;

        /// <summary>
        /// Scale = radius... size of the ball
        /// </summary>
        public float Scale;

        /// <summary>
        /// The positional vector
        /// </summary>
        public Vector2 Position;

        /// <summary>
        /// Velocity Vector... where it is moving
        /// </summary>
        public Vector2 Velocity;

        /// <summary>
        /// If it is still alive or not
        /// </summary>
        public bool IsAlive;

        /// <summary>
        /// inits all of this for me
        /// </summary>
        /// <param name="frameId"></param>
        /// <param name="idleFrameId"></param>
        /// <param name="scale"></param>
        /// <param name="position"></param>
        /// <param name="velocity"></param>
        /// <param name="isAlive"></param>
        public PositionStackItem(double frameId, double idleFrameId, float scale, Vector2 position, Vector2 velocity, bool isAlive)
        {
            FrameId = frameId;
            this.idleFrameId = idleFrameId;
            Scale = scale;
            Position = position;
            Velocity = velocity;
            IsAlive = isAlive;
        }
    }
}
