/*
 * Spins a pair of razor leaves around this transform while pushing them apart and back. On each
 * enable, the leaves' zero-offset positions are rebuilt and a coroutine eases them out. It then
 * turns a full circle per rotationTime while the gap pulses, raises spinCompleted after each turn
 * and loops. LeafOffset is the only place leaf positions are written.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Seltemex.JumpJetRex.Boss3
{
	public class Boss3RazorLeafSpinScript:GameBehavior
	{
		public Transform leftLeaf;
		public Transform rightLeaf;
		public float rotationTime=4f;
		public float leafWidthFactor=0.75f;
		
		public Action spinCompleted;

		
		Vector3 leftLeafStart;
		Vector3 rightLeafStart;
		float leafOffset;
		
		
		/// <summary>
		/// Start positions are recorded on each enable, less the offset left from before, and
		/// LeafOffset is measured from them again from zero.
		/// </summary>
		void OnEnable()
		{
			if(leftLeaf)
			{
				// Adding back the leftover offset recovers the left leaf's zero-offset position;
				// the right leaf subtracts it for the same reason.
				leftLeafStart=leftLeaf.transform.localPosition+Vector3.right*leafOffset;
			}
			if(rightLeaf)
			{
				rightLeafStart=rightLeaf.transform.localPosition-Vector3.right*leafOffset;
			}
			leafOffset=0;
			StartCoroutine(_Spin());
		}

        /// <summary>
        /// Slowly spin the leafs. No other condition to exit.
        /// </summary>
        IEnumerator _Spin(bool moveOut=true)
        {
			if(moveOut)
			{
	        	var minLeafOffset=0.15f;
	        	// The leaves ease out to 0.15 at 0.25 per second, about 0.6 seconds from zero.
	        	while(LeafOffset<minLeafOffset)
				{
					LeafOffset+=Time.deltaTime*0.25f;
					yield return null;
				}	
			}
        	
        	var t=0f;
        	var endT=rotationTime;
        	
            // The gap widens in the first half of the turn and narrows by the same amount in the
            // second. With rotationTime 4 and leafWidthFactor 0.75, it moves out 0.75 and back.
            while(t<endT)
            {
                var rotAmt=(360/endT)*Time.deltaTime;
                transform.localEulerAngles+=new Vector3(0f, 0f, rotAmt);
            	t+=Time.deltaTime;
            	//Sentinel pulsation
            	if(t<endT*0.5f)
				{
					LeafOffset+=Time.deltaTime*0.5f*leafWidthFactor;	
				}
				else
				{
					LeafOffset-=Time.deltaTime*0.5f*leafWidthFactor;
				}
            	
                yield return null;
            }

			Dispatch(spinCompleted);
			// Restarting without the ease-out repeats the spin until the object is disabled.
			StartCoroutine(_Spin(false));
        }
		
		public float LeafOffset
		{
			get
			{
				return leafOffset;
			}
			set
			{
				leafOffset=value;
				// A leaf no longer parented here is dropped and never moved again.
				if(leftLeaf && leftLeaf.transform.parent!=transform)
				{
					leftLeaf=null;
				}
				if(leftLeaf)
				{
					var leftLeafPosition=leftLeaf.transform.localPosition;
					leftLeafPosition.x=leftLeafStart.x-leafOffset;
	                leftLeaf.transform.localPosition=leftLeafPosition;
				}
				if(rightLeaf && rightLeaf.transform.parent!=transform)
				{
					rightLeaf=null;
				}
				if(rightLeaf)
				{
					var rightLeafPosition=rightLeaf.transform.localPosition;
					rightLeafPosition.x=rightLeafStart.x+leafOffset;
					rightLeaf.transform.localPosition=rightLeafPosition;
				}
			}
		}
		
	}
}
