/// <summary>
/// NONE is 0, so an unassigned mode is NONE.
/// </summary>
public enum UserRoleSelectionMode
{
    NONE,
    PARENT,
    CHILDREN
}
