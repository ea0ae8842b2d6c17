using UnityEngine;

/// <summary>
/// Łatka - wymuszająca wywołanie przy ustawianiu planety.
/// </summary>
public class AutoStartPlaceObj : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Calls CalcPosY once at start, for this object's transform.
        HelperClass.instance.CalcPosY(transform);
	}
}
