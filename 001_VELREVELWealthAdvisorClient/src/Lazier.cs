using Microsoft.Extensions.DependencyInjection;

namespace VELREVEL.WealthAdvisor.Client;

/// <summary>
/// Registered for the open Lazy&lt;&gt; so a constructor can take Lazy&lt;T&gt; and resolve T from the
/// same service provider only when Value is first read.
/// </summary>
public class Lazier<T> : Lazy<T> where T : class
{
    public Lazier(IServiceProvider serviceProvider)
        : base(serviceProvider.GetRequiredService<T>)
    {
    }
}
