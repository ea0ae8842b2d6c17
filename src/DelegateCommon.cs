using System.Collections;

/*!
 *  \defgroup CommonUnityDelegates Unity Common Delegates
 *  \ingroup Unity
 *  @{
 */
public delegate IEnumerator CoroutineDelegate();
/// <summary>
/// Horizontal screen-edge snapping options.
/// </summary>
public enum eLepyHorizontal {
	NieLep,
	Lewo,
	Prawo
};
public enum eLepyVertical {
	NieLep,
	Gora,
	Dol
};
/// <summary>
/// None is the default value zero, so an unset result reads as None.
/// </summary>
public enum GUIDialogResult
{
	None,
	Yes,
	No,
	Custom,
	/// <summary>
	/// This return this value when user taps everywhere on the screen.
	/// </summary>
	GlobalTap
};
//! @}
