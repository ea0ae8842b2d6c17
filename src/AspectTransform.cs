/*
 * Moves, scales or rotates its object to per-aspect settings chosen by the screen's
 * height-to-width ratio rounded to two decimals. Start computes the ratio itself; Update then
 * follows the static ratio that CamAspectTransform refreshes each frame, so later changes arrive
 * only while one is running. Each switch picks one of ten Data slots, applies its flagged fields,
 * records the ratio and notifies EvAspectChanged listeners.
 */
using System;
using UnityEngine;

public class AspectTransform : MonoBehaviour
{
	public delegate void delegateEvAspectChanged(float fAspect);
	[Serializable]
	public class Data
	{
		public Vector3 origPosition;
		public Vector3 origScale = Vector3.one;
		public Vector3 origRotation;
		public bool changeScale;
		public bool changePosition;
		public bool changeRotation;
	}

	protected float current_aspect = 0;
	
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
	

	public 	delegateEvAspectChanged EvAspectChanged = null;
	
	// Use this for initialization
	void Start ()
	{	    
		float fAspect = (float)Screen.height / (float)Screen.width;
		// Rounding through decimal makes the value match the two-decimal float literals in
		// SwitchTo; e.g. 1920/1080 = 1.7777… becomes 1.78 and selects Aspect_1_78.
		fAspect = (float)System.Math.Round((decimal)fAspect, 2);
		if(current_aspect != fAspect)
			SwitchTo( fAspect );
	}
	
	// Update is called once per frame
	void Update ()
	{	   
		if (current_aspect != CamAspectTransform._Aspect )
			SwitchTo( CamAspectTransform._Aspect );
	}
	
    /// <summary>
    /// Each field is written only when its flag is set; position and scale are local, rotation is
    /// set in world space.
    /// </summary>
    protected virtual void SwitchTo(Data cData)
	{
		if(cData.changePosition)
			transform.localPosition = cData.origPosition;
	
		if(cData.changeScale)
			transform.localScale = cData.origScale;
		
		if(cData.changeRotation)
			transform.eulerAngles = cData.origRotation;
	}
	
	protected void SaveData(Data cData)
	{	   
	    cData.origPosition = transform.localPosition;
		cData.origScale = transform.localScale;
		cData.origRotation = transform.localRotation.eulerAngles;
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

 		// Runs even when no slot matched, so an unlisted ratio such as 0.6 leaves the transform as
 		// it was yet becomes current and is reported to listeners.
 		current_aspect = pickedAspect;
 		if(EvAspectChanged != null)
 			EvAspectChanged(current_aspect);
	}
	
	[ContextMenu("Save Aspect Data")]
	public void SaveAspectData()
	{
	}
	
	[ContextMenu("Set Aspect Data")]
	public void SetAspectData()
	{
	}
	
	/// <summary>
	/// Returns the current slot's stored position, or Vector3.zero when no slot matches, including
	/// before the first switch while current_aspect is 0.
	/// </summary>
	public Vector3 getLocalPos()
	{
		if(current_aspect == 0.56f)
			return Aspect_0_56.origPosition;
		if(current_aspect == 0.62f)
			return Aspect_0_62.origPosition;
		if(current_aspect == 0.67f)
			return Aspect_0_67.origPosition;
		if(current_aspect == 0.75f)
			return Aspect_0_75.origPosition;
		if(current_aspect == 1.33f)
			return Aspect_1_33.origPosition;
		if(current_aspect == 1.5f)
			return Aspect_1_50.origPosition;
		if(current_aspect == 1.6f)
			return Aspect_1_60.origPosition;
		if(current_aspect == 1.67f)
			return Aspect_1_67.origPosition;
		if(current_aspect == 1.71f)
			return Aspect_1_71.origPosition;
		if(current_aspect == 1.78f)
			return Aspect_1_78.origPosition;
		
		return Vector3.zero;
	}
}
