// The start: plays the engine's part for the scene that is not in the project. It creates the components as the scene
// would, runs frames, passes the player's input from standard input and prints what the screen shows after each input.
// Input, one a line: a number picks that language in the dropdown; "esc" presses Escape; "confirm" and "cancel" press
// the popup's buttons. The first argument sets the platform: LinuxPlayer (the default), Android or IPhonePlayer.
using System;
using System.Linq;
using System.Threading;
using Pixelplacement;
using SparkleServices;
using TMPro;
using UnityEngine;

public static class Program
{
	/// <summary>Creates the scene's components, managers first, with their serialized fields set as the scene sets them.</summary>
	public static (GameObject scene, TMP_Dropdown dropdown, UiInputController input) LoadScene()
	{
		var scene = new GameObject();
		scene.AddComponent<LocalizationManager>();
		scene.AddComponent<ServicesManager>();
		scene.AddComponent<SettingsManager>();
		scene.AddComponent<WinManager>();
		scene.AddComponent<LoadingScreenManager>();
		var dropdown = scene.AddComponent<TMP_Dropdown>();
		scene.AddComponent<LanguageSelectDropdown>(("_langaugeDropdown", dropdown));
		return (scene, dropdown, scene.AddComponent<UiInputController>());
	}

	static string Screen(TMP_Dropdown dropdown)
	{
		string screen = "dropdown: " + string.Join(" ", dropdown.options.Select((o, i) => i == dropdown.value ? "[" + dropdown.captionText + "]" : o.text ?? o.image.name));
		Popup popup = Singleton<WinManager>.Instance.Popup;
		if (popup.IsOpen)
			screen += "\npopup: " + popup.Title + " | " + popup.Message + " | [" + popup.ConfirmText + "]" + (popup.CancelText == null ? "" : " [" + popup.CancelText + "]");
		LoadingWin loading = Singleton<LoadingScreenManager>.Instance.LoadingWin;
		if (loading.IsActive)
			screen += "\nloading window: " + loading.Value + "/" + loading.Max;
		return screen;
	}

	static void Main(string[] args)
	{
		if (args.Length > 0)
			Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
		var (_, dropdown, input) = LoadScene();
		input.OnOptions = delegate { Console.WriteLine("(the options are asked for)"); };
		Host.Frame();
		Console.WriteLine(Screen(dropdown));
		for (string line; (line = Console.ReadLine()) != null;)
		{
			Popup popup = Singleton<WinManager>.Instance.Popup;
			if (int.TryParse(line, out int choice))
				dropdown.value = choice;
			else if (line == "esc")
				Host.Press("escape");
			else if (line == "confirm" && popup.IsOpen)
				popup.Confirm();
			else if (line == "cancel" && popup.IsOpen)
				popup.Cancel();
			Host.Frame();
			string shown = Screen(dropdown);
			Console.WriteLine(shown);
			while (Singleton<LoadingScreenManager>.Instance.LoadingWin.IsActive)
			{
				Thread.Sleep(20);
				Host.Frame();
				if (shown != (shown = Screen(dropdown)))
					Console.WriteLine(shown);
			}
		}
	}
}
