using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*	
 *  This class handles all instantiation of prefabs used for this scene, and handles calls for
 *  showing the level complete screen or game over screen, as well as pausing the game and 
 *  other such states within the game.
 *
 */

public class SinglePlayerLogic : GameScript
{
	/// <summary>
	/// Points for winning game
	/// </summary>
	public static readonly int POINTS_FOR_HOLE = 200;
	public static readonly int POINTS_FOR_FEATHER = 200;
	public static readonly int POINTS_PER_QUARTERMETER = 1;
	public static readonly int POINTS_FOR_TUBE  = 50;
	public static readonly int POINTS_FOR_BUMPER = 50;
	public static readonly int POINTS_FOR_WALL = 25;
	public static readonly int POINTS_FOR_SPRINGPLATE = 75;
	public static readonly int COIN_CONVERSION_RATE = 100;
	public static readonly int COIN_CONVERSION_RATE_POOR = 300;
	public static readonly int PENALTY_FOR_OUTOFBOUNDS = 100;
	public static readonly int PENALTY_FOR_SHOT = 200;
	public static readonly int PENALTY_FOR_IDLE_TIME = 30;
	public static readonly int PENALTY_FOR_REWIND = 20;
	private const int TOTALSHOTS = 10;
	/// <summary>
	/// duration that the player is stranded after going out of bounds before 
	/// the player is returned to the start position
	/// </summary>
	private float outOfBoundsDelay = 1.0f;
	/// <summary>
	/// time remaining until the ball is returned after going out of bounds
	/// </summary>
	private float outOfBoundsTimer;
	/// <summary>
	/// List of interest points that the player should be looking at 
	/// -- e.g.:  camera should pan to a new location, 
	/// 		   look in that direction and pause the game until the player advances the view
	/// </summary>
	public List<Transform> interestPoints = new List<Transform>();
	
	
    //  Static prefabs attributed in Editor
    public GameObject DirectorPreFab;
    public LetterboxScript letterBoxPrefab;
    public GameObject pauseMenuPrefab;
	public GameObject specialShotsMenuPrefab;
    public GameObject victorySequencePrefab;
	public GameObject developerOverlayPrefab;


    // dynamically allocated stuff
	public GameHUDController gameHUDPrefab;  // this is the prefab
	
	public List<TierSoundBank> tierSoundBankPrefabs;
	
	/// <summary>
	/// How many times the ball has been in a wall on this shot
	/// We use this for HUD display.
	/// </summary>
	public int numWallsHitThisShot;
	
	private float distanceThisShot;  // how many inches did we travel this shot
	
	/// <summary>
	/// How many rabbits have been hit on this shot;
	/// </summary>
	private int numRabbitsHitThisShot;
	
	/// <summary>
	/// How long has the ball been idle - we lose points for this, after awhile
	/// </summary>
	private float idlePointsTimer;
	
	public AudioClip featherPickup;
	
	// VFX
	public ParticleEmitter outOfBoundsEffectPrefab;	
	
	// local instances of the classes created at run-time
	private PlayerInfo player;
	private float timeToShowVictory;
	private TierSoundBank tierSounds;
	private LetterboxScript letterBox;	
	private FlybyTour flybyTour;
	private GameHUDController gameHUD;
	private GameObject developerOverlay;
	private GameObject victorySequence, pauseMenuRoot, specialShotsMenu;
	
	
	// local variables
	float prevDistanceTraveled;  // tracks changes in that value over course of shot.  used to adjust point total.
	float distanceScoring;  // used for scoring distance traveled.  When it reaches a threshold, add points.
	GameState gameState;
	
    
    public override GameState State
    {   get          {  return gameState; }
        set {
			gameState = value;
            if (value == GameState.Paused) {
				pauseMenuRoot.SetActiveRecursively( true );          
                Time.timeScale = 0;          
            }
            else {
				pauseMenuRoot.SetActiveRecursively( false );
                Time.timeScale = gameTimeScale;
            }  
		}
    }
    
    public override bool DeveloperOverlayVisible {
        get { return developerOverlay.active; }
        set { developerOverlay.SetActiveRecursively( value ); }
    }
	
	// initialization, called from Unity when we come into scope
	protected override void Awake() {
		base.Awake();
		
		// Instantiated before the first State assignment, because the State setter toggles this
		// menu on every change.
		pauseMenuRoot = (GameObject)Object.Instantiate( pauseMenuPrefab );
		
		victorySequence = ( GameObject )Object.Instantiate( victorySequencePrefab );
		// The victory screen stays hidden until ShowVictory turns it on, one second after the ball
		// drops.
		victorySequence.gameObject.SetActiveRecursively( false );
		
		developerOverlay = (GameObject)Object.Instantiate( developerOverlayPrefab );
		developerOverlay.SetActiveRecursively( false );
		
		gameHUD = (GameHUDController)Object.Instantiate(gameHUDPrefab);
		letterBox =  (LetterboxScript)Object.Instantiate( letterBoxPrefab );
		flybyTour = new FlybyTour();			
		
		LevelSetup levelSetup = transform.parent.gameObject.GetComponent<LevelSetup>();
		if( levelSetup.tutorialDialog != null ) {
			levelSetup.tutorialDialog.gameObject.SetActiveRecursively( false);
		}
			
		// Sets the camera's starting yaw to the start point's heading, so the first view faces the
		// way the level starts.
		gameCamera.InitialRotation = startingPoint.rotation.eulerAngles.y;	
		
		var levelInfo = DataScript.GetLevelInfo( Application.loadedLevelName );
		var tierIndex = 0;
		// Scenes with no level info fall back to tier 0. tierSoundBankPrefabs needs an entry for
		// every tier index a level can report.
		if( levelInfo != null) tierIndex = levelInfo.tierIndex;
			
		// make clone of tier sounds
		tierSounds = ( TierSoundBank )Object.Instantiate( tierSoundBankPrefabs[tierIndex ] );
		
        // count how many feathers there are
        TotalFeathers = FindObjectsOfType( typeof( StarPickupScript ) ).Length;
	}
	
	// called when we're getting going. Actually, it's called in Unity after the awake's are all done.
    IEnumerator Start() {
		// The ball must exist before the loading screen clears, because Update reads CurrentBall
		// every frame.
		SpawnBall();
		EnsureDirectorExists();

		pauseMenuRoot.SetActiveRecursively(false);

		gameHUD.SetVisible( true );
		Time.timeScale = gameTimeScale;
        // wait until screen fader is transparent.
        while(  DirectorScript.Instance.loadScreenRoot.gameObject.active ) {
            yield return null;
        }
		
        // start level music if it wasn't already going.
		if(!DirectorScript.Instance.DidRetry ) {
	        tierSounds.LevelStarted();		
		}
		
		if( flybyTour != null ) {
			StartFlyby();
		}
		else {
			// start playing the level directly
			CameraLogic.Locked = false;
			State = GameState.Playing;
		}
		yield return null;
    }
	
	
	void SetupFeathers() {
		// find the collectible feathers in the level
		Object[] starPickups = FindObjectsOfType( typeof( StarPickupScript ) );
		List<int> unlocked = Persistence.GetUnlockedFeathers();
		foreach( StarPickupScript pickup in starPickups) {
			
			// -1 is what FeatherId returns when the object name doesn't parse. Such a feather is
			// left untouched.
			if( pickup.FeatherId == -1 ) {
				Debug.LogWarning( "Feathers with unasigned feather ID detected in current scene. Run Build Level Info to fix!");
				continue;
			}
			if( unlocked.Contains( pickup.FeatherId ) ) {
				// already unlocked and obtained; turn it grey.
				pickup.SetFeatherSelected();
			}
		}
	}
	
	public void StartFlyby() {
		LevelSetup levelSetup = transform.parent.gameObject.GetComponent<LevelSetup>();
		
		// configure the text on the title card
		DataScript.LevelInfo levelInfo = ActiveLevelInfo;
		// Title-card text is drawn from ActiveLevelInfo, which substitutes placeholder info rather
		// than returning null.
		letterBox.levelTitle.text = "\" " + levelInfo.title + " \"";
		
		Persistence.ScoreStatus status = Persistence.GetScoreStatus( levelInfo.tierIndex, levelInfo.levelIndex );
		letterBox.numShotsText.text= status.bestScore.ToString();
		letterBox.BarsVisible = true;
		letterBox.numShotsText.gameObject.SetActiveRecursively( status.bestScore > 0 );
		letterBox.numShotsTitle.gameObject.SetActiveRecursively( status.bestScore > 0 );
		
		int points = levelSetup.PointsForGold;
		// The gold target is shown only once the level has a best score and that score is still
		// below gold.
		letterBox.goldText.gameObject.SetActiveRecursively( status.bestScore > 0 && status.bestScore < points ) ;
		letterBox.goldText.text = "(gold:" + points.ToString() + ")";
		
		
		// make feathers respect player's grab.
		SetupFeathers();
		
		CameraLogic.Locked = true;
		// Writes the field rather than State, so the pause menu and time scale are left as they
		// are.
		gameState = GameState.IntroFlyby;
		flybyTour.StartTour();
	}
	
	// SendMessage'd from the fly by camera when the tour has concluded.
	public override void FlybyTourEnded() {
		
		LevelSetup levelSetup = transform.parent.gameObject.GetComponent<LevelSetup>();
		
		// The tutorial appears only on a fresh attempt, never after a retry. Time is frozen while
		// it is open.
		if( levelSetup.tutorialDialog != null && !DirectorScript.Instance.DidRetry) {
			Time.timeScale = 0;
			levelSetup.tutorialDialog.Show( this.gameObject, false );
			gameHUD.Hide();		
		}
		
		// This runs even while the tutorial is open. OnDialogClose runs it again, so it must be
		// safe to repeat.
		EnterPlayingState();
	}
	
	// called from the tutorial dialog when the user clicks the ok button
	public void OnDialogClose() {
		Time.timeScale = gameTimeScale;
		gameHUD.Show();
		EnterPlayingState();
	}
	
	// hides the title bars, ends the tour and hands control to the player
	public void EnterPlayingState() {
		letterBox.BarsVisible = false;
		// Writes the field rather than State, so a frozen time scale from the tutorial stays
		// frozen.
		gameState = GameState.Playing;
		CameraLogic.Locked = false;
		CameraLogic.OrbitPoint = CurrentBall.transform.position;
		flybyTour.CancelTour();
		ShotIsInProgress = false;
	}
	
	void Update() {        
        // exit early if a scene is loading. Scene change is imminent.
        if( DirectorScript.Instance.IsLoadingScene ) {
            return;
        }
		
        // if at end of level, show win screen after time expires.
        if( State == GameState.Victory && timeToShowVictory > 0 ) {
			timeToShowVictory -= Time.deltaTime;
			if( timeToShowVictory <= 0 ) {
				ShowVictory();
			}
			return;
		}
		
		// check OOB timer
		if( outOfBoundsTimer > 0) {
			outOfBoundsTimer -= Time.deltaTime;
			if( outOfBoundsTimer <= 0 ) {
				EndOutOfBounds();
			}
		}
		
		// check to see if players sitting on their ass.  If so, reduce their score
		if( CurrentBall.IsReadyForShot ) {
			// While the ball waits for a shot, 30 points are taken each second. RemovePoints keeps
			// the score from dropping below its current thousand.
			if( idlePointsTimer > 1.0f ) {  // 1 sec after last hit.
				RemovePoints( PENALTY_FOR_IDLE_TIME, string.Empty, false );
				idlePointsTimer = 0;
			}
			else {
				idlePointsTimer += Time.deltaTime;
			}
		}
		
		// scoring: check to see if play traveled far enough to earn any points		
		if( ShotIsInProgress ) {
			// calculate distance traveled since last check
			float distChange = CurrentBall.DistanceTraveled - prevDistanceTraveled;
			distanceThisShot += distChange;
			
			distanceScoring += distChange;
			// Awards at most one point per frame. Any distance past 0.25 is discarded when the
			// counter resets.
			if( distanceScoring > 0.25f) {
				AddPoints( POINTS_PER_QUARTERMETER, string.Empty );
				distanceScoring = 0;
			}
			// remember the most recent tally
			prevDistanceTraveled = CurrentBall.DistanceTraveled;
		}
		// update the tour, if applicable
		flybyTour.Update();
		
		// update CURRENT camera with current ball position.
		CameraLogic.OrbitPoint = CurrentBall.transform.position;
        
    }
	
	// Pause the game
	void Pause() {
		State = GameState.Paused;	
	}
	
	/// <summary>
	/// Ensures the director exists.  It keeps all persistent values across level transitions.
	/// </summary>
	void EnsureDirectorExists() {
		// instantiate dynamic objects not already in the scene
		GameObject d = GameObject.FindGameObjectWithTag("Director");
		if( d == null ) {
			d = (GameObject) Object.Instantiate( DirectorPreFab, new Vector3(0,0,0), Quaternion.identity);
		}		
	}
	
	
	void OnFingerBeginGlobally(TouchInfo evt) {
        if( DirectorScript.Instance.IsLoadingScene ) {
            return;
        }
		// A touch during the intro skips the rest of the flyby.
		if( State == GameState.IntroFlyby ) {
			FlybyTourEnded();
			return;
		}
		
		if( pauseMenuRoot.active ) {
			return;
		}
		if( State == GameState.Victory ) {
			return;
		}

		// The first handler that claims the touch consumes it. Order: HUD buttons, then ball
		// aiming, then the camera.
		if( gameHUD.HandleTouchBegin( evt ) ) {
			return;
		}
		
		// Ball control gets priority
		if( ballControl.HandleTouchBegin( evt ) ) {
			return;
		}		
		
		
		if( CameraLogic.HandleTouchBegin( evt ) ) {
			return;
		}
	}
	
	void OnFingerMoveGlobally( TouchInfo evt ) {
		if( pauseMenuRoot.active ) {
			return;
		}
		if( State == GameState.Victory ) {
			return;
		}
		
		// Aim drags are taken only between shots. While the ball is moving, drags go to the
		// camera.
		if( !ShotIsInProgress && ballControl.HandleTouchMove( evt ) ) {
			return;
		}		
		
		if( CameraLogic.HandleTouchMove( evt ) ) {
			return;
		}
	}

	void OnFingerEndGlobally( TouchInfo evt ) {
		
		// Has no pause or victory guard, so a touch that began before either state still gets its
		// end event.
		if( ballControl.HandleTouchEnd( evt ) ) {
			return;
		}	
		
		
		if( CameraLogic.HandleTouchEnd( evt ) ) {
			return;
		}	


	}

	/// <summary>
	/// Puts the ball back in place.
	/// This is called when the player hits the back button on the game hud. It's only functional when ball reset is allowed by level.
	/// </summary>
	void PlaceBallAtLastSpot() {
		// Motion is zeroed before the move so the ball doesn't keep its out-of-bounds momentum.
		// Needs lastPosition to hold a value, which OnShoot records.
		CurrentBall.rigidbody.velocity = new Vector3( 0, 0, 0);
		CurrentBall.rigidbody.angularVelocity = new Vector3(0,0,0);
		CurrentBall.transform.localRotation = Quaternion.identity;
		CurrentBall.transform.position = player.lastPosition.Value;
		// Undoes the hiding done in OutOfBounds.
		CurrentBall.gameObject.SetActiveRecursively( true );
		CurrentBall.rigidbody.WakeUp();
		SetupForShot( CurrentBall );
	}
	
	
	protected DataScript.LevelInfo ActiveLevelInfo {
		get {
			DataScript.LevelInfo i = DataScript.GetLevelInfo( DirectorScript.Instance.CurrentLevelName );
			if( i == null ) {
				// Placeholder info so callers never get null for an unregistered scene.
				i = new DataScript.LevelInfo("noname", "noname", 99, new List<int>());
			}	
			return i;
		}
	}		
	
	
	
	
	
    /// <summary>
    /// Return shots remaining
    /// </summary>
    public override int ShotsRemaining {
        // Example: with 3 shots taken, 10 - 3 = 7 remain. Returns 0 until both levelSetup and
        // player exist.
        get { return (levelSetup!=null && player!=null) ? TOTALSHOTS - player.shots : 0 ; }
    }
    
    public override int ShotsUsed {
        get { return (player!=null) ? player.shots : 0; }
    }
    
    public override int MoneyEarned {
        get { return (player!=null) ? player.coinsEarned : 0; }       
    }
    
    public override Transform Hole {
		get { return hole; }	
    }   
	
	public override void AddPoints( int p, string text ) {
		PointsAsResource += p;
		gameHUD.ShowPointsText(p, text, false);
	}
	
	/// <summary>
	/// Removes the points, but never drops below the current multiple of 1000.
	/// i.e.:  we don't want the player to have negative points if our score system was written by an idiot.
	/// </summary>
	/// <param name='p'>
	/// P is the number of points removed
	/// </param>
	/// <param name='text'>
	/// Text override.  If blank, it'll default to the generic.
	/// </param>
	/// <param name='important'>
	/// Important.  True if this is bigger news, like the player is about to go out of bounds.
	/// </param>
	public void RemovePoints( int p, string text, bool important ) {
		// Floors at the current multiple of 1000. Example: 2150 - 200 gives max(1950, 2000) =
		// 2000. At 1950 the same penalty gives 1750.
		int min = (PointsAsResource / 1000) * 1000;			
		PointsAsResource = Mathf.Max(  PointsAsResource - p, min  );
		gameHUD.ShowPointsText(-p, text, important);
	}
	
	/// <summary>
	/// Called when rabbit is bumped.  Award fewer points for each rabbit already bumped this shot
	/// </summary>
	public override void OnRabbitBump () {
		// Each extra rabbit in a shot is worth 5 less: 50, 45, … 5. From the eleventh rabbit on,
		// no points are given.
		int pts = POINTS_FOR_BUMPER - (numRabbitsHitThisShot * 5);
		if( pts > 0 ) {
			AddPoints( pts, "Rabbit" );
		}
		numRabbitsHitThisShot++;
	}
	

	/// <summary>
	/// Victory!
	/// </summary>
	public override void BallInHole(GameObject ball) {
		// already won and rolling into the hole; player is canceling undo and taking the shot
		// so don't bother showing the victory screen
		if( gameState == GameState.Rewind ) return;
		
		// Going through the State setter also hides the pause menu and restores the game time
		// scale.
		State = GameState.Victory;
		AddPoints( POINTS_FOR_HOLE, "Level Complete" );
		
		
		// we have enough points to award money
		int pointstotal = PointsAsResource + CalcFeatherBonus( player.collectedFeathers.Count, TotalFeathers );
		
		// wait for a moment, then do the victory
		timeToShowVictory = 1f;
		// analytics
		string  levelname = Application.loadedLevelName;
		
		// Stars range from 1 to 3: one for finishing, plus one each for reaching the silver and
		// gold thresholds.
		player.starsEarned = 1;
		if( pointstotal >= levelSetup.PointsForSilver) player.starsEarned++;
		if( pointstotal >= levelSetup.PointsForGold) player.starsEarned++;
			
		var status = Persistence.GetScoreStatus( ActiveLevelInfo.tierIndex, ActiveLevelInfo.levelIndex  );
		player.newBest = pointstotal > status.bestScore;
		if( player.newBest ) {
			// Integer division. Example: 2450 points pays 24 coins on a new best and 2450 / 300 =
			// 8 coins otherwise.
			player.coinsEarned = pointstotal / COIN_CONVERSION_RATE;
		}
		else {
			player.coinsEarned = pointstotal / COIN_CONVERSION_RATE_POOR;	
		}
				
		// hand over the coins earned
		Persistence.SetMoney(  Persistence.GetMoney() + player.coinsEarned );
		//	give the user her score and stars for posterity
		Persistence.ImproveLevelStats( ActiveLevelInfo.tierIndex, ActiveLevelInfo.levelIndex, pointstotal, player.starsEarned );
		// add any new feathers to the list
		Persistence.UpdateUnlockedFeathers( player.collectedFeathers );
		
		string flurryevent = "Ball In hole";
		Dictionary<string,string> fparams = new Dictionary<string, string>();
		fparams.Add("scene",levelname);
		fparams.Add("points",pointstotal.ToString());
		fparams.Add("stars",player.starsEarned.ToString());		
		FlurryWrapper.logEvent(flurryevent, fparams, false);
		
		
		
		Debug.Log( string.Format("Ball in hole ({0}). Points:{1}  medal:{2}", levelname, pointstotal, player.starsEarned ) );
		
		// REPORT TO OPP CENTER IF APPLICABLE
		DirectorScript.Instance.ReportScore( ActiveLevelInfo.tierIndex );
        DirectorScript.Instance.SavePersistenceToServer();
		
	}
	
	/// <summary>
	/// Calculates the feather bonus.
	/// </summary>
	/// <param name='feathers'>
	/// Feathers.
	/// </param>
	public static int CalcFeatherBonus( int feathers, int total ) {
		
		// With no feathers collected there is no bonus, however many the level holds.
		if( feathers <= 0 ) {
			return 0;
		}
		// Example: 4 of 5 collected leaves 1 missing, for 250 points. Four or more missing gives
		// 0.
		int missing = total - feathers;
		// the player gets bonus points based off how many uncollected feathers are there
		switch( missing ) {
		case 0:
			return 500;
		case 1:
			return 250;
		case 2:
			return 100;
		case 3:
			return 50;
		default:
			return 0;
		}
	}
	
	
    /// show victory screen
    public void ShowVictory() {
		tierSounds.LevelCompleted();        
		gameHUD.gameObject.SetActiveRecursively( false );
		ShotIsInProgress = false;
		victorySequence.gameObject.SetActiveRecursively( true );		
		// Writes the field directly so time scale and pause menu are left alone.
		gameState = GameState.Victory;
    }   
	
	/// <summary>
	/// Called by star pickup script with the feather ID, when player gets a feather.
	/// </summary>
	public override void PickedUpFeather(int featherId) {
		// play pickup sound and award points
		audio.PlayOneShot( featherPickup );
		player.CollectFeather( featherId );
		AddPoints( POINTS_FOR_FEATHER, "Feather");
	}
	
	public override void AddInterestPoint (Transform t)
	{
		// A transform already in the list is ignored, so it can't be stacked twice.
		if( !interestPoints.Contains( t )) {
			interestPoints.Add( t );
		
			// make a camera translate there
			CameraLogic.InterestPoint = t;
			// The game freezes while any interest point is pending.
			Time.timeScale = 0;
		}
	}
	
	public override void RemoveInterestPoint (Transform t)
	{
	
		interestPoints.Remove( t );
		bool hasPoints = interestPoints.Count > 0;
		if( hasPoints ) {
			// The camera returns to the most recently added point still pending.
			CameraLogic.InterestPoint = interestPoints[ interestPoints.Count -1 ];
		}
		else {
			CameraLogic.InterestPoint = null;
		}

		// Time resumes only after the last interest point is removed.
		Time.timeScale =  hasPoints ? 0 : gameTimeScale;
		
	}
	
	// Creates the player with its ball and sets the ball up for the first shot.
	public void  SpawnBall() {		
		player = CreatePlayer( "SinglePlayer" );
		ShotIsInProgress = false;
		SetupForShot( player.ball );
	}
	

	// called when ball hits one of the boundary triggers to either side of the level
	public override void OutOfBounds(GameObject ballObject) {
        Instantiate( outOfBoundsEffectPrefab, ballObject.transform.position, Quaternion.identity );
		player.NumberOfoutOfBounds++;
		RemovePoints( PENALTY_FOR_OUTOFBOUNDS, "Ack! watch out!", true );
		// The ball comes back after outOfBoundsDelay seconds, through EndOutOfBounds.
		outOfBoundsTimer = outOfBoundsDelay;
		ballObject.SetActiveRecursively( false);		// hide ball on spec until we reset it
		// Stops distance scoring while the ball is hidden.
		ShotIsInProgress = false;
		Debug.Log( "Out of Bounds");
	}	
	public void EndOutOfBounds() {
		// put the ball back where it was last placed.
		PlaceBallAtLastSpot();
		
	}		
	
	// called when a shot is made.  Not related to ball stopping, per se - that's BallStoppedRolling
	public override void OnShoot(GameObject ball) {					
		Debug.Log( "Used shot" );
		// This position is where PlaceBallAtLastSpot returns the ball after going out of bounds.
		player.lastPosition = ball.transform.position;
		player.shots ++;
		// Every shot costs 200 points, subject to the thousand floor in RemovePoints.
		RemovePoints( PENALTY_FOR_SHOT, string.Empty, false );
		ShotIsInProgress = true;	        
		numRabbitsHitThisShot = 0;
		
		// don't display aim while ball is moving.
		ballControl.gameObject.SetActiveRecursively(false);
	}	
	

	// called when ball stops moving.  can set off to do any post-shot housecleaning, like setting camera.
	public override void BallStoppedRolling(BallBehavior ball) {	
		
		// Ignored during Rewind, so the ball is not set up for another shot.
		if( gameState == GameState.Rewind ) {
			// This is being called from the victory sequence, most likely, so ignore it
			return;
		}
        
		if( CameraLogic.shrinkMode ) {
			ball.DeactivateShrink();
		}	
	
		SetupForShot( ball );
		
	}
	
	/// <summary>
	/// This handles logic for setting up the camera, ball control, hole, interest points, etc
	/// </summary>
	public void SetupForShot( BallBehavior ball ) {
		
		// reset travel distance
		distanceThisShot = 0;
		numWallsHitThisShot = 0;
		
		FakeHole h = hole.GetComponent<FakeHole>();
		// The hole's pull strength follows the ball's magnet level and is reapplied before every
		// shot.
		h.attractor.SetTractorBeamLevel( ball.HoleMagnetLevel );
		
		ballControl.gameObject.SetActiveRecursively(true);
		ball.GoToState(BallBehavior.BallState.Idle);
		ballControl.ReadyForShot( ball );
		 	
		// CurrentBall is assigned only after the ball control is readied.
		CurrentBall = ball;
		ShotIsInProgress = false;
		
		// make the camera look at the ball.			
		CameraLogic.OrbitPoint = ball.transform.position;
	}
	

	
	public override void OnBallCollision(Collision collision) {	
		AddPoints( POINTS_FOR_WALL, "bounce");
	}
	
	// GUI methods --------------------------------------------------------------------
	
	
	// switch from normal to overview camera
	public void SwitchCamera() {
		if( gameCamera.Mode == CameraScript.ViewMode.Normal ) {
			gameCamera.Mode = CameraScript.ViewMode.Overview;
			gameCamera.rotate = 0;
			
			// make midpoint between hole and ball.
			Vector3 diff = CurrentBall.transform.position - hole.position;
			// ball - (ball - hole) * 0.5 is the midpoint between ball and hole.
			gameCamera.OrbitPoint = CurrentBall.transform.position - (diff*0.5f );
		}
		else {
			gameCamera.Mode = CameraScript.ViewMode.Normal;
			Vector3 dir = hole.position - CurrentBall.transform.position;
			// Height is removed so the camera yaw depends only on the ground heading toward the
			// hole.
			dir.y = 0;
			CameraLogic.rotate  = Quaternion.LookRotation( dir ).eulerAngles.y  - 90;
			gameCamera.OrbitPoint = CurrentBall.transform.position;
		}
	}
	
	public void GotoNextLevel() {
		DirectorScript.Instance.NextLevel();
	}
	
	public void ExitPauseState() {
		State = GameState.Playing;	// switch back to playing mode
	}
	
	public void QuitToMenu() {
		// Restores time in case the menu was left from a paused or frozen state.
		Time.timeScale = gameTimeScale;
		DirectorScript.Instance.ShowLevelSelect();
	}
     
    public void BuyShrink() {
		BallBehavior b = CurrentBall.GetComponent<BallBehavior>();
		b.ActivateShrink();
    }
}
