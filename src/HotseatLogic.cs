/*
 * Runs a turn-based game for several players on one device, one ball each. Awake creates the
 * players and readies the first ball. OnShoot flags a shot so that Update keeps the camera on the
 * moving ball, and BallStoppedRolling passes the turn round-robin and readies the next ball.
 * Touches reach the camera only when the ball control declines them.
 */
using UnityEngine;

/// <summary>
/// Hotseat game logic for several players
/// </summary>
public class HotseatLogic: GameScript
{
	public Transform UiRoot;
	public int numberOfPlayers = 2;
	
	protected override void Awake ()
	{
		base.Awake ();
		// Must follow base.Awake, since CreatePlayer places each new ball at the starting point
		// found there.
		SetupPlayers();
		currentPlayerIndex = 0;
		SetupForShot();
		ActivatePlayer(currentPlayerIndex);
	}

	private void SetupPlayers()
	{
		for(int i = 0; i < numberOfPlayers; i++)
		{
			CreatePlayer("Player" + i);
		}
	}
	
	
	void SetupForShot()
	{
		PlayerInfo player = players[currentPlayerIndex];
		ShowInfo(player.playerId + "'s turn");
		ballControl.ReadyForShot(player.ball);	
		
		gameCamera.OrbitPoint = player.ball.transform.position;
	}
	
	void Start ()
	{
		
	}

	void Update ()
	{
		PlayerInfo player = players[currentPlayerIndex];
		if(ShotIsInProgress)
		{
			gameCamera.OrbitPoint = player.ball.transform.position;
		}
	}

	public override void OnShoot (GameObject ball)
	{
		ShotIsInProgress = true;
	}
	
	public override void BallStoppedRolling (BallBehavior ball)
	{
		Debug.Log("BallStoppedRolling()");
		ShotIsInProgress = false;
		ChangePlayer();
		SetupForShot();
		ActivatePlayer(currentPlayerIndex);
	}

	void ChangePlayer()
	{
		// Wraps to the first player: with two players, index 1 becomes (1 + 1) % 2 = 0.
		currentPlayerIndex = (currentPlayerIndex + 1) % players.Count; 
	}

	void OnFingerBeginGlobally(TouchInfo evt)
	{
		PlayerInfo player = players[currentPlayerIndex];
		// The ball control is offered a touch begin only while the active ball is ready to be
		// shot.
		if(player.ball.IsReadyForShot)
		{
			if(ballControl.HandleTouchBegin (evt))
				return;
		}
		if(gameCamera.HandleTouchBegin(evt))
			return;
	}
	
	
	void OnFingerMoveGlobally(TouchInfo evt)
	{
		if(ballControl.HandleTouchMove (evt))
			return;
		if(gameCamera.HandleTouchMove(evt))
			return;
	}
	
	
	void OnFingerEndGlobally(TouchInfo evt)
	{
		if(ballControl.HandleTouchEnd (evt))
			return;
		if(gameCamera.HandleTouchEnd(evt))
			return;
	}


	void ShowInfo(string text)
	{
	}

	

	public override CameraScript CameraLogic
	{
		get
		{
			return gameCamera;
		}
	}
	
	public override BallBehavior CurrentBall
	{
		get
		{
			return players[currentPlayerIndex].ball;
		}
		protected set{}
	}
}
