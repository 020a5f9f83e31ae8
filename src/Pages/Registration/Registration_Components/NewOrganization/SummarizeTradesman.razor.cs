/*
 * Renders a read-only summary of a registration view model as a MudBlazor grid, building the
 * render tree in code rather than in markup. BuildRenderTree opens a single MudGrid and passes
 * BuildGridContent as its child content. BuildGridContent then emits, in a fixed order, the
 * labelled fields, dividers, section titles, the invitation email list and a data grid of the
 * selected CPV categories. Each piece goes through AddItem or AddDivider, which wrap it in its own
 * region so that inner sequence numbers can restart at zero without clashing. Labels and titles
 * are looked up by key through the injected localizer.
 */
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.CategoryViewModel;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization
{
    public partial class SummarizeTradesman:ComponentBase
    {
        /// <summary>
        /// The two title styles differ only in line height (32px versus 24px). The large one heads
        /// the address and CPV sections, and the small one heads the email explanation.
        /// </summary>
        private const string LargeTitleStyle = "width:100%; font: 500 20px / 32px Roboto; letter-spacing: .0075em; text-align:left; color: #0d47a1;";
        private const string SmallTitleStyle = "width:100%; font: 500 20px / 24px Roboto; letter-spacing: .0075em; text-align:left; color: #0d47a1;";

        /// <summary>
        /// Must be set before rendering. BuildGridContent dereferences the selected VAT country,
        /// language, time zone, currency, country and the invitation list without null checks, so a
        /// null one throws during render.
        /// </summary>
        [Parameter]
        public RegistrationViewModel RegistrationViewModel { get; set; }

        [Inject]
        private ILanguageContainerService localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddAttribute(1, "Style", "text-align: left;");
            // The cast turns the method group into a RenderFragment, which the grid invokes later
            // with its own builder.
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildGridContent);
            builder.CloseComponent();
        }

        private void BuildGridContent(RenderTreeBuilder builder)
        {
            // Sequence numbers 0 to 19 rise in call order, and each one opens a region, so keep
            // them constant and increasing when entries are added or moved so that render diffing
            // matches frames. The VAT value joins the country code and number with a space, so
            // code "BE" and number "123" show as "BE 123".
            AddField(builder, 0, "Wizard:VAT", RegistrationViewModel.SelectedVatCountry.Code + " " + RegistrationViewModel.VATNumber);
            AddField(builder, 1, "Wizard:FirstName", RegistrationViewModel.AdministratorFirstName);
            AddField(builder, 2, "Wizard:LastName", RegistrationViewModel.AdministratorLastName);
            AddField(builder, 3, "Wizard:Email", RegistrationViewModel.AdministratorEmail);
            AddField(builder, 4, "Wizard:Telephone", RegistrationViewModel.AdministratorTelephone1);
            AddField(builder, 5, "Wizard:Language", RegistrationViewModel.SelectedLanguage.Name);
            AddField(builder, 6, "Wizard:TimeZone", RegistrationViewModel.SelectedTimeZone.Name);
            AddField(builder, 7, "Wizard:Currency", RegistrationViewModel.SelectedCurrency.Name);

            AddDivider(builder, 8);
            AddTitle(builder, 9, "Wizard:Address", LargeTitleStyle);

            AddField(builder, 10, "Wizard:Street", RegistrationViewModel.Address);
            AddField(builder, 11, "Wizard:ZipCode", RegistrationViewModel.ZipCode);
            AddField(builder, 12, "Wizard:Town", RegistrationViewModel.City);
            AddField(builder, 13, "Wizard:Country", RegistrationViewModel.SelectedCountry.Name);

            AddDivider(builder, 14);
            AddTitle(builder, 15, "Wizard:EmailExplanationTitle", SmallTitleStyle);

            AddItem(builder, 16, false, content =>
            {
                // Each address gets its own span followed by ";", so the last one also ends with a
                // semicolon, and an empty list leaves the item blank.
                foreach (string email in RegistrationViewModel.EmailAccountForInvitation)
                {
                    content.OpenElement(0, "span");
                    content.AddContent(1, email);
                    content.AddContent(2, ";");
                    content.CloseElement();
                }
            });

            AddDivider(builder, 17);
            AddTitle(builder, 18, "Wizard:EuropeantandardCPV", LargeTitleStyle);

            AddItem(builder, 19, false, content =>
            {
                content.OpenComponent<MudDataGrid<CategoryViewModel>>(0);
                content.AddAttribute(1, "Height", "300px");
                // The grid is fixed at 300px high and shows only the Code and Description columns.
                content.AddAttribute(2, "Items", RegistrationViewModel.SelectedCpvCategories);
                content.AddAttribute(3, "Columns", (RenderFragment)(columns =>
                {
                    columns.OpenComponent<PropertyColumn<CategoryViewModel, string>>(0);
                    // The explicit Expression cast makes the lambda reach PropertyColumn as an
                    // expression tree, which the Property parameter expects, rather than as a
                    // delegate.
                    columns.AddAttribute(1, "Property", (System.Linq.Expressions.Expression<System.Func<CategoryViewModel, string>>)(x => x.Code));
                    columns.CloseComponent();
                    columns.OpenComponent<PropertyColumn<CategoryViewModel, string>>(2);
                    columns.AddAttribute(3, "Property", (System.Linq.Expressions.Expression<System.Func<CategoryViewModel, string>>)(x => x.Description));
                    columns.CloseComponent();
                }));
                content.CloseComponent();
            });
        }

        /// <summary>
        /// On small screens and up, fields are half width, so two fit on a row. The label sits in a
        /// div with class allLabels above the value span. Because value is an object, AddContent
        /// renders its string form.
        /// </summary>
        private void AddField(RenderTreeBuilder builder, int sequence, string labelKey, object value)
        {
            AddItem(builder, sequence, true, content =>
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

        private void AddTitle(RenderTreeBuilder builder, int sequence, string titleKey, string style)
        {
            // Titles always take the full row width and carry their style inline.
            AddItem(builder, sequence, false, content =>
            {
                content.OpenElement(0, "span");
                content.AddAttribute(1, "style", style);
                content.AddContent(2, localizer.Keys[titleKey]);
                content.CloseElement();
            });
        }

        private static void AddDivider(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudDivider>(0);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// xs=12 makes every item full width on the smallest screens, and halfWidth adds sm=6.
        /// Sequence 2 is simply skipped when halfWidth is false, which is allowed because sequence
        /// numbers need not be contiguous. The mt-6 class adds top spacing.
        /// </summary>
        private static void AddItem(RenderTreeBuilder builder, int sequence, bool halfWidth, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "xs", 12);
            if (halfWidth)
            {
                builder.AddAttribute(2, "sm", 6);
            }
            builder.AddAttribute(3, "Class", "mt-6");
            builder.AddAttribute(4, "ChildContent", content);
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
