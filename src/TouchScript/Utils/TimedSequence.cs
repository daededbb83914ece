/*
 * Records values paired with timestamps in two parallel lists and returns the newest run of values
 * stamped after a given time. Each search walks backward from the end and stops at the first
 * timestamp that is not after the cutoff. It therefore relies on entries being added in
 * nondecreasing time order: an entry stamped later but stored before an older one is not reached.
 * Results come back oldest first, and one overload also reports the stamp of the oldest returned
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TouchScript.Utils
{
    /// <summary>
    /// Keeps track of graphs in time.
    /// </summary>
    /// <typeparam name="T">Type of the sequence points.</typeparam>
    internal sealed class TimedSequence<T>
    {
        /// <summary>
        /// points[i] and timestamps[i] belong together. Every Add and Clear touches both lists, so
        /// their counts stay equal.
        /// </summary>
        private List<T> points;
        private List<float> timestamps;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimedSequence{T}"/> class.
        /// </summary>
        public TimedSequence()
        {
            points = new List<T>();
            timestamps = new List<float>();
        }

        /// <summary>
        /// Adds the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public void Add(T element)
        {
            // Stamps the element with Time.time, the scaled game time at the start of the current
            // frame. Elements added in the same frame therefore share a stamp.
            Add(element, Time.time);
        }

        /// <summary>
        /// Adds the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="time">The time stamp.</param>
        public void Add(T element, float time)
        {
            points.Add(element);
            timestamps.Add(time);
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            points.Clear();
            timestamps.Clear();
        }

        /// <summary>
        /// Finds the elements later than specified time.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <returns>Sequence of elements with time after specified time.</returns>
        public IList<T> FindElementsLaterThan(float time)
        {
            var result = new List<T>();

            var i = points.Count - 1;
            for (; i >= 0; i--)
            {
                // The comparison is strictly greater: an element stamped exactly at time is
                // excluded and ends the scan.
                if (timestamps[i] > time)
                {
                    result.Add(points[i]);
                }
                else
                {
                    break;
                }
            }
            // Elements were collected newest first; reversing restores insertion order.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Finds the elements later than specified time.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="lastTime">Time of the last found point.</param>
        /// <returns>Sequence of elements with time after specified time.</returns>
        public IList<T> FindElementsLaterThan(float time, out float lastTime)
        {
            var result = new List<T>();

            var i = points.Count - 1;
            for (; i >= 0; i--)
            {
                if (timestamps[i] > time)
                {
                    result.Add(points[i]);
                }
                else
                {
                    break;
                }
            }
            result.Reverse();
            // The scan leaves i at the first index not after time, or at -1, so i+1 is the oldest
            // returned element. Example: stamps 1, 2, 3 with time 1.5 stop at i=0, return two
            // elements, and set lastTime to 2. When nothing is newer, lastTime echoes the input
            // time.
            if (i < points.Count - 1)
            {
                lastTime = timestamps[i + 1];
            }
            else
            {
                lastTime = time;
            }
            return result;
        }

        /// <summary>
        /// Finds the elements later than. Processes elements with the predicate.
        /// </summary>
        /// <param name="time">The time.</param>
        /// <param name="predicate">Predicate function to call on each elements.</param>
        /// <returns>Sequence of elements with time after specified time which passed the predicate.</returns>
        public IList<T> FindElementsLaterThan(float time, System.Predicate<T> predicate)
        {
            var result = new List<T>();

            var i = points.Count - 1;
            for (; i >= 0; i--)
            {
                var element = points[i];
                if (timestamps[i] > time)
                {
                    // The predicate only filters. A rejected element inside the window does not
                    // end the scan, and the predicate is never called for elements at or before
                    // time.
                    if (predicate(element)) result.Add(element);
                }
                else
                {
                    break;
                }
            }
            result.Reverse();
            return result;
        }
    }
}
