// Stand-in for the Blazored.TextEditor package (not served here): a Quill editor with only the
// parameters and methods the portal calls. Quill itself comes from npm (see package.json).
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Blazored.TextEditor;

public class BlazoredTextEditor : ComponentBase
{
    [Inject] private IJSRuntime JSRuntime { get; set; }

    /// <summary>Quill toolbar markup (ql-* classes).</summary>
    [Parameter] public RenderFragment ToolbarContent { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public string Placeholder { get; set; } = string.Empty;
    /// <summary>Quill's debug level: "error", "warn", "log" or "info" (any case).</summary>
    [Parameter] public string DebugLevel { get; set; } = "info";
    /// <summary>CSS of the editing area.</summary>
    [Parameter] public string EditorCssStyle { get; set; }

    private ElementReference _toolbar;
    private ElementReference _editor;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddElementReferenceCapture(1, e => _toolbar = e);
        builder.AddContent(2, ToolbarContent);
        builder.CloseElement();
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "style", EditorCssStyle);
        builder.AddElementReferenceCapture(5, e => _editor = e);
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
            await JSRuntime.InvokeVoidAsync("BlazoredTextEditor.create", _editor, _toolbar, ReadOnly, Placeholder, DebugLevel?.ToLowerInvariant());
    }

    /// <summary>Replaces the content; throws until the editor exists in the browser (and on a never-rendered instance).</summary>
    public async Task LoadHTMLContent(string quillHTMLContent)
        => await JSRuntime.InvokeVoidAsync("BlazoredTextEditor.loadHTML", _editor, quillHTMLContent);

    /// <summary>The content as HTML; an empty document is "&lt;p&gt;&lt;br&gt;&lt;/p&gt;".</summary>
    public async Task<string> GetHTML()
        => await JSRuntime.InvokeAsync<string>("BlazoredTextEditor.getHTML", _editor);
}
