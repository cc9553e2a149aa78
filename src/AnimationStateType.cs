/// <summary>
/// Key of an AnimationStateDesc. No state is named by the code; the values come from serialized data.
/// </summary>
public enum AnimationStateType
{
}
