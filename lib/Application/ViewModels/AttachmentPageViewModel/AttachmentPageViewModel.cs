/*
 * Backs the document-folder page. InitializeModel loads the folders and, for a supplier, its file
 * count per folder. SelectCategory opens a folder by building a fresh CustomerCategoryViewModel
 * that shares this model's services and user. Create, update and delete go to the attachment
 * service first, and the local CategoryDtoList changes only when the service reports success. The
 * list then matches the server without a reload.
 */
using Application.Services.Common;
using Microsoft.Extensions.Configuration;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.Organization;
using VeldaBex.PortalService.Dtos;

namespace Application.ViewModels.AttachmentPageViewModel;

/// <summary>The document folders: staff create, edit and delete them; suppliers upload their files per folder.</summary>
public class AttachmentPageViewModel
{
    private readonly IConfiguration _configuration;
    private readonly IAttachmentService _attachmentService;
    private readonly IOrganizationService _organizationService;
    private readonly UserDto _user;
    private readonly ApiOptions _apiOptions;

    public AttachmentPageViewModel(IConfiguration configuration, IAttachmentService attachmentService,
        IOrganizationService organizationService, UserDto user, ApiOptions apiOptions)
    {
        _configuration = configuration;
        _attachmentService = attachmentService;
        _organizationService = organizationService;
        _user = user;
        _apiOptions = apiOptions;
        // Gives SelectedCategoryDto a value from the start, so the page never sees it null.
        SelectedCategoryDto = NewCategoryViewModel();
    }

    public List<AttachmentCategoryDTO> CategoryDtoList { get; set; } = new();

    /// <summary>The open folder; a category code of Guid.Empty means none is open.</summary>
    public CustomerCategoryViewModel SelectedCategoryDto { get; set; }

    /// <summary>The supplier's own file count per folder (its badges).</summary>
    public List<CategoryFileCountDto> CategoryFileCounts { get; set; } = new();

    public async Task InitializeModel()
    {
        CategoryDtoList = await _attachmentService.GetAttachmentCategoriesAsync();
        // Reinitialising also closes any open folder.
        SelectedCategoryDto = NewCategoryViewModel();
        // Only suppliers have badges; staff never request file counts.
        if (_user.IsSupplier)
            await FillCategoryFileCounts();
    }

    public async Task SelectCategory(AttachmentCategoryDTO category)
    {
        // A new view model per selection, so nothing loaded for the previous folder carries over.
        SelectedCategoryDto = NewCategoryViewModel();
        SelectedCategoryDto.CategoryDto = category;
        await SelectedCategoryDto.GetCategoryOrganizations();
        // A supplier works only on its own organisation's entry. If it has no files in this folder
        // yet, an empty entry with its party id and name stands in, so there is still an entry to
        // add files to.
        if (_user.IsSupplier)
            SelectedCategoryDto.SelectedAttachementOrganizationDto = SelectedCategoryDto.CategoryOrganizations.FirstOrDefault(o => o.PartyId == _user.OrganizationId)
                ?? new AttachmentOrganizationDto { PartyId = _user.OrganizationId, TradingName = _user.OrganizationName, customersAttachmentDtos = new() };
    }

    /// <summary>
    /// An unsaved folder: Guid.Empty as its code and one localization in the culture's two-letter
    /// language, e.g. "de-DE" gives "de".
    /// </summary>
    public Task<AttachmentCategoryDTO> FillNewCategory(string cultureName)
        => Task.FromResult(new AttachmentCategoryDTO
        {
            AttachmentCategoryCode = Guid.Empty,
            Localizations = new() { new AttachmentCategoryLocalizationDto { LanguageCode = cultureName.Substring(0, 2) } },
        });

    public async Task AddNewCategory(AttachmentCategoryDTO dto)
    {
        // The object the service returns is added, not the submitted dto, so server-set values
        // such as the code are kept; a null result adds nothing.
        var created = await _attachmentService.CreateAttachmentCategoryAsync(dto);
        if (created != null)
            CategoryDtoList.Add(created);
    }

    public async Task UpdateCategory(AttachmentCategoryDTO dto)
    {
        if (!await _attachmentService.UpdateAttachmentCategoryAsync(dto)) return;
        // Replaces the entry with the same code by the edited dto; a code not in the list leaves
        // the list as it is.
        var index = CategoryDtoList.FindIndex(c => c.AttachmentCategoryCode == dto.AttachmentCategoryCode);
        if (index >= 0) CategoryDtoList[index] = dto;
    }

    public async Task DeleteCategory(AttachmentCategoryDTO dto)
    {
        // Removes every entry with the deleted code, and only after the service confirms the
        // delete.
        if (await _attachmentService.DeleteAttachmentCategoryAsync(dto.AttachmentCategoryCode))
            CategoryDtoList.RemoveAll(c => c.AttachmentCategoryCode == dto.AttachmentCategoryCode);
    }

    public async Task FillCategoryFileCounts()
        => CategoryFileCounts = await _attachmentService.GetCategoryFileCountsAsync(_user.OrganizationId);

    private CustomerCategoryViewModel NewCategoryViewModel()
        => new(_attachmentService, _organizationService, _configuration, _user, _apiOptions);
}
