using Newtonsoft.Json;
using SessionParameters;

/// <summary>
/// The parameters of a session, as the session files hold them.
/// </summary>
public class SettingsManager
{
    public SessionParametersManager SessionParametersManager = new SessionParametersManager();

    /// <summary>
    /// A deep copy, made through the same JSON form as the files.
    /// </summary>
    public SettingsManager Clone()
    {
        return JsonConvert.DeserializeObject<SettingsManager>(JsonConvert.SerializeObject(this));
    }
}

namespace SessionContextManagement { }
