// Stand-in for Microsoft.Xaml.Behaviors.Wpf: maps the XAML namespace
// http://schemas.microsoft.com/xaml/behaviors onto the stand-in's behaviours, triggers and actions.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "i")]
