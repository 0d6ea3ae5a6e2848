// Stand-in for the portal's backend (not part of this project): the in-memory store, read once at
// start from the seed data file (seed.json). The seed has one top-level key per area; an area that
// has no typed property here yet can be read with Area<T>("key").
using System.Text.Json;
using System.Text.Json.Nodes;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;

namespace WealthAdvisor.Server;

public sealed class Store
{
    /// <summary>Web defaults (camelCase, case-insensitive), as the client reads and writes.</summary>
    public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly JsonObject _seed;

    private Store(JsonObject seed)
    {
        _seed = seed;
        Settings = Area<SeedSettings>("settings");
        Users = Area<List<SeedUser>>("users");
        Flags = Area<Dictionary<string, bool>>("flags");
        MarketHolidays = Area<List<DateOnly>>("marketHolidays");
    }

    /// <summary>Writers (and readers of lists that writers change) take this lock.</summary>
    public object Sync { get; } = new();

    public SeedSettings Settings { get; }

    public List<SeedUser> Users { get; }

    /// <summary>Flag key → on/off.</summary>
    public Dictionary<string, bool> Flags { get; }

    /// <summary>Dates (New York) on which the exchange stays closed although it is a weekday.</summary>
    public List<DateOnly> MarketHolidays { get; }

    /// <summary>The seed's top-level <paramref name="key"/> read as T; a new T when the key is absent.</summary>
    public T Area<T>(string key) where T : new()
        => _seed[key] is { } node ? node.Deserialize<T>(JsonOptions) ?? new T() : new T();

    private readonly Dictionary<string, object> _areas = new();

    /// <summary>
    /// The live state of an area: read from the seed on first use, then the same instance on every
    /// call, so writes (under Sync) stay until the server stops.
    /// </summary>
    public T State<T>(string key) where T : new()
    {
        lock (Sync)
        {
            if (!_areas.TryGetValue(key, out var state))
            {
                _areas[key] = state = Area<T>(key);
            }

            return (T)state;
        }
    }

    public SeedUser FindUser(string userId)
    {
        lock (Sync)
        {
            return Guid.TryParse(userId, out var id) ? Users.FirstOrDefault(u => u.Id == id) : null;
        }
    }

    /// <summary>True for the seeded tenant's id (any letter case).</summary>
    public bool IsTenant(string tenantId)
        => string.Equals(tenantId, Settings.TenantId, StringComparison.OrdinalIgnoreCase);

    public static Store Load(string path)
    {
        using var stream = File.OpenRead(path);
        var seed = JsonNode.Parse(stream, documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }) as JsonObject
            ?? throw new InvalidDataException($"The seed file {path} must hold a JSON object.");
        return new Store(seed);
    }

    /// <summary>
    /// Configuration key SeedFile (relative paths are taken from the content root); otherwise the
    /// seed.json beside the assembly, or else the one in the content root.
    /// </summary>
    public static string ResolveSeedPath(IConfiguration configuration, IWebHostEnvironment environment)
    {
        var configured = configuration["SeedFile"];
        if (!string.IsNullOrWhiteSpace(configured))
        {
            return Path.GetFullPath(configured, environment.ContentRootPath);
        }

        var besideAssembly = Path.Combine(AppContext.BaseDirectory, "seed.json");
        return File.Exists(besideAssembly) ? besideAssembly : Path.Combine(environment.ContentRootPath, "seed.json");
    }
}

public sealed class SeedSettings
{
    /// <summary>The one tenant the portal runs on (Program's WealthAdvisorTenantId in the client).</summary>
    public string TenantId { get; set; } = "";

    public string TenantName { get; set; } = "";

    /// <summary>Served by api/session/timeout and used as the sign-in cookie's sliding lifetime.</summary>
    public int SessionTimeoutSeconds { get; set; } = 1800;
}

public sealed class SeedUser
{
    public Guid Id { get; set; }
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Username { get; set; } = "";
    public string Phone { get; set; } = "";
    public Guid ContactId { get; set; }

    /// <summary>GARVOLINRole names (Advisor, RegisteredRep, Internal, IASAdvisor) and organisation roles (BB_SUPERADMIN).</summary>
    public List<string> Roles { get; set; } = new();

    /// <summary>PermissionType member names, as the effective-permissions endpoint lists them.</summary>
    public List<string> Permissions { get; set; } = new();

    /// <summary>Signed in with a second factor: amr "mfa", else "pwd".</summary>
    public bool Mfa { get; set; }

    /// <summary>Sent as the RequireMFA claim: the client's RequireMfa policy only checks amr when this is true.</summary>
    public bool RequireMfa { get; set; } = true;

    public bool TermsAccepted { get; set; }

    public List<SingleSignOnAccountDto> SsoAccounts { get; set; } = new();

    public string FullName => $"{FirstName} {LastName}";
}
