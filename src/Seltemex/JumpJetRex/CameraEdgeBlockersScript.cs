/*
 * Controls four blocker edges around the parent camera, sized and placed just outside its view and
 * switched on per scroll mode. In scrolling modes the trailing edge is tagged to kill players.
 * While active and the camera has bounds, each non-killing edge is shown only while its collider
 * centre lies inside the camera's bounds lines. Each edge needs a BoxCollider2D.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	public class CameraEdgeBlockersScript : GameBehavior {

		public Transform leftEdge, rightEdge, topEdge, bottomEdge;

		bool edgesActivated = false;
		CameraScript gameCam;

		void Start () {
			gameCam = GetComponentInParent<CameraScript>();
			this.ErrorIfNull(gameCam);

			// Edges start off until SetScrollMode turns them on.
			AcivateEdges(false);
		}


		void Update()
		{
			// Example: the left edge stays active while its centre x exceeds leftBoundsX and
			// switches off once past it; kill-tagged edges are never toggled here.
			if (edgesActivated && gameCam.bounds)
			{
				//Deactive edge if camera is within bounds
				var collider = leftEdge.GetComponent<Collider2D>() as BoxCollider2D;
				if (!collider.CompareTag(GameTags.KillPlayer))
				{
					leftEdge.gameObject.SetActive(
						collider.transform.position.x + collider.offset.x > gameCam.leftBoundsX);
				}

				collider = rightEdge.GetComponent<Collider2D>() as BoxCollider2D;
				if (!collider.CompareTag(GameTags.KillPlayer))
				{
					rightEdge.gameObject.SetActive(
						collider.transform.position.x + collider.offset.x < gameCam.rightBoundsX);
				}

				collider = topEdge.GetComponent<Collider2D>() as BoxCollider2D;
				if (!collider.CompareTag(GameTags.KillPlayer))
				{
					topEdge.gameObject.SetActive(
						collider.transform.position.y + collider.offset.y < gameCam.topBoundsY);
				}

				collider = bottomEdge.GetComponent<Collider2D>() as BoxCollider2D;
				if (!collider.CompareTag(GameTags.KillPlayer))
				{
					bottomEdge.gameObject.SetActive(
						collider.transform.position.y + collider.offset.y > gameCam.bottomBoundsY);
				}
			}
		}
		
		
		void AcivateEdges(bool value)
		{
			edgesActivated = value;
			leftEdge.gameObject.SetActive(value);
			rightEdge.gameObject.SetActive(value);
			topEdge.gameObject.SetActive(value);
			bottomEdge.gameObject.SetActive(value);
		
			if (value)
			{
				UpdateSize();
			}
		}
		
		public void SetScrollMode(CameraMode mode)
		{
			// Tags are reset first so that only the trailing edge of the current scroll mode
			// kills, and no edge kills in the normal modes.
			rightEdge.gameObject.tag = bottomEdge.gameObject.tag =
				topEdge.gameObject.tag = leftEdge.gameObject.tag = "Untagged";

			// Normal mode uses edges only in co-op; every other mode, NormalWithEdges included,
			// enables all four, and scroll modes also tag the edge opposite the scroll direction.
			if(mode == CameraMode.Normal) {
				AcivateEdges(GameManager.IsCoop);
			}else {

				AcivateEdges(true);
				
				if(mode == CameraMode.ScrollRight)
				{
					leftEdge.gameObject.tag = GameTags.KillPlayer;
				}else if(mode == CameraMode.ScrollLeft)
				{
					rightEdge.gameObject.tag = GameTags.KillPlayer;
				}else if(mode == CameraMode.ScrollUp)
				{
					bottomEdge.gameObject.tag = GameTags.KillPlayer;
				}else if(mode == CameraMode.ScrollDown)
				{
					topEdge.gameObject.tag = GameTags.KillPlayer;
				}
			}
		}
		
		
		/// <summary>
		/// Side edges get 1.5 times the camera height, top and bottom 1.5 times its width, each
		/// placed 0.1 outside the view. Example: width 16 puts left and right at x = ±8.1 with top
		/// and bottom 24 wide.
		/// </summary>
		public void UpdateSize()
		{
			Vector2 newSize = (leftEdge.GetComponent<Collider2D>() as BoxCollider2D).size;
			newSize.y = gameCam.height*1.5f;
			(leftEdge.GetComponent<Collider2D>() as BoxCollider2D).size = newSize;
			(rightEdge.GetComponent<Collider2D>() as BoxCollider2D).size = newSize;
			
			newSize = (topEdge.GetComponent<Collider2D>() as BoxCollider2D).size;
			newSize.x = gameCam.width*1.5f;
			(topEdge.GetComponent<Collider2D>() as BoxCollider2D).size = newSize;
			(bottomEdge.GetComponent<Collider2D>() as BoxCollider2D).size = newSize;
			
			var t = .1f; //Tiny extra padding on sides
			
			leftEdge.transform.localPosition = new Vector2(-gameCam.width*.5f - t, 0);
			rightEdge.transform.localPosition = new Vector2(gameCam.width*.5f + t, 0);
			topEdge.transform.localPosition = new Vector2(0, gameCam.height*.5f + t);
			bottomEdge.transform.localPosition = new Vector2(0, -gameCam.height*.5f - t);
		}
	}
}
