/// <summary>
/// ON is 0, so an unset value of this flag reads ON.
/// </summary>
public enum REMOTE_RULE_AGE_FORM_3
{
    ON,
    OFF,
}
