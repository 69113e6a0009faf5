/*
 * Keeps the loading window shown while at least one requester ID has asked for it and not yet
 * released it.
 */
using System.Collections.Generic;
using Pixelplacement;

public class LoadingScreenManager : Singleton<LoadingScreenManager>
{
	public LoadingWin LoadingWin = new LoadingWin();
	/// <summary>
	/// Being a set, a requester that asks twice is cleared by one release; releasing an unknown ID
	/// changes nothing.
	/// </summary>
	private readonly HashSet<int> _requesters = new HashSet<int>();

	/// <summary>Shows the loading window while any requester wants it.</summary>
	public void SetLoadingWinActive(bool active, int requesterId, bool showTips, bool showSpinner, bool instant, float fadeSeconds)
	{
		if (active)
			_requesters.Add(requesterId);
		else
			_requesters.Remove(requesterId);
		LoadingWin.IsActive = _requesters.Count > 0;
	}
}

public class LoadingWin
{
	public bool IsActive;
	public float Min, Max, Value;

	public void SetProgressBar(float min, float max, float value)
	{
		Min = min;
		Max = max;
		Value = value;
	}
}
