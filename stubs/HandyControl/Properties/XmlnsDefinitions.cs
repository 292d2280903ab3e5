// Stand-in for HandyControl: maps the XAML namespace https://handyorg.github.io/handycontrol onto the
// stand-in's controls, attached properties, commands and converters.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Interactivity")]
[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Tools.Converter")]
[assembly: XmlnsPrefix("https://handyorg.github.io/handycontrol", "hc")]
