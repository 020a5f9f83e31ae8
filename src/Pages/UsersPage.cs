/*
 * Page at /user, marked [Authorize] and shown in MainLayout, whose only output is a
 * UserTableComponent.
 */
using VeldaBex.Portal.Components.Company;
using VeldaBex.Portal.Shared;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Pages
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/user")]
    public class UsersPage : ComponentBase
    {
        [CascadingParameter(Name = "User")]
        protected UserDto User { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence 0 is a fixed literal so the renderer's diff matches this frame across
            // re-renders.
            builder.OpenComponent<UserTableComponent>(0);
            builder.CloseComponent();
        }
    }
}
