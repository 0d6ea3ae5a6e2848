/*
 * Defines records for a paged list of closed tickets and for client accounts, with snake-case
 * names mapped by System.Text.Json attributes. ClientItem carries the full account record,
 * including the tax id. ClientDto is built from a ClientItem by a static copy that leaves the tax
 * id out and adds a combined full name.
 */
using VELREVEL.WealthAdvisor.Shared.Extensions;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;

using System.Text.Json.Serialization;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Workflow;


/// <summary>
/// Neither property has an initializer, so both stay null when the JSON lacks them.
/// </summary>
public record ClosedTicketApiResponseData
{
    [JsonPropertyName("pagination")]
    public ClosedTicketPagination Pagination { get; set; }

    [JsonPropertyName("tickets")]
    public List<ClosedTicket> Tickets { get; set; }
}


/// <summary>
/// Adds no members of its own and takes its whole shape from TicketBase.
/// </summary>
public record ClosedTicket : TicketBase;

public record ClientDto
{
    [JsonPropertyName("nexus_account_id")]
    public int NexusAccountId { get; set; }

    [JsonPropertyName("owner_reg")]
    public string OwnerReg { get; set; }

    [JsonPropertyName("owner")]
    public string Owner { get; set; }

    [JsonPropertyName("first_name")]
    public string FirstName { get; set; }

    [JsonPropertyName("last_name")]
    public string LastName { get; set; }

    /// <summary>
    /// Typed as object, so System.Text.Json fills it with a JsonElement rather than a concrete
    /// type.
    /// </summary>
    [JsonPropertyName("entity")]
    public object Entity { get; set; }

    [JsonPropertyName("registration_type")]
    public string RegistrationType { get; set; }

    [JsonPropertyName("account_number")]
    public string AccountNumber { get; set; }

    /// <summary>
    /// ClientItem has no matching field, so this is set only by FromClientClientItem.
    /// </summary>
    [JsonPropertyName("full_name")]
    public string FullName { get; set; }

    /// <summary>
    /// FullName joins the names with one space. "Ana" and "Ruiz" give "Ana Ruiz"; a null LastName
    /// gives "Ana " because concatenation treats null as empty. SsnOrTin is not copied, and Entity
    /// is assigned by reference.
    /// </summary>
    public static ClientDto FromClientClientItem(ClientItem item) => new()
    {
        NexusAccountId = item.NexusAccountId,
        OwnerReg = item.OwnerReg,
        Owner = item.Owner,
        FirstName = item.FirstName,
        LastName = item.LastName,
        FullName = item.FirstName + " " + item.LastName,
        Entity = item.Entity,
        RegistrationType = item.RegistrationType,
        AccountNumber = item.AccountNumber
    };
}

public record ClientItem
{
    /// <summary>
    /// An int, so a missing value deserializes to 0.
    /// </summary>
    [JsonPropertyName("nexus_account_id")]
    public int NexusAccountId { get; set; }

    [JsonPropertyName("owner_reg")]
    public string OwnerReg { get; set; }

    [JsonPropertyName("owner")]
    public string Owner { get; set; }

    [JsonPropertyName("first_name")]
    public string FirstName { get; set; }

    [JsonPropertyName("last_name")]
    public string LastName { get; set; }

    /// <summary>
    /// Exists only here; the conversion to ClientDto drops it.
    /// </summary>
    [JsonPropertyName("ssn_or_tin")]
    public string SsnOrTin { get; set; }

    [JsonPropertyName("entity")]
    public object Entity { get; set; }

    [JsonPropertyName("registration_type")]
    public string RegistrationType { get; set; }

    [JsonPropertyName("account_number")]
    public string AccountNumber { get; set; }
}
