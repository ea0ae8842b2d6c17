/*
 * Runs a timer-driven fade state machine that writes each alpha to two targets: the "_Color" of
 * the material on the child named "Price", and every FastGUITextureC listed in _COFastGUI, so the
 * label and the icon textures stay in step. m_fTimer moves between 0 and _FadeInOutTime while
 * fading and is kept across a reversal, so a fade turned around midway resumes from its current
 * alpha. Completed fades send EvFadeInEnd or EvFadeOutEnd. A completed fade-out or HideObj turns
 * off this component or the whole object, as _FadeOutAction selects.
 */
using UnityEngine;

public class FadeInOutTowerIcon : MonoBehaviour {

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
    float m_fDelayTimer;
    float m_fBaseBlend;
    Color m_COCOlor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    Renderer m_CORenderer;
    /// <summary>
    /// Set in the inspector; an empty array just skips the texture loops, but each listed entry
    /// must be assigned, since every alpha write calls UpdateColor on it.
    /// </summary>
    public FastGUITextureC[] _COFastGUI;
    /// <summary>
    /// Found in Awake, so Visible and the fades can only be used after Awake has run; its renderer
    /// receives the same alpha as the textures.
    /// </summary>
    GameObject m_GOPrice;

    /// <summary>
    /// False only in HIDE. Setting true from HIDE starts a fade-in at alpha 0 and from FADE_OUT
    /// reverses it in place, while false turns ACTIVE or FADE_IN into a fade-out; DELAY_ACTION
    /// ignores both values.
    /// </summary>
    public bool Visible {
        get {
            if (m_eObjState == EObjState.HIDE)
                return false;
            return true;
        }

        set {
            if (value) {
                if (m_eObjState == EObjState.HIDE) {
                    m_COCOlor.a = 0.0f;
                    // m_fTimer needs no reset here, since it is 0 in HIDE after UpdateFadeOut or
                    // HideObj.
                    m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
                    
                    for(int a = 0; a < _COFastGUI.Length; a++) {
                        _COFastGUI[a].UpdateColor(m_COCOlor);
                    }
                    
                    enabled = true;
                    gameObject.SetActiveRecursively(true);
                    m_eObjState = EObjState.FADE_IN;
                }
                else if (m_eObjState == EObjState.FADE_OUT) {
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
    void Awake() {
        m_fBaseBlend = m_COCOlor.a;

        // If no child named "Price" is found, FindChild returns null and this line throws.
        m_GOPrice = transform.FindChild("Price").gameObject;
    }

    // Update is called once per frame
    void Update() {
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

        // Clamped so the last frame writes the full alpha and a later fade-out starts from the
        // top.
        if (m_fTimer >= _FadeInOutTime) {
            m_fTimer = _FadeInOutTime;
            m_eObjState = EObjState.ACTIVE;

            gameObject.SendMessage("EvFadeInEnd", SendMessageOptions.DontRequireReceiver);
        }


        // Example: _FadeInOutTime 0.2 and m_fTimer 0.15 give alpha 0.75, written to the price
        // material and to all textures alike.
        m_COCOlor.a = m_fBaseBlend * (m_fTimer / _FadeInOutTime);

        m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
        
        for(int a = 0; a < _COFastGUI.Length; a++) {
            _COFastGUI[a].UpdateColor(m_COCOlor);
        }
    }

    void UpdateFadeOut() {


        m_fTimer -= Time.deltaTime;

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


        m_COCOlor.a = m_fBaseBlend * (m_fTimer / _FadeInOutTime);
        m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
        
        for(int a = 0; a < _COFastGUI.Length; a++) {
            _COFastGUI[a].UpdateColor(m_COCOlor);
        }
    }

    public void StartDelayFadeIn(float fTime) {

        m_fTimer = 0.0f;
        m_COCOlor.a = 0.0f;
        m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
        for(int a = 0; a < _COFastGUI.Length; a++) {
            _COFastGUI[a].UpdateColor(m_COCOlor);
        }

        // Counted up to 0 by UpdateDelayAction; e.g. 0.5 starts the fade after 0.5 s of frame
        // time, and 0 or less starts it on the first Update.
        m_fDelayTimer = -fTime;
        m_eObjNextState = EObjState.FADE_IN;
        m_eObjState = EObjState.DELAY_ACTION;

        enabled = true;
        gameObject.SetActiveRecursively(true);
    }

    public void StartDelayFadeOut(float fTime) {

        m_fTimer = _FadeInOutTime;
        m_COCOlor.a = 1.0f;
        m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
        for(int a = 0; a < _COFastGUI.Length; a++) {
            _COFastGUI[a].UpdateColor(m_COCOlor);
        }
        m_fDelayTimer = -fTime;
        m_eObjNextState = EObjState.FADE_OUT;
        m_eObjState = EObjState.DELAY_ACTION;
        enabled = true;
        gameObject.SetActiveRecursively(true);
    }

    public void UpdateDelayAction() {

        m_fDelayTimer += Time.deltaTime;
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

        // From FADE_OUT or DELAY_ACTION the timer and alpha are kept, so the fade-in resumes from
        // them rather than from 0.
        if (m_eObjState == EObjState.ACTIVE || m_eObjState == EObjState.HIDE) {
            m_fTimer = 0;
            m_COCOlor.a = 0.0f;
            m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
            for(int a = 0; a < _COFastGUI.Length; a++) {
                _COFastGUI[a].UpdateColor(m_COCOlor);
            }
        }

        m_eObjState = EObjState.FADE_IN;
        gameObject.SetActiveRecursively(true);
        enabled = true;
    }

    public void StartFadeOut() {

        // From ACTIVE m_fTimer already equals _FadeInOutTime, so only HIDE needs resetting to full
        // alpha.
        if (m_eObjState == EObjState.HIDE) {
            m_fTimer = _FadeInOutTime;
            m_COCOlor.a = 1.0f;
            m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
            for(int a = 0; a < _COFastGUI.Length; a++) {
                _COFastGUI[a].UpdateColor(m_COCOlor);
            }
        }
        m_eObjState = EObjState.FADE_OUT;
        gameObject.SetActiveRecursively(true);
        enabled = true;
    }

    /// <summary>
    /// Instant hide with no fade and no EvFadeOutEnd; the timer of 0 matches what a later fade-in
    /// from HIDE expects.
    /// </summary>
    public void HideObj() {
        m_eObjState = EObjState.HIDE;
        m_fTimer = 0.0f;
        m_COCOlor.a = 0.0f;
        m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
        for(int a = 0; a < _COFastGUI.Length; a++) {
            _COFastGUI[a].UpdateColor(m_COCOlor);
        }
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
        m_GOPrice.renderer.material.SetColor("_Color", m_COCOlor);
        for(int a = 0; a < _COFastGUI.Length; a++) {
            _COFastGUI[a].UpdateColor(m_COCOlor);
        }
        // ACTIVE needs no Update work, so the component is switched off while fully shown.
        enabled = false;
        gameObject.active = true;
    }
}
