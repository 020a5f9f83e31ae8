// Stand-in for the Blazored.TextEditor package, which no registry here serves: a quill editor
// (npm's quill, fetched at build time) with the parameters and methods the portal calls.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace Blazored.TextEditor;

public class BlazoredTextEditor : ComponentBase, IAsyncDisposable
{
    [Inject] private IJSRuntime JS { get; set; }

    [Parameter] public RenderFragment ToolbarContent { get; set; }
    [Parameter] public RenderFragment EditorContent { get; set; }
    [Parameter] public bool ReadOnly { get; set; }
    [Parameter] public string Placeholder { get; set; } = string.Empty;
    [Parameter] public string DebugLevel { get; set; } = "info";
    [Parameter] public string EditorCssStyle { get; set; } = string.Empty;

    private ElementReference _toolbar;
    private ElementReference _editor;
    private IJSObjectReference _module;
    private bool _created;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddElementReferenceCapture(1, e => _toolbar = e);
        builder.AddContent(2, ToolbarContent);
        builder.CloseElement();
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "style", EditorCssStyle);
        builder.AddElementReferenceCapture(5, e => _editor = e);
        builder.AddContent(6, EditorContent);
        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (!firstRender) return;
        _module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Blazored.TextEditor/BlazoredTextEditor.js");
        await _module.InvokeVoidAsync("createQuill", _editor, _toolbar, ReadOnly, Placeholder, DebugLevel);
        _created = true;
    }

    /// <summary>Throws until the editor is set up in the browser.</summary>
    public async Task LoadHTMLContent(string html)
    {
        if (!_created) throw new InvalidOperationException("The editor is not ready yet.");
        await _module.InvokeVoidAsync("loadHtml", _editor, html);
    }

    public async Task<string> GetHTML()
    {
        if (!_created) throw new InvalidOperationException("The editor is not ready yet.");
        return await _module.InvokeAsync<string>("getHtml", _editor);
    }

    public async ValueTask DisposeAsync()
    {
        if (_module is not null)
        {
            try { await _module.DisposeAsync(); } catch (JSDisconnectedException) { }
        }
    }
}
