/*
 * Static helpers that format times and coin counts and pick the farthest or nearest transform from
 * a list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Seltemex.JumpJetRex
{
    public class GameUtils
    {
        public static string FormatTime(float seconds, string format = "mm:ss.ff")
        {
            // Seconds become whole milliseconds, then a date counted from year one, so 75.5 gives
            // 01:15.50. The default format has no hours field, so 3661 gives 01:01.00.
            return new DateTime(new TimeSpan(0, 0, 0, 0, (int)(seconds * 1000)).Ticks).ToString(format);
        }

        public static string FormatCoins(int numCoins)
        {
            string result = string.Empty;
            // Pads to five digits: 7 becomes 00007, 42 becomes 00042 and 1234 becomes 01234; 10000
            // and above are left as they are.
            if (numCoins < 10000)
            {
                result = "0000";
                if (numCoins > 999)
                {
                    result = "0";
                }
                else if (numCoins > 99)
                {
                    result = "00";
                }
                else if (numCoins > 9)
                {
                    result = "000";
                }
            }
            return result + numCoins;
        }

        internal static Transform GetFurthest(Transform target, List<Transform> others)
        {
            float dist = 0;
            float maxDist = 0;
            Transform result = null;
            int i = others.Count;
            // Scans backward with a strict comparison, so ties keep the highest index. Null comes
            // back for an empty list, or when every item sits at distance zero.
            while (i-- > 0)
            {
                dist = Vector2.Distance(target.position, others[i].position);
                if (dist > maxDist)
                {
                    result = others[i];
                    maxDist = dist;
                }
            }
            return result;
        }

        internal static Transform GetClosest(Transform target, List<Transform> others)
        {
            float dist = 0;
            float maxDist = float.MaxValue;
            Transform result = null;
            int i = others.Count;
            // Also scans backward, so ties keep the highest index; null comes back only for an
            // empty list.
            while (i-- > 0)
            {
                dist = Vector2.Distance(target.position, others[i].position);
                if (dist < maxDist)
                {
                    result = others[i];
                    maxDist = dist;
                }
            }
            return result;
        }
    }
}
