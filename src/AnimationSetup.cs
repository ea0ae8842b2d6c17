/*
 * Awake first sets every animation state on this object to ClampForever. It then gives the states
 * listed in _AnimationSetup their own wrap mode, picking each state by its position in the
 * animation's enumeration order.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Scripts/Inne/AnimationSetup")]
public class AnimationSetup : MonoBehaviour {

    [System.Serializable]
    public class SetupData
    {
        public int _AnimationIndex = 0;
        public WrapMode _WrapMode;
    }

    public  SetupData[] _AnimationSetup;

    private List<string> m_strAnimName = new List<string>();
	// Use this for initialization
	void Awake ()
    {
        foreach (AnimationState anim in animation)
        {
            anim.wrapMode = WrapMode.ClampForever;
            m_strAnimName.Add(anim.name);
        }

        for (int i = 0; i < _AnimationSetup.Length; ++i)
        {
            // An index past the last state only prints a message, and that entry is skipped.
            if (_AnimationSetup[i]._AnimationIndex < m_strAnimName.Count)
            { 
                animation[m_strAnimName[_AnimationSetup[i]._AnimationIndex]].wrapMode =
                    _AnimationSetup[i]._WrapMode;
            }
            else
            {
                print("Index poza zakresem");
            }
        }
	}
}
