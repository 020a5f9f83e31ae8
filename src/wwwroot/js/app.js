// Functions the portal calls through IJSRuntime.

// Saves a .NET stream (DotNetStreamReference) as a file download.
window.downloadFileFromStream = async (fileName, streamRef) => {
    const buf = await streamRef.arrayBuffer();
    const blob = new Blob([buf]);
    const url = URL.createObjectURL(blob);
    const a = document.createElement('a');
    a.href = url;
    a.download = fileName ?? '';
    a.click();
    a.remove();
    URL.revokeObjectURL(url);
};

// Read into LayoutViewModel.WindowDimension (Width/Height).
window.getWindowDimensions = () => ({ width: window.innerWidth, height: window.innerHeight });

// Updates the unread-messages MudBadge(s) with id "badgeid". MudBlazor 7 renders
// <span id="badgeid" class="mud-badge-root">…<span class="mud-badge-wrapper …"><span class="mud-badge …">N</span></span></span>.
// The existing text node is changed in place so Blazor's own reference to it stays valid.
window.updateUnreadMessages = (count) => {
    document.querySelectorAll('[id=badgeid]').forEach(root => {
        const badge = root.querySelector('.mud-badge');
        if (!badge) return;
        const text = Array.from(badge.childNodes).find(n => n.nodeType === Node.TEXT_NODE && n.nodeValue.trim() !== '');
        if (text) text.nodeValue = String(count);
        else badge.appendChild(document.createTextNode(String(count)));
        badge.style.display = count ? '' : 'none';
    });
};

// The map (address search with place picking) is an outside service that is not available here.
// This stand-in only shows a note in #map; the address fields are typed by hand.
window.initMap = (initialAddress) => {
    const map = document.getElementById('map');
    if (map) map.textContent = 'Map not available — type the address below.';
};

// Toggles a DropDownMenu list (its markup calls myFunction(id) from a plain onclick attribute).
window.myFunction = (id) => document.getElementById(id)?.classList.toggle('show');
