using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the build spots of the stage: the TowerPlace objects below it, each with its own name.
/// </summary>
[AddComponentMenu("Scripts/Managers/TowerPlaceManager")]
public class TowerPlaceManager : MonoBehaviour
{
	public static TowerPlaceManager instance;

	#region private fields
	List<TowerPlace> m_lTowerPlaces = new List<TowerPlace>();
	#endregion

	#region properties
	public List<TowerPlace> TowerPlaces
	{
		get
		{
			return m_lTowerPlaces;
		}
	}
	#endregion

	#region life
	void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

		instance = this;

		m_lTowerPlaces.AddRange(GetComponentsInChildren<TowerPlace>());
	}
	#endregion

	#region public
	/// <summary>
	/// The place of that name, or null.
	/// </summary>
	public TowerPlace GetTowerPlace(string strName)
	{
		for (int i = 0; i < m_lTowerPlaces.Count; i++)
		{
			if (m_lTowerPlaces[i].name == strName)
				return m_lTowerPlaces[i];
		}

		return null;
	}

	/// <summary>
	/// The closest place that vPos lies on, free or not, or null when vPos is on none.
	/// </summary>
	public TowerPlace GetTowerPlaceAt(Vector3 vPos)
	{
		TowerPlace coClosest = null;
		float fClosestDist = 0.0f;
		float fDist;
		Vector3 vDist;
		for (int i = 0; i < m_lTowerPlaces.Count; i++)
		{
			if (!m_lTowerPlaces[i].IsOnPlace(vPos))
				continue;

			vDist = vPos - m_lTowerPlaces[i].transform.position;
			vDist.y = 0.0f;
			fDist = vDist.sqrMagnitude;
			if (coClosest == null || fDist < fClosestDist)
			{
				coClosest = m_lTowerPlaces[i];
				fClosestDist = fDist;
			}
		}

		return coClosest;
	}

	/// <summary>
	/// Shows the places popping up, after the stage intro.
	/// </summary>
	public void ActivatePopUp()
	{
		for (int i = 0; i < m_lTowerPlaces.Count; i++)
			m_lTowerPlaces[i].ActivatePopUp();
	}

	/// <summary>
	/// Every place is free again; the towers themselves are removed by TowerManager.
	/// </summary>
	public void RestartStage()
	{
		for (int i = 0; i < m_lTowerPlaces.Count; i++)
			m_lTowerPlaces[i].RestartStage();
	}
	#endregion
}
