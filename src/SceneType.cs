/// <summary>
/// Build index of the scenes; PlayGame is the MenuStart scene, where the leaderboard listens
/// </summary>
public enum SceneType
{
	PlayGame = 0
}
