namespace Application.ViewModels.EmailViewModel;

/// <summary>The e-mail templates page's search fields.</summary>
public class EmailTemplateSearchViewModel
{
    public string Subject { get; set; }
}
