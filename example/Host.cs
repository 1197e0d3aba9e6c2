// The host's part at run time: frames, touches and the ball's movement, which the engine's physics would do.
using System;
using UnityEngine;

public static class Host
{
	public const float Frame = 1 / 60f;

	public static bool StepUntil(Func<bool> condition, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames && !condition(); i++)
		{
			EngineHost.Step(1, Frame);
		}
		return condition();
	}

	public static void Touch(TouchPhase phase, Vector2 position, int tapCount = 1)
	{
		EngineHost.SetTouches(new Touch(0, position, phase, tapCount));
		EngineHost.Step(1, Frame);
	}

	public static void Tap(Vector2 position, int tapCount = 1)
	{
		Touch(TouchPhase.Began, position, tapCount);
		Touch(TouchPhase.Ended, position, tapCount);
	}

	public static void Drag(Vector2 from, Vector2 to)
	{
		Touch(TouchPhase.Began, from);
		for (int i = 1; i <= 10; i++)
		{
			Touch(TouchPhase.Moved, new Vector2(from.x + (to.x - from.x) * i / 10f, from.y + (to.y - from.y) * i / 10f));
		}
		Touch(TouchPhase.Ended, to);
	}

	/// <summary>
	/// Moves a body along its velocity for the given time, slowing it as rolling friction would.
	/// </summary>
	public static void Roll(Rigidbody body, float seconds)
	{
		for (float t = 0; t < seconds; t += Frame)
		{
			body.transform.position += body.velocity * Frame;
			body.velocity = body.velocity * 0.99f;
			EngineHost.Step(1, Frame);
		}
	}

	/// <summary>
	/// Stops a rolling ball and waits until the game has set up the next shot.
	/// </summary>
	public static void StopBall(BallBehavior ball)
	{
		ball.rigidbody.velocity = Vector3.zero;
		StepUntil(() => ball.IsReadyForShot);
	}

	/// <summary>
	/// Drags from the ball toward the camera by the given pixels and releases: the slingshot shoots away.
	/// </summary>
	public static void Shoot(BallBehavior ball, float pullPixels)
	{
		Vector2 at = Scenes.ScreenPoint(ball.transform.position);
		Drag(at, new Vector2(at.x, at.y - pullPixels));
	}
}
