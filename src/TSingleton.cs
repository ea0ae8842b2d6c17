using UnityEngine;

/// <summary>
/// The first instance to run Awake wins; later ones only log and are not registered.
/// </summary>
public class TSingleton<T> : MonoBehaviour 
	where T : class
{
	private static T	ms_Singleton;
	
    public static T singleton
    {
        get
        {
            return ms_Singleton;
        }
    }
	
	public virtual void Awake()
	{
		if(  ms_Singleton == null )
		{
			// Casting through object lets `as T` compile for any class T; the result is null if
			// this is not a T.
			ms_Singleton = ((object)this) as T;
		}
		else
		{
			print("Istnieje juz singleton typu " + ms_Singleton.GetType().Name);
		}
		
	}
	
	/// <summary>
	/// Any instance being destroyed clears the static reference, including a duplicate that was
	/// never registered.
	/// </summary>
	public void OnDestroy()
	{
		ms_Singleton = null;
	}
}
