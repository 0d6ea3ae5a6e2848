/*
 * Builds the dialog by hand as two fragments, content and actions, inside MudDialog, and each
 * render reads private fields as its state. Typing updates _email through ValueChanged. The
 * MudForm runs ValidateEmail and the Required check and reports the outcome through
 * IsValidChanged, which enables Send. SendAsync checks again and sets _isSubmitting to lock the
 * field and buttons during the service call. It then either closes the dialog through the cascaded
 * instance or shows the failure inline and as a toast.
 */
using System.ComponentModel.DataAnnotations;
using Blazored.Toast.Services;
using VELREVEL.WealthAdvisor.Client.Services.Zenvevel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Logging;
using MudBlazor;

namespace VELREVEL.WealthAdvisor.Client.Shared.Compliance;

/// <summary>
/// Dialog opened from the Compliance menu: asks for a client's e-mail address and sends a Form CRS
/// delivery request for it. The address must pass the same check the request record applies
/// (RegexEmailValidation), so a malformed one is refused before anything is sent. On success a
/// toast confirms and the dialog closes with the address as its result; on failure the dialog
/// stays open with an error so the user can retry or cancel.
/// </summary>
public class FormCrsDeliveryRequest : ComponentBase
{
    /// <summary>
    /// Shared by the attribute below and ValidateEmail, so the field shows one wording for a
    /// malformed address.
    /// </summary>
    private const string InvalidEmailMessage = "Enter a valid e-mail address.";
    private const string FailureMessage = "The Form CRS delivery request could not be sent. Please try again later.";

    private static readonly ValidationAttribute EmailValidation =
        new global::VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Crs.RegexEmailValidation { ErrorMessage = InvalidEmailMessage };

    [Inject] private IClientZenvevelService ClientZenvevelService { get; set; } = null!;

    [Inject] private IToastService ToastService { get; set; } = null!;

    [Inject] private ILogger<FormCrsDeliveryRequest> Logger { get; set; } = null!;

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    /// <summary>
    /// Set by the reference capture on the MudForm once it renders, so it is null before the first
    /// render; SendAsync checks for that.
    /// </summary>
    private MudForm? _form;
    private string _email = string.Empty;
    /// <summary>
    /// Starts false, so Send stays disabled until the form reports the address valid.
    /// </summary>
    private bool _isValid;
    private string[] _errors = [];
    private bool _isSubmitting;
    /// <summary>
    /// Non-null shows the error alert; it is set after a failed send and cleared when the next send
    /// starts.
    /// </summary>
    private string? _errorMessage;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddAttribute(1, "DialogContent", (RenderFragment)BuildContent);
        builder.AddAttribute(2, "DialogActions", (RenderFragment)BuildActions);
        builder.CloseComponent();
    }

    private void BuildContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(3);
        builder.AddAttribute(4, "Spacing", 2);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudText>(6);
            stack.AddAttribute(7, "Typo", Typo.body1);
            stack.AddAttribute(8, "ChildContent", (RenderFragment)(text =>
                text.AddContent(9, "Enter the client's e-mail address to send them the Form CRS.")));
            stack.CloseComponent();

            stack.OpenComponent<MudForm>(10);
            stack.AddAttribute(11, "IsValid", _isValid);
            // An EventCallback created with this as receiver re-renders the dialog after the
            // handler runs, so the Send button's Disabled state follows the form.
            stack.AddAttribute(12, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _isValid = value));
            stack.AddAttribute(13, "Errors", _errors);
            stack.AddAttribute(14, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
            stack.AddAttribute(15, "ChildContent", (RenderFragment)(form =>
            {
                form.OpenComponent<MudTextField<string>>(16);
                form.AddAttribute(17, "id", "form-crs-email-text-field");
                form.AddAttribute(18, "Label", "Client E-mail");
                form.AddAttribute(19, "InputType", InputType.Email);
                form.AddAttribute(20, "Variant", Variant.Outlined);
                form.AddAttribute(21, "Required", true);
                form.AddAttribute(22, "RequiredError", "E-mail is required.");
                // Updates the value and reruns validation on every keystroke instead of on blur.
                form.AddAttribute(23, "Immediate", true);
                form.AddAttribute(24, "MaxLength", 254);
                form.AddAttribute(25, "Disabled", _isSubmitting);
                // Each string the delegate yields becomes an error on the field; yielding nothing
                // counts as valid.
                form.AddAttribute(26, "Validation", (object)new Func<string, IEnumerable<string>>(ValidateEmail));
                form.AddAttribute(27, "Value", _email);
                // A cleared field can report null; storing empty text keeps _email.Trim() in
                // SendAsync from throwing.
                form.AddAttribute(28, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _email = value ?? string.Empty));
                form.CloseComponent();
            }));
            // Added after all of the form's attributes, since the builder accepts attributes only
            // directly after OpenComponent or another attribute.
            stack.AddComponentReferenceCapture(29, reference => _form = (MudForm)reference);
            stack.CloseComponent();

            if (_errorMessage != null)
            {
                stack.OpenComponent<MudAlert>(30);
                stack.AddAttribute(31, "Severity", Severity.Error);
                stack.AddAttribute(32, "Dense", true);
                stack.AddAttribute(33, "ChildContent", (RenderFragment)(alert => alert.AddContent(34, _errorMessage)));
                stack.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    private void BuildActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudButton>(35);
        builder.AddAttribute(36, "Variant", Variant.Outlined);
        builder.AddAttribute(37, "Disabled", _isSubmitting);
        builder.AddAttribute(38, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, Cancel));
        builder.AddAttribute(39, "ChildContent", (RenderFragment)(button => button.AddContent(40, "Cancel")));
        builder.CloseComponent();

        builder.OpenComponent<MudButton>(41);
        builder.AddAttribute(42, "Variant", Variant.Filled);
        builder.AddAttribute(43, "Color", Color.Primary);
        // Disabled until the form reports the address valid, and while a send is running so a
        // double click cannot send twice.
        builder.AddAttribute(44, "Disabled", !_isValid || _isSubmitting);
        builder.AddAttribute(45, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, SendAsync));
        builder.AddAttribute(46, "ChildContent", (RenderFragment)(button =>
        {
            if (_isSubmitting)
            {
                button.OpenComponent<MudProgressCircular>(47);
                button.AddAttribute(48, "Class", "ms-n1 me-2");
                button.AddAttribute(49, "Size", Size.Small);
                button.AddAttribute(50, "Indeterminate", true);
                button.CloseComponent();
            }
            button.AddContent(51, _isSubmitting ? "Sending" : "Send");
        }));
        builder.CloseComponent();
    }

    private void Cancel() => MudDialog.Cancel();

    private async Task SendAsync()
    {
        if (_form != null)
        {
            // Runs every field check now, so messages appear even when the field was never
            // touched.
            await _form.Validate();
        }

        var email = _email.Trim();
        // Checked here too, so a malformed address is never sent even if the form's state lags.
        if (!IsValidEmail(email))
        {
            // Leaves before _isSubmitting is set, and Send stays disabled until the form reports
            // the address valid again.
            _isValid = false;
            return;
        }

        // Locks the field and both buttons and switches Send to the spinner once the dialog next
        // renders.
        _isSubmitting = true;
        _errorMessage = null;

        bool sent;
        try
        {
            sent = await ClientZenvevelService.SendCrsDeliveryRequest(email);
        }
        catch (Exception e)
        {
            // A thrown exception is treated the same as a false answer from the service.
            Logger.LogError(e, "Sending the Form CRS delivery request failed.");
            sent = false;
        }

        // Reset before branching, so a failed send leaves the controls usable for a retry.
        _isSubmitting = false;

        if (sent)
        {
            ToastService.ShowSuccess($"Form CRS delivery request sent to {email}.");
            // The caller receives the trimmed address as the dialog's data.
            MudDialog.Close(DialogResult.Ok(email));
            return;
        }

        _errorMessage = FailureMessage;
        ToastService.ShowError(FailureMessage);
    }

    /// <summary>
    /// No message for a valid address; empty input is left to the Required check.
    /// </summary>
    private static IEnumerable<string> ValidateEmail(string value)
    {
        // Trims before checking, as SendAsync does, so surrounding spaces never cause an error.
        if (!string.IsNullOrWhiteSpace(value) && !IsValidEmail(value.Trim()))
            yield return InvalidEmailMessage;
    }

    /// <summary>
    /// GetValidationResult returns ValidationResult.Success, which is null, when the attribute
    /// passes; any other result counts as invalid.
    /// </summary>
    private static bool IsValidEmail(string value) =>
        EmailValidation.GetValidationResult(value, new ValidationContext(value)) == ValidationResult.Success;
}
