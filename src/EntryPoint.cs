/*
 * Host plugin entry point. Construction configures Serilog to write to Sentry and to the host log,
 * starts ViewSession, then hands a shared subscription stack to Main.Run. Dispose tears these down
 * in roughly reverse order. The stack is the only state shared between start and stop: whatever
 * Main.Run pushes onto it is disposed last-in, first-out after Main.Stop. Logging is configured
 * first so later startup steps can write through Serilog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Awesome.Iiko.ViewSession;
using Plugin.Extensions;
using Plugin.LogEventSinks;
using Plugin.SailPlay;
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Serilog;
using PluginContext = Resto.Front.Api.PluginContext;

namespace Plugin
{
    [PluginLicenseModuleId(Consts.PluginLicenseModuleId)]
    public sealed class EntryPoint : IFrontPlugin, IDisposable
    {
        /// <summary>
        /// Filled by Main.Run; Dispose pops it so later registrations are released before earlier
        /// ones.
        /// </summary>
        private readonly Stack<IDisposable> _subscriptions;

        public EntryPoint()
        {
            this._subscriptions = new Stack<IDisposable>();
            // Any startup failure is written to the host log and swallowed, so the plugin object
            // is still created and Dispose later releases whatever was registered before the
            // failure.
            try
            {
                InitializeComponents();
                ViewSession.Initialize();
                Main.Run(this._subscriptions, Consts.ProjectName, Consts.ReleaseType, Consts.ReleaseVersion);
                // Logged at Warning because the Sentry sink only sends events at Warning or above;
                // at Information this would become a breadcrumb only.
                Log.Warning("Start project:{ProjectName}, version:{ReleaseVersion}, env:{ReleaseType}",
                    Consts.ProjectName,
                    Consts.ReleaseVersion,
                    Consts.ReleaseType);
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }
        }

        private void InitializeComponents()
        {
            InitializeLogger();
            SailPlay.PluginContext.Initialize();
        }

        private static void InitializeLogger()
        {
            Log.Logger = new LoggerConfiguration()
                .Enrich.WithProperty("ProjectName", Consts.ProjectName)
                .Enrich.WithProperty("SourceName", Consts.SourceName)
                .Enrich.WithProperty("ReleaseVersion", Consts.ReleaseVersion)
                .Enrich.WithProperty("ReleaseType", Consts.ReleaseType)
                .WriteTo.Sentry(item =>
                {
                    item.Dsn = Consts.SentryDsn;
                    item.SendDefaultPii = true;
                    item.StackTraceMode = Sentry.StackTraceMode.Enhanced;
                    item.MaxBreadcrumbs = 200;
                    item.Environment = Consts.ReleaseType;
                    item.Release = Consts.ReleaseVersion;
                    item.MinimumBreadcrumbLevel = Serilog.Events.LogEventLevel.Information;
                    item.MinimumEventLevel = Serilog.Events.LogEventLevel.Warning;

                    AddIikoTags(item);
                })
                .WriteTo.IikoSink()
                .CreateLogger();
        }

        private static void AddIikoTags(Sentry.Serilog.SentrySerilogOptions item)
        {
            // Terminal
            var terminal = PluginContext.Operations.GetHostTerminal();
            // Null-conditional access leaves the tag value null when the host returns no terminal,
            // group or restaurant, instead of throwing.
            item.DefaultTags.Add("TerminalId", terminal?.Id.ToString());
            item.DefaultTags.Add("TerminalName", terminal?.Name);

            // TerminalGroup
            var terminalsGroup = PluginContext.Operations.GetHostTerminalsGroup();
            item.DefaultTags.Add("TerminalsGroupId", terminalsGroup?.Id.ToString());
            item.DefaultTags.Add("TerminalsGroupName", terminalsGroup?.Name);

            // Restaurant(department)
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            item.DefaultTags.Add("RestaurantName", restaurant?.Name);
            item.DefaultTags.Add("DepartmentCode", restaurant?.DepartmentCode);
            item.DefaultTags.Add("CompanyName", restaurant?.CompanyName);
            item.DefaultTags.Add("DepartmentId", restaurant?.DepartmentId.ToString());
        }

        public void Dispose()
        {
            // COM errors raised during shutdown are ignored; other exceptions are logged and
            // teardown continues.
            try
            {
                Main.Stop();
            }
            catch (InvalidComObjectException) { }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Pop happens before Dispose, so a subscription that throws is still removed and the
            // loop always ends; items leave in reverse order of registration.
            while (this._subscriptions.Any())
            {
                try
                {
                    this._subscriptions.Pop().Dispose();
                }
                catch (InvalidComObjectException) { }
                catch (Exception e)
                {
                    PluginContext.Log.Error(e.Message, e);
                }
            }

            try
            {
                ViewSession.Shutdown();
            }
            catch (Exception e)
            {
                PluginContext.Log.Error(e.Message, e);
            }

            // Flushes the Sentry and host sinks; the final message goes straight to the host log
            // because Serilog is closed after this call.
            Log.CloseAndFlush();
            PluginContext.Log.Info("Plugin stopped.");
        }
    }
}
