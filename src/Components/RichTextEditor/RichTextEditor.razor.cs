using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using Blazored.TextEditor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Components.RichTextEditor
{
    /// <summary>
    /// Quill-based rich text editor that loads the body for the selected language, or BodyContent
    /// when no translation list is given.
    /// </summary>
    public class RichTextEditor : ComponentBase, IDisposable
    {
        private const string ToolbarMarkup =
            "<span class=\"ql-formats\"><button class=\"ql-bold\"></button><button class=\"ql-italic\"></button><button class=\"ql-underline\"></button><button class=\"ql-strike\"></button></span>" +
            "<span class=\"ql-formats\"><select class=\"ql-color\"></select><select class=\"ql-background\"></select></span>" +
            "<span class=\"ql-formats\"><button class=\"ql-list\" value=\"ordered\"></button><button class=\"ql-list\" value=\"bullet\"></button></span>" +
            "<span class=\"ql-formats\"><button class=\"ql-link\"></button></span>";

        [Parameter] public bool IsMessages { get; set; }
        [Parameter] public bool ReadOnlyBool { get; set; }
        [Parameter] public List<InfoNewAdminLocalizationDto>? localizations { get; set; }
        [Parameter] public string selectedLanguage { get; set; }
        [Parameter] public string? LastSelectedValue { get; set; }
        [Parameter] public string BodyContent { get; set; } = string.Empty;

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        /// <summary>
        /// Replaced by the reference capture once the editor renders; the initial instance only
        /// keeps the field non-null before that.
        /// </summary>
        private BlazoredTextEditor _richEditor { get; set; } = new();

        [Parameter] public string PlaceHolderText { get; set; } = string.Empty;

        /// <summary>
        /// The body and language last handed to the editor, set when the load starts: a render while
        /// that load is still under way compares with them, not with the load before. A render that
        /// would load them again leaves the typing alone.
        /// </summary>
        private string _loadedBody;
        private string _loadedLanguage;
        private bool _disposed;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BlazoredTextEditor>(0);
            builder.AddAttribute(1, "ReadOnly", ReadOnlyBool);
            builder.AddAttribute(2, "Placeholder", PlaceHolderText);
            builder.AddAttribute(3, "DebugLevel", "Error");
            builder.AddAttribute(4, "EditorCssStyle", "height: calc(100% - 52px); overflow-y:auto; font-size:16px;");
            builder.AddAttribute(5, "ToolbarContent", (RenderFragment)(toolbar =>
            {
                toolbar.OpenElement(6, "select");
                toolbar.AddAttribute(7, "class", "ql-header");
                toolbar.OpenElement(8, "option");
                toolbar.AddAttribute(9, "selected");
                toolbar.CloseElement();
                // Header dropdown offers the default option plus heading levels 1 through 5.
                for (var level = 1; level <= 5; level++)
                {
                    toolbar.OpenElement(10, "option");
                    toolbar.AddAttribute(11, "value", level.ToString());
                    toolbar.CloseElement();
                }
                toolbar.CloseElement();
                toolbar.AddMarkupContent(12, ToolbarMarkup);
            }));
            // Keeps a handle to the rendered editor so content can be loaded and read back through
            // JS interop.
            builder.AddComponentReferenceCapture(13, component => _richEditor = (BlazoredTextEditor)component);
            builder.CloseComponent();
        }

        protected override async Task OnInitializedAsync()
        {
            
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Runs after every render, not only the first, and loads the body when it or the selected
        /// language differs from the one last loaded (another language, even with the same body, or
        /// a body changed by the parent, e.g. through Refresh); a re-render with the same language
        /// and body keeps unsaved typing.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            // Empty Quill document used when the list has no entry for the selected language.
            var body = "<p><br></p>";
            if (localizations == null)
                body = BodyContent;
            if (localizations != null)
            {
                var localization = localizations.Where(l => l.Language.Code == selectedLanguage).FirstOrDefault();
                if (localization != null)
                    body = localization.Body ?? "";
            }
            var loading = body != _loadedBody || selectedLanguage != _loadedLanguage;
            _loadedBody = body;
            _loadedLanguage = selectedLanguage;
            // Interop calls fail until the editor has set itself up in the browser, so the load is
            // retried every 5 ms until it succeeds or the editor is removed.
            while (loading && !_disposed)
            {
                try
                {
                    await _richEditor.LoadHTMLContent(body);
                    loading = false;
                }
                catch
                {
                    await Task.Delay(5);
                }
            }


            await base.OnAfterRenderAsync(firstRender);
        }

        /// <summary>
        /// Reads the current editor HTML so the parent can save it; the editor must already be
        /// rendered.
        /// </summary>
        public async Task<string> GetBodyContent()
        {
            return await _richEditor.GetHTML();
        }

        /// <summary>
        /// Forces a re-render, which also loads the body for the current selectedLanguage in
        /// OnAfterRenderAsync when it differs from the one shown.
        /// </summary>
        public void Refresh()
        {
            StateHasChanged();
        }

        public void Dispose() => _disposed = true;
    }
}
