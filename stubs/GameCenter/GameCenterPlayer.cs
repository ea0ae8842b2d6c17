// Stands in for the iOS Game Center plug-in (a sign-in and leaderboard service that is not
// rebuilt): a player as the plug-in hands it back.
public class GameCenterPlayer
{
	public string	alias;
}
