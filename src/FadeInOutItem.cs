using UnityEngine;

/// <summary>
/// A glow: Activate fades the material of this object's renderer in and then out again, once.
/// The renderer and the component are off while hidden.
/// </summary>
[AddComponentMenu("Scripts/GUI/FadeInOutItem")]
public class FadeInOutItem : MonoBehaviour
{
	enum EState {
		HIDE,
		FADE_IN,
		FADE_OUT,
	}

	public float _TimeFadeIn = 0.1f;
	public float _TimeFadeOut = 0.5f;

	float m_fTimer;
	EState m_eState;
	Color m_Color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
	Material m_COMaterial;

	void Awake()
	{
		m_COMaterial = renderer.material;
		m_COMaterial.SetColor("_Color", m_Color);
		renderer.enabled = false;
		enabled = false;
	}

	void Update()
	{
		switch (m_eState)
		{
			case EState.HIDE:
				break;
			case EState.FADE_IN:
				UpdateFadeIn();
				break;
			case EState.FADE_OUT:
				UpdateFadeOut();
				break;
		}
	}

	void UpdateFadeIn()
	{
		m_fTimer += Time.deltaTime;

		if (m_fTimer < _TimeFadeIn)
			m_Color.a = m_fTimer / _TimeFadeIn;
		else
		{
			// Full glow reached: the fade-out starts on the next frame.
			m_Color.a = 1.0f;
			m_fTimer = 0.0f;
			m_eState = EState.FADE_OUT;
		}
		m_COMaterial.SetColor("_Color", m_Color);
	}

	void UpdateFadeOut()
	{
		m_fTimer += Time.deltaTime;

		if (m_fTimer < _TimeFadeOut)
			m_Color.a = 1.0f - m_fTimer / _TimeFadeOut;
		else
		{
			m_Color.a = 0.0f;
			m_fTimer = 0.0f;
			m_eState = EState.HIDE;
			renderer.enabled = false;
			enabled = false;
		}
		m_COMaterial.SetColor("_Color", m_Color);
	}

	/// <summary>
	/// Starts the glow; during a fade-out it climbs back from the current alpha.
	/// </summary>
	public void Activate()
	{
		if (m_eState == EState.HIDE)
		{
			m_fTimer = 0.0f;
			renderer.enabled = true;
			enabled = true;
		}
		else if (m_eState == EState.FADE_OUT)
		{
			m_fTimer = m_Color.a * _TimeFadeIn;
		}
		m_eState = EState.FADE_IN;
	}
}
