// Stand-in for DOTween (DG.Tweening.Plugins): the namespace only; the code imports it and uses nothing from it.
namespace DG.Tweening.Plugins {
	internal static class NamespaceAnchor {
	}
}
