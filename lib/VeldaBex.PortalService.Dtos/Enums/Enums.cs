namespace VeldaBex.Common.Utilities.Enums;

public static class Enums
{
    public enum ConsentCode
    {
        BUTTON_OPEN_APPLICATION,
        ShowOpenApplictionPopup
    }

    /// <summary>Where an announcement or terms text is shown (InfoNewAdminDto.Section).</summary>
    public enum Section
    {
        Announcements = 0,
        Terms = 1,
        RegistrationTerms = 2,
        OpenApplicationTerms = 3
    }
}
