/*
 * Routes each Escape key press to WinManager first, otherwise to OnOptions.
 */
using System;
using UnityEngine;
using Pixelplacement;

public class UiInputController : MonoBehaviour
{
	public Action OnOptions;

	private void Update()
	{
		if (Input.GetKeyDown("escape"))
		{
			print ("esc key was pressed");
			// True means the press was consumed; OnOptions is then skipped.
			if (Singleton<WinManager>.Instance.OnEscape())
				return;

			if (OnOptions != null)
				OnOptions();
		}
	}
}
