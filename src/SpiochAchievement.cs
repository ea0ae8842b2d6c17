/*
 * Counts taps on this object's collider and reports the running total to the achievements system
 * after each tap.
 */
using UnityEngine;

public class SpiochAchievement : MonoBehaviour
{
    int m_nNumPressed = 0;

    void Update()
    {
        RaycastHit tHit;
        if (Input.GetMouseButtonDown(0) && collider.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out tHit, Mathf.Infinity))
            SpiochPressed();
    }

    public void SpiochPressed()
    {
        m_nNumPressed++;
        JDAchievements.instance.EvNumTappedSleepyhead(m_nNumPressed);
    }
}
