namespace SessionParameters
{
    /// <summary>
    /// One session parameter; its content is stored as the file holds it (a string for the LOS
    /// measures).
    /// </summary>
    public class AParameter
    {
        public object Content;
    }
}
