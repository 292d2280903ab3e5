/*
 * Holds an empty helper class and static prefix, suffix, loopback address and port values.
 */
namespace MiveDor.Cashier.Service.AIR
{
    public class CyraTroAiHelper
    {
        public CyraTroAiHelper() { }
    }

    class globalConst
    {
        public globalConst() { }
        public static string PREFIX = "FEEE_";
        public static string SUFFIX = "_EEEF";
        public static string LOCALHOST = "127.0.0.1";
        public static int PORT = 5566;
        public static int AUTOPORT = 5533;
    }
}
