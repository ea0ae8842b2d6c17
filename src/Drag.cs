/*
 * Moves a picked tower with the mouse. StartDraging takes the object; Update calls drag while
 * button 0 is held and, on release, sends OnDropTower(true) and lets the object go. The object
 * first glides from its starting screen point to the cursor over _MoveTime, then tracks the cursor
 * raised by OffsetY pixels.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Inne/Drag")]
public class Drag : MonoBehaviour
{
	public int		OffsetY;

	public float	_MoveTime	= 0.2f;

	private GameObject m_GODragObject;
	private Vector3    screenSpace;
	private Vector2		m_fDeltaOffset;
	private float		m_fTimer = 1.0f;
	private int			m_nTouchId = -1;

	void Update()
	{
		if ( m_GODragObject )
		{
			if( Input.GetMouseButton(0) )
			{
				drag( m_GODragObject, Input.mousePosition );
			}
			else if( Input.GetMouseButtonUp(0) )
			{
				m_GODragObject.SendMessage("OnDropTower", true);
				m_GODragObject = null;
			}
		}
	}

	void drag(GameObject PickedObj, Vector3 vTouchPos)
	{
		Vector3 curPosition;

		if(m_fTimer > 0)
		{
			m_fTimer -= Time.deltaTime / LogicManager.speedUp;
			if(m_fTimer<0)
			{
				m_fTimer = 0;
			}
			// f falls from 1 to 0, so the object starts exactly at vScreenPos, sits halfway at f
			// 0.5, and ends at the cursor.
			float f	= m_fTimer/_MoveTime;

			curPosition = Camera.main.ScreenToWorldPoint( new Vector3( vTouchPos.x - m_fDeltaOffset.x * f, vTouchPos.y + OffsetY - m_fDeltaOffset.y * f, screenSpace.z ) );
		}
		else
		{
			curPosition = Camera.main.ScreenToWorldPoint( new Vector3( vTouchPos.x, vTouchPos.y + OffsetY, screenSpace.z ) );
		}

		HelperClass.instance.CalcPosY( ref curPosition );

		PickedObj.transform.position = curPosition;
	}

	public void StartDraging(GameObject newOBJ, Vector2 vScreenPos)
	{
		if( m_GODragObject )
		{
			// Only one object is dragged at a time; a previous one is told to remove itself.
			m_GODragObject.SendMessage( "KillYourself", SendMessageOptions.DontRequireReceiver );
		}

		m_fDeltaOffset.y = Input.mousePosition.y + OffsetY - vScreenPos.y;
		m_fDeltaOffset.x = Input.mousePosition.x - vScreenPos.x;

		m_GODragObject = newOBJ;

		m_fTimer = _MoveTime;

		m_GODragObject.transform.position = Camera.main.ScreenToWorldPoint( new Vector3( vScreenPos.x, vScreenPos.y, Camera.main.transform.position.y ) );
		// Only the z of this is used later, as the screen depth of the tower just placed.
		screenSpace = Camera.main.WorldToScreenPoint( m_GODragObject.transform.position );
	}

	public bool IsDragingTower()
	{
		if( m_GODragObject )
			return true;

		return false;
	}
}
