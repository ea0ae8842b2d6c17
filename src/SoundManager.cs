using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The stage's sound effects: a table of clips by id, each played through its own AudioSource
/// on this object.
/// </summary>
[AddComponentMenu("Scripts/Managers/SoundManager")]
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;
	
	public enum ESoundID
	{
		SILENCE,
		
		STAGE_COIN_DROP,
		STAGE_COIN_TAKE,
		STAGE_GEM_TAKE,
		STAGE_POWERUP_DROP,
		STAGE_TOWER_MENU_SHOW,
		STAGE_LOST,
		
		GEM_DROPED,
		GEM_TAKE_MONSTER,
		
		ENEMY_BOSS_LAUGH,
		ENEMY_BOSS_HIT2,
		
		START_POWER_UP,
		POWERUP_TAKE,
		POWERUP_START_EARTHQUAKE,
		METEOR_HIT_GROUND,
	}
	
	/// <summary>
	/// One entry of the table: the clip played for an id.
	/// </summary>
	[System.Serializable]
	public class SoundData
	{
		public ESoundID		_SoundId;
		public AudioClip	_Sound;
		
		AudioSource m_COAudio;
		
		public void Init(GameObject goOwner)
		{
			m_COAudio = goOwner.AddComponent<AudioSource>();
			m_COAudio.playOnAwake = false;
			m_COAudio.loop = false;
			m_COAudio.clip = _Sound;
		}
		
		public void Play()
		{
			m_COAudio.Play();
		}
		
		public void Stop()
		{
			m_COAudio.Stop();
		}
	}
	
	public SoundData[]	_Sounds = new SoundData[0];
	/// <summary>
	/// False mutes: PlaySound then plays nothing.
	/// </summary>
	public bool			_Enabled = true;
	
	Dictionary<ESoundID, SoundData> m_vHashSounds = new Dictionary<ESoundID, SoundData>();
	
	#region Unity
	void Awake()
	{
		if (instance != null)
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);
		
		instance = this;
		
		// Each _SoundId must be unique in _Sounds.
		for (int i = 0; i < _Sounds.Length; ++i)
		{
			_Sounds[i].Init(gameObject);
			m_vHashSounds.Add(_Sounds[i]._SoundId, _Sounds[i]);
		}
	}
	#endregion
	
	#region Methods
	/// <summary>
	/// Plays the sound of the id from its start; SILENCE plays nothing.
	/// </summary>
	public void PlaySound(ESoundID eSoundId)
	{
		if (!_Enabled || eSoundId == ESoundID.SILENCE)
			return;
		
		if (m_vHashSounds.ContainsKey(eSoundId))
			m_vHashSounds[eSoundId].Play();
		else
			Debug.LogError("No sound " + eSoundId + " in the SoundManager");
	}
	
	public void StopAllSounds()
	{
		for (int i = 0; i < _Sounds.Length; ++i)
			_Sounds[i].Stop();
	}
	#endregion
}
