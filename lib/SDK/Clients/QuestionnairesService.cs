/*
 * Client for questionnaires and supplier replies. It lists and edits questionnaires, downloads and
 * uploads the spreadsheet template, takes answers with optional file uploads, and serves the
 * review of replies and per-answer approval. Uploads share FileContent, which wraps a stream as a
 * single "file" part of a multipart form. Reads fall back to an empty list or empty string where a
 * default is given, and otherwise pass null on. Writes report a bool, a new key or null.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using SDK.Interfaces.Questionnaire;
using SDK.Utils;
using VeldaBex.PortalService.Dtos;

namespace SDK.Clients.Questionnaire;

public class QuestionnairesService : IQuestionnairesService
{
    private readonly HttpClient _http;

    public QuestionnairesService(HttpClient http) => _http = http;

    public async Task<List<QuestionnaireInfoDto>> GetQuestionnairesInfoAsync(string languageCode)
        => await _http.GetOrDefaultAsync<List<QuestionnaireInfoDto>>($"api/questionnaires?languageCode={languageCode}") ?? new();

    public Task<QuestionnaireEditDto?> GetQuestionnaireAsync(Guid questionnaireCode)
        => _http.GetOrDefaultAsync<QuestionnaireEditDto>($"api/questionnaires/{questionnaireCode}");

    public async Task<Guid?> SaveQuestionnaireAsync(QuestionnaireEditDto questionnaire)
    {
        using var response = await _http.PostAsJsonAsync("api/questionnaires", questionnaire);
        // The server's JSON Guid is returned as the new questionnaire code; a non-success status
        // gives null.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<Guid>() : null;
    }

    public async Task<Stream?> DownloadQuestionnaireTemplateAsync()
    {
        using var response = await _http.GetAsync("api/questionnaires/template");
        if (!response.IsSuccessStatusCode) return null;
        // The body is copied into a MemoryStream before the response is disposed, so the returned
        // stream stays readable after this method returns.
        return new MemoryStream(await response.Content.ReadAsByteArrayAsync());
    }

    public async Task<bool> UploadQuestionnaireAsync(Stream file, string fileName)
    {
        // The upload is always labelled as an .xlsx spreadsheet, whatever the stream holds.
        using var response = await _http.PostAsync("api/questionnaires/upload", FileContent(file, fileName, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"));
        return response.IsSuccessStatusCode;
    }

    public Task<SupplierReplyDto?> GetQuestionnaireToAnswerAsync(Guid questionnaireCode, string languageCode)
        => _http.GetOrDefaultAsync<SupplierReplyDto>($"api/questionnaires/{questionnaireCode}/reply?languageCode={languageCode}");

    public async Task<bool> SaveQuestionnaireReplyAsync(SupplierReplyDto reply, string languageCode, bool temporary)
    {
        // temporary travels in the query, so the same route and body serve both of its values.
        using var response = await _http.PostAsJsonAsync($"api/questionnaires/{reply.QuestionnaireCode}/reply?languageCode={languageCode}&temporary={temporary}", reply);
        return response.IsSuccessStatusCode;
    }

    public async Task<int?> UploadAnswerFileAsync(Stream file, string fileName, string contentType)
    {
        using var response = await _http.PostAsync("api/questionnaires/answer-files", FileContent(file, fileName, contentType));
        // Returns the server's integer id for the stored file, or null when the upload fails.
        return response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<int>() : null;
    }

    public async Task<List<QuestionnaireReplyMiniDto>> GetQuestionnaireRepliesAsync(int organizationId)
        => await _http.GetOrDefaultAsync<List<QuestionnaireReplyMiniDto>>($"api/questionnaire-replies?organizationId={organizationId}") ?? new();

    public Task<SupplierReplyDto?> GetQuestionnaireReplyAsync(Guid replyCode)
        => _http.GetOrDefaultAsync<SupplierReplyDto>($"api/questionnaire-replies/{replyCode}");

    public async Task<string> GetReplyStatus(Guid replyCode)
        => await _http.GetOrDefaultAsync<string>($"api/questionnaire-replies/{replyCode}/status") ?? string.Empty;

    public async Task<bool> SetAnswerApprovalStatusAsync(Guid replyAnswerCode, string status)
    {
        // The new status travels in the query, and the PUT has no request body.
        using var response = await _http.PutAsync($"api/questionnaire-replies/answers/{replyAnswerCode}/status?status={status}", null);
        return response.IsSuccessStatusCode;
    }

    public async Task UpdateQuestionnaireReply(SupplierReplyDto reply)
        => (await _http.PutAsJsonAsync($"api/questionnaire-replies/{reply.ReplyCode}", reply)).EnsureSuccessStatusCode();

    private static MultipartFormDataContent FileContent(Stream file, string fileName, string contentType)
    {
        var content = new StreamContent(file);
        // An empty or null content type becomes application/octet-stream. Any other value is
        // parsed by the MediaTypeHeaderValue constructor, which throws FormatException on a
        // malformed one.
        content.Headers.ContentType = new MediaTypeHeaderValue(string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType);
        return new MultipartFormDataContent { { content, "file", fileName } };
    }
}
