/*
 * Base for stage objects; a left click does nothing unless overridden.
 */
using UnityEngine;

public class StageObj : MonoBehaviour {
    public virtual void EvMouseLBClick() { }
}
