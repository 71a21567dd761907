/*
 * In the editor only, labels a galaxy planet with its scene name split on hyphens, dropping the
 * first piece and any Ice, Sat or City piece.
 */
using UnityEngine;

namespace Seltemex.JumpJetRex
{
	[ExecuteInEditMode]
	public class GalaxyPlanetEditorLabel : MonoBehaviour
	{

		GalaxyPlanetScript planetScript;
		TMPro.TextMeshPro text;

		string currentSceneName;

		void Start()
		{
			text = GetComponentInChildren<TMPro.TextMeshPro>();
			text.text = string.Empty;
		}

		void Update()
		{
			if (!Application.isPlaying)
			{
				if (!planetScript)
				{
					planetScript = GetComponentInParent<GalaxyPlanetScript>();
					text = GetComponentInChildren<TMPro.TextMeshPro>();
				}
				else
				{
					currentSceneName = planetScript.SceneName;
					// For example, a name such as A-Ice-3-2 yields the label "3 2 " with a
					// trailing space.
					string[] pieces = planetScript.SceneName.Split(new char[] { '-' });
					text.text = string.Empty;

					for (int i = 0; i < pieces.Length; i++)
					{
						if (i == 0)
							continue;

						//Remove Title
						if (pieces[i] == "Ice" || pieces[i] == "Sat" || pieces[i] == "City")
							continue;

						text.text += pieces[i] + " ";
					}
				}
			}
		}
	}
}
