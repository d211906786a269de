/*
 * Plain holder for the four plot area margins; all start at 0, and PlotAreaSettings writes each
 * one, 0 included.
 */
namespace SolviRia.FinalBuilderServer.Web.amChart.ObjectModel
{
    /// <summary>
    /// Has no XML writer of its own; PlotAreaSettings reads its properties directly.
    /// </summary>
    public class Margin
    {
        private int _left;
        private int _right;
        private int _top;
        private int _bottom;


        public int Left
        {
            get { return _left; }
            set { _left = value; }
        }

        public int Right
        {
            get { return _right; }
            set { _right = value; }
        }

        public int Top
        {
            get { return _top; }
            set { _top = value; }
        }

        public int Bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

    }
}
