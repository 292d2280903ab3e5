/*
 * Holds one registry name, GenerateDeviceId, which implicitly takes 0.
 */
namespace MiveDor.Cashier.Model.Enums
{
    public enum RegistryName
    {
        GenerateDeviceId
    }
}
