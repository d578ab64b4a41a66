/// <summary>
/// With REQUIRE_LISTENER, broadcasting a name nobody listens to throws.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}
