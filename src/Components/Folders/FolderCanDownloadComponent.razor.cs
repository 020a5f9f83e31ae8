/*
 * Draws a fixed 100-by-100 SVG of a folder with an open padlock as one raw markup frame. It has no
 * parameters or state, so every render emits identical output.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace VeldaBex.Portal.Components.Folders;
public class FolderCanDownloadComponent : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The shackle starts at (42,47), three units above the lock body's top edge at y=50, and
        // only its right end drops to y=50. The detached left leg is what makes it read as open.
        builder.AddMarkupContent(0,
            "<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 100 100\" width=\"100\" height=\"100\">" +
            // Folder body
            "<path d=\"M10 30 L40 30 L50 20 L90 20 L90 80 L10 80 Z\" fill=\"#FFD700\" stroke=\"#E0C000\" stroke-width=\"2\"></path>" +
            // Lock body
            "<rect x=\"40\" y=\"50\" width=\"20\" height=\"20\" fill=\"#8B8B8B\" stroke=\"#696969\" stroke-width=\"2\" rx=\"3\" ry=\"3\"></rect>" +
            // Lock shackle (drawn as a partial arc)
            "<path d=\"M42 47 A5 5 0 0 1 52 47 L52 50\" fill=\"none\" stroke=\"#696969\" stroke-width=\"2\"></path>" +
            // Keyhole details
            "<circle cx=\"50\" cy=\"60\" r=\"2\" fill=\"#000000\"></circle>" +
            "<rect x=\"49\" y=\"62\" width=\"2\" height=\"4\" fill=\"#000000\"></rect>" +
            "</svg>");
    }
}
