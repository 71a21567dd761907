using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts from a reset world and a temporary save folder.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string saveFolder;

		protected GameTest()
		{
			EngineHost.Reset();
			saveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(saveFolder);
			EngineHost.PersistentDataPath = saveFolder;
			// The game's own run state outlives a scene load, as it outlives one in a running game:
			// a new start has the values the program starts with.
			Seltemex.JumpJetRex.Highscores.numPlayers = 1;
			Seltemex.JumpJetRex.GameManager.activeGhostRuns.Clear();
			Seltemex.JumpJetRex.GameManager.selectedGhosts.Clear();
			Seltemex.JumpJetRex.GameManager.autoLoadGhost = true;
			Seltemex.JumpJetRex.MainMenuManager.waitingForStartPress = true;
			// The camera is the scene's: none is left from an earlier test.
			Seltemex.JumpJetRex.AppManager.Camera = null;
		}

		public void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(saveFolder))
				Directory.Delete(saveFolder, true);
		}
	}
}
