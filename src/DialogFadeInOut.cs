/*
 * Fades a set of mesh materials in and out by their alpha, using a four-state machine that Update
 * advances each frame. Setting Visible only requests a fade; m_fTimer runs between 0 and
 * _FadeInOutTime, so a fade reversed midway resumes from the current alpha. _EvShowingEnd fires
 * when a fade-in completes and _EvHidingEnd when a fade-out completes, while SetVisible jumps
 * straight to either end without raising them.
 */
using UnityEngine;

public class DialogFadeInOut : DialogInOut 
{
    public MeshRenderer[] _Renderers;

    protected enum EState
    {
        HIDE_GLOW, FADE_IN_GLOW, ACTIVE_GLOW, FADE_OUT_GLOW
    }

    protected EState m_eState;
    private float m_fTimer;

    public float _FadeInOutTime = 0.5f;
    public float _MaxBlend = 1f;

    /// <summary>
    /// Per-renderer material instances and their original colours; SetBlend only changes the alpha
    /// of each.
    /// </summary>
    private Material[] m_COMaterials;
    private Color[] m_vColor;
    protected float m_fActiveTimer;
    public bool _HideOnAwake=true;

    #region Methody

    public override bool Visible
    {
        get
        {
            return m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW;
        }
        set
        {
            if (value)
            {
                gameObject.SetActiveRecursively(true);
                m_fActiveTimer = 0f;
                // Showing a dialog that is already active or fading in only restarts
                // m_fActiveTimer.
                if (m_eState == EState.HIDE_GLOW || m_eState == EState.FADE_OUT_GLOW)
                {
                    m_eState = EState.FADE_IN_GLOW;
                }
            }
            else
            {
                if (m_eState == EState.ACTIVE_GLOW || m_eState == EState.FADE_IN_GLOW)
                {
                    m_eState = EState.FADE_OUT_GLOW;
                }
            }
        }
    }

    public override bool IsActive
    {
        get
        {
            return m_eState == EState.ACTIVE_GLOW;
        }
    }

    private void Awake()
    {
        // Cached first because SetVisible below calls SetBlend on these arrays.
        m_COMaterials = new Material[_Renderers.Length];
        m_vColor = new Color[_Renderers.Length];
        for (int i = 0; i < m_COMaterials.Length; i++)
        {
            m_COMaterials[i] = _Renderers[i].material;
            m_vColor[i] = _Renderers[i].material.GetColor("_Color");
        }

        SetVisible(!_HideOnAwake);	
   }

    private void Start()
    {
          
    }

    private void Update()
    {
        switch (m_eState)
        {
            case EState.HIDE_GLOW: break;
            case EState.FADE_IN_GLOW: UpdateFadeInGlow(); break;
            case EState.ACTIVE_GLOW: UpdateActive(); break;
            case EState.FADE_OUT_GLOW: UpdateFadeOutGlow(); break;	
        }
    }

    private void UpdateFadeOutGlow()
    {
        // Counts down from wherever the fade-in stopped. Example: reversed at 0.3 s of 0.5 s, the
        // blend starts at 0.6 and falls to 0.
        m_fTimer -= Time.deltaTime;

        if (m_fTimer > 0f)
        {
            SetBlend(m_fTimer / _FadeInOutTime);            
        }
        else
        {
            m_fTimer = 0f;
            SetBlend(0f);
            m_eState = EState.HIDE_GLOW;

            // The callback runs before deactivation, so listeners can still reach the object; one
            // that shows it again keeps it active.
            if (_EvHidingEnd != null)
            {
                _EvHidingEnd();
            }

            if (m_eState == EState.HIDE_GLOW)
            {
                gameObject.SetActiveRecursively(false);
            }
        }
    }

    private void UpdateFadeInGlow()
    {
        m_fTimer += Time.deltaTime;

        if (m_fTimer < _FadeInOutTime)
        {
            SetBlend(m_fTimer / _FadeInOutTime);            
        }
        else
        {
            m_fTimer = _FadeInOutTime;
            SetBlend(1f);
            m_eState = EState.ACTIVE_GLOW;
            m_fActiveTimer = 0f;

            if (_EvShowingEnd != null)
            {
                _EvShowingEnd();
            }
        }
    }

    protected virtual void UpdateActive()
    {
    }

    private void SetBlend(float fBlend)
    {
        for (int i = 0; i < m_COMaterials.Length; i++)
        {
            // Alpha is scaled by _MaxBlend, e.g. blend 0.5 with _MaxBlend 0.8 gives 0.4.
            m_vColor[i].a = fBlend * _MaxBlend;            
            m_COMaterials[i].SetColor("_Color", m_vColor[i]);
        }
    }

    public void SetVisible(bool bVisible)
    {
        if (bVisible)
        {
            // Full blend, so alpha is _MaxBlend, the same as the end of a fade-in.
            SetBlend(1f);
            m_eState = EState.ACTIVE_GLOW;
            gameObject.SetActiveRecursively(true);
            m_fTimer = _FadeInOutTime;
        }
        else
        {
            SetBlend(0f);
            m_eState = EState.HIDE_GLOW;
            gameObject.SetActiveRecursively(false);
            m_fTimer = 0f;
        }

    }

    /// <summary>
    /// Fills _Renderers from this object and its children, run from the component's context menu in
    /// the editor.
    /// </summary>
    [ContextMenu("Find Renderers")]
    public void FindRenderers()
    {
        _Renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
    }

    #endregion
}
