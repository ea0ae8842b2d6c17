using UnityEngine;

public static class InputExtension
{
    /**
     * Returns true if the touch at the given index has just begun
     */
    public static bool IsJustPressed(this Input coInput, int nTouchIndex)
    {
        return Input.touches[nTouchIndex].phase == TouchPhase.Began;
    }
}
