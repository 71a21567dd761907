/*
 * Moves two linked rows of crushers, tops and bottoms, in opposite directions through a small
 * per-frame state machine. Hidden opens them until the tops sit 0.3 units above their starting
 * height. Armed closes them back to that height and then raises armed. Crush slams the tops down
 * to local height zero, after which a camera shake plays and the crushers reopen. Every state
 * change goes through ChangeState, which can first park the crushers in Waiting, where Update does
 * nothing, for a delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Seltemex.Sound;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss2
{
    public class Boss2IceCrushersScript : GameBehavior
    {
        internal enum States
        {
            Waiting,
            Hidden,
            Armed,
            Crush
        }

        public Transform tops;
        public Transform bottoms;
        public List<Transform> activePillars;
        /// <summary>
        /// Starts as Hidden, so the crushers open from their scene pose as soon as Update runs.
        /// </summary>
        States currentState = States.Hidden;
        public float crushSpeed = 3;
        public float hideSpeed = 0.5f;
        public float armSpeed = 0.5f;
        public Action armed;

        Vector3 armedPosTop;
        Vector3 hiddenPosTop; 
         
        public bool IsCrushing { get { return currentState == States.Crush; } }
      
        void Start()
        {
            armedPosTop = tops.transform.position;
            hiddenPosTop = armedPosTop + new Vector3(0,0.3f,0);
            ShowSpikes(false);

        }
        void Update()
        {
            if (currentState == States.Waiting) return;
            if (currentState == States.Hidden)
            {
                var amt = new Vector3(0, hideSpeed*Time.deltaTime, 0);
              
                // Moves in world space until the tops pass hiddenPosTop; once they are there, the
                // spikes are hidden on every frame.
                if (tops.transform.position.y <  hiddenPosTop.y)
                {
                    tops.transform.position += amt;
                    bottoms.transform.position -= amt;
                }
                else
                {
                    ShowSpikes(false);
                }
            }
            if (currentState == States.Crush)
            {
                var amt = new Vector3(0, crushSpeed*Time.deltaTime, 0);
                // The spikes appear once the tops drop below local height 0.75, before the crush
                // lands.
                if (tops.transform.localPosition.y < 0.75f)
                {
                    ShowSpikes(true);
                }
                if (tops.transform.localPosition.y > 0.01f)
                {
                    tops.transform.position -= amt;
                    bottoms.transform.position += amt;
                }
                else
                {
                    // Reopening waits 0.5 seconds. Starting the shake after ChangeState keeps it
                    // from being stopped by the StopAllCoroutines inside that call.
                    ChangeState(States.Hidden, 0.5f);
                    StartCoroutine(_CameraShake());
                }
            }
        
            if( currentState == States.Armed)
            {
                var amt = new Vector3(0,armSpeed*Time.deltaTime,0);
                if (tops.transform.position.y > armedPosTop.y)
                {
                    tops.transform.position -= amt;
                    bottoms.transform.position += amt;
                }
                else
                {
                    // The state stays Armed, so armed is raised on every frame until another state
                    // is set.
                    Dispatch(armed);
                }
            }
        }

        IEnumerator _CameraShake()
        {
            Sounds.Play(Sounds.Fx_YetiSlam);
            AppManager.Sleep(0.05f);
            yield return new WaitForSeconds(0.05f);
            AppManager.Camera.StartShake();
            yield return new WaitForSeconds(0.5f);
            AppManager.Camera.StopShake();
        }

        
        public void Crush(float delay = 0)
        {
            ChangeState(States.Crush, delay);
        }

        void ShowSpikes(bool value)
        {
            var spikes = GetComponentsInChildren<IceCrusherScript>();
            foreach (var spike in spikes)
            {
                spike.ShowSpikes(value);
            }
        }

        public void ArmTrap(float delay = 0)
        {
            ChangeState(States.Armed, delay);
            HideOnePillar();
        }
        /// <summary>
        /// Stops any earlier pending change. With a delay of 0 the new state is set at once,
        /// because the coroutine runs up to its first yield immediately.
        /// </summary>
        internal void ChangeState(States states, float delay = 0)
        {
            StopAllCoroutines();
            StartCoroutine(_ChangeState(states, delay));
        }
        IEnumerator _ChangeState(States state, float delay)
        {
            if (delay > 0)
            {
                currentState = States.Waiting;
                yield return new WaitForSeconds(delay);
            }
            currentState = state;
        }

        void HideOnePillar()
        {
            // Integer Range excludes the maximum, so one pillar, at an index from 0 to Count - 1,
            // is switched off and all the others on.
            var active = UnityEngine.Random.Range(0, activePillars.Count);
            foreach(var pillar in activePillars)
            {
                pillar.gameObject.SetActive(pillar != activePillars[active]);
            }
        }

        internal void Hide()
        {
            StopAllCoroutines();
            AppManager.Camera.StopShake();
            // Also stops a running shake, then reopens the crushers after 1 second.
            ChangeState(States.Hidden, 1);
        }
    }
}
