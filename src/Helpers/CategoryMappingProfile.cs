using Application.ViewModels.CategoryViewModel;
using AutoMapper;
using VeldaBex.PortalService.Dtos;

namespace VeldaBex.Portal.Helpers
{
    /// <summary>
    /// The organisation's CPV tree as category-tree nodes (CategoryCPV); children are mapped by the
    /// same map, and the page sets each Parent.
    /// </summary>
    public class CategoryMappingProfile : Profile
    {
        public CategoryMappingProfile()
        {
            CreateMap<OrganizationCpvCategoryDto, CategoryViewModel>()
                .ForMember(d => d.Parent, o => o.Ignore())
                .ForMember(d => d.IsExpanded, o => o.Ignore());
        }
    }
}
