/*
 * Command codes in two numbered groups. Values 100 to 103 are set explicitly. From 200 onward,
 * each unnumbered member takes the next integer.
 */
namespace MiveDor.Cashier.Service.AIR
{
    public enum ServerCmd
    {
        INITAI = 100,
        WEIGHTCHANGED = 101,
        SHOWACITVEWND = 102,
        SHOWOPTIONWND = 103,

        RECOGNIZE=200,
        CONFIRM=201,
        /// <summary>
        /// Unnumbered members count on from CONFIRM's 201, so ACTIVE is 202 and ISACTIVE is 203.
        /// Inserting or reordering members here changes every later value.
        /// </summary>
        ACTIVE,
        ISACTIVE,
        GETONEPIC,
        SETAREA,
        GETAREA,
        REMOVEFEATURE,
        DEACTIVATE,
        VERSION,
        INITCAMERA,
        EXPORTFTDB,
        IMPORTFTDB,
        PRODSAMPLE,
        SETAREA2,
        GETAREA2,
        LEARN,
        CLEAN,
        CAMERALIST,
        QUIT,
        UPDATEPRODS,
        ALLPRODUCTS,
        SETPARAM,
        DEVICESTATUS,
        PRODSAMPLELINKS,
        GETAIUSEDCARMEAINFO,
        ADDAUTORUN,
        LANPULLDATA, // 从局域网拉取最新的产品

    }
}
