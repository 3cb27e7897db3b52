/// <summary>
/// Contract for objects that receive updates as a JSON-formatted string.
/// </summary>
public interface IEventListener
{
    void UpdateListener(string jsonData);
}
