using UnityEngine;

/// <summary>
/// A 3D menu panel. A tap on one of its child buttons (a child object with a collider) makes that
/// button PressedButton and raises ButtonClicked.
/// </summary>
[AddComponentMenu("Scripts/GUI/GUIDialog3DScript")]
public class GUIDialog3DScript : MonoBehaviour
{
	public delegate void ButtonClickedDelegate(GUIDialog3DScript dialog);
	public event ButtonClickedDelegate ButtonClicked;

	private GameObject m_GOPressedButton;

	/// <summary>
	/// The button of the last click; handlers read its name.
	/// </summary>
	public GameObject PressedButton {
		get { return m_GOPressedButton; }
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			CheckButtonsHit();
		}
	}

	#region Input
	private void CheckButtonsHit()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		float fNearest = Mathf.Infinity;
		GameObject goHit = null;

		// Inactive buttons are left out; the panel's own collider is not a button. When buttons
		// overlap the nearest one is pressed.
		Collider[] tColliders = GetComponentsInChildren<Collider>();
		for (int i = 0; i < tColliders.Length; i++)
		{
			if (tColliders[i].gameObject == gameObject)
				continue;

			if (tColliders[i].Raycast(ray, out hit, Mathf.Infinity) && hit.distance < fNearest)
			{
				fNearest = hit.distance;
				goHit = tColliders[i].gameObject;
			}
		}

		if (goHit != null)
		{
			m_GOPressedButton = goHit;
			if (ButtonClicked != null)
				ButtonClicked(this);
		}
	}
	#endregion
}
