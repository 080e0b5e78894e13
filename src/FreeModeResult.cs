/// <summary>
/// Holds an exit count and a collecting time; ToString prints the time to two decimals.
/// </summary>
public struct FreeModeResult
{
    public float ExitsCount;
    public float CollectingTime;

    public override string ToString()
    {
        return $"{{ ExitsCounts = {ExitsCount}, CollectingTime = {CollectingTime:F2}s}}";
    }
}
