/// <summary>
/// Colours shared by the interface's widgets.
/// </summary>
public static class UIConstants
{
    public static class InputField
    {
        public static class Color
        {
            /// <summary>The colour of a field holding a valid value.</summary>
            public static readonly UnityEngine.Color Normal = UnityEngine.Color.white;
            /// <summary>The colour of a field holding an invalid value.</summary>
            public static readonly UnityEngine.Color Erroneous = new UnityEngine.Color(1f, 0.6f, 0.6f);
        }
    }
}
