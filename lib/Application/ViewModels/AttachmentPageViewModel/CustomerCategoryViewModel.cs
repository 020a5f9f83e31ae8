using Application.Services.Common;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Organization;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.AttachmentPageViewModel;

/// <summary>One document folder: the suppliers with files in it, and the files to upload to it.</summary>
public class CustomerCategoryViewModel
{
    /// <summary>Largest file read for upload when the configuration sets no "MaxFileSize" (bytes).</summary>
    private const long DefaultMaxFileSize = 10 * 1024 * 1024;

    private readonly IAttachmentService _attachmentService;
    private readonly IOrganizationService _organizationService;
    private readonly IConfiguration _configuration;
    /// <summary>
    /// Each file's content, read when it is picked: the browser forgets a picked file once the
    /// same input picks another, so it can't be read later at upload.
    /// </summary>
    private readonly Dictionary<IBrowserFile, byte[]> _contents = new();

    public CustomerCategoryViewModel(IAttachmentService attachmentService, IOrganizationService organizationService,
        IConfiguration configuration, UserDto user, ApiOptions apiOptions)
    {
        _attachmentService = attachmentService;
        _organizationService = organizationService;
        _configuration = configuration;
        User = user;
    }

    public AttachmentCategoryDTO CategoryDto { get; set; } = new() { AttachmentCategoryCode = Guid.Empty };

    /// <summary>The supplier whose files are shown; PartyId 0 while none is chosen.</summary>
    public AttachmentOrganizationDto SelectedAttachementOrganizationDto { get; set; } = new();

    public UserDto User { get; }

    /// <summary>The organisations with files in this folder, each with its files.</summary>
    public List<AttachmentOrganizationDto> CategoryOrganizations { get; set; } = new();

    /// <summary>The organisations an upload may be for.</summary>
    public List<ViewOrganizationDto> AllOrganizations { get; set; } = new();

    public ViewOrganizationDto SelectedOrganization { get; set; } = new();

    public DateTime? FileExpirationDate { get; set; }

    public List<IBrowserFile> Files { get; set; } = new();

    public async Task GetCategoryOrganizations()
        => CategoryOrganizations = await _attachmentService.GetCategoryOrganizationsAsync(CategoryDto.AttachmentCategoryCode);

    public async Task GetOrganizations()
    {
        if (User.IsSupplier)
            AllOrganizations = new() { new ViewOrganizationDto { Id = User.OrganizationId, Name = User.OrganizationName } };
        else
            AllOrganizations = await _organizationService.GetSupplierOrganizationsAsync();
    }

    /// <summary>Adds the picked file, read up to the size limit ("MaxFileSize" in the configuration); a larger file is left out.</summary>
    public async Task UploadFiles(IBrowserFile file)
    {
        var maxFileSize = long.TryParse(_configuration["MaxFileSize"], out var configured) ? configured : DefaultMaxFileSize;
        if (file.Size > maxFileSize) return;
        using var content = new MemoryStream();
        await using (var stream = file.OpenReadStream(maxFileSize))
            await stream.CopyToAsync(content);
        _contents[file] = content.ToArray();
        Files.Add(file);
    }

    public void RemoveAttachment(IBrowserFile file)
    {
        Files.Remove(file);
        _contents.Remove(file);
    }

    /// <summary>
    /// Uploads every file to this folder for the supplier's own organisation, or for the one staff
    /// picked. True only when all uploads succeed. Files stay listed, so the caller can count them.
    /// </summary>
    public async Task<bool> PostFileToWebAPI()
    {
        var organizationId = User.IsSupplier ? User.OrganizationId : SelectedOrganization.Id;
        var allUploaded = true;
        foreach (var file in Files)
        {
            using var content = new MemoryStream(_contents[file]);
            allUploaded &= await _attachmentService.UploadCustomerAttachmentAsync(CategoryDto.AttachmentCategoryCode, organizationId,
                file.Name, file.ContentType, content, FileExpirationDate);
        }
        return allUploaded;
    }
}
