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
		return Start();
	}

	/// <summary>
	/// Loads the first scene, keeping what PlayerPrefs and the server hold.
	/// </summary>
	public static DirectorScript Start()
	{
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

	/// <summary>
	/// Asks for a scene change and steps until it is loaded and faded in.
	/// </summary>
	public static void Goto(System.Action ask, string scene)
	{
		ask();
		Assert.True(Host.StepUntil(() => Application.loadedLevelName == scene && !DirectorScript.Instance.IsLoadingScene), "never reached " + scene);
		EngineHost.Step(30, Host.Frame);
	}

	/// <summary>
	/// What the game prints while it runs the action (stand-ins and logs).
	/// </summary>
	public static string Printed(System.Action action)
	{
		System.IO.TextWriter previous = Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(previous);
		}
		return output.ToString();
	}

	/// <summary>
	/// The text dialog opened last.
	/// </summary>
	public static UITextDialog LastDialog()
	{
		UITextDialog[] dialogs = (UITextDialog[])UnityEngine.Object.FindObjectsOfType(typeof(UITextDialog));
		return dialogs[dialogs.Length - 1];
	}

	/// <summary>
	/// Taps the active button of that name where the UI camera shows it.
	/// </summary>
	public static void Tap(string button)
	{
		foreach (ButtonMessage b in (ButtonMessage[])UnityEngine.Object.FindObjectsOfType(typeof(ButtonMessage)))
		{
			if (b.gameObject.name == button)
			{
				Host.Tap(Scenes.ScreenPoint(b.transform.position, GameObject.FindWithTag("UICamera").GetComponent<Camera>()));
				return;
			}
		}
		Assert.Fail("no button " + button);
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		UnityEngine.Object[] found = UnityEngine.Object.FindObjectsOfType(typeof(T));
		return found.Length > 0 ? (T)found[0] : null;
	}
}
