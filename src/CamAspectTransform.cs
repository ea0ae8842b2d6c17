/*
 * Adjusts its object's transform and a camera's orthographic size to per-aspect settings, and
 * publishes the current screen ratio in the static _Aspect for AspectTransform components. Awake
 * sets _Aspect so readers see a value before the first Update; each Update recomputes it from the
 * screen size, rounded to two decimals, and switches slots only when it differs from the last
 * applied ratio.
 */
using System;
using UnityEngine;

public class CamAspectTransform : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance; the last writer in a frame wins, and it stays 0 until the first
    /// Awake.
    /// </summary>
    public static float _Aspect = 0;
	[Serializable]
	public class Data
	{
		public Vector3 origPosition;
		public Vector3 origScale = Vector3.one;
		public Vector3 origRotation;
        public float ortoSize;
		public bool changeScale;
		public bool changePosition;
		public bool changeRotation;
        public bool changeOrtoSize;
	}

	public Camera _Camera;

	private float current_aspect = 0;
	
	public Data Aspect_0_56;
	public Data Aspect_0_62;
	public Data Aspect_0_67;
	public Data Aspect_0_75;
	public Data Aspect_1_33;
	public Data Aspect_1_50;
	public Data Aspect_1_60;
	public Data Aspect_1_67;
	public Data Aspect_1_71;
	public Data Aspect_1_78;
	

	
	
	 void Awake()
	{
		_Aspect = (float)Screen.height / (float)Screen.width;
		_Aspect = (float)System.Math.Round((decimal)_Aspect, 2);
	}
	// Use this for initialization
	void Start ()
	{
	   
	}
	
	// Update is called once per frame
	void Update ()
	{	   
		_Aspect = (float)Screen.height / (float)Screen.width;
		_Aspect = (float)System.Math.Round((decimal)_Aspect, 2);
		if(current_aspect != _Aspect )
			SwitchTo( _Aspect );
	}
    void SwitchTo(Data cData)
	{
		if(cData.changePosition)
			transform.localPosition = cData.origPosition;
	
		if(cData.changeScale)
			transform.localScale = cData.origScale;
		
		if(cData.changeRotation)
			transform.eulerAngles = cData.origRotation;

        // Needs _Camera assigned for any slot with changeOrtoSize set.
        if(cData.changeOrtoSize)
            _Camera.orthographicSize = cData.ortoSize;
	}
    void SwitchTo(float pickedAspect)
    {
	    if (pickedAspect == 0.56f)
			SwitchTo( Aspect_0_56 );
		else if (pickedAspect == 0.62f)
			SwitchTo( Aspect_0_62 );
		else if (pickedAspect == 0.67f)
			SwitchTo( Aspect_0_67 );
		else if (pickedAspect == 0.75f)
			SwitchTo( Aspect_0_75 );
	    else if (pickedAspect == 1.33f)
			SwitchTo( Aspect_1_33 );
		else if (pickedAspect == 1.5f)
			SwitchTo( Aspect_1_50 );
		else if (pickedAspect == 1.6f)
			SwitchTo( Aspect_1_60 );
		else if (pickedAspect == 1.67f)
			SwitchTo( Aspect_1_67);
		else if (pickedAspect == 1.71f)
			SwitchTo( Aspect_1_71 );
		else if(pickedAspect == 1.78f)
			SwitchTo( Aspect_1_78 );

 		// Set even when no slot matched, so an unlisted ratio is not retried every frame.
 		current_aspect = pickedAspect;
	}
	
	
	/// <summary>
	/// Captures the current transform, and the camera size when a camera is assigned, into a slot.
	/// </summary>
	void SaveData(Data cData)
	{	   
	    cData.origPosition = transform.localPosition;
		cData.origScale = transform.localScale;
		cData.origRotation = transform.localRotation.eulerAngles;

        if (_Camera)
        {
            cData.ortoSize = _Camera.orthographicSize;
        }
	}
	
	[ContextMenu("Save Aspect Data")]
	public void SaveAspectData()
	{
	}
	
	[ContextMenu("Set Aspect Data")]
	public void SetAspectData()
	{
	}
}
