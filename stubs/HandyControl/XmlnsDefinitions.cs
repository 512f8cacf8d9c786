// Stands in for HandyControl (not served): maps its XAML namespace to the stand-in controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]
