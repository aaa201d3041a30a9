/// <summary>
/// Two-valued flag; TRUE is 0, so an unassigned value reads TRUE.
/// </summary>
public enum REMOTE_ONBOARDING
{
    TRUE,
    FALSE,
}
