using System.ServiceProcess;

namespace GameBoosterLib.WindowsService;

/// <summary>
/// An installed service with the description WMI gives for it.
/// </summary>
public class ServiceData
{
    public ServiceController Controller { get; set; }
    public string Description { get; set; }
}
