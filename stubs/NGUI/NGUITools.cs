// Stand-in for NGUI: NGUITools, adding children to a widget hierarchy.
using UnityEngine;

public static class NGUITools
{
	/// <summary>
	/// A new empty child of parent, at its origin, on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent)
	{
		var go = new GameObject();
		Attach(go, parent);
		return go;
	}

	/// <summary>
	/// A clone of prefab placed under parent, at its origin, on its layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		var go = Object.Instantiate(prefab);
		go.name = prefab.name;
		Attach(go, parent);
		return go;
	}

	static void Attach(GameObject go, GameObject parent)
	{
		if (parent == null) return;
		var t = go.transform;
		t.parent = parent.transform;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}
}
