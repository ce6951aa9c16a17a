// Stand-in for Microsoft.Ink.RecognizerContext: no handwriting recognizer is installed on this system,
// so recognition always reports ProcessFailed and gives no result.
namespace Microsoft.Ink
{
    public enum RecognitionStatus
    {
        NoError = 0,
        ProcessFailed = 2
    }

    public class RecognizerContext : IDisposable
    {
        public Strokes Strokes { get; set; }

        /// <summary>
        /// Ignores Strokes, unlike the library's context, which recognizes the strokes assigned to
        /// it.
        /// </summary>
        public RecognitionResult Recognize(out RecognitionStatus recognitionStatus)
        {
            recognitionStatus = RecognitionStatus.ProcessFailed;
            return null;
        }

        public void Dispose()
        {
            Strokes = null;
        }
    }

    public abstract class RecognitionResult
    {
        public abstract string TopString { get; }

        public abstract RecognitionAlternates GetAlternatesFromSelection();

        public abstract RecognitionAlternates GetAlternatesFromSelection(int selectionStart, int selectionLength);
    }

    public abstract class RecognitionAlternates
    {
        public abstract int Count { get; }

        public abstract RecognitionAlternate this[int index] { get; }
    }

    public abstract class RecognitionAlternate
    {
    }
}
