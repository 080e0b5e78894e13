/// <summary>
/// The order in which objectives appear; the values are the objective order dropdown's indices.
/// </summary>
public enum ObjectiveOrders
{
    Random,
    Clockwise,
    AntiClockwise,
}
