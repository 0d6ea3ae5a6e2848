/*
 * Defines a fixed set of alert subscription kinds as static instances, each with a private number,
 * a code name and a display name. The public list is built once by reflection over the static
 * properties and sorted by code name. The lookup methods search a separate hand-written sequence
 * in declaration order.
 */
using System.Reflection;

namespace VELREVEL.WealthAdvisor.Shared.Docupace;

public class DocupaceAlertSubscription
{
    public static IEnumerable<DocupaceAlertSubscription> AllDocupaceAlertSubscriptions => _allDocupaceAlertSubscriptions;

    /// <summary>
    /// Picks every public static property whose type is this class and reads its value. Those
    /// properties must already be initialized when it runs; otherwise GetValue returns null and the
    /// sort on Name throws.
    /// </summary>
    private static List<DocupaceAlertSubscription> ListDocupaceAlertSubscriptions()
    {
        return typeof(DocupaceAlertSubscription).GetProperties(BindingFlags.Static | BindingFlags.Public)
            .Where(p => p.PropertyType == typeof(DocupaceAlertSubscription))
            .Select(pi => (DocupaceAlertSubscription)pi.GetValue(null)!)
            .OrderBy(p => p.Name)
            .ToList();
    }

    public static DocupaceAlertSubscription NaFinancialPlanning { get; } = new(0, nameof(NaFinancialPlanning), "NA - Financial Planning");
    public static DocupaceAlertSubscription ReturnedMail { get; } = new(1, nameof(ReturnedMail), "Returned Mail");
    public static DocupaceAlertSubscription AccountMaintenance { get; } = new(2, nameof(AccountMaintenance), "Account Maintenance");
    public static DocupaceAlertSubscription ChangeOfDealer { get; } = new(3, nameof(ChangeOfDealer), "Change of Dealer");
    public static DocupaceAlertSubscription ConciergeSubmission { get; } = new(4, nameof(ConciergeSubmission), "Concierge Submission");
    public static DocupaceAlertSubscription NaRetirementPlanning { get; } = new(5, nameof(NaRetirementPlanning), "NA - Retirement Planning");
    public static DocupaceAlertSubscription NewAccountFollowup { get; } = new(6, nameof(NewAccountFollowup), "New Account Followup");
    public static DocupaceAlertSubscription NewBusiness { get; } = new(7, nameof(NewBusiness), "New Business");
    public static DocupaceAlertSubscription All { get; } = new(8, nameof(All), "All Work Items");

    /// <summary>
    /// Must stay below the static properties, because static initializers run in textual order and
    /// placing it above them would collect nulls. The result is alphabetical, e.g.
    /// AccountMaintenance, All, ChangeOfDealer, so All comes second rather than last.
    /// </summary>
    private static List<DocupaceAlertSubscription> _allDocupaceAlertSubscriptions = ListDocupaceAlertSubscriptions();

    public string Name { get; private set; }
    private int Value { get; set; }
    public string PrettyName { get; private set; }

    private DocupaceAlertSubscription(int val, string name, string prettyName)
    {
        Value = val;
        Name = name;
        PrettyName = prettyName;
    }

    private static IEnumerable<DocupaceAlertSubscription> DocupaceAlertSubscriptionsList()
    {
        yield return NaFinancialPlanning;
        yield return ReturnedMail;
        yield return AccountMaintenance;
        yield return ChangeOfDealer;
        yield return ConciergeSubmission;
        yield return NaRetirementPlanning;
        yield return NewAccountFollowup;
        yield return NewBusiness;
        yield return All;
    }

    /// <summary>
    /// Each lookup throws InvalidOperationException when nothing matches. Names compare
    /// case-insensitively, so "returnedmail" finds ReturnedMail, while FromValue needs an exact
    /// number from 0 to 8.
    /// </summary>
    public static DocupaceAlertSubscription FromName(string name) => DocupaceAlertSubscriptionsList().Single(r => string.Equals(r.Name, name, StringComparison.OrdinalIgnoreCase));
    public static DocupaceAlertSubscription FromPrettyName(string prettyName) => DocupaceAlertSubscriptionsList().Single(r => string.Equals(r.PrettyName, prettyName, StringComparison.OrdinalIgnoreCase));
    public static DocupaceAlertSubscription FromValue(int value) => DocupaceAlertSubscriptionsList().Single(r => r.Value == value);
}
