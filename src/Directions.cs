/// <summary>
/// The four directions of a lean, combinable (a preset such as FrontRight is Front | Right).
/// </summary>
[System.Flags]
public enum Directions
{
    None = 0,
    Front = 1,
    Right = 2,
    Back = 4,
    Left = 8,
}
