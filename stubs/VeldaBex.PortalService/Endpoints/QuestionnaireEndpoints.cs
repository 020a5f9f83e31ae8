// Stand-in for the portal's own back-end server (which cannot be had): questionnaires (editing, the
// Excel template and upload), the suppliers' replies with their files, and their approval.
using ClosedXML.Excel;
using VeldaBex.PortalService.Auth;
using VeldaBex.PortalService.Dtos;
using static VeldaBex.Common.Utilities.Enums.Enums;

namespace VeldaBex.PortalService.Endpoints;

public static class QuestionnaireEndpoints
{
    /// <summary>The editor's question types and the types the answering page shows for them.</summary>
    private static readonly Dictionary<string, string> AnswerTypes = new()
    {
        [nameof(QuestionnaireQuestionType.Text)] = nameof(QuestionnaireQuestionType.FreeText),
        [nameof(QuestionnaireQuestionType.Number)] = nameof(QuestionnaireQuestionType.Numeric),
        [nameof(QuestionnaireQuestionType.SimpleList)] = nameof(QuestionnaireQuestionType.SingleChoice),
        [nameof(QuestionnaireQuestionType.Files)] = nameof(QuestionnaireQuestionType.MultipleChoice),
        [nameof(QuestionnaireQuestionType.File)] = nameof(QuestionnaireQuestionType.AttachmentUpload),
        [nameof(QuestionnaireQuestionType.None)] = nameof(QuestionnaireQuestionType.AttachmentDownload),
    };

    private static readonly string[] TemplateColumns = { "SortOrder", "QuestionType", "IsRequired", "NeedsApproval", "LanguageCode", "QuestionText", "Options" };

    public static void Map(RouteGroupBuilder api, RouteGroupBuilder pub)
    {
        api.MapGet("/questionnaires", (Store store, string languageCode) =>
            store.Questionnaires.OrderByDescending(q => q.LastUpdateDate).Select(q => new QuestionnaireInfoDto
            {
                QuestionnaireCode = q.QuestionnaireCode,
                QuestionnareTitle = q.Title(languageCode),
                LastUpdateDate = q.LastUpdateDate,
                AvaliableLanguages = q.Titles.Where(t => !string.IsNullOrEmpty(t.Value)).Select(t => t.Key).ToList(),
            }).ToList());

        api.MapGet("/questionnaires/{code:guid}", (HttpContext ctx, Store store, Guid code) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (store.Questionnaire(code) is not { } questionnaire) return Results.NotFound();
            return Results.Ok(new QuestionnaireEditDto
            {
                QuestionnaireCode = questionnaire.QuestionnaireCode,
                Localizations = questionnaire.Titles.Select(t => new QuestionnaireLocalizationDto { LanguageCode = t.Key, Title = t.Value }).ToList(),
                Questions = questionnaire.Questions.OrderBy(q => q.SortOrder).ToList(),
            });
        });

        // Creates the questionnaire when it has no code yet, else replaces its titles and questions.
        api.MapPost("/questionnaires", (HttpContext ctx, Store store, QuestionnaireEditDto dto) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            if (dto.Questions.Any(q => !q.IsDeleted && !AnswerTypes.ContainsKey(q.QuestionType))) return Results.BadRequest("Unknown question type");
            var questionnaire = dto.QuestionnaireCode is { } code ? store.Questionnaire(code) : null;
            if (questionnaire is null)
            {
                questionnaire = new Questionnaire { QuestionnaireCode = dto.QuestionnaireCode ?? Guid.NewGuid() };
                store.Questionnaires.Add(questionnaire);
            }
            Save(questionnaire, dto);
            return Results.Ok(questionnaire.QuestionnaireCode);
        });

        // An .xlsx to fill in: the titles per customer language, and one row per question and language.
        api.MapGet("/questionnaires/template", (Store store) =>
        {
            using var workbook = new XLWorkbook();
            var titles = workbook.AddWorksheet("Titles");
            titles.Cell(1, 1).Value = "LanguageCode";
            titles.Cell(1, 2).Value = "Title";
            for (var i = 0; i < store.Languages.Count; i++) titles.Cell(i + 2, 1).Value = store.Languages[i].Code;
            var questions = workbook.AddWorksheet("Questions");
            for (var i = 0; i < TemplateColumns.Length; i++) questions.Cell(1, i + 1).Value = TemplateColumns[i];
            questions.Range("B2:B500").CreateDataValidation().List($"\"{string.Join(",", AnswerTypes.Keys)}\"");
            questions.Range("C2:D500").CreateDataValidation().List("\"Yes,No\"");
            questions.Range("E2:E500").CreateDataValidation().List($"\"{string.Join(",", store.Languages.Select(l => l.Code))}\"");
            questions.Columns().Width = 20;
            var stream = new MemoryStream();
            workbook.SaveAs(stream);
            return Results.File(stream.ToArray(), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", "Questionnaire Template.xlsx");
        });

        // A filled-in template becomes a new questionnaire.
        api.MapPost("/questionnaires/upload", async (HttpContext ctx, Store store, IFormFile file) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var dto = new QuestionnaireEditDto();
            try
            {
                using var stream = new MemoryStream();
                await file.CopyToAsync(stream);
                using var workbook = new XLWorkbook(stream);
                foreach (var row in workbook.Worksheet("Titles").RowsUsed().Skip(1))
                    if (!row.Cell(2).IsEmpty())
                        dto.Localizations.Add(new QuestionnaireLocalizationDto { LanguageCode = row.Cell(1).GetString().Trim(), Title = row.Cell(2).GetString().Trim() });
                foreach (var row in workbook.Worksheet("Questions").RowsUsed().Skip(1).Where(r => !r.Cell(6).IsEmpty()))
                {
                    var sortOrder = row.Cell(1).GetValue<int>();
                    var question = dto.Questions.FirstOrDefault(q => q.SortOrder == sortOrder);
                    if (question is null)
                    {
                        question = new QuestionnaireQuestionDto
                        {
                            QuestionCode = Guid.NewGuid(),
                            SortOrder = sortOrder,
                            QuestionType = row.Cell(2).GetString().Trim(),
                            IsRequired = IsYes(row.Cell(3).GetString()),
                            NeedsApproval = IsYes(row.Cell(4).GetString()),
                        };
                        dto.Questions.Add(question);
                    }
                    var options = row.Cell(7).GetString().Split('|', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                    question.Localizations.Add(new QuestionnaireQuestionLocalizationDto
                    {
                        LanguageCode = row.Cell(5).GetString().Trim(),
                        QuestionText = row.Cell(6).GetString().Trim(),
                        QuestionOptions = options.Select((text, i) => new QuestionnaireQuestionOptionDto { QuestionCode = question.QuestionCode, SortOrder = i + 1, QuestionOptionText = text, QuestionOptionValue = text }).ToList(),
                    });
                }
            }
            catch (Exception e) when (e is FormatException or ArgumentException or InvalidCastException or InvalidOperationException or IOException)
            {
                return Results.BadRequest("Not a questionnaire template");
            }
            if (dto.Localizations.Count == 0 || dto.Questions.Count == 0 || dto.Questions.Any(q => !AnswerTypes.ContainsKey(q.QuestionType)))
                return Results.BadRequest("The template has no title, no question or an unknown question type");
            var questionnaire = new Questionnaire { QuestionnaireCode = Guid.NewGuid() };
            Save(questionnaire, dto);
            store.Questionnaires.Add(questionnaire);
            return Results.Ok(questionnaire.QuestionnaireCode);
        }).DisableAntiforgery();

        // The caller's organisation's reply, or a new empty one, with the questions as the answering page shows them.
        api.MapGet("/questionnaires/{code:guid}/reply", (HttpContext ctx, Store store, Guid code, string languageCode) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null || store.Questionnaire(code) is not { } questionnaire) return Results.NotFound();
            var reply = store.Replies.FirstOrDefault(r => r.OrganizationId == caller.OrganizationId && r.QuestionnaireCode == code);
            return Results.Ok(ToDto(questionnaire, reply, languageCode, answering: true));
        });

        // Keeps the answers; a final save hands them in, and those that need approval wait for it.
        api.MapPost("/questionnaires/{code:guid}/reply", (HttpContext ctx, Store store, Guid code, string languageCode, bool temporary, SupplierReplyDto dto) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null || !caller.IsSupplier || store.Questionnaire(code) is not { } questionnaire) return Results.NotFound();
            var reply = store.Replies.FirstOrDefault(r => r.OrganizationId == caller.OrganizationId && r.QuestionnaireCode == code);
            if (reply is null)
            {
                reply = new QuestionnaireReply { ReplyCode = Guid.NewGuid(), QuestionnaireCode = code, OrganizationId = caller.OrganizationId, Status = string.Empty };
                store.Replies.Add(reply);
            }
            foreach (var question in dto.ReplySections.SelectMany(s => s.QuestionnaireReplyQuestionDtos ?? Enumerable.Empty<QuestionnaireReplyQuestionDto>()))
            {
                var definition = questionnaire.Questions.FirstOrDefault(q => q.QuestionCode == question.QuestionCode);
                var given = question.QuestionnaireReplyAnswer;
                if (definition is null || given is null) continue;
                var answer = reply.Answers.FirstOrDefault(a => a.QuestionCode == question.QuestionCode);
                if (answer is null)
                {
                    answer = new StoredAnswer { QuestionCode = question.QuestionCode, ReplyAnswerCode = Guid.NewGuid() };
                    reply.Answers.Add(answer);
                }
                var changed = answer.AnswerStringValue != given.AnswerStringValue || answer.AnswerNumValue != given.AnswerNumValue || answer.AttachmentId != given.AttachmentId;
                answer.AnswerStringValue = given.AnswerStringValue ?? string.Empty;
                answer.AnswerNumValue = given.AnswerNumValue;
                answer.AttachmentId = given.AttachmentId;
                answer.File = given.File;
                if (!temporary && definition.NeedsApproval && (changed || answer.AnswerApprovalStatus != nameof(AnswerApprovalStatusType.Approved)))
                    answer.AnswerApprovalStatus = nameof(AnswerApprovalStatusType.Waiting);
            }
            reply.LanguageCode = languageCode;
            reply.ModifiedDate = DateTime.UtcNow;
            reply.IsTemporarySaved = temporary;
            if (!temporary) UpdateStatus(questionnaire, reply);
            return Results.Ok(true);
        });

        // A file given as an answer, kept as the organisation's file in no folder; the answer keeps its id.
        api.MapPost("/questionnaires/answer-files", async (HttpContext ctx, Store store, IFormFile file) =>
        {
            var caller = store.User(ctx.User.UserId());
            if (caller is null) return Results.Forbid();
            using var stream = new MemoryStream();
            await file.CopyToAsync(stream);
            var attachment = store.AddAttachment(new CustomerAttachment { OrganizationId = caller.OrganizationId, FileName = file.FileName, ContentType = file.ContentType, Content = stream.ToArray(), DateCreated = DateTime.UtcNow });
            return Results.Ok(attachment.Id);
        }).DisableAntiforgery();

        api.MapGet("/questionnaire-replies", (HttpContext ctx, Store store, int organizationId) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            return Results.Ok(store.Replies.Where(r => r.OrganizationId == organizationId && !r.IsTemporarySaved)
                .OrderByDescending(r => r.ModifiedDate)
                .Select(r => new QuestionnaireReplyMiniDto { ReplyCode = r.ReplyCode, QuestionnaireTitle = store.Questionnaire(r.QuestionnaireCode)?.Title(r.LanguageCode), ModifiedDate = r.ModifiedDate, Status = r.Status })
                .ToList());
        });

        // The reply as staff approve it: the editor's question types, in the language it was answered in.
        api.MapGet("/questionnaire-replies/{replyCode:guid}", (HttpContext ctx, Store store, Guid replyCode) =>
        {
            if (!IsStaff(ctx, store)) return Results.Forbid();
            var reply = store.Replies.FirstOrDefault(r => r.ReplyCode == replyCode);
            if (reply is null || store.Questionnaire(reply.QuestionnaireCode) is not { } questionnaire) return Results.NotFound();
            return Results.Ok(ToDto(questionnaire, reply, reply.LanguageCode, answering: false));
        });

        api.MapPut("/questionnaire-replies/answers/{replyAnswerCode:guid}/status", (HttpContext ctx, Store store, Guid replyAnswerCode, string status) =>
        {
            if (!IsStaff(ctx, store) || !Enum.IsDefined(typeof(AnswerApprovalStatusType), status)) return Results.BadRequest();
            var reply = store.Replies.FirstOrDefault(r => r.Answers.Any(a => a.ReplyAnswerCode == replyAnswerCode));
            if (reply is null) return Results.NotFound();
            reply.Answers.First(a => a.ReplyAnswerCode == replyAnswerCode).AnswerApprovalStatus = status;
            UpdateStatus(store.Questionnaire(reply.QuestionnaireCode), reply);
            return Results.Ok(true);
        });

        // The whole reply approved or rejected, with each answer's status.
        api.MapPut("/questionnaire-replies/{replyCode:guid}", (HttpContext ctx, Store store, Guid replyCode, SupplierReplyDto dto) =>
        {
            if (!IsStaff(ctx, store) || !Enum.IsDefined(typeof(ReplyStatusType), dto.Status)) return Results.BadRequest();
            var reply = store.Replies.FirstOrDefault(r => r.ReplyCode == replyCode);
            if (reply is null) return Results.NotFound();
            foreach (var given in dto.ReplySections.SelectMany(s => s.QuestionnaireReplyQuestionDtos ?? Enumerable.Empty<QuestionnaireReplyQuestionDto>()).Select(q => q.QuestionnaireReplyAnswer))
                if (reply.Answers.FirstOrDefault(a => given?.ReplyAnswerCode == a.ReplyAnswerCode) is { } answer) answer.AnswerApprovalStatus = given.AnswerApprovalStatus;
            reply.Status = dto.Status;
            reply.RejectedQuestions = RejectedQuestions(store.Questionnaire(reply.QuestionnaireCode), reply);
            return Results.Ok(true);
        });
    }

    private static bool IsStaff(HttpContext ctx, Store store) => store.User(ctx.User.UserId()) is { IsSupplier: false };

    private static bool IsYes(string value) => value.Trim().ToLowerInvariant() is "yes" or "true" or "1" or "ναι" or "x";

    private static void Save(Questionnaire questionnaire, QuestionnaireEditDto dto)
    {
        questionnaire.Titles = dto.Localizations.Where(l => !string.IsNullOrWhiteSpace(l.Title)).ToDictionary(l => l.LanguageCode, l => l.Title);
        var questions = dto.Questions.Where(q => !q.IsDeleted).OrderBy(q => q.SortOrder).ToList();
        for (var i = 0; i < questions.Count; i++)
        {
            var question = questions[i];
            if (question.QuestionCode == Guid.Empty) question.QuestionCode = Guid.NewGuid();
            question.SortOrder = i + 1;
            foreach (var localization in question.Localizations)
            {
                localization.QuestionOptions = localization.QuestionOptions.Where(o => o.IsDeleted != true).OrderBy(o => o.SortOrder).ToList();
                foreach (var option in localization.QuestionOptions)
                {
                    if (option.QuestionnaireOptionCode == Guid.Empty) option.QuestionnaireOptionCode = Guid.NewGuid();
                    option.QuestionCode = question.QuestionCode;
                    option.IsDeleted = false;
                }
            }
        }
        // A branch to a question that is gone goes nowhere.
        foreach (var option in questions.SelectMany(q => q.Localizations).SelectMany(l => l.QuestionOptions).Where(o => o.GoToQuestionCode is { } target && questions.All(q => q.QuestionCode != target)))
            option.GoToQuestionCode = null;
        questionnaire.Questions = questions;
        questionnaire.LastUpdateDate = DateTime.UtcNow;
    }

    /// <summary>Rejected when any answer is, waiting while any waits, else approved; the dashboard lists the rejected questions.</summary>
    private static void UpdateStatus(Questionnaire questionnaire, QuestionnaireReply reply)
    {
        var statuses = reply.Answers.Select(a => a.AnswerApprovalStatus).ToList();
        reply.Status = statuses.Contains(nameof(AnswerApprovalStatusType.Rejected)) ? nameof(ReplyStatusType.Rejected)
            : statuses.Contains(nameof(AnswerApprovalStatusType.Waiting)) ? nameof(ReplyStatusType.Waiting)
            : nameof(ReplyStatusType.Approved);
        reply.RejectedQuestions = RejectedQuestions(questionnaire, reply);
    }

    private static List<string> RejectedQuestions(Questionnaire questionnaire, QuestionnaireReply reply) =>
        reply.Answers.Where(a => a.AnswerApprovalStatus == nameof(AnswerApprovalStatusType.Rejected))
            .Select(a => questionnaire.Questions.FirstOrDefault(q => q.QuestionCode == a.QuestionCode))
            .Where(q => q is not null).OrderBy(q => q.SortOrder)
            .Select(q => Localization(q, reply.LanguageCode)?.QuestionText).ToList();

    private static QuestionnaireQuestionLocalizationDto Localization(QuestionnaireQuestionDto question, string languageCode) =>
        question.Localizations.FirstOrDefault(l => l.LanguageCode == languageCode) ?? question.Localizations.FirstOrDefault();

    private static SupplierReplyDto ToDto(Questionnaire questionnaire, QuestionnaireReply reply, string languageCode, bool answering) => new()
    {
        ReplyCode = reply?.ReplyCode,
        Status = reply?.Status ?? string.Empty,
        QuestionnaireCode = questionnaire.QuestionnaireCode,
        QuestionnaireTitle = questionnaire.Title(languageCode),
        ReplySections = new List<ReplySectionDto>
        {
            new()
            {
                QuestionnaireReplyQuestionDtos = questionnaire.Questions.OrderBy(q => q.SortOrder).Select(q =>
                {
                    var answer = reply?.Answers.FirstOrDefault(a => a.QuestionCode == q.QuestionCode);
                    return new QuestionnaireReplyQuestionDto
                    {
                        QuestionCode = q.QuestionCode,
                        QuestionType = answering ? AnswerTypes[q.QuestionType] : q.QuestionType,
                        QuestionValue = Localization(q, languageCode)?.QuestionText ?? string.Empty,
                        SortOrder = q.SortOrder,
                        IsRequired = q.IsRequired,
                        NeedsApproval = q.NeedsApproval,
                        ReplyCode = reply?.ReplyCode,
                        QuestionnaireQuestionOptions = Localization(q, languageCode)?.QuestionOptions ?? new(),
                        QuestionnaireReplyAnswer = answer is null ? new QuestionnaireReplyAnswerDto() : new QuestionnaireReplyAnswerDto
                        {
                            ReplyAnswerCode = answer.ReplyAnswerCode,
                            AnswerStringValue = answer.AnswerStringValue,
                            AnswerNumValue = answer.AnswerNumValue,
                            AnswerApprovalStatus = answer.AnswerApprovalStatus,
                            AttachmentId = answer.AttachmentId,
                            File = answer.File,
                        },
                    };
                }).ToList(),
            },
        },
    };
}
