/// <summary>
/// Game states that PluginManager stores; it starts at MainMenu and returns to it on Reset.
/// </summary>
public enum PMGameState
{
	Playing,
	InAd,
	WAITING,
	Menu,
	PlayGame,
	MainMenu,
	Board
}
