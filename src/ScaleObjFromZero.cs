/*
 * Grows the object's transform scale, a separate sprite scale value, or both, from zero to
 * BasicSpriteScale over ScaleTime. It steps on LogicManager's logic update rather than Unity's
 * Update. Awake subscribes LogicUpdate and OnDestroy unsubscribes it; steps run only while the
 * component is enabled, and it disables itself when growth ends. Save writes the scale, timer and
 * sprite scale under keys prefixed by a name, and Load reads them back and deletes them.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Behaviour/ScaleObjFromZero")]
public class ScaleObjFromZero : MonoBehaviour
{
	public bool 				ScaleObject = false;
	public bool 				ScaleSprite = false;
	public void Save(string strMonsterName)
	{
		SecurePrefs.SetFloat(strMonsterName + "SOLocalScaleX", m_COTransform.localScale.x);
		SecurePrefs.SetFloat(strMonsterName + "SOLocalScaleY", m_COTransform.localScale.y);
		SecurePrefs.SetFloat(strMonsterName + "SOLocalScaleZ", m_COTransform.localScale.z);
		SecurePrefs.SetFloat(strMonsterName + "SOTimer", m_fTimer);
		SecurePrefs.SetFloat(strMonsterName + "SOScale", m_fScale);
	}

	public void Load(string strMonsterName)
	{
		m_bWasLoad = true;
		
		Vector3 vScale = new Vector3();
		vScale.x = SecurePrefs.GetFloat(strMonsterName + "SOLocalScaleX", 0.0f);
		vScale.y = SecurePrefs.GetFloat(strMonsterName + "SOLocalScaleY", 0.0f);
		vScale.z = SecurePrefs.GetFloat(strMonsterName + "SOLocalScaleZ", 0.0f);
		m_COTransform.localScale = vScale;
		// Missing keys read as zero.
		m_fTimer = SecurePrefs.GetFloat(strMonsterName + "SOTimer", 0.0f);
		m_fScale = SecurePrefs.GetFloat(strMonsterName + "SOScale", 0.0f);
		
		// Keys are deleted after reading, so a saved state is restored only once.
		SecurePrefs.DeleteKey(strMonsterName + "SOLocalScaleX");
		SecurePrefs.DeleteKey(strMonsterName + "SOLocalScaleY");
		SecurePrefs.DeleteKey(strMonsterName + "SOLocalScaleZ");
		SecurePrefs.DeleteKey(strMonsterName + "SOTimer");
		SecurePrefs.DeleteKey(strMonsterName + "SOScale");
	}

	public float ScaleTime	= 1;
	public float BasicSpriteScale = 1;

	Vector3 			m_vBasicScale = new Vector3();
	Vector3 			m_vScaleSpeed = new Vector3();
	float				m_fScaleSpeed;
	float 				m_fScale;
	float				m_fTimer;
	bool 				m_bWasLoad=false;
	Transform 			m_COTransform;

	public float Scale
	{
		get { return m_fScale; }
		set { m_fScale = value; }
	}

	void Awake()
	{
		m_COTransform = transform;

		Init();

		LogicManager.EventLogicUpdate += LogicUpdate;
	}

	void Init()
	{
		// A ScaleTime of zero disables scaling, leaving the object at its full size, and avoids
		// dividing by zero below.
		m_fScale = BasicSpriteScale;
		if (ScaleTime == 0.0f)
			enabled = false;
		else
		{
			m_fTimer = ScaleTime;
			if (ScaleObject)
			{
				m_vBasicScale.Set(BasicSpriteScale, BasicSpriteScale, BasicSpriteScale);
				// Growth per second is the full size over the duration: BasicSpriteScale 2 and
				// ScaleTime 0.5 give 4 units per second on each axis.
				m_vScaleSpeed = m_vBasicScale/m_fTimer;
			}
			
			if (ScaleSprite)
				m_fScaleSpeed= BasicSpriteScale/m_fTimer;
		}
		
		// Sizes are zeroed only when scaling is on and the state was not restored by Load.
		if (!m_bWasLoad && ScaleTime != 0.0f)
		{
			if (ScaleObject)
				m_COTransform.localScale = Vector3.zero;
			
			if (ScaleSprite)
				m_fScale = 0;
		}
	}

	void OnDestroy()
	{
		LogicManager.EventLogicUpdate -= LogicUpdate;
	}

	void LogicUpdate()
	{
		// The logic event fires whatever the enabled flag is, so the flag is checked here to stop
		// finished or disabled scaling.
		if (enabled)
			MyUpdate(LogicManager.deltaTime);
	}

	public void MyUpdate(float fDeltaTime)
	{
		m_fTimer -= fDeltaTime;

		//if ScaleTimer not finished we update the basic scale to reach the size of the object
		if (m_fTimer > 0.0f)
		{
			if (ScaleObject)
				m_COTransform.localScale += m_vScaleSpeed*fDeltaTime;
			
			if (ScaleSprite)
				m_fScale += m_fScaleSpeed*fDeltaTime;
		}
		//if ScaleTimer has finished we move the object to the right place
		else
		{
			// The final step snaps to the exact target instead of adding one more increment, which
			// removes any drift from summing steps.
			m_fTimer = 0.0f;
			enabled = false;
			if (ScaleObject)
				m_COTransform.localScale = m_vBasicScale;
			
			if (ScaleSprite)
				m_fScale = BasicSpriteScale;
		}
	}

	public void ResetData(ScaleObjFromZero coScaleObj)
	{
		ScaleTime = coScaleObj.ScaleTime;
		ScaleObject = coScaleObj.ScaleObject;
		ScaleSprite = coScaleObj.ScaleSprite;
		BasicSpriteScale = coScaleObj.BasicSpriteScale;
		// ResetData copies the other component's settings and clears the progress.
		m_fScale = 0;
		m_fTimer = 0;
		m_bWasLoad = false;
		// Growth that already finished has disabled the component; it runs again from zero.
		enabled = true;
		
		Init();
	}
}
