using Microsoft.Extensions.DependencyInjection;

namespace VeldaBex.Portal;

public static class ConfigureServices
{

    /// <summary>
    /// Returns the same collection so that registration calls can be chained.
    /// </summary>
    public static IServiceCollection AddClientServices(this IServiceCollection services)
    {

        return services;
    }
}
