/// <summary>
/// An object with nothing to store, for checking a serializer round trip.
/// </summary>
public class SerializeTest
{
}
