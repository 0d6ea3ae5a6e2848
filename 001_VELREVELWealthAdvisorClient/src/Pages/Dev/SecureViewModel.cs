/*
 * Record holding string properties and claim pairs, both set only during initialization.
 */
using System.Collections.Generic;

namespace VELREVEL.WealthAdvisor.Client.Pages.Dev;

public record SecureViewModel
{
    public IDictionary<string, string> Properties { get; init; }

    public List<KeyValuePair<string, string>> Claims { get; init; }
}
