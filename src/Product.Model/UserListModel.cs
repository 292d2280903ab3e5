/*
 * Plain holder for a single lowercase name property, with no change notification.
 */
namespace Product.Model
{
    public class UserListModel
    {
        public string name { get; set; }
    }
}
