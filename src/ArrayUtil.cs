/*
 * Builds resized copies of arrays: each call allocates a new array of the given element type,
 * copies the kept elements across and leaves the input array untouched.
 */
using System;
using UnityEngine;

public static class ArrayUtil {
	public static Array Insert(Array arr, object value, int nIdx, Type type)
	{
	    Array newArray = Array.CreateInstance (type, arr.Length + 1);
	    // nIdx may run from 0 to Length; e.g. inserting x at 1 into [a,b,c] copies a, shifts b and
	    // c to slots 2 and 3, and gives [a,x,b,c].
	    if (nIdx > 0) {
			Array.Copy(arr, newArray, nIdx);
	    }
	    if (nIdx < arr.Length) {
		    Array.Copy(arr, nIdx, newArray, nIdx+1, arr.Length - nIdx);
	    }
	    newArray.SetValue(value, nIdx);
	    return newArray;
	}
	
	public static Array Add(Array arr, object value, Type type)
	{
	    Array newArray = Array.CreateInstance (type, arr.Length + 1);
		Array.Copy(arr, newArray, arr.Length);
	    newArray.SetValue(value, arr.Length);
	    return newArray;
	}

	public static Array Remove(Array arr, object value, Type type)
	{
	    int nIdx = Array.IndexOf(arr, value);
	    // Only the first match is removed; with no match the input array itself is returned, not a
	    // copy.
	    if (nIdx == -1)
	      return arr;
	 
	    return Remove(arr, nIdx, type);
	}

	public static Array Remove(Array arr, int nIdx, Type type)
	{
	    // Example: removing index 1 from [a,b,c] copies a, then c into slot 1, giving [a,c].
	    Array newArray = Array.CreateInstance (type, arr.Length - 1);
	    if (nIdx > 0) {
		    Array.Copy(arr, newArray, nIdx);
	    }
	    if (nIdx < arr.Length - 1) {
		    Array.Copy(arr, nIdx+1, newArray, nIdx, arr.Length - nIdx - 1);
	    }
	    return newArray;
	}
}
