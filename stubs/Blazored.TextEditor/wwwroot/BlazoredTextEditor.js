// Stand-in for the Blazored.TextEditor package's script: hands the editor element to quill.
const base = './_content/Blazored.TextEditor/quill/';
let loading;

function loadQuill() {
    if (window.Quill) return Promise.resolve();
    loading ??= new Promise((resolve, reject) => {
        const css = document.createElement('link');
        css.rel = 'stylesheet';
        css.href = base + 'quill.snow.css';
        document.head.appendChild(css);
        const script = document.createElement('script');
        script.src = base + 'quill.min.js';
        script.onload = resolve;
        script.onerror = reject;
        document.head.appendChild(script);
    });
    return loading;
}

export async function createQuill(editor, toolbar, readOnly, placeholder, debugLevel) {
    await loadQuill();
    Quill.debug(debugLevel);
    editor.__quill = new Quill(editor, { modules: { toolbar: toolbar }, placeholder: placeholder, readOnly: readOnly, theme: 'snow' });
}

export function loadHtml(editor, html) {
    editor.__quill.root.innerHTML = html;
}

export function getHtml(editor) {
    return editor.__quill.root.innerHTML;
}
