/*
 * Exercises play inside a level with xUnit facts: a full scripted run through Program.Main, the
 * intro flyby and slingshot aiming, the points rules, out-of-bounds handling, pause and camera
 * controls, shrink, victory rewards with the shop offer, sharing and leaderboards, and hotseat
 * turns. Most facts start from World.Play, which returns the running SinglePlayerLogic.
 * PointsAsResource is set directly so each rule can be checked against known numbers. Touches,
 * shots and rolls are driven through Host, and frames through EngineHost.Step.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Looks up the object tagged Wall, which supplies the collider for a faked wall hit.
	/// </summary>
	static GameObject Wall { get { return GameObject.FindWithTag("Wall"); } }

	[Fact]
	public void ExampleRunReachesTheVictoryButtons()
	{
		World.Fresh();
		// The scripted run must return 0 and leave level 0 of tier 0 with best score 659, one
		// medal and feather 1. The 6 coins match 659 / 100 under integer division.
		Assert.Equal(0, Program.Main());
		Persistence.ScoreStatus status = Persistence.GetScoreStatus(0, 0);
		Assert.Equal(659, status.bestScore);
		Assert.Equal(1, status.medals);
		Assert.Equal(6, Persistence.GetMoney());
		Assert.Equal(new List<int> { 1 }, Persistence.GetUnlockedFeathers());
	}

	[Fact]
	public void FlybyShowsTheTitleCardAndADragFromTheBallAimsAndShoots()
	{
		World.Boot().GotoLevel(0, 0);
		// Steps until a game exists and is in its intro flyby. The letterbox then shows the level
		// title in quotes, and a tap skips straight to Playing.
		Assert.True(Host.StepUntil(() => GameScript.Instance != null && GameScript.Instance.State == GameScript.GameState.IntroFlyby));
		LetterboxScript letterbox = World.Find<LetterboxScript>();
		Assert.Equal("\" First Flight \"", letterbox.levelTitle.text);
		Assert.True(letterbox.upper.active);
		Host.Tap(new Vector2(240, 160));
		Assert.Equal(GameScript.GameState.Playing, GameScript.Instance.State);
		EngineHost.Step(120, Host.Frame);

		SinglePlayerLogic game = (SinglePlayerLogic)GameScript.Instance;
		BallBehavior ball = game.CurrentBall;
		BallControlNewSlingShot control = (BallControlNewSlingShot)game.BallControl;
		// The drag starts on the ball's own screen point; that is what makes IsDragging true.
		Vector2 at = Scenes.ScreenPoint(ball.transform.position);
		Host.Touch(TouchPhase.Began, at);
		Assert.True(control.IsDragging);
		// Pulling down 60 pixels shows the power stripe and creates the aim-dot helper.
		Host.Touch(TouchPhase.Moved, new Vector2(at.x, at.y - 30));
		Host.Touch(TouchPhase.Moved, new Vector2(at.x, at.y - 60));
		Assert.True(control.powerStripe.active);
		Assert.True(World.Find<BallControlAntDot>() != null);
		Assert.Equal(0, game.ShotsUsed);
		// Releasing counts one shot and sends the ball along positive x with almost no z, already
		// rolling. The aim-dot helper is removed.
		Host.Touch(TouchPhase.Ended, new Vector2(at.x, at.y - 60));
		Assert.Equal(1, game.ShotsUsed);
		Assert.True(ball.rigidbody.velocity.x > 1);
		Assert.True(Mathf.Abs(ball.rigidbody.velocity.z) < 0.1f);
		Assert.Equal(BallBehavior.BallState.Rolling, ball.State);
		Assert.Null(World.Find<BallControlAntDot>());
	}

	[Fact]
	public void PointsFollowShotsDistanceWallsAndIdleTimeAboveTheThousandFloor()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;
		// A shot from 2150 leaves 2000, a cost of 150.
		game.PointsAsResource = 2150;
		Host.Shoot(ball, 60);
		Assert.Equal(2000, game.PointsAsResource);
		game.PointsAsResource = 1950;
		Host.Roll(ball.rigidbody, 0.5f);
		// Rolling for 0.5 adds between 8 and 30 points, and a wall hit then adds exactly 25 on top
		// of that.
		int rolled = game.PointsAsResource - 1950;
		Assert.InRange(rolled, 8, 30);
		ball.SendMessage("OnCollisionEnter", new Collision(Wall.GetComponent<Collider>(), new ContactPoint(ball.transform.position, Vector3.left)));
		Assert.Equal(1950 + rolled + 25, game.PointsAsResource);

		// With the ball stopped, idling costs points: 1270 drops to 1210 after 130 frames, and 600
		// more frames end at the 1000 floor instead of going below it.
		Host.StopBall(ball);
		game.PointsAsResource = 1270;
		EngineHost.Step(130, Host.Frame);
		Assert.Equal(1210, game.PointsAsResource);
		EngineHost.Step(600, Host.Frame);
		Assert.Equal(1000, game.PointsAsResource);
	}

	[Fact]
	public void OutOfBoundsCostsAHundredAndPutsTheBallBackAfterASecond()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;
		Vector3 start = ball.transform.position;
		Host.Shoot(ball, 60);
		Host.Roll(ball.rigidbody, 0.3f);
		game.PointsAsResource = 1300;
		// The kill trigger costs 100 points (1300 to 1200) and hides the ball. About 70 frames
		// later the ball is back at its start position and ready to shoot.
		World.Find<KillTriggerScript>().SendMessage("OnTriggerEnter", ball.collider);
		Assert.Equal(1200, game.PointsAsResource);
		Assert.False(ball.gameObject.active);
		EngineHost.Step(70, Host.Frame);
		Assert.True(ball.gameObject.active);
		Assert.Equal(start, ball.transform.position);
		Assert.True(ball.IsReadyForShot);
	}

	[Fact]
	public void PauseResumeQuitCameraResetOverviewAndShrink()
	{
		SinglePlayerLogic game = World.Play();
		World.Tap("PauseButton");
		Assert.Equal(GameScript.GameState.Paused, game.State);
		// Pausing sets timeScale to 0, and resuming restores it to 1.
		Assert.Equal(0, Time.timeScale);
		World.Tap("Resume");
		Assert.Equal(GameScript.GameState.Playing, game.State);
		Assert.Equal(1, Time.timeScale);

		CameraScript camera = game.CameraLogic;
		camera.rotate = 90;
		// A tap at (20, 300), with 2 as the second argument, brings the camera rotation from 90
		// back to 0.
		Host.Tap(new Vector2(20, 300), 2);
		Assert.Equal(0, camera.rotate, 3);
		game.SwitchCamera();
		Assert.Equal(CameraScript.ViewMode.Overview, camera.Mode);
		// The overview mode narrows the field of view to 20, and a second switch returns to the
		// normal view.
		Assert.Equal(20, camera.fov);
		game.SwitchCamera();
		Assert.Equal(CameraScript.ViewMode.Normal, camera.Mode);

		// After 90 frames shrink is in effect: the ball is under 0.7 scale. Once a shot has been
		// taken and the ball has stopped, 60 frames restore scale 1 and end shrink mode.
		game.BuyShrink();
		EngineHost.Step(90, Host.Frame);
		Assert.True(camera.shrinkMode);
		Assert.True(game.CurrentBall.transform.localScale.x < 0.7f);
		Host.Shoot(game.CurrentBall, 60);
		Assert.Equal(1, game.ShotsUsed);
		Host.StopBall(game.CurrentBall);
		EngineHost.Step(60, Host.Frame);
		Assert.False(camera.shrinkMode);
		Assert.Equal(1, game.CurrentBall.transform.localScale.x, 2);

		World.Tap("PauseButton");
		World.Goto(() => World.Tap("Quit"), "LevelSelect");
	}

	[Fact]
	public void FinishingAgainWithoutANewBestPaysThePoorRateAndTheShopOfferComesEverySixthTime()
	{
		SinglePlayerLogic game = World.Play();
		// A stored best of 5000 with 3 medals means this finish can't be a new best. A
		// shop-attract counter of 0 makes the offer due this time.
		Persistence.ImproveLevelStats(0, 0, 5000, 3);
		Persistence.SetMoney(200);
		Persistence.SetTimesLeftBeforeShopAttract(0);
		game.PointsAsResource = 1300;
		GameObject hole = GameObject.FindGameObjectWithTag("Hole");
		game.CurrentBall.rigidbody.velocity = new Vector3(2, 0, 0);
		hole.SendMessage("OnTriggerEnter", game.CurrentBall.collider);
		// The poor rate gives 5 coins, written as 1500 / 300, so money goes from 200 to 205 and
		// the best score stays 5000.
		Assert.Equal(1500 / 300, game.MoneyEarned);
		Assert.Equal(3, game.CurrentPlayer.starsEarned);
		Assert.False(game.CurrentPlayer.newBest);
		Assert.Equal(205, Persistence.GetMoney());
		Assert.Equal(5000, Persistence.GetScoreStatus(0, 0).bestScore);

		Assert.True(Host.StepUntil(() => World.Find<VictoryController>() != null));
		VictoryController victory = World.Find<VictoryController>();
		EngineHost.Step(2, Host.Frame);
		Assert.True(Host.StepUntil(() => victory.buttonsRoot.gameObject.active));
		Assert.True(victory.stars[2].active);
		Assert.True(victory.shopDialog.active);
		Assert.Equal("Polka Dots", victory.shopItem.title.text);
		// Showing the offer sets the counter back to 5, so it comes again on the sixth finish
		// after this one.
		Assert.Equal(5, Persistence.GetTimesLeftBeforeShopAttract());

		World.Goto(() => World.Tap("Next"), "A-BigDrop");
	}

	[Fact]
	public void VictorySharesAfterSigningInAndScoresGoToTheLeaderboards()
	{
		SinglePlayerLogic game = World.Play();
		// Opening the leaderboards signs the player in, so the finish that follows is posted.
		DirectorScript.Instance.ShowGameCenterLeaderboards();
		Assert.True(OpenFeintFacade.isUserLoggedIn());
		Host.Shoot(game.CurrentBall, 60);
		GameObject.FindGameObjectWithTag("Hole").SendMessage("OnTriggerEnter", game.CurrentBall.collider);
		// The finish posts a score of 200 under the leaderboard id for 99.
		Assert.Equal(AppConfig.GET_LEADERBOARD_ID(99), OpenFeintFacade.lastLeaderboardId);
		Assert.Equal(200, OpenFeintFacade.lastScore);

		Assert.True(Host.StepUntil(() => World.Find<VictoryController>() != null));
		VictoryController victory = World.Find<VictoryController>();
		EngineHost.Step(2, Host.Frame);
		Assert.True(Host.StepUntil(() => victory.buttonsRoot.gameObject.active));
		// After logout, the Facebook tap signs in again before posting. The Twitter tap likewise
		// leaves the player logged in.
		FacebookAndroid.logout();
		string posted = World.Printed(() => World.Tap("Facebook"));
		Assert.True(FacebookAndroid.isSessionValid());
		Assert.Contains("I just got 0 feathers and a score of 200 on level First Flight", posted);
		posted = World.Printed(() => World.Tap("Twitter"));
		Assert.True(TwitterAndroid.isLoggedIn());
		Assert.Contains("Twitter status: I just got 0 feathers and 200 points on level First Flight", posted);
		FacebookAndroid.logout();
		// The OpenFeint button opens the leaderboard for id 0.
		Assert.Contains("OpenFeint leaderboard " + AppConfig.GET_LEADERBOARD_ID(0), World.Printed(() => World.Tap("OpenFeint")));
		World.Tap("Retry");
		Assert.True(DirectorScript.Instance.DidRetry);
	}

	[Fact]
	public void HotseatPlayersTakeTurnsWhenTheBallStops()
	{
		DirectorScript director = World.Boot();
		// Replaces scene building so any scene holding single-player logic has it deactivated. A
		// HotseatLogic is added on a sibling node and given the same ball and ball-control
		// prefabs.
		EngineHost.SceneBuilder = name =>
		{
			Scenes.Build(name);
			SinglePlayerLogic single = World.Find<SinglePlayerLogic>();
			if (single != null)
			{
				single.gameObject.active = false;
				HotseatLogic hotseat = Scenes.Node("Hotseat", single.transform.parent.gameObject).AddComponent<HotseatLogic>();
				hotseat.ballPrefab = single.ballPrefab;
				hotseat.ballControlPrefab = single.ballControlPrefab;
			}
		};
		director.GotoLevel(0, 0);
		Assert.True(Host.StepUntil(() => GameScript.Instance is HotseatLogic && !director.IsLoadingScene));
		EngineHost.Step(60, Host.Frame);
		GameScript game = GameScript.Instance;
		BallBehavior first = game.CurrentBall;

		game.CameraLogic.rotate = 90;
		Host.Tap(new Vector2(20, 300), 2);
		Assert.Equal(0, game.CameraLogic.rotate, 3);

		// While the shot is in progress the current ball is unchanged. Once the ball stops the
		// turn passes to another ball, and the previous ball is moved to layer 15 while the new
		// one is on BALL_LAYER.
		Host.Shoot(first, 60);
		Assert.True(game.ShotIsInProgress);
		Assert.Same(first, game.CurrentBall);
		Host.Roll(first.rigidbody, 0.5f);
		Host.StopBall(first);
		Assert.False(game.ShotIsInProgress);
		Assert.NotSame(first, game.CurrentBall);
		Assert.Equal(15, first.gameObject.layer);
		Assert.Equal(DirectorScript.BALL_LAYER, game.CurrentBall.gameObject.layer);
	}
}
