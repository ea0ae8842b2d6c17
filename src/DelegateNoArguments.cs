/*!
 *  \defgroup CommonUnityDelegatesNoArguments Unity Common Delegates NoArguments
 *  \ingroup Unity
 *  @{
 */
public delegate void NoArgumentsDelegate();
/// <summary>
/// Parameterless callback that produces a string when invoked.
/// </summary>
public delegate string GetStringDelegate();
//! @}
