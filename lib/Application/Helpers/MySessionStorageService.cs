using Application.Interfaces.Helpers;
using Microsoft.JSInterop;

namespace Application.Helpers;

public class MySessionStorageService : IMySessionStorageService
{
    private readonly IJSRuntime _js;

    public MySessionStorageService(IJSRuntime js) => _js = js;
}
