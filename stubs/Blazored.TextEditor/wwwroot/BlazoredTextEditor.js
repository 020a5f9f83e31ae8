// Stand-in for the Blazored.TextEditor package's script: hands the editor element to Quill.
window.BlazoredTextEditor = {
    create: (editor, toolbar, readOnly, placeholder, debugLevel) => {
        editor.__quill = new Quill(editor, {
            modules: { toolbar: toolbar },
            placeholder: placeholder,
            readOnly: readOnly,
            theme: 'snow',
            debug: debugLevel
        });
    },
    // Throws until create has run, so that the caller tries again.
    loadHTML: (editor, html) => {
        const quill = editor.__quill;
        if (!quill) throw new Error('The editor is not ready yet.');
        quill.setContents(quill.clipboard.convert({ html: html ?? '' }), 'silent');
    },
    getHTML: (editor) => editor.__quill.root.innerHTML
};
