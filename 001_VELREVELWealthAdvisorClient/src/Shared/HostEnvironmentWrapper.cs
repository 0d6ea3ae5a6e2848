/*
 * Adapts the WebAssembly host environment to IHostEnvironmentWrapper, forwarding the environment
 * name and the development and production checks to the injected instance so that callers depend
 * only on the interface.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared;

using System;
using VELREVEL.WealthAdvisor.Shared;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;

public class HostEnvironmentWrapper : IHostEnvironmentWrapper
{
    private IWebAssemblyHostEnvironment _hostEnvironment;

    public HostEnvironmentWrapper(IWebAssemblyHostEnvironment hostEnvironment)
    {
        _hostEnvironment = hostEnvironment;
    }

    public string Environment => _hostEnvironment.Environment;

    public bool IsDevelopment()
    {
        return _hostEnvironment.IsDevelopment();
    }

    public bool IsProduction()
    {
        return _hostEnvironment.IsProduction();
    }
}
