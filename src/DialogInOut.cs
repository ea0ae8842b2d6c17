/*
 * Base for dialog show and hide effects: Visible and IsActive default to always true with no
 * effect, and subclasses override them and raise the two end delegates.
 */
using UnityEngine;

public class DialogInOut : MonoBehaviour {

    #region Delegaty
    public delegate void delegateInOutEnd();
    #endregion
    #region Zmienne

    public DialogInOut.delegateInOutEnd _EvShowingEnd;
	public DialogInOut.delegateInOutEnd _EvHidingEnd;

    #endregion	

    #region Metody
    public virtual bool Visible
    {
        get
        {
            return true;
        }
        set
        {

        }
    }

    public virtual bool IsActive
    {
        get
        {
            return true;
        }
    }

    public virtual void Reset()
    {
        MonoBehaviour.print("Metoda niezdefiniowana");
    }
    #endregion
}
