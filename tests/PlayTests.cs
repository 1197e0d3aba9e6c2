using UnityEngine;
using Xunit;

public class PlayTests
{
	[Fact]
	public void ExampleRunReachesTheVictoryButtons()
	{
		World.Fresh();
		Assert.Equal(0, Program.Main());
		Persistence.ScoreStatus status = Persistence.GetScoreStatus(0, 0);
		Assert.Equal(659, status.bestScore);
		Assert.Equal(6, Persistence.GetMoney());
	}
}
