using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns money into coins on the stage and keeps the coins and the dropped power-up pickups, so
/// they can be cleared at the end of the game and on a restart.
/// </summary>
[AddComponentMenu("Scripts/Managers/CoinsManager")]
public class CoinsManager : MonoBehaviour
{
	public static CoinsManager instance;

	public delegate void delegateEvCoinCreated(GameObject goCoin);
	// Raised for each new coin right after it is made, before its Start.
	public static event delegateEvCoinCreated EventCoinCreated;

	#region public fields
	public GameObject _GOCoin;				// coin prefab, with a Coin component
	public float _CoinValue = 10f;			// least money dropped as a coin
	public float _CoinMaxValue = 100f;		// most money in one coin
	#endregion

	#region private fields
	List<Coin> m_vCoins = new List<Coin>();
	List<GameObject> m_vPowerUps = new List<GameObject>();
	bool m_bStartFinished = false;
	#endregion

	public bool StartFinished
	{
		get
		{
			return m_bStartFinished;
		}
	}

	#region life
	void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

		instance = this;
	}

	void Start()
	{
		m_bStartFinished = true;
	}
	#endregion

	#region public
	/// <summary>
	/// Drops coins of at most _CoinMaxValue each, thrown aside of vSplineDir, while at least
	/// _CoinValue of fMoney is left. Returns the money put into them; the rest stays with the
	/// caller.
	/// </summary>
	public float CreateCoins(Vector3 vPosition, Vector3 vSplineDir, float fMoney)
	{
		float fMade = 0f;
		float fCoinMoney;
		Coin coCoin;
		while (fMoney - fMade >= _CoinValue)
		{
			fCoinMoney = Mathf.Min(fMoney - fMade, _CoinMaxValue);

			coCoin = NewCoin(vPosition);
			coCoin.SetMoney(fCoinMoney);
			coCoin.SetSplineDir(vSplineDir);
			RaiseCoinCreated(coCoin.gameObject);

			fMade += fCoinMoney;
		}
		return fMade;
	}

	/// <summary>
	/// A single coin at vPosition; the caller gives it its money and motion.
	/// </summary>
	public GameObject CreateCoin(Vector3 vPosition)
	{
		Coin coCoin = NewCoin(vPosition);
		RaiseCoinCreated(coCoin.gameObject);
		return coCoin.gameObject;
	}

	/// <summary>
	/// Keeps a dropped power-up pickup so that the end of the game and a restart clear it.
	/// </summary>
	public void AddPowerUp(GameObject goPowerUp)
	{
		m_vPowerUps.Add(goPowerUp);
	}

	/// <summary>
	/// Takes the coins off the stage: hidden and out of reach of taps.
	/// </summary>
	public void DeactivateAllCoins()
	{
		RemoveDestroyed();
		for (int i = 0; i < m_vCoins.Count; i++)
		{
			m_vCoins[i].gameObject.SetActiveRecursively(false);
		}
	}

	public void RestartStage()
	{
		for (int i = 0; i < m_vCoins.Count; i++)
		{
			if (m_vCoins[i])
				Destroy(m_vCoins[i].gameObject);
		}
		m_vCoins.Clear();

		for (int i = 0; i < m_vPowerUps.Count; i++)
		{
			if (m_vPowerUps[i])
				Destroy(m_vPowerUps[i]);
		}
		m_vPowerUps.Clear();
	}
	#endregion

	#region events
	/// <summary>
	/// Coins still lying on the stage are lost.
	/// </summary>
	public void EvEndBonusStage()
	{
		RemoveDestroyed();
		for (int i = 0; i < m_vCoins.Count; i++)
		{
			m_vCoins[i].EvEndBonusStage();
		}
	}

	/// <summary>
	/// Coins and pickups left on the stage go out of play.
	/// </summary>
	public void EvEndGame()
	{
		DeactivateAllCoins();

		for (int i = m_vPowerUps.Count - 1; i >= 0; i--)
		{
			if (m_vPowerUps[i])
				m_vPowerUps[i].SetActiveRecursively(false);
			else
				m_vPowerUps.RemoveAt(i);
		}
	}
	#endregion

	#region private
	Coin NewCoin(Vector3 vPosition)
	{
		GameObject goCoin = Instantiate(_GOCoin, vPosition, _GOCoin.transform.rotation) as GameObject;
		Coin coCoin = goCoin.GetComponent<Coin>();
		RemoveDestroyed();
		m_vCoins.Add(coCoin);
		return coCoin;
	}

	void RaiseCoinCreated(GameObject goCoin)
	{
		if (EventCoinCreated != null)
			EventCoinCreated(goCoin);
	}

	// Coins destroy themselves once taken or lost.
	void RemoveDestroyed()
	{
		for (int i = m_vCoins.Count - 1; i >= 0; i--)
		{
			if (!m_vCoins[i])
				m_vCoins.RemoveAt(i);
		}
	}
	#endregion

	#region save/load
	public void Save()
	{
		RemoveDestroyed();
		for (int i = 0; i < m_vCoins.Count; i++)
		{
			m_vCoins[i].Save("SaveGSCoin" + i);
		}
		HelperClass.SaveIntToPrefs(m_vCoins.Count, "SaveGSNumCoins");
	}

	/// <summary>
	/// Puts the saved coins back; they are not new, so EventCoinCreated is not raised.
	/// </summary>
	public void Load()
	{
		int nNumCoins = HelperClass.LoadIntFromPrefs("SaveGSNumCoins");
		Coin coCoin;
		for (int i = 0; i < nNumCoins; i++)
		{
			coCoin = NewCoin(_GOCoin.transform.position);
			coCoin.LoadCoin("SaveGSCoin" + i);
		}
	}
	#endregion
}
