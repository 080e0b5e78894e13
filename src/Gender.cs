/// <summary>
/// A patient's gender as the platform software stores it.
/// </summary>
public enum Gender
{
    UNKNOWN,
}
