using VeldaBex.PortalService.Dtos;

namespace SDK.Interfaces.Questionnaire;

public interface IQuestionnairesService
{
    /// <summary>Every questionnaire, titled in the language (or another one when it has none there).</summary>
    Task<List<QuestionnaireInfoDto>> GetQuestionnairesInfoAsync(string languageCode);
    /// <summary>A questionnaire with its titles and questions per language, to edit; null when unknown.</summary>
    Task<QuestionnaireEditDto?> GetQuestionnaireAsync(Guid questionnaireCode);
    /// <summary>Creates the questionnaire (no code yet) or replaces it; its code, or null when refused.</summary>
    Task<Guid?> SaveQuestionnaireAsync(QuestionnaireEditDto questionnaire);
    /// <summary>The Excel (.xlsx) template to fill in; null when none is given.</summary>
    Task<Stream?> DownloadQuestionnaireTemplateAsync();
    /// <summary>A filled-in template becomes a new questionnaire; false when it is refused.</summary>
    Task<bool> UploadQuestionnaireAsync(Stream file, string fileName);
    /// <summary>The current organisation's reply to a questionnaire (a new empty one when there is none) in a language; null when unknown.</summary>
    Task<SupplierReplyDto?> GetQuestionnaireToAnswerAsync(Guid questionnaireCode, string languageCode);
    /// <summary>Keeps the answers: a draft when temporary, else handed in for approval.</summary>
    Task<bool> SaveQuestionnaireReplyAsync(SupplierReplyDto reply, string languageCode, bool temporary);
    /// <summary>Uploads a file given as an answer; its attachment id, or null when refused.</summary>
    Task<int?> UploadAnswerFileAsync(Stream file, string fileName, string contentType);
    /// <summary>An organisation's handed-in replies, newest first.</summary>
    Task<List<QuestionnaireReplyMiniDto>> GetQuestionnaireRepliesAsync(int organizationId);
    /// <summary>One reply with its questions and answers, as staff approve it; null when unknown.</summary>
    Task<SupplierReplyDto?> GetQuestionnaireReplyAsync(Guid replyCode);
    /// <summary>The current status of one reply (an Enums.ReplyStatusType name); empty when unknown.</summary>
    Task<string> GetReplyStatus(Guid replyCode);
    /// <summary>Approves or rejects one answer (an Enums.AnswerApprovalStatusType name).</summary>
    Task<bool> SetAnswerApprovalStatusAsync(Guid replyAnswerCode, string status);
    /// <summary>Keeps the reply's status and every answer's approval status.</summary>
    Task UpdateQuestionnaireReply(SupplierReplyDto reply);
}
