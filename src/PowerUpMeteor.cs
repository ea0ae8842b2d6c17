/*
 * Drives one falling meteor through two states on LogicManager's update and draw events,
 * subscribed in Start and removed in OnDestroy. SetStartEnd takes the object's current position as
 * the impact point and computes a start point and flight time. While falling, the position moves
 * linearly to the target and a shadow sprite is drawn. On impact it plays a sound, starts an
 * earthquake, emits an explosion, releases its flame effect and damages monsters in range, then
 * fades its child mesh renderers and destroys itself.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Power Up's/Meteor")]
[RequireComponent (typeof (ScaleObjFromZero))]
public class PowerUpMeteor : MonoBehaviour 
{
	public float _FlyTime					= 1;
	public GameObject _FxFlames;
	public int _ShadowSpriteId				= 25;
	public FxManager.EFxId _FxExplosion	= FxManager.EFxId.METEOR;
	public float _MeteorRange					= 2.0f;
	public float _MeteorPower					= 4.0f;
	public float _FadeTime						= 0.5f;
	
	Vector3 m_vStartPos;
	Vector3 m_vDestPos;
	Vector3 m_vDir;
	Vector3 m_vPostion = new Vector3();
	Vector3 m_vVecUp = Vector3.up;
	Vector3 m_vVecUpShadow = Vector3.up;
	Vector3 m_vVecShadow = new Vector3 (1, 0, -1);
	
	float m_fFlyTimer;
	float m_fFlyTime;
	float m_fFadeTimer = 0.5f;
	
	GameObject m_GOFxFlames;
	Vector3 m_vFxFlamesOffest;
	
	Color	m_Color	= new Color (1.0f, 1.0f, 1.0f, 1.0f);
	
	Transform m_COTransform;
	
	EMeteorState m_eMeteorState;
	Component [] m_MeshRenderers;
	
	private enum EMeteorState
	{
		FALLING,
		FADE_OUT,
	}
	void Awake()
	{
		m_COTransform = transform;
		m_vVecShadow.Normalize();
		m_vVecUp *= 	HelperClass.instance.TOW_DEF_MAX_Y +  HelperClass.instance.TOW_DEF_MIN_Y;
		m_vVecUpShadow *= 	HelperClass.instance.TOW_DEF_MAX_Y +  HelperClass.instance.TOW_DEF_MIN_Y/2;
		m_fFadeTimer = _FadeTime;
		if(_FxFlames)
		{
			m_GOFxFlames			= Instantiate (_FxFlames) as GameObject;
			m_GOFxFlames.transform.parent	= m_COTransform;
			// The flame's world position right after spawning, later added to the meteor position
			// on each fall step.
			m_vFxFlamesOffest			= m_GOFxFlames.transform.position;
		}
		
		
	}
	// Use this for initialization
	void Start () 
	{
		m_MeshRenderers	= GetComponentsInChildren (typeof(MeshRenderer) );
		
		LogicManager.EventLogicUpdate	+= LogicUpdate;	
		LogicManager.EventLogicDraw		+= DrawLogic;
	}
	
	void OnDestroy()
	{
		LogicManager.EventLogicUpdate	-= LogicUpdate;
		LogicManager.EventLogicDraw		-= DrawLogic;
	}
	
	void LogicUpdate()
	{
		// Both states advance only in normal play or at game end; in other stage states the meteor
		// holds still.
		if(Level.instance.StageState == Level.EGameState.MODE_NORMAL ||Level.instance.StageState == Level.EGameState.END_GAME )
		{
			switch (m_eMeteorState) 
			{
				case EMeteorState.FALLING:
					UpdateFallDown();
					break;
				case EMeteorState.FADE_OUT:
					UpdateFadeOut();
					break;
			}
			
			// m_vPostion drives the transform, which is synced after each step, including values
			// set through Postion.
			m_COTransform.position = m_vPostion;
		}
	}
	public 	Vector3 Postion
	{
		get{return m_vPostion;}
			set{m_vPostion = value;}
	}
	
	public void DrawLogic()
	{
		switch (m_eMeteorState) 
		{
			case EMeteorState.FALLING:
				DrawShadow(1);
				break;
			case EMeteorState.FADE_OUT:
				break;
		}
	}
	void OnDrawGizmos()
	{
		Gizmos.DrawSphere(m_vPostion, _MeteorRange);
	}
	void DrawShadow(float fAlpha)
	{
		// Remaining path length, so the shadow offset shrinks to zero at impact: a path of length
		// 4 that is half flown puts the shadow 2 units along the normalized (1,0,-1).
		float temp = m_vDir.magnitude * (m_fFlyTimer / m_fFlyTime);
		SpriteManager.instance.DrawSpriteT( m_vPostion + m_vVecUpShadow + m_vVecShadow * temp , fAlpha, _ShadowSpriteId);
	}
	void UpdateFallDown()
	{
		m_fFlyTimer -= LogicManager.deltaTime;
		
		if(m_fFlyTimer > 0)
		{
			// fT rises from 0 to 1; with a 2 second flight and 0.5 left, fT is 0.75.
			float fT		= 1 - m_fFlyTimer / m_fFlyTime;
			m_vPostion	= m_vStartPos + m_vDir * fT;
		}
		else
		{
			SoundManager.instance.PlaySound(SoundManager.ESoundID.METEOR_HIT_GROUND);
			m_vPostion	= m_vDestPos;
			TSingleton<PowerUpManager>.singleton.StartPowerEarthquake(0, 1);
			if(_FxFlames)
			{
				FxManager.instance.EnableEmitingFx(m_GOFxFlames, false);
				FxManager.instance.AddFx(m_GOFxFlames);
			}
			FxManager.instance.EmitFx( _FxExplosion, m_vPostion );
			
			// Damage is dealt only in normal play; an impact during END_GAME still shows its
			// effects.
			if(Level.instance.StageState == Level.EGameState.MODE_NORMAL)
			{
				System.Collections.Generic.List<MonsterManager.CMonsterDistPair> _lMonsters = new System.Collections.Generic.List<MonsterManager.CMonsterDistPair> ();
				MonsterManager.instance.GetMonstersInRange(ref _lMonsters, m_vPostion, _MeteorRange);
			
				if(_lMonsters.Count > 0 )
				{
					for (int i=0;i<_lMonsters.Count;i++)
					{
						// The achievement counts only hits that return true, and never on bonus
						// stages.
						if(_lMonsters[i].m_COObj.Hit(_MeteorPower))
						if(!Level.instance.IsBonusStage)
							JDAchievements.instance.EvMeteorKilledMonster();
					}
					_lMonsters.Clear();
				}
			}
			
			// Leaving FALLING makes this impact branch run once.
			m_eMeteorState = EMeteorState.FADE_OUT;
		}
	
		if(_FxFlames)
		{
			m_GOFxFlames.transform.position	= m_vPostion + m_vFxFlamesOffest;
		}
	}
	void UpdateFadeOut()
	{
		m_fFadeTimer			-= LogicManager.deltaTime;
		if(m_fFadeTimer > 0)
		{
			// Alpha falls linearly: with _FadeTime 0.5 and 0.25 left it is 0.5; reading .material
			// gives each renderer its own material instance.
			m_Color.a	 = m_fFadeTimer / _FadeTime;
			foreach (MeshRenderer mr  in m_MeshRenderers) 
			{
				mr.material.SetColor("_Color", m_Color);
			}
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	
	public void SetStartEnd(Vector3 vRightTop, float fAngle)
	{
		m_vDestPos	= transform.position;
		
		
		// a is the x distance to vRightTop, so the start x equals vRightTop.x; fAngle is in
		// radians.
		float a		= vRightTop.x - m_vDestPos.x;
		float tanGa	= Mathf.Tan(fAngle) * a;
		float b		= tanGa + m_vDestPos.z;
		
		m_vStartPos.x	= m_vDestPos.x + a;
		m_vStartPos.z	= b;
		
		// Normalizing then scaling puts the start on a sphere around the world origin with radius
		// |vRightTop|+0.5.
		m_vStartPos.Normalize();
		
		m_vStartPos *=( vRightTop.magnitude + 0.5f);
		m_vPostion		= m_vStartPos;
		
		m_vDir			= m_vDestPos - m_vStartPos;
		
		transform.position	= m_vPostion;
		
		 // Flight time scales with the squared ratio of path length to |vRightTop|, so a path half
		 // as long takes a quarter of _FlyTime.
		 m_fFlyTimer = m_vDir.sqrMagnitude / vRightTop.sqrMagnitude * _FlyTime;
		 m_fFlyTime = m_fFlyTimer;
	}
	
	public void Save (string strCoinName)
	{
	}
	
	
	public void LoadCoin (string strCoinName)
	{
	}
}
