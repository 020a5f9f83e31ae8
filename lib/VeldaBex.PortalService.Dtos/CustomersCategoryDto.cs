namespace VeldaBex.PortalService.Dtos;

/// <summary>A supplier category of the customer; CustomerCategoryCode is null or empty until saved.</summary>
public class CustomersCategoryDto
{
    public Guid? CustomerCategoryCode { get; set; }
    public List<CustomersCategoryLocalizationDto> CustomersCategoryLocalizations { get; set; } = new();
}
