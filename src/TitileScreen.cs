/*
 * Plays the title images in order on one GUITexture. Each image fades in over TimeFadeIn, stays
 * for TimeActive, then fades out over TimeFadeOut before the next one replaces it. Update runs the
 * three-state cycle, and the fade methods move between states and reset the shared timer. After
 * the last image's active time, it stores TitleScreen as LoadingStageName and loads MainMenu3D;
 * Escape quits at any point.
 */
using UnityEngine;


[AddComponentMenu("Scripts/GUI/TitileScreen")]
public class TitileScreen : MonoBehaviour 
{
    enum EFadeState : int
    {
        FADE_IN = 0,
        ACTIVE = 1,
        FADE_OUT = 2,
    }

        // Ustawione zmienne
    public  float   TimeFadeIn = 1f, TimeActive = 1f, TimeFadeOut = 1f;
    public UnityEngine.GUITexture _GUITexture;
    public  Texture[] TitleImages;
        // Prywatne zmienne
    private Color   m_vColor = new Color(1f, 1f, 1f, 0f);

    private float   m_fTimer;
    private int     m_nActiveImg;
    private float   m_fBlend;  // Wartosc blenda

    private EFadeState m_eFadeState;
// ---------------------------------

	// Use this for initialization
	void Start () 
    {
        // The fade state starts as FADE_IN, the enum's zero value, so this timer drives the first
        // fade.
        m_fTimer = TimeFadeIn;


        // Ustawianie i szukanie planety do załadowania
        SecurePrefs.SetString("LoadingStageName", string.Empty);

        // An empty list shows nothing and goes on to the loading screen from the first update.
        if (TitleImages.Length > 0)
            _GUITexture.texture = TitleImages[m_nActiveImg];

        // A square as wide as the screen, centred vertically: a 640 by 960 screen gives y = (960 -
        // 640) / 2 = 160.
        _GUITexture.pixelInset = new Rect(0, (Screen.height - Screen.width) / 2,
            Screen.width, Screen.width);
        // Keeps the texture's own colour and starts fully transparent; only the alpha changes
        // afterwards.
        m_vColor = _GUITexture.color;
        m_vColor.a = 0f;
        _GUITexture.color = m_vColor;
	}
	
	
    /// <summary>
    /// Runs in Update, once a frame, so the timers follow real time; OnGUI can be called several
    /// times per frame.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
        else if (TitleImages.Length > 0)
        {
            switch(m_eFadeState)
            {
                case EFadeState.FADE_IN:
                    UpdateFadeIn();
                    break;
                case EFadeState.ACTIVE:
                    UpdateActive();
                    break;
                case EFadeState.FADE_OUT:
                    UpdateFadeOut();
                    break;
            }
        }
        else
        {
            Application.LoadLevel("LoadingScreen");
        }
    }

    private void    UpdateFadeIn()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0f)
        {
            m_fTimer = TimeActive;
            m_eFadeState = EFadeState.ACTIVE;
            m_fBlend = 1f;
        }
        else
        {
            // Blend rises from 0 to 1, e.g. with TimeFadeIn 1 and 0.25 s gone, blend is 0.25.
            m_fBlend = 1f - (m_fTimer / TimeFadeIn);
        }

        // Alpha is half the blend, so it peaks at 0.5 during the active phase.
        m_fBlend *= 0.5f;
        m_vColor.a = m_fBlend;
        _GUITexture.color = m_vColor;
    }

    private void    UpdateActive()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0f)
        {
            // The last image does not fade out: its active phase ends by loading the menu scene.
            if (m_nActiveImg + 1 >= TitleImages.Length) 
            {
				SecurePrefs.SetString("LoadingStageName", "TitleScreen");
				Application.LoadLevel("MainMenu3D");
			}
            else
            {
                m_fTimer = TimeFadeOut;
                m_eFadeState = EFadeState.FADE_OUT;
            }
        }
    }

    private void    UpdateFadeOut()
    {
        m_fTimer -= Time.deltaTime;
        if (m_fTimer <= 0f)
        {
            m_fTimer = TimeFadeIn;
            m_eFadeState = EFadeState.FADE_IN;
            m_fBlend = 0f;            

            if (m_nActiveImg + 1 >= TitleImages.Length)
            {
                Application.LoadLevel("LoadingScreen");
            }
            else
            {
                // The next image starts at alpha 0 and fades in from the following frame.
                m_nActiveImg ++;
                _GUITexture.texture = TitleImages[m_nActiveImg];
            }
        }
        else
        {
            // Blend falls from 1 to 0 over TimeFadeOut, the mirror of UpdateFadeIn.
            m_fBlend = m_fTimer / TimeFadeOut;
        }
        
        m_fBlend *= 0.5f;
        m_vColor.a = m_fBlend;
        _GUITexture.color = m_vColor;
    }
}
