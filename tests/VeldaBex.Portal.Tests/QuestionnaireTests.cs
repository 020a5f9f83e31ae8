/*
 * Drives questionnaire authoring, template upload, supplier answering and staff approval against
 * the store. Pages render inside MainLayout through RenderPage, and buttons are found by partial
 * text through Click. Some tests use QuestionnaireViewModel or the services directly. Signing in
 * as staff (party 1) or as a supplier (party 2) decides whose data each page and service call
 * sees, so tests sign back in after helpers that switch user. The UI culture is fixed to en-US,
 * which makes answers and requirement texts come back in English.
 */
using System.Globalization;
using Application.ViewModels.QuestionnaireViewModel;
using Bunit;
using ClosedXML.Excel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;
using SDK.Interfaces.Attachment;
using SDK.Interfaces.CompanyProfiles;
using SDK.Interfaces.Questionnaire;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.Portal.Components.Questionnaires;
using VeldaBex.Portal.Pages;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService;
using VeldaBex.PortalService.Dtos;
using Xunit;

namespace VeldaBex.Portal.Tests;

public class QuestionnaireTests : PortalTestContext
{
    /// <summary>
    /// Code of the first seed questionnaire in the store.
    /// </summary>
    private static readonly Guid General = Guid.Parse("1a2b3c4d-0000-4000-8000-000000000001");
    /// <summary>
    /// Builds a seed question's code from its number. Only single-digit n works: n = 10 makes the
    /// last group 13 digits, and Guid.Parse throws.
    /// </summary>
    private static Guid SeedQuestion(int n) => Guid.Parse($"3c4d5e6f-0000-4000-8000-00000000000{n}");

    public QuestionnaireTests()
    {
        // An empty configuration, so services that read settings find no keys.
        Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        // Questionnaires are answered in the UI language, as the language picker sets it.
        CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
    }

    /// <summary>
    /// Wraps any page in MainLayout. It passes at most one parameter, given by name and value.
    /// </summary>
    private IRenderedComponent<MainLayout> RenderPage<TPage>(string name = null, object value = null) where TPage : IComponent =>
        Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b =>
        {
            b.OpenComponent<TPage>(0);
            if (name is not null) b.AddAttribute(1, name, value);
            b.CloseComponent();
        })));

    /// <summary>
    /// Matches buttons by partial text, so "Approve" also matches "Approve questionnaire". The
    /// index chooses among all matches in page order.
    /// </summary>
    private static void Click(IRenderedComponent<MainLayout> layout, string text, int index = 0) =>
        layout.FindAll("button").Where(b => b.TextContent.Contains(text)).ElementAt(index).Click();

    /// <summary>
    /// Raises ValueChanged on the dispatcher. Callers don't await it and instead wait on the
    /// rendered result.
    /// </summary>
    private static Task Choose<T>(IRenderedComponent<MudSelect<T>> select, T value) => select.InvokeAsync(() => select.Instance.ValueChanged.InvokeAsync(value));

    [Fact]
    public void Staff_create_a_questionnaire_with_a_branching_list_and_edit_it()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<QuestionnaireSettings>();
        layout.WaitForAssertion(() => Click(layout, "Create questionnaire"));
        // The first input is the title in the open language tab, and the title is later stored
        // under "el".
        layout.WaitForAssertion(() => layout.FindComponent<EditQuestionnaireComponent>().Find("input").Input("Ασφάλεια"));
        Click(layout, "Add question");
        Click(layout, "Add question");
        Click(layout, "Add question");
        // Three questions are added before any of them is typed into.
        layout.WaitForAssertion(() => Assert.Equal(3, layout.FindComponent<EditQuestionnaireComponent>().FindAll(".question-number").Count));
        var inputs = layout.FindComponent<EditQuestionnaireComponent>().FindAll("input:not([type=checkbox])");
        inputs[1].Input("Υπεύθυνος");
        // The inputs are found again because the previous input re-rendered the form.
        layout.FindComponent<EditQuestionnaireComponent>().FindAll("input:not([type=checkbox])")[3].Input("Πιστοποίηση;");
        // Selects 2 and 3 are the types of the second and third questions. The first question
        // keeps its default, Text.
        Choose(layout.FindComponents<MudSelect<string>>()[2], "SimpleList");
        Choose(layout.FindComponents<MudSelect<string>>()[3], "Number");
        // Options opens the option dialog for the list question.
        layout.WaitForAssertion(() => Click(layout, "Options"));
        layout.WaitForAssertion(() => Click(layout, "Add option"));
        Click(layout, "Add option");
        var dialog = layout.FindComponent<EditQuestionnaireQuestionOptionsPopUpComponent>();
        // Two options are added. Input 2 is the second option's text, and the first keeps its
        // default "New option".
        layout.WaitForAssertion(() => dialog.FindAll("input")[2].Change("Όχι"));
        // Routes the second option to the only question after the selected one, which is the
        // third.
        Choose(dialog.FindComponents<MudSelect<Guid?>>()[1], dialog.Instance.EditQuestionnaireViewModel.GetNextQuestions(dialog.Instance.SelectedQuestionCode).Single().QuestionCode);
        Click(layout, "Continue");
        // Reopened, an option added and the dialog cancelled: the two kept with Continue stay.
        layout.WaitForAssertion(() => Click(layout, "Options (2)"));
        layout.WaitForAssertion(() => Click(layout, "Add option"));
        var reopened = layout.FindComponent<EditQuestionnaireQuestionOptionsPopUpComponent>();
        // The reopened dialog has three fields: two kept options plus the new one.
        layout.WaitForAssertion(() => Assert.Equal(3, reopened.FindComponents<MudTextField<string>>().Count));
        // Cancelling drops the added option, so the label still counts two.
        reopened.FindComponent<NewBackAndCancelButton>().Find("button").Click();
        layout.WaitForAssertion(() => Assert.Contains(layout.FindAll("button"), b => b.TextContent.Contains("Options (2)")));
        Click(layout, "Save");

        layout.WaitForAssertion(() => Assert.Contains("Ασφάλεια", layout.Find("table").TextContent));
        var saved = Store.Questionnaires.Single(q => q.Title("el") == "Ασφάλεια");
        // Questions are saved in the order they were added, with the chosen types.
        Assert.Equal(new[] { "Text", "SimpleList", "Number" }, saved.Questions.Select(q => q.QuestionType));
        var options = saved.Questions[1].Localizations.Single(l => l.LanguageCode == "el").QuestionOptions;
        Assert.Equal(new[] { "New option", "Όχι" }, options.Select(o => o.QuestionOptionText));
        // The branching option stores the code of the third question as its target.
        Assert.Equal(saved.Questions[2].QuestionCode, options[1].GoToQuestionCode);

        // Editing: the English title is added and the first question removed.
        layout.Find("tbody tr .mud-menu button").Click();
        layout.WaitForAssertion(() => layout.FindAll(".mud-popover-open .mud-list-item").Single().Click());
        // Tab 1 is the English title.
        layout.WaitForAssertion(() => layout.FindAll(".mud-tab")[1].Click());
        layout.WaitForAssertion(() => layout.FindComponent<EditQuestionnaireComponent>().Find("input").Input("Safety"));
        // The first outlined panel's icon button removes the first question.
        layout.FindComponent<EditQuestionnaireComponent>().Find(".mud-paper-outlined button.mud-icon-button").Click();
        Click(layout, "Save");
        // The store takes the titles before the questions; the list is back once the whole answer is.
        layout.WaitForAssertion(() => { Assert.Equal("Safety", saved.Title("en")); Assert.Contains("Safety", layout.Find("table").TextContent); });
        Assert.Equal(new[] { "SimpleList", "Number" }, saved.Questions.Select(q => q.QuestionType));
        // The two remaining questions are renumbered, so the former second question now has sort
        // order 1.
        Assert.Equal(1, saved.Questions[0].SortOrder);
    }

    [Fact]
    public async Task The_downloaded_template_filled_in_and_uploaded_is_a_second_questionnaire_and_other_files_are_refused()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<QuestionnaireSettings>();
        layout.WaitForAssertion(() => Click(layout, "Download template"));
        // The first workbook the stand-in writes takes a while (ClosedXML warms up).
        layout.WaitForAssertion(() => Assert.Equal("Questionnaire Template.xlsx", JSInterop.Invocations["downloadFileFromStream"].Single().Arguments[0]), TimeSpan.FromSeconds(30));

        // The browser's copy is sent on to it; the same template is fetched again to fill it in.
        using var workbook = new XLWorkbook(await Services.GetRequiredService<IQuestionnairesService>().DownloadQuestionnaireTemplateAsync());
        // The Titles sheet lists one language per row under a header, "el" then "en". Row 3 is
        // therefore the English title.
        Assert.Equal(new[] { "el", "en" }, workbook.Worksheet("Titles").Column(1).CellsUsed().Skip(1).Select(c => c.GetString()));
        workbook.Worksheet("Titles").Cell(3, 2).Value = "Workplace safety";
        var questions = workbook.Worksheet("Questions");
        // Row 2 of Questions: column 1 order, 2 type, 3 the required flag, 5 language, 6 text, 7
        // the options joined by '|'. The upload splits these into "Yes" and "No".
        questions.Cell(2, 1).Value = 1; questions.Cell(2, 2).Value = "SimpleList"; questions.Cell(2, 3).Value = "Yes";
        questions.Cell(2, 5).Value = "en"; questions.Cell(2, 6).Value = "ISO 45001 certified"; questions.Cell(2, 7).Value = "Yes|No";
        using var filled = new MemoryStream();
        workbook.SaveAs(filled);
        // Count before the valid upload. After the refused file, the table should list exactly one
        // more.
        var count = Store.Questionnaires.Count;

        layout.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(filled.ToArray(), "safety.xlsx"));

        layout.WaitForAssertion(() => Assert.Contains("Workplace safety", layout.Find("table").TextContent));
        var uploaded = Store.Questionnaires.Last();
        Assert.True(uploaded.Questions.Single().IsRequired);
        Assert.Equal(new[] { "Yes", "No" }, uploaded.Questions.Single().Localizations.Single().QuestionOptions.Select(o => o.QuestionOptionText));

        // The page reloads its list once the refusal is back.
        var listed = layout.FindComponent<MudTable<QuestionnaireInfoDto>>().Instance.Items;
        layout.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("not a workbook", "notes.xlsx"));
        // The refused file adds no row but still makes the page reload its list.
        layout.WaitForAssertion(() => { Assert.NotSame(listed, layout.FindComponent<MudTable<QuestionnaireInfoDto>>().Instance.Items); Assert.Equal(count + 1, layout.FindAll("tbody tr").Count); });
    }

    [Fact]
    public void A_supplier_answers_one_question_at_a_time_saves_a_draft_uploads_and_submits()
    {
        SignIn(2, "Nikos Georgiou");
        // The page takes the questionnaire code as the QCode parameter.
        var layout = RenderPage<Pages.Questionnaire>("QCode", General.ToString());
        layout.WaitForAssertion(() => Assert.Contains("Company legal name", layout.Markup));

        // The first Next leaves the opening view and shows the first question.
        Click(layout, "Next");
        layout.WaitForAssertion(() => Assert.Contains("Company legal name", layout.Find(".allLabelsQuestion2").TextContent));
        layout.Find(".question-container input").Input("Aegean Supplies S.A.");
        Click(layout, "Next");
        // Answering "Yes" on the list question leads on to the upload question.
        layout.WaitForAssertion(() => Choose(layout.FindComponents<MudSelect<string>>().Last(), "Yes"));
        Click(layout, "Next");
        layout.WaitForAssertion(() => layout.FindComponent<InputFile>());
        layout.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromText("certificate", "iso9001.pdf", contentType: "application/pdf"));
        layout.WaitForAssertion(() => Assert.Contains("iso9001.pdf", layout.Find(".question-container").TextContent));
        // Saving a draft asks for confirmation with Continue.
        Click(layout, "Save draft");
        layout.WaitForAssertion(() => Click(layout, "Continue"));
        layout.WaitForAssertion(() => Assert.Contains("Your answers have been saved", layout.Markup));
        var reply = Store.Replies.Single(r => r.OrganizationId == 2 && r.QuestionnaireCode == General);
        // The stored reply is marked as a temporary save. The attachment bytes are linked to
        // question 3's answer.
        Assert.True(reply.IsTemporarySaved);
        Assert.Equal("certificate"u8.ToArray(), Store.Attachments.Single(a => a.Id == reply.Answers.Single(a => a.QuestionCode == SeedQuestion(3)).AttachmentId).Content);

        // Rendering again reloads the draft, so the first answer is already filled in.
        var again = RenderPage<Pages.Questionnaire>("QCode", General.ToString());
        again.WaitForAssertion(() => Assert.Equal("Aegean Supplies S.A.", again.Find(".question-container input").GetAttribute("value")));
        Click(again, "Next");
        again.WaitForAssertion(() => Click(again, "Next"));
        again.WaitForAssertion(() => Click(again, "Next"));
        // Going forward past the saved answers reaches the number question, which is answered with
        // 12.
        again.WaitForAssertion(() => again.Find(".question-container input").Change("12"));
        Click(again, "Submit");
        again.WaitForAssertion(() => Click(again, "Continue"));
        again.WaitForAssertion(() => Assert.Contains("submitted successfully", again.Markup));
        // Submitting turns the draft into a final reply that waits for approval.
        Assert.False(reply.IsTemporarySaved);
        Assert.Equal("Waiting", reply.Status);
    }

    [Fact]
    public async Task Answering_follows_the_chosen_options_branch_and_refuses_empty_required_answers()
    {
        SignIn(2, "Nikos Georgiou");
        var model = new QuestionnaireViewModel(Services.GetRequiredService<IQuestionnairesService>(), Services.GetRequiredService<IAttachmentService>(), Services.GetRequiredService<IConfiguration>());
        await model.InitializeModel(General.ToString());
        model.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = "Aegean";
        // With the first answer given, Next moves to question 2.
        await model.Next();
        Assert.Equal(SeedQuestion(2), model.QuestionToShow.QuestionCode);

        // Next with question 2 empty stays on it, because the answer is required.
        await model.Next();
        Assert.Equal(SeedQuestion(2), model.QuestionToShow.QuestionCode);

        model.QuestionToShow.QuestionnaireReplyAnswer.AnswerStringValue = "No";
        await model.Next();
        // "No" follows its branch past question 3 to question 4, the last. QuestionsList holds
        // only the three questions on the path taken.
        Assert.Equal(SeedQuestion(4), model.QuestionToShow.QuestionCode);
        Assert.True(model.LastQuestion);
        Assert.Equal(3, model.QuestionsList.Count);

        // Question 4 is still empty, so Submit returns false and no reply reaches the store.
        Assert.False(await model.Submit(false));
        Assert.DoesNotContain(Store.Replies, r => r.OrganizationId == 2 && r.QuestionnaireCode == General);

        // Back follows the path taken, which returns to question 2, not question 3.
        await model.Back();
        Assert.Equal(SeedQuestion(2), model.QuestionToShow.QuestionCode);
        Assert.False(model.LastQuestion);
    }

    [Fact]
    public async Task Staff_approve_one_answer_reject_another_and_the_whole_and_the_suppliers_task_follows()
    {
        // A waiting reply from party 2. Answers 3 and 4 each wait for their own approval.
        Store.Replies.Add(new QuestionnaireReply
        {
            ReplyCode = Guid.NewGuid(), QuestionnaireCode = General, OrganizationId = 2, Status = "Waiting", LanguageCode = "en", ModifiedDate = DateTime.UtcNow,
            Answers =
            {
                new StoredAnswer { QuestionCode = SeedQuestion(1), ReplyAnswerCode = Guid.NewGuid(), AnswerStringValue = "Aegean" },
                new StoredAnswer { QuestionCode = SeedQuestion(2), ReplyAnswerCode = Guid.NewGuid(), AnswerStringValue = "Yes" },
                new StoredAnswer { QuestionCode = SeedQuestion(3), ReplyAnswerCode = Guid.NewGuid(), AnswerApprovalStatus = "Waiting", AttachmentId = 1, File = new() { FileName = "iso.pdf", FileSize = 3 } },
                new StoredAnswer { QuestionCode = SeedQuestion(4), ReplyAnswerCode = Guid.NewGuid(), AnswerApprovalStatus = "Waiting", AnswerNumValue = 12 },
            },
        });
        var reply = Store.Replies.Last();
        SignIn(1, "Anna Papadopoulou");
        // The approval page takes the company's id as SelectedCompanyId.
        var layout = RenderPage<QuestionnaireApprove>("SelectedCompanyId", 2);

        // The page takes each answer's status into the reply's once the answer is back: Approve questionnaire is off while it is approved.
        bool ApprovedOnPage() => layout.FindAll("button").First(b => b.TextContent.Contains("Approve questionnaire")).HasAttribute("disabled");
        // Rejecting the whole and cancelling the prompt leaves every answer as it was: none is shown rejected.
        layout.WaitForAssertion(() => Click(layout, "Reject questionnaire"));
        // Cancels the whole-questionnaire rejection prompt.
        layout.WaitForAssertion(() => Click(layout, "Cancel"));
        layout.WaitForAssertion(() =>
        {
            // After cancelling, no warning stays open and no answer's Reject button is disabled.
            Assert.Empty(layout.FindComponents<WarningPopUpComponent>());
            Assert.DoesNotContain(layout.FindAll("button"), b => b.TextContent.Contains("Reject") && b.HasAttribute("disabled"));
        });
        // Index 1 passes over "Approve questionnaire" to the Approve button of answer 3, the
        // upload (Answers[2]).
        layout.WaitForAssertion(() => Click(layout, "Approve", 1));
        layout.WaitForAssertion(() => { Assert.Equal("Approved", reply.Answers[2].AnswerApprovalStatus); Assert.True(ApprovedOnPage()); });
        // Index 2 passes over "Reject questionnaire" and answer 3's Reject to answer 4's, which is
        // confirmed with Continue.
        Click(layout, "Reject", 2);
        layout.WaitForAssertion(() => Click(layout, "Continue"));
        layout.WaitForAssertion(() => { Assert.Equal("Rejected", reply.Answers[3].AnswerApprovalStatus); Assert.False(ApprovedOnPage()); });
        // One rejected answer makes the whole reply rejected.
        Assert.Equal("Rejected", reply.Status);
        // Requirement signs in as party 2, which is why staff sign in again before the next click.
        var task = await Requirement();
        // The supplier's task shows -1 and lists the rejected question's text.
        Assert.Equal(-1, task.ApprovalStatus);
        Assert.Equal(new[] { "Number of employees" }, task.QuestionsRejectedText);

        SignIn(1, "Anna Papadopoulou");
        // Approving the whole reply approves every answer and sets the task to 1.
        Click(layout, "Approve questionnaire");
        layout.WaitForAssertion(() => Assert.Equal("Approved", reply.Status));
        Assert.All(reply.Answers, a => Assert.Equal("Approved", a.AnswerApprovalStatus));
        Assert.Equal(1, (await Requirement()).ApprovalStatus);
    }

    /// <summary>The supplier's dashboard task for the first seed questionnaire.</summary>
    private async Task<OrganizationsRequirementDto> Requirement()
    {
        // The requirements are read as the supplier, because the signed-in user decides what the
        // service returns.
        SignIn(2, "Nikos Georgiou");
        return (await Services.GetRequiredService<ICompanyProfilesService>().GetOrganizationRequirementsAsync(2, "en")).Single(r => r.QuestionnaireCode == General);
    }

    [Fact]
    public async Task Staff_make_a_profile_that_requires_a_questionnaire_which_its_suppliers_must_then_answer()
    {
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<CompanyProfiles>();
        layout.WaitForAssertion(() => Click(layout, "Add"));
        // The form follows the new row, so the title goes to the new profile.
        layout.WaitForAssertion(() => Assert.Equal(2, layout.FindAll("tbody tr").Count));
        layout.Find(".mud-form input").Input("Contractor");
        var select = layout.FindComponent<MudSelect<QuestionnaireDto>>();
        // Only the code is set on the DTO, and the code is what gets stored on the profile.
        select.InvokeAsync(() => select.Instance.SelectedValuesChanged.InvokeAsync(new[] { new QuestionnaireDto { QuestionnaireCode = General } }));
        Click(layout, "Save");

        layout.WaitForAssertion(() => Assert.Single(Store.CompanyProfiles, p => p.Titles.GetValueOrDefault("en") == "Contractor"));
        var profile = Store.CompanyProfiles.Single(p => p.Titles.GetValueOrDefault("en") == "Contractor");
        // The existing "Legal entity" profile keeps its title.
        Assert.Single(Store.CompanyProfiles, p => p.Titles.GetValueOrDefault("en") == "Legal entity");
        Assert.Equal(new[] { General }, profile.QuestionnaireCodes);
        // Giving organisation 4 the new profile makes the General questionnaire its only
        // requirement.
        Store.Organization(4).ProfileCode = profile.ProfileCode;
        var requirements = await (Services.GetRequiredService<ICompanyProfilesService>().GetOrganizationRequirementsAsync(4, "en"));
        Assert.Equal("General company information", requirements.Single().RequirementText);

        // A profile that organisations have is not deleted.
        layout.FindAll("tbody tr")[0].Click();
        Click(layout, "Remove");
        layout.WaitForAssertion(() => Click(layout, "Continue"));
        layout.WaitForAssertion(() => { Assert.Equal(2, Store.CompanyProfiles.Count); Assert.Equal(2, layout.FindAll("tbody tr").Count); });
    }

    [Fact]
    public void A_profile_titled_only_in_Greek_keeps_the_English_title_typed_for_it()
    {
        // A profile with a Greek title only.
        Store.CompanyProfiles.Add(new CompanyProfile { ProfileCode = "Tradesman", Titles = { ["el"] = "Ελεύθερος επαγγελματίας" } });
        SignIn(1, "Anna Papadopoulou");
        var layout = RenderPage<CompanyProfiles>();
        // The list shows a placeholder for the missing English title, and selecting the row leaves
        // the form's input empty.
        layout.WaitForAssertion(() => layout.FindAll("tbody tr").Single(r => r.TextContent.Contains("No title in this language")).Click());
        layout.WaitForAssertion(() => Assert.True(string.IsNullOrEmpty(layout.Find(".mud-form input").GetAttribute("value"))));
        layout.Find(".mud-form input").Input("Tradesman");
        Click(layout, "Save");

        var profile = Store.CompanyProfiles.Single(p => p.ProfileCode == "Tradesman");
        // Saving adds the English title and keeps the Greek one.
        layout.WaitForAssertion(() => Assert.Equal("Tradesman", profile.Titles.GetValueOrDefault("en")));
        Assert.Equal("Ελεύθερος επαγγελματίας", profile.Titles["el"]);
    }
}
