using Pixelplacement;

public class SettingsManager : Singleton<SettingsManager>
{
	public LocalizedLanguage CurrentLanguage { get; private set; }

	/// <summary>Keeps the player's language and switches the game to it, with its asset bundles.</summary>
	public void SetCurrentLanguage(LocalizedLanguage language)
	{
		CurrentLanguage = language;
		LocalizationManager.Instance.SetLanguage(language, true);
	}
}
