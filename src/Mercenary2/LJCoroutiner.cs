/*
 * Lets static code start Unity coroutines through one MonoBehaviour registered by SetCoroutiner.
 * Until one is set, or after it is destroyed, start and stop requests are silently dropped.
 */
using System.Collections;
using UnityEngine;

namespace Cymevel.Mercenary2
{
    public static class LJCoroutiner
    {
        static MonoBehaviour coroutiner;

        public static void SetCoroutiner(MonoBehaviour c)
        {
            coroutiner = c;
        }

        public static void StartCoroutine(IEnumerator routine)
        {
            if (coroutiner == null)
            {
                return;
            }

            coroutiner.StartCoroutine(routine);
        }

        public static void StopAllCoroutines()
        {
            if (coroutiner == null)
            {
                return;
            }

            coroutiner.StopAllCoroutines();
        }
    }
}
