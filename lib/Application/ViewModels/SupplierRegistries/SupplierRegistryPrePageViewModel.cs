using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Settings;
using SDK.Interfaces.SupplierRegistries;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace Application.ViewModels.SupplierRegistries;

/// <summary>The qualification-system text shown before the supplier registries, per language, with its attached files.</summary>
public class SupplierRegistryPrePageViewModel
{
    /// <summary>Largest file uploaded when the configuration sets no "MaxFileSize" (bytes).</summary>
    private const long DefaultMaxFileSize = 10 * 1024 * 1024;
    private readonly ISettingsService _settingsService;
    private readonly ISupplierRegistriesService _supplierRegistriesService;
    private readonly IConfiguration _configuration;

    public SupplierRegistryPrePageViewModel(ISettingsService settingsService, ISupplierRegistriesService supplierRegistriesService, IConfiguration configuration)
    {
        _settingsService = settingsService;
        _supplierRegistriesService = supplierRegistriesService;
        _configuration = configuration;
    }

    /// <summary>The term type that names this text among the terms.</summary>
    public string Type { get; set; } = TermType.TERMS_OF_USE.ToString();
    public List<InfoNewAdminDto> Terms { get; set; } = new();
    public InfoNewAdminDto Info { get; set; } = new() { Localizations = new() };
    public List<CustomersAttachmentDto> AttachmentFiles { get; set; } = new();

    public async Task GetTermsAndConditionsAsync()
        => Terms = (await _settingsService.GetTermsAndConditionsAsync(CancellationToken.None, (int)Section.Terms))
            .Where(t => t.AccessLevel == (int)TermAccessLevel.SuppliersRegistryPrePage && t.Category == Type).ToList();

    public async Task GetAttachmentFiles()
        => AttachmentFiles = await _supplierRegistriesService.GetPrePageAttachmentsAsync(Info.Id);

    /// <summary>Attaches the file to the saved text (none is attached before the text is saved, or above the size limit).</summary>
    public async Task UploadFiles(IBrowserFile file)
    {
        var maxFileSize = long.TryParse(_configuration["MaxFileSize"], out var configured) ? configured : DefaultMaxFileSize;
        if (Info.Id == 0 || file.Size > maxFileSize) return;
        await using var stream = file.OpenReadStream(maxFileSize);
        await _supplierRegistriesService.UploadPrePageAttachmentAsync(Info.Id, file.Name, file.ContentType, stream);
        await GetAttachmentFiles();
    }

    public async Task DeleteAttachmentFile(CustomersAttachmentDto file)
    {
        if (await _supplierRegistriesService.DeletePrePageAttachmentAsync(file.AttachmentId))
            AttachmentFiles.Remove(file);
    }
}
