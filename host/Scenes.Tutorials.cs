// The tutorial pieces of each stage, added to the shared stage layout as the stage's number implies:
// the first stage (10) teaches the brain tower, the first stage of the campaign (11) has the
// General's talk and the new monster help, stage 13 the first earthquake, the tower stages (75-78)
// their tower, the bonus fields (71-74) their timed round. The messages go to the GUI panel's
// dialogs; the help pages of the new monster button are laid under the GUI panel's DialogTutorial.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	// Where the bonus fields throw in the power-up to catch: the right of the stage, up the screen.
	static readonly Vector3 BONUS_POWER_UP_POS = new Vector3(3.5f, 0f, 2.6f);

	static void Tutorials(string stageFile)
	{
		GameObject go = Obj("Tutorial");
		switch (StagesNames.GetStageNr(stageFile))
		{
			case 10:
			{
				TutorialBrainTower t = go.AddComponent<TutorialBrainTower>();
				t._TowerBrain = GameObject.Find("TowerBrain").GetComponent<TowerBrain>();
				t._TutorialData = new[] { new TutorialBrainTower.TutorialData {
					_Name = "Brain tower",
					_ThingsToDo = new[] { "Welcome, commander! The monsters are coming for our gems.",
						"This is the brain tower: it invents new towers.",
						"Tap the brain and research the RedBlue tower." },
					_ToDoSuccess = "A new tower! You can build it now." } };
				break;
			}
			case 11:
			{
				TutorialStageTalk talk = go.AddComponent<TutorialStageTalk>();
				talk._TutorialData = new[] { new TutorialStageTalk.TutorialData {
					_Name = "Stage talk",
					_ThingsToDo = new[] { "Monsters ahead, commander!", "Keep them away from the gems." } } };
				Tutorial help = go.AddComponent<Tutorial>();
				help._TutorialWaveActivated = new[] {
					new Tutorial.TutorialWaveData { _WaveIndex = 0, _HelpID = MenuHelp.EUnlockHelp.MONSTER_RED_NORMAL } };
				help._TutorialWaveEmitting = new[] {
					new Tutorial.TutorialWaveData { _WaveIndex = 1, _HelpID = MenuHelp.EUnlockHelp.MONSTER_BLUE_NORMAL } };
				help._TutorialCatchPowerup = new[] {
					new Tutorial.TutorialPowerUpData { _PowerUpID = PowerUpStage.EPowerUp.MONEY_RAIN, _HelpID = MenuHelp.EUnlockHelp.BONUS_COIN } };
				break;
			}
			case 13:
				// A monster of the first wave carries the earthquake.
				GameObject.Find("Wave1").GetComponent<Wave>()._PowerUps = new[] { StageScene.PowerUpPrefab(PowerUpStage.EPowerUp.EARTHQUAKE) };
				go.AddComponent<TutorialStage13>()._TutorialData = new[] { new TutorialStage13.TutorialData {
					_Name = "Earthquake",
					_ThingsToDo = new[] { "You caught an earthquake!", "Drag it onto the stage to shake the monsters." } } };
				break;
			case 71:
			{
				TutorialMoneyRain t = go.AddComponent<TutorialMoneyRain>();
				t._PowerUpMoneyRain = StageScene.PowerUpPrefab(PowerUpStage.EPowerUp.MONEY_RAIN);
				t._InitPos = BONUS_POWER_UP_POS;
				t._PlayingTime = 30f;
				t._TutorialData = new[] {
					new TutorialMoneyRain.TutorialData { _Name = "Greetings", _ThingsToDo = new[] { "Welcome to the Fortune Field!" } },
					new TutorialMoneyRain.TutorialData { _Name = "Catch", _ThingsToDo = new[] { "Catch the money rain and tap its coins." },
						_ToDoFail = "The money rain got away! Catch the next one." },
					new TutorialMoneyRain.TutorialData { _Name = "Result",
						_ToDoSuccess = "You caught X coins!", _ToDoFail = "Only X coins... try again!" } };
				break;
			}
			case 72:
			{
				TutorialTornado t = go.AddComponent<TutorialTornado>();
				t._PowerUpTornado = StageScene.PowerUpPrefab(PowerUpStage.EPowerUp.TORNADO);
				t._InitPos = BONUS_POWER_UP_POS;
				t._PlayingTime = 30f;
				t._TutorialData = BonusPages("Tornado Field", "tornado", () => new TutorialTornado.TutorialData(),
					(d, name, pages, fail) => { d._Name = name; d._ThingsToDo = pages; d._ToDoFail = fail; });
				break;
			}
			case 73:
			{
				TutorialStormCloud t = go.AddComponent<TutorialStormCloud>();
				t._PowerUpStormCloud = StageScene.PowerUpPrefab(PowerUpStage.EPowerUp.STORM_CLOUD);
				t._InitPos = BONUS_POWER_UP_POS;
				t._PlayingTime = 30f;
				t._TutorialData = BonusPages("Storm Field", "storm cloud", () => new TutorialStormCloud.TutorialData(),
					(d, name, pages, fail) => { d._Name = name; d._ThingsToDo = pages; d._ToDoFail = fail; });
				break;
			}
			case 74:
			{
				TutorialMeteors t = go.AddComponent<TutorialMeteors>();
				t._PowerUpMeteor = StageScene.PowerUpPrefab(PowerUpStage.EPowerUp.METEOR_SHOWER);
				t._InitPos = BONUS_POWER_UP_POS;
				t._TimeSpawnBonus = 3f;
				t._PlayingTime = 30f;
				t._TutorialData = BonusPages("Meteor Field", "meteor shower", () => new TutorialMeteors.TutorialData(),
					(d, name, pages, fail) => { d._Name = name; d._ThingsToDo = pages; d._ToDoFail = fail; });
				break;
			}
			case 75:
				go.AddComponent<TutorialTesla>()._TutorialData = new[] { new TutorialTesla.TutorialData {
					_Name = "Tesla tower",
					_ThingsToDo = TowerPages("Tesla"),
					_ToDoSuccess = "Well placed!" } };
				break;
			case 76:
				go.AddComponent<TutorialLaser>()._TutorialData = new[] { new TutorialLaser.TutorialData {
					_Name = "Laser tower",
					_ThingsToDo = TowerPages("Laser"),
					_ToDoSuccess = "Well placed!" } };
				break;
			case 77:
				go.AddComponent<TutorialTwin>()._TutorialData = new[] { new TutorialTwin.TutorialData {
					_Name = "Twin tower",
					_ThingsToDo = TowerPages("Twin"),
					_ToDoSuccess = "Well placed!" } };
				break;
			case 78:
				go.AddComponent<TutorialGeneral>()._TutorialData = new[] { new TutorialGeneral.TutorialData {
					_Name = "General tower",
					_ThingsToDo = TowerPages("General"),
					_ToDoSuccess = "Well placed!" } };
				break;
		}
	}

	/// <summary>
	/// The pages of a timed bonus field: the greetings, the power-up to catch (and what is said when
	/// it got away), the result (its "X" is the number of kills) and what is said when it fell short.
	/// </summary>
	static T[] BonusPages<T>(string field, string powerUp, System.Func<T> make, System.Action<T, string, string[], string> set)
	{
		T greetings = make(), toCatch = make(), result = make();
		set(greetings, "Greetings", new[] { "Welcome to the " + field + "!", "Kill at least five monsters before the time is up." }, null);
		set(toCatch, "Catch", new[] { "Catch the " + powerUp + " and drag it onto the monsters." }, "The " + powerUp + " got away! Catch the next one.");
		set(result, "Result", new[] { "Well done!", "You killed X monsters." }, "Not enough monsters killed...");
		return new[] { greetings, toCatch, result };
	}

	static string[] TowerPages(string tower)
	{
		return new[] { "Welcome to the " + tower + " stage, commander.", "Drag a tower onto a place by the path." };
	}

	/// <summary>
	/// The help pages of the new monster button: one image under the dialog's HelpImages for each
	/// help id, in the order of the ids (as the dialog's "Init Help Images" sets them up).
	/// </summary>
	static void HelpImages(DialogTutorial tutorial)
	{
		List<DialogTutorial.TutorialData> pages = new List<DialogTutorial.TutorialData>();
		foreach (MenuHelp.EUnlockHelp id in System.Enum.GetValues(typeof(MenuHelp.EUnlockHelp)))
		{
			if (id == MenuHelp.EUnlockHelp.HELP_UNLOCK_NOTHING) continue;
			GameObject image = Text("Help " + id, tutorial._HelpImages, Vector3.zero, "Help: " + id).gameObject;
			pages.Add(new DialogTutorial.TutorialData { _TutorialObject = image, _TutorialID = id });
		}
		tutorial._Tutorial = pages.ToArray();
	}
}
