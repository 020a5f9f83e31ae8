using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal
{
    public class _Imports : ComponentBase
    {
        /// <summary>
        /// Renders nothing, so the component has no visible output.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
        }
    }
}
