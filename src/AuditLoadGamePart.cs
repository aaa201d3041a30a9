/// <summary>
/// Holds one static flag shared by the whole process; it starts false.
/// </summary>
public class AuditLoadGamePart
{
    public static bool reloadOrLearnAgain = false;
}
