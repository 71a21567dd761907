// Stand-in for the NorseCore library's LoadSave (a PlayerPrefs-style save store): only the target of an unused `using PlayerPrefs = NorseCore.LoadSave;` alias, so it is empty.
namespace NorseCore {
	public static class LoadSave {
	}
}
