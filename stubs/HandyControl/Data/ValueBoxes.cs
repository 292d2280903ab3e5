// Stand-in for HandyControl (HandyControl.Data.ValueBoxes): shared boxed booleans that the
// project's attached properties use as default values.
namespace HandyControl.Data
{
    public static class ValueBoxes
    {
        public static readonly object TrueBox = true;

        public static readonly object FalseBox = false;
    }
}
