// Stand-in for NGUI: UIEventTrigger, whose lists run when the host hovers or selects its object (NGUIHost.Hover, NGUIHost.Select).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onSelect = new List<EventDelegate>();
}
