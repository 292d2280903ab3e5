/*
 * One selectable tag entry: number, name and a checked flag.
 */
namespace MiveDor.Cashier.Dtos.Tag
{
    public class TagPageInfoDto
    {
        public int TagNo { get; set; }

        public string Name { get; set; }

        public bool IsChecked { get; set; }
    }
}
