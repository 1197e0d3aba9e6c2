/*
 * Builds small scenes of nodes inside a running single-player game, drives each mechanism by
 * sending it the trigger or collision messages the physics would send, then steps the engine and
 * checks positions, velocities, active flags and time scale. Each fact starts from World.Play,
 * which supplies the current ball. Components are added before the first EngineHost.Step, and that
 * step lets them set themselves up before any message arrives. A destroyed component is checked
 * with == null, which the stub engine makes true after Destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MechanismTests
{
	/// <summary>
	/// Makes a node with no parent at a world position.
	/// </summary>
	static GameObject Node(string name, Vector3 position)
	{
		return Scenes.Node(name, null, position);
	}

	[Fact]
	public void ATriggerPlateSendsItsActionToItsReceiversOnceAfterTheirDelays()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;
		GameObject sparks = Node("Sparks", Vector3.zero);
		ParticleEmitter emitter = sparks.AddComponent<ParticleEmitter>();
		sparks.AddComponent<ParticleAction>();
		GameObject tube = Node("Tube", Vector3.zero);
		TeleportScript tubeScript = tube.AddComponent<TeleportScript>();
		tubeScript.enabled = false;
		GameObject gateObject = Node("CarrotGate", new Vector3(5, 0, 3));
		CarrotGate gate = gateObject.AddComponent<CarrotGate>();
		gate.gate = Scenes.Node("Gate", gateObject).transform;
		GameObject plate = Node("Plate", new Vector3(3, 0, 0));
		Trigger trigger = plate.AddComponent<Trigger>();
		trigger.plateOn = Scenes.Node("On", plate).transform;
		trigger.plateOff = Scenes.Node("Off", plate).transform;
		trigger.receivers = new List<GameObject> { sparks, tube, gateObject };
		// Delays pair with receivers by index: the sparks and the gate act at once, and the tube
		// waits 0.5 s, so it is still disabled right after the plate is hit and enabled 40 frames
		// later.
		trigger.sequenceDelay = new List<float> { 0, 0.5f, 0 };
		trigger.actionType = ActionType.State1;
		EngineHost.Step(1, Host.Frame);
		Assert.False(emitter.emit);
		Assert.False(trigger.plateOff.gameObject.active);

		plate.SendMessage("OnTriggerEnter", ball.collider);
		Assert.True(emitter.emit);
		Assert.True(trigger.plateOff.gameObject.active);
		Assert.False(tubeScript.enabled);
		EngineHost.Step(40, Host.Frame);
		Assert.True(tubeScript.enabled);
		Assert.InRange(gate.gate.position.y, -4, -3.9f);

		// Resetting emit first shows that a second entry into the plate sends nothing again.
		emitter.emit = false;
		plate.SendMessage("OnTriggerEnter", ball.collider);
		Assert.False(emitter.emit);
	}

	[Fact]
	public void ATubeCarriesTheBallToItsExitAndReleasesIt()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;
		GameObject exit = Node("TubeExit", new Vector3(15, 0.5f, 5));
		TeleportOutScript release = exit.AddComponent<TeleportOutScript>();
		release.ballVelocity = 4;
		release.exitDelay = 0.5f;
		GameObject entrance = Node("TubeEntrance", new Vector3(2, 0.5f, 0));
		TeleportScript tube = entrance.AddComponent<TeleportScript>();
		tube.destination = exit;
		tube.teleportTime = 0.5f;
		EngineHost.Step(1, Host.Frame);
		int points = game.PointsAsResource;

		Host.Shoot(ball, 60);
		entrance.SendMessage("OnTriggerEnter", ball.collider);
		// Entering the tube hides the ball, stops it and remembers the exit until the ball leaves
		// the exit's trigger.
		Assert.False(ball.gameObject.active);
		Assert.Equal(Vector3.zero, ball.rigidbody.velocity);
		Assert.Same(exit, ball.CurrentTeleportExit);
		EngineHost.Step(20, Host.Frame);
		// Midway the ball lies between the entrance at x 2 and the exit at x 15; the tube's points
		// are awarded within 35 frames.
		Assert.InRange(ball.transform.position.x, 5, 13);
		EngineHost.Step(15, Host.Frame);
		Assert.Equal(points + SinglePlayerLogic.POINTS_FOR_TUBE, game.PointsAsResource);
		EngineHost.Step(40, Host.Frame);
		Assert.True(ball.gameObject.active);
		Assert.Equal(exit.transform.position, ball.transform.position);
		// The exit is not rotated, so the release speed of 4 comes out along world x.
		Assert.Equal(new Vector3(4, 0, 0), ball.rigidbody.velocity);
		exit.SendMessage("OnTriggerExit", ball.collider);
		Assert.Null(ball.CurrentTeleportExit);
	}

	[Fact]
	public void AKeyIsCarriedToItsLockWhichTakesItAndOpens()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;
		GameObject keyObject = Node("Key", new Vector3(3, 0.5f, 0));
		keyObject.AddComponent<ParticleEmitter>();
		keyObject.AddComponent<ParticleAction>();
		Key key = keyObject.AddComponent<Key>();
		key.keyIndex = 2;
		GameObject lockObject = Node("Lock", new Vector3(8, 0.5f, 0));
		Lock padlock = lockObject.AddComponent<Lock>();
		padlock.requiredKey = 2;
		lockObject.AddComponent<AudioSource>();
		lockObject.AddComponent<AudioAction>();
		EngineHost.Step(1, Host.Frame);

		keyObject.SendMessage("OnTriggerEnter", ball.collider);
		Assert.Same(key, ball.CurrentKey);
		// Picking up the key parents it to the ball; the lock then takes it from the ball and
		// destroys it within 70 frames while its sound plays.
		Assert.Same(ball.transform, keyObject.transform.parent);
		Assert.True(keyObject.GetComponent<ParticleEmitter>().emit);
		lockObject.SendMessage("OnTriggerEnter", ball.collider);
		Assert.Null(ball.CurrentKey);
		Assert.Same(key, padlock.holdingKey);
		EngineHost.Step(70, Host.Frame);
		Assert.True(key == null);
		Assert.True(lockObject.GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void KickersBumpersAttractorsAndDampersChangeTheBallsVelocity()
	{
		SinglePlayerLogic game = World.Play();
		BallBehavior ball = game.CurrentBall;

		GameObject kickerObject = Node("Kicker", new Vector3(4, 0.5f, 2));
		kickerObject.transform.rotation = Quaternion.Euler(0, 90, 0);
		kickerObject.AddComponent<Kicker>().ballVelocity = 10;
		ball.LogicEnabled = false;
		kickerObject.SendMessage("OnTriggerEnter", ball.collider);
		Assert.True(ball.LogicEnabled);
		// Euler(0, 90, 0) turns local +x to world -z, so a kick of ballVelocity 10 along the
		// kicker's x axis gives (0, 0, -10), and the ball is moved onto the kicker.
		Assert.Equal(new Vector3(0, 0, -10), ball.rigidbody.velocity);
		Assert.Equal(kickerObject.transform.position, ball.transform.position);

		// The bumper sits 2 units ahead in z, so it pushes the ball back along -z and leaves y at
		// 0.
		GameObject bumper = Node("Bumper", ball.transform.position + new Vector3(0, 0, 2));
		bumper.AddComponent<PinballBumper>().bumpPower = 1;
		ball.rigidbody.velocity = Vector3.zero;
		bumper.SendMessage("OnCollisionEnter", new Collision(ball.collider));
		Assert.True(ball.rigidbody.velocity.z < -5);
		Assert.Equal(0, ball.rigidbody.velocity.y);

		// The attractor belongs to the hole found by its "Hole" tag; tractor beam level 3 switches
		// it on.
		BallAttractor attractor = GameObject.FindGameObjectWithTag("Hole").GetComponent<FakeHole>().attractor;
		attractor.SetTractorBeamLevel(3);
		Assert.True(attractor.gameObject.active);
		ball.transform.position = attractor.transform.position + new Vector3(-3, 0, 0);
		ball.rigidbody.velocity = new Vector3(0, 0, 4);
		attractor.SendMessage("OnTriggerStay", ball.collider);
		EngineHost.Step(3, Host.Frame);
		Assert.True(ball.rigidbody.velocity.x > 1);
		// Pulling toward the attractor 3 units away in +x bends the velocity toward +x, but the
		// speed stays 4 to two decimals.
		Assert.Equal(4, ball.rigidbody.velocity.magnitude, 2);
		attractor.SendMessage("OnTriggerExit", ball.collider);

		GameObject mud = Node("Mud", ball.transform.position);
		mud.AddComponent<BallDampingArea>().ballDamping = 1;
		ball.rigidbody.velocity = new Vector3(5, 0, 0);
		mud.SendMessage("OnTriggerEnter", ball.collider);
		EngineHost.Step(1, 0.02f);
		// One step of 0.02 s in the damping area slows x from 5 to 4.5; after leaving, the next
		// step leaves 4.5 unchanged.
		Assert.Equal(4.5f, ball.rigidbody.velocity.x, 3);
		mud.SendMessage("OnTriggerExit", ball.collider);
		EngineHost.Step(1, 0.02f);
		Assert.Equal(4.5f, ball.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void TramsAndSpringsMoveFromTheirOwnPoseAndIgnoreStatesTheyLack()
	{
		World.Play();
		GameObject tramObject = Node("Tram", new Vector3(100, 0, 0));
		// The tram is switched on only after its fields are set, so it starts from its own pose at
		// x 100 and after 10 frames lies between 100 and 112 on its way to the stop at 110.
		tramObject.active = false;
		MultiTram tram = tramObject.AddComponent<MultiTram>();
		tram.otherTransforms = new List<Transform> { Node("Stop", new Vector3(110, 0, 0)).transform };
		tram.auto = true;
		tramObject.active = true;
		EngineHost.Step(10, Host.Frame);
		Assert.InRange(tramObject.transform.position.x, 100, 112);

		MultiTram still = Node("StillTram", Vector3.zero).AddComponent<MultiTram>();
		StateTransformSpring door = Node("Door", Vector3.zero).AddComponent<StateTransformSpring>();
		// Printed collects console output: a tram with no stops and a spring with no states must
		// take State1 without logging an error, and the door stays in state 0.
		Assert.DoesNotContain("Error", World.Printed(() =>
		{
			still.OnAction(ActionType.State1);
			door.SendMessage("OnAction", ActionType.State1);
			EngineHost.Step(30, Host.Frame);
		}));
		Assert.Equal(0, door.current);

		GameObject holder = Node("Holder", new Vector3(50, 0, 0));
		GameObject sign = Scenes.Node("Sign", holder, new Vector3(1, 2, 0));
		sign.active = false;
		SpringMovementScript springIn = sign.AddComponent<SpringMovementScript>();
		springIn.root = sign.transform;
		springIn.startTranform = Scenes.Node("From", holder, new Vector3(0, -20, 0)).transform;
		springIn.waitForAction = true;
		sign.active = true;
		EngineHost.Step(1, Host.Frame);
		// A spring that waits for an action jumps at once to its start transform's local pose (0,
		// -20, 0) instead of keeping (1, 2, 0).
		Assert.Equal(new Vector3(0, -20, 0), sign.transform.localPosition);
	}

	[Fact]
	public void AnInWorldTipOpensATutorialDialogThatFreezesTimeUntilClosed()
	{
		SinglePlayerLogic game = World.Play();
		// The dialog is set up on a prefab; tapping the tip creates the copy that World.Find
		// returns.
		GameObject dialogPrefab = Scenes.Prefab("TutorialDialog");
		UITutorialDialog dialog = dialogPrefab.AddComponent<UITutorialDialog>();
		dialog.title = Scenes.Text("Title", dialogPrefab);
		dialog.text = Scenes.Text("Text", dialogPrefab);
		dialog.image = Scenes.Visual("Image", dialogPrefab);
		GameObject tipObject = Node("Tip", game.CurrentBall.transform.position + new Vector3(2, 0, 0));
		Scenes.Node("Sign", tipObject).active = false;
		InWorldTip tip = tipObject.AddComponent<InWorldTip>();
		tip.dialogPrefab = dialog;
		tip.tipTitle = "Aim";
		tip.tipText = "Drag back from the egg";
		EngineHost.Step(1, Host.Frame);
		Assert.True(tipObject.transform.GetChild(0).gameObject.active);

		tipObject.SendMessage("Tapped");
		UITutorialDialog shown = World.Find<UITutorialDialog>();
		Assert.Equal("Drag back from the egg", shown.text.text);
		// The open dialog sets timeScale to 0, closing it sets 1 again, and the tip is destroyed
		// by the next frame.
		Assert.Equal(0, Time.timeScale);
		shown.SendMessage("Close");
		Assert.Equal(1, Time.timeScale);
		EngineHost.Step(1, Host.Frame);
		Assert.True(tip == null);
	}
}
