using UnityEngine;

public class AnimationPlaybackSetup : MonoBehaviour {

	public  float   _AnimationNormalizedTime = 0f;
	public  float   _AnimationSpeed = 1f;
	// Use this for initialization
	void Awake ()
    {
        // Sets every clip's speed and start point before any other component runs its Start.
        foreach(AnimationState state in animation)
        {
            state.speed = _AnimationSpeed;
            state.normalizedTime = _AnimationNormalizedTime;
        }
	}
	
	void Start ()
    {
	}

	// Update is called once per frame
	void Update ()
    {
	}
}
