/*
 * Plain record of one category row with its place in the tree (level, parent id, path) and a
 * product count; it has no logic.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class CategoryProductCountItemDto
    {
        public long CategoryId { get; set; }

        public string CategoryNo { get; set; }

        public string CategoryName { get; set; }

        public string CategoryPath { get; set; }

        public int Level { get; set; }

        public long ParentId { get; set; }

        public int ProductCount { get; set; }
    }
}
