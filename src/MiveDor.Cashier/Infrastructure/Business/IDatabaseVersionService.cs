/*
 * Internal contract for preparing a database, given its path and an init-SQL path.
 */
namespace MiveDor.Cashier.Infrastructure.Business;

internal interface IDatabaseVersionService
{
    void PrepareDb(string databasePath, string InitSqlPath);
}
