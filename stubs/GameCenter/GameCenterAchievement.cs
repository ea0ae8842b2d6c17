// Stands in for the iOS Game Center plug-in (a sign-in and leaderboard service that is not
// rebuilt): an achievement as the plug-in hands it back.
public class GameCenterAchievement
{
	public string	identifier;
	public bool		completed;
}
