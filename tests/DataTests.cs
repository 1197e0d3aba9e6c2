using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void LevelDataGivesTitlesIndicesAndLookups()
	{
		Assert.Equal(6, DataScript.Tiers.Count);
		DataScript.Tiers.ForEach(t => Assert.Equal(9, t.levels.Count));
		DataScript.LevelInfo level = DataScript.GetLevelInfo("B-TractorRamp");
		Assert.Equal("Tractor Ramp", level.title);
		Assert.Equal(1, level.tierIndex);
		Assert.Equal(3, level.levelIndex);
		Assert.Same(level, DataScript.GetLevelInfo(1, 3));
		// The global index is tier times 9 plus level: tier 1, level 3 gives 1 × 9 + 3 = 12, and
		// 54 is one past the last level, so its tier is -1.
		Assert.Equal(12, DataScript.GetGlobalLevelIndex(1, 3));
		Assert.Equal(1, DataScript.GetTierIndexFromLevelIndex(12));
		Assert.Equal(-1, DataScript.GetTierIndexFromLevelIndex(54));
		Assert.Null(DataScript.GetLevelInfo("MainMenuWithEgg"));
		Assert.Equal(54, DataScript.AllLevelAssetNames.Count);

		HashSet<int> ids = new HashSet<int>();
		int feathers = 0;
		foreach (DataScript.TierInfo tier in DataScript.Tiers)
		{
			int inTier = 0;
			// HashSet.Add returns false on a repeat, so this fails if any feather id appears in
			// two levels or twice in one level.
			tier.levels.ForEach(l => { inTier += l.featherIds.Count; l.featherIds.ForEach(id => Assert.True(ids.Add(id))); });
			Assert.Equal(tier.featherCount, inTier);
			feathers += inTier;
		}
		// The last suit-part threshold must equal the total feather count, so collecting every
		// feather reaches the final part.
		Assert.Equal(new[] { 25, 100, 250, feathers }, Persistence.SUIT_PART_THRESHOLDS);
		Assert.True(feathers > 250);
	}

	[Fact]
	public void FeathersUnlockOnceAndCrossingAThresholdMarksASuitPart()
	{
		World.Fresh();
		Persistence.UpdateUnlockedFeathers(new List<int> { 1, 2, 3 });
		// Ids 2 and 3 arrive twice but count once, giving 4; adding 5 to 25 makes 25, which
		// crosses the first threshold of 25 and marks one suit part pending.
		Persistence.UpdateUnlockedFeathers(new List<int> { 2, 3, 4 });
		Assert.Equal(4, Persistence.GetTotalUnlockedFeathers());
		Assert.False(Persistence.IsNewFeatherSuitPartPending());
		Assert.True(Persistence.AnyUniqueFeathersLeftInLevel(0, 0));
		List<int> more = new List<int>();
		for (int i = 5; i <= 25; i++)
		{
			more.Add(i);
		}
		Persistence.UpdateUnlockedFeathers(more);
		// The true-then-false pair holds only if level 0 of tier 0 has an id above 4 and all its
		// ids lie within 1 to 25.
		Assert.False(Persistence.AnyUniqueFeathersLeftInLevel(0, 0));
		Assert.True(Persistence.IsNewFeatherSuitPartPending());
		Assert.Equal(1, Persistence.GetNumFeatherSuitParts());

		Achievements.SetAchievement(Achievements.THREE_BORDERS, new Achievements.AchievementStatus(50));
		Achievements.MarkAchievementAsSentToGameCenter(Achievements.THREE_BORDERS);
		Achievements.AchievementStatus status = Achievements.GetAchievement(Achievements.THREE_BORDERS);
		Assert.Equal(50, status.percentDone);
		Assert.True(status.sentToGameCenter);

		Persistence.EraseAll();
		Assert.Equal(0, Persistence.GetTotalUnlockedFeathers());
		Assert.False(Persistence.HasIntroBeenSeen());
	}

	[Fact]
	public void AReplayIsRecordedTurnedIntoBytesAndBackAndPlayedBack()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;
		ReplayManager replay = new GameObject("Replay").AddComponent<ReplayManager>();
		replay.Gather();
		replay.Record();
		Host.Shoot(ball, 60);
		Host.Roll(ball.rigidbody, 1f);
		replay.Stop();
		Vector3 end = ball.transform.position;
		byte[] bytes = replay.GetRecordingData();
		Assert.True(replay.samples > 5);
		// Each sample takes 2 + 4 + 28 = 34 bytes, and the first two bytes hold the Int16 28, the
		// size of the sample's last part.
		Assert.Equal(replay.samples * (2 + 4 + 28), bytes.Length);
		Assert.Equal(28, System.BitConverter.ToInt16(bytes, 0));

		replay.ApplyRecordingData(bytes);
		Assert.Equal(bytes, replay.GetRecordingData());
		replay.Playback();
		// Playback takes the ball out of its own logic, moves it back at least 1 unit in x within
		// one frame, and hands control back within 200 frames close to where the recording ended.
		Assert.False(ball.LogicEnabled);
		EngineHost.Step(1, Host.Frame);
		Assert.True(ball.transform.position.x < end.x - 1);
		Assert.True(Host.StepUntil(() => ball.LogicEnabled, 200));
		Assert.True((ball.transform.position - end).magnitude < 0.5f);
	}
}
