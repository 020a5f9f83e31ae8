/*
 * Renders one step of a wizard in which the user picks CPV codes, working on a
 * RegistrationViewModel that it shares with its parent and with the embedded
 * CpvCategoriesComponent. On start it awaits the view model's CPV page setup and then re-renders.
 * Back and Next write the target step number into the view model's WizardStep and then fire
 * ToOrgRegistration. Next does this only when at least one code is selected.
 */
using System.Linq;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using AutoMapper;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using SDK.Interfaces.Settings;
using VeldaBex.Portal.Components.Buttons;
using VeldaBex.Portal.Components.Cpv;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public class WizardStep4Cpv : ComponentBase
{
    #region DependencyInjection

    [Inject]
    private ISnackbar Snackbar { get; set; }
    
    [Inject]
    private ILanguageContainerService localizer { get; set; }
    
    [Inject]
    private IMapper Mapper { get; set; }
    
    [Inject]
    private ISettingsService SettingsService { get; set; }
        

    #endregion
    
    #region Parameter

    /// <summary>
    /// This must be set before initialization, since OnInitializedAsync calls into it at once.
    /// NextPage reads SelectedCpvList from it.
    /// </summary>
    [Parameter]
    public RegistrationViewModel RegistrationViewModel { get; set; }

    /// <summary>
    /// It is invoked with no argument, so the parent learns the target step only from
    /// RegistrationViewModel.WizardStep, which is set just before each call.
    /// </summary>
    [Parameter]
    public EventCallback ToOrgRegistration { get; set; }

    #endregion
    
    
    #region Startup

    protected override async Task OnInitializedAsync()
    {
        localizer.InitLocalizedComponent(this);
        
        // The CPV page data is awaited first, then StateHasChanged forces a render that shows
        // whatever it loaded.
        await RegistrationViewModel.InitializeCpvPage();
        StateHasChanged();
    }
    #endregion


    #region Layout

    /// <summary>
    /// The sequence numbers are fixed literals because Blazor's diffing matches frames by them.
    /// Keep them unique and unchanged across renders when editing this tree.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "Class", "mt-6 pt-10");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CpvCategoriesComponent>(4);
            content.AddComponentParameter(5, "RegistrationViewModel", RegistrationViewModel);
            content.AddComponentParameter(6, "FromRegistration", true);
            content.CloseComponent();
            content.AddMarkupContent(7, "\r\n    ");

            content.OpenComponent<MudStack>(8);
            content.AddComponentParameter(9, "Class", "pt-10");
            content.AddComponentParameter(10, "Row", true);
            content.AddComponentParameter(11, "Justify", Justify.SpaceBetween);
            content.AddAttribute(12, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudItem>(13);
                stack.AddComponentParameter(14, "Style", "min-width:200px;");
                stack.AddAttribute(15, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<NewBackAndCancelButton>(16);
                    item.AddComponentParameter(17, "ButtonText", localizer.Keys["Common:Back"]);
                    // Creating the callback with this as receiver makes the component re-render
                    // after Back completes.
                    item.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, Back));
                    item.CloseComponent();
                }));
                stack.CloseComponent();
                stack.AddMarkupContent(19, "\r\n            ");

                stack.OpenComponent<MudItem>(20);
                stack.AddComponentParameter(21, "Style", "min-width:200px;");
                stack.AddAttribute(22, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<PrimaryButton>(23);
                    item.AddComponentParameter(24, "ButtonText", localizer.Keys["Common:Next"]);
                    item.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, NextPage));
                    item.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\r\n<br>\r\n<br>");
    }

    #endregion


    #region WizardSteps

    private async Task NextPage()
    {
        // With an empty selection the step stays at 4 and only the warning appears.
        if (RegistrationViewModel.SelectedCpvList.Count() > 0)
        {
            // The step is written before the callback so the parent reads 5 when it reacts.
            RegistrationViewModel.WizardStep = 5;
            await ToOrgRegistration.InvokeAsync();
        }
        else
        {
            // The refusal notice shows in the warning style.
            Snackbar.Add("It is mandatory that at least one CPV Code is chosen", Severity.Warning);
        }
    }

    private async Task Back()
    {
        // Step 3 is the previous step. Going back skips the selection check, so unfinished choices
        // stay in the view model.
        RegistrationViewModel.WizardStep = 3;
        await ToOrgRegistration.InvokeAsync();
    }

    #endregion


}
