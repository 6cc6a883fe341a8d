// Stand-in for the TEditor package (TEditor.Abstractions): only what the app uses.
namespace TEditor.Abstractions
{
    /// <summary>
    /// What the rich-text editor gives back: whether the user saved, and the HTML.
    /// </summary>
    public class TEditorResponse
    {
        public bool IsSave { get; set; }

        public string HTML { get; set; }
    }
}
