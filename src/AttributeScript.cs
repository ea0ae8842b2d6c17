using UnityEngine;
using System;

/// <summary>
/// Marker attribute with no members; only its presence on a member carries meaning.
/// </summary>
public class DoNotViewInEditorAttribute : System.Attribute
{
    public DoNotViewInEditorAttribute()
    {
        
    }
}

/// <summary>
/// Limited to properties, at most once each; KeyEnumerator is the only value set by the
/// constructor.
/// </summary>
[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
public class IndexPropertyAttribute : Attribute
{
    public string KeyEnumerator;
    public string DependedKeyEnumerator;
    
    public IndexPropertyAttribute(string KeyEnumerator)
    {
        this.KeyEnumerator = KeyEnumerator;
    }
}

/// <summary>
/// Has the name of the UnityEngine attribute; the scripts, which declare no namespace, bind
/// [HideInInspector] to this one.
/// </summary>
public class HideInInspector : Attribute {
	public HideInInspector()
	{
		
	}
}
