/*
 * Lets a touch spin an object with a Rigidbody. Any touch while it is not grabbed stops its spin,
 * and dragging turns it so the grabbed surface point follows the finger. When the drag ends, the
 * object gets an angular velocity from its last few frames of motion. Update starts the Spin
 * coroutine on a ray hit and clears m_bHitt on touch end, which is what ends the coroutine's loop.
 * Each throw plays the sound above 4 rad/s and reports a running count to JDAchievements.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * Basic DragRotate is a script to drag GameObjects around and let them bounce,
 * like the physics games we all know nowadays.
 */
[RequireComponent(typeof(Rigidbody))]
public class DragRotateC : MonoBehaviour {
	private Quaternion originalRotation;
	private Quaternion offsetRotation;
	private bool m_bHitt;
	public int numberAverages = 3;
	private AudioSource m_COSfx;
	private Transform	m_COTransform;
	private Rigidbody	m_CORigidbody;

    private int m_nNumRotations;

	// Use this for initialization
	void Awake () {
		// Keeps at least one slot in the averaging list, so the divide in Spin is never by zero.
		numberAverages = Mathf.Clamp( numberAverages, 1, numberAverages );
		
		m_bHitt = false;
		
		m_COSfx = GetComponent<AudioSource>();
		m_COTransform = transform;
		m_CORigidbody = rigidbody;
	}
	
	// Update is called once per frame
	void Update() {

		// This is true on every frame with any touch, so the spin is stopped before the ray test.
		if( IsTouchPressedDown() && !m_bHitt )
        {
	            m_CORigidbody.angularVelocity = Vector3.zero;

                    RaycastHit hit;
                    if (collider.Raycast(Camera.main.ScreenPointToRay(GetMousePos()), out hit, Mathf.Infinity))
                    {
            originalRotation = m_COTransform.rotation;
               
            Vector3 previousDir = hit.point - m_COTransform.position;
            // offsetRotation undoes the look rotation of the grab direction, so the object starts
            // unrotated and then turns by the swing away from that direction.
            offsetRotation = Quaternion.Inverse(Quaternion.LookRotation(previousDir));
            m_bHitt = true;
            StartCoroutine(Spin(previousDir));

                    } else {
                        m_bHitt = false;
                    }
        }
		
		if( IsTouchUp() && m_bHitt )
		{
            m_bHitt = false;
        }
    }


    /// <summary>
    /// Keeps the last numberAverages directions in a first-in, first-out list seeded with zeros,
    /// and the kick compares the newest direction with their average. With 3 slots and a one-frame
    /// drag, the list is (0,0,d0) and the average is d0/3.
    /// </summary>
    IEnumerator Spin( Vector3 dir )
	{
        List<Vector3> previousDirList = new List<Vector3>();
        bool finger_left_planet = false;
        for(int i=0; i<numberAverages; i++)
		{
			previousDirList.Add( Vector3.zero );
		}
        Vector3 currentDir = dir;
        while (m_bHitt)
		{
                RaycastHit hit;
 
            if( collider.Raycast( Camera.main.ScreenPointToRay( GetMousePos() ), out hit, Mathf.Infinity ) )
			{
                        if (finger_left_planet)
						{
                            m_CORigidbody.angularVelocity = Vector3.zero;
                            originalRotation = m_COTransform.rotation;
                            dir = hit.point - m_COTransform.position;
                            offsetRotation = Quaternion.Inverse(Quaternion.LookRotation(dir));
                            currentDir = dir;
                            finger_left_planet = false;
                        }
					
						previousDirList.RemoveAt( 0 );
						previousDirList.Add( currentDir );
						currentDir = hit.point - m_COTransform.position;
						transform.rotation = Quaternion.LookRotation( currentDir ) * offsetRotation * originalRotation;
                } else {
                    // Sliding off the object ends the drag the same way lifting the finger does.
                    m_bHitt = false;
                }

            yield return null;
        }

        if (!finger_left_planet) {
            Vector3 avgPreviousDir = Vector3.zero;
            for (int i = 0; i != previousDirList.Count; i++) {
                avgPreviousDir += previousDirList[i];
            }
            avgPreviousDir = avgPreviousDir / numberAverages;
            Kick(currentDir, avgPreviousDir);
        }

        yield return null;
    }
    
    /// <summary>
    /// w is the grabbed point's velocity over the last frame, and Cross(r2, w)/|r2|² is the angular
    /// velocity that gives that velocity at radius r2.
    /// </summary>
    void Kick( Vector3 r2, Vector3 r1 )
	{
        Vector3 w = (r2 - r1) / Time.deltaTime;
        m_CORigidbody.angularVelocity = Vector3.Cross(r2, w) / r2.sqrMagnitude;

        

        if (m_COSfx != null && !m_COSfx.isPlaying) {
                if (m_CORigidbody.angularVelocity.magnitude > 4) {
                    m_COSfx.Play();
                }
        }

        // Achievements
        m_nNumRotations++;
        JDAchievements.instance.EvNumTurnedDiploglob( m_nNumRotations );
    }

    private bool IsTouchPressed()
    {
        if (Input.touchCount > 0) {
            return Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary;
        }
        return false;
    }

    private bool IsTouchPressedDown()
    {
        if (Input.touchCount > 0) {
            return true;
        }
        return false;
    }

    private bool IsTouchUp()
    {
        if (Input.touchCount > 0) {
            return Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled;
        }
        return false;
    }

    private Vector3 GetMousePos()
    {
        if (Input.touchCount > 0) {
            return Input.GetTouch(0).position;
        }
        // Without a touch this returns the screen origin.
        return Vector3.zero;
    }

    public int   GetNumTouch()
    {
        return   Input.touchCount;
    }

    public void SetDragEnable( bool bEnable )
    {
        enabled = bEnable;
    }

    /// <summary>
    /// Runs the touch handling once on demand, outside Unity's own Update call.
    /// </summary>
    public void ForceUpdate()
	{
		Update();
	}
}
