// Plain stand-in for Plugin.SailPlay, the SailPlay part, which this repository doesn't hold: EntryPoint's calls.
using System;
using System.Collections.Generic;

namespace Plugin.SailPlay
{
    public static class PluginContext
    {
        public static void Initialize()
        {
        }
    }

    public static class Main
    {
        public static void Run(Stack<IDisposable> subscriptions, string projectName, string releaseType, string releaseVersion)
        {
        }

        public static void Stop()
        {
        }
    }
}
