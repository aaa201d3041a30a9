/// <summary>
/// Reply shape with a boolean resultCode and a message, as public fields.
/// </summary>
public class ResultUpPoint
{
    public bool resultCode;
    public string message;
}
