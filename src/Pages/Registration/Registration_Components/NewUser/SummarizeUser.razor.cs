/*
 * Shows a read-only summary of a new user's registration data before it is submitted. The
 * component renders two localized message lines and then a MudGrid of five labelled fields: first
 * name, last name, telephone, email and company department. All values are read straight from the
 * UserRegistrationViewModel parameter on every render. Labels and messages come from the injected
 * localizer, which is prepared in OnInitialized before the first BuildRenderTree call.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser
{
    /// <summary>
    /// The markup is built by hand in BuildRenderTree rather than from a template, so any layout
    /// change means editing the builder calls and keeping their sequence numbers consistent.
    /// </summary>
    public class SummarizeUser : ComponentBase
    {
        /// <summary>
        /// Must be set by the parent before rendering. SelectedOrganization and SelectedVatCountry
        /// are dereferenced directly in BuildRenderTree, so both must be non-null by the time this
        /// component renders.
        /// </summary>
        [Parameter]
        public UserRegistrationViewModel UserRegistrationViewModel { get; set; }

        [Inject]
        private ILanguageContainerService? localizer { get; set; }

        protected override void OnInitialized()
        {
            // Registers this component with the localizer before any Keys lookup happens in
            // BuildRenderTree.
            localizer.InitLocalizedComponent(this);

            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The integer passed to each builder call is a fixed sequence number that Blazor's
            // diff uses to match elements between renders. Each one must stay unique and constant
            // for its position, so copy-pasting a block without renumbering it breaks diffing.
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "mt-6 row");
            // The anonymous object's property names are inferred from the member accesses as Name,
            // Code and OrgVATNumber. Those are the names the localized Wizard:AboutToRegisterUser
            // text receives, so renaming a view model property changes the name passed to the
            // text.
            builder.AddContent(2, localizer.Keys["Wizard:AboutToRegisterUser", new
            {
                UserRegistrationViewModel.SelectedOrganization.Name,
                UserRegistrationViewModel.SelectedVatCountry.Code,
                UserRegistrationViewModel.OrgVATNumber
            }, false]);
            builder.CloseElement();
            // The plain whitespace between blocks is emitted as markup so the rendered HTML keeps
            // the same spacing as a template would.
            builder.AddMarkupContent(3, "\r\n\r\n");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "mt-6 row");
            builder.AddContent(6, localizer.Keys["Wizard:InformationCorrectMessage"]);
            builder.CloseElement();
            builder.AddMarkupContent(7, "\r\n\r\n");
            builder.OpenComponent<MudGrid>(8);
            builder.AddComponentParameter(9, "Class", "mt-6");
            builder.AddComponentParameter(10, "Style", "text-align: left;");
            // This lambda runs when MudGrid renders its child content, so the view model values
            // are read at that point and not when the fragment is created.
            builder.AddAttribute(11, "ChildContent", (RenderFragment)(grid =>
            {
                grid.OpenComponent<MudItem>(12);
                // MudBlazor's grid has 12 columns. Each item spans all 12 on extra-small screens,
                // one per row, and 2 from the sm breakpoint up. The five items therefore use 5 × 2
                // = 10 columns and sit on one row at sm and above.
                grid.AddComponentParameter(13, "xs", 12);
                grid.AddComponentParameter(14, "sm", 2);
                grid.AddComponentParameter(15, "Class", "mt-6");
                grid.AddAttribute(16, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(17, "div");
                    item.AddAttribute(18, "class", "allLabels");
                    item.AddContent(19, localizer.Keys["Wizard:FirstName"]);
                    item.CloseElement();
                    item.AddMarkupContent(20, "\r\n        ");
                    item.OpenElement(21, "span");
                    // Each value is written as plain text content, so a null property renders as
                    // an empty span rather than throwing.
                    item.AddContent(22, UserRegistrationViewModel.Firstname);
                    item.CloseElement();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(23, "\r\n\r\n    ");

                grid.OpenComponent<MudItem>(24);
                grid.AddComponentParameter(25, "xs", 12);
                grid.AddComponentParameter(26, "sm", 2);
                grid.AddComponentParameter(27, "Class", "mt-6");
                grid.AddAttribute(28, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(29, "div");
                    item.AddAttribute(30, "class", "allLabels");
                    item.AddContent(31, localizer.Keys["Wizard:LastName"]);
                    item.CloseElement();
                    item.AddMarkupContent(32, "\r\n        ");
                    item.OpenElement(33, "span");
                    item.AddContent(34, UserRegistrationViewModel.Lastname);
                    item.CloseElement();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(35, "\r\n\r\n    ");

                grid.OpenComponent<MudItem>(36);
                grid.AddComponentParameter(37, "xs", 12);
                grid.AddComponentParameter(38, "sm", 2);
                grid.AddComponentParameter(39, "Class", "mt-6");
                grid.AddAttribute(40, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(41, "div");
                    item.AddAttribute(42, "class", "allLabels");
                    item.AddContent(43, localizer.Keys["Wizard:Telephone"]);
                    item.CloseElement();
                    item.AddMarkupContent(44, "\r\n        ");
                    item.OpenElement(45, "span");
                    item.AddContent(46, UserRegistrationViewModel.Telephone);
                    item.CloseElement();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(47, "\r\n\r\n    ");

                grid.OpenComponent<MudItem>(48);
                grid.AddComponentParameter(49, "xs", 12);
                grid.AddComponentParameter(50, "sm", 2);
                grid.AddComponentParameter(51, "Class", "mt-6");
                grid.AddAttribute(52, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(53, "div");
                    item.AddAttribute(54, "class", "allLabels");
                    item.AddContent(55, localizer.Keys["Wizard:Email"]);
                    item.CloseElement();
                    item.AddMarkupContent(56, "\r\n        ");
                    item.OpenElement(57, "span");
                    item.AddContent(58, UserRegistrationViewModel.Email);
                    item.CloseElement();
                }));
                grid.CloseComponent();
                grid.AddMarkupContent(59, "\r\n    ");

                // The fifth item is the last child of the grid, so no whitespace markup follows it
                // before the fragment ends.
                grid.OpenComponent<MudItem>(60);
                grid.AddComponentParameter(61, "xs", 12);
                grid.AddComponentParameter(62, "sm", 2);
                grid.AddComponentParameter(63, "Class", "mt-6");
                grid.AddAttribute(64, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenElement(65, "div");
                    item.AddAttribute(66, "class", "allLabels");
                    item.AddContent(67, localizer.Keys["Wizard:CompanyDepartment"]);
                    item.CloseElement();
                    item.AddMarkupContent(68, "\r\n        ");
                    item.OpenElement(69, "span");
                    item.AddContent(70, UserRegistrationViewModel.CompanyDepartment);
                    item.CloseElement();
                }));
                grid.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
