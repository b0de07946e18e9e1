using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Tiny
{
    /// <summary>
    /// Path representation in the game runtime...
    /// </summary>
    class Path
    {
        /// <summary>
        /// the fish starts along its path.
        /// </summary>
        public Vector2 StartPosition;

        /// <summary>
        /// a list of waypoints... what the fish wants to accomplish.
        /// </summary>
        public List<WaypointStackItem> Waypoints;

        /// <summary>
        /// index of the current waypoint in the path.  0 is the first one.
        /// </summary>
        private int currentWaypoint;
        
        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="startPosition">The position we've drawn from.</param>
        public Path(Vector2 startPosition)
        {
            currentWaypoint = 0;
            this.StartPosition = startPosition;
            Waypoints = new List<WaypointStackItem>(20);
        }

        /// <summary>
        /// Adds a waypoint to the path (the frame id and position it needs to get to).
        /// </summary>
        /// <param name="frameId">The frame ID.</param>
        /// <param name="position">The position of the waypoint.</param>
        public void AddWaypoint(double frameId, Vector2 position)
        {
            // If the cursor is still inside the list, the current waypoint is overwritten instead
            // of a new one being added.
            if (currentWaypoint < Waypoints.Count)
            {
                WaypointStackItem waypoint = Waypoints[currentWaypoint];
                waypoint.FrameId = frameId;
                waypoint.Position = position;
            }
            else
            {
                Waypoints.Add(new WaypointStackItem(frameId, position));
            }
        }

        /// <summary>
        /// Ends the current set of waypoints at a given position.
        /// </summary>
        /// <param name="position"></param>
        public void EndWaypoints(Vector2 position)
        {
            if (currentWaypoint < Waypoints.Count)
            {
                WaypointStackItem waypoint = Waypoints[currentWaypoint];

                waypoint.Position = position;

                // Everything after the current waypoint is dropped, so the path finishes at the
                // fish's position.
                int index = currentWaypoint + 1;
                while (index < Waypoints.Count)
                {
                    Waypoints.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Returns the previous waypoint
        /// </summary>
        /// <returns></returns>
        public WaypointStackItem GetPreviousWaypoint()
        {
            // At the first waypoint, the first waypoint is returned as the previous one.
            int waypoint = Math.Max(0, currentWaypoint - 1);
            if (waypoint < Waypoints.Count)
            {
                return Waypoints[waypoint];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the current waypoint that needs to be
        /// tested against.
        /// </summary>
        /// <returns></returns>
        public WaypointStackItem GetCurrentWaypoint()
        {
            if (currentWaypoint < Waypoints.Count)
            {
                return Waypoints[currentWaypoint];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Move onto the next waypoint so the tester can then test against it.
        /// </summary>
        /// <returns></returns>
        public WaypointStackItem NextWaypoint()
        {
            ++currentWaypoint;
            return GetCurrentWaypoint();
        }

        /// <summary>
        /// Enables time rewinding
        /// </summary>
        /// <param name="frameId"></param>
        /// <returns></returns>
        public bool Rewind(double frameId)
        {
            if (Waypoints.Count != 0)
            {
                int index = Waypoints.Count - 1;
                WaypointStackItem currentWaypoint = Waypoints[index];
                // Waypoints newer than the target frame are removed from the end, and the cursor
                // is pulled back so it never points past the list.
                while (currentWaypoint.FrameId > frameId)
                {
                    Waypoints.RemoveAt(index);
                    if (Waypoints.Count == 0)
                    {
                        break;
                    }
                    else
                    {
                        --index;
                        if (this.currentWaypoint > index)
                        {
                            this.currentWaypoint = index;
                        }
                        currentWaypoint = Waypoints[index];
                    }
                }
            }
            // True means the path is empty and the caller should discard it.
            return (0 == Waypoints.Count);
        }
    }
}
