// Stand-in for Full Inspector (FullInspector): the namespace only; the code imports it and uses nothing from it.
namespace FullInspector {
	internal static class NamespaceAnchor {
	}
}
