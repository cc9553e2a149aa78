/// <summary>
/// Whether a Messenger broadcast requires a listener for its event.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
