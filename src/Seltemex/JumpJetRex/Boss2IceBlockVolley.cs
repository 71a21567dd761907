using System.Collections.Generic;
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	/// <summary>
	/// The ice blocks Boss 2's roar shakes loose. The child ice blocks are templates; each Blast
	/// drops a fresh copy of every one from where it sits, for players to knock back at the boss.
	/// </summary>
	public class Boss2IceBlockVolley : GameBehavior
	{
		List<IceBlockScript> templates;
		List<IceBlockScript> blocks = new List<IceBlockScript>();

		void Awake()
		{
			templates = new List<IceBlockScript>(GetComponentsInChildren<IceBlockScript>(true));
			foreach (var template in templates) {
				template.gameObject.SetActive(false);
			}
		}

		public void Blast()
		{
			// Blocks left over from the last volley shatter, unless a player already sent them
			// sliding.
			foreach (var block in blocks) {
				if (block && !block.isReflected) {
					block.Explode();
				}
			}
			blocks.Clear();

			foreach (var template in templates) {
				blocks.Add(Clone(template, true, transform));
			}
		}
	}
}
