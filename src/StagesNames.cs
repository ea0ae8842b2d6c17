/*
 * Holds fixed, read-only lookup tables for every stage, filled once by the static constructor.
 * Each stage number maps to a scene file name, a display name, a difficulty and an optional list
 * of unlock item names, and each file name maps back to its number. In the table, a number such as
 * 21 goes with file Stage2.1, and 71 to 78 are the bonus and tower stages. Every getter indexes a
 * Dictionary directly, so an unknown key throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Scripts/GUI/StagesNames")]
public	sealed class	StagesNames
{
   static Dictionary<int, string>	m_StagesFilesNames;
   static Dictionary<int, string>	m_StagesNames;
   static Dictionary<string, int>	m_StagesNr;
   static Dictionary<int, int>		m_StagesDifficult;
   static Dictionary<int, string[]>	m_StagesUnlockJellypedia;

   /// <summary>
   /// NumGameplayStages subtracts this count from the total.
   /// </summary>
   public	static int				NumTutorialStages = 9;

   //------------------------------------------------------------------------
   static StagesNames()
   {
		m_StagesFilesNames = new Dictionary<int, string>();
		m_StagesNames = new Dictionary<int, string>();
		m_StagesNr = new Dictionary<string, int>();
		m_StagesDifficult = new Dictionary<int, int>();
		m_StagesUnlockJellypedia = new Dictionary<int, string[]>();

		// Display names may contain line breaks. Difficulty values run from 0 to 2.
		AddStage(10, "Stage1.0", "Tutorial", 0, new string[]{"Icon0_TowRed", "Icon1_TowRB", "Icon5_TowBlue"});
        AddStage(11, "Stage1.1", "Mountain\nSettlement", 0, new string[]{"Icon2_MonRN", "Icon6_MonRF", "Icon19_MonBN"});
        AddStage(12, "Stage1.2", "Pudding Rock", 0, new string[]{"Icon9_MonRS"});
        AddStage(13, "Stage1.3", "Jelly Peaks", 0);

        AddStage(21, "Stage2.1", "Donkey Meadows", 0, new string[]{"Icon14_BonEarthquake", "Icon7_BonGold", "Icon18_MonBF"});
        AddStage(22, "Stage2.2", "Dry Watermelon\nRiverbed", 0, new string[]{"Icon4_TowSlow", "Icon8_BonUpgrade", "Icon22_TowBrain"});
        AddStage(23, "Stage2.3", "Mellow Glades", 0, new string[]{"Icon15_BonMeteors", "Icon23_TowPig"});

        AddStage(31, "Stage3.1", "Deer Grove", 1, new string[]{"Icon17_MonBS"});
        AddStage(32, "Stage3.2", "Beddington", 1, new string[]{"Icon10_TowTesla"});
        AddStage(33, "Stage3.3", "Forestowl", 1);

        AddStage(41, "Stage4.1", "Cliffs Of Fun", 1, new string[]{"Icon12_BonTornado", "Icon21_TowGen", "Icon3_BonSlow"});
        AddStage(42, "Stage4.2", "Neck Creek", 1, new string[]{"Icon20_TowLaser"});
        AddStage(43, "Stage4.3", "Fruit Sherbet\nBridge", 1);

        AddStage(51, "Stage5.1", "Creamy\nWilderness", 2, new string[]{"Icon11_TowTwin", "Icon16_BonBuka"});
        AddStage(52, "Stage5.2", "Wonderful\nOasis Of Resting", 2);
        AddStage(53, "Stage5.3", "Frosting\nImmensity", 2);

        AddStage(61, "Stage6.1", "Blueberry\nPond", 2, new string[]{"Icon13_BonCloudillac"});
        AddStage(62, "Stage6.2", "Stream Of\nHappiness", 2);
        AddStage(63, "Stage6.3", "Waterfalloid", 2);

        // Bonus and tower stages are not named in the chapter pattern, so GetStageNr on their file
        // names returns 71 to 78.
        AddStage(71, "BonusStage_Money", "Fortune Field", 0);
        AddStage(72, "BonusStage_Tornado", "Tornado Field", 0);
        AddStage(73, "BonusStage_Storm", "Storm Field", 0);
        AddStage(74, "BonusStage_Meteor", "Meteor Field", 0);

	    AddStage(75, "TowerStage_Tesla", "Lightning Stage", 0);
	    AddStage(76, "TowerStage_Laser", "Laser Stage", 0);
	    AddStage(77, "TowerStage_Twin", "Energy Stage", 0);
	    AddStage(78, "TowerStage_General", "Command Stage", 0);
	}

	//------------------------------------------------------------------------
	private static void AddStage(int nStageNr, string strStageFileName, string strStageName, int nDifficult)
	{
		// Stages without unlock items store null, which GetUnlockJellypedia returns unchanged.
		AddStage(nStageNr, strStageFileName, strStageName, nDifficult, null);
	}

    //------------------------------------------------------------------------
	private static void AddStage(int nStageNr, string strStageFileName, string strStageName, int nDifficult, string[] strUnlockItems)
	{
		// Dictionary.Add throws ArgumentException on a duplicate stage number or file name, so
		// each entry in the table must be unique.
		m_StagesFilesNames.Add(nStageNr, strStageFileName);
		m_StagesNames.Add(nStageNr, strStageName);
        m_StagesDifficult.Add(nStageNr, nDifficult);
		m_StagesNr.Add(strStageFileName, nStageNr);
		m_StagesUnlockJellypedia.Add(nStageNr, strUnlockItems);
	}

   //------------------------------------------------------------------------
   public static string GetStageFileName(int stage_nr)
   {
       return m_StagesFilesNames[stage_nr];
   }

   //------------------------------------------------------------------------
   public static string GetStageName(int stage_nr)
   {
       return m_StagesNames[stage_nr];
   }

   //------------------------------------------------------------------------
   public static int GetStageNr(string strStageFileName)
   {
       return m_StagesNr[strStageFileName];
   }

   //------------------------------------------------------------------------
   public static int GetStageDifficult(int stage_nr)
   {
        return m_StagesDifficult[stage_nr];
   }

   //------------------------------------------------------------------------
   public	static	bool	IsStageExist(int nNrStage)
   {
		return m_StagesFilesNames.ContainsKey(nNrStage);
	}

   //------------------------------------------------------------------------
   public static IDictionaryEnumerator GetStageFileNamesEnumerator()
   {
       // Yields DictionaryEntry pairs of stage number and file name. Dictionary order is not
       // guaranteed to be numeric.
       return m_StagesFilesNames.GetEnumerator();
   }

   //------------------------------------------------------------------------
   public static int NumStages()
   {
       return m_StagesNames.Count;
   }

   //------------------------------------------------------------------------
   public static int NumGameplayStages()
   {
       // With the 27 stages in the table and 9 tutorial stages, this returns 18.
       return m_StagesNames.Count - NumTutorialStages;
   }

   public static string[] GetUnlockJellypedia(int nStageNr)
   {
		return m_StagesUnlockJellypedia[nStageNr];
   }
}
