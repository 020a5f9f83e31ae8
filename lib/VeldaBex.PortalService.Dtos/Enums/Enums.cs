/*
 * Groups the portal's shared enumerations in one static class, written as Enums.Status and so on.
 * Some DTOs store a member's name as a string, and others store its number.
 */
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
        /// <summary>
        /// These numbers are what GetInfoPublicNewsAsync and GetTermsAndConditionsAsync send as
        /// section, so changing them changes the query.
        /// </summary>
        Announcements = 0,
        Terms = 1,
        RegistrationTerms = 2,
        OpenApplicationTerms = 3
    }

    public enum AccessLevel
    {
        Public = 0,
        Private = 1
    }

    public enum AnswerApprovalStatusType
    {
        Waiting,
        Approved,
        Rejected
    }

    public enum CustomerUserGroup
    {
        AccessAdmin,
        ACL_CP_SHARING_ADMIN
    }

    public enum EmailTemplate
    {
        CompanyInvitation = 1,
        OrganizationRegistration = 2,
        UserRegistration = 3,
        UserActivation = 4,
        NewMessage = 5,
        AttachmentExpiration = 6,
        QuestionnaireApproval = 7,
        RegistryStatus = 8
    }

    public enum InfoNewsCategories
    {
        Service
    }

    public enum PartyType
    {
        None,
        LegalEntity,
        PhysicalPerson,
        Merchant,
        // The wizard's steps ask for a legal entity or a physical person under these other names.
        PhysicalEntity = PhysicalPerson,
        /// <summary>
        /// Merchant takes 3 by position, and Freelancer 4 and OResponsible 5 follow it.
        /// </summary>
        Freelancer = 4,
        /// <summary>
        /// The aliases share the numbers of the names they equal, so they compare equal to them.
        /// Turning such a value back into a name may give any of the names that share it.
        /// </summary>
        Supplier = LegalEntity,
        ServiceProvider = PhysicalPerson,
        Provider = LegalEntity,
        ServiceRenderer = PhysicalPerson,
        OResponsible = 5
    }

    /// <summary>
    /// The members take 0 to 11 by position, so inserting one shifts every later number. Fields
    /// that store the name still match.
    /// </summary>
    public enum QuestionnaireQuestionType
    {
        None,
        Text,
        File,
        SimpleList,
        Number,
        Files,
        FreeText,
        AttachmentUpload,
        AttachmentDownload,
        SingleChoice,
        Numeric,
        MultipleChoice
    }

    /// <summary>
    /// Same members and numbers, 0 to 2, as AnswerApprovalStatusType.
    /// </summary>
    public enum ReplyStatusType
    {
        Waiting,
        Approved,
        Rejected
    }

    public enum Status
    {
        /// <summary>
        /// The values start at 1, so an unset value of 0 matches no member.
        /// </summary>
        Active = 1,
        Inactive = 2,
        Deleted = 3
    }

    public enum TermAccessLevel
    {
        /// <summary>
        /// The values start at 2, so 0 and 1 name no member.
        /// </summary>
        SuppliersRegistryPrePage = 2,
        SupplierLoginAndGluon = 3
    }

    public enum TermType
    {
        /// <summary>
        /// The members take 0 to 7 by position, and similar names such as TermsAndConditions and
        /// TermsAndCondition are distinct values.
        /// </summary>
        PrivacyPolicy,
        TermsAndConditions,
        InvitationTerm,
        ChangeService,
        CancellationPolicies,
        TermsAndCondition,
        PRIVACY_POLICY,
        TERMS_OF_USE
    }
}
