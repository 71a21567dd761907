// Stand-in for Unity UI (UnityEngine.UI): the namespace only; the code imports it and uses nothing from it.
namespace UnityEngine.UI {
	internal static class NamespaceAnchor {
	}
}
