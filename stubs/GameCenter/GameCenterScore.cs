// Stands in for the iOS Game Center plug-in (a sign-in and leaderboard service that is not
// rebuilt): a leaderboard score as the plug-in hands it back.
public class GameCenterScore
{
	public string	category;
	public int		rank;
}
