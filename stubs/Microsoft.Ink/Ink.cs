// Stand-in for Microsoft.Ink.Ink and Strokes: the strokes an ink collector holds (none on this system).
using System.Drawing;

namespace Microsoft.Ink
{
    public class Strokes
    {
        internal readonly List<Point[]> Items = new List<Point[]>();

        public int Count => Items.Count;
    }

    public class Ink
    {
        public Strokes Strokes { get; } = new Strokes();

        public void DeleteStrokes(Strokes strokes)
        {
            if (ReferenceEquals(strokes, Strokes))
            {
                Strokes.Items.Clear();
            }
            else
            {
                Strokes.Items.RemoveAll(strokes.Items.Contains);
            }
        }

        public void DeleteStrokes()
        {
            Strokes.Items.Clear();
        }
    }
}
