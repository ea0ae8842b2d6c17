/*
 * Scene singleton with geometry and persistence helpers. CalcPosY and GetPosY derive a world
 * height from z, so objects with smaller z sit higher; GetClosestObj and GetObjectsInRange search
 * the direct children of a container object. The static prefs helpers write vectors, strings and
 * numbers to SecurePrefs under a key, and most loaders delete the key after reading, making each
 * stored value one-shot. CalibrateAccelerometer and FixAcceleration correct tilt readings against
 * a captured rest pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Scripts/Inne/HelperClass")]
public class HelperClass : MonoBehaviour
{
    public static HelperClass instance;

    public float TOW_DEF_MIN_Y = 0.1f;
    public float TOW_DEF_MAX_Y = 0.3f;
    public float STAGE_HEIGHT_Y = 10.0f;

    /// <summary>
    /// Derived in Awake from STAGE_HEIGHT_Y; code running before Awake sees 5.
    /// </summary>
    float STAGE_HALF_HEIGHT = 5f;

    /// <summary>
    /// m_fDist holds the squared distance, as GetObjectsInRange fills it.
    /// </summary>
    public class CDistPair
    {
        public float m_fDist;
        public GameObject m_GOObj;
        public CDistPair(float fDist, GameObject go)
        {
            m_fDist = fDist;
            m_GOObj = go;
        }
    }

    public static Quaternion CalibrateAccelerometer()
    {
        Vector3 v = iPhoneInput.acceleration;
        // Rotation from (0, 0, -1) to the current reading; its inverse maps the reading taken at
        // calibration back onto (0, 0, -1).
        Quaternion q = Quaternion.FromToRotation(new Vector3(0, 0, -1), v);
        return Quaternion.Inverse(q);
    }

    public static Vector3 FixAcceleration(Vector3 acceleration, ref Quaternion calibrationQuaternion)
    {
        // Pass the quaternion from CalibrateAccelerometer; a reading equal to the calibration
        // reading comes back along (0, 0, -1).
        return calibrationQuaternion * acceleration;
    }
	
	void Awake()
	{
		if ( instance != null )
			Debug.Log("Error:  Already an instance of a manager.  Should only be one", this);

		instance = this;

        STAGE_HALF_HEIGHT = STAGE_HEIGHT_Y / 2f;
	}

    public GameObject GetClosestObj(GameObject goManager, Vector3 vPos)
    {
        // Compares squared distances and on a tie keeps the earlier child; returns null when
        // goManager has no children.
        if (goManager.transform.GetChildCount() > 0)
        {
            int closestNo = 0;

            float closestDist = (goManager.transform.GetChild(closestNo).position - vPos).sqrMagnitude;
            float fTemp = 0;
            for (int i = 1; i < goManager.transform.GetChildCount(); ++i)
            {
                fTemp = (goManager.transform.GetChild(i).position - vPos).sqrMagnitude;
                if (fTemp < closestDist)
                {
                    closestNo = i;
                    closestDist = fTemp;
                }
            }
            return goManager.transform.GetChild(closestNo).gameObject; 
        }
        return null;
    }

    public void GetObjectsInRange(GameObject goManager, ref List<CDistPair> vObjList, Vector3 vPos, float fRange)
    {
        // The list is cleared first, so callers can reuse one list across calls.
        vObjList.Clear();
        // Squared once so the loop compares sqrMagnitude without roots: fRange 2 keeps children
        // closer than 2 units, tested as < 4, and a child exactly at the range is left out.
        fRange *= fRange;

        if (goManager.transform.GetChildCount() > 0)
        {
            float fTemp = 0f;
            Transform toTemp;
            for (int i = 0; i < goManager.transform.GetChildCount(); ++i)
            {
                toTemp = goManager.transform.GetChild(i);
                fTemp = (toTemp.position - vPos).sqrMagnitude;
                if (fTemp < fRange)
                {
                    vObjList.Add(new CDistPair(fTemp, toTemp.gameObject));
                }
            }
        }

    }


    public void CalcPosY(ref Vector3 vPos)
    {
        // rorument jest w/g wzocru: f(x) = (STAGE_HALF_HEIGHT - x) / STAGE_HEIGHT_Y * TOW_DEF_MAX_Y
        //wzor na y zależny od z czyli: y=TOW_DEF_MIN_Y + (STAGE_HALF_HEIGHT-x)/STAGE_HEIGHT_Y*TOW_DEF_MAX_Y
        vPos.y = TOW_DEF_MIN_Y + (STAGE_HALF_HEIGHT - vPos.z) / STAGE_HEIGHT_Y * TOW_DEF_MAX_Y;             
    }

    /// <summary>
    /// Same formula on a copy; the caller's vector is untouched and the result is returned.
    /// </summary>
    public Vector3 CalcPosY(Vector3 vPos)
    {
        vPos.y = TOW_DEF_MIN_Y + (STAGE_HALF_HEIGHT - vPos.z) / STAGE_HEIGHT_Y * TOW_DEF_MAX_Y;
        return vPos;
    }

    public void CalcPosY(Transform lTransform)
    {        
        Vector3 v = lTransform.position;
		// Vector3 is a struct, so the changed copy must be assigned back to the transform.
		v.y = TOW_DEF_MIN_Y + (STAGE_HALF_HEIGHT-lTransform.position.z)/STAGE_HEIGHT_Y*TOW_DEF_MAX_Y;
		lTransform.position = v;
    }

    public float GetPosY(Transform lTransform)
    {
        return TOW_DEF_MIN_Y + (STAGE_HALF_HEIGHT - lTransform.position.z) / STAGE_HEIGHT_Y * TOW_DEF_MAX_Y;
    }




    public static void SaveVectorToPrefs(ref Vector3 vVec, string strPrefName)
    {
        // A vector takes three keys: the name suffixed with X, Y and Z.
        SecurePrefs.SetFloat(strPrefName + "X", vVec.x);
        SecurePrefs.SetFloat(strPrefName + "Y", vVec.y);
        SecurePrefs.SetFloat(strPrefName + "Z", vVec.z);
    }

    public static void SaveVectorToPrefs(Vector3 vVec, string strPrefName)
    {
        SaveVectorToPrefs(ref vVec, strPrefName);
    }

    public static void LoadVectorFromPrefs(ref Vector3 vVec, string strPrefName)
    {
        vVec.x = SecurePrefs.GetFloat(strPrefName + "X", 0f);
        vVec.y = SecurePrefs.GetFloat(strPrefName + "Y", 0f);
        vVec.z = SecurePrefs.GetFloat(strPrefName + "Z", 0f);

        // Keys are removed after reading, so a second load returns the default 0 values.
        SecurePrefs.DeleteKey(strPrefName + "X");
        SecurePrefs.DeleteKey(strPrefName + "Y");
        SecurePrefs.DeleteKey(strPrefName + "Z");
    }

    public static void SaveStrToPrefs(string strValue, string strPrefName)
    {
        SecurePrefs.SetString(strPrefName, strValue);
    }

    public static string LoadStrFromPrefs(string strPrefName)
    {
        string strValue = SecurePrefs.GetString(strPrefName, string.Empty);
        SecurePrefs.DeleteKey(strPrefName);

        return strValue;
    }

    public static void SaveFloatToPrefs(float fValue, string strPrefName)
    {
        SecurePrefs.SetFloat(strPrefName, fValue);
    }

    public static void LoadFloatFromPrefs(ref float fValue, string strPrefName)
    {
        fValue = SecurePrefs.GetFloat(strPrefName, 0f);
        SecurePrefs.DeleteKey(strPrefName);
    }

    public static float LoadFloatFromPrefs(string strPrefName)
    {
        float fValue = SecurePrefs.GetFloat(strPrefName, 0f);
        SecurePrefs.DeleteKey(strPrefName);
        return fValue;
    }

    public static void SaveIntToPrefs(int nValue, string strPrefName)
    {
        SecurePrefs.SetInt(strPrefName, nValue);
    }

    public static void LoadIntFromPrefs(ref int nValue, string strPrefName)
    {
        nValue = SecurePrefs.GetInt(strPrefName, 0);
        SecurePrefs.DeleteKey(strPrefName);
    }

    public static int LoadIntFromPrefs(string strPrefName)
    {
        int nValue = SecurePrefs.GetInt(strPrefName, 0);
        SecurePrefs.DeleteKey(strPrefName);
        return nValue;
    }

    public static void SaveBooleanToPrefs(bool bValue, string strPrefName)
    {
        // Booleans are stored as the ints 1 and 0.
        SecurePrefs.SetInt(strPrefName, System.Convert.ToInt32(bValue));
    }

    public static void LoadBooleanFrom(ref bool bValue, string strPrefName)
    {
        bValue = System.Convert.ToBoolean(SecurePrefs.GetInt(strPrefName, 0));
        SecurePrefs.DeleteKey(strPrefName);
    }

    /// <summary>
    /// Same as LoadBooleanFrom but keeps the key, so the value can be read again.
    /// </summary>
    public static void LoadBooleanFromNoDelete(ref bool bValue, string strPrefName)
    {
        bValue = System.Convert.ToBoolean(SecurePrefs.GetInt(strPrefName, 0));
    }

    /// <summary>
    /// Orders Monsters by SplinePos descending, so the monster farthest along its spline comes
    /// first; both arguments must be Monster instances.
    /// </summary>
    public class mySortDistClass : System.Collections.IComparer
    {
        public int Compare(System.Object x, System.Object y)
        {
            if ((x as Monster).SplinePos > (y as Monster).SplinePos)
                return -1;

            if ((x as Monster).SplinePos < (y as Monster).SplinePos)
                return 1;

            return 0;
        }

    }

}; //class HelperClass
