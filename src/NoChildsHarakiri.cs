/*
 * Destroys its own object once it has no children, and otherwise destroys any child whose object
 * is inactive, checking each frame.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/NoChildsHarakiri")]
public class NoChildsHarakiri : MonoBehaviour {
	
	GameObject goChild;
	
	void Update () {
		
		if(transform.GetChildCount() == 0)
		{
			Destroy(gameObject);
		}
		else
		{
			for(int i=0;i<transform.GetChildCount();i++)
			{
				goChild = transform.GetChild(i).gameObject;
				if(!goChild.active)
				{
					Destroy(goChild);
				}
			}
		}
	}
}
