/// <summary>The languages the game has texts for; the player-facing ones come first, in the same order.</summary>
public enum LocalizedLanguage
{
	English,
	French,
	German,
}

/// <summary>The languages a player can choose.</summary>
public enum PlayerFacingLocalizedLanguage
{
	English,
	French,
	German,
}
