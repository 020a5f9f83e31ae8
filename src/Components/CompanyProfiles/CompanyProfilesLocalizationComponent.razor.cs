/*
 * Renders a full-width grid item holding a localized label and a text field that edits the company
 * profile text of the localization DTO the parent passes in. The field reads its value from that
 * DTO on each render, and every change is written straight back into the same DTO instance, so the
 * parent reads the edited text from its own object and gets no event.
 */
using AKSoftware.Localization.MultiLanguages;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Components.CompanyProfiles;

public class CompanyProfilesLocalizationComponent : ComponentBase
{
    [Parameter] public CompanyProfileLocalizationDto SelectedTranslatedCompanyProfileLocalizationDto { get; set; }

    [Inject] private ILanguageContainerService localizer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "Class", "mt-3");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenElement(4, "div");
            item.AddAttribute(5, "class", "allLabels");
            item.AddContent(6, localizer.Keys["SupplierCategories:Title"]);
            item.CloseElement();

            item.OpenComponent<MudTextField<string>>(8);
            item.AddComponentParameter(9, "Class", "mt-3");
            item.AddComponentParameter(10, "FullWidth", true);
            item.AddComponentParameter(11, "Value", SelectedTranslatedCompanyProfileLocalizationDto.CompanyProfileText);
            // Because the callback is created with this component as its receiver, this component
            // re-renders after each change. The parent is not notified; it only shares the
            // modified DTO.
            item.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
            {
                SelectedTranslatedCompanyProfileLocalizationDto.CompanyProfileText = value;
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnInitialized()
    {
        localizer.InitLocalizedComponent(this);
        base.OnInitialized();
    }
}
