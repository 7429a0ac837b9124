// iikoFront's part and no more: it hands the plugin a log and a host named by the arguments (terminal, terminal
// group, restaurant; one left out is none), loads the plugin, waits for a line or the end of input, and unloads it.
using System;
using System.Linq;
using Resto.Front.Api;

// Set before EntryPoint is created, since its start reads them.
PluginContext.Log = new ConsoleLog();
// A missing argument gives null, and Host then reports that part as absent.
PluginContext.Operations = new Host(args.ElementAtOrDefault(0), args.ElementAtOrDefault(1), args.ElementAtOrDefault(2));
using (new Plugin.EntryPoint())
{
    // Returns on a line or at end of input; leaving the block unloads the plugin.
    Console.ReadLine();
}

public class ConsoleLog : ILog
{
    public void Error(string message, Exception exception) => Console.WriteLine($"Error: {message}: {exception.Message}");

    public void Error(string message) => Console.WriteLine($"Error: {message}");

    public void Info(string message) => Console.WriteLine($"Info: {message}");

    public void Warn(string message) => Console.WriteLine($"Warn: {message}");
}

public class Host(string terminal, string terminalsGroup, string restaurant) : IOperationService
{
    /// <summary>
    /// Each call makes a new Named with a new Id.
    /// </summary>
    public ITerminal GetHostTerminal() => terminal == null ? null : new Named(terminal);

    public ITerminalsGroup GetHostTerminalsGroup() => terminalsGroup == null ? null : new Named(terminalsGroup);

    public IRestaurant GetHostRestaurant() => restaurant == null ? null : new Named(restaurant);
}

// A terminal, terminal group or restaurant; a restaurant's department and company bear its name.
public class Named(string name) : ITerminal, ITerminalsGroup, IRestaurant
{
    public Guid Id { get; } = Guid.NewGuid();

    public string Name => name;

    public string DepartmentCode => name;

    public string CompanyName => name;

    public Guid DepartmentId => this.Id;
}
