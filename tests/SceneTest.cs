/*
 * Loads a fresh scene for each test on the platform its subclass names, while one backend server,
 * started by the first constructor, serves every later test. The tests run one at a time because
 * they share that server, Application.platform and the Host's frame lists. Dispose takes the
 * scene's components out of the frame loop and stops their coroutines.
 */
using System;
using System.Threading;
using Backend;
using Pixelplacement;
using SparkleServices;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test runs in the example's scene, against the backend stand-in at the address of the game's settings.</summary>
public abstract class SceneTest : IDisposable
{
	protected static Server Backend;
	protected readonly GameObject Scene;
	protected readonly TMP_Dropdown Dropdown;
	protected readonly UiInputController Input;
	protected Popup Popup => Singleton<WinManager>.Instance.Popup;

	protected SceneTest(RuntimePlatform platform)
	{
		Application.platform = platform;
		Backend ??= StartBackend();
		(Scene, Dropdown, Input) = Program.LoadScene();
	}

	protected static Server StartBackend() => new Server(ServicesSettings.Load()._endpoints.Get(Endpoints.EndpointType.Account));

	/// <summary>
	/// Runs at most 1000 frames, 10 ms apart, so it gives up after about ten seconds without
	/// failing; callers assert on the outcome afterwards.
	/// </summary>
	protected static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			Thread.Sleep(10);
			Host.Frame();
		}
	}

	public void Dispose() => UnityEngine.Object.Destroy(Scene);
}
