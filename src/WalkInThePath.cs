/*
 * Moves a point along an RNS path at _Speed and emits the chosen effect there each frame; past the
 * end it wraps to the start, or stops when not looping.
 */
using UnityEngine;

public class WalkInThePath : MonoBehaviour
{
	public GameObject		_Path;
	public float			_Speed = 10.0f;
	public FxManager.EFxId	_FxID = FxManager.EFxId.BLUE_FIRE;
	public bool				_Loop = true;
	
	private RNS				m_COPath;
	private float			m_fPathPos;
	
	private Vector3			m_vPosition = new Vector3();
	
    void Awake ()
    {
        m_COPath = _Path.GetComponent<RNS>();
    }
    
    void Update ()
    {
		// The position is a fraction of the path, so speed is divided by MaxDistance: a speed of
		// 10 and MaxDistance of 100 add 0.1 per second.
		m_fPathPos += _Speed*Time.deltaTime/m_COPath.MaxDistance;
		if (m_fPathPos > 1.0f)
		{
			m_fPathPos = 0.0f;
			if (!_Loop)
				enabled = false;
		}
		
		m_vPosition = m_COPath.GetPosition(m_fPathPos);
		FxManager.instance.EmitFx(_FxID, m_vPosition);
    }
}
