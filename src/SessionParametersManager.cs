/*
 * Holds one ParameterManager, created together with each SessionParametersManager.
 */
namespace SessionParameters
{
    public class SessionParametersManager
    {
        public ParameterManager ParameterManager = new ParameterManager();
    }
}
