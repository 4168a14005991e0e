/// <summary>
/// Button roles, with NotDefined as the zero default value.
/// </summary>
public enum ButtonTypes
{
    NotDefined,
    Previous,
    Next
}
