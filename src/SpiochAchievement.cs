using UnityEngine;

public class SpiochAchievement : MonoBehaviour
{
    int m_nNumPressed = 0;

    public void SpiochPressed()
    {
        m_nNumPressed++;
        JDAchievements.instance.EvNumTappedSleepyhead(m_nNumPressed);
    }
}
