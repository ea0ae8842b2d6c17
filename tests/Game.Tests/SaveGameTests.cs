using UnityEngine;
using Xunit;

public class SaveGameTests
{
	[Fact]
	public void FirstLaunchInitialisesTheSaveAndASecondLaunchChangesNothing()
	{
		Player.Start("TitleScreen", null);
		Assert.Equal(1, SecurePrefs.GetInt("LaunchFirstTime", -1));
		Assert.Equal(0, SecurePrefs.GetInt("IsSaveGame", -1));
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.0State", -1));
		Assert.Equal(0, SecurePrefs.GetInt(StagesNames.GetStageFileName(21) + "State", -1));

		SecurePrefs.SetInt(StagesNames.GetStageFileName(21) + "State", 3);
		Engine.LoadLevel("TitleScreen");
		Assert.Equal(3, SecurePrefs.GetInt(StagesNames.GetStageFileName(21) + "State", -1));
		Assert.Equal(2, SecurePrefs.GetInt("Stage1.0State", -1));
	}

	[Fact]
	public void AValueEditedOutsideTheGameReadsAsAbsent()
	{
		Player.Start("TitleScreen", null);
		SecurePrefs.SetInt("Money", 150);
		SecurePrefs.SetString("Name", "Jelly");
		Assert.Equal(150, SecurePrefs.GetInt("Money", -1));

		PlayerPrefs.SetInt("Money", 99999);
		PlayerPrefs.SetString("Name", "Cheat");
		Assert.Equal(-1, SecurePrefs.GetInt("Money", -1));
		Assert.Equal("none", SecurePrefs.GetString("Name", "none"));
	}
}
