/*
 * Renders the second step of a new-organisation registration wizard. It builds a MudBlazor form in
 * code: the company's legal details, a list of invitation emails and the account administrator's
 * details. Each input writes straight into the shared RegistrationViewModel. Next first runs
 * CheckSuccess, which requires several non-empty view-model fields plus at least one invitation
 * email before it asks the rendered MudForm to validate. On success it sets WizardStep to 3, and
 * Back sets it to 1. Either way the parent is then notified through ToOrgRegistration.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;

using VeldaBex.Portal.Components.Buttons;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

using Serilog;
using System.ComponentModel.DataAnnotations;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public class WizardStep2InfoLegalEntity : ComponentBase
{
    /// <summary>
    /// SVG path markup handed to the Add button as its StartIcon.
    /// </summary>
    private const string AddIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M13 7h-2v4H7v2h4v4h2v-4h4v-2h-4V7zm-1-5C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";

    [Parameter]
    public RegistrationViewModel RegistrationViewModel { get; set; }

    [Parameter]
    public EventCallback ToOrgRegistration { get; set; }

    /// <summary>
    /// Text typed into the invitation-email box; it is only pushed into the view model's list when
    /// the Add button is clicked.
    /// </summary>
    private string textValue = string.Empty;

    /// <summary>
    /// Result of the last add attempt. It starts true, so an empty list first shows the warning
    /// prompt rather than the error alert.
    /// </summary>
    private bool isEmailValid = true;

    /// <summary>
    /// Mirrors the form's IsValid through the IsValidChanged callback, and is overwritten by
    /// CheckSuccess; NextPage decides on it.
    /// </summary>
    public bool _success { get; set; }

    public string[] _errors { get; set; } = { };

    public MudForm? _form { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The form's IsValid and Errors are bound both ways by pairing each value with a Changed
        // callback that writes back to the matching field.
        builder.OpenComponent<MudForm>(0);
        builder.AddAttribute(1, "IsValid", _success);
        builder.AddAttribute(2, "IsValidChanged", EventCallback.Factory.Create<bool>(this, value => _success = value));
        builder.AddAttribute(3, "Errors", _errors);
        builder.AddAttribute(4, "ErrorsChanged", EventCallback.Factory.Create<string[]>(this, value => _errors = value));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(formContent =>
        {
            formContent.OpenComponent<MudGrid>(0);
            formContent.AddAttribute(1, "ChildContent", (RenderFragment)BuildFields);
            formContent.CloseComponent();

            formContent.OpenComponent<MudStack>(2);
            formContent.AddAttribute(3, "Class", "pt-10");
            formContent.AddAttribute(4, "Row", true);
            formContent.AddAttribute(5, "Justify", Justify.SpaceBetween);
            formContent.AddAttribute(6, "ChildContent", (RenderFragment)BuildNavigation);
            formContent.CloseComponent();
        }));
        // The reference is captured only after the form has rendered, so _form is still null
        // during OnInitializedAsync.
        builder.AddComponentReferenceCapture(6, component => _form = (MudForm)component);
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        // Runs before the first render, so a fully pre-filled view model (for example, on
        // returning from step 3) starts with _success already evaluated.
        await CheckSuccess();
        StateHasChanged();
    }

    /// <summary>
    /// Removal is by the chip's Text, which BuildInvitationEmails sets to the email string itself.
    /// </summary>
    public void RemoveFromList(MudChip<string> chip)
    {
        RegistrationViewModel.RemoveFromList(chip.Text);
    }

    /// <summary>
    /// When the step is not yet valid, validating the rendered form makes each field show its own
    /// required or format error instead of silently staying put.
    /// </summary>
    private async Task NextPage()
    {
        await CheckSuccess();

        if (_success)
        {
            RegistrationViewModel.WizardStep = 3;
            await ToOrgRegistration.InvokeAsync();
        }
        else
        {
            await _form.Validate();
            StateHasChanged();
        }
    }

    private async Task Back()
    {
        RegistrationViewModel.WizardStep = 1;
        await ToOrgRegistration.InvokeAsync();
    }

    /// <summary>
    /// Two gates decide success. First, eight view-model strings must be non-empty and the
    /// invitation list must have at least one entry. Only then is the form itself validated, which
    /// also enforces rules CheckSuccess does not list, such as the BusinessEmail required and
    /// email-format checks. Example: all names and phones filled but no invitation email gives
    /// _success false without validating at all. VATNumber is part of the gate but has no input in
    /// BuildFields, so it must already be non-empty when this step opens.
    /// </summary>
    private async Task CheckSuccess()
    {
        if (!string.IsNullOrEmpty(RegistrationViewModel.TradingName) && !string.IsNullOrEmpty(RegistrationViewModel.FullCompanyName)
            && !string.IsNullOrEmpty(RegistrationViewModel.EnglishTradingName) && !string.IsNullOrEmpty(RegistrationViewModel.VATNumber) && !string.IsNullOrEmpty(RegistrationViewModel.Telephone1)
            && !string.IsNullOrEmpty(RegistrationViewModel.AdministratorFirstName)
            && !string.IsNullOrEmpty(RegistrationViewModel.AdministratorLastName)
            && !string.IsNullOrEmpty(RegistrationViewModel.AdministratorEmail)
            && RegistrationViewModel.EmailAccountForInvitation.Count() > 0)
        {
            // Before the first render no form reference exists yet, so a new MudForm instance is
            // created so that Validate can still be called.
            if (_form is null)
            {
                _form = new();
            }
            await _form.Validate();

            if(_form.IsValid)
            {
                _success = true;
            }
            else
            {
                _success = false;
            }
        }
        else
        {
            _success = false;
        }
    }

    private async Task AddEmailTolist(string value)
    {
        // AddTolist reports whether the value was accepted; the flag only affects what
        // BuildInvitationEmails shows while the list is empty.
        isEmailValid = RegistrationViewModel.AddTolist(value);

        StateHasChanged();
    }

    /// <summary>
    /// Each AddItem call gets its own outer sequence number (0 to 15) and opens a region, so the
    /// inner sequence numbers restart at 0 without clashing. A null column size leaves the item at
    /// the full xs width of 12, while 6 puts two items side by side from the sm breakpoint up.
    /// Labels ending in "*" mark the fields that also pass a requiredError.
    /// </summary>
    private void BuildFields(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, null, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:TradingName"], "*");
            AddTextField(item, 1, RegistrationViewModel.TradingName, value => RegistrationViewModel.TradingName = value,
                requiredError: localizer.Keys["Wizard:TradingNameRequired"]);
        });

        AddItem(builder, 1, null, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:FullCompanyName"], "*");
            AddTextField(item, 1, RegistrationViewModel.FullCompanyName, value => RegistrationViewModel.FullCompanyName = value,
                requiredError: localizer.Keys["Wizard:FullCompanyNameRequired"]);
        });

        AddItem(builder, 2, null, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:FullCompanyNameInEnglish"], "*");
            AddTextField(item, 1, RegistrationViewModel.EnglishTradingName, value => RegistrationViewModel.EnglishTradingName = value,
                requiredError: localizer.Keys["Wizard:FullCompanyNameInEnglishRequired"]);
        });

        AddItem(builder, 3, 12, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:CompanyActivityDescreption"], null);
            AddTextField(item, 1, RegistrationViewModel.BriefDescription, value => RegistrationViewModel.BriefDescription = value,
                lines: 5);
        });

        AddItem(builder, 4, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:PhoneNumber"], "*");
            AddTextField(item, 1, RegistrationViewModel.Telephone1, value => RegistrationViewModel.Telephone1 = value,
                requiredError: localizer.Keys["Wizard:TelephoneRequired"]);
        });

        AddItem(builder, 5, 6, item =>
        {
            // The same localized phone label is reused with " 2" appended to tell the optional
            // second number apart.
            AddLabel(item, 0, localizer.Keys["Wizard:PhoneNumber"], " 2");
            AddTextField(item, 1, RegistrationViewModel.Telephone2, value => RegistrationViewModel.Telephone2 = value);
        });

        AddItem(builder, 6, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:BusinessEmail"], "*");
            AddTextField(item, 1, RegistrationViewModel.BusinessEmail, value => RegistrationViewModel.BusinessEmail = value,
                requiredError: localizer.Keys["Wizard:EmailRequired"],
                validation: new EmailAddressAttribute { ErrorMessage = localizer.Keys["Wizard:InvalidEmailAddress"] },
                immediate: false);
        });

        AddItem(builder, 7, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:Website"], null);
            AddTextField(item, 1, RegistrationViewModel.Website, value => RegistrationViewModel.Website = value);
        });

        // The email box and Add button sit in one row, with the current invitation list rendered
        // as closable chips below them.
        AddItem(builder, 8, 12, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:EmailExplanationTitle"], "*");

            item.OpenComponent<MudStack>(1);
            item.AddAttribute(2, "Row", true);
            item.AddAttribute(3, "AlignItems", AlignItems.Start);
            item.AddAttribute(4, "Spacing", 2);
            item.AddAttribute(5, "Justify", Justify.FlexStart);
            item.AddAttribute(6, "ChildContent", (RenderFragment)BuildEmailInput);
            item.CloseComponent();

            item.OpenComponent<MudChipSet<string>>(7);
            item.AddAttribute(8, "Style", "text-align: left;");
            item.AddAttribute(9, "Class", "mt-6");
            item.AddAttribute(10, "AllClosable", true);
            // Closing a chip removes its email from the view model's list.
            item.AddAttribute(11, "OnClose", EventCallback.Factory.Create<MudChip<string>>(this, RemoveFromList));
            item.AddAttribute(12, "ChildContent", (RenderFragment)BuildInvitationEmails);
            item.CloseComponent();
        });

        AddItem(builder, 9, null, item =>
        {
            item.OpenElement(0, "span");
            item.AddAttribute(1, "style", "width:100%; font: 500 20px / 32px Roboto; letter-spacing: .0075em; text-align:left; color: #0d47a1;");
            item.AddContent(2, localizer.Keys["Wizard:CompanyAccountAdmin"]);
            item.CloseElement();
        });

        AddItem(builder, 10, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:FirstName"], "*");
            AddTextField(item, 1, RegistrationViewModel.AdministratorFirstName, value => RegistrationViewModel.AdministratorFirstName = value,
                requiredError: localizer.Keys["Wizard:AdminFirstNameRequired"]);
        });

        AddItem(builder, 11, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:LastName"], "*");
            AddTextField(item, 1, RegistrationViewModel.AdministratorLastName, value => RegistrationViewModel.AdministratorLastName = value,
                requiredError: localizer.Keys["Wizard:AdminLastNameRequired"]);
        });

        AddItem(builder, 12, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:Email"], "*");
            AddTextField(item, 1, RegistrationViewModel.AdministratorEmail, value => RegistrationViewModel.AdministratorEmail = value,
                requiredError: localizer.Keys["Wizard:AdminEmailRequired"],
                validation: new EmailAddressAttribute { ErrorMessage = localizer.Keys["Wizard:EmailInvalid"] });
        });

        AddItem(builder, 13, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:AdminCompanyPosition"], null);
            AddTextField(item, 1, RegistrationViewModel.AdministratorCompanyDept, value => RegistrationViewModel.AdministratorCompanyDept = value);
        });

        AddItem(builder, 14, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:AdminTelephone"], null);
            AddTextField(item, 1, RegistrationViewModel.AdministratorTelephone1, value => RegistrationViewModel.AdministratorTelephone1 = value);
        });

        AddItem(builder, 15, 6, item =>
        {
            AddLabel(item, 0, localizer.Keys["Wizard:AdminMobile"], null);
            AddTextField(item, 1, RegistrationViewModel.AdministratorTelephone2, value => RegistrationViewModel.AdministratorTelephone2 = value);
        });
    }

    private void BuildEmailInput(RenderTreeBuilder builder)
    {
        // No requiredError is passed, so this field is never required by the form; the list itself
        // is checked in CheckSuccess.
        AddTextField(builder, 0, textValue, value => textValue = value);

        builder.OpenComponent<MudButton>(1);
        builder.AddAttribute(2, "StartIcon", AddIcon);
        builder.AddAttribute(3, "Style", "height: 47px; text-transform:none; margin-top: 6px;");
        builder.AddAttribute(4, "Variant", Variant.Outlined);
        builder.AddAttribute(5, "DropShadow", false);
        builder.AddAttribute(6, "Color", Color.Primary);
        // The lambda reads textValue when clicked, so it adds whatever is currently in the box.
        builder.AddAttribute(7, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddEmailTolist(textValue)));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(content => content.AddContent(0, localizer.Keys["Common:Add"])));
        builder.CloseComponent();
    }

    /// <summary>
    /// Chooses one of three outputs. If the list has entries, one chip per email is shown and no
    /// alert appears, even after a rejected add. If the list is empty and the last add was
    /// rejected, an error alert is shown. Otherwise the warning prompt asks for a contact email.
    /// Every chip uses sequence 0 because they all come from the same source position in the loop.
    /// </summary>
    private void BuildInvitationEmails(RenderTreeBuilder builder)
    {
        if (RegistrationViewModel.EmailAccountForInvitation.Count() > 0)
        {
            foreach (string email in RegistrationViewModel.EmailAccountForInvitation)
            {
                builder.OpenComponent<MudChip<string>>(0);
                builder.AddAttribute(1, "Text", email);
                builder.CloseComponent();
            }
        }
        else if (!isEmailValid)
        {
            AddAlert(builder, 2, Severity.Error, localizer.Keys["Wizard:InvalidEmailAddress"]);
        }
        else
        {
            AddAlert(builder, 3, Severity.Warning, localizer.Keys["Wizard:FillContactEmailPrompt"]);
        }
    }

    private void BuildNavigation(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "Style", "min-width:200px;");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            // Back skips all validation and simply returns the wizard to step 1.
            item.OpenComponent<NewBackAndCancelButton>(0);
            item.AddAttribute(1, "ButtonText", localizer.Keys["Common:Back"]);
            item.AddAttribute(2, "OnClick", EventCallback.Factory.Create(this, Back));
            item.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<MudItem>(3);
        builder.AddAttribute(4, "Style", "min-width:200px;");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(item =>
        {
            // Next goes through NextPage, so the step only advances after CheckSuccess passes.
            item.OpenComponent<PrimaryButton>(0);
            item.AddAttribute(1, "ButtonText", localizer.Keys["Common:Next"]);
            item.AddAttribute(2, "OnClick", EventCallback.Factory.Create(this, NextPage));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps content in a grid item that is always full width (xs 12) on the smallest screens. The
    /// region keeps the caller's sequence number as the only one visible to the outer builder.
    /// </summary>
    private static void AddItem(RenderTreeBuilder builder, int sequence, int? sm, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 12);
        if (sm.HasValue)
        {
            builder.AddAttribute(2, "sm", sm.Value);
        }
        builder.AddAttribute(3, "Class", "mt-6");
        builder.AddAttribute(4, "ChildContent", content);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The suffix is added as separate content after the text, so a null suffix leaves just the
    /// label.
    /// </summary>
    private static void AddLabel(RenderTreeBuilder builder, int sequence, string text, string? suffix)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "allLabels");
        builder.AddContent(2, text);
        if (suffix is not null)
        {
            builder.AddContent(3, suffix);
        }
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Optional attributes are added only when a value is given, so MudTextField keeps its own
    /// defaults otherwise. Each attribute keeps a fixed sequence number whether or not earlier ones
    /// were skipped, as Blazor's diffing expects. Passing requiredError both turns Required on and
    /// supplies its message. Value and ValueChanged form a two-way binding: the callback writes the
    /// new text back through valueChanged, and because it is created with this as receiver, the
    /// component re-renders afterward.
    /// </summary>
    private void AddTextField(RenderTreeBuilder builder, int sequence, string value, Action<string> valueChanged,
        string? requiredError = null, object? validation = null, int? lines = null, bool immediate = true)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTextField<string>>(0);
        if (validation is not null)
        {
            builder.AddAttribute(1, "Validation", validation);
        }
        if (lines.HasValue)
        {
            builder.AddAttribute(2, "Lines", lines.Value);
        }
        if (immediate)
        {
            builder.AddAttribute(3, "Immediate", true);
        }
        if (requiredError is not null)
        {
            builder.AddAttribute(4, "Required", true);
            builder.AddAttribute(5, "RequiredError", requiredError);
        }
        builder.AddAttribute(6, "Value", value);
        builder.AddAttribute(7, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Renders the message as the alert's body at the given severity, inside its own region like
    /// the other helpers.
    /// </summary>
    private static void AddAlert(RenderTreeBuilder builder, int sequence, Severity severity, string message)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudAlert>(0);
        builder.AddAttribute(1, "Severity", severity);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content => content.AddContent(0, message)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    [Inject]
    private ILanguageContainerService localizer { get; set; }
}
