using System;
using System.Text;
using System.Collections;
using UnityEngine;




/// <summary>
/// Small logger: GUI messages go to a list kept on the scene instance, the other methods write to
/// the Unity console.
/// </summary>
[AddComponentMenu("Util/DebugID")]
public class DebugID : MonoBehaviour
{
    private static DebugID s_Instance = null;

    /// <summary>
    /// Found lazily on first use and then cached; throws when the scene has no DebugID, so GUI
    /// logging and callback registration need one.
    /// </summary>
    private static DebugID Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = (DebugID)GameObject.FindObjectOfType(typeof(DebugID));
                
                if (s_Instance == null)
                {
                    throw new System.InvalidOperationException("Nie ma na scenie odpowiedniego obiektu!");
                }
            }

             return s_Instance;
        }
    }



    private event GetStringDelegate m_LogCallbacks = null;

    /// <summary>
    /// Handlers are stored on the scene instance, so they are lost when that object is destroyed.
    /// </summary>
    public static event GetStringDelegate LogCallback
    {
        add { Instance.m_LogCallbacks += value; }
        remove { Instance.m_LogCallbacks -= value; }
    }


    /// <summary>
    /// Grows with every GUI log call; no code here removes entries.
    /// </summary>
    private ArrayList m_Messages = new ArrayList();


    /// <summary>
    /// Dodaje informacje do listy komunikatow. Działa podobnie do Debug.Log ale bez pliku.
    /// Metoda nie powinna być używana w plikach projektu ale jedynie do debugowania.
    /// </summary>
    /// <param name="data"></param>
    public static void GUILog(params object[] data)
    {
        // Each item is followed by a space, so (1, "a") becomes "1 a " with a trailing space.
        StringBuilder sb = new StringBuilder();

        foreach (object o in data)
        {
            sb.Append(o).Append(" ");
        }

        Instance.m_Messages.Add(sb.ToString());
    }


    /// <summary>
    /// Dodaje informacje do listy komunikatow. Działa podobnie do Debug.LogFormat ale bez pliku.
    /// Metoda nie powinna być używana w plikach projektu ale jedynie do debugowania.
    /// </summary>
    /// <param name="format">Format ciągu tekstowego.</param>
    /// <param name="data">Liczba obiektów używana w formacie.</param>
    public static void GUILogFormat(string format, params object[] data)
    {
        // Placeholders beyond the supplied arguments make string.Format throw before anything is
        // stored.
        string message = string.Format(format, data);
        Instance.m_Messages.Add(message);
    }


    /// <summary>
    /// W przeciwieństwie do wersji z GUI piszę w konsoli Unity. 
    /// </summary>
    /// <param name="data"></param>
    public static void Log(params object[] data)
    {
        StringBuilder sb = new StringBuilder();

        foreach (object o in data)
        {
            sb.Append(o).Append(" ");
        }

        // Passes the builder itself; Unity logs its text through ToString.
        Debug.Log(sb);
    }


    public static void LogFormat(string format, params object[] data)
    {
        string message = string.Format(format, data);
        Debug.Log(message);
    }
}
