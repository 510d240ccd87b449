/// <summary>
/// Screens WindowsManager switches between; with NONE current, ChangeWindow hides nothing.
/// </summary>
public enum EWindowType
{
	NONE,
	MAIN,
	IN_GAME,
	LOCATIONS,
	ACHIVEMENTS,
	GAME_OVER,
	CUSTOMIZE,
	CHARACTER_SHOP
}
