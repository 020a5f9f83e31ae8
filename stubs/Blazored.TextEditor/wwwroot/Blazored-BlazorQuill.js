// Stand-in for the Blazored.TextEditor package's script: sets up Quill on an element and reads or
// replaces its HTML.
window.BlazoredTextEditor = {
    create: (editor, toolbar, readOnly, placeholder, debugLevel) => {
        Quill.debug(debugLevel.toLowerCase());
        editor.__quill = new Quill(editor, { modules: { toolbar: toolbar }, placeholder: placeholder, readOnly: readOnly, theme: 'snow' });
    },
    loadHTML: (editor, html) => { editor.__quill.root.innerHTML = html; },
    getHTML: (editor) => editor.__quill.root.innerHTML
};
