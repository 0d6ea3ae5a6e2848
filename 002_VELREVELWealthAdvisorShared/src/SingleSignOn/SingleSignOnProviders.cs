namespace VELREVEL.WealthAdvisor.Shared.SingleSignOn;

public class SingleSignOnProvider {
    public Guid Id { get; set; }
    public string Name { get; set; } = "";
    public bool HasRepCodes { get; set; } = false;
    public int SortOrder {get; set;}
}

/// <summary>
/// SortOrder runs from 1 to 9 in declaration order, matching the order of All.
/// </summary>
public static class SingleSignOnProviders{
    /// <summary>
    /// Ids are parsed during type initialization, so a malformed literal would fail the first
    /// access to any member of this class.
    /// </summary>
    public static SingleSignOnProvider Schwab = new() { 
        Id = Guid.Parse("6a5f108f-6ac5-416e-b542-8c8a27da1ac8"), 
        Name = "Schwab",
        SortOrder = 1
    };
    
    /// <summary>
    /// Only Pershing sets HasRepCodes; the rest keep the false default.
    /// </summary>
    public static SingleSignOnProvider Pershing = new() { 
        Id = Guid.Parse("f282c1b4-a10c-47c2-9108-3127dc157943"), 
        Name = "Pershing",
        HasRepCodes = true,
        SortOrder = 2
     };
    
    public static SingleSignOnProvider Zenvevel = new() { 
        Id = Guid.Parse("9c911e3b-929a-421e-a02c-3c6820df881b"), 
        Name = "Zenvevel",
        SortOrder = 3
     };
    
    public static SingleSignOnProvider Docupace = new() { 
        Id = Guid.Parse("065fd5f8-2861-4ede-8528-ba47185ded1d"), 
        Name = "Docupace",
        SortOrder = 4
    };
    
    public static SingleSignOnProvider RedOak = new() { 
        Id = Guid.Parse("c6b359fd-6a18-4650-8d99-ed14c9c3d4e4"), 
        Name = "Red Oak",
        SortOrder = 5
    };

    public static SingleSignOnProvider QuestCe = new() {
        Id = Guid.Parse( "52dbbc97-274c-49c4-9c27-98cf3db9fc49"), 
        Name = "Quest CE",
        SortOrder = 6
     };

    public static SingleSignOnProvider BlackDiamond = new() { 
        Id = Guid.Parse("a0120745-5733-422d-a84a-9387bdfaad17"), 
        Name = "BlackDiamond",
        SortOrder = 7
    };
    
    public static SingleSignOnProvider Wove = new() { 
        Id = Guid.Parse("f92d1dc2-dc6d-4830-b000-75e85c8729e4"), 
        Name = "WOVE",
        SortOrder = 8
    };
    
    public static readonly SingleSignOnProvider Fidelity = new() { 
        Id = Guid.Parse("2782f1b8-f727-443e-968c-8155c77be7e3"), 
        Name = "Fidelity",
        SortOrder = 9
    };
    
    /// <summary>
    /// Holds the same instances as the fields. It must stay below them, since static initializers
    /// run in textual order and an earlier list would capture nulls.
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
    /// Builds a new list on each call, but its elements are the shared provider instances.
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
