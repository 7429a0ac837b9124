/*
 * Checks the plugin's entry point against the example's console host. The constructor sends
 * console output to a buffer, then installs a fresh console log and a host named "Terminal 1",
 * "Hall" and "Cafe". Each test creates and disposes an EntryPoint, or builds a logger, and then
 * compares the captured lines. Tests that need a different host replace Operations before they
 * create the EntryPoint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Plugin;
using Plugin.Extensions;
using Resto.Front.Api;
using Sentry;
using Serilog;
using Xunit;

// PluginContext, Log and SentrySdk are static: one class, so no parallel runs. The example's host prints the log.
public class PluginTests
{
    /// <summary>
    /// The expected first line of a successful start, printed at warning level.
    /// </summary>
    private const string Started = "Warn: Start project:\"iiko-sailplay\", version:\"10.12.45\", env:\"dev\"";

    private readonly StringWriter _output = new StringWriter();

    public PluginTests()
    {
        Console.SetOut(this._output);
        PluginContext.Log = new ConsoleLog();
        PluginContext.Operations = new Host("Terminal 1", "Hall", "Cafe");
    }

    /// <summary>
    /// Blank entries are dropped, so the trailing newline adds no empty line.
    /// </summary>
    private string[] Lines => this._output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);

    [Fact]
    public void StartsLogsToTheHostAndStops()
    {
        using (new EntryPoint())
        {
            Log.Information("Order {Number} paid", 7);
        }

        Assert.Equal(new[] { Started, "Info: Order 7 paid", "Info: Plugin stopped." }, this.Lines);
    }

    [Fact]
    public void WarningsReachSentryWithTheHostTags()
    {
        var events = new List<SentryEvent>();
        using (new EntryPoint())
        {
            // The processor is added while the plugin runs and records each event sent to Sentry.
            SentrySdk.ConfigureScope(scope => scope.AddEventProcessor(e => { events.Add(e); return e; }));
            Log.Information("Guest found");
            Log.Warning(new InvalidOperationException("no bonus"), "Bonus failed");
        }

        var sent = Assert.Single(events);
        Assert.Equal("Bonus failed", sent.Message.Message);
        Assert.Equal("no bonus", sent.Exception.Message);
        Assert.Equal(SentryLevel.Warning, sent.Level);
        Assert.Equal(("10.12.45", "dev"), (sent.Release, sent.Environment));
        Assert.Equal(
            new[] { "Terminal 1", "Hall", "Cafe", "Cafe", "Cafe" },
            new[] { "TerminalName", "TerminalsGroupName", "RestaurantName", "DepartmentCode", "CompanyName" }.Select(k => sent.Tags[k]));
        Assert.All(new[] { "TerminalId", "TerminalsGroupId", "DepartmentId" }, k => Guid.Parse(sent.Tags[k]));
        Assert.Contains(sent.Breadcrumbs, b => b.Message == "Guest found");
        // After disposal the Sentry SDK is no longer enabled.
        Assert.False(SentrySdk.IsEnabled);
    }

    [Fact]
    public void IikoSinkRoutesEachLevelToTheHostLog()
    {
        var logger = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.IikoSink().CreateLogger();
        logger.Error(new Exception("boom"), "e1");
        logger.Error("e2");
        logger.Information("i");
        logger.Debug("d");
        logger.Warning("w");
        logger.Fatal(new Exception("boom"), "f");

        // Debug and Fatal both print as Warn, and Fatal's exception text is not appended the way
        // Error's is.
        Assert.Equal(new[] { "Error: e1: boom", "Error: e2", "Info: i", "Warn: d", "Warn: w", "Warn: f" }, this.Lines);
    }

    [Fact]
    public void StartsOnAHostWithoutTerminalGroupOrRestaurant()
    {
        PluginContext.Operations = new Host(null, null, null);
        new EntryPoint().Dispose();

        Assert.Equal(new[] { Started, "Info: Plugin stopped." }, this.Lines);
    }

    [Fact]
    public void WithoutOperationsTheErrorGoesToTheHostLogAndStopStillEnds()
    {
        PluginContext.Operations = null;
        new EntryPoint().Dispose();

        // With Operations set to null, the start line is missing: only the error and the stop
        // message appear.
        Assert.Equal(2, this.Lines.Length);
        Assert.StartsWith("Error: ", this.Lines[0]);
        Assert.Equal("Info: Plugin stopped.", this.Lines[1]);
    }
}
