/*
 * Supplies a placeholder worker with ID -1 and an empty number, standing for no user.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    public static class Entities
    {


        public static PosWorker UserNone
        {
            get
            {
                // Each read returns a new instance, so changes made by one caller never reach
                // later reads.
                return new PosWorker()
                {
                    ID = -1,
                    Uname = "[无]",
                    Uno = "",
                };
            }
        }
    }
}
