/*
 * Renders a read-only summary of a physical-entity registration as a MudGrid, built by hand with
 * RenderTreeBuilder instead of markup. BuildRenderTree reads the RegistrationViewModel parameter
 * and lays out labelled fields through RenderField, divider-separated section titles through
 * RenderTitle, and finally the invitation email list. Labels come from the injected localizer,
 * which OnInitialized registers before the first render reads its Keys.
 */
using Application.ViewModels.RegistrationViewModel;
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewOrganization;

public class SummarizePhysicalEntity : ComponentBase
{
	private const string SectionTitleStyle = "width:100%; font: 500 20px / 32px Roboto; letter-spacing: .0075em; text-align:left; color: #0d47a1;";
	private const string EmailTitleStyle = "width:100%; font: 500 20px / 24px Roboto; letter-spacing: .0075em; text-align:left; color: #0d47a1;";
	/// <summary>
	/// Whitespace markup placed between grid items; SectionSeparator adds one blank line more.
	/// </summary>
	private const string ItemSeparator = "\r\n    ";
	private const string SectionSeparator = "\r\n\r\n    ";

	#region Parameters
	/// <summary>
	/// Must be set by the parent: rendering dereferences SelectedVatCountry, SelectedLanguage,
	/// SelectedTimeZone, SelectedCurrency, SelectedCountry and EmailAccountForInvitation without
	/// null checks.
	/// </summary>
	[Parameter]
	public RegistrationViewModel RegistrationViewModel { get; set; } = null!;

	#endregion

	#region Injects
	[Inject]
	private ILanguageContainerService localizer { get; set; } = null!;
	#endregion

	protected override void OnInitialized()
	{
		// Registers this component with the localizer before BuildRenderTree reads localizer.Keys.
		localizer.InitLocalizedComponent(this);
		base.OnInitialized();
	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		builder.OpenComponent<MudGrid>(0);
		builder.AddComponentParameter(1, "Style", "text-align: left;");
		builder.AddAttribute(2, "ChildContent", (RenderFragment)(grid =>
		{
			// The VAT line joins country code and number with one space, so code "BE" and number
			// "0123" display as "BE 0123".
			RenderField(grid, 3, localizer.Keys["Wizard:VAT"],
				RegistrationViewModel.SelectedVatCountry.Code + " " + RegistrationViewModel.VATNumber);
			grid.AddMarkupContent(4, ItemSeparator);
			RenderField(grid, 5, localizer.Keys["Wizard:FirstName"], RegistrationViewModel.AdministratorFirstName);
			grid.AddMarkupContent(6, ItemSeparator);
			RenderField(grid, 7, localizer.Keys["Wizard:LastName"], RegistrationViewModel.AdministratorLastName);
			grid.AddMarkupContent(8, ItemSeparator);
			RenderField(grid, 9, localizer.Keys["Wizard:Email"], RegistrationViewModel.AdministratorEmail);
			grid.AddMarkupContent(10, ItemSeparator);
			RenderField(grid, 11, localizer.Keys["Wizard:Telephone"], RegistrationViewModel.AdministratorTelephone1);
			grid.AddMarkupContent(12, ItemSeparator);
			RenderField(grid, 13, localizer.Keys["Wizard:Language"], RegistrationViewModel.SelectedLanguage.Name);
			grid.AddMarkupContent(14, ItemSeparator);
			RenderField(grid, 15, localizer.Keys["Wizard:TimeZone"], RegistrationViewModel.SelectedTimeZone.Name);
			grid.AddMarkupContent(16, ItemSeparator);
			RenderField(grid, 17, localizer.Keys["Wizard:Currency"], RegistrationViewModel.SelectedCurrency.Name);
			grid.AddMarkupContent(18, SectionSeparator);

			// The divider has no parameters, so it is opened and closed at once.
			grid.OpenComponent<MudDivider>(19);
			grid.CloseComponent();
			grid.AddMarkupContent(20, ItemSeparator);
			RenderTitle(grid, 21, localizer.Keys["Wizard:Address"], SectionTitleStyle);
			grid.AddMarkupContent(22, SectionSeparator);

			RenderField(grid, 23, localizer.Keys["Wizard:Street"], RegistrationViewModel.Address);
			grid.AddMarkupContent(24, ItemSeparator);
			RenderField(grid, 25, localizer.Keys["Wizard:ZipCode"], RegistrationViewModel.ZipCode);
			grid.AddMarkupContent(26, ItemSeparator);
			RenderField(grid, 27, localizer.Keys["Wizard:Town"], RegistrationViewModel.City);
			grid.AddMarkupContent(28, ItemSeparator);
			RenderField(grid, 29, localizer.Keys["Wizard:Country"], RegistrationViewModel.SelectedCountry.Name);
			grid.AddMarkupContent(30, SectionSeparator);

			grid.OpenComponent<MudDivider>(31);
			grid.CloseComponent();
			grid.AddMarkupContent(32, ItemSeparator);
			RenderTitle(grid, 33, localizer.Keys["Wizard:EmailExplanationTitle"], EmailTitleStyle);
			grid.AddMarkupContent(34, SectionSeparator);

			grid.OpenComponent<MudItem>(35);
			grid.AddComponentParameter(36, "xs", 12);
			grid.AddComponentParameter(37, "Class", "mt-6");
			grid.AddAttribute(38, "ChildContent", (RenderFragment)(content =>
			{
				// Each address gets its own span followed by ";", so two addresses a and b render
				// as "a;b;" with a trailing semicolon; an empty list leaves the item empty.
				// Reusing sequence numbers 39 to 41 on each pass is how loops keep a stable diff.
				foreach (string email in RegistrationViewModel.EmailAccountForInvitation)
				{
					content.OpenElement(39, "span");
					content.AddContent(40, email);
					content.AddContent(41, ";");
					content.CloseElement();
				}
			}));
			grid.CloseComponent();
		}));
		builder.CloseComponent();
	}

	/// <summary>
	/// Emits one grid cell that spans the full width on extra-small screens and half on small and
	/// up, with the localized label in an "allLabels" div above a span holding the value.
	/// </summary>
	private static void RenderField(RenderTreeBuilder builder, int sequence, string label, string? value)
	{
		// The region gives this helper its own sequence scope, so its internal numbers 0 to 4
		// cannot clash with the caller's; the caller's sequence argument must still be unique
		// among its siblings.
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "xs", 12);
		builder.AddComponentParameter(2, "sm", 6);
		builder.AddComponentParameter(3, "Class", "mt-6");
		builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(0, "div");
			content.AddAttribute(1, "class", "allLabels");
			content.AddContent(2, label);
			content.CloseElement();
			content.AddMarkupContent(3, "\r\n        ");
			content.OpenElement(4, "span");
			// A null value leaves the span empty.
			content.AddContent(5, value);
			content.CloseElement();
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}

	/// <summary>
	/// Emits a full-width title cell; the caller passes the inline style, so section titles use a
	/// 32px line height and the email title 24px.
	/// </summary>
	private static void RenderTitle(RenderTreeBuilder builder, int sequence, string title, string style)
	{
		builder.OpenRegion(sequence);
		builder.OpenComponent<MudItem>(0);
		builder.AddComponentParameter(1, "xs", 12);
		builder.AddComponentParameter(2, "Class", "mt-6");
		builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(0, "span");
			content.AddAttribute(1, "style", style);
			content.AddContent(2, title);
			content.CloseElement();
		}));
		builder.CloseComponent();
		builder.CloseRegion();
	}
}
