/*
 * Shrinks the object's transform scale, a separate sprite scale value, or both, from their current
 * values to zero over ScaleTime, stepping by LogicManager.deltaTime inside Unity's Update. The
 * speeds are computed in Awake and again in OnEnable from the scale at that moment. When time runs
 * out the values snap to zero and the component disables itself. Save and Load use the same key
 * suffixes as ScaleObjFromZero.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Behaviour/ScaleObjToZero")]
public class ScaleObjToZero : MonoBehaviour
{
	public bool ScaleObject = true;
	public float ScaleTime	= 0.0f;
	public bool ScaleSprite = false;

	float 		BasicSpriteScale = 1;
	float		m_fScaleSpeed;
	float 		m_fScale;
	
	Vector3		m_vBasicScale = new Vector3();
	Vector3		m_vScaleSpeed = new Vector3();
	float		m_fTimer;
	Transform	m_COTransform;
	
	public float Scale
	{
		get { return m_fScale; }
		set { m_fScale = value; }
	}
	
	void Awake()
	{
		m_COTransform = transform;
		
		// With the default ScaleTime of zero the component starts disabled and no speeds are set
		// here.
		if (ScaleTime == 0.0f)
			enabled = false;
		else
		{
			m_fTimer = ScaleTime;
			if (ScaleObject)
			{
				m_vBasicScale = m_COTransform.localScale;
				m_vScaleSpeed = m_vBasicScale/m_fTimer;
			}
			
			m_fScale = BasicSpriteScale;
			if (ScaleSprite)
				m_fScaleSpeed= BasicSpriteScale/m_fTimer;
		}
	}
	
	public void OnEnable()
	{
		if (ScaleObject)
		{
			m_vBasicScale = m_COTransform.localScale;
			// Speed is the current scale over the time left, so a scale of 2 with 0.5 s remaining
			// shrinks 4 units per second.
			m_vScaleSpeed = m_vBasicScale/m_fTimer;
		}
		
		m_fScale = BasicSpriteScale;
		if (ScaleSprite)
			m_fScaleSpeed= BasicSpriteScale/m_fTimer;
	}
	
	void Update()
	{
		// The LogicManager clock is used instead of Time.deltaTime, so shrinking follows logic
		// time.
		m_fTimer -= LogicManager.deltaTime;
		
		//if ScaleTimer not finished we update the basic scale to reach the size of the object
		if (m_fTimer > 0.0f)
		{
			if (ScaleObject)
				m_COTransform.localScale -= m_vScaleSpeed*LogicManager.deltaTime;
			
			if (ScaleSprite)
				m_fScale -= m_fScaleSpeed*LogicManager.deltaTime;
		}
		//if ScaleTimer has finished we move the object to the right place
		else
		{
			m_fTimer = 0.0f;
			enabled = false;
			if (ScaleObject)
				m_COTransform.localScale = Vector3.zero;
			
			if (ScaleSprite)
				m_fScale = 0;
		}
	}
	
	public void Save(string strObjectName)
	{
		SecurePrefs.SetFloat(strObjectName + "SOLocalScaleX", m_COTransform.localScale.x);
		SecurePrefs.SetFloat(strObjectName + "SOLocalScaleY", m_COTransform.localScale.y);
		SecurePrefs.SetFloat(strObjectName + "SOLocalScaleZ", m_COTransform.localScale.z);
		SecurePrefs.SetFloat(strObjectName + "SOTimer", m_fTimer);
		SecurePrefs.SetFloat(strObjectName + "SOScale", m_fScale);
	}
		
	/// <summary>
	/// Missing keys read as zero, and each key is deleted after reading, so a saved state loads
	/// only once.
	/// </summary>
	public void Load(string strObjectName)
	{
		Vector3 vScale = new Vector3();
		vScale.x = SecurePrefs.GetFloat(strObjectName + "SOLocalScaleX", 0.0f);
		vScale.y = SecurePrefs.GetFloat(strObjectName + "SOLocalScaleY", 0.0f);
		vScale.z = SecurePrefs.GetFloat(strObjectName + "SOLocalScaleZ", 0.0f);
		m_COTransform.localScale = vScale;
		m_fTimer = SecurePrefs.GetFloat(strObjectName + "SOTimer", 0.0f);
		m_fScale = SecurePrefs.GetFloat(strObjectName + "SOScale", 0.0f);
		
		SecurePrefs.DeleteKey(strObjectName + "SOLocalScaleX");
		SecurePrefs.DeleteKey(strObjectName + "SOLocalScaleY");
		SecurePrefs.DeleteKey(strObjectName + "SOLocalScaleZ");
		SecurePrefs.DeleteKey(strObjectName + "SOTimer");
		SecurePrefs.DeleteKey(strObjectName + "SOScale");
	}
}
