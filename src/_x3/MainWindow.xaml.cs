using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Threading;
using _x3ex;

namespace _x3
{
    /// <summary>
    /// The scoreboard: receives the game server's messages and draws the game, the teams and their
    /// players twice a second.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The UDP port that the game server sends its messages to.
        /// </summary>
        public const int Port = 5005;

        private const double HeadHeight = 96;
        private const double RowHeight = 36;
        private static readonly string[] GameStates = { "No game loaded", "Starting", "In game", "Ending" };

        private SBData Feed;
        private Data Board;
        private cColours Colours;
        private cReceiver Receiver;
        private DispatcherTimer Timer;

        /// <summary>
        /// Opens the window and starts the feed and the timer that draws it.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            Feed = new SBData();
            Board = new Data();
            Colours = new cColours();
            Receiver = new cReceiver(Feed, Port);
            Receiver.Start();

            Timer = new DispatcherTimer();
            Timer.Interval = TimeSpan.FromMilliseconds(500);
            Timer.Tick += Timer_Tick;
            Timer.Start();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Timer.Stop();
            Receiver.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Board.updateData(Feed);

            laGame.Content = Board.Game.Name + " #" + Board.Game.Number;
            laTime.Content = MinutesSeconds(Board.Game.Time) + " / " + MinutesSeconds(Board.Game.Duration);
            laState.Content = GameStates[Board.Game.State];
            DrawTeams();
        }

        private static string MinutesSeconds(uint Seconds)
        {
            return (Seconds / 60) + ":" + (Seconds % 60).ToString("00");
        }

        /// <summary>
        /// One column a team in rank order: its head, then its players in their order within the team.
        /// </summary>
        private void DrawTeams()
        {
            cvsTeams.Children.Clear();
            if (Board.getTeamCount() == 0)
            {
                return;
            }

            double ColumnWidth = cvsTeams.ActualWidth / Board.getTeamCount();
            double Left = 0;
            foreach (sTeamData Team in Board.Teams.Values.OrderBy(t => t.Rank))
            {
                double Width = ColumnWidth - 4;
                AddRectangle(cvsTeams, Left, 0, Width, HeadHeight,
                    new LinearGradientBrush(Colours.TeamBarHigh((int)Team.Id), Colours.TeamBarLow((int)Team.Id), 90));
                AddLabel(cvsTeams, Team.Name, Left, 0, 22, Brushes.White);
                AddLabel(cvsTeams, "Score " + Team.Score, Left, 34, 16, Brushes.White);
                AddLabel(cvsTeams, "Players " + Team.NumPlayers + "   Bases " + Board.getTotalTeamBases(Team.Id), Left, 60, 14, Brushes.White);
                if (Team.TeamAvatar != null)
                {
                    AddImage(cvsTeams, new BitmapImage(Team.TeamAvatar), Left + Width - 84, 8, 80);
                }

                List<sPlayerData> TeamPlayers = Board.Players.Values.Where(p => p.TeamID == Team.Id)
                                                                    .OrderBy(p => Board.getPlayerRankWithinTeam(p)).ToList();
                for (int i = 0; i < TeamPlayers.Count; i++)
                {
                    DrawPlayer(TeamPlayers[i], i + 1, Left, HeadHeight + 4 + i * RowHeight, Width);
                }
                Left += ColumnWidth;
            }
        }

        /// <summary>
        /// One player's row: badge with its place in the team, picture, alias, score and score bar,
        /// state mark, tags, accuracy, team kills and the missed-hit warning.
        /// </summary>
        private void DrawPlayer(sPlayerData Player, int Place, double Left, double Top, double Width)
        {
            int TeamID = (int)Player.TeamID;
            bool Eliminated = Player.Eliminated > 0;
            Brush TextColour = Eliminated ? Colours.EliminatedPlayerTextColour(TeamID) : Colours.PlayerTextColour(TeamID);

            // The player's own team or all players, so each range holds at least this player.
            int LowScore, HighScore;
            if (Board.Game.Type == GameData.GAME_TYPE_TEAM)
            {
                LowScore = Board.getTeamMinPlayerScore(Player.TeamID);
                HighScore = Board.getTeamMaxPlayerScore(Player.TeamID);
            }
            else
            {
                LowScore = Board.getMinPlayerScore();
                HighScore = Board.getMaxPlayerScore();
            }
            double Share = HighScore > LowScore ? (double)(Player.Score - LowScore) / (HighScore - LowScore) : 0;

            AddRectangle(cvsTeams, Left, Top, Width, RowHeight - 2,
                new SolidColorBrush(Eliminated ? Colours.EliminatedPlayerBack(TeamID) : Colours.PlayerBack(TeamID)));
            AddRectangle(cvsTeams, Left, Top + RowHeight - 8, Width * Share, 6,
                new SolidColorBrush(Eliminated ? Colours.EliminatedPlayerBar(TeamID) : Colours.PlayerBar(TeamID)));
            AddRectangle(cvsTeams, Left + 2, Top + 2, 28, 28,
                Eliminated ? cColours.DarkenBrush((SolidColorBrush)Colours.PlayerColour(TeamID), 0.5f) : Colours.PlayerColour(TeamID));
            AddLabel(cvsTeams, Place.ToString(), Left + 2, Top, 14, TextColour);
            if (Player.AvatarBitmap != null)
            {
                AddImage(cvsTeams, Player.AvatarBitmap, Left + 34, Top + 2, 28);
            }
            AddLabel(cvsTeams, Player.Alias, Left + 66, Top, 14, TextColour);
            AddLabel(cvsTeams, Player.Score.ToString(), Left + 170, Top, 14, TextColour);
            AddRectangle(cvsTeams, Left + 230, Top + 12, 8, 8, Colours.StateColour(Player.PlayerState));
            AddLabel(cvsTeams, "On " + Player.TagsOn + "  By " + Player.TagsBy + "  Acc " + Player.Accuracy + "  TK " + Player.TKTotal,
                Left + 242, Top, 12, TextColour);
            if (Player.HitCountMissedEvent)
            {
                AddLabel(cvsTeams, "\u26A0", Left + Width - 24, Top, 14, Brushes.Yellow);
            }
        }

        private static void AddLabel(Canvas cvsTarget, string Text, double Left, double Top, double FontSize, Brush Foreground)
        {
            Label laText = new Label();
            laText.Content = Text;
            laText.FontSize = FontSize;
            laText.Foreground = Foreground;
            Place(cvsTarget, laText, Left, Top);
        }

        private static void AddRectangle(Canvas cvsTarget, double Left, double Top, double Width, double Height, Brush Fill)
        {
            Rectangle rctShape = new Rectangle();
            rctShape.Width = Width;
            rctShape.Height = Height;
            rctShape.Fill = Fill;
            Place(cvsTarget, rctShape, Left, Top);
        }

        private static void AddImage(Canvas cvsTarget, ImageSource Source, double Left, double Top, double Size)
        {
            Image imgPicture = new Image();
            imgPicture.Source = Source;
            imgPicture.Width = Size;
            imgPicture.Height = Size;
            Place(cvsTarget, imgPicture, Left, Top);
        }

        private static void Place(Canvas cvsTarget, UIElement Element, double Left, double Top)
        {
            Canvas.SetLeft(Element, Left);
            Canvas.SetTop(Element, Top);
            cvsTarget.Children.Add(Element);
        }
    }
}
