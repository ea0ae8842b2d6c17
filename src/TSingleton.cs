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
	/// Only the registered instance clears the static reference; a duplicate being destroyed leaves
	/// it.
	/// </summary>
	public void OnDestroy()
	{
		if( ((object)ms_Singleton) == ((object)this) )
			ms_Singleton = null;
	}
}
