/*
 * Drops every child FallingIcicleScript one at a time in shuffled order, and Reset puts them all
 * back. The list is gathered once in Start, so icicles added later are not included.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Seltemex.JumpJetRex.Boss2
{
    public class Boss2FallingIcicles : MonoBehaviour
    {
        List<FallingIcicleScript> icicles;

        void Start()
        {
            icicles = new List<FallingIcicleScript>(
                GetComponentsInChildren<FallingIcicleScript>());
        }

        public void Reset()
        {
            var i = icicles.Count;
            while (i-- > 0)
            {
                icicles[i].Reset();
            }   
        }

        public void DropAll(float delay = 0)
        {
            // Restarting cancels a drop sequence that is still running, so two calls never
            // interleave.
            StopAllCoroutines();
            StartCoroutine(_DropAll(delay));
        }

        IEnumerator _DropAll(float delay = 0)
        {
            yield return new WaitForSeconds(delay);

            icicles.Shuffle();
            var i = icicles.Count;
            while (i-- > 0)
            {
                icicles[i].Drop();
                // Drops one icicle every 0.15 seconds, so ten icicles take 1.35 seconds from the
                // first drop to the last.
                yield return new WaitForSeconds(0.15f);
            }
        }
    }
}
