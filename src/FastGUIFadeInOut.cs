/*
 * Fades the FastGUITextureC on its own GameObject with a timer-driven state machine that starts
 * fully shown. UpdateFadeIn and UpdateFadeOut move m_fTimer between 0 and _FadeInOutTime and map
 * it to alpha. Switching direction keeps the timer, so a reversed fade continues from its current
 * alpha. The delayed starts wait in DELAY_ACTION until UpdateDelayAction fires the queued
 * StartFadeIn or StartFadeOut. At the end of a fade-out, EvFadeOutEnd is sent before
 * _FadeOutAction turns the component or object off.
 */
using UnityEngine;

public class FastGUIFadeInOut : MonoBehaviour {

    public enum EFadeOutAction {
        ENABLED_FALSE,
        ACTIVE_FALSE,
    }
    private enum EObjState {
        HIDE,
        FADE_IN,
        FADE_OUT,
        ACTIVE,
        DELAY_ACTION,
    }

   
    public float _FadeInOutTime = 0.2f;
    public EFadeOutAction _FadeOutAction;

    EObjState m_eObjState = EObjState.ACTIVE;
    EObjState m_eObjNextState = EObjState.ACTIVE;
    float m_fTimer;
    float m_fDelayTimer;
    float m_fBaseBlend;
    Color m_COCOlor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Renderer m_CORenderer;
    FastGUITextureC m_COFastGUI;

    public bool Visible {
        get {
            // A fade-out in progress already reads as not visible, while DELAY_ACTION reads as
            // visible.
            if (m_eObjState != EObjState.HIDE && m_eObjState != EObjState.FADE_OUT)
                return true;
            return false;
        }

        set {
            if (value) {
                // No timer reset: m_fTimer is 0 in HIDE, left there by UpdateFadeOut and HideObj.
                if (m_eObjState == EObjState.HIDE) {
                    m_COCOlor.a = 0.0f;
                    m_COFastGUI.UpdateColor(m_COCOlor);
                    enabled = true;
                    gameObject.SetActiveRecursively(true);
                    m_eObjState = EObjState.FADE_IN;
                }
                else if(m_eObjState == EObjState.FADE_OUT) {
                    m_eObjState = EObjState.FADE_IN;
                }
            }
            else {

                if (m_eObjState == EObjState.ACTIVE || m_eObjState == EObjState.FADE_IN) {
                    m_eObjState = EObjState.FADE_OUT;
                    // ShowObj turns the component off, so the fade needs it on again.
                    enabled = true;
                }
            }
        }
    }
    
	// Use this for initialization
	void Awake () {
        // Matches the initial ACTIVE state, so a fade-out from the start runs the full
        // _FadeInOutTime instead of ending at once.
        m_fTimer = _FadeInOutTime;
        m_fBaseBlend = m_COCOlor.a;
        m_COFastGUI = GetComponent<FastGUITextureC>();
	}
	
	// Update is called once per frame
	void Update () {
        switch (m_eObjState) {
            case EObjState.DELAY_ACTION:
                UpdateDelayAction();
                break;
            case EObjState.ACTIVE:
                break;
            case EObjState.FADE_IN:
                UpdateFadeIn();
                break;
            case EObjState.FADE_OUT:
                UpdateFadeOut();
                break;
            case EObjState.HIDE:
                break;
        }
	}

    void UpdateFadeIn() {

        m_fTimer += Time.deltaTime;

        // Clamped so the last frame writes the exact peak alpha and a later fade-out starts from
        // the top.
        if (m_fTimer >= _FadeInOutTime) {
            m_fTimer = _FadeInOutTime;
            m_eObjState = EObjState.ACTIVE;

            gameObject.SendMessage("EvFadeInEnd", SendMessageOptions.DontRequireReceiver);
        }


        m_COCOlor.a = m_fBaseBlend * (m_fTimer/_FadeInOutTime);

        m_COFastGUI.UpdateColor(m_COCOlor);
    }
    
    void UpdateFadeOut() {


        m_fTimer -= Time.deltaTime;

        if (m_fTimer <= 0.0f) {
            m_fTimer = 0.0f;
            m_eObjState = EObjState.HIDE;

            // Sent before the object is turned off, since an inactive object receives no messages;
            // a listener that starts a new fade keeps it on.
            gameObject.SendMessage("EvFadeOutEnd", SendMessageOptions.DontRequireReceiver);

            if (m_eObjState == EObjState.HIDE) {
                switch (_FadeOutAction) {
                    case EFadeOutAction.ACTIVE_FALSE:
                        gameObject.SetActiveRecursively(false);
                        break;
                    case EFadeOutAction.ENABLED_FALSE:
                        enabled = false;
                        break;
                }
            }
        }


        // A fade started by the message handler is covered too: a StartFadeIn from HIDE has reset
        // the timer to 0, so alpha stays 0, while a StartDelayFadeOut has set it to
        // _FadeInOutTime, so this writes full alpha.
        m_COCOlor.a = m_fBaseBlend * (m_fTimer/_FadeInOutTime);
        m_COFastGUI.UpdateColor(m_COCOlor);
    }

    public void StartDelayFadeIn(float fTime) {

        m_fTimer = 0.0f;
        m_COCOlor.a = 0.0f;
        m_COFastGUI.UpdateColor(m_COCOlor);

        // Counted up to 0 by UpdateDelayAction; e.g. 0.3 waits 0.3 s of frame time, and 0 or less
        // fires on the first Update.
        m_fDelayTimer = -fTime;
        m_eObjNextState = EObjState.FADE_IN;
        m_eObjState = EObjState.DELAY_ACTION;

        enabled = true;
        gameObject.SetActiveRecursively(true);
    }

    public void StartDelayFadeOut(float fTime) {
         
        m_fTimer = _FadeInOutTime;
        m_COCOlor.a = 1.0f;
        m_COFastGUI.UpdateColor(m_COCOlor);
        m_fDelayTimer = -fTime;
        m_eObjNextState = EObjState.FADE_OUT;
        m_eObjState = EObjState.DELAY_ACTION;
        enabled = true;
        gameObject.SetActiveRecursively(true);
    }

    public void UpdateDelayAction() {
        
        m_fDelayTimer += Time.deltaTime;
        // The Start call leaves DELAY_ACTION, so this fires once and the fade advances from the
        // next frame.
        if (m_fDelayTimer >= 0.0f) {
            switch (m_eObjNextState) {
                case EObjState.FADE_IN:
                    StartFadeIn();
                    break;
                case EObjState.FADE_OUT:
                    StartFadeOut();
                    break;
            }
        }
    }

    public void StartFadeIn() {
        
        // From FADE_OUT or DELAY_ACTION the timer is kept, so the fade-in resumes from the current
        // alpha.
        if (m_eObjState == EObjState.ACTIVE || m_eObjState == EObjState.HIDE) {
            m_fTimer = 0;
            m_COCOlor.a = 0.0f;
            m_COFastGUI.UpdateColor(m_COCOlor);
        }

        m_eObjState = EObjState.FADE_IN;
        gameObject.SetActiveRecursively(true);
        enabled = true;
    }

    public void StartFadeOut() {

        // From ACTIVE the timer already equals _FadeInOutTime, so only HIDE needs the reset to
        // full alpha.
        if (m_eObjState == EObjState.HIDE) {
            m_fTimer = _FadeInOutTime;
            m_COCOlor.a = 1.0f;
            m_COFastGUI.UpdateColor(m_COCOlor);
        }
        m_eObjState = EObjState.FADE_OUT;
        gameObject.SetActiveRecursively(true);
        enabled = true;
    }

    /// <summary>
    /// Hides at once, without a fade or EvFadeOutEnd.
    /// </summary>
    public void HideObj() {
        m_eObjState = EObjState.HIDE;
        m_fTimer = 0.0f;
        m_COCOlor.a = 0.0f;
        m_COFastGUI.UpdateColor(m_COCOlor);
        switch (_FadeOutAction) {
            case EFadeOutAction.ACTIVE_FALSE:
                gameObject.active = false;
                break;
            case EFadeOutAction.ENABLED_FALSE:
                enabled = false;
                break;
        }
    }

    /// <summary>
    /// Shows at once at full alpha; the timer is set to match so that a later fade-out starts from
    /// the top.
    /// </summary>
    public void ShowObj() {
        m_eObjState = EObjState.ACTIVE;
        m_fTimer = (_FadeInOutTime);
        m_COCOlor.a = 1.0f;
        m_COFastGUI.UpdateColor(m_COCOlor);
        enabled = false;
        gameObject.active = true;
    }
}
