/*
 * Shows a page at /attachement-upload, with an optional guid route segment, where a user picks one
 * file for an attachment category. OnInitializedAsync fetches the category through
 * IAttachmentService and stores it in SellectedAttachmentcategoryDto. The hand-built render tree
 * reads that DTO, FileExpirationDate and File on every render. The upload button's FilesChanged
 * callback and the delete button are the only writers of File, and the date picker's DateChanged
 * callback is the only writer of FileExpirationDate. So the page's visible state comes from those
 * three members.
 */
using System;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.PortalService.Dtos;
using VeldaBex.Portal.Shared;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using SDK.Interfaces.Attachment;

namespace VeldaBex.Portal.Components
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/attachement-upload")]
    [Route("/attachement-upload/{AttachmentCategoryCode:guid}")]
    public class UploadAttachmentToCategory : ComponentBase
    {
        /// <summary>
        /// When the route without the guid segment matches, this keeps Guid.Empty, and that is the
        /// code OnInitializedAsync passes to the service.
        /// </summary>
        [Parameter] public Guid AttachmentCategoryCode { get; set; } = Guid.Empty;
        [Inject] private ILanguageContainerService localizer { get; set; }
        [Inject] private IAttachmentService AttachmentService { get; set; }
        public QuestionnaireReplyAnswerDto AnswerDto { get; set; } = new();
        /// <summary>
        /// Starts as a new instance because Blazor renders once before an awaited
        /// OnInitializedAsync finishes, so the first render reads NeedsExpiration from this default
        /// object instead of a null reference.
        /// </summary>
        public AttachmentCategoryDTO SellectedAttachmentcategoryDto { get; set; } = new();

        /// <summary>
        /// Null until a date is picked; the DateChanged callback writes it and the picker reads it
        /// back as Date, which is how the choice survives re-renders.
        /// </summary>
        DateTime? FileExpirationDate { get; set; }
        /// <summary>
        /// The file list item further down renders only while this is non-null.
        /// </summary>
        public IBrowserFile File { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per call site so the diffing can match frames between
        /// renders; give any new call its own constant number rather than reusing or computing one.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.AddMarkupContent(0, "<h3>UploadAttachmentToCategory</h3>");
            builder.OpenComponent<MudItem>(1);
            builder.AddComponentParameter(2, "Class", "mt-4");
            // Each nested RenderFragment lambda receives its own builder, and calls inside it must
            // use that parameter, not the outer builder.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<MudStack>(4);
                content.AddComponentParameter(5, "Row", true);
                content.AddComponentParameter(6, "AlignItems", AlignItems.End);
                content.AddAttribute(7, "ChildContent", (RenderFragment)(question =>
                {
                    question.AddMarkupContent(8, "<div class=\"question-number\"> 555.\r\n        </div>\r\n        ");
                    question.AddMarkupContent(9, "<div class=\"allLabelsQuestion\"> This is qusetionValue\r\n        </div>");
                }));
                content.CloseComponent();

                // The expiration picker appears only for categories that require it; on the first
                // render this reads the default DTO, and after the category loads the re-render
                // uses the fetched value.
                if (SellectedAttachmentcategoryDto.NeedsExpiration)
                {
                    content.OpenComponent<MudItem>(10);
                    content.AddComponentParameter(11, "xs", 12);
                    content.AddComponentParameter(12, "sm", 12);
                    content.AddComponentParameter(13, "Class", "mt-6");
                    content.AddAttribute(14, "ChildContent", (RenderFragment)(expiration =>
                    {
                        expiration.OpenElement(15, "div");
                        expiration.AddAttribute(16, "class", "allLabels");
                        expiration.AddContent(17, localizer.Keys["Attachments:FileExpirationDate"]);
                        // The asterisk is added as raw markup right after the localized label
                        // text, inside the same div.
                        expiration.AddMarkupContent(18, "*");
                        expiration.CloseElement();
                        expiration.OpenComponent<MudDatePicker>(20);
                        expiration.AddComponentParameter(21, "AutoClose", true);
                        expiration.AddComponentParameter(22, "IconSize", Size.Medium);
                        expiration.AddComponentParameter(23, "Culture", localizer.CurrentCulture);
                        expiration.AddComponentParameter(24, "Date", FileExpirationDate);
                        // Creating the callback with this as receiver makes Blazor re-render the
                        // component after the value is stored, so the picker gets the new Date
                        // back; together with the Date parameter this is a hand-written two-way
                        // binding.
                        expiration.AddComponentParameter(25, "DateChanged", EventCallback.Factory.Create<DateTime?>(this, value => { FileExpirationDate = value; }));
                        expiration.CloseComponent();
                    }));
                    content.CloseComponent();
                }

                content.OpenComponent<MudItem>(26);
                content.AddComponentParameter(27, "xs", 12);
                content.AddComponentParameter(28, "sm", 12);
                content.AddComponentParameter(29, "Class", "mt-4");
                content.AddAttribute(30, "ChildContent", (RenderFragment)(upload =>
                {
                    upload.OpenComponent<MudStack>(31);
                    upload.AddComponentParameter(32, "Row", true);
                    upload.AddComponentParameter(33, "Justify", Justify.SpaceBetween);
                    upload.AddComponentParameter(34, "AlignItems", AlignItems.Center);
                    upload.AddAttribute(35, "ChildContent", (RenderFragment)(stack =>
                    {
                        // The generic argument is a single IBrowserFile, so FilesChanged delivers
                        // one file and a new pick replaces the previous one.
                        stack.OpenComponent<MudFileUpload<IBrowserFile>>(36);
                        // Because the callback is bound to this component, Blazor re-renders after
                        // UploadFiles returns, which makes the file row appear without an explicit
                        // StateHasChanged.
                        stack.AddComponentParameter(37, "FilesChanged", EventCallback.Factory.Create<IBrowserFile>(this, UploadFiles));
                        stack.AddAttribute(38, "ActivatorContent", (RenderFragment)(button =>
                        {
                            button.OpenComponent<MudButton>(39);
                            button.AddComponentParameter(41, "Variant", Variant.Filled);
                            button.AddComponentParameter(42, "Color", Color.Primary);
                            button.AddComponentParameter(43, "StartIcon", Icons.Material.Filled.CloudUpload);
                            button.AddAttribute(45, "ChildContent", (RenderFragment)(label =>
                            {
                                label.AddContent(46, localizer.Keys["Attachments:UploadFiles"]);
                            }));
                            button.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }));
                    upload.CloseComponent();
                }));
                content.CloseComponent();

                content.OpenComponent<MudItem>(48);
                content.AddComponentParameter(49, "xs", 12);
                content.AddComponentParameter(50, "sm", 12);
                content.AddComponentParameter(51, "Class", "mt-4");
                content.AddAttribute(52, "ChildContent", (RenderFragment)(fileItem =>
                {
                    // With no file held, the MudItem still renders but stays empty.
                    if (File != null)
                    {
                        fileItem.OpenComponent<MudListItem<string>>(53);
                        fileItem.AddComponentParameter(54, "Style", "padding-left: 0px !important; padding-right: 0px !important;");
                        fileItem.AddComponentParameter(55, "Icon", Icons.Material.Filled.AttachFile);
                        fileItem.AddAttribute(56, "ChildContent", (RenderFragment)(listItem =>
                        {
                            listItem.OpenComponent<MudStack>(57);
                            listItem.AddComponentParameter(58, "Spacing", 3);
                            listItem.AddComponentParameter(59, "Justify", Justify.SpaceBetween);
                            listItem.AddComponentParameter(60, "Row", true);
                            listItem.AddComponentParameter(61, "AlignItems", AlignItems.Center);
                            listItem.AddAttribute(62, "ChildContent", (RenderFragment)(row =>
                            {
                                row.OpenElement(63, "div");
                                row.AddContent(64, File.Name);
                                row.AddContent(65, " ");
                                row.OpenElement(66, "code");
                                // Size is a byte count, so a 2048-byte file shows as its name
                                // followed by "2048 bytes" in a code element.
                                row.AddContent(67, File.Size);
                                row.AddContent(68, " bytes");
                                row.CloseElement();
                                row.CloseElement();
                                row.OpenComponent<MudIconButton>(70);
                                row.AddComponentParameter(71, "Size", Size.Small);
                                // The delete button clears File through RemoveAttachment, which
                                // removes this whole list item on the next render.
                                row.AddComponentParameter(72, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveAttachment()));
                                row.AddComponentParameter(73, "Icon", Icons.Material.Filled.Delete);
                                row.AddComponentParameter(74, "Color", Color.Error);
                                row.AddComponentParameter(75, "aria-label", "delete");
                                row.CloseComponent();
                            }));
                            listItem.CloseComponent();
                        }));
                        // SetKey applies to the MudListItem that is still open, keying it on the
                        // file instance so that picking a different file makes a new item instead
                        // of reusing the old one.
                        fileItem.SetKey(File);
                        fileItem.CloseComponent();
                    }
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// The category is looked up by the route guid and assigned to
        /// SellectedAttachmentcategoryDto; when this task completes Blazor renders again, and then
        /// the fetched NeedsExpiration decides whether the date picker shows.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await AttachmentService.GetSingleAttachmentCategory(AttachmentCategoryCode);
            var category = await AttachmentService.GetSingleAttachmentCategory(AttachmentCategoryCode);
            SellectedAttachmentcategoryDto = category;

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Calls StateHasChanged so the cleared file also disappears when this is called from
        /// outside a component event callback.
        /// </summary>
        public void RemoveAttachment()
        {
            File = null;
            StateHasChanged();
        }
        /// <summary>
        /// Only stores the picked file; the re-render comes from the FilesChanged event callback
        /// that invokes this.
        /// </summary>
        public async Task UploadFiles(IBrowserFile file)
        {
            File = file;
        }
    }
}
