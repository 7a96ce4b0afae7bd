using System;
using UnityEngine;

namespace Cymevel.Mercenary2.Behaviour
{
    /// <summary>
    /// The full-screen back of the fight map. Keeps whether the map is the screen on top and when
    /// that last changed; the main panel hides its top menu a while after the map came to the top.
    /// </summary>
    public class LJBhvMapFullBack : MonoBehaviour
    {
        private static bool mapUIState;
        private static DateTime stateTime;

        public static bool GetMapUIState()
        {
            return mapUIState;
        }

        /// <summary>
        /// Also restarts the state time, so the delay counts from the change.
        /// </summary>
        public static void SetMapUIState(bool state)
        {
            mapUIState = state;
            stateTime = LJTime.ServerTime;
        }

        public static DateTime GetStateTime()
        {
            return stateTime;
        }

        public static void SetStateTime(DateTime time)
        {
            stateTime = time;
        }
    }
}
