/*
 * Shows a developer page at /dev/token with the current access token, its expiry time, a copy
 * button and two debug tables. On initialization it fetches the token and then the debug view
 * model from two JSON endpoints in turn. Only after both return does it set the loaded flag, which
 * switches rendering from a loading message to the full page.
 */
using System.Net.Http.Json;
using VELREVEL.WealthAdvisor.Client.Components;
namespace VELREVEL.WealthAdvisor.Client.Pages.Dev;

using Microsoft.AspNetCore.Components;

/// <summary>
/// Filled by GetFromJsonAsync with web JSON defaults, so names match case-insensitively, e.g.
/// expires and accessToken.
/// </summary>
public record TokenWrapper(DateTimeOffset Expires, string AccessToken);

[Route("/dev/token")]
public class Token : ComponentBase
{
	[Inject]
	HttpClient Http { get; set; } = null!;

	TokenWrapper? _token;
	SecureViewModel? _debug;

	/// <summary>
	/// Set only after both requests return; if either throws, this assignment is not reached.
	/// </summary>
	bool _loaded = false;

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
	{
		if (!this._loaded)
		{
			__builder.AddMarkupContent(0, "<div>Loading...</div>");
		}
		else
		{
			__builder.OpenElement(1, "div");
			__builder.OpenElement(2, "p");
			__builder.OpenElement(3, "em");
			__builder.AddContent(4, "Expires: ");
			// "t" is the short time pattern of the current culture, e.g. 2:05 PM; a null token
			// renders nothing here.
			__builder.AddContent(5, _token?.Expires.ToLocalTime().ToString("t"));
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(6, "\n        ");
			__builder.OpenElement(7, "p");
			__builder.AddContent(8, this._token?.AccessToken);
			__builder.CloseElement();
			__builder.AddMarkupContent(9, "\n        ");
			__builder.OpenElement(10, "p");
			__builder.OpenComponent<TextCopyButton>(11);
			__builder.AddComponentParameter(12, "TextToCopy", this._token?.AccessToken ?? string.Empty);
			__builder.CloseComponent();
			__builder.CloseElement();
			__builder.AddMarkupContent(13, "\n        ");
			__builder.AddMarkupContent(14, "<h2>Debug Properties</h2>\n        ");
			__builder.OpenElement(15, "table");
			__builder.AddMarkupContent(16, "<thead><tr><th>Key</th>\n                <th>Value</th></tr></thead>\n            ");
			__builder.OpenElement(17, "tbody");
			// Both tables fall back to empty collections, so a null debug result renders the
			// headers with no rows.
			foreach (KeyValuePair<string, string> property in _debug?.Properties ?? new Dictionary<string, string>())
			{
				__builder.OpenElement(18, "tr");
				__builder.OpenElement(19, "td");
				__builder.AddContent(20, property.Key);
				__builder.CloseElement();
				__builder.AddMarkupContent(21, "\n                    ");
				__builder.OpenElement(22, "td");
				__builder.AddContent(23, property.Value);
				__builder.CloseElement();
				__builder.CloseElement();
			}
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.AddMarkupContent(24, "\n\n        ");
			__builder.AddMarkupContent(25, "<h2>Debug Claims</h2>\n        ");
			__builder.OpenElement(26, "table");
			__builder.AddMarkupContent(27, "<thead><tr><th>Key</th>\n                <th>Value</th></tr></thead>\n            ");
			__builder.OpenElement(28, "tbody");
			// Rows follow the sequence order, and a repeated key produces one row for each
			// occurrence.
			foreach (KeyValuePair<string, string> claim in this._debug?.Claims ?? new List<KeyValuePair<string, string>>())
			{
				__builder.OpenElement(29, "tr");
				__builder.OpenElement(30, "td");
				__builder.AddContent(31, claim.Key);
				__builder.CloseElement();
				__builder.AddMarkupContent(32, "\n                    ");
				__builder.OpenElement(33, "td");
				__builder.AddContent(34, claim.Value);
				__builder.CloseElement();
				__builder.CloseElement();
			}
			__builder.CloseElement();
			__builder.CloseElement();
			__builder.CloseElement();
		}
	}

	protected override async System.Threading.Tasks.Task OnInitializedAsync()
	{
		// Relative paths resolve against the HttpClient base address; a non-success status makes
		// the call throw, and a JSON null body yields null.
		this._token = await this.Http.GetFromJsonAsync<TokenWrapper>("api/dev/token");
		this._debug = await this.Http.GetFromJsonAsync<SecureViewModel>("api/dev/debug");
		this._loaded = true;
	}
}
