// Namespaces that MessagesComponent and MessagesEditComponent import without taking a type from them.
namespace Application.ViewModels.CompanyProfileVM { }
namespace VeldaBex.Portal.Components.CompaniesForm { }
namespace SDK.Interfaces.WebAssembly { }
namespace SDK.AuthorizedApiAccess.Services { }
namespace SDK.Dictionaries { }
