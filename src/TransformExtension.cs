/*
 * Searches a transform's hierarchy for a named descendant, depth first, checking direct children
 * before going deeper.
 */
using UnityEngine;

public static class TransformExtension
{
	/**
     * Finds a child by name, searching recursively through all descendants
     */
    public static Transform FindChildRecursively(this Transform coTransform, string strChildName)
    {
    	Transform t = coTransform.FindChild(strChildName);
    	if (t)
    		return t;
    		
    	int nNumChildren = coTransform.childCount;
    	for (int n=0; n<nNumChildren; n++)
    	{
    		// The first match in child order wins; null means no descendant has the name.
    		t = FindChildRecursively(coTransform.GetChild(n), strChildName);
    		if (t)
    			return t;
    	}
    	
    	return null;
    }
}
