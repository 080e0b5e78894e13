using System.Collections.Generic;

namespace SessionParameters
{
    /// <summary>
    /// The parameters of a session by name.
    /// </summary>
    public class ParameterManager
    {
        public Dictionary<string, AParameter> Parameters = new Dictionary<string, AParameter>();
    }
}
