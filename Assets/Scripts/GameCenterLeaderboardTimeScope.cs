/// <summary>
/// Three leaderboard time scopes with implicit values 0 to 2, narrowest range first.
/// </summary>
public enum GameCenterLeaderboardTimeScope
{
	Today,
	Week, 
	AllTime,
}
