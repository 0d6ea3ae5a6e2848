/*
 * Defines the single sign-on provider catalog. Each provider gets a GUID parsed from
 * SingleSignOnProviderIds, a display name, a rep-code flag and a sort order. The All list holds
 * the nine providers in SortOrder order. The alerts helper returns the four providers that support
 * alerts, building a new list on every call from the same shared instances.
 */
namespace VELREVEL.WealthAdvisor.Shared.SingleSignOn;

/// <summary>
/// Name defaults to an empty string rather than null, HasRepCodes defaults to false, and SortOrder
/// is 0 when unset.
/// </summary>
public class SingleSignOnProvider {
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public bool HasRepCodes { get; set; } = false;
    public int SortOrder {get; set;}
}

public static class SingleSignOnProviders{
    /// <summary>
    /// Ids are parsed during type initialization, so a malformed id would fail the first
    /// access to any member of this class.
    /// </summary>
    public static SingleSignOnProvider Schwab = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.Schwab), 
        Name = "Schwab",
        SortOrder = 1
    };
    
    /// <summary>
    /// Pershing is the only provider that sets HasRepCodes; every other provider keeps the false
    /// default.
    /// </summary>
    public static SingleSignOnProvider Pershing = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.Pershing), 
        Name = "Pershing",
        HasRepCodes = true,
        SortOrder = 2
     };
    
    public static SingleSignOnProvider Zenvevel = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.Zenvevel), 
        Name = "Zenvevel",
        SortOrder = 3
     };
    
    public static SingleSignOnProvider Docupace = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.Docupace), 
        Name = "Docupace",
        SortOrder = 4
    };
    
    public static SingleSignOnProvider RedOak = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.RedOak), 
        Name = "Red Oak",
        SortOrder = 5
    };

    public static SingleSignOnProvider QuestCe = new() {
        Id = Guid.Parse(SingleSignOnProviderIds.QuestCe), 
        Name = "Quest CE",
        SortOrder = 6
     };

    public static SingleSignOnProvider BlackDiamond = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.BlackDiamond), 
        Name = "BlackDiamond",
        SortOrder = 7
    };
    
    public static SingleSignOnProvider Wove = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.Wove), 
        Name = "WOVE",
        SortOrder = 8
    };
    
    public static readonly SingleSignOnProvider Fidelity = new() { 
        Id = Guid.Parse(SingleSignOnProviderIds.Fidelity), 
        Name = "Fidelity",
        SortOrder = 9
    };
    
    /// <summary>
    /// Static field initializers run in textual order, so this list must stay below the provider
    /// fields; if it were moved above them, it would capture null entries.
    /// </summary>
    public static List<SingleSignOnProvider> All = [
        Schwab,
        Pershing,
        Zenvevel,
        Docupace,
        RedOak,
        QuestCe,
        BlackDiamond,
        Wove,
        Fidelity
    ];
}

public static class SingleSignOnProviderAlerts {
    /// <summary>
    /// Returns a fresh list on each call, so callers can change it without affecting All, but the
    /// provider objects inside it are the shared static instances.
    /// </summary>
    public static List<SingleSignOnProvider> GetSingleSignOnProvidersWithAlerts()
    {
        return
        [
            SingleSignOnProviders.Schwab,
            SingleSignOnProviders.Pershing,
            SingleSignOnProviders.Zenvevel,
            SingleSignOnProviders.Docupace,
        ];
    }
}
