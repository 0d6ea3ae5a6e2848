// Stand-in for the portal's backend (not part of this project): the company-alert routes under
// api/Gateway/, Schwab's enrollment routes under api/Schwab/, and the Schwab pages they lead to
// (the old flow's enrollment window and the OAuth flow's consent page). The seed's "alerts" key
// holds each user's Schwab enrollment state, Schwab and Docupace alerts per user and Pershing alerts
// per rep code (investment pro id); each alert's date is its daysAgo and time, taken from today.
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using VELREVEL.WealthAdvisor.Shared;
using VELREVEL.WealthAdvisor.Shared.Alerts;
using VELREVEL.WealthAdvisor.Shared.Docupace;
using VELREVEL.WealthAdvisor.Shared.Schwab;
using VELREVEL.WealthAdvisor.Shared.Services;
using VELREVEL.WealthAdvisor.Shared.Services.Schwab;
using VELREVEL.WealthAdvisor.Shared.Services.Schwab.Alerts;
using VELREVEL.WealthAdvisor.Shared.SingleSignOn;
using VELREVEL.WealthAdvisor.Shared.Zenvevel;

namespace WealthAdvisor.Server;

public sealed class AlertsArea
{
    public List<SchwabEnrollmentState> SchwabEnrollments { get; set; } = new();
    public List<SchwabAlert> Schwab { get; set; } = new();
    public List<PershingAlert> Pershing { get; set; } = new();
    public List<DocupaceAlert> Docupace { get; set; } = new();

    /// <summary>Consents asked for at api/Schwab/authorize/url and not yet called back (never seeded).</summary>
    public List<SchwabConsent> Consents { get; set; } = new();
}

/// <summary>
/// Old flow: not Enrolled until the enrollment window is completed, then a passcode is asked for
/// until Passcode is given. OAuth flow: AccessGranted after the callback, until the cache is cleared.
/// </summary>
public sealed class SchwabEnrollmentState
{
    public Guid UserId { get; set; }
    public bool Enrolled { get; set; }
    public string Passcode { get; set; } = "";
    public bool PasscodeVerified { get; set; }
    public bool AccessGranted { get; set; }
}

public interface IDatedAlert
{
    string Subscription { get; }
    int DaysAgo { get; }
    TimeOnly Time { get; }
}

public sealed record SchwabAlert(Guid UserId, string Subscription, long AlertId, string Priority, string Subject, string Status,
    string Account, string AccountDescription, string MasterAccount, int DaysAgo, TimeOnly Time) : IDatedAlert;

public sealed record PershingAlert(string InvestmentProId, string Subscription, string AlertId, string AccountId, string Description,
    int DaysAgo, TimeOnly Time) : IDatedAlert;

public sealed record DocupaceAlert(Guid UserId, string Subscription, int WorkItemId, int TaskId, string TaskName, string RequestType,
    string ClientLastName, string Account, int DaysAgo, TimeOnly Time) : IDatedAlert;

public sealed record SchwabConsent(string State, Guid UserId, string RedirectUri)
{
    public string Code { get; set; }
}

public static class AlertEndpoints
{
    // The fault codes UserApiStatus reads.
    private const string NotEnrolled = "RRBI1503";
    private const string PasscodeNeeded = "SEC-008";
    private const string PasscodeWrong = "SEC-010";

    private const string OAuthFlag = "GARVOLIN-477-Schwab-Enrollment-OAuth-Api-Migration";

    public static AlertsArea Data(Store store) => store.State<AlertsArea>("alerts");

    public static void MapAlertEndpoints(this IEndpointRouteBuilder app)
    {
        var gateway = app.MapGroup("/api/Gateway").RequireAuthorization();

        gateway.MapGet("/retrievealertsummary", async (Guid singleSignOnProviderId, bool restrictByDate, HttpContext http, Store store, TimeProvider clock) =>
            // The Zenvevel card counts the user's service-request tickets in the back office.
            singleSignOnProviderId == SingleSignOnProviders.Zenvevel.Id ? await ZenvevelEndpoints.AlertSummaryAsync(http, store) :
            Answer(http.User, store, singleSignOnProviderId, (user, account, data) =>
            {
                var alerts = Alerts(data, user, account, clock, restrictByDate);
                return Faulted(store, data, user, singleSignOnProviderId, new AlertSummary
                {
                    HttpStatusCode = HttpStatusCode.OK,
                    NumAlerts = alerts.Count,
                    NumAlertsToday = alerts.Count(a => a.Received.Date == Today(clock)),
                });
            }));

        gateway.MapGet("/retrievealertsummarybysubscription", (Guid singleSignOnProviderId, bool restrictByDate, string[] alertSubscription, ClaimsPrincipal caller, Store store, TimeProvider clock) =>
            Answer(caller, store, singleSignOnProviderId, (user, account, data) =>
            {
                var alerts = Alerts(data, user, account, clock, restrictByDate);
                return Faulted(store, data, user, singleSignOnProviderId, new AlertSummaryBySubscriptionDto
                {
                    HttpStatusCode = HttpStatusCode.OK,
                    AlertSummaryBySubscriptionItems = alertSubscription.Select(s => new AlertSummaryBySubscriptionItem
                    {
                        AlertSubscription = s,
                        NumAlerts = alerts.Count(a => In(a.Subscription, [s])),
                    }).ToList(),
                });
            }));

        // One route for the three grids: the provider id picks the shape.
        gateway.MapGet("/retrievealertdetailbysubscription", (Guid singleSignOnProviderId, bool restrictByDate, string[] alertSubscription, ClaimsPrincipal caller, Store store, TimeProvider clock) =>
            Answer<AlertResponseBase>(caller, store, singleSignOnProviderId, (user, account, data) =>
            {
                var items = Alerts(data, user, account, clock, restrictByDate)
                    .Where(a => In(a.Subscription, alertSubscription))
                    .OrderByDescending(a => a.Received)
                    .Select(a => a.Detail);
                return singleSignOnProviderId.ToString() switch
                {
                    "6a5f108f-6ac5-416e-b542-8c8a27da1ac8" => Faulted(store, data, user, singleSignOnProviderId,
                        new SchwabAlertDetailBySubscriptionDto { HttpStatusCode = HttpStatusCode.OK, AlertDetailBySubscriptionItems = items.Cast<SchwabAlertDetailDto>().ToList() }),
                    "f282c1b4-a10c-47c2-9108-3127dc157943" => new PershingAlertDetailBySubscriptionDto { HttpStatusCode = HttpStatusCode.OK, AlertDetailBySubscriptionItems = items.Cast<PershingAlertDetailDto>().ToList() },
                    "065fd5f8-2861-4ede-8528-ba47185ded1d" => new DocupaceAlertDetailBySubscriptionDto { HttpStatusCode = HttpStatusCode.OK, AlertDetailBySubscriptionItems = items.Cast<DocupaceAlertDetailDto>().ToList() },
                    _ => new AlertResponseBase { HttpStatusCode = HttpStatusCode.NotFound, ErrorDescription = "This provider has no alert details." },
                };
            }));

        // Old flow: Schwab's status for the user, with a passcode when one was asked for. Every other
        // provider has no status to report.
        gateway.MapGet("/retrieveuserstatus", (Guid singleSignOnProviderId, string? otpCode, ClaimsPrincipal caller, Store store) =>
            Answer(caller, store, singleSignOnProviderId, (user, account, data) =>
            {
                var status = new UserStatusDTO { HttpStatusCode = HttpStatusCode.OK };
                if (singleSignOnProviderId != SingleSignOnProviders.Schwab.Id)
                {
                    return status;
                }

                var enrollment = StateOf(data, user.Id);
                if (enrollment.Enrolled && !enrollment.PasscodeVerified && !string.IsNullOrEmpty(otpCode))
                {
                    enrollment.PasscodeVerified = otpCode.Trim() == enrollment.Passcode;
                    if (!enrollment.PasscodeVerified)
                    {
                        return Fault(status, PasscodeWrong, "The one-time passcode is not valid. Please try again.");
                    }
                }

                return Faulted(store, data, user, singleSignOnProviderId, status);
            }, anyProvider: true));

        // The signed-in user's Zenvevel account (the direct path to the back office starts here).
        gateway.MapGet("/user/info", (ClaimsPrincipal caller, Store store) =>
            Answer(caller, store, SingleSignOnProviders.Zenvevel.Id, (user, account, data) => account));

        var schwab = app.MapGroup("/api/Schwab").RequireAuthorization();

        // Old flow: what the enrollment window posts to Schwab, signed (here with a digest of the source data).
        schwab.MapGet("/retrieveenrollmentpage", (ClaimsPrincipal caller, Store store, TimeProvider clock) =>
            Answer(caller, store, SingleSignOnProviders.Schwab.Id, (user, account, data) =>
            {
                var source = JsonSerializer.Serialize(new { userId = user.Id, schwabUserId = account.SingleSignOnUsername, issued = clock.GetUtcNow() });
                var signature = Digest(source);
                return new SchwabEnrollmentDTO
                {
                    UserId = account.SingleSignOnUsername,
                    EnrollmentUrl = "/partner/Schwab/enrollment",
                    SourceDataRaw = source,
                    SourceDataEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(source)),
                    DigitalSignatureRaw = signature,
                    DigitalSignatureEncoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(signature)),
                };
            }));

        var authorize = schwab.MapGroup("/authorize");

        authorize.MapGet("/granted", (ClaimsPrincipal caller, Store store) =>
            Answer(caller, store, SingleSignOnProviders.Schwab.Id, (user, account, data) => new SchwabAuthGrantedResponse(StateOf(data, user.Id).AccessGranted), anyProvider: true));

        authorize.MapGet("/url", (ClaimsPrincipal caller, HttpRequest request, Store store) =>
            Answer(caller, store, SingleSignOnProviders.Schwab.Id, (user, account, data) =>
            {
                var consent = new SchwabConsent(Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), user.Id,
                    $"{request.Scheme}://{request.Host}{request.PathBase}/schwab/authorization/callback");
                data.Consents.Add(consent);
                return new SchwabAuthUrlResponse($"{PartnerOrigin(request)}/partner/Schwab/consent?state={consent.State}");
            }));

        authorize.MapPost("/callback", (SchwabAuthorizeAppCallbackRequest callback, ClaimsPrincipal caller, Store store) =>
        {
            var user = store.FindUser(caller.FindFirst("sub")?.Value);
            lock (store.Sync)
            {
                var data = Data(store);
                var consent = data.Consents.FirstOrDefault(c => c.State == callback.State && c.Code != null && c.Code == callback.Code && c.UserId == user?.Id);
                if (consent is null)
                {
                    return Results.BadRequest(new SchwabAuthorizationError { type = "invalid_grant", code = "400", description = "Unknown code or state." });
                }

                data.Consents.Remove(consent);
                EnrollmentOf(data, consent.UserId).AccessGranted = true;
                return Results.Ok();
            }
        });

        // Forgets the user's cached grant, so access has to be granted again.
        authorize.MapDelete("/cache", (ClaimsPrincipal caller, Store store) =>
            Answer(caller, store, SingleSignOnProviders.Schwab.Id, (user, account, data) =>
            {
                EnrollmentOf(data, user.Id).AccessGranted = false;
                return new SchwabAuthGrantedResponse(false);
            }, anyProvider: true));

        // Old flow's window (SchwabApiFunctions.OpenWindow posts sourceData and digitalSignature):
        // asks for consent, then enrolls the user named in the source data.
        app.MapPost("/partner/Schwab/enrollment", async (HttpRequest request, Store store) =>
        {
            var form = await request.ReadFormAsync();
            string source;
            try
            {
                source = Encoding.UTF8.GetString(Convert.FromBase64String(form["sourceData"].ToString()));
                if (Encoding.UTF8.GetString(Convert.FromBase64String(form["digitalSignature"].ToString())) != Digest(source))
                {
                    source = null;
                }
            }
            catch (FormatException)
            {
                source = null;
            }

            var user = source is null ? null : store.FindUser(JsonDocument.Parse(source).RootElement.GetProperty("userId").GetString());
            if (user is null)
            {
                return Html("Schwab enrollment (stand-in)", "<p>The enrollment request is not valid: its source data or signature does not match.</p>");
            }

            var schwabUserId = JsonDocument.Parse(source).RootElement.GetProperty("schwabUserId").GetString();
            if (form["consent"] != "yes")
            {
                return Html("Schwab enrollment (stand-in)",
                    $"<p><strong>{Encode(user.FullName)}</strong> (Schwab user <strong>{Encode(schwabUserId)}</strong>) is asked to let the portal read Schwab alerts.</p>" +
                    "<form method=\"post\">" +
                    $"<input type=\"hidden\" name=\"sourceData\" value=\"{Encode(form["sourceData"])}\">" +
                    $"<input type=\"hidden\" name=\"digitalSignature\" value=\"{Encode(form["digitalSignature"])}\">" +
                    "<button name=\"consent\" value=\"yes\">I agree, enroll me</button></form>");
            }

            string passcode;
            lock (store.Sync)
            {
                var enrollment = EnrollmentOf(Data(store), user.Id);
                enrollment.Enrolled = true;
                enrollment.PasscodeVerified = false;
                passcode = enrollment.Passcode;
            }

            return Html("Schwab enrollment complete (stand-in)",
                $"<p id=\"enrolled\">{Encode(user.FullName)} ({Encode(schwabUserId)}) is enrolled for Schwab alerts.</p>" +
                $"<p>Schwab asks for a one-time passcode with the next alert request. This stand-in's passcode is <code>{Encode(passcode)}</code>.</p>" +
                "<p>You can close this window.</p>");
        });

        // OAuth flow's consent page, reached through api/Schwab/authorize/url; Allow returns to the
        // portal's callback with a code, Deny without one.
        app.MapGet("/partner/Schwab/consent", (string state, Store store) =>
        {
            SchwabConsent consent;
            lock (store.Sync)
            {
                consent = Data(store).Consents.FirstOrDefault(c => c.State == state);
            }

            var user = consent is null ? null : store.FindUser(consent.UserId.ToString());
            return user is null
                ? Html("Schwab consent (stand-in)", "<p>This consent request is unknown or already used.</p>")
                : Html("Schwab consent (stand-in)",
                    $"<p>The portal asks for access to the Schwab account of <strong>{Encode(user.FullName)}</strong>.</p>" +
                    $"<form method=\"post\"><input type=\"hidden\" name=\"state\" value=\"{Encode(state)}\">" +
                    "<button name=\"decision\" value=\"allow\">Allow</button> <button name=\"decision\" value=\"deny\">Deny</button></form>");
        });

        app.MapPost("/partner/Schwab/consent", async (HttpRequest request, Store store) =>
        {
            var form = await request.ReadFormAsync();
            lock (store.Sync)
            {
                var consent = Data(store).Consents.FirstOrDefault(c => c.State == form["state"]);
                if (consent is null)
                {
                    return Html("Schwab consent (stand-in)", "<p>This consent request is unknown or already used.</p>");
                }

                if (form["decision"] != "allow")
                {
                    Data(store).Consents.Remove(consent);
                    return Results.Redirect($"{consent.RedirectUri}?error=access_denied&state={consent.State}");
                }

                consent.Code = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
                return Results.Redirect($"{consent.RedirectUri}?code={consent.Code}&state={consent.State}");
            }
        });
    }

    /// <summary>An alert of the user's with its subscription, date and the grid's DTO.</summary>
    private sealed record DatedAlert(string Subscription, DateTime Received, object Detail);

    /// <summary>
    /// The caller's alerts of the account's provider: Schwab and Docupace by user, Pershing by the
    /// account's rep codes; with restrictByDate only this month's.
    /// </summary>
    private static List<DatedAlert> Alerts(AlertsArea data, SeedUser user, SingleSignOnAccountDto account, TimeProvider clock, bool restrictByDate)
    {
        var today = Today(clock);
        DateTime When(IDatedAlert a) => today.AddDays(-a.DaysAgo).Add(a.Time.ToTimeSpan());
        var repCodes = account.RepCodes.Select(r => r.Trim()).ToList();
        var alerts = account.SingleSignOnProviderId.ToString() switch
        {
            "6a5f108f-6ac5-416e-b542-8c8a27da1ac8" => data.Schwab.Where(a => a.UserId == user.Id).Select(a => new DatedAlert(a.Subscription, When(a),
                new SchwabAlertDetailDto
                {
                    Priority = a.Priority, Subject = a.Subject, Status = a.Status, Account = a.Account, AccountDescription = a.AccountDescription,
                    MasterAccount = a.MasterAccount, AlertId = a.AlertId, Received = When(a), AlertSubscriptionType = a.Subscription,
                })),
            "f282c1b4-a10c-47c2-9108-3127dc157943" => data.Pershing.Where(a => repCodes.Contains(a.InvestmentProId)).Select(a => new DatedAlert(a.Subscription, When(a),
                new PershingAlertDetailDto { AlertId = a.AlertId, Timestamp = When(a), AccountId = a.AccountId, Description = a.Description, InvestmentProId = a.InvestmentProId })),
            "065fd5f8-2861-4ede-8528-ba47185ded1d" => data.Docupace.Where(a => a.UserId == user.Id).Select(a => new DatedAlert(a.Subscription, When(a),
                DocupaceAlertDetailDto.FromDocupaceTaskResponseDetail(new DocupaceTaskResponseDetail
                {
                    Id = a.WorkItemId, TaskId = a.TaskId, TaskName = a.TaskName, RequestType = a.RequestType, LastName = a.ClientLastName,
                    AccountNumber = a.Account, CreatedOn = When(a), SlaStartTime = When(a),
                }, DocupaceAlertSubscription.FromName(a.Subscription).PrettyName))),
            _ => [],
        };
        return alerts.Where(a => !restrictByDate || (a.Received.Year == today.Year && a.Received.Month == today.Month)).ToList();
    }

    /// <summary>Docupace's All takes every subscription; other keys match exactly.</summary>
    private static bool In(string subscription, string[] requested) =>
        requested.Any(r => r == subscription || r == DocupaceAlertSubscription.All.Name);

    private static DateTime Today(TimeProvider clock) => clock.GetLocalNow().DateTime.Date;

    /// <summary>
    /// (Under the store's lock.) For Schwab, the user's status (OAuth flow: granted or not; old flow: enrolled, then passcode)
    /// written into the response, with no alerts when it is not normal.
    /// </summary>
    private static T Faulted<T>(Store store, AlertsArea data, SeedUser user, Guid providerId, T response) where T : class
    {
        if (providerId != SingleSignOnProviders.Schwab.Id)
        {
            return response;
        }

        var enrollment = StateOf(data, user.Id);
        var (code, description) = store.Flags.GetValueOrDefault(OAuthFlag)
            ? enrollment.AccessGranted ? (null, null) : (NotEnrolled, "Access to the Schwab account has not been granted.")
            : !enrollment.Enrolled ? (NotEnrolled, "The user is not enrolled with Schwab.")
            : !enrollment.PasscodeVerified ? (PasscodeNeeded, "A one-time passcode is needed.")
            : (null, null);
        if (code is null)
        {
            return response;
        }

        return response switch
        {
            AlertResponseBase alerts => (T)(object)Fault(Empty(alerts), code, description),
            UserStatusDTO status => (T)(object)Fault(status, code, description),
            _ => response,
        };
    }

    private static AlertResponseBase Empty(AlertResponseBase response)
    {
        (response as AlertSummaryBySubscriptionDto)?.AlertSummaryBySubscriptionItems.ForEach(i => i.NumAlerts = 0);
        (response as SchwabAlertDetailBySubscriptionDto)?.AlertDetailBySubscriptionItems.Clear();
        if (response is AlertSummary summary)
        {
            summary.NumAlerts = summary.NumAlertsToday = 0;
        }

        return response;
    }

    private static AlertResponseBase Fault(AlertResponseBase response, string code, string description)
    {
        response.HttpStatusCode = HttpStatusCode.Unauthorized;
        response.ErrorCode = code;
        response.ErrorDescription = description;
        return response;
    }

    private static UserStatusDTO Fault(UserStatusDTO status, string code, string description)
    {
        status.HttpStatusCode = HttpStatusCode.Unauthorized;
        status.ErrorCode = code;
        status.ErrorDescription = description;
        return status;
    }

    /// <summary>
    /// Runs <paramref name="answer"/> under the store's lock for the signed-in user and their account
    /// with the provider; 404 when there is none (unless <paramref name="anyProvider"/>).
    /// </summary>
    private static IResult Answer<T>(ClaimsPrincipal caller, Store store, Guid providerId,
        Func<SeedUser, SingleSignOnAccountDto, AlertsArea, T> answer, bool anyProvider = false)
    {
        var user = store.FindUser(caller.FindFirst("sub")?.Value);
        lock (store.Sync)
        {
            var account = user?.SsoAccounts.FirstOrDefault(a => a.SingleSignOnProviderId == providerId);
            if (user is null || (account is null && !anyProvider))
            {
                return Results.NotFound();
            }

            return Results.Ok(answer(user, account, Data(store)));
        }
    }

    /// <summary>The user's Schwab state to read: not enrolled when there is none.</summary>
    private static SchwabEnrollmentState StateOf(AlertsArea data, Guid userId) =>
        data.SchwabEnrollments.FirstOrDefault(e => e.UserId == userId) ?? new SchwabEnrollmentState { UserId = userId };

    /// <summary>The user's Schwab state to change, added when there is none.</summary>
    private static SchwabEnrollmentState EnrollmentOf(AlertsArea data, Guid userId)
    {
        var enrollment = data.SchwabEnrollments.FirstOrDefault(e => e.UserId == userId);
        if (enrollment is null)
        {
            data.SchwabEnrollments.Add(enrollment = new SchwabEnrollmentState { UserId = userId });
        }

        return enrollment;
    }

    private static string Digest(string source) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(source)));

    /// <summary>
    /// The consent page stands in for Schwab's own site, so it has to be another origin than the
    /// client's (the client leaves the app only for an address outside its base): this same server
    /// by its other loopback name.
    /// </summary>
    private static string PartnerOrigin(HttpRequest request)
    {
        var host = request.Host.Host == "localhost" ? "127.0.0.1" : "localhost";
        return $"{request.Scheme}://{host}{(request.Host.Port is { } port ? $":{port}" : "")}{request.PathBase}";
    }

    private static IResult Html(string title, string body) => Results.Content(
        "<!DOCTYPE html><html lang=\"en\"><head><meta charset=\"utf-8\">" +
        $"<title>{Encode(title)}</title><style>body{{font-family:sans-serif;margin:2rem}}button{{margin-right:.5rem}}</style>" +
        $"</head><body><h1>{Encode(title)}</h1>{body}</body></html>", "text/html; charset=utf-8");

    private static string Encode(string text) => HtmlEncoder.Default.Encode(text ?? "");
}
