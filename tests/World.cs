using System;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine, game server and scenes for each test, built the way example/ builds them.
/// </summary>
static class World
{
	static Server server;

	public static void Fresh()
	{
		if (server != null)
		{
			server.Stop();
		}
		server = Server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER", server.Address);
		NSMainBundleBinding.setBundleIdentifier(AppConfig.MARKET_FULL_ID + "lite");
		EngineHost.Reset();
		Scenes.Install();
	}

	public static DirectorScript Boot()
	{
		Fresh();
		Application.LoadLevel(Scenes.MainMenu);
		Assert.True(Host.StepUntil(() => DirectorScript.Instance != null && !DirectorScript.Instance.IsLoadingScene));
		return DirectorScript.Instance;
	}

	/// <summary>
	/// Boots, goes to the first level and skips its flyby.
	/// </summary>
	public static SinglePlayerLogic Play()
	{
		Boot().GotoLevel(0, 0);
		Assert.True(Host.StepUntil(() => GameScript.Instance != null && GameScript.Instance.State == GameScript.GameState.IntroFlyby));
		Host.Tap(new Vector2(240, 160));
		EngineHost.Step(120, Host.Frame);
		return (SinglePlayerLogic)GameScript.Instance;
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}
}
