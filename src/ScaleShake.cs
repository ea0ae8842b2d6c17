/*
 * Animates a uniform scale through a small state machine. From hidden at the minimum scale it
 * grows to the maximum, plays a decaying wobble around the maximum, then rests as shown until it
 * is shrunk back to the minimum. StartShowing and StartHiding switch the state, and Update
 * advances the current phase every frame and writes the result to localScale through UpdateScale.
 * The grow and shrink rate m_fConstDeltaScale comes from the scale range and the hide/show
 * duration, so every setter of those three values recomputes it.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/ScaleShake")]
public class ScaleShake : MonoBehaviour {
    public enum eHEAD_STATE {
        HEAD_STATE_HIDE = 0,
        HEAD_STATE_SHOWING,
        HEAD_STATE_SHAKING,
        HEAD_STATE_HIDING,
        HEAD_STATE_SHOW
    }
    public delegate void delegateEvVoid();
    public float m_fConstMinScale = 0.0f; 
    public float m_fConstMaxScale = 1.0f; 
    /// <summary>
    /// Peak wobble added to the maximum scale at the start of the shake; it fades linearly to zero
    /// by the end of m_fConstHeadShakeTime.
    /// </summary>
    public float m_fConstMaxAmp = 0.5f; 
    /// <summary>
    /// Seconds for a full grow or shrink, and the divisor of the rate; at zero with max above min
    /// the rate is infinite and the phase ends on its first frame.
    /// </summary>
    public float m_fConstTimeHideShow = 0.1f;
    public float m_fConstHeadShakeTime = 1.0f;
    /// <summary>
    /// Whole sine periods played during one shake.
    /// </summary>
    public float m_fNumShakes = 2; //number of shakes

    /// <summary>
    /// Scale units per second, negative when the maximum is below the minimum, which is why
    /// UpdateShowing and UpdateHiding pick their end test by its sign.
    /// </summary>
    private float m_fConstDeltaScale;
    private float m_fAmp;
    private float m_fShakeTime;
    private float m_fCurrScale;

    private eHEAD_STATE m_eHeadState;

    private Vector3 m_vScale;

    public delegateEvVoid EventEndShowing;
    public delegateEvVoid EventEndHiding;

    /// <summary>
    /// When true, Start snaps to the hidden state at minimum scale; clear it before Start to keep a
    /// scale set earlier, for example by SetVisible.
    /// </summary>
    private bool m_bInitScale = true;

    public float ConstHeadShakeTime {
        set { m_fConstHeadShakeTime = value; }
        get { return m_fConstHeadShakeTime; }
    }

    public Vector3 CurrScale {
        get { return Vector3.one * m_fCurrScale; }
    }

    public Vector3 MaxScale {
        get { return Vector3.one * m_fConstMaxScale; }
    }

    public eHEAD_STATE State {
        get { return m_eHeadState; }
    }

    public bool InitScale {
        get { return m_bInitScale; }
        set { m_bInitScale = value; }
    }

    // Use this for initialization
    void Start() {
        // Example: min 0, max 1, time 0.1 gives 10 scale units per second.
        m_fConstDeltaScale = (m_fConstMaxScale - m_fConstMinScale) / m_fConstTimeHideShow;

        if (m_bInitScale) {
            Reset();
            UpdateScale();
        }
    }

    /// <summary>
    /// Sets the tuning values at once and returns to hidden; the frame count is stored as the
    /// duration that the per-frame steps multiply against Time.deltaTime.
    /// </summary>
    void Init(int nFramesHideShow, float fMaxAmpl, float fDeltaTime, float fMaxScale, float fShakeTime) {
        m_fConstTimeHideShow = nFramesHideShow;
        m_fConstMaxAmp = fMaxAmpl;
        m_fConstMaxScale = fMaxScale;
        m_fConstHeadShakeTime = fShakeTime;
        m_fConstDeltaScale = (m_fConstMaxScale - m_fConstMinScale) / m_fConstTimeHideShow;

        m_eHeadState = eHEAD_STATE.HEAD_STATE_HIDE;
        Reset();
    }

    // Update is called once per frame
    void Update() {
        // The hidden and shown states write nothing, so the transform keeps whatever scale was
        // last written.
        switch (m_eHeadState) {
            case eHEAD_STATE.HEAD_STATE_HIDE:
                break;
            case eHEAD_STATE.HEAD_STATE_HIDING:
                UpdateHiding();
                UpdateScale();
                break;
            case eHEAD_STATE.HEAD_STATE_SHOWING:
                UpdateShowing();
                UpdateScale();
                break;
            case eHEAD_STATE.HEAD_STATE_SHAKING:
                UpdateShaking();
                UpdateScale();
                break;
            case eHEAD_STATE.HEAD_STATE_SHOW:
                break;
        }
    }

    void UpdateScale() {
        m_vScale.x = m_fCurrScale;
        m_vScale.y = m_fCurrScale;
        m_vScale.z = m_fCurrScale;
        transform.localScale = m_vScale;
    }

    float getFramesHideShow() { return m_fConstTimeHideShow; }

    void setFramesHideShow(float fFramesHideShow) {
        m_fConstTimeHideShow = fFramesHideShow;
        m_fConstDeltaScale = (m_fConstMaxScale - m_fConstMinScale) / m_fConstTimeHideShow;
    }

    float getMaxAmplitude() {
        return m_fConstMaxAmp;
    }

    void setMaxAmplitude(float fMaxAmpl) { m_fConstMaxAmp = fMaxAmpl; }

    float getMaxScale() {
        return m_fConstMaxScale;
    }

    void setMaxScale(float fMaxScale) {
        m_fConstMaxScale = fMaxScale;
        m_fConstDeltaScale = (m_fConstMaxScale - m_fConstMinScale) / m_fConstTimeHideShow;
    }

    // Reset
    public void Reset() {
        m_fAmp = m_fConstMaxAmp;
        m_fShakeTime = 0.0f;
        m_fCurrScale = m_fConstMinScale;
        m_eHeadState = eHEAD_STATE.HEAD_STATE_HIDE;
    }

    /// <summary>
    /// Jumps straight to the shown state without animating; localScale changes only when a later
    /// phase writes it.
    /// </summary>
    public void SetVisible() {
        m_fCurrScale = m_fConstMaxScale;
        m_eHeadState = eHEAD_STATE.HEAD_STATE_SHOW;
        m_fAmp = m_fConstMaxAmp;
        m_fShakeTime = 0.0f;
    }

    void UpdateShowing() {
        m_fCurrScale += m_fConstDeltaScale * Time.deltaTime;
        // Clamps an overshoot to the maximum. Example: rate 10, scale 0.95, frame 0.016 gives
        // 1.11, so the scale is set to 1 and the shake begins.
        if (((m_fConstDeltaScale >= 0) && (m_fCurrScale >= m_fConstMaxScale)) || ((m_fConstDeltaScale < 0) && (m_fCurrScale <= m_fConstMaxScale))) {
            m_fCurrScale = m_fConstMaxScale;
            m_eHeadState = eHEAD_STATE.HEAD_STATE_SHAKING;
            m_fAmp = m_fConstMaxAmp;
            m_fShakeTime = Time.deltaTime;
        }
    }

    void UpdateHiding() {
        m_fCurrScale -= m_fConstDeltaScale * Time.deltaTime;
        // Mirror of the showing test; reaching the minimum ends hiding and raises EventEndHiding
        // if anyone subscribed.
        if (((m_fConstDeltaScale >= 0) && (m_fCurrScale <= m_fConstMinScale)) || ((m_fConstDeltaScale < 0) && (m_fCurrScale >= m_fConstMinScale))) {
            m_fCurrScale = m_fConstMinScale;
            m_eHeadState = eHEAD_STATE.HEAD_STATE_HIDE;
            if (EventEndHiding != null)
                EventEndHiding();
        }
    }

    void UpdateShaking() {
        // Scale is max + amp·sin(2π·n·t/T)·(1 − t/T). Example: amp 0.5, n 2, T 1, t 0.125 gives
        // sin(π/2)=1 and decay 0.875, so max + 0.4375.
        m_fCurrScale = m_fConstMaxScale + m_fAmp * Mathf.Sin(2 * Mathf.PI * m_fNumShakes * (m_fShakeTime / m_fConstHeadShakeTime)) * (1 - m_fShakeTime / m_fConstHeadShakeTime);
        m_fShakeTime += Time.deltaTime;
        // The shake ends on exactly the maximum scale so the shown state rests there.
        if (m_fShakeTime >= m_fConstHeadShakeTime) {
            m_fShakeTime = 0.0f;
            m_eHeadState = eHEAD_STATE.HEAD_STATE_SHOW;
            m_fCurrScale = m_fConstMaxScale;
        }
    }

    float getScale() { return m_fCurrScale; }

    /// <summary>
    /// Writes the current scale at once; called while already shown, the next step reaches the
    /// maximum immediately, so only the shake replays.
    /// </summary>
    public void StartShowing() {
        m_eHeadState = eHEAD_STATE.HEAD_STATE_SHOWING;
        UpdateScale();
    }

    /// <summary>
    /// Does not write the scale; the next Update shrinks from the current value, including a
    /// mid-shake one.
    /// </summary>
    public void StartHiding() {
        m_eHeadState = eHEAD_STATE.HEAD_STATE_HIDING;
    }

    public eHEAD_STATE getState() { return m_eHeadState; }

    float getMinScale() { return m_fConstMinScale; }

    void setMinScale(float fMinScale) {
        m_fConstMinScale = fMinScale;
        m_fConstDeltaScale = (m_fConstMaxScale - m_fConstMinScale) / m_fConstTimeHideShow;
    }
}
