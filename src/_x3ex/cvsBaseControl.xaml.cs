using System.Windows.Controls;
using System.Windows.Media;

namespace _x3ex
{
    /// <summary>
    /// User control of the base. Display the base 1 and 2, the score, status
    /// </summary>
    public partial class cvsBaseControl : UserControl
    {
        public int Base1TeamID;
        public int Base2TeamID;
        public int Base1Hits, Base2Hits;
        public cvsBaseControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On hit of the base 1, update the score display
        /// </summary>
        public void Base1Hit()
        {
            // The base canvas starts hidden in XAML and is shown on its first hit. The label shows
            // the running count, for example three calls show "3".
            Base1Hits++;
            this.laBase1.Content = this.Base1Hits.ToString();

            this.cvsBase1.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// On hit of the base 2, update the score display
        /// </summary>
        public void Base2Hit()
        {
            Base2Hits++;
            this.laBase2.Content = this.Base2Hits.ToString();

            this.cvsBase2.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// On destroy of the base 1, update the display
        /// </summary>
        public void Base1Destroyed()
        {
            // The tick image is also hidden in XAML, so it appears only once the base is
            // destroyed.
            imgTick1.Visibility = System.Windows.Visibility.Visible;

            this.cvsBase1.Visibility = System.Windows.Visibility.Visible;            
            
            // The fill takes the current stroke colour before the stroke is turned black, so this
            // order matters. Calling it twice fills the base black.
            this.rctBase1.Fill = this.rctBase1.Stroke;
            this.rctBase1.Stroke = Brushes.Black;
            this.rctBase1.StrokeThickness = 1;
        }

        /// <summary>
        /// On destroy of the base 2, update the display
        /// </summary>
        public void Base2Destroyed()
        {
            imgTick2.Visibility = System.Windows.Visibility.Visible;

            this.cvsBase2.Visibility = System.Windows.Visibility.Visible;

            this.rctBase2.Fill = this.rctBase2.Stroke;
            this.rctBase2.Stroke = Brushes.Black;
            this.rctBase2.StrokeThickness = 1;
        }
    }
}
