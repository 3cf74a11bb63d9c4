/*
 * Stand-in for the ModernUI library, which this machine's registry does not serve: a plain WPF
 * window under ModernUI's names, and the XAML namespace that maps "mui:" to them.
 */
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Controls")]
[assembly: XmlnsDefinition("http://firstfloorsoftware.com/ModernUI", "FirstFloor.ModernUI.Windows.Navigation")]

namespace FirstFloor.ModernUI.Windows.Controls
{
    public class ModernWindow : Window
    {
    }
}

namespace FirstFloor.ModernUI.Windows.Navigation
{
    // Holds the namespace that the generated code of a window in "mui:" names.
    internal static class NavigationNamespace
    {
    }
}
