/*
 * Repeats a wait-then-fly cycle: after _WaitTime seconds the object jumps to its initial position
 * shifted by a random x amount, then moves in a straight line for _MoveDistance along a direction
 * turned _AngleDir degrees about y from world right. MoveMaterialOffset is enabled only while
 * moving, and the direction is fixed in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(MoveMaterialOffset))]
public class SpaceKiwiMove : MonoBehaviour
{
    public float _AngleDir = 30.0f;
    public float _MoveDistance = 5.0f;
    public float _WaitTime = 8.0f;
    public float _RangeX = 3.0f;

    public float _Speed = 0.1f;

    private Vector3 m_vDir;
    private Vector3 m_vInitPos;
    private Vector3 m_vStartPos;
    private Vector3 m_vDestPos;

    private Transform m_COTransform;
    private float m_fTimer = 0.0f;

    private enum EState
    {
        WAITING = 0,
        MOVING
    }

    private EState m_eState = EState.WAITING;
    private MoveMaterialOffset m_COMoveMaterial;

    // Use this for initialization
    void Awake()
    {
        // Example: 30 degrees gives about (0.87, 0, −0.5).
        m_vDir = Quaternion.Euler(0.0f, _AngleDir, 0.0f) * Vector3.right;
        m_COTransform = transform;
        m_vInitPos = m_COTransform.position;
        m_vStartPos = m_vInitPos;
        m_vDestPos = m_vStartPos + m_vDir * _MoveDistance;
        m_COMoveMaterial = GetComponent<MoveMaterialOffset>();
        m_COMoveMaterial.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eState)
        {
            case EState.MOVING:
                UpdateMoving();
                break;
            case EState.WAITING:
                UpdateWaiting();
                break;
        }
    }

    void UpdateWaiting()
    {
        m_fTimer += Time.deltaTime;
        if (m_fTimer >= _WaitTime)
        {
            m_eState = EState.MOVING;
            m_fTimer = 0.0f;

            m_vStartPos = m_vInitPos;
            // The shift lies between 0 and _RangeX, and the destination is rebuilt from the
            // shifted start so each flight keeps the same length.
            m_vStartPos.x += Random.Range(0.0f, _RangeX);
            m_vDestPos = m_vStartPos + m_vDir * _MoveDistance;
            m_COTransform.position = m_vStartPos;
            m_COMoveMaterial.enabled = true;
        }
    }

    void UpdateMoving()
    {
        // Moves a fixed _Speed units each frame, not scaled by frame time.
        m_COTransform.position = Vector3.MoveTowards(m_COTransform.position, m_vDestPos, _Speed);
        // MoveTowards returns the target exactly once within reach, so this equality ends the
        // move; the object stays there while waiting.
        if (m_COTransform.position == m_vDestPos)
        {
            m_eState = EState.WAITING;
            m_COMoveMaterial.enabled = false;
        }
    }
}
