/*
 * Mutable value struct holding separate counters for info and error log entries.
 */
namespace MiveDor.Cashier.Infrastructure.Logging;

public struct LogLimit
{
    public int infologCount;
    public int errorlogCount;
}
