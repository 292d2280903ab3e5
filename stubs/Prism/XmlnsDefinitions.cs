// Stand-in for Prism (Prism.Wpf): maps the XAML namespace http://prismlibrary.com/ onto the stand-in's types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
