/*
 * Singleton that builds one pooled effect per entry of _Fxs in Awake and indexes them by EFxId, so
 * callers fire an effect by id at a position through EmitFx or toggle its continuous emission.
 * RemoveAllFx destroys every child of the manager and rebuilds the pool from the same array. The
 * GameObject overload of EnableEmitingFx and CheckParticlesIfActive act on objects directly rather
 * than through the pool.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Managers/FxManager")]
/// <summary>
//  Managing all FX
/// </summary>
/// 
public class FxManager : MonoBehaviour
{
    public static FxManager instance;

    public FxData[] _Fxs;
    Dictionary<EFxId, FxData> m_vHashFx = new Dictionary<EFxId, FxData>();

    /// <summary>
    /// Unity stores enum fields such as _FxId as their integer values, so inserting or reordering
    /// members shifts ids already chosen in the inspector.
    /// </summary>
    public enum EFxId
    {
        NONE,

        RED_FIRE,
        RED_HIT,
        RB_FIRE,
        RB_HIT,
        BLUE_FIRE,
        BLUE_HIT,
        SLOW_FIRE,
        SLOW_HIT,

        MONSTER_RED_DIE,
        MONSTER_BLUE_DIE,
        RED_BIG_DADDY_DIE,
        TESLA_FIRE,
        LASER_FIRE,
        TWIN_FIRE,
        METEOR,

        FX_UNDERCONSTRACTION_RED,
        FX_UNDERCONSTRACTION_BLUE,
        FX_UNDERCONSTRACTION_RED_BLUE,

        FX_TOWER_AVAILABLE,
        BLUE_BIG_DADDY_DIE,

        BLUE_LV2_FIRE,
        BLUE_LV3_FIRE,
        BLUE_LV4_FIRE,

        COIN_TAKE,

        RB_LV2_FIRE,
        RB_LV3_FIRE,
        RB_LV4_FIRE,

        RED_LV2_HIT,
        RED_LV3_HIT,
        RED_LV4_HIT,

        EARTHQUAKE,

        COIN_TAKE_100,

        TOWER_UPGRADE,
    }

    void Awake()
    {
        if (instance != null)
            Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

        // Set before the loop because FxData.Init parents each new instance under
        // FxManager.instance.
        instance = this;

        for (int i = 0; i < _Fxs.Length; ++i)
        {
            _Fxs[i].Init();
            // Each _FxId in _Fxs must be unique: Dictionary.Add throws on a repeated key.
            m_vHashFx.Add(_Fxs[i]._FxId, _Fxs[i]);
        }
    }

    public void EmitFx( EFxId eFxId, Vector3 vPosition )
    {
        if (m_vHashFx.ContainsKey(eFxId))
            m_vHashFx[eFxId].Emit( vPosition );
        else
            Debug.LogError("Nie ma takiego FX");
    }

    public void EnableEmitingFx(EFxId eFxId, bool bEmit)
    {
        // Indexes without the ContainsKey check that EmitFx makes, so an id missing from _Fxs
        // throws KeyNotFoundException.
        m_vHashFx[eFxId].EnableEmiting(bEmit);
    }

    /// <summary>
    /// Should be in editor!  Till user did not use it
    /// </summary>
    /// <param name="goFx"></param>
    public void AddFx(GameObject goFx)
    {
        goFx.transform.parent = transform;
    }

    public void RemoveAllFx()
    {
        // Walks children from last to first so the indices stay valid; Destroy takes effect at the
        // end of the frame, so the old instances briefly coexist with the ones Init creates below.
        for (int i = transform.GetChildCount() - 1; i >= 0; --i)
            Destroy(transform.GetChild(i).gameObject);

        m_vHashFx.Clear();

        for (int i = 0; i < _Fxs.Length; ++i)
        {
            _Fxs[i].Init();
            m_vHashFx.Add(_Fxs[i]._FxId, _Fxs[i]);
        }
    }

    public void EnableEmitingFx( GameObject goFx, bool bEnabled )
    {
        Component[] tParticles = goFx.GetComponentsInChildren(typeof(ParticleEmitter));

        foreach (ParticleEmitter coEmitter in tParticles)
            coEmitter.emit = bEnabled;
    }

    //Check the particle of this type is finished ( its game objects are destroyed).
    public void CheckParticlesIfActive(string strName)
    {
        foreach (Transform toCO in transform)
        {
            if (toCO.name == strName)
            {
                ParticleEmitter[] tPE = toCO.GetComponentsInChildren<ParticleEmitter>();
                for (int i = 0; i < tPE.Length; ++i)
                {
                    // Only emitters already switched off are destroyed, each together with its own
                    // GameObject, which may be nested below the named child.
                    if (!tPE[i].emit)
                        Destroy(tPE[i].gameObject);

                }

            }
        }
    }


};
