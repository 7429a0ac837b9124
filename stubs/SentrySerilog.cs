// Working replacement for Sentry.Serilog, which no registry serves here, written from EntryPoint's call: it starts
// the Sentry SDK with the options, hands each Serilog event on to it and closes it with the logger.
using System;
using Sentry;
using Sentry.Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;

namespace Serilog
{
    public static class SentrySinkExtensions
    {
        public static LoggerConfiguration Sentry(
            this LoggerSinkConfiguration loggerConfiguration,
            Action<SentrySerilogOptions> configureOptions)
        {
            var options = new SentrySerilogOptions();
            configureOptions(options);
            return loggerConfiguration.Sink(new SentrySink(options, SentrySdk.Init(options)));
        }
    }
}

namespace Sentry.Serilog
{
    public class SentrySerilogOptions : SentryOptions
    {
        /// <summary>
        /// Unset, both minimum levels default to Verbose here; in Sentry.Serilog the event minimum
        /// is Error and the breadcrumb minimum Information.
        /// </summary>
        public LogEventLevel MinimumBreadcrumbLevel { get; set; }

        public LogEventLevel MinimumEventLevel { get; set; }
    }

    public sealed class SentrySink : ILogEventSink, IDisposable
    {
        private readonly SentrySerilogOptions _options;
        private readonly IDisposable _sdk;

        public SentrySink(SentrySerilogOptions options, IDisposable sdk)
        {
            this._options = options;
            this._sdk = sdk;
        }

        public void Emit(LogEvent logEvent)
        {
            var message = logEvent.RenderMessage();
            // Serilog's Verbose and Debug are Sentry's Debug; from Information up each Sentry level is one lower,
            // and each breadcrumb level one lower again.
            var level = (SentryLevel)Math.Max(0, (int)logEvent.Level - 1);
            if (logEvent.Level >= this._options.MinimumEventLevel)
            {
                SentrySdk.CaptureEvent(new SentryEvent(logEvent.Exception) { Message = message, Level = level });
            }

            if (logEvent.Level >= this._options.MinimumBreadcrumbLevel)
            {
                SentrySdk.AddBreadcrumb(message, level: (BreadcrumbLevel)((int)level - 1));
            }
        }

        public void Dispose()
        {
            this._sdk.Dispose();
        }
    }
}
