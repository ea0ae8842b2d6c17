/*
 * Ties a caught gem to the monster carrying it and to the pool it came from. Both filling
 * constructors parent the gem under the monster, keep its pre-catch state and then call
 * EvMonsterCatch; they differ only in how the pool is passed. Save stores just the pool's object
 * name, and Load finds that pool by name and takes a new gem from it.
 */
using UnityEngine;

public class GemTaken
{
	public GameObject m_GOGemTaken;
	public GameObject m_GOPool;
	public Gem	 m_COGemTaken;
	public GemsPool m_COPool;
	public Monster m_COParent;
	public Gem.EGemState	m_ePrevGemState;

	
	public GemTaken ()
	{
		
	}

	public GemTaken (Monster coMonster, GameObject gem, GameObject pool)
	{
		m_GOGemTaken = gem;
		m_COGemTaken = gem.GetComponentInChildren<Gem> (); 
		m_GOPool = pool;
		m_COPool = pool.GetComponentInChildren<GemsPool>();
		m_COParent = coMonster;
		
		m_COGemTaken.transform.parent = coMonster.transform;
		// Read before EvMonsterCatch, so the stored state is the one from before the catch.
		m_ePrevGemState = m_COGemTaken.GemState;
		m_COGemTaken.EvMonsterCatch (coMonster);
	}
	
	public GemTaken (Monster coMonster, GameObject gem, GemsPool pool)
	{
		m_GOGemTaken = gem;
		m_COGemTaken = gem.GetComponentInChildren<Gem> (); 
		m_GOPool = pool.gameObject;
		m_COPool = pool;
		m_COParent = coMonster;

		m_COGemTaken.transform.parent = coMonster.transform;
		m_ePrevGemState = m_COGemTaken.GemState;
		m_COGemTaken.EvMonsterCatch (coMonster);
	}
		
	public void Save (string strMonsterName, int index)
	{
		// Key example: name "Blob" with index 2 gives "BlobGemTaken2PoolName", and Load must be
		// given the same pair.
		SecurePrefs.SetString (strMonsterName +"GemTaken"+index+"PoolName", m_GOPool.name);		
	}
	
	public void Load (Monster coMonster, string strMonsterName, int index)
	{
		string strPoolName = HelperClass.LoadStrFromPrefs (strMonsterName +"GemTaken"+index+"PoolName");
		m_GOPool = GameObject.Find (strPoolName);
		
		m_COPool = m_GOPool.GetComponent<GemsPool>();
		
		m_GOGemTaken = m_COPool.TakeGem ();
		m_COGemTaken = m_GOGemTaken.GetComponentInChildren<Gem> (); 
		m_COGemTaken.SetOnMonster (coMonster);
		
		m_COGemTaken.transform.parent = coMonster.transform;
		m_COGemTaken.EvMonsterCatch (coMonster);
	}
	
}
