// Stand-in for Resto.Front.Api, iikoFront's plugin API, which no registry serves: the members the plugin calls.
// The host's part sets Log and Operations. The licence check is iikoFront's and is not rebuilt here.
using System;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Error(string message, Exception exception);

        void Error(string message);

        void Info(string message);

        void Warn(string message);
    }

    public interface ITerminal
    {
        Guid Id { get; }

        string Name { get; }
    }

    public interface ITerminalsGroup
    {
        Guid Id { get; }

        string Name { get; }
    }

    public interface IRestaurant
    {
        string Name { get; }

        string DepartmentCode { get; }

        string CompanyName { get; }

        Guid DepartmentId { get; }
    }

    public interface IOperationService
    {
        ITerminal GetHostTerminal();

        ITerminalsGroup GetHostTerminalsGroup();

        IRestaurant GetHostRestaurant();
    }

    public static class PluginContext
    {
        public static ILog Log { get; set; }

        public static IOperationService Operations { get; set; }
    }
}

namespace Resto.Front.Api.Attributes
{
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}
