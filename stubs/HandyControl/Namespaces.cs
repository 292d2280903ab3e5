// Stand-in for HandyControl: namespaces that the project's files import with a using line but take
// no type from (HandyControl.Themes, .Tools, .Tools.Extension, .Tools.Interface). Each holds one
// internal marker, only so that those using directives resolve.

namespace HandyControl.Themes
{
    internal static class NamespaceMarker
    {
    }
}

namespace HandyControl.Tools
{
    internal static class NamespaceMarker
    {
    }
}

namespace HandyControl.Tools.Extension
{
    internal static class NamespaceMarker
    {
    }
}

namespace HandyControl.Tools.Interface
{
    internal static class NamespaceMarker
    {
    }
}
