using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Settings;

public interface ISettingsService
{
    /// <summary>The announcement anchored to the landing page; null when there is none.</summary>
    Task<InfoNewAdminDto?> GetAncoredTitleText(CancellationToken cancellationToken);
    /// <summary>The public announcements of a section.</summary>
    Task<List<InfoNewAdminDto>> GetInfoPublicNewsAsync(CancellationToken cancellationToken, int section = 0);
}
