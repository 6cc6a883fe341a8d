// Stand-in for the TEditor package (TEditor.Abstractions): only what the app uses.
using System.Threading;
using System.Threading.Tasks;
using TEditor.Abstractions;

namespace TEditor
{
    public static class CrossTEditor
    {
        private static string handedText;

        public static TEditorImplementation Current { get; } = new TEditorImplementation();

        /// <summary>
        /// The HTML the phone's user wrote; the next ShowTEditor takes it. Null means the user leaves without saving.
        /// </summary>
        public static string HandedText
        {
            get => handedText;
            set => handedText = value;
        }

        internal static string TakeHandedText()
        {
            return Interlocked.Exchange(ref handedText, null);
        }
    }

    /// <summary>
    /// The toolbar the editor shows; the app passes none.
    /// </summary>
    public class ToolbarBuilder
    {
    }

    public class TEditorImplementation
    {
        /// <summary>
        /// Opens the editor on html. Returns the handed text as saved, or, when none was handed, html unchanged and not saved.
        /// </summary>
        public Task<TEditorResponse> ShowTEditor(string html, ToolbarBuilder toolbarBuilder = null)
        {
            var text = CrossTEditor.TakeHandedText();
            var response = text == null
                ? new TEditorResponse { IsSave = false, HTML = html }
                : new TEditorResponse { IsSave = true, HTML = text };
            return Task.FromResult(response);
        }
    }
}
