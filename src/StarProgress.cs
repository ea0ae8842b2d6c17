/*
 * Shows a star as an active or an inactive copy of a prefab. SetStarActive replaces the inactive
 * copy with an active child; SetStarNotActive replaces both with an inactive copy at a random z
 * angle, detached from this object and scaled by fScale.
 */
using UnityEngine;

public class StarProgress : MonoBehaviour
{
    public GameObject _Active;
    public GameObject _NotActive;

    private GameObject m_GOActive;
    private GameObject m_GONotActive;

	// Use this for initialization
	void Awake () {
	
	}

    public void SetStarActive(float fBlend)
    {
        if (m_GONotActive)
            Destroy(m_GONotActive);

        m_GOActive = Instantiate(_Active, Vector3.zero, _Active.transform.rotation) as GameObject;
        m_GOActive.transform.parent = transform;

        // The prefab's world position is used as the offset under this object.
        m_GOActive.transform.localPosition = _Active.transform.position;
    }

    public void SetStarNotActive(float fScale)
    {
        if (m_GOActive)
            Destroy(m_GOActive);
        if (m_GONotActive)
            Destroy(m_GONotActive);

        // Integer Random.Range gives whole angles from 0 to 358.
        m_GONotActive = Instantiate(_NotActive, Vector3.zero, Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 359))) as GameObject;
        m_GONotActive.transform.parent = transform;
        m_GONotActive.transform.localPosition = _NotActive.transform.position;
        // Parenting first applies the local position relative to this object; detaching keeps that
        // world position, and the scale is applied afterwards.
        m_GONotActive.transform.parent = null;
        m_GONotActive.transform.localScale *= fScale;
    }

    void OnDestroy()
    {
        // The inactive star is not a child, so it does not go with this object by itself.
        if (m_GONotActive)
            Destroy(m_GONotActive);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 0.2f);
    }
}
