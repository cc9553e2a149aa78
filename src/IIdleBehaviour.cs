/// <summary>
/// Marks an idle (looping) animation behaviour.
/// </summary>
public interface IIdleBehaviour
{
}
