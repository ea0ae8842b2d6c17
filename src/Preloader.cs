/*
 * Awake instantiates each non-null prefab in _PreloadObjects and destroys the copy at once; Unity
 * defers that destroy to the end of the frame.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/Preloader")]
public class Preloader : MonoBehaviour
{
	public GameObject[] _PreloadObjects;

	void Awake()
	{
		for (int i = 0; i < _PreloadObjects.Length; i++)
		{
			if (_PreloadObjects[i])
			{
				GameObject GOTemp = Instantiate(_PreloadObjects[i]) as GameObject;
				Destroy(GOTemp);
			}
		}
	}
}
