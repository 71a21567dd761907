/*
 * Checks lookup by scene file name: a known scene resolves to its timed level, and an unknown name
 * adds one entry that later lookups return.
 */
using Seltemex.JumpJetRex;
using Xunit;

namespace Game.Tests
{
	public class LevelTableTests : GameTest
	{
		[Fact]
		public void S22_LevelLookUpByScene()
		{
			// The app loads the level table from its resources at start-up.
			Scenes.BuildApp();
			var levels = AppManager.GameLevels;

			LevelData boss = levels.GetLevelByScene(LevelNames.Boss1 + ".unity");
			Assert.Equal(LevelNames.Boss1, boss.SceneName);
			Assert.True(boss.isTimedLevel);
			Assert.True(boss.targetTime > 0);

			int count = levels.levelList.Count;
			LevelData unknown = levels.GetLevelByScene("Nope.unity");
			Assert.Equal("Nope.unity", unknown.scene);
			// One entry is added here, and the repeated lookup below must add none.
			Assert.Equal(count + 1, levels.levelList.Count);
			Assert.Same(unknown, levels.GetLevelByScene("Nope.unity"));
		}
	}
}
