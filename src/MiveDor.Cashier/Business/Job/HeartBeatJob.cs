/*
 * Declares an empty job type with only a parameterless constructor.
 */
namespace MiveDor.Cashier.Business.Job
{
    public class HeartBeatJob
    {
        public HeartBeatJob()
        { }
    }
}
