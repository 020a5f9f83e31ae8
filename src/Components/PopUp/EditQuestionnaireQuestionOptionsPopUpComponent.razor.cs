/*
 * Shows a MudBlazor dialog where the options of one questionnaire question are edited in place.
 * Each option's text, go-to question and deleted flag are written straight into the objects of the
 * caller's QuestionOptions list as the user changes them. Before any edit, OnInitialized copies
 * every option into a private snapshot. Cancel writes those values back into the same objects,
 * drops options added since, and cancels the dialog; Continue closes it with an Ok(true) result
 * and keeps the edits. Labels come from the injected localizer, and the go-to choices and their
 * display text come from the passed view model.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.QuestionnaireViewModel;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.Options;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeldaBex.Portal.Components.PopUp
{
    public class EditQuestionnaireQuestionOptionsPopUpComponent : ComponentBase
    {

        /// <summary>
        /// Supplied by the MudBlazor dialog that hosts this component; Cancel and Continue close
        /// the dialog through it.
        /// </summary>
        [CascadingParameter]

        private MudDialogInstance MudDialog { get; set; }

        [Parameter]
        public string ContentText { get; set; }

        /// <summary>
        /// Edited in place rather than copied: the caller's list and its objects carry every
        /// change, and AddNewOption appends to this same list.
        /// </summary>
        [Parameter]
        public List<QuestionnaireQuestionOptionDto> QuestionOptions { get; set; }
        [Parameter]
        public EditQuestionnaireViewModel EditQuestionnaireViewModel { get; set; }

        /// <summary>
        /// Becomes the QuestionCode of each new option, so the go-to choices for a new option are
        /// computed from this question.
        /// </summary>
        [Parameter]
        public Guid SelectedQuestionCode { get; set; }
        [Inject]

        private ILanguageContainerService localizer { get; set; }


        /// <summary>
        /// Deep copy of the options taken once in OnInitialized. Later parameter updates do not
        /// refresh it, so Cancel restores the state from when the dialog first initialized.
        /// </summary>
        List<QuestionnaireQuestionOptionDto> originalQuestionOptions = new List<QuestionnaireQuestionOptionDto>();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudDialog>(0);
            builder.AddComponentParameter(1, "Style", "border-radius: 8px; min-width:960px;  height:570px;");
            // The Style fixes the dialog's overall size, and the content container built below has
            // a fixed 400px height with vertical scrolling, so long option lists scroll inside the
            // dialog.
            builder.AddAttribute(2, "DialogContent", (RenderFragment)BuildDialogContent);
            builder.AddAttribute(70, "DialogActions", (RenderFragment)BuildDialogActions);
            builder.CloseComponent();
        }

        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudContainer>(3);
            builder.AddComponentParameter(4, "Style", "padding-top:30px; overflow-y:auto; overflow-x:hidden; height:400px;");
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<MudItem>(6);
                container.AddComponentParameter(7, "Style", "min-height:60px; ");
                container.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudText>(9);
                    item.AddAttribute(10, "ChildContent", (RenderFragment)(text => text.AddContent(11, ContentText)));
                    item.CloseComponent();
                }));
                container.CloseComponent();

                container.OpenElement(13, "div");
                container.AddAttribute(14, "style", "width:160px;");
                container.AddAttribute(15, "class", "mt-3");
                container.OpenComponent<AddNewButton>(16);
                container.AddComponentParameter(17, "ButtonText", localizer.Keys["QuestionnaireSettings:AddNewQuestionnaireOption"]);
                container.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, AddNewOption));
                container.CloseComponent();
                container.CloseElement();

                container.OpenComponent<MudSpacer>(20);
                container.CloseComponent();
                container.OpenComponent<MudSpacer>(22);
                container.CloseComponent();
                container.OpenComponent<MudSpacer>(24);
                container.CloseComponent();

                container.OpenComponent<MudGrid>(26);
                container.AddComponentParameter(27, "Class", "mt-4");
                container.AddComponentParameter(28, "Spacing", 2);
                container.AddAttribute(29, "ChildContent", (RenderFragment)BuildOptionsGrid);
                container.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Lays out a header row and then three cells per visible option on MudGrid's 12-column
        /// scale: text (3), go-to question (8) and delete button (1). With 3 + 8 + 1 = 12, each
        /// option fills exactly one row.
        /// </summary>
        private void BuildOptionsGrid(RenderTreeBuilder grid)
        {
            grid.OpenComponent<MudItem>(30);
            grid.AddComponentParameter(31, "xs", 3);
            grid.AddAttribute(32, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenElement(33, "div");
                cell.AddAttribute(34, "class", "allLabels");
                cell.AddContent(35, localizer.Keys["QuestionnaireSettings:QuestionOptionsText"]);
                cell.CloseElement();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(37);
            grid.AddComponentParameter(38, "xs", 8);
            grid.AddAttribute(39, "ChildContent", (RenderFragment)(cell =>
            {
                cell.OpenElement(40, "div");
                cell.AddAttribute(41, "class", "allLabels");
                cell.AddContent(42, localizer.Keys["QuestionnaireSettings:GoToQuestion"]);
                cell.CloseElement();
            }));
            grid.CloseComponent();

            // The filter keeps options whose IsDeleted is not true. An option removed with the
            // delete button drops out on the next render but stays in the list for the caller and
            // for Cancel.
            foreach (var opt in QuestionOptions.Where(qop => qop.IsDeleted != true).ToList())
            {
                grid.OpenComponent<MudItem>(43);
                grid.AddComponentParameter(44, "xs", 3);
                grid.AddAttribute(45, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudTextField<string>>(46);
                    cell.AddComponentParameter(47, "Value", opt.QuestionOptionText);
                    // Writes the typed text straight into the caller's object, so only Cancel can
                    // undo it, by copying back from the snapshot.
                    cell.AddComponentParameter(48, "ValueChanged", EventCallback.Factory.Create<string>(this, value => opt.QuestionOptionText = value));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(50);
                grid.AddComponentParameter(51, "xs", 8);
                grid.AddAttribute(52, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudSelect<Guid?>>(53);
                    // The select holds only a Guid, so the view model turns the chosen code back
                    // into readable question text for display.
                    cell.AddComponentParameter(54, "ToStringFunc", new Func<Guid?, string>(e => EditQuestionnaireViewModel.GetSelectedGoToQuestionText(e)));
                    cell.AddComponentParameter(55, "Dense", true);
                    cell.AddComponentParameter(56, "Value", opt.GoToQuestionCode);
                    cell.AddComponentParameter(57, "ValueChanged", EventCallback.Factory.Create<Guid?>(this, value => opt.GoToQuestionCode = value));
                    cell.AddAttribute(58, "ChildContent", (RenderFragment)(select =>
                    {
                        // Choices are the questions the view model returns for this option's
                        // question. Each is shown as sort order, a dot and the question text with
                        // a trailing space, e.g. "3. Age ".
                        foreach (var q in EditQuestionnaireViewModel.GetNextQuestions(opt.QuestionCode))
                        {
                            select.OpenComponent<MudSelectItem<Guid?>>(59);
                            select.AddComponentParameter(60, "Value", q.QuestionCode);
                            select.AddAttribute(61, "ChildContent", (RenderFragment)(selectItem => selectItem.AddContent(62, $"{q.SortOrder}. {q.QuestionText} ")));
                            select.CloseComponent();
                        }
                    }));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();

                grid.OpenComponent<MudItem>(63);
                grid.AddComponentParameter(64, "xs", 1);
                grid.AddAttribute(65, "ChildContent", (RenderFragment)(cell =>
                {
                    cell.OpenComponent<MudIconButton>(66);
                    cell.AddComponentParameter(67, "Icon", Icons.Material.Filled.Delete);
                    cell.AddComponentParameter(68, "Color", Color.Error);
                    // Deleting marks rather than removes, so Cancel can undo it by restoring
                    // IsDeleted from the snapshot.
                    cell.AddComponentParameter(69, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Remove(opt)));
                    cell.CloseComponent();
                }));
                grid.CloseComponent();
            }
        }

        private void BuildDialogActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(71);
            builder.AddComponentParameter(72, "Style", "padding: 24px 32px; width:100%");
            builder.AddComponentParameter(73, "Row", true);
            builder.AddComponentParameter(74, "Justify", Justify.SpaceBetween);
            builder.AddAttribute(75, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<NewBackAndCancelButton>(76);
                stack.AddComponentParameter(77, "OnClick", EventCallback.Factory.Create(this, Cancel));
                stack.AddComponentParameter(78, "ButtonText", localizer.Keys["Common:Cancel"]);
                stack.CloseComponent();

                stack.OpenComponent<PrimaryButton>(80);
                stack.AddComponentParameter(81, "ButtonText", localizer.Keys["Common:Continue"]);
                stack.AddComponentParameter(82, "OnClick", EventCallback.Factory.Create(this, Continue));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
        }

        protected override void OnInitialized()
        {
            localizer.InitLocalizedComponent(this);

            // Copies each field into new objects, not just the references, because the grid writes
            // into the originals. A plain copy of the list would hold the same objects and change
            // along with them.
            originalQuestionOptions = QuestionOptions.Select(option =>
            new QuestionnaireQuestionOptionDto
            {
                QuestionOptionText = option.QuestionOptionText,
                GoToQuestionCode = option.GoToQuestionCode,
                SortOrder = option.SortOrder,
                IsDeleted = option.IsDeleted,
                QuestionCode = option.QuestionCode,
                QuestionnaireOptionCode = option.QuestionnaireOptionCode,
                QuestionOptionValue = option.QuestionOptionValue,
                Score = option.Score
            }
            ).ToList();

            base.OnInitialized();
        }

        private void Cancel()
        {
            // Put the snapshot values back into the same objects the caller passed in, so the
            // caller sees the reverted state without getting a new list. Options are matched by
            // position, as the snapshot keeps the list's order and new options are only appended;
            // unsaved options share the empty QuestionnaireOptionCode, so the code cannot tell
            // them apart. An option with no snapshot match is left as it is.
            foreach (var item in QuestionOptions)
            {
                var originalItem = originalQuestionOptions.ElementAtOrDefault(QuestionOptions.IndexOf(item));

                if (originalItem != null)
                {

                    item.QuestionOptionText = originalItem.QuestionOptionText;
                    item.GoToQuestionCode = originalItem.GoToQuestionCode;
                    item.SortOrder = originalItem.SortOrder;
                    item.IsDeleted = originalItem.IsDeleted;
                    item.QuestionCode = originalItem.QuestionCode;
                    item.QuestionnaireOptionCode = originalItem.QuestionnaireOptionCode;
                    item.QuestionOptionValue = originalItem.QuestionOptionValue;
                    item.Score = originalItem.Score;
                }
            }

            //Eliminar lo que se agrego en la copia
            QuestionOptions.RemoveRange(originalQuestionOptions.Count, QuestionOptions.Count - originalQuestionOptions.Count);
            // After the range removal (e.g. 3 snapshot entries and 5 options remove the last 2),
            // the re-render shows the reverted list before the dialog closes.
            StateHasChanged();

            MudDialog.Cancel();
        }
        
        private void Continue()
        {
            // Edits are already in the caller's objects, so the result carries only true and the
            // caller reads the changes from its own list.
            MudDialog.Close(DialogResult.Ok(true));
        }

        private void Remove(QuestionnaireQuestionOptionDto option)
        {
            // The option stays in the list, so list positions do not shift and Cancel's
            // position-based matching against the snapshot still lines up.
            option.IsDeleted = true;

            StateHasChanged();
        }
        private void AddNewOption()
        {
            // MaxBy also looks at deleted options, so sort orders are not reused. With sort orders
            // 1, 2 and 5 (5 deleted), the new option gets 6; an empty list gives 1.
            var lastOption = QuestionOptions.Any() ? QuestionOptions.MaxBy(qo => qo.SortOrder) : null;

            QuestionOptions.Add(new QuestionnaireQuestionOptionDto
            {
                // pasarle el sortOrder de la ultima opcion agregada + 1

                SortOrder = lastOption != null ? lastOption.SortOrder + 1 : 1,

       IsDeleted = false,
       QuestionOptionText = localizer.Keys["QuestionnaireSettings:NewOption"],
       GoToQuestionCode = null,
       QuestionCode = SelectedQuestionCode
   });
   // Requests a re-render; the new row then shows the localized placeholder text with no go-to
   // question selected.
   StateHasChanged();
}
}
}
