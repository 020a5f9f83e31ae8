// Stand-in for the Blazored.TextEditor package (not served here): a Quill editor with only the
// parameters and methods the portal calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Blazored.TextEditor;

/// <summary>A toolbar and a Quill editing area; the editor is set up in the browser after the first render.</summary>
public class BlazoredTextEditor : ComponentBase
{
    [Inject] private IJSRuntime JSRuntime { get; set; }

    [Parameter] public RenderFragment ToolbarContent { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public string Placeholder { get; set; } = string.Empty;
    [Parameter] public string DebugLevel { get; set; } = "info";
    [Parameter] public string EditorCssStyle { get; set; } = string.Empty;

    private ElementReference _toolbar;
    private ElementReference _editor;
    private bool _ready;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddElementReferenceCapture(1, r => _toolbar = r);
        builder.AddContent(2, ToolbarContent);
        builder.CloseElement();
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "style", EditorCssStyle);
        builder.AddElementReferenceCapture(5, r => _editor = r);
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;
        await JSRuntime.InvokeVoidAsync("BlazoredTextEditor.create", _editor, _toolbar, ReadOnly, Placeholder, DebugLevel);
        _ready = true;
    }

    /// <summary>Replaces the content; throws until the editor is set up in the browser.</summary>
    public async Task LoadHTMLContent(string html)
    {
        if (!_ready) throw new InvalidOperationException("The editor is not set up yet.");
        await JSRuntime.InvokeVoidAsync("BlazoredTextEditor.loadHTML", _editor, html);
    }

    /// <summary>The editor's HTML; an empty document is "&lt;p&gt;&lt;br&gt;&lt;/p&gt;". Empty before the editor is set up.</summary>
    public async Task<string> GetHTML()
        => _ready ? await JSRuntime.InvokeAsync<string>("BlazoredTextEditor.getHTML", _editor) : string.Empty;
}
