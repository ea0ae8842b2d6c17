/*
 * Makes a mesh blink by looping its material "_Color" alpha through fade-in, hold and fade-out,
 * each phase timing itself with m_fTimer from 0. With _EnableOnAwake false it stays hidden until
 * Activate starts the loop.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class ItemBlinking : MonoBehaviour {


    enum EState {
        HIDE,
        FADE_IN,
        ACTIVE,
        FADE_OUT,
    }

    public float _TimeFadeIn = 0.5f;
    public float _TimeActive = 1.0f;
    public float _TimeFadeOut = 0.5f;

    public bool _EnableOnAwake = true;
    float m_fTimer;
    EState m_eState;
    Color m_Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    MeshRenderer m_COMeshReneder;
    Material m_COMaterial;

    void Awake() {
        m_COMeshReneder = GetComponent<MeshRenderer>();
        m_COMaterial = m_COMeshReneder.material;
        m_COMeshReneder.enabled = _EnableOnAwake;
        enabled = _EnableOnAwake;
        if (_EnableOnAwake)
            m_eState = EState.FADE_IN;

        m_Color.a = 0.0f;
        m_COMaterial.SetColor("_Color", m_Color);
    }

    public void OnEnable() {
        print("On Enable");
        // Each enable restarts the cycle from alpha 0 and timer 0; with _EnableOnAwake false the
        // state is left as it was.
        if (_EnableOnAwake)
            m_eState = EState.FADE_IN;

        m_Color.a = 0.0f;
        m_COMaterial.SetColor("_Color", m_Color);
        m_fTimer = 0;
    }

    void Update() {
        switch (m_eState) {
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

        // E.g. _TimeFadeIn 0.5 and timer 0.25 give alpha 0.5; the defaults make one full cycle
        // about 2 s long.
        if (m_fTimer <= _TimeFadeIn)
            m_Color.a = (m_fTimer / _TimeFadeIn);
        else {
            m_Color.a = 1.0f;
            m_fTimer = 0;
            m_eState = EState.ACTIVE;
        }
        m_COMaterial.SetColor("_Color", m_Color);
    }

    void UpdateFadeOut() {

        m_fTimer += Time.deltaTime;

        if (m_fTimer <= _TimeFadeOut)
            m_Color.a = (1.0f - m_fTimer / _TimeFadeOut);
        else {
            m_Color.a = 0.0f;
            m_fTimer = 0;
            // Goes back to FADE_IN rather than HIDE, so once started the blink never stops by
            // itself.
            m_eState = EState.FADE_IN;
        }
        m_COMaterial.SetColor("_Color", m_Color);
    }

    void UpdateActive() {

        m_fTimer += Time.deltaTime;
        if (m_fTimer >= _TimeActive) {

            m_fTimer = 0;
            m_eState = EState.FADE_OUT;
        }
    }

    public void Activate() {
        // Acts only from HIDE, which the loop never returns to, so after the first start further
        // calls do nothing.
        if (m_eState == EState.HIDE) {
            m_eState = EState.FADE_IN;
            m_COMeshReneder.enabled = true;
            enabled = true;
        }
    }
}
