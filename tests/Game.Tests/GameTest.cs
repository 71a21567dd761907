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
		}

		public void Dispose()
		{
			EngineHost.Reset();
			if (Directory.Exists(saveFolder))
				Directory.Delete(saveFolder, true);
		}
	}
}
