/*
 * Groups version constants; as const fields, their values are compiled into every referencing
 * assembly.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        public const int VersionInt = 2320;
        public const string VersionString = "0.9.10";
        public const long MinGmsCoreVersionCode = 6111000;
    }
}
