/*
 * Shows story objects one at a time. AddStory clones a story under this object and shows it at
 * once when idle, locking StageSelector input; otherwise it queues the clone. Animation events
 * relayed by PlanetStory move the state. The end of the fade-in makes it ACTIVE, and a click then
 * starts the fade-out. The end of the fade-out destroys the story and either shows the next queued
 * one or returns to HIDE and releases input.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlanetStoryPlayer : MonoBehaviour {
	
	private GameObject m_GOCurrentStory;
	private float m_fTimer = 0.0f;
	public float _TimeScaleInOut = 0.5f;
	private enum EState
	{
		HIDE = 0,
		SCALE_IN,
		ACTIVE,
		SCALE_OUT
	}
	
	public static PlanetStoryPlayer instance;
	
	
	private List<GameObject> m_vStoryQueue = new List<GameObject>();
	private EState m_eState = EState.HIDE;
	private Vector3 m_vInitScale = new Vector3();
	
	
	public AudioSource _SfxStoryShow;
	public AudioSource _SfxStoryHide;
	public AudioSource _SfxStoryClick;
	
	
	void Awake()
	{
		// A second instance only logs an error; the last one to wake becomes instance.
		if(instance != null)
		{
			Debug.LogError("Juz jest instancja PlanetStoryPlayer !!!!");	
		}
		
		instance = this;
	}
	
	void Update()
	{
		switch(m_eState)
		{
		case EState.HIDE:
			break;
		case EState.SCALE_IN:
			break;
		case EState.SCALE_OUT:
			break;
		case EState.ACTIVE:
			UpdateShow();
			break;
		}
	}
	
	private void UpdateScaleIn()
	{
		m_fTimer+= Time.deltaTime;
		
		if(m_fTimer >= _TimeScaleInOut)
		{
			m_eState = EState.ACTIVE;
			m_fTimer = _TimeScaleInOut;	
		}
		
		m_GOCurrentStory.transform.localScale = m_vInitScale * (m_fTimer/_TimeScaleInOut);
	}
	
	private void UpdateScaleOut()
	{
		m_fTimer-= Time.deltaTime;
		
		if(m_fTimer <= 0.0f)
		{
			m_GOCurrentStory.transform.localScale = Vector3.zero;
			Destroy(m_GOCurrentStory);
			m_fTimer = 0.0f;
			
			if(m_vStoryQueue.Count > 0)
			{
				InitNextStory();
			}
			else
			{
				m_eState = EState.HIDE;
				StageSelector.instance.LockInput = false;
				StageSelector.instance.EvEndStory();
			}
		}
		else
		{
			m_GOCurrentStory.transform.localScale = m_vInitScale * (m_fTimer/_TimeScaleInOut);
		}
	}
	
	private void UpdateShow()
	{
		// GetMouseButtonDown is true only on the press frame, and the state leaves ACTIVE at once,
		// so one click closes one story.
		if (Input.GetMouseButtonDown(0) == true)
		{
			m_eState = EState.SCALE_OUT;
			m_fTimer = _TimeScaleInOut;
			m_GOCurrentStory.animation.Play("PlanetStoryFadeOut");
			_SfxStoryClick.Play();
			_SfxStoryHide.Play();
		}
	}
	
	private void InitNextStory()
	{
		if(m_vStoryQueue.Count > 0)
		{
			m_GOCurrentStory = m_vStoryQueue[0];
			m_vStoryQueue.RemoveAt(0);
			m_vInitScale = m_GOCurrentStory.transform.localScale;
			m_eState = EState.SCALE_IN;
			m_GOCurrentStory.animation.Play("PlanetStoryFadeIn");
			_SfxStoryShow.Play();
		}
	}
	
	public void AddStory(GameObject goStory)
	{
		print("dodalem story" + goStory.name);
		GameObject story = (GameObject)Instantiate(goStory, transform.position, Quaternion.identity);
		story.transform.parent = transform;
		
		// Only the HIDE state starts a story directly; input stays locked while any story shows.
		if(m_eState == EState.HIDE)
		{
			m_GOCurrentStory = story;
			m_vInitScale = m_GOCurrentStory.transform.localScale;
			m_GOCurrentStory.animation.Play("PlanetStoryFadeIn");	
			_SfxStoryShow.Play();
			
			StageSelector.instance.LockInput = true;
			m_eState = EState.SCALE_IN;
		}
		else
		{
			m_vStoryQueue.Add(story);
		}
	}
	
	public void EvAnimEndScaleIn()
	{
		m_eState = EState.ACTIVE;	
	}
	
	public void EvAnimEndScaleOut()
	{
		Destroy(m_GOCurrentStory);	
		
		// The next queued story starts without passing through HIDE, so input stays locked until
		// the queue is empty.
		if(m_vStoryQueue.Count > 0)
		{
			InitNextStory();
		}
		else
		{
			m_eState = EState.HIDE;
			StageSelector.instance.LockInput = false;
			StageSelector.instance.EvEndStory();
		}
	}
}
