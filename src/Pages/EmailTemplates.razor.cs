/*
 * Backs the email template page. On first load it builds a page view model from the injected
 * services and the user's organization, then fills it. Edit opens a modal dialog and reloads the
 * model unless the dialog was cancelled. SearchTemplates narrows the view model's shown groups by
 * template type, subject and language. The view model is shared state: it is passed into the edit
 * dialog, and both initialization and search write to its lists.
 */
using Application.ViewModels.EmailViewModel;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using SDK.Interfaces.Email;
using SDK.Interfaces.Language;
using SDK.Interfaces.Settings;

namespace VeldaBex.Portal.Pages;

[Authorize]
[Route("/emailtemplates")]
[Layout(typeof(MainLayout))]
public partial class EmailTemplates
{
    [CascadingParameter(Name = "User")] protected UserDto User { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private ISettingsService SettingsService { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private IEmailService emailService { get; set; }
    [Inject] private ILanguageService languageService { get; set; }
    [Inject] private ILanguageContainerService localizer { get; set; }
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private IEmailService EmailService { get; set; }
    /// <summary>
    /// Stays true until the view model's first InitializeModel call has finished in
    /// OnInitializedAsync.
    /// </summary>
    private bool loading = true;
    private EmailTemplatePageViewModel _emailsPageViewModel;
    private EmailTemplateSearchViewModel _searchEmailTemplates = new EmailTemplateSearchViewModel();
    private int _selectedTemplate;
    /// <summary>
    /// Ids of the selected template types read by SearchTemplates; null or empty means no type
    /// filter.
    /// </summary>
    private IEnumerable<int> _selectedOptions;

    private string _deleteIcon =
        "<g clip-path=\"url(#clip0_2071_7782)\"><path d=\"M17 6H22V8H20V21C20 21.2652 19.8946 21.5196 19.7071 21.7071C19.5196 21.8946 19.2652 22 19 22H5C4.73478 22 4.48043 21.8946 4.29289 21.7071C4.10536 21.5196 4 21.2652 4 21V8H2V6H7V3C7 2.73478 7.10536 2.48043 7.29289 2.29289C7.48043 2.10536 7.73478 2 8 2H16C16.2652 2 16.5196 2.10536 16.7071 2.29289C16.8946 2.48043 17 2.73478 17 3V6ZM18 8H6V20H18V8ZM9 11H11V17H9V11ZM13 11H15V17H13V11ZM9 4V6H15V4H9Z\"/></g><defs><clipPath id=\"clip0_2071_7782\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";

    private string _editIcon =
        "<g clip-path=\"url(#clip0_2346_11062)\"><path d=\"M15.728 9.68608L14.314 8.27208L5 17.5861V19.0001H6.414L15.728 9.68608ZM17.142 8.27208L18.556 6.85808L17.142 5.44408L15.728 6.85808L17.142 8.27208ZM7.242 21.0001H3V16.7571L16.435 3.32208C16.6225 3.13461 16.8768 3.0293 17.142 3.0293C17.4072 3.0293 17.6615 3.13461 17.849 3.32208L20.678 6.15108C20.8655 6.33861 20.9708 6.59292 20.9708 6.85808C20.9708 7.12325 20.8655 7.37756 20.678 7.56508L7.243 21.0001H7.242Z\"/></g><defs><clipPath id=\"clip0_2346_11062\"><rect width=\"24\" height=\"24\"/></clipPath></defs>";

    private IEnumerable<int> SelectedOptions
    {
        get => _selectedOptions;
        set => _selectedOptions = value;
    }

    /// <summary>
    /// Languages chosen for the search; null or empty disables the language filter, and matching is
    /// done by Id.
    /// </summary>
    private IEnumerable<LanguageDto> _selectedLanguages;

    private LanguageDto _selectedLanguage = new LanguageDto();


    private IEnumerable<LanguageDto> SelectedLanguages
    {
        get => _selectedLanguages;
        set => _selectedLanguages = value;
    }

    protected override async Task OnInitializedAsync()
    {
        // Registers this component with the localizer; the same localizer is then handed to the
        // view model.
        localizer.InitLocalizedComponent(this);
        // Requires the cascaded User to be set, since its OrganizationId is read here; a null User
        // throws.
        _emailsPageViewModel = new EmailTemplatePageViewModel(emailService, SettingsService, Configuration, localizer,
            User.OrganizationId);
        await _emailsPageViewModel.InitializeModel();
        loading = false;
        StateHasChanged();
    }

    private async Task Edit(EmailTemplatesGrouped selectedEmailTemplateGroup)
    {
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            BackdropClick = false,
            CloseOnEscapeKey = true,
        };

        // Keys are matched by name to the dialog component's parameters, so renaming either side
        // breaks the binding. The view model instance itself is passed, so the dialog works on the
        // page's shared state.
        var parameters = new DialogParameters
        {
            { "SelectedEmailTemplateList", selectedEmailTemplateGroup.EmailTemplates },
            { "allLanguages", languageService.CustomerLanguages },
            {"_emailsPageViewModel", _emailsPageViewModel},
            {"SelectedTemplpateType", selectedEmailTemplateGroup.TemplateType},
            { "ComponentTitle", localizer.Keys["Common:Edit"] }
        };

        var dialog =
            DialogService.Show<EmailTemplateEditComponent>(localizer.Keys["Common:Edit"], parameters, options);
        var result = await dialog.Result;

        // A cancelled close skips the reload and the success message; any other result, including
        // a null one, falls through.
        if (result is { Canceled: true })
        {
            return;
        }

        // Reloads from the services so the list shows what the dialog saved.
        await _emailsPageViewModel.InitializeModel();
        
        Snackbar.Add(localizer.Keys["Common:SaveSuccess"], Severity.Success);

        //Re-Render to cleat all Input fields and let the dialog reopen picking up the actual data.
        StateHasChanged();
    }


    private List<EmailTemplatesGrouped> SearchTemplates()
    {
        _emailsPageViewModel.EmailTemplatesGroupedToShow = new List<EmailTemplatesGrouped>();
        // Starts from the full list on each call, so filters never pile up across searches; the
        // Where and ToList steps below build new lists and leave the full list untouched.
        _emailsPageViewModel.EmailTemplatesGroupedToShow = _emailsPageViewModel.EmailTemplatesGroupedAll;


        // Types combine as OR: with selected types {1, 3} and groups of types 1, 2 and 3, the
        // groups of types 1 and 3 remain.
        if (_selectedOptions != null && _selectedOptions.Any())
        {
            _emailsPageViewModel.EmailTemplatesGroupedToShow = _emailsPageViewModel.EmailTemplatesGroupedToShow
                .Where(temps => _selectedOptions.Contains(temps.TemplateType)).ToList();
        }


        //Filter nach Subject-----------------------------------------------------------------------

        if (!string.IsNullOrWhiteSpace(_searchEmailTemplates.Subject))
        {
            // A group stays if any of its templates has a subject containing the search text;
            // string.Contains here is ordinal and case-sensitive, so "invoice" does not match
            // "Invoice".
            _emailsPageViewModel.EmailTemplatesGroupedToShow = _emailsPageViewModel.EmailTemplatesGroupedToShow
                .Where(temps =>
                    temps.EmailTemplates.Any(et => et.Subject.Contains(_searchEmailTemplates.Subject)))
                .ToList();
        }

        //Filter nach search Languages
        if (_selectedLanguages != null && _selectedLanguages.Any())
        {
            // Compares by Id rather than by LanguageDto object; a group stays if any of its
            // templates has one of the selected language ids. Each filter narrows the previous
            // result, so the type, subject and language filters combine as AND.
            var languageIds = _selectedLanguages.Select(l => l.Id).ToList();

            _emailsPageViewModel.EmailTemplatesGroupedToShow = _emailsPageViewModel.EmailTemplatesGroupedToShow
                .Where(temps =>
                    temps.EmailTemplates.Any(et =>
                        languageIds.Contains(et
                            .LanguageId)))
                .ToList();
        }

        StateHasChanged();
        // Returns the same list that is now stored on the view model.
        return _emailsPageViewModel.EmailTemplatesGroupedToShow;
    }
}
