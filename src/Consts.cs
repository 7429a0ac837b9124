/*
 * Compile-time settings shared by the plugin: the license module id on EntryPoint, the Sentry and
 * logger properties, and the project, release and source names passed to Main.Run.
 */
namespace Plugin
{
    public static class Consts
    {
        public const int PluginLicenseModuleId = 21016318;
        public const string SentryDsn = "https://PUBLIC_KEY@sentry.example/1";
        public const string ElkUrl = "https://logs.example";
        public const string ReleaseVersion = "10.12.45";
        public const string ReleaseType = "dev";
        public const string ProjectName = "iiko-sailplay";
        public const string SourceName = "plugin";
        public const string PluginName = "Plugin.SailPlayPlugin";
    }
}
