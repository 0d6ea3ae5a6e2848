/*
 * Holds the service path names and file rules shared by Zenvevel calls. IsValidService checks a
 * name against the full path list. UseProxy and UseProdFormsEnv choose routing outside production
 * from config flags and shorter service lists. SanitizeFileName and the allowed type and extension
 * lists govern uploads.
 */
using System.Text.RegularExpressions;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public static partial class ZenvevelServices
{
    public const string FormsForms = "forms/forms";
    public const string FormsDownloadForm = "forms/download_form";
    public const string CustomFormCrs = "custom/form_crs";
    public const string WorkflowTickets = "workflow/tickets";
    public const string WorkflowStatus = "workflow/status";
    public const string WorkflowDocuments = "workflow/documents";
    public const string WorkflowClients = "workflow/clients";
    public const string WorkflowCustodianAccounts = "workflow/custodian_accounts";
    public const string WorkflowClosedTickets = "workflow/closed_tickets";
    public const string WorkflowNotes = "workflow/notes";
    public const string CommissionsRevenue = "commissions/revenue";
    public const string CommissionsPendingCommissions = "commissions/pending_commissions";
    public const string CommissionsTransactions = "commissions/transactions";
    public const string DocumentsStatements = "documents/statements";
    public const string NexusGetDateRanges = "nexus/get_date_ranges";
    public const string NexusGetDownloadLink = "nexus/get_download_link";

    /// <summary>
    /// The names are compared exactly and case-sensitively, so "Forms/forms" is not valid.
    /// </summary>
    private static readonly List<string> AllServices =
    [
        FormsForms, FormsDownloadForm, CustomFormCrs, WorkflowTickets, WorkflowStatus, WorkflowDocuments, WorkflowClients,
        WorkflowCustodianAccounts, WorkflowClosedTickets, WorkflowNotes, CommissionsRevenue, CommissionsPendingCommissions,
        CommissionsTransactions, DocumentsStatements, NexusGetDateRanges, NexusGetDownloadLink
    ];

    /// <summary>
    /// Outside production, only these four services may go through the web proxy.
    /// </summary>
    private static readonly List<string> LowerEnvProxyRequiredServices =
    [
        FormsForms, FormsDownloadForm, WorkflowTickets, WorkflowDocuments
    ];

    public static readonly List<string> CanUseProdFormsEnv =
    [
        FormsForms, FormsDownloadForm
    ];

    public static List<string> AllowedMimeTypes =
    [
        MimeTypeNames.Pdf,
        MimeTypeNames.Jpeg,
        MimeTypeNames.Png
    ];

    /// <summary>
    /// The extensions of the AllowedMimeTypes, as the upload inputs take them.
    /// </summary>
    public static List<string> AllowedFileExtensions { get; set; } = [".pdf", ".jpg", ".jpeg", ".png"];
    public static class NoteType
    {
        public const string NoteAdded = "note added";
    }

    public static bool IsValidService(string service) => AllServices.Contains(service);

    /// <summary>
    /// All three conditions must hold. For example, non-production with TryWebProxy true and
    /// service workflow/tickets gives true. In production the result is always false.
    /// </summary>
    public static bool UseProxy(bool isProduction, ZenvevelConfig zenvevelConfig, string service) => !isProduction
        && zenvevelConfig.TryWebProxy
        && LowerEnvProxyRequiredServices.Contains(service);

    /// <summary>
    /// Works like UseProxy: only forms/forms and forms/download_form qualify, only outside
    /// production, and only with UseFormsProd set.
    /// </summary>
    public static bool UseProdFormsEnv(bool isProduction, ZenvevelConfig zenvevelConfig, string service) => !isProduction
        && zenvevelConfig.UseFormsProd
        && CanUseProdFormsEnv.Contains(service);

    /// <summary>
    /// Drops any directory part, then replaces each character other than letters, digits,
    /// underscore, hyphen and dot with an underscore. For example, "docs/my file(1).pdf" becomes
    /// "my_file_1_.pdf".
    /// </summary>
    public static string SanitizeFileName(string fullPath)
    {
        var filename = Path.GetFileName(fullPath);
        return FileNameSanitizeRegex().Replace(filename, "_");
    }

    /// <summary>
    /// Matches one character at a time, so two spaces in a row become two underscores.
    /// </summary>
    [GeneratedRegex("[^A-Za-z0-9_\\-\\.]")]
    private static partial Regex FileNameSanitizeRegex();
}
