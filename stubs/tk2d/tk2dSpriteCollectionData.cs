// Stand-in for 2D Toolkit (tk2d): sprite collections and sprite definitions (the table of sprite names and ids).
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition {
	public string name;
}

public class tk2dSpriteCollectionData : MonoBehaviour {
	// The art is missing, so all collections share one table of names: a name not seen before gets
	// the next id (a blank placeholder). Id 0 is the unnamed blank sprite a new sprite shows.
	static readonly List<tk2dSpriteDefinition> definitions = new List<tk2dSpriteDefinition>();
	static readonly Dictionary<string, int> idsByName = new Dictionary<string, int>();

	static tk2dSpriteCollectionData() {
		Clear();
		EngineHost.Resetting += Clear;
	}

	static void Clear() {
		definitions.Clear();
		idsByName.Clear();
		definitions.Add(new tk2dSpriteDefinition { name = "" });
		idsByName[""] = 0;
	}

	internal static int IdOf(string name) {
		if (name == null) {
			name = "";
		}
		int id;
		if (!idsByName.TryGetValue(name, out id)) {
			id = definitions.Count;
			definitions.Add(new tk2dSpriteDefinition { name = name });
			idsByName[name] = id;
		}
		return id;
	}

	/// <summary>
	/// An id that no name was given shows the blank sprite 0.
	/// </summary>
	internal static tk2dSpriteDefinition Definition(int id) {
		if (id < 0 || id >= definitions.Count) {
			return definitions[0];
		}
		return definitions[id];
	}
}
