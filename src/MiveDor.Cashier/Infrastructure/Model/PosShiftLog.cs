/*
 * One POS shift record. It inherits string audit stamps from PosBase and adds store, worker and
 * device identity, times, amounts, status and upload bookkeeping. Only Name has an initializer, a
 * default shift label; every other member starts at its type default.
 */
namespace MiveDor.Cashier.Infrastructure.Model;

public class PosShiftLog : PosBase
{
    public long ID { get; set; }

    public long TenantID { get; set; }

    public long StoreID { get; set; }

    public string Storeno { get; set; }

    public long WorkerID { get; set; }

    public string Workerno { get; set; }

    public string Workername { get; set; }

    public string No { get; set; }

    public string Starttime { get; set; }

    public string Firstdealtime { get; set; }

    public string Enddealtime { get; set; }

    public string Name { get; set; }= "默认班次";

    public string Shifttime { get; set; }

    public int Status { get; set; }

    public string Posno { get; set; }

    public string DeviceId { get; set; }

    public string DeviceName { get; set; }

    public string Ip { get; set; }

    public decimal Imprest { get; set; }

    /// <summary>
    /// ActualAmount is text while Imprest and ShiftAmount are decimal, so it must be parsed before
    /// any arithmetic with them.
    /// </summary>
    public string ActualAmount { get; set; }

    public decimal ShiftAmount { get; set; }

    public string Memo { get; set; }

    public string Err { get; set; }

    public int Uploadstatus { get; set; }

    public int Trycount { get; set; }

    public string Uploadtime { get; set; }

    public bool MallIncluded { get; set; }

    public bool ProductIncluded { get; set; }
}
