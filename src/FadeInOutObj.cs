/*
 * Fades the FastGUITextureC on its own GameObject in and out with a five-state machine stepped in
 * Update. Public calls only set the state, m_fTimer and alpha. UpdateFadeIn and UpdateFadeOut then
 * move m_fTimer between 0 and _FadeInOutTime and turn it into alpha, so a fade reversed midway
 * continues from the alpha it had. A finished fade sends EvFadeInEnd or EvFadeOutEnd to the
 * GameObject, and a finished fade-out also turns off this component or the whole object, as
 * _FadeOutAction says.
 */
using UnityEngine;

public class FadeInOutObj : MonoBehaviour {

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

    EObjState m_eObjState;
    EObjState m_eObjNextState;
    float m_fTimer;
    /// <summary>
    /// Counts up from minus the requested delay; the queued fade starts once it reaches 0.
    /// </summary>
    float m_fDelayTimer;
    float m_fBaseBlend;
    Color m_COCOlor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Renderer m_CORenderer;
    FastGUITextureC m_COFastGUI;

    /// <summary>
    /// The getter returns false only in HIDE; the setter's true starts a fade-in and false a
    /// fade-out.
    /// </summary>
    public bool Visible {
        get {
            if (m_eObjState == EObjState.HIDE)
                return false;
            return true;
        }

        set {
            if (value) {
                // No timer reset is needed: in HIDE m_fTimer is already 0, since UpdateFadeOut and
                // HideObj both leave it there.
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
                }
            }
        }
    }
    
	// Use this for initialization
	void Awake () {
        m_fBaseBlend = m_COCOlor.a;
        // Every alpha write goes through this reference, so a FastGUITextureC must sit on the same
        // GameObject.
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

        // Clamping makes the final frame write exactly the peak alpha and leaves the timer where a
        // later fade-out begins.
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

        // Clamping to 0 makes the last frame write alpha 0 and leaves the timer at 0 for a later
        // fade-in from HIDE.
        if (m_fTimer <= 0.0f) {
            m_fTimer = 0.0f;
            m_eObjState = EObjState.HIDE;

            switch (_FadeOutAction) {
                case EFadeOutAction.ACTIVE_FALSE:
                    gameObject.SetActiveRecursively(false);
                    break;
                case EFadeOutAction.ENABLED_FALSE:
                    enabled = false;
                    break;
            }

            gameObject.SendMessage("EvFadeOutEnd", SendMessageOptions.DontRequireReceiver);
        }
        

        m_COCOlor.a = m_fBaseBlend * (m_fTimer/_FadeInOutTime);
        m_COFastGUI.UpdateColor(m_COCOlor);
    }

    public void StartDelayFadeIn(float fTime) {

        m_fTimer = 0.0f;
        m_COCOlor.a = 0.0f;
        m_COFastGUI.UpdateColor(m_COCOlor);

        // Stored negative for UpdateDelayAction to count up to 0; e.g. 1.5 fires after 1.5 s of
        // frame time, while 0 or less fires on the first Update.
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
        // The Start call replaces DELAY_ACTION, so this fires once; the fade itself advances from
        // the next frame.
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
        
        // Only a fade-in from rest restarts at alpha 0; from FADE_OUT or DELAY_ACTION the timer is
        // kept and the fade continues from it.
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

        // From ACTIVE the timer already equals _FadeInOutTime, left there by UpdateFadeIn or
        // ShowObj, so only HIDE needs the reset.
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
    /// Hides at once, with no fade and no EvFadeOutEnd.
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

    public void ShowObj() {
        m_eObjState = EObjState.ACTIVE;
        m_fTimer = (_FadeInOutTime);
        m_COCOlor.a = 1.0f;
        m_COFastGUI.UpdateColor(m_COCOlor);
        // ACTIVE needs no per-frame work, so the component is switched off while shown.
        enabled = false;
        gameObject.active = true;
    }
}
