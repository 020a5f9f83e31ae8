/*
 * Lets the user pick a VAT country and type an organisation VAT number, then looks the number up
 * through the shared UserRegistrationViewModel and decides where the wizard goes next. On
 * initialisation the country list is loaded from the view model and rendered sorted by name, and
 * both inputs write straight back into the view model. The Next button appears only once both
 * inputs are set. Its handler runs the VAT check, then branches on the error message and on how
 * many organisations came back. Leaving the step means setting WizardStep to 2 on the view model
 * and then invoking ToOrgRegistration, in that order.
 */
using AKSoftware.Localization.MultiLanguages.Blazor;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AKSoftware.Localization.MultiLanguages;
using Application.ViewModels.RegistrationViewModel;
using VeldaBex.Portal.Components.PopUp;
using VeldaBex.PortalService.Dtos;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Linq;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser
{
    public class WizardStep1UserAfm : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Builds a country select, a VAT number field and a conditional Next button. The integer
        /// passed with each call is a sequence number the Blazor renderer uses to match frames
        /// between renders, so each call site keeps its own fixed value; reusing or shifting them
        /// confuses the diff, most of all around the conditional button.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudBlazor.MudItem>(0);
            __builder.AddComponentParameter(1, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
            __builder.AddComponentParameter(2, "Class", "mt-6 pt-10");
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<MudBlazor.MudItem>(4);
                __builder2.AddComponentParameter(5, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(7, "div");
                    __builder3.AddAttribute(8, "class", "allLabels");
                    // The localized prompt is followed by a literal asterisk that marks the field
                    // as mandatory.
                    __builder3.AddContent(9, localizer.Keys["Wizard:ChooseCountryPrompt"]);
                    __builder3.AddMarkupContent(10, "*\r\n        ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(11, "\r\n        ");
                    // The select is typed on VatCountryDto, so the selected item itself, not its
                    // name, is what lands in SelectedVatCountry.
                    __builder3.OpenComponent<MudBlazor.MudSelect<VatCountryDto>>(12);
                    __builder3.AddComponentParameter(13, "Placeholder", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Wizard:SelectCountry"]));
                    // Supplies the text MudSelect shows for the current value; convertFunc returns
                    // the country name, or null when no country is selected.
                    __builder3.AddComponentParameter(14, "ToStringFunc", convertFunc);
                    __builder3.AddComponentParameter(15, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<VatCountryDto>(UserRegistrationViewModel.SelectedVatCountry));
                    // Writes the chosen country to the view model. The callback's receiver is this
                    // component, so invoking it also re-renders this component, which refreshes
                    // the VAT prefix and re-evaluates the Next button condition.
                    __builder3.AddComponentParameter(16, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<VatCountryDto>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<VatCountryDto>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.SelectedVatCountry = __value, UserRegistrationViewModel.SelectedVatCountry))));
                    __builder3.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        // Options are sorted by Name on each render without reordering the stored
                        // list; until loading finishes the list is empty and the select offers
                        // nothing.
                        foreach (var item in _vatCountryDtoList.OrderBy(c => c.Name))
                        {
                            __builder4.OpenComponent<MudBlazor.MudSelectItem<VatCountryDto>>(18);
                            __builder4.AddComponentParameter(19, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<VatCountryDto>(item));
                            __builder4.AddAttribute(20, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                            {
                                __builder5.AddContent(21, item.Name);
                            }));
                            __builder4.CloseComponent();
                        }
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(22, "\r\n    ");
                __builder2.OpenComponent<MudBlazor.MudItem>(23);
                __builder2.AddComponentParameter(24, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder2.AddComponentParameter(25, "Class", "pt-10");
                __builder2.AddAttribute(26, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenElement(27, "div");
                    __builder3.AddAttribute(28, "class", "allLabels");
                    __builder3.AddContent(29, localizer.Keys["Wizard:CompanyVATNumber"]);
                    __builder3.AddMarkupContent(30, "*\r\n        ");
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(31, "\r\n        ");
                    __builder3.OpenComponent<MudBlazor.MudTextField<string>>(32);
                    __builder3.AddComponentParameter(33, "Adornment", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Adornment>(MudBlazor.Adornment.Start));
                    // The selected country's Code is shown as a fixed prefix in front of the
                    // number, so it changes as soon as another country is chosen.
                    __builder3.AddComponentParameter(34, "AdornmentText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.SelectedVatCountry.Code));
                    // Immediate makes the field push its value on each keystroke rather than on
                    // blur, so the Next button below can appear while the user is still typing.
                    __builder3.AddComponentParameter(35, "Immediate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder3.AddComponentParameter(36, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.OrgVATNumber));
                    __builder3.AddComponentParameter(37, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.OrgVATNumber = __value, UserRegistrationViewModel.OrgVATNumber))));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                // Next is rendered only when a VAT number has been typed and the selected country
                // has a non-zero Id. For example, OrgVATNumber "123" with country Id 5 shows the
                // button, while the same number with Id 0, or an empty number with Id 5, hides it.
                if (!string.IsNullOrEmpty(UserRegistrationViewModel.OrgVATNumber) && UserRegistrationViewModel.SelectedVatCountry.Id != 0)
                {
                    __builder2.OpenComponent<MudBlazor.MudStack>(38);
                    __builder2.AddComponentParameter(39, "Class", "pt-10");
                    __builder2.AddComponentParameter(40, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    __builder2.AddComponentParameter(41, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Justify?>(MudBlazor.Justify.FlexEnd));
                    __builder2.AddAttribute(42, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                    {
                        __builder3.OpenComponent<MudBlazor.MudItem>(43);
                        __builder3.AddComponentParameter(44, "Style", "min-width:200px;");
                        __builder3.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                        {
                            __builder4.OpenComponent<VeldaBex.Portal.Components.Buttons.PrimaryButton>(46);
                            __builder4.AddComponentParameter(47, "ButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Common:Next"]));
                            // Clicking Next runs the VAT lookup and the branching in
                            // CheckVatEndContinue.
                            __builder4.AddComponentParameter(48, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, CheckVatEndContinue)));
                            __builder4.CloseComponent();
                        }));
                        __builder3.CloseComponent();
                    }));
                    __builder2.CloseComponent();
                }
            }));
            __builder.CloseComponent();
            __builder.AddMarkupContent(49, "\r\n<br>\r\n<br>");
        }
        /// <summary>
        /// Shared wizard state from the parent: the country, the VAT number, the lookup results and
        /// WizardStep are all read from and written to this object.
        /// </summary>
        [Parameter]
        public UserRegistrationViewModel UserRegistrationViewModel { set; get; }


        /// <summary>
        /// Invoked after WizardStep has been changed, so its handler sees the new step.
        /// </summary>
        [Parameter]
        public Microsoft.AspNetCore.Components.EventCallback ToOrgRegistration { set; get; }
        [Inject]
        ILanguageContainerService localizer { set; get; }
        [Inject]
        private IDialogService DialogService { get; set; }


        /// <summary>
        /// Starts empty so the first render, which can happen before the countries arrive, has
        /// nothing to list instead of a null.
        /// </summary>
        private List<VatCountryDto> _vatCountryDtoList { set; get; } = new();

        protected override async Task OnInitializedAsync()
        {
            localizer.InitLocalizedComponent(this);
            // Fetches the countries through the view model; the component may already have
            // rendered once with the empty list before this await completes.
            _vatCountryDtoList = await UserRegistrationViewModel.GetVatCountriesAsync();

            // Requests a render so the select picks up the loaded list.
            StateHasChanged();
        }

        /// <summary>
        /// Maps a country to its display name; the null-conditional makes an unset selection yield
        /// null text instead of throwing.
        /// </summary>
        Func<VatCountryDto, string> convertFunc = ci => ci?.Name;

        /// <summary>
        /// Runs the VAT check and routes on its outcome. An error message is shown first. No
        /// matching organisation ends with a notice. Exactly one moves straight to step 2. More
        /// than one opens a chooser and moves on only if an organisation ends up selected. Example:
        /// a lookup returning three organisations and no error message skips both notices and opens
        /// the chooser.
        /// </summary>
        private async Task CheckVatEndContinue()
        {
            // Everything below reads the outcome from the view model's ErrorMessage and
            // CheckVatListOrgs after this call returns.
            await UserRegistrationViewModel.CheckVat();
            if (!string.IsNullOrEmpty(UserRegistrationViewModel.ErrorMessage))
            {
                //ShowErrorInfo
                var errorParameters = new DialogParameters();


                errorParameters.Add("ContentText", UserRegistrationViewModel.ErrorMessage);

                var errorOptions = new DialogOptions()
                {
                    MaxWidth = MaxWidth.ExtraSmall,

                };
                // Waits for the info dialog to close; its title is empty, and the error text goes
                // in through the ContentText parameter.
                var dialogResult = await DialogService.Show<InfoPopUpComponent>("", errorParameters, errorOptions).Result;


                // A cancelled dialog stops here; any other close falls through to the
                // organisation-count checks, so an error and a non-empty result list can both be
                // acted on.
                if (dialogResult.Canceled)
                {
                    return;
                }
            }

            // Null and empty are treated alike: the user gets the localized not-found notice and
            // no step change happens.
            if (UserRegistrationViewModel.CheckVatListOrgs == null ||
                UserRegistrationViewModel.CheckVatListOrgs.Count() == 0)
            {
                //ShowErrorInfo
                var noCompanyParameters = new DialogParameters();


                noCompanyParameters.Add("ContentText", localizer.Keys["Wizard:NoCompanyFound"]);

                var noCompanyOptions = new DialogOptions()
                {
                    MaxWidth = MaxWidth.ExtraSmall,

                };
                await DialogService.Show<InfoPopUpComponent>("", noCompanyParameters, noCompanyOptions).Result;

                return;
            }

            // A single match needs no choice, so the step advances without opening the chooser.
            if (UserRegistrationViewModel.CheckVatListOrgs.Count() == 1)
            {
                //NEXT STEP
                UserRegistrationViewModel.WizardStep = 2;
                await ToOrgRegistration.InvokeAsync();
                return;
            }

            var chooserParameters = new DialogParameters();

            // The chooser receives the view model as a parameter, and the choice is read back from
            // SelectedOrganization below rather than from the dialog result.
            chooserParameters.Add("UserRegistrationViewModel", UserRegistrationViewModel);

            var options = new DialogOptions()
            {
                MaxWidth = MaxWidth.Medium,
            };

            // The dialog title is the localized multiple-registrations text with a colon appended.
            var chooserResult = await DialogService.Show<WizardStep1UserAfmChooseOrgComponent>
                (localizer.Keys["Wizard:MultipleRegistrationsWithThisVat"] + ":", chooserParameters, options).Result;


            if (chooserResult.Canceled)
            {
                return;
            }

            // Advances only when an organisation has been selected; otherwise WizardStep is left
            // unchanged and the callback is not invoked.
            if (UserRegistrationViewModel.SelectedOrganization != null)
            {
                UserRegistrationViewModel.WizardStep = 2;
                await ToOrgRegistration.InvokeAsync();
                return;
            }
        }
    }
}
