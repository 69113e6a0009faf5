using UnityEngine;

public static class AudioPlaybackManager
{
	private static AudioSource _source;

	/// <summary>Plays the sound of the event. The clips are not in the project: each is a blank placeholder.</summary>
	public static void PlayGenericEvent(string eventName, bool isUiSound)
	{
		if (_source == null)
			_source = new GameObject().AddComponent<AudioSource>();
		_source.PlayOneShot(new AudioClip { name = eventName });
	}
}
