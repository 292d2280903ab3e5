/*
 * Constant names of UI regions; each value equals its own field name.
 */
namespace TKeyboard.Main.Common
{
    public class RegionNames
    {
        public const string MainContentRegion = "MainContentRegion"; 
        public const string MivedorKeyBoardRegion = "MivedorKeyBoardRegion";
        public const string LoginMivedorKeyBoardRegion = "LoginMivedorKeyBoardRegion";
    }
}
