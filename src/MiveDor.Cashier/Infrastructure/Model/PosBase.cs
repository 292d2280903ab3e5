/*
 * Audit stamps shared by POS records, with creation and modification dates kept as plain strings.
 */
namespace MiveDor.Cashier.Infrastructure.Model;

public class PosBase
{
    public string createuser { get; set; }
    public string createDate { get; set; }
    public string modifyuser { get; set; }
    public string modifydate { get; set; }
}
