/*
 * Runs a button that stays active only once the last stage is completed, showing either the gems
 * still missing or "Launch". With no gems left, a click ends the game and loads the EndGame stage.
 * Otherwise a click toggles an info dialog with sounds, and a mouse press anywhere closes it once
 * it is active. When the last stage was just unlocked, Awake shows the dialog after
 * _WaitTimeToLaunch seconds, and clicks do not toggle it until then.
 */
using UnityEngine;

[AddComponentMenu("Scripts/GUI/BackToMainMenu")]
public class BtnLaunchEndGame : MonoBehaviour
{
	public TextMesh _Text;
	public DialogInOut _DialogAnim;
	public float _WaitTimeToLaunch = 0.5f;
	public AudioSource _SfxStoryShow;
	public AudioSource _SfxStoryHide;
	public AudioSource _SfxStoryClick;
	private int m_nNumGemsLeft;
	private bool m_bVisibleInfo;
	private bool m_bFirstTime;

    private void EvClick()
    {
    	if (m_nNumGemsLeft <= 0)
    	{
			AudioSource coAudio = GetComponentInChildren<AudioSource>();
			if (coAudio)
				coAudio.Play();
			// The game is finished: JD_H04 is saved before the reset that keeps the achievements;
			// the reset clears the target scene key, so it is set after.
			JDAchievements.instance.EvEndGame();
			InitSaveGame.InitEngGame();
	        SecurePrefs.SetString("LoadingStageName", "EndGame");
			GUILoadingScreen2.instance.ActivateFadeIn();
    	}
    	else if (!m_bFirstTime)
        {
        	// Returning here keeps the show check below from reopening the dialog on the same
        	// click.
        	if (m_bVisibleInfo && _DialogAnim.IsActive)
			{
				_SfxStoryHide.Play();
				_SfxStoryClick.Play();
				m_bVisibleInfo = false;
				_DialogAnim.Visible = m_bVisibleInfo;
				return;
			}

        	if (!m_bVisibleInfo && !_DialogAnim.Visible)
			{
				m_bVisibleInfo = true;
				_SfxStoryShow.Play();
				_SfxStoryClick.Play();
				_DialogAnim.Visible = m_bVisibleInfo;
			}
		}
    }

    private void Awake()
    {
		if (SecurePrefs.GetInt("CompletedLastStage", 0) == 1)
		{
			// With 8 gameplay stages the target is 8*10 = 80, so a gem total of 75 leaves 5 and
			// shows "Gems To Go: 5"; a total of 80 or more leaves zero or less and shows "Launch".
			m_nNumGemsLeft = StagesNames.NumGameplayStages()*10 - SecurePrefs.GetInt("TotalGemHiScore", 0);
			if (m_nNumGemsLeft > 0)
			{
				_Text.text = "Gems\nTo Go:\n" + m_nNumGemsLeft.ToString();
			}
			else
			{
				_Text.text = "Launch";
			}
			
        	if (SecurePrefs.GetInt("JustUnlockedLastStage", 0) == 1)
        	{
        		m_bFirstTime = true;
        		// The flag is cleared at once, so the delayed first showing happens on this load
        		// only.
        		SecurePrefs.SetInt("JustUnlockedLastStage", 0);
        		Invoke("ShowFirstTime", _WaitTimeToLaunch);
        	}
		}
		else
		{
			// Before the last stage is completed, the whole button hierarchy is deactivated.
			gameObject.SetActiveRecursively(false);
		}
    }

	private void Update ()
    {
		if (m_bVisibleInfo && Input.GetMouseButtonDown(0) && _DialogAnim.IsActive)
		{
			_SfxStoryHide.Play();
			_SfxStoryClick.Play();
			m_bVisibleInfo = false;
			_DialogAnim.Visible = m_bVisibleInfo;
		}
    }

	void ShowFirstTime()
	{
		m_bVisibleInfo = true;
		_SfxStoryShow.Play();
		_DialogAnim.Visible = m_bVisibleInfo;
		m_bFirstTime = false;
	}
}
