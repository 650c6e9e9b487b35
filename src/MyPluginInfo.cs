/*
 * Holds the constant identifier, display name and version string that the plugin attribute in
 * Plugin.cs is registered with.
 */
namespace PerfectedJoystick
{
    public static class MyPluginInfo
    {
        public const string PLUGIN_GUID = "goi.fenmerio.perfectedjoystick";
        public const string PLUGIN_NAME = "Perfected Joystick";
        public const string PLUGIN_VERSION = "1.0.0";
    }
}
