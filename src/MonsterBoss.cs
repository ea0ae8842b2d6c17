/*
 * A boss variant of Monster that announces its creation and death through static events, plays a
 * laugh when it appears and whenever it finishes eating, and keeps a health bar showing remaining
 * armor. It eats gems from one pool at a time: TakeGem starts a pause and fixes the pool, then
 * UpdateTakingGems pulls the next gem each time the pause runs out until the pool is empty. When
 * killed with a dying animation set, EvKilled only starts that animation, and UpdateAnimDie
 * finishes the death once it stops playing.
 */
using UnityEngine;
using System;


[AddComponentMenu("Scripts/Stage/Monster Boss")]
public class MonsterBoss : Monster {

	//DELEGATE
	public delegate void delegateMonsterBoss( MonsterBoss coBoss );
	/// <summary>
	/// Raised from Start, after base.Start has run.
	/// </summary>
	public static event delegateMonsterBoss EventBossCreated;
	/// <summary>
	/// Raised either at once by EvKilled or, when a dying animation is used, by UpdateAnimDie after
	/// the boss has been removed.
	/// </summary>
	public static event delegateMonsterBoss EventBossKilled;
	
	//VARIABLES
	public SoundManager.ESoundID			SfxLaugh					= SoundManager.ESoundID.ENEMY_BOSS_LAUGH;	// gets played when the boss appears and when it changes target
	public SoundManager.ESoundID			_SfxHit1					= SoundManager.ESoundID.ENEMY_BOSS_HIT2;	// gets played when boss takes damage
	
    public GameObject						_AnimDieing					= null;										// Animation when the boss dies
    public AnimationCurve					_AnimCurve					= null;
	public Animation						_BossAnimation				= null;										// The animation of the boss
	
	/// <summary>
	/// Cooldown for hit sounds only, separate from m_PrivateData.m_fTimer, which paces gem eating;
	/// MyLogicUpdate counts it down.
	/// </summary>
	private float							m_fTimer					= 0.0f;

    private GameObject						m_GOAnimDying				= null;

	public float							TimeBtwEating				= 1.0f;
	public float							_PowerLightDamage			= 0.10f;

	public float							_TimeToPlaySfx				= 2.0f;
	public float							_AnimAngleRot				= 60.0f;
	public float							_AnimAngleRotSpeed			= 20.0f;

    private MyProgressBar					m_COHealthBar				= null;
	/// <summary>
	/// Health bar position captured in Awake; later positions are this plus the draw offset.
	/// </summary>
	private Vector3							m_vHealthBarPos;
	
	/// <summary>
	/// The pool being eaten from, set by the first grab from walking and cleared when that pool
	/// runs empty.
	/// </summary>
	private GemsPool						m_COCurrGemsPool			= null;

	//PROPERTIES
	public override float Radius {
		set {
			m_fRadius = value;
		}
		get {
			return m_fRadius;
		}
	}
	
	public override SoundManager.ESoundID sfxHit {
		// Throttles hit sounds: one is returned at most once per _TimeToPlaySfx seconds, and
		// SILENCE in between. Range(0,10) yields 0 to 9, so each of the two sounds has an even
		// chance; with the default 2, hits 0.5 s apart give one sound, then silence for 2 s.
		get {
			if( m_fTimer <= 0.0f ) {
				m_fTimer = _TimeToPlaySfx;
				if( UnityEngine.Random.Range( 0,10 ) >= 5 ) {
					return _SfxHit1;
				}
				return SfxHit;
			}
			
			return SoundManager.ESoundID.SILENCE;
		}
	}
	
	//END PROPERTIES
	
	public override void Awake() {
      	base.Awake();
		m_COHealthBar = GetComponentInChildren<MyProgressBar>( );
		if( m_COHealthBar ) {
			m_vHealthBarPos = m_COHealthBar.transform.position;
		}
		
		SoundManager.instance.PlaySound( SfxLaugh );
		
		// Shifts effects spawned on the boss slightly on x and z.
		m_vOffsetForFX.x = -0.25f;
		m_vOffsetForFX.z = -0.25f;
	}
	
	public override void Start() {
		base.Start();
		
		if( EventBossCreated != null ) {
			EventBossCreated( this );
		}
	}

	public override void MyLogicUpdate() {
        if (!m_bCanUpdate)
            return;
        
		if( m_fTimer > 0.0f ) {
			m_fTimer -= LogicManager.deltaTime;
		}
		
		base.MyLogicUpdate();

        if (m_COHealthBar) {
            // With a skinned mesh the bar is left where it is; otherwise it follows the draw
            // offset from its starting point.
            if (!m_SkinnedMeshRenderer) {
                m_COHealthBar.transform.position = m_vHealthBarPos + m_PrivateData.m_vDrawPos;
            }

            // Fraction of armor left, e.g. 50 of 200 gives 0.25.
            m_COHealthBar.Value = m_PrivateData.m_fDestArmor / Armor;
        }
    }

	public override bool TakeGem( GameObject gem,GemsPool pool ) {
		// Accepts a gem only while alive and visible, and only when walking or when the previous
		// eating pause has ended (UpdateTakingGems sets the timer to exactly 0). Returns true when
		// the gem was taken.
		if( 
			m_PrivateData.m_bIsKilled == false
			&& m_PrivateData.m_bVisible
		) {
			if( 
				m_PrivateData.m_eMonsterState == EMonsterState.MOVING
				|| ( m_PrivateData.m_eMonsterState == EMonsterState.TAKING_GEM && m_PrivateData.m_fTimer == 0.0f )
			) {
				GemTaken coGemTaken = new GemTaken(this,gem,pool);
				m_vGemsTaken.Add( coGemTaken );
				// Every grab restarts the pause; only the first, from walking, fixes the pool, and
				// later grabs keep the pool set by that first one.
				m_PrivateData.m_fTimer				= TimeBtwEating;
				if( m_PrivateData.m_eMonsterState == EMonsterState.MOVING ) {
					m_PrivateData.m_eMonsterState		= EMonsterState.TAKING_GEM;
					m_COCurrGemsPool					= pool;
				}
				return true;
			}
		}
		return false;
	}
	
	public override void UpdateTakingGems() {
		// Once the pause ends, the timer is clamped to 0 so TakeGem accepts the next gem; that
		// call restarts the pause. With TimeBtwEating 1 the boss takes one gem per second until
		// the pool is empty, then walks on and laughs.
		m_PrivateData.m_fTimer -= LogicManager.deltaTime;

		if( m_PrivateData.m_fTimer <= 0.0f ) {
			m_PrivateData.m_fTimer	= 0.0f;
			if( m_COCurrGemsPool.NumGemsInThePool <= 0 )
			{
				m_PrivateData.m_eMonsterState	= EMonsterState.MOVING;
				SoundManager.instance.PlaySound( SfxLaugh );
				m_COCurrGemsPool				= null;
			}else {
				GameObject goGem = m_COCurrGemsPool.TakeGem();
				TakeGem( goGem,m_COCurrGemsPool );
			}
		}
		
		// Armor reaching exactly 0 while eating triggers the kill here.
		if( m_PrivateData.m_fDestArmor == 0.0f ) {
			EvKilled();
		}
	}
	
	public override void RestoreHealth() {
		//The boss don't restore Health 
	}

	
	protected override void DropGems() {
		// Returns each eaten gem to the pool it came from and tells the gem it was dropped by a
		// boss; clearing the list makes a second call do nothing.
		if( m_vGemsTaken.Count == 0 ) {
			return;
		}
		
		for( int i=0; i<m_vGemsTaken.Count; ++i ) {
			GemTaken coGemTaken = m_vGemsTaken[i];
			
			coGemTaken.m_COPool.onMonsterDropGem( coGemTaken.m_GOGemTaken,coGemTaken.m_COGemTaken );
			coGemTaken.m_COGemTaken.EvBossDrop( Vector3.zero,this );
		}
		
		m_vGemsTaken.Clear();
	}
	
	public override void OnDrawGizmos() {
		Gizmos.DrawWireSphere( this.Position, m_fRadius);
	}
	
	public override void EvEndGame() {
		base.EvEndGame();
	}
	
	protected override void EvKilled() {

		// The dying object is parented to the boss at local zero, the model and health bar are
		// hidden, and the state becomes ANIM_DIE.
		if(_AnimDieing) {
			m_GOAnimDying = Instantiate(_AnimDieing, Vector3.zero, Quaternion.identity) as GameObject;
			m_GOAnimDying.transform.parent = m_COTransform;
			m_GOAnimDying.transform.localPosition = Vector3.zero;
			
			m_PrivateData.m_eMonsterState = EMonsterState.ANIM_DIE;
			MonsterManager.instance.EvMonsterStartDying( this );
			
            _GOMonster.SetActiveRecursively(false);

            if (m_COHealthBar)
            {
                m_COHealthBar.gameObject.SetActiveRecursively(false);
            }
        }
		else {
			base.EvKilled();
			
			if( EventBossKilled != null ) {
				EventBossKilled( this );
			}
		}
	}
	
	protected override void UpdateAnimDie() {
        // Runs the whole death sequence once the dying animation stops, including dropping eaten
        // gems and notifying the wave, then raises EventBossKilled last, after removal.
        if (!m_GOAnimDying.animation.isPlaying) {
            MonsterManager.instance.EvMonsterEndDying(this);
            EmitFxDie();
            GameStatus.instance.EvKillMonster(this);
            DropGems();

			m_COParentWave.EvMonsterKilled(this);
            DestroyAndRemoveFromManager();
			
			if( EventBossKilled != null ) {
				EventBossKilled( this );
			}
        }
	}

	public override void SetAnimWalkNormalizedTime( float fNormalizedTime ) {
		// Sets the clip to the requested normalized time plus one logic step at its normalized
		// speed.
		_BossAnimation[_BossAnimation.clip.name].normalizedTime = fNormalizedTime + _BossAnimation[_BossAnimation.clip.name].normalizedSpeed * LogicManager.deltaTime;
	}
}
