/*
 * Fades a range mesh in and out through its material's "_Color" alpha, with timings that switch
 * from a drag profile to a drop profile once EvOnTowerPlace is received. In each state m_fTimer
 * counts up from 0 and alpha is derived from it. For that reason FadeIn and FadeOut convert the
 * current alpha back into a timer, so a fade reversed midway continues from where it was. The mesh
 * renderer and this component are off while hidden, and FadeIn switches them on.
 */
using UnityEngine;

public class FadeInOutTowerRange : MonoBehaviour {

    
    enum EState {
        HIDE,
        FADE_IN,
        ACTIVE,
        FADE_OUT,
    }

    public MeshRenderer _COMeshReneder;
    public float _TimeActive = 1.0f;

    public float _TimeFadeInDrag = 0.25f;
    public float _TimeFadeOutDrag = 0.25f;
    public float _TimeFadeInDrop = 0.25f;
    public float _TimeFadeOutDrop = 1.0f;
    
    float m_fTimer;
    EState m_eState;
    Color m_Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    Material m_COMaterial;
    /// <summary>
    /// Negative means stay ACTIVE until FadeOut; a value of 0 or more makes UpdateActive start a
    /// fade-out after that many seconds.
    /// </summary>
    float m_fTimeActive = -1.0f;
    float m_fTimeFadeIn = 0.25f;
    float m_fTimeFadeOut = 0.25f;

    /// <summary>
    /// True only when fully shown, not during either fade.
    /// </summary>
    public bool IsVisible {
        get {
            return m_eState == EState.ACTIVE;
        }
    }

	void Awake () {
        m_COMaterial = _COMeshReneder.material;
        _COMeshReneder.enabled = false;
        m_COMaterial.SetColor("_Color", m_Color);
        enabled = false;
        m_fTimeActive = _TimeActive;
        m_fTimeFadeIn = _TimeFadeInDrag;
        m_fTimeFadeOut = _TimeFadeOutDrag;
	}
	
	void Update () {
	    switch(m_eState) {
            case EState.HIDE:
                break;
            case EState.FADE_IN:
                UpdateFadeIn();
                break;
            case EState.FADE_OUT:
                UpdateFadeOut();
                break;
            case EState.ACTIVE:
                UpdateActive();
                break;
        }
	}

    void UpdateFadeIn() {

        m_fTimer += Time.deltaTime;

        if (m_fTimer <= m_fTimeFadeIn)
            m_Color.a = (m_fTimer/m_fTimeFadeIn);
        else {
            m_Color.a = 1.0f;
            // Reset so that ACTIVE counts its own duration from 0.
            m_fTimer = 0;
            m_eState = EState.ACTIVE;
        }
        m_COMaterial.SetColor("_Color", m_Color);
    }

    void UpdateFadeOut() {

        m_fTimer += Time.deltaTime;

        if (m_fTimer <= m_fTimeFadeOut)
            m_Color.a = (1.0f - m_fTimer / m_fTimeFadeOut);
        else {
            m_Color.a = 0.0f;
            m_fTimer = 0;
            m_eState = EState.HIDE;
            // Turning off the renderer and component stops drawing and per-frame work until FadeIn
            // turns them back on.
            _COMeshReneder.enabled = false;
            enabled = false;
        }
        m_COMaterial.SetColor("_Color", m_Color);
    }

    void UpdateActive() {
        if(m_fTimeActive >= 0.0f) {
            m_fTimer += Time.deltaTime;
            if(m_fTimer >= m_fTimeActive) {
                m_fTimer = 0;
                m_eState = EState.FADE_OUT;
                m_fTimeActive = -1.0f;
            }
        }
    }

    public void FadeIn() {

        // A plain FadeIn cancels any pending automatic fade-out, so the overload sets its time
        // only after this call.
        m_fTimeActive = -1.0f;

        if (m_eState == EState.HIDE) {
            m_eState = EState.FADE_IN;
            _COMeshReneder.enabled = true;
            enabled = true;
        }
        else if (m_eState == EState.FADE_OUT) {
            // E.g. alpha 0.4 with a 0.25 s fade-in gives timer 0.1, so the fade-in resumes at 0.4.
            m_fTimer = m_Color.a * m_fTimeFadeIn;
            m_eState = EState.FADE_IN;
        }
        else if (m_eState == EState.ACTIVE) {
            // Restarts the active countdown when already shown.
            m_fTimer = 0.0f;
        }
    }

    public void FadeIn(float fActiveTime) {
        FadeIn();
        m_fTimeActive = fActiveTime;
    }

    public void FadeOut() {

        if (m_eState == EState.FADE_IN) {
            // Maps current alpha to fade-out time so the fade-out continues from it; e.g. alpha 0.6
            // with 1 s gives timer 0.4.
            m_fTimer = (1.0f - m_Color.a) * m_fTimeFadeOut;
            m_eState = EState.FADE_OUT;
        }
        else if (m_eState == EState.ACTIVE) {
            m_fTimer = 0.0f;
            m_eState = EState.FADE_OUT;
        }
    }

    public void SwitchState() {
        if (m_eState == EState.FADE_IN || m_eState == EState.ACTIVE)
            FadeOut();
        else
            FadeIn();
    }

    public void EvOnTowerPlace() {
        m_fTimeFadeIn = _TimeFadeInDrop;
        // Changes the durations read by the next fade and by any fade in progress, whose ratio
        // reads these fields every frame.
        m_fTimeFadeOut = _TimeFadeOutDrop;
    }
}
