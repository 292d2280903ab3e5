/*
 * Creates a category from the given text through the category service and converts the result into
 * an unchecked CoolType, returning null when the service returns null.
 */
using Product.Controls.Controls;
using Product.Core.Interfaces;
using System;
using System.Threading.Tasks;

namespace Product.Main.CommonHelper
{
    public class AddTypeHelper
    {
        private readonly ICategoryManagementService _categoryManagementService;

        public AddTypeHelper(ICategoryManagementService categoryManagementService)
        {
            _categoryManagementService = categoryManagementService;
        }

        public async Task<CoolType> AddTypeAndReturnCoolType(string text)
        {
            var res = await _categoryManagementService.AddCategory(text, null);
            if (res == null)
            {
                return null;
            }
            // Title is the negation of IsType, so a created category that is not a type is marked
            // as a title.
            return new CoolType()
            {
                Id = res.Id,
                Name = res.Name,
                Title = !res.IsType,
                IsChecked = false
            };

        }
    }
}
