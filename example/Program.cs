// The start: runs the game's own code from boot to the victory screen of the first level, with the server
// stand-in in-process and the scenes built by Scenes.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		// The server runs in this process, and its address reaches the game through the
		// GAME_SERVER environment variable, set before any scene loads.
		GameServer.Server server = GameServer.Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
		// Install has to come before LoadLevel so that loading a scene runs Scenes.Build.
		Scenes.Install();

		Application.LoadLevel(Scenes.MainMenu);
		// StepUntil gives up after 3000 frames by default, 50 seconds at 60 frames a second.
		Host.StepUntil(() => DirectorScript.Instance != null && !DirectorScript.Instance.IsLoadingScene);
		Say("Director booted in " + Application.loadedLevelName + ", coins " + Persistence.GetMoney());

		// Tier 0, level 0: the first level.
		DirectorScript.Instance.GotoLevel(0, 0);
		Host.StepUntil(() => GameScript.Instance != null && GameScript.Instance.State == GameScript.GameState.IntroFlyby);
		Say("Level " + Application.loadedLevelName + " (\"" + DirectorScript.Instance.CurrentLevel.title + "\"): flyby running");
		// Thirty frames into the flyby, one tap at (240, 160) is meant to skip the rest of it.
		EngineHost.Step(30, Host.Frame);
		Host.Tap(new Vector2(240, 160));
		Say("Touch skipped the flyby: state " + GameScript.Instance.State);
		EngineHost.Step(120, Host.Frame);

		GameScript game = GameScript.Instance;
		BallBehavior ball = game.CurrentBall;
		// Pulls 60 pixels straight down from the ball's screen point and releases.
		Host.Shoot(ball, 60);
		Say("Shot 1: velocity " + ball.rigidbody.velocity + ", shots " + game.ShotsUsed + ", points " + game.PointsAsResource);
		Host.Roll(ball.rigidbody, 0.5f);
		// The wall hit is delivered as a message with a contact normal along -x, instead of being
		// found by the engine.
		ball.SendMessage("OnCollisionEnter", new Collision(GameObject.FindWithTag("Wall").GetComponent<Collider>(), new ContactPoint(ball.transform.position, Vector3.left)));
		Say("Rolled to " + ball.transform.position + " and bounced off a wall: points " + game.PointsAsResource);
		Host.StopBall(ball);
		Say("Ball stopped: ready for shot " + ball.IsReadyForShot + ", points " + game.PointsAsResource);

		Host.Shoot(ball, 90);
		Say("Shot 2: velocity " + ball.rigidbody.velocity + ", shots " + game.ShotsUsed + ", points " + game.PointsAsResource);
		Host.Roll(ball.rigidbody, 0.3f);
		// The level holds two feathers; the first one found is collected.
		StarPickupScript feather = (StarPickupScript)UnityEngine.Object.FindObjectsOfType(typeof(StarPickupScript))[0];
		feather.SendMessage("OnTriggerEnter", ball.collider);
		Say("Picked up feather " + feather.FeatherId + ": points " + game.PointsAsResource);
		GameObject hole = GameObject.FindGameObjectWithTag("Hole");
		// The ball is placed half a unit left of and above the hole's centre, moving +x at 2 units
		// a second, before the hole gets its trigger message.
		ball.transform.position = hole.transform.position + new Vector3(-0.5f, 0.5f, 0);
		ball.rigidbody.velocity = new Vector3(2, 0, 0);
		hole.SendMessage("OnTriggerEnter", ball.collider);
		Say("Ball in the hole: state " + game.State + ", points " + game.PointsAsResource + ", coins earned " + game.MoneyEarned);

		Host.StepUntil(() => UnityEngine.Object.FindObjectsOfType(typeof(VictoryController)).Length > 0);
		VictoryController victory = (VictoryController)UnityEngine.Object.FindObjectsOfType(typeof(VictoryController))[0];
		// Two frames are stepped before the wait on the buttons root starts.
		EngineHost.Step(2, Host.Frame);
		Host.StepUntil(() => victory.buttonsRoot.gameObject.active);
		Persistence.ScoreStatus status = Persistence.GetScoreStatus(0, 0);
		Say("Victory screen shows its buttons: score " + victory.scoreText.Current + ", stars " + game.CurrentPlayer.starsEarned
			+ ", coins " + Persistence.GetMoney() + ", best score " + status.bestScore + ", medals " + status.medals);
		server.Stop();
		// Exit code 0 only when the victory buttons are showing.
		return victory.buttonsRoot.gameObject.active ? 0 : 1;
	}

	static void Say(string line)
	{
		Console.WriteLine("== " + line);
	}
}
