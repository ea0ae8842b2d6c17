using UnityEngine;

public class StarProgress : MonoBehaviour
{
    public GameObject _Active;
    public GameObject _NotActive;

    private GameObject m_vGOActive;
    private GameObject m_vGONotActive;

	// Use this for initialization
	void Awake () {
	
	}

    /// <summary>
    /// Replaces any inactive star with an active one; the blend argument is not used.
    /// </summary>
    public void SetStarActive(float fBlend)
    {
        if (m_vGONotActive)
            Destroy(m_vGONotActive);

        m_vGOActive = Instantiate(_Active, Vector3.zero, _Active.transform.rotation) as GameObject;
        m_vGOActive.transform.parent = transform;

        // The prefab's world position is used as the local offset under this transform.
        m_vGOActive.transform.localPosition = _Active.transform.position;
    }

    public void SetStarNotActive(float fScale)
    {
        if (m_vGOActive)
            Destroy(m_vGOActive);
        if (m_vGONotActive)
            Destroy(m_vGONotActive);

        // Inactive stars get a random roll of 0 to 358 degrees.
        m_vGONotActive = Instantiate(_NotActive, Vector3.zero, Quaternion.Euler(0.0f, 0.0f, Random.Range(0, 359))) as GameObject;
        m_vGONotActive.transform.parent = transform;
        m_vGONotActive.transform.localPosition = _NotActive.transform.position;
        // Unparented after placement, so the star keeps its world position and is not moved with
        // this object.
        m_vGONotActive.transform.parent = null;
        m_vGONotActive.transform.localScale *= fScale;
    }

    void OnDestroy()
    {
        // The inactive star is not a child, so it does not go with this object by itself.
        if (m_vGONotActive)
            Destroy(m_vGONotActive);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(transform.position, 0.2f);
    }
}
