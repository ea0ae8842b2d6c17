/*
 * Flickers an arrow by switching its texture between horizontal offsets 0 and 0.5, after a fresh
 * random wait between _MinTime and _MaxTime each time.
 */
using UnityEngine;

public class ArrowFlasher : MonoBehaviour {

    public  float   _MinTime = 0f;
    public float _MaxTime = 1f;
    public float _Probability = 0.5f;
    public MeshRenderer _Renderer;
    public bool _DisableOnAwake = true;

    private float m_fSwitchTime = 1f;
    private float m_fTimer = 0f;

    void Start()
    {
        m_fSwitchTime = Random.Range(_MinTime, _MaxTime);

        // With _DisableOnAwake set, Update stays off until Enable is called.
        enabled = !_DisableOnAwake;
    }

	void Update() 
    {
        m_fTimer += Time.deltaTime;

        if (m_fTimer >= m_fSwitchTime)
        {
            m_fTimer = 0f;
            m_fSwitchTime = Random.Range(_MinTime, _MaxTime);
            // Picks the 0.5 offset with chance _Probability, e.g. 0.3 gives that offset about
            // three times in ten.
            if (Random.Range(0f, 1f) >= _Probability)
            {
                _Renderer.material.SetTextureOffset("_MainTex", 
                    new Vector2(0f, 0f));
            }
            else
            {
                _Renderer.material.SetTextureOffset("_MainTex",
                    new Vector2(0.5f, 0f));
            }
        }
	}

    /// <summary>
    /// Returns to offset 0 and restarts the timer, so a later Enable waits the last drawn interval
    /// in full.
    /// </summary>
    public void Disable()
    {
        _Renderer.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
        m_fTimer = 0f;
        enabled = false;
    }

    public void Enable()
    {
        enabled = true;
    }
}
