using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.CompanyPageViewModel;

/// <summary>
/// The companies page. Only what the e-mail template dialog reads in its invite mode is here; the
/// company list, its search and the invitation itself come with the companies page.
/// </summary>
public class CompanyPageViewModel
{
    public HashSet<ViewOrganizationDto> SelectedCompanies { get; set; } = new();

    /// <summary>Sends the invitation to every selected company; comes with the companies page.</summary>
    public Task<bool> InviteOrganizations(EmailTemplateDto template) => throw new NotImplementedException();
}
