/*
 * Renders a read-only summary of a new organisation's registration data as a MudGrid, built by
 * hand on the RenderTreeBuilder. BuildRenderTree passes BuildGridContent as the grid's child
 * content, and that method lays out labelled fields, section titles, dividers, an email list and a
 * CPV data grid in a fixed order. Every block goes through AddItem or AddDivider, which wrap it in
 * its own region. Each block's nested sequence numbers can therefore restart at 0 without
 * clashing. Labels and column titles are looked up through the injected localizer.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Application.ViewModels.RegistrationViewModel;
using MudBlazor;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using System.ComponentModel;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization
{
    public class SummarizeLegalEntity : ComponentBase
    {
        [Parameter]
        public RegistrationViewModel RegistrationViewModel { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        protected override void OnInitialized()
        {
            // Registers the component with the localizer before the first render, because every
            // label and column title read during rendering comes from localizer.Keys.
            localizer.InitLocalizedComponent(this);
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Style", "text-align: left;");
            // The grid content is passed as a delegate, so the fields are emitted only when
            // MudGrid renders its child content.
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildGridContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Sequence numbers here are fixed literals, one per call site, so the diff can match each
        /// block across re-renders. Adding a block means giving it a new number that keeps the
        /// order increasing.
        /// </summary>
        private void BuildGridContent(RenderTreeBuilder builder)
        {
            AddField(builder, 0, "Wizard:TradingName", RegistrationViewModel.TradingName, false);
            AddField(builder, 1, "Wizard:FullCompanyName", RegistrationViewModel.FullCompanyName, false);
            // Joins the VAT country code and the number with one space. SelectedVatCountry,
            // SelectedLanguage, SelectedTimeZone, SelectedCurrency and SelectedCountry are
            // dereferenced directly, so they must be set before this renders.
            AddField(builder, 2, "Wizard:VAT", $"{RegistrationViewModel.SelectedVatCountry.Code} {RegistrationViewModel.VATNumber}", true);
            AddField(builder, 3, "Wizard:Telephone", RegistrationViewModel.Telephone1, true);
            AddField(builder, 4, "Wizard:Language", RegistrationViewModel.SelectedLanguage.Name, true);
            AddField(builder, 5, "Wizard:TimeZone", RegistrationViewModel.SelectedTimeZone.Name, true);
            AddField(builder, 6, "Wizard:Currency", RegistrationViewModel.SelectedCurrency.Name, true);

            AddDivider(builder, 7);
            AddTitle(builder, 8, "Wizard:CompanyAddress");

            AddField(builder, 9, "Wizard:Street", RegistrationViewModel.Address, true);
            AddField(builder, 10, "Wizard:ZipCode", RegistrationViewModel.ZipCode, true);
            AddField(builder, 11, "Wizard:Town", RegistrationViewModel.City, true);
            AddField(builder, 12, "Wizard:Country", RegistrationViewModel.SelectedCountry.Name, true);

            AddDivider(builder, 13);

            AddField(builder, 14, "Wizard:FirstName", RegistrationViewModel.AdministratorFirstName, true);
            AddField(builder, 15, "Wizard:LastName", RegistrationViewModel.AdministratorLastName, true);
            AddField(builder, 16, "Wizard:Email", RegistrationViewModel.AdministratorEmail, true);
            AddField(builder, 17, "Wizard:Telephone", RegistrationViewModel.AdministratorTelephone1, true);

            AddDivider(builder, 18);
            AddTitle(builder, 19, "Wizard:EmailExplanationTitle");

            AddItem(builder, 20, false, content =>
            {
                // Each address gets its own span followed by a semicolon, so two addresses render
                // as "a;b;" with a trailing separator. An empty list renders an empty item.
                foreach (string email in RegistrationViewModel.EmailAccountForInvitation)
                {
                    content.OpenElement(0, "span");
                    content.AddContent(1, email);
                    content.AddContent(2, ";");
                    content.CloseElement();
                }
            });

            AddDivider(builder, 21);
            AddTitle(builder, 22, "Wizard:EuropeantandardCPV");
            AddItem(builder, 23, false, BuildCpvGrid);
        }

        private void BuildCpvGrid(RenderTreeBuilder builder)
        {
            // The data grid has a fixed height of 300 and shows SelectedCpvList as its rows.
            builder.OpenComponent<MudDataGrid<CustomerCPVCategoryDto>>(0);
            builder.AddComponentParameter(1, "Height", "300");
            builder.AddComponentParameter(2, "Items", RegistrationViewModel.SelectedCpvList);
            builder.AddComponentParameter(3, "Columns", (RenderFragment)BuildCpvColumns);
            builder.CloseComponent();
        }

        private void BuildCpvColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PropertyColumn<CustomerCPVCategoryDto, string>>(0);
            builder.AddComponentParameter(1, "Property", (Expression<Func<CustomerCPVCategoryDto, string>>)(x => x.CpvCode));
            builder.AddComponentParameter(2, "Title", localizer.Keys["Wizard:Code"]);
            builder.CloseComponent();

            builder.OpenComponent<PropertyColumn<CustomerCPVCategoryDto, string>>(3);
            // Shows the description of the first localization only. Every CPV item therefore needs
            // at least one entry in CpvLocalizations, or First has nothing to return.
            builder.AddComponentParameter(4, "Property", (Expression<Func<CustomerCPVCategoryDto, string>>)(x => x.CpvLocalizations.First().Description));
            builder.AddComponentParameter(5, "Title", localizer.Keys["Wizard:Description"]);
            builder.CloseComponent();
        }

        /// <summary>
        /// Emits a localized label div with the allLabels class above a span holding the value. The
        /// value is passed as object, so callers can hand over any type without converting it
        /// first.
        /// </summary>
        private void AddField(RenderTreeBuilder builder, int sequence, string labelKey, object value, bool halfWidth)
        {
            AddItem(builder, sequence, halfWidth, content =>
            {
                content.OpenElement(0, "div");
                content.AddAttribute(1, "class", "allLabels");
                content.AddContent(2, localizer.Keys[labelKey]);
                content.CloseElement();
                content.OpenElement(3, "span");
                content.AddContent(4, value);
                content.CloseElement();
            });
        }

        private void AddTitle(RenderTreeBuilder builder, int sequence, string labelKey)
        {
            // Titles always span the full row, since halfWidth is passed as false.
            AddItem(builder, sequence, false, content =>
            {
                content.OpenElement(0, "span");
                content.AddAttribute(1, "class", "registrationCreateCss");
                content.AddContent(2, localizer.Keys[labelKey]);
                content.CloseElement();
            });
        }

        private static void AddDivider(RenderTreeBuilder builder, int sequence)
        {
            // The region scopes the inner sequence numbers, so the divider can start at 0 like the
            // item blocks.
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudDivider>(0);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Opens a region at the caller's sequence and places one MudItem inside it with the given
        /// content. Because the inner numbers restart within the region, AddField, AddTitle and the
        /// email lambda can all reuse 0 to 4.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, bool halfWidth, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            // Every item takes the full 12 columns on extra-small screens.
            builder.AddComponentParameter(1, "xs", 12);
            if (halfWidth)
            {
                // With halfWidth, the item takes 6 of 12 columns from the sm breakpoint up, so two
                // such fields share a row. When halfWidth is false, sequence 2 is skipped, which
                // is fine because the numbers only need to increase.
                builder.AddComponentParameter(2, "sm", 6);
            }
            builder.AddComponentParameter(3, "Class", "mt-6");
            builder.AddComponentParameter(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
