// Stand-in for Prism (Prism.Wpf): maps the XAML namespace http://prismlibrary.com/ onto the stand-in's types.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Unity")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com/", "Prism.Regions")]
[assembly: XmlnsPrefix("http://prismlibrary.com/", "prism")]
