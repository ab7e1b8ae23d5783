/*
 * Keeps a scoreboard window in step with game-server messages. A cReceiver fills the shared SBData
 * on a background thread, and a 500 ms DispatcherTimer on the UI thread copies that feed into the
 * Data board and redraws from it. Team columns are torn down and rebuilt on every tick. Graph
 * lines and the event list build up across ticks until ClearBoard runs, which it does when the
 * game state changes to 1. On each tick the teams and bases are drawn before the events, so that
 * base events can be matched to base team ids.
 */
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
    /// players, the events, the bases and the score graph twice a second.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The UDP port that the game server sends its messages to.
        /// </summary>
        public const int Port = 5005;

        /// <summary>
        /// A team head is 96 px tall and each player row 36 px, so row i starts at 96 + 4 + 36·i;
        /// the third player (i = 2) starts at 172.
        /// </summary>
        private const double HeadHeight = 96;
        private const double RowHeight = 36;
        // The strength lines are drawn in this band at the top of the graph, the score lines below it.
        private const double StrengthBand = 40;
        /// <summary>
        /// Indexed directly by Board.Game.State in Timer_Tick, so the state must be 0 to 3; any
        /// other value makes the lookup throw.
        /// </summary>
        private static readonly string[] GameStates = { "No game loaded", "Starting", "In game", "Ending" };

        /// <summary>
        /// Written by the receiver thread through paser and read here on each tick; Board is the
        /// copy the drawing code works from.
        /// </summary>
        private SBData Feed;
        private Data Board;
        private cColours Colours;
        private cReceiver Receiver;
        private DispatcherTimer Timer;
        /// <summary>
        /// The previous tick's state, so the board is cleared once on entering state 1 and not on
        /// every tick spent in it.
        /// </summary>
        private uint LastState;

        private cvsBaseControl Bases;
        private bool BasesPlaced;
        /// <summary>
        /// Newest line first; lines are only added, until ClearBoard empties the list.
        /// </summary>
        private List<string> EventLines = new List<string>();

        /// <summary>
        /// Each score line keeps the two scores it joins, so it can be moved again when the score
        /// range widens.
        /// </summary>
        private List<cGraphLine> ScoreLines = new List<cGraphLine>();
        private List<cGraphLine> StrengthLines = new List<cGraphLine>();
        /// <summary>
        /// The last plotted score of each team id; a team gets its first segment on the plot after
        /// the one where it first appears.
        /// </summary>
        private Dictionary<uint, int> GraphScores = new Dictionary<uint, int>();
        private uint GraphTime;
        private double GraphX;
        /// <summary>
        /// The lowest and highest team score since the last clear; they start at int.MaxValue and
        /// int.MinValue, so the first score sets both.
        /// </summary>
        private int GraphLow, GraphHigh;

        /// <summary>
        /// Opens the window and starts the feed and the timer that draws it.
        /// </summary>
        public MainWindow()
        {
            // Must run first, because ClearBoard uses the named controls cvsBaseHost, cvsGraph and
            // laEvents.
            InitializeComponent();

            Feed = new SBData();
            Board = new Data();
            Colours = new cColours();
            // Needs Feed and Board to exist, because it calls clearData and ClearAvatars on them.
            ClearBoard();
            // From here on, messages arrive on a background thread into Feed only; the window
            // reads them on the timer tick.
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
            // Closing the socket makes the blocked Receive throw, which ends the receiving thread.
            Receiver.Stop();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The state is read from Feed, not Board, so a new game is noticed before updateData
            // copies it in, and the clear empties the old game first. With states 0, 0, 1, 1, 2 on
            // successive ticks, only the third tick clears.
            uint State = Feed.Game.State;
            if (State == 1 && LastState != 1)
            {
                ClearBoard();
            }
            LastState = State;

            Board.updateData(Feed);

            laGame.Content = Board.Game.Name + " #" + Board.Game.Number;
            // For example, Time 75 and Duration 120 give "1:15 / 2:00".
            laTime.Content = MinutesSeconds(Board.Game.Time) + " / " + MinutesSeconds(Board.Game.Duration);
            laState.Content = GameStates[Board.Game.State];
            DrawTeams();
            // PlaceBases runs before DrawEvents, so base team ids are set before this tick's base
            // events are matched against them.
            PlaceBases();
            DrawEvents();
            DrawScoreLines();
            DrawStrengthLines();
        }

        /// <summary>
        /// A new game starts from a clean board: no teams, players, avatars, bases, graph or events.
        /// </summary>
        private void ClearBoard()
        {
            Board.clearData();
            Feed.ClearAvatars();

            // A fresh base control replaces the old one, so hit and destroyed marks from the
            // previous game go with it.
            Bases = new cvsBaseControl();
            BasesPlaced = false;
            cvsBaseHost.Children.Clear();
            Place(cvsBaseHost, Bases, 8, 8);

            // This removes both score and strength lines; the lists are emptied too, so
            // DrawStrengthLines creates new lines for the new game.
            cvsGraph.Children.Clear();
            ScoreLines.Clear();
            StrengthLines.Clear();
            GraphScores.Clear();
            GraphTime = 0;
            GraphLow = int.MaxValue;
            GraphHigh = int.MinValue;

            EventLines.Clear();
            laEvents.Content = "";
        }

        /// <summary>
        /// Base 1 belongs to the team with the lowest id, base 2 to the next, each stroked in its
        /// team's colour.
        /// </summary>
        private void PlaceBases()
        {
            // Needs two teams and runs once per game. With more teams, only the two lowest ids get
            // bases: ids 3, 1 and 2 give base 1 to team 1 and base 2 to team 2.
            if (BasesPlaced || Board.getTeamCount() < 2)
            {
                return;
            }
            List<uint> TeamIds = Board.Teams.Keys.OrderBy(Id => Id).ToList();
            Bases.Base1TeamID = (int)TeamIds[0];
            Bases.Base2TeamID = (int)TeamIds[1];
            Bases.rctBase1.Stroke = Colours.PlayerColour(Bases.Base1TeamID);
            Bases.rctBase2.Stroke = Colours.PlayerColour(Bases.Base2TeamID);
            BasesPlaced = true;
        }

        /// <summary>
        /// Takes the queued player and device events and the new referee events into the feed, newest
        /// first; base events also go to their base.
        /// </summary>
        private void DrawEvents()
        {
            // Both queues are drained completely on each tick. Each line goes in at index 0, so
            // the last one dequeued ends up on top, for example "1:15  Ace > Bolt  front  100".
            while (Board.getPlayerEventCount() > 0)
            {
                PlayerEventData Tag = Board.getPlayerEvent();
                EventLines.Insert(0, MinutesSeconds((uint)Tag.TimeStamp) + "  " + Tag.TagByAlias + " > " + Tag.TagOnAlias
                    + "  " + HitLocation(Tag.TagOnLocation) + "  " + Tag.Score);
            }

            while (Board.getDeviceEventCount() > 0)
            {
                DeviceEventData Device = Board.getDeviceEvent();
                // Any device type other than this one is reported as a hit.
                bool Destroyed = Device.type == "Player_On_Base_Destroy";
                // A base team with no team data is shown by number, as "team 4 base".
                sTeamData Owner = Board.getTeamData(Device.BaseTeam);
                EventLines.Insert(0, MinutesSeconds((uint)Device.TimeStamp) + "  " + Device.TagByAlias
                    + (Destroyed ? " destroyed " : " hit ") + (Owner != null ? Owner.Name : "team " + Device.BaseTeam) + " base");

                // A base event whose team matches neither base appears only in the event list.
                if (Device.BaseTeam == Bases.Base1TeamID)
                {
                    if (Destroyed)
                    {
                        Bases.Base1Destroyed();
                    }
                    else
                    {
                        Bases.Base1Hit();
                    }
                }
                else if (Device.BaseTeam == Bases.Base2TeamID)
                {
                    if (Destroyed)
                    {
                        Bases.Base2Destroyed();
                    }
                    else
                    {
                        Bases.Base2Hit();
                    }
                }
            }

            // Referee events come straight from Feed, not Board. Any type other than termination
            // is shown as "Warning:".
            foreach (RefereeEventData Referee in Feed.Game.GetNewRefereeEvents())
            {
                EventLines.Insert(0, MinutesSeconds((uint)Referee.TimeStamp) + "  "
                    + (Referee.type == "Player_Referee_Termination" ? "Termination: " : "Warning: ") + Referee.TagOnAlias);
            }

            // The whole list is joined again on every tick.
            laEvents.Content = string.Join("\n", EventLines);
        }

        /// <summary>
        /// Names codes 0, 1, 2, 3 and 6; any other code is shown by number, as "location 4".
        /// </summary>
        private static string HitLocation(ushort Location)
        {
            switch (Location)
            {
                case 0: return "phaser";
                case 1: return "front";
                case 2: return "left shoulder";
                case 3: return "right shoulder";
                case 6: return "back";
                default: return "location " + Location;
            }
        }

        /// <summary>
        /// Each time the game clock moves on during a game, one line a team from its previous point to
        /// its new one; when a score leaves the range seen so far, every line is placed again.
        /// </summary>
        private void DrawScoreLines()
        {
            // Plots once per step of the game clock, not once per tick. A zero Duration is
            // skipped, since X divides by it.
            if (Board.Game.State == 0 || Board.Game.Time == GraphTime || Board.Game.Duration == 0)
            {
                return;
            }

            // The range is widened first and the old lines are moved to it, so old and new
            // segments share one scale.
            bool Rescale = false;
            foreach (sTeamData Team in Board.Teams.Values)
            {
                if (Team.Score < GraphLow)
                {
                    GraphLow = Team.Score;
                    Rescale = true;
                }
                if (Team.Score > GraphHigh)
                {
                    GraphHigh = Team.Score;
                    Rescale = true;
                }
            }
            if (Rescale)
            {
                foreach (cGraphLine ScoreLine in ScoreLines)
                {
                    ScoreLine.Line.Y1 = ScoreY(ScoreLine.LowScore);
                    ScoreLine.Line.Y2 = ScoreY(ScoreLine.HighScore);
                }
            }

            // X grows as Time falls. With a width of 600, Duration 120 and Time 90, X is
            // 600·30/120 = 150.
            double X = cvsGraph.ActualWidth * (Board.Game.Duration - Board.Game.Time) / Board.Game.Duration;
            foreach (sTeamData Team in Board.Teams.Values)
            {
                // A team's first sighting only stores its score; segments always start at the
                // previous plot's point.
                if (GraphScores.ContainsKey(Team.Id))
                {
                    cGraphLine ScoreLine = new cGraphLine();
                    ScoreLine.LowScore = GraphScores[Team.Id];
                    ScoreLine.HighScore = Team.Score;
                    ScoreLine.Line = new Line();
                    // GraphX is not reset by ClearBoard, but no segment is drawn before
                    // GraphScores holds an entry, and the plot that stores the first entry also
                    // sets GraphX.
                    ScoreLine.Line.X1 = GraphX;
                    ScoreLine.Line.X2 = X;
                    ScoreLine.Line.Y1 = ScoreY(ScoreLine.LowScore);
                    ScoreLine.Line.Y2 = ScoreY(ScoreLine.HighScore);
                    ScoreLine.Line.Stroke = Colours.PlayerColour((int)Team.Id);
                    ScoreLine.Line.StrokeThickness = 2;
                    cvsGraph.Children.Add(ScoreLine.Line);
                    ScoreLines.Add(ScoreLine);
                }
                GraphScores[Team.Id] = Team.Score;
            }
            GraphX = X;
            GraphTime = Board.Game.Time;
        }

        private double ScoreY(int Score)
        {
            // With one score value seen, or none, every point sits at the bottom of the canvas.
            if (GraphHigh <= GraphLow)
            {
                return cvsGraph.ActualHeight;
            }
            // The highest score maps to 40 and the lowest to the bottom. With a height of 240,
            // high 500, low -100 and score 200, Y is 40 + 200·300/600 = 140.
            return StrengthBand + (cvsGraph.ActualHeight - StrengthBand) * (GraphHigh - Score) / (GraphHigh - GraphLow);
        }

        /// <summary>
        /// One line a team, as long as its share of all the players' scores, while that sum is above 0.
        /// </summary>
        private void DrawStrengthLines()
        {
            // The sum of every stored player's score; while it is 0 or less, the lines are hidden
            // and keep their last length.
            int Sum = Board.getSumPlayersScores();
            int Row = 0;
            foreach (sTeamData Team in Board.Teams.Values.OrderBy(t => t.Id))
            {
                // Lines are found by team id and reused across ticks, so only the name, row and
                // length change.
                cGraphLine Strength = StrengthLines.Find(s => s.tid == Team.Id);
                if (Strength == null)
                {
                    Strength = new cGraphLine();
                    Strength.tid = Team.Id;
                    Strength.Line = new Line();
                    Strength.Line.Stroke = Colours.PlayerColour((int)Team.Id);
                    Strength.Line.StrokeThickness = 6;
                    cvsGraph.Children.Add(Strength.Line);
                    StrengthLines.Add(Strength);
                }
                Strength.TeamName = Team.Name;
                Strength.Line.ToolTip = Strength.TeamName;
                // Rows sit at 4, 12, 20 and so on, in team id order, inside the strength band; X1
                // is never set, so each line starts at the left edge.
                Strength.Line.Y1 = Strength.Line.Y2 = 4 + 8 * Row++;
                if (Sum > 0)
                {
                    int TeamSum = Board.Players.Values.Where(p => p.TeamID == Team.Id).Sum(p => p.Score);
                    // With a width of 600, a team sum of 90 and a sum of 120, the line reaches
                    // 450.
                    Strength.Line.X2 = cvsGraph.ActualWidth * TeamSum / Sum;
                }
                Strength.Line.Visibility = Sum > 0 ? Visibility.Visible : Visibility.Hidden;
            }
        }

        private static string MinutesSeconds(uint Seconds)
        {
            // 75 gives "1:15" and 600 gives "10:00"; the seconds are padded to two digits.
            return (Seconds / 60) + ":" + (Seconds % 60).ToString("00");
        }

        /// <summary>
        /// One column a team in rank order: its head, then its players in their order within the team.
        /// </summary>
        private void DrawTeams()
        {
            // Everything on the canvas is rebuilt on every tick; with no teams it stays empty.
            cvsTeams.Children.Clear();
            if (Board.getTeamCount() == 0)
            {
                return;
            }

            // The width is split equally between teams, minus a 4 px gap per column; columns run
            // left to right by team rank.
            double ColumnWidth = cvsTeams.ActualWidth / Board.getTeamCount();
            double Left = 0;
            foreach (sTeamData Team in Board.Teams.Values.OrderBy(t => t.Rank))
            {
                double Width = ColumnWidth - 4;
                AddRectangle(cvsTeams, Left, 0, Width, HeadHeight,
                    new LinearGradientBrush(Colours.TeamBarHigh((int)Team.Id), Colours.TeamBarLow((int)Team.Id), 90));
                AddLabel(cvsTeams, Team.Name, Left, 0, 22, Brushes.White);
                AddLabel(cvsTeams, "Score " + Team.Score, Left, 34, 16, Brushes.White);
                // The base count is the sum of the team's players' BaseDestroys, as the tests
                // show.
                AddLabel(cvsTeams, "Players " + Team.NumPlayers + "   Bases " + Board.getTotalTeamBases(Team.Id), Left, 60, 14, Brushes.White);
                if (Team.TeamAvatar != null)
                {
                    // The picture is 80 px square, at the right of the head, and a new BitmapImage
                    // is made from the Uri on every tick.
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
        private void DrawPlayer(sPlayerData Player, int TeamPlace, double Left, double Top, double Width)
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
            // With low 40, high 90 and score 65, Share is 0.5 and the bar is half the row's width;
            // equal scores give 0 and no bar.
            double Share = HighScore > LowScore ? (double)(Player.Score - LowScore) / (HighScore - LowScore) : 0;

            AddRectangle(cvsTeams, Left, Top, Width, RowHeight - 2,
                new SolidColorBrush(Eliminated ? Colours.EliminatedPlayerBack(TeamID) : Colours.PlayerBack(TeamID)));
            // A 6 px score bar along the bottom of the row.
            AddRectangle(cvsTeams, Left, Top + RowHeight - 8, Width * Share, 6,
                new SolidColorBrush(Eliminated ? Colours.EliminatedPlayerBar(TeamID) : Colours.PlayerBar(TeamID)));
            AddRectangle(cvsTeams, Left + 2, Top + 2, 28, 28,
                Eliminated ? cColours.DarkenBrush((SolidColorBrush)Colours.PlayerColour(TeamID), 0.5f) : Colours.PlayerColour(TeamID));
            AddLabel(cvsTeams, TeamPlace.ToString(), Left + 2, Top, 14, TextColour);
            if (Player.AvatarBitmap != null)
            {
                AddImage(cvsTeams, Player.AvatarBitmap, Left + 34, Top + 2, 28);
            }
            AddLabel(cvsTeams, Player.Alias, Left + 66, Top, 14, TextColour);
            AddLabel(cvsTeams, Player.Score.ToString(), Left + 170, Top, 14, TextColour);
            // The columns after the badge sit at fixed pixel offsets, whatever the column width.
            AddRectangle(cvsTeams, Left + 230, Top + 12, 8, 8, Colours.StateColour(Player.PlayerState));
            AddLabel(cvsTeams, "On " + Player.TagsOn + "  By " + Player.TagsBy + "  Acc " + Player.Accuracy + "  TK " + Player.TKTotal,
                Left + 242, Top, 12, TextColour);
            // The flag is raised by checkHitCount after seven mismatches in a row, as the tests
            // show; the sign sits at the right end of the row.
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

        /// <summary>
        /// All drawing goes through here: the position is set as attached Canvas properties, then
        /// the element is added to the canvas.
        /// </summary>
        private static void Place(Canvas cvsTarget, UIElement Element, double Left, double Top)
        {
            Canvas.SetLeft(Element, Left);
            Canvas.SetTop(Element, Top);
            cvsTarget.Children.Add(Element);
        }
    }
}
