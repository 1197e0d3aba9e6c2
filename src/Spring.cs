using System;
using UnityEngine;

/// <summary>
/// A damped spring on a float: Value is pulled toward Target with the given stiffness, and damping is the
/// share of critical damping (below 1 it overshoots and settles).
/// </summary>
[Serializable]
public class Spring
{
	public float stiffness = 30f;
	public float damping = 0.5f;

	float value;
	float target;
	float velocity;

	public float Value { get { return value; } }
	public float Target { set { target = value; } }

	/// <summary>
	/// How far from rest: the amplitude left in the displacement and the speed.
	/// </summary>
	public float Strain
	{
		get
		{
			float omega = Mathf.Max(Mathf.Abs(stiffness), 1e-4f);
			return (float)Math.Sqrt((target - value) * (target - value) + velocity * velocity / omega);
		}
	}

	public void Reset(float value, float target)
	{
		this.value = value;
		this.target = target;
		velocity = 0;
	}

	public void Update(float deltaTime)
	{
		// small steps keep the integration stable for stiff springs and long frames
		int steps = Mathf.Max(1, Mathf.CeilToInt(deltaTime / 0.005f));
		float dt = deltaTime / steps;
		float friction = 2f * damping * (float)Math.Sqrt(Mathf.Abs(stiffness));
		for (int i = 0; i < steps; i++)
		{
			velocity += (stiffness * (target - value) - friction * velocity) * dt;
			value += velocity * dt;
		}
	}
}

/// <summary>
/// Spring on a Vector3: each axis behaves as a Spring with the same stiffness and damping.
/// </summary>
[Serializable]
public class VectorSpring
{
	public float stiffness = 30f;
	public float damping = 0.5f;

	Vector3 value;
	Vector3 target;
	Vector3 velocity;

	public Vector3 Value { get { return value; } set { this.value = value; } }
	public Vector3 Target { get { return target; } set { target = value; } }
	public Vector3 Velocity { set { velocity = value; } }

	public float Strain
	{
		get
		{
			float omega = Mathf.Max(Mathf.Abs(stiffness), 1e-4f);
			return (float)Math.Sqrt((target - value).sqrMagnitude + velocity.sqrMagnitude / omega);
		}
	}

	public void Reset(Vector3 value, Vector3 target)
	{
		this.value = value;
		this.target = target;
		velocity = Vector3.zero;
	}

	public void Update(float deltaTime)
	{
		int steps = Mathf.Max(1, Mathf.CeilToInt(deltaTime / 0.005f));
		float dt = deltaTime / steps;
		float friction = 2f * damping * (float)Math.Sqrt(Mathf.Abs(stiffness));
		for (int i = 0; i < steps; i++)
		{
			velocity += ((target - value) * stiffness - velocity * friction) * dt;
			value += velocity * dt;
		}
	}
}
