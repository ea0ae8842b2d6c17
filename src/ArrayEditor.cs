/*
 * Holds a foldout flag and two name strings; no behaviour of its own.
 */
using UnityEngine;

[AddComponentMenu("Util/Array editor")]
public class ArrayEditor : MonoBehaviour
{
	public bool Foldout = false;
	public string ArrayName;
	public string ScriptName;

}
