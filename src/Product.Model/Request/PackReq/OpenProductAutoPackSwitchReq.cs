/*
 * Request holding a single integer AutoUnpack value with no JSON name attribute, so its wire name
 * depends on the serializer's settings.
 */
namespace Product.Model.Request.PackReq
{
    public class OpenProductAutoPackSwitchReq
    {
        public int AutoUnpack { get; set; }
    }
}
