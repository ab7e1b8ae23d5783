using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;


/// <summary>
/// Pairs a drawn WPF Line with the values it plots.
/// </summary>
public class cGraphLine
{
    public Line Line;
    public int LowScore;     // used for raw team score lines
    public int HighScore;    // used for raw team score lines
    public uint tid;          // used for strength lines
    public string TeamName;  // used for strength lines
}
