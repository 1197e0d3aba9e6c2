using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for game logic.
/// Provide basic game states like playing, pausing etc.
/// Provide basic players logic
/// Stores what player scored which ball etc. 
/// </summary>
public class GameScript: MonoBehaviour 
{
	/// <summary>
	/// Invoked each time PointsAsResource is set, so listeners can refresh the score display.
	/// </summary>
	public delegate void ScoreChangedHandler();
	public ScoreChangedHandler ScoreChanged;
	
	public enum GameState
	{
		Playing,
		Paused,
		IntroFlyby,
		Victory,
		Rewind
	}
	
	/// <summary>
	/// Per-player state. CreatePlayer initialises collectedFeathers, and CollectFeather needs that
	/// list to be non-null.
	/// </summary>
	public class PlayerInfo
	{
		
		public Vector3? lastPosition;
		public int shots;
		public string playerId;
		public BallBehavior ball;
		public int coinsEarned;
		public List<int> collectedFeathers;
		public int idleSeconds;
		public int pointsAsResource; // points for spending on spells
		public int NumberOfoutOfBounds;
		public bool newBest;
		public int starsEarned;
		public void CollectFeather(int featherId)
		{
			// A duplicate feather id is ignored, so each feather counts only once per player.
			if(!collectedFeathers.Contains(featherId))
				collectedFeathers.Add(featherId);
		}
	}
	
	/// <summary>
	/// Needs objects tagged MainCamera, Respawn and Hole, and a parent that holds LevelSetup. If
	/// any is missing, a NullReferenceException follows. A second instance only logs a warning and
	/// still initialises itself, while Instance keeps the first.
	/// </summary>
	protected virtual void Awake()
	{
		if(Instance==null)
		{
			Instance = this;
		}
		else
		{
			Debug.LogWarning("There should only be one GameScript in the scene");
		}
		
		GameObject cameraObject = GameObject.FindWithTag("MainCamera");
		gameCamera = (CameraScript)cameraObject.GetComponent("CameraScript");
		
		ballControl = (BallControl)Instantiate(ballControlPrefab);

		startingPoint = GameObject.FindGameObjectWithTag("Respawn").transform;
		
		levelSetup = transform.parent.gameObject.GetComponent<LevelSetup>();
		
		Hole = hole = GameObject.FindGameObjectWithTag("Hole").transform;
	}
	
	/// <summary>
	/// Each ball spawns at the Respawn point. currentPlayerIndex is reset to 0 on every call, so
	/// the first player created moves first.
	/// </summary>
	protected PlayerInfo CreatePlayer(string id)
	{
		PlayerInfo pi = new PlayerInfo();
		pi.playerId = id;
		pi.ball = (BallBehavior)Instantiate(ballPrefab);
		pi.ball.transform.position = startingPoint.position;
		pi.lastPosition = null;
		pi.collectedFeathers = new List<int>();

		players.Add(pi);
		currentPlayerIndex = 0;
		
		return pi;
	}
	
	
	public virtual void OnRabbitBump()
	{

	}
	
	/// <summary>
	/// Only the ball at index gets logic enabled and goes Idle. All others have their character
	/// closed. An out-of-range index disables every ball.
	/// </summary>
	protected void ActivatePlayer(int index)
	{
		Debug.Log("Activating:" + index);
		int i = 0;
		foreach(PlayerInfo player in players)
		{
			player.ball.LogicEnabled = (i == index);
			
			if(!player.ball.LogicEnabled)
				player.ball.character.Close();
			else
				player.ball.GoToState(BallBehavior.BallState.Idle);
			
			i++;
		}
	}
	
	
	public virtual void PickedUpFeather(int featherId)
	{
	}

	
	/// <summary>
	///  Changing game state show to pause the game and so on.
	/// </summary>
	public virtual GameState State
	{
		// The base class always reports Paused and ignores assignments. Subclasses supply real
		// state handling.
		get
		{
			return GameState.Paused;
		}
		set
		{
		}
	}
	
	
	
	public virtual void BallStoppedRolling(BallBehavior ball)
	{
		
	}
	
	/// <summary>
	///  Show some text message with points.
	/// </summary>
	public virtual void AddPoints(int p, string text)
	{
	}
	
	public virtual void ActivateRewind()
	{
	}
	
	public virtual void ActivatePowerShot()
	{
	}
	
	public virtual void ActivateTeleportShot()
	{
	}
	
	public virtual bool DeveloperOverlayVisible{
		get{
			return false;
		}
		set{
		}
	}

	public virtual int MoneyEarned
	{
		get
		{
			return 0;
		}
	}
	
	public virtual LevelSetup LevelSetup {
		get {
			return null;
		}
	}
	
	/// <summary>
	///  Number of strokes need to complete this level
	/// </summary>
	public virtual int ShotsRemaining
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	///  Number of strokes already used.
	/// </summary>
	public virtual int ShotsUsed
	{
		get
		{
			return 0;
		}
	}

	/// <summary>
	///  Called after shot action completed
	/// </summary>
	public virtual void OnShoot(GameObject ball)
	{
	}

	/// <summary>
	/// Called after a collision so we can put delayed logic in place
	/// </summary>
	public virtual void OnBallCollision(Collision collision)
	{
	}
	
	/// <summary>
	/// Called at the end of flyby tour. Usefull for initiating gameplay at a certain point
	/// </summary>
	public virtual void FlybyTourEnded()
	{
	}
	#region Interest points, flyby tour
	
	/// <summary>
	/// Add interest point for future camera flyby.
	/// </summary>
	public virtual void AddInterestPoint(Transform t)
	{
	}
	
	
	/// <summary>
	///  Remove interest point as it goes out of game.
	/// </summary>
	public virtual void RemoveInterestPoint(Transform t)
	{
	}
	#endregion

	/// <summary>
	///  Called off ball behavior when ball goes out of level bounds.
	/// </summary>
	public virtual void OutOfBounds(GameObject ballObject)
	{
		
	}
	
	
	/// <summary>
	///  Called off ball behavior when it lands in hole.
	/// </summary>
	public virtual void BallInHole(GameObject ball)
	{
	}

	/// <summary>
	///  Used to control logic enabling\disabling and for camera follow.
	/// </summary>
	public virtual BallBehavior CurrentBall
	{
		get;
		protected set;
	}
	
	
	/// <summary>
	///  Used to find out where is hole so camera can see it.
	/// </summary>
	public virtual Transform Hole {
		get;
		protected set;
	}
	
	/// <summary>
	///  Used to check if gameObject is a part of ground so ball can roll if it is.
	/// </summary>
	public bool IsGround(GameObject go)
	{
		// Exact, case-sensitive tag comparison.
		return go.tag == "Ground";
	}
	
	/// <summary>
	///  Used to check if gameObject is a wall so ball can bounce if it is.
	/// </summary>
	public bool IsWall(GameObject go)
	{
		return go.tag == "Wall";
	}
	
	/// <summary>
	///  Used to check if gameObject is a ball. Measured by physics layers.
	/// </summary>
	public bool IsBall(GameObject go)
	{
		// Uses the physics layer, while KillTriggerScript checks the "Ball" tag instead.
		return go.layer == DirectorScript.BALL_LAYER;
	}



	/// <summary>
	///  Used to enable/disable camera for a while
	/// </summary>
	public virtual CameraScript CameraLogic
	{
		get
		{
			return gameCamera;
		}
	}


	/// <summary>
	///  Becomes true when takeshot action started, false after it finished.
	/// </summary>
	public virtual bool ShotIsInProgress
	{
		get;
		protected set;
	}


	/// <summary>
	///  Change this if you need points for defferent resource, like thunderbolts
	/// </summary>
	public int PointsAsResource
	{
		get
		{
			return CurrentPlayer.pointsAsResource;
		}
		set
		{
			// Clamped at zero, so setting -5 stores 0. ScoreChanged fires even when the value is
			// unchanged.
			CurrentPlayer.pointsAsResource = Mathf.Max(0, value);
			if(ScoreChanged!=null)
				ScoreChanged();
		}
	}

	/// <summary>
	///  Total number of feathers on the level.
	/// </summary>
	public int TotalFeathers
	{
		get;
		protected set;
	}

	public LevelSetup Setup
	{
		get
		{
			return levelSetup;
		}
	}
	/// <summary>
	///  Used to check if current ball is eligable to pickup certain power like rainbow casher.
	/// </summary>
	public virtual PlayerInfo CurrentPlayer
	{
		get
		{
			// Throws if no player has been created yet.
			return players[currentPlayerIndex];
		}
	}
	
	public BallControl BallControl
	{
		get
		{
			return ballControl;
		}
	}
	
	
	/// <summary>
	/// Kept in range by CreatePlayer resetting it to 0 and by modulo wrapping in subclasses.
	/// </summary>
	protected int currentPlayerIndex;
	public BallBehavior ballPrefab;
	public BallControl ballControlPrefab;
	
	protected List<PlayerInfo> players = new List <PlayerInfo>();
	protected CameraScript gameCamera;
	protected BallControl ballControl;
	protected Transform startingPoint;

	protected LevelSetup levelSetup;
	protected Transform hole;
	
	public static GameScript Instance
	{
		get;
		protected set;
	}
	
	public float gameTimeScale = 1.0f;
}
