/*
 * Shows a confirmation page after a new user registration, with a success image, the created
 * username, the email address and a button back to the home page. OnInitialized acts as a guard.
 * When no view model or no created username is supplied, it sends the browser to the root path
 * instead of setting up localization. BuildRenderTree lays out a MudPaper holding two medium-width
 * MudContainers, one for the header and one for the details. It reads labels from localizer.Keys
 * and values from UserRegistrationViewModel. The button's click runs ReturnToHomePage, which
 * performs the same root navigation as the guard.
 */
using Application.ViewModels.RegistrationViewModel;

using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;

using VeldaBex.Portal.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser;

/// <summary>
/// NoLayout replaces the app's default layout for this page. The route makes the page reachable
/// directly at /successuser, which is why OnInitialized checks its input.
/// </summary>
[Layout(typeof(NoLayout))]
[Route("/successuser")]
public class SuccessUser : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Gets or sets the UserRegistrationViewModel.
    /// </summary>
    [Parameter]
    public UserRegistrationViewModel UserRegistrationViewModel { get; set; }

    #endregion Parameters

    #region Inject

    /// <summary>
    /// Represents an instance of the <see cref="ILanguageContainerService"/> interface.
    /// </summary>
    [Inject]
    private ILanguageContainerService localizer { get; set; }

    /// <summary>
    /// Gets or sets the NavigationManager.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    #endregion Inject

    #region Methods

    /// <summary>
    /// Click handler for the back-to-home button. BuildRenderTree wraps it with
    /// EventCallback.Factory.Create so the click is bound to this component.
    /// </summary>
    private async Task ReturnToHomePage()
    {
        // forceLoad false keeps navigation inside the running app, and replace false adds a new
        // history entry, so the browser's back button can return here.
        NavigationManager!.NavigateTo("/", false, false);
    }

    #endregion Methods

    protected override void OnInitialized()
    {
        // Both checks are needed: a missing model and a model with a null or empty username both
        // fall through to the redirect branch.
        if (UserRegistrationViewModel is not null && !string.IsNullOrEmpty(UserRegistrationViewModel.CreatedUserUsermane))
        {
            // Ties the component to the language container so localizer.Keys follow the current
            // culture. This is done only on the success branch.
            this.InitLocalizedComponent(localizer);
            base.OnInitialized();
        }
        else
        {
            // Same root navigation as ReturnToHomePage. It is reached, for example, when a user
            // opens /successuser with no registration data.
            NavigationManager!.NavigateTo("/", false, false);
        }
    }

    #region Build Tree
    /// <summary>
    /// Sequence numbers are fixed literals that rise through the method from 0 to 57. Blazor's diff
    /// matches nodes by them, so any new node needs its own unique literal rather than a computed
    /// value.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // MudPaper
        __builder.OpenComponent<global::MudBlazor.MudPaper>(0);
        __builder.AddComponentParameter(1, "Style", "overflow-y: auto; overflow-x:hidden");
        __builder.AddComponentParameter(2, "Class", "mudPaperShiftManagementProcessStart");
        __builder.AddComponentParameter(3, "Elevation", 0);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) =>
        {
            // header container
            __builder2.OpenComponent<global::MudBlazor.MudContainer>(5);
            __builder2.AddComponentParameter(6, "MaxWidth", global::MudBlazor.MaxWidth.Medium);
            __builder2.AddComponentParameter(7, "Class", "mudContainerShifts");
            __builder2.AddAttribute(8, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenElement(9, "div");
                __builder3.AddAttribute(10, "style", "text-align:center;");
                // The image and its wrapper are written as one raw markup block, so Blazor treats
                // them as a single node and compares them only as a whole string.
                __builder3.AddMarkupContent(11, "<div Class=\"HeadetLogoTextLogin px-4\"><img src=\"/Images/submitsuccessfully.png\" width=\"200\" height=\"200\"></div>\r\n            ");
                __builder3.OpenElement(12, "div");
                __builder3.AddAttribute(13, "class", "row");
                __builder3.OpenElement(14, "span");
                __builder3.AddAttribute(15, "class", "loginPagePortalText");
                __builder3.AddContent(16, localizer.Keys["SuccessUser:UserRegistration"]);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();   // /MudContainer

            __builder2.AddMarkupContent(17, "\r\n    ");

            // details container
            __builder2.OpenComponent<global::MudBlazor.MudContainer>(18);
            __builder2.AddComponentParameter(19, "MaxWidth", global::MudBlazor.MaxWidth.Medium);
            __builder2.AddComponentParameter(20, "Class", "mudContainerShifts mt-1");
            __builder2.AddAttribute(21, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenElement(22, "div");
                __builder3.AddAttribute(23, "style", "text-align:center;");

                __builder3.OpenElement(24, "div");
                __builder3.AddAttribute(25, "class", "row");
                __builder3.OpenElement(26, "span");
                __builder3.AddAttribute(27, "class", "aftershiftManagementtext2 p-0");
                __builder3.AddContent(28, localizer.Keys["SuccessUser:ApplicationSubmited"]);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(29, "\r\n            ");

                __builder3.OpenElement(30, "div");
                __builder3.AddAttribute(31, "class", "row");
                __builder3.OpenElement(32, "span");
                __builder3.AddAttribute(33, "class", "aftershiftManagementtext2 p-0");
                __builder3.AddContent(34, localizer.Keys["SuccessUser:Username"]);
                __builder3.AddContent(35, " : ");
                // The null-conditional access keeps rendering from throwing if a render runs while
                // the model is null, for instance around the redirect in OnInitialized.
                __builder3.AddContent(36, UserRegistrationViewModel?.CreatedUserUsermane);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(37, "\r\n            ");

                __builder3.OpenElement(38, "div");
                __builder3.AddAttribute(39, "class", "row");
                __builder3.OpenElement(40, "span");
                __builder3.AddAttribute(41, "class", "aftershiftManagementtext2 p-0");
                __builder3.AddContent(42, localizer.Keys["SuccessUser:Email"]);
                __builder3.AddContent(43, " : ");
                __builder3.AddContent(44, UserRegistrationViewModel?.Email);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(45, "\r\n            ");

                __builder3.OpenElement(46, "div");
                __builder3.AddAttribute(47, "class", "row");
                __builder3.OpenElement(48, "span");
                __builder3.AddAttribute(49, "class", "aftershiftManagementtext2 p-0");
                __builder3.AddContent(50, localizer.Keys["SuccessUser:EmailSent"]);
                __builder3.CloseElement();
                __builder3.CloseElement();
                __builder3.AddMarkupContent(51, "\r\n            ");

                __builder3.OpenElement(52, "div");
                __builder3.AddAttribute(53, "style", "justify-content: center;");
                __builder3.AddAttribute(54, "class", "row mt-4");
                __builder3.OpenComponent<global::VeldaBex.Portal.Components.Buttons.NewBackAndCancelButton>(55);
                __builder3.AddComponentParameter(56, "ButtonText", localizer.Keys["Wizard:BackToHome"]);
                // Binding through EventCallback.Factory with this as the receiver makes the
                // component re-render after the handler's task completes.
                __builder3.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ReturnToHomePage)));
                __builder3.CloseComponent();
                __builder3.CloseElement();

                __builder3.CloseElement();
            }));
            __builder2.CloseComponent();   // /MudContainer
        }));
        __builder.CloseComponent(); // /MudPaper
    }
    #endregion
}
