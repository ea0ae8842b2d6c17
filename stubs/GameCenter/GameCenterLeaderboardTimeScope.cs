// Stands in for the iOS Game Center plug-in (a sign-in and leaderboard service that is not
// rebuilt): the time span a leaderboard is shown for.
public enum GameCenterLeaderboardTimeScope
{
	AllTime
}
