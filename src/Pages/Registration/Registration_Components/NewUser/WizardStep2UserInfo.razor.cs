/*
 * Collects the registering user's first name, last name, telephone, email and an optional company
 * department into the shared UserRegistrationViewModel through a MudForm. The form reports its
 * validity into _success, and the Next button is rendered only while that flag is true. Moving
 * forward therefore needs every required field filled and the email well formed. Back and Next
 * work the same way: each writes the target step into WizardStep and then invokes
 * ToOrgRegistration, leaving the actual step switch to whatever handles that callback.
 */
using AKSoftware.Localization.MultiLanguages;
using AKSoftware.Localization.MultiLanguages.Blazor;
using Application.ViewModels.RegistrationViewModel;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace VeldaBex.Portal.Pages.Registration.Registration_Components.NewUser
{
    public class WizardStep2UserInfo : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Builds a MudForm that wraps a grid of five inputs and a row of navigation buttons. Each
        /// integer argument is a sequence number the Blazor renderer uses to match frames between
        /// renders. Every call site keeps its own constant value, which lets the conditional Next
        /// button be added and removed without disturbing its neighbours.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The outer item spans the full width and uses the same top margin and padding classes
            // as the VAT step, so the two steps line up.
            __builder.OpenComponent<MudBlazor.MudItem>(0);
            __builder.AddComponentParameter(1, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
            __builder.AddComponentParameter(2, "Class", "mt-6 pt-10");
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
            {
                // The form wraps every input, so its validity covers all four required fields and
                // the email format together.
                __builder2.OpenComponent<MudBlazor.MudForm>(4);
                // Two-way binding of the form's validity: MudForm raises IsValidChanged as fields
                // validate, and the callback stores the value in _success and re-renders this
                // component, which is what shows or hides Next.
                __builder2.AddComponentParameter(5, "IsValid", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(_success));
                __builder2.AddComponentParameter(6, "IsValidChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<bool>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _success = __value, _success))));
                // Validation messages collected by the form are written back into _errors the same
                // way; this markup does not display them itself.
                __builder2.AddComponentParameter(7, "Errors", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string[]>(_errors));
                __builder2.AddComponentParameter(8, "ErrorsChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string[]>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string[]>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _errors = __value, _errors))));
                __builder2.AddAttribute(9, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
        {
                    __builder3.OpenComponent<MudBlazor.MudGrid>(10);
                    __builder3.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        // Each field sits in an item spanning all 12 grid columns on extra-small
                        // screens and 6 from the sm breakpoint up, so fields stack on phones and
                        // pair up two per row on wider screens.
                        __builder4.OpenComponent<MudBlazor.MudItem>(12);
                        __builder4.AddComponentParameter(13, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                        __builder4.AddComponentParameter(14, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                        __builder4.AddComponentParameter(15, "Class", "mt-6");
                        __builder4.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenElement(17, "div");
                            __builder5.AddAttribute(18, "class", "allLabels");
                            __builder5.AddContent(19, localizer.Keys["Wizard:FirstName"]);
                            // The literal asterisk after the label marks a required field; only
                            // fields that also set Required carry it.
                            __builder5.AddMarkupContent(20, "*\r\n            ");
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(21, "\r\n            ");
                            // The field validates as it is typed and is required; the localized text is
                            // the error shown when it is left empty.
                            __builder5.OpenComponent<MudBlazor.MudTextField<string>>(22);
                            __builder5.AddComponentParameter(23, "Immediate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(24, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(25, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Wizard:FirstNameRequired"]));
                            // Reads Firstname from the view model, and ValueChanged writes each
                            // keystroke back, so the view model holds the text as it is typed.
                            __builder5.AddComponentParameter(26, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.Firstname));
                            __builder5.AddComponentParameter(27, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.Firstname = __value, UserRegistrationViewModel.Firstname))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(28, "\r\n        ");
                        __builder4.OpenComponent<MudBlazor.MudItem>(29);
                        __builder4.AddComponentParameter(30, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                        __builder4.AddComponentParameter(31, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                        __builder4.AddComponentParameter(32, "Class", "mt-6");
                        __builder4.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenElement(34, "div");
                            __builder5.AddAttribute(35, "class", "allLabels");
                            __builder5.AddContent(36, localizer.Keys["Wizard:LastName"]);
                            __builder5.AddMarkupContent(37, "*\r\n            ");
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(38, "\r\n            ");
                            // Last name follows the same pattern as first name: immediate,
                            // required, with its own localized message for an empty value.
                            __builder5.OpenComponent<MudBlazor.MudTextField<string>>(39);
                            __builder5.AddComponentParameter(40, "Immediate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(41, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(42, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Wizard:LastNameRequired"]));
                            __builder5.AddComponentParameter(43, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.Lastname));
                            __builder5.AddComponentParameter(44, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.Lastname = __value, UserRegistrationViewModel.Lastname))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(45, "\r\n        ");
                        __builder4.OpenComponent<MudBlazor.MudItem>(46);
                        __builder4.AddComponentParameter(47, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                        __builder4.AddComponentParameter(48, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                        __builder4.AddComponentParameter(49, "Class", "mt-6");
                        __builder4.AddAttribute(50, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenElement(51, "div");
                            __builder5.AddAttribute(52, "class", "allLabels");
                            __builder5.AddContent(53, localizer.Keys["Wizard:Telephone"]);
                            __builder5.AddMarkupContent(54, "*\r\n            ");
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(55, "\r\n            ");
                            // Telephone is only checked for being non-empty; no format validation
                            // is attached.
                            __builder5.OpenComponent<MudBlazor.MudTextField<string>>(56);
                            __builder5.AddComponentParameter(57, "Immediate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(58, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            // Each required field carries its own localized RequiredError, so the
                            // message names the field that is missing.
                            __builder5.AddComponentParameter(59, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Wizard:TelephoneRequired"]));
                            __builder5.AddComponentParameter(60, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.Telephone));
                            __builder5.AddComponentParameter(61, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.Telephone = __value, UserRegistrationViewModel.Telephone))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(62, "\r\n        ");
                        __builder4.OpenComponent<MudBlazor.MudItem>(63);
                        __builder4.AddComponentParameter(64, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                        __builder4.AddComponentParameter(65, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                        __builder4.AddComponentParameter(66, "Class", "mt-6");
                        __builder4.AddAttribute(67, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenElement(68, "div");
                            __builder5.AddAttribute(69, "class", "allLabels");
                            __builder5.AddContent(70, localizer.Keys["Wizard:Email"]);
                            __builder5.AddMarkupContent(71, "*\r\n            ");
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(72, "\r\n            ");
                            // Email is the only field with two checks: Required rejects an empty
                            // value with the EmailRequired text, and the Validation attribute
                            // rejects a non-empty value that is not shaped like an address.
                            __builder5.OpenComponent<MudBlazor.MudTextField<string>>(73);
                            // MudBlazor runs the EmailAddressAttribute as a data-annotation
                            // validator. That attribute treats null as valid, leaving empty input
                            // to Required, and otherwise accepts a string with exactly one '@'
                            // that is neither first nor last. So "a@b" passes, while "ab@" and
                            // "ab" fail and show the AdminEmailRequired text.
                            __builder5.AddComponentParameter(74, "Validation", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(new EmailAddressAttribute() { ErrorMessage = localizer.Keys["Wizard:AdminEmailRequired"] }));
                            __builder5.AddComponentParameter(75, "Immediate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            // Required is still needed alongside the attribute, because the
                            // attribute alone would let an empty email through.
                            __builder5.AddComponentParameter(76, "Required", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(77, "RequiredError", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Wizard:EmailRequired"]));
                            __builder5.AddComponentParameter(78, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.Email));
                            __builder5.AddComponentParameter(79, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.Email = __value, UserRegistrationViewModel.Email))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(80, "\r\n        ");
                        __builder4.OpenComponent<MudBlazor.MudItem>(81);
                        __builder4.AddComponentParameter(82, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                        __builder4.AddComponentParameter(83, "sm", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(6));
                        __builder4.AddComponentParameter(84, "Class", "mt-6");
                        __builder4.AddAttribute(85, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            // The department label has no asterisk and the field sets no Required,
                            // so it may stay empty without affecting _success.
                            __builder5.OpenElement(86, "div");
                            __builder5.AddAttribute(87, "class", "allLabels");
                            __builder5.AddContent(88, localizer.Keys["Wizard:CompanyDepartment"]);
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(89, "\r\n            ");
                            // The field is still immediate, so the department reaches the view
                            // model as it changes, but it takes no part in validation.
                            __builder5.OpenComponent<MudBlazor.MudTextField<string>>(90);
                            __builder5.AddComponentParameter(91, "Immediate", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                            __builder5.AddComponentParameter(92, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(UserRegistrationViewModel.CompanyDepartment));
                            __builder5.AddComponentParameter(93, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => UserRegistrationViewModel.CompanyDepartment = __value, UserRegistrationViewModel.CompanyDepartment))));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(94, "\r\n\r\n\r\n    ");
                    // The button row sits inside the form but outside the grid, so it spans the
                    // full width below the fields.
                    __builder3.OpenComponent<MudBlazor.MudStack>(95);
                    __builder3.AddComponentParameter(96, "Class", "pt-10");
                    __builder3.AddComponentParameter(97, "Row", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                    // SpaceBetween pushes the first child to the left edge and the last to the
                    // right, putting Back on the left and the Next slot on the right.
                    __builder3.AddComponentParameter(98, "Justify", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<MudBlazor.Justify?>(MudBlazor.Justify.SpaceBetween));
                    __builder3.AddAttribute(99, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBlazor.MudItem>(100);
                        __builder4.AddComponentParameter(101, "Style", "min-width:200px;");
                        __builder4.AddAttribute(102, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            // Back is shown regardless of validity, so the user can return to step
                            // 1 with an incomplete form.
                            __builder5.OpenComponent<VeldaBex.Portal.Components.Buttons.NewBackAndCancelButton>(103);
                            __builder5.AddComponentParameter(104, "ButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Common:Back"]));
                            // Bound to Back, which sets step 1 and invokes the same callback that
                            // Next uses.
                            __builder5.AddComponentParameter(105, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, Back)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(106, "\r\n        ");
                        // This wrapper is rendered whether or not Next is, which gives the row a
                        // fixed right-hand slot.
                        __builder4.OpenComponent<MudBlazor.MudItem>(107);
                        __builder4.AddAttribute(108, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            // _success starts false, so Next is hidden on first render until the
                            // form reports that all required fields are valid. Filling first name,
                            // last name, telephone and a well-formed email makes it appear;
                            // clearing any of them hides it again.
                            if (_success)
                            {
                                __builder5.OpenComponent<MudBlazor.MudItem>(109);
                                __builder5.AddComponentParameter(110, "Style", "min-width:200px;");
                                __builder5.AddAttribute(111, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder6 =>
                                {
                                    __builder6.OpenComponent<VeldaBex.Portal.Components.Buttons.PrimaryButton>(112);
                                    __builder6.AddComponentParameter(113, "ButtonText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(localizer.Keys["Common:Next"]));
                                    // Next leads to NextPage, which moves the wizard to step 3.
                                    __builder6.AddComponentParameter(114, "OnClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, NextPage)));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                })); 
                // Stores the rendered MudForm instance in _form; Blazor sets such references after
                // rendering, not while the tree is being built.
                __builder2.AddComponentReferenceCapture(115, (__value) => {
                      _form = (MudBlazor.MudForm)__value;
                }
                );
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
            // Two line breaks after the form add space below the buttons, as in the VAT step.
            __builder.AddMarkupContent(116, "\r\n<br>\r\n<br>");
        }
        [Inject]
        private ILanguageContainerService localizer { set; get; }

        /// <summary>
        /// Shared registration state: the five inputs bind directly to its properties, and the
        /// navigation methods change its WizardStep.
        /// </summary>
        [Parameter]
        public UserRegistrationViewModel UserRegistrationViewModel { set; get; }

        /// <summary>
        /// Invoked after either button has set WizardStep, so its handler sees the new step.
        /// </summary>
        [Parameter]
        public Microsoft.AspNetCore.Components.EventCallback ToOrgRegistration { set; get; }

        /// <summary>
        /// Bound to the form's IsValid; the default of false keeps Next hidden until validation
        /// passes.
        /// </summary>
        bool _success { set; get; }
        MudForm _form { set; get; }
        /// <summary>
        /// Starts as an empty array so the form's Errors parameter has a value before the first
        /// validation runs.
        /// </summary>
        string[] _errors { set; get; } = new string[0];
         /// <summary>
         /// Moves forward by setting step 3 first and only then notifying through the callback;
         /// swapping the two would let the handler see the old step.
         /// </summary>
         private async Task NextPage()
        {
            UserRegistrationViewModel.WizardStep = 3;
            await ToOrgRegistration.InvokeAsync();
        }

        /// <summary>
        /// Moves back to step 1 without validating, so partly entered values stay in the view model
        /// for when the user returns.
        /// </summary>
        private async Task Back()
        {
            UserRegistrationViewModel.WizardStep = 1;
            await ToOrgRegistration.InvokeAsync();
        }
    }
}
