/*
 * Wraps one particle prefab as a reusable effect: Init instantiates it once under
 * FxManager.instance, caches its emitters and animators and switches emission off, after which
 * Emit moves that instance and fires one burst from each emitter. Init must run before
 * EnableEmiting or Emit, since both use the cached arrays.
 */
using UnityEngine;

[System.Serializable]
public class FxData
{
    public GameObject _Fx;
    public FxManager.EFxId _FxId;

    GameObject m_GOFx;
    Component[] m_tCoFx;
    Component[] m_tCoAnimFx;

    public void Init()
    {
        if (_Fx)
        {
            m_GOFx = Object.Instantiate(_Fx, Vector3.zero, _Fx.transform.rotation) as GameObject;
            m_GOFx.transform.parent = FxManager.instance.transform;
            m_tCoFx = m_GOFx.GetComponentsInChildren(typeof(ParticleEmitter));
            m_tCoAnimFx = m_GOFx.GetComponentsInChildren(typeof(ParticleAnimator));

            // Keeps the instance alive after its particles die out, so the same object serves
            // every later Emit.
            foreach (ParticleAnimator coAnim in m_tCoAnimFx)
                coAnim.autodestruct = false;

            EnableEmiting(false);
        }
        else
            Debug.LogError("W tablie fx -> Fx Manager nie ma przypisanego fx");
    }

    public void EnableEmiting(bool bEnable)
    {
        foreach (ParticleEmitter coEmitter in m_tCoFx)
            coEmitter.emit = bEnable;
    }

    public void Emit(Vector3 vPosition)
    {
        m_GOFx.transform.position = vPosition;

        foreach (ParticleEmitter coEmitter in m_tCoFx)
            coEmitter.Emit();
    }
};
