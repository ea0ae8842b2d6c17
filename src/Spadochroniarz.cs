/*
 * Swings the object about y between _AngleFrom and _AngleTo along _SwingCurve, and moves the child
 * _Zrenica toward random points on a circle around its starting local position.
 */
using UnityEngine;

public class Spadochroniarz : MonoBehaviour
{
    public float _AngleFrom = -30.0f;
    public float _AngleTo = 30.0f;
    public float _Speed = 5.0f;
    public AnimationCurve _SwingCurve;

    public Transform _Zrenica;
    public float _ZrenicaSpeed = 0.01f;
    public float _ZrenicaFrequency = 2.0f;
    public float _ZrenicaMaxDist = 0.2f;

    private float m_fDelta;
    private Transform m_COTransform;
    private float m_fTimer = 0.0f;

    private Vector3 m_vZrenicaInitPos;
    private Vector3 m_vZrenicaDestPoint;
    private Vector3 m_vDir;

    private float m_fZrenicaTimer = 0.0f;
    private int m_nZrenicaCounter = 0;

    void Awake()
    {
        m_COTransform = transform;
        m_fDelta = _AngleTo - _AngleFrom;
        m_COTransform.rotation = Quaternion.Euler(0.0f, _AngleFrom, 0.0f);

        m_vZrenicaInitPos = _Zrenica.localPosition;
        m_vZrenicaDestPoint = m_vZrenicaInitPos;
        m_vDir = Vector3.right * _ZrenicaMaxDist;
    }

    void Update()
    {
        m_fTimer += Time.deltaTime * _Speed;
        // A curve value of 0 gives _AngleFrom and 1 gives _AngleTo: from −30 to 30, a value of 0.5
        // gives 0; the timer grows without bound, so the curve's wrap mode decides repetition.
        transform.rotation = Quaternion.Euler(0.0f, _AngleFrom + _SwingCurve.Evaluate(m_fTimer) * m_fDelta, 0.0f);

        m_fZrenicaTimer += Time.deltaTime;
        if (m_fZrenicaTimer >= _ZrenicaFrequency)
        {
            m_fZrenicaTimer = 0.0f;
            m_nZrenicaCounter++;
            // Counts 1 to 4 each pick a new point, and the fifth interval resets the counter and
            // keeps the old one.
            if (m_nZrenicaCounter <= 4)
                m_vZrenicaDestPoint = m_vZrenicaInitPos + Quaternion.Euler(0.0f, Random.Range(0, 360), 0.0f) * m_vDir;
            else
                m_nZrenicaCounter = 0;
        }

        if (_Zrenica.localPosition != m_vZrenicaDestPoint)
            _Zrenica.localPosition = Vector3.MoveTowards(_Zrenica.localPosition, m_vZrenicaDestPoint, _ZrenicaSpeed);
    }
}
