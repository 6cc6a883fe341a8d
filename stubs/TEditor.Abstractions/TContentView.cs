// Stand-in for the TEditor package (TEditor.Abstractions): only what the app's XAML uses.
using Xamarin.Forms;

namespace TEditor.Controls
{
    /// <summary>
    /// The editor's content area. The app's XAML puts two buttons in it, placed by their margins,
    /// so it holds several children in one cell.
    /// </summary>
    public class TContentView : Grid
    {
    }
}
