// Stand-in for the arena's game server, which is not to be had: a plain console program that plays
// one game of two teams of three and sends the scoreboard its XML messages (/UPDATE, /Event_Data,
// /avatars) as UDP datagrams. It is not part of the scoreboard.
// Usage: dotnet run --project stubs/GameServer -- [duration in seconds, 120] [host, 127.0.0.1] [port, 5005]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GameServer
{
    /// <summary>
    /// One player of the stand-in game, with the tallies that its UPDATE rows are worked out from.
    /// </summary>
    public class cServerPlayer
    {
        public uint Id;
        public string Alias;
        public uint TeamID;
        public int Score;
        public int TagsOn;
        public int TagsBy;
        public int Shots;
        public int BaseHits;
        public int BaseDestroys;
        public int Warnings;
        public int Terminations;
    }

    /// <summary>
    /// Plays one game and sends its messages once a second.
    /// </summary>
    public static class cGameServer
    {
        private static readonly Random Rnd = new Random();
        private static readonly string[] Aliases = { "Ace", "Blaze", "Comet", "Dagger", "Echo", "Falcon" };
        private static readonly string[] TeamNames = { "Red", "Blue" };
        private static readonly uint[] Locations = { 0, 1, 2, 3, 6 };

        public static void Main(string[] args)
        {
            uint Duration = args.Length > 0 ? uint.Parse(args[0]) : 120;
            string Host = args.Length > 1 ? args[1] : "127.0.0.1";
            int Port = args.Length > 2 ? int.Parse(args[2]) : 5005;
            uint Number = (uint)Rnd.Next(1, 10000);

            List<cServerPlayer> Players = new List<cServerPlayer>();
            for (uint i = 1; i <= 6; i++)
            {
                Players.Add(new cServerPlayer { Id = i, Alias = Aliases[i - 1], TeamID = (i - 1) / 3 });
            }
            bool[] BaseDestroyed = new bool[2];

            using UdpClient Udp = new UdpClient();
            Action<XElement> Send = Message =>
            {
                byte[] Bytes = Encoding.UTF8.GetBytes(Message.ToString(SaveOptions.DisableFormatting));
                Udp.Send(Bytes, Bytes.Length, Host, Port);
            };
            Console.WriteLine("game " + Number + ", " + Duration + " s, to " + Host + ":" + Port);

            Send(Update(Players, Number, 0, Duration));
            Thread.Sleep(1000);
            for (uint Time = Duration; Time > 0; Time--)
            {
                if (Time < Duration)
                {
                    XElement Events = new XElement("Event_Data");
                    List<cServerPlayer> Active = Players.Where(p => p.Terminations == 0).ToList();
                    int Tags = Active.Count > 1 ? Rnd.Next(0, 4) : 0;
                    for (int i = 0; i < Tags; i++)
                    {
                        cServerPlayer By = Active[Rnd.Next(Active.Count)];
                        List<cServerPlayer> Targets = Active.Where(p => p != By && (p.TeamID != By.TeamID || Rnd.Next(10) == 0)).ToList();
                        if (Targets.Count == 0)
                        {
                            continue;
                        }
                        cServerPlayer On = Targets[Rnd.Next(Targets.Count)];
                        int Score = On.TeamID == By.TeamID ? -50 : 100;
                        By.Score += Score;
                        By.TagsOn++;
                        By.Shots++;
                        On.TagsBy++;
                        Events.Add(new XElement("Event",
                            new XElement("TYPE", "Player_On_Player"),
                            new XElement("TAG_BY_ID", By.Id), new XElement("TAG_BY_TEAM", By.TeamID), new XElement("TAG_BY_ALIAS", By.Alias),
                            new XElement("TAG_ON_ID", On.Id), new XElement("TAG_ON_TEAM", On.TeamID), new XElement("TAG_ON_ALIAS", On.Alias),
                            new XElement("TAG_LOCATION", Locations[Rnd.Next(Locations.Length)]),
                            new XElement("SCORE", Score)));
                    }
                    foreach (cServerPlayer Player in Active)
                    {
                        Player.Shots += Rnd.Next(0, 3);
                    }

                    if (Active.Count > 0 && Rnd.Next(6) == 0)
                    {
                        cServerPlayer By = Active[Rnd.Next(Active.Count)];
                        uint BaseTeam = 1 - By.TeamID;
                        if (!BaseDestroyed[BaseTeam])
                        {
                            bool Destroy = By.BaseHits >= 2 && Rnd.Next(3) == 0;
                            int Score = Destroy ? 500 : 50;
                            By.Score += Score;
                            if (Destroy)
                            {
                                By.BaseDestroys++;
                                BaseDestroyed[BaseTeam] = true;
                            }
                            else
                            {
                                By.BaseHits++;
                            }
                            Events.Add(new XElement("Event",
                                new XElement("TYPE", Destroy ? "Player_On_Base_Destroy" : "Player_On_Base_Hit"),
                                new XElement("TAG_BY_ID", By.Id), new XElement("TAG_BY_TEAM", By.TeamID), new XElement("TAG_BY_ALIAS", By.Alias),
                                new XElement("BASE_TEAM", BaseTeam), new XElement("SCORE", Score)));
                        }
                    }

                    if (Active.Count > 0 && Rnd.Next(15) == 0)
                    {
                        cServerPlayer On = Active[Rnd.Next(Active.Count)];
                        bool Termination = On.Warnings > 0 && Rnd.Next(2) == 0;
                        int Score = Termination ? -500 : -100;
                        On.Score += Score;
                        if (Termination)
                        {
                            On.Terminations++;
                        }
                        else
                        {
                            On.Warnings++;
                        }
                        Events.Add(new XElement("Event",
                            new XElement("TYPE", Termination ? "Player_Referee_Termination" : "Player_Referee_Warning"),
                            new XElement("TAG_ON_ID", On.Id), new XElement("TEAM", On.TeamID), new XElement("TAG_ON_ALIAS", On.Alias),
                            new XElement("SCORE", Score)));
                    }

                    if (Events.HasElements)
                    {
                        Send(Events);
                    }
                }
                if (Duration - Time == 2)
                {
                    Send(Avatars(Players, Number));
                }
                Send(Update(Players, Number, Time, Duration));
                Console.WriteLine("time " + Time + ": " + string.Join(", ", Players.Select(p => p.Alias + " " + p.Score)));
                Thread.Sleep(1000);
            }

            // Time 0 twice: the scoreboard sees the game end (state 3), then no game (state 0).
            Send(Update(Players, Number, 0, Duration));
            Thread.Sleep(1000);
            Send(Update(Players, Number, 0, Duration));
            Console.WriteLine("game over");
        }

        /// <summary>
        /// The game snapshot: the game, the teams by score and the players by score, with the tallies
        /// of the events sent so far.
        /// </summary>
        private static XElement Update(List<cServerPlayer> Players, uint Number, uint Time, uint Duration)
        {
            List<uint> TeamOrder = new uint[] { 0, 1 }.OrderByDescending(t => Players.Where(p => p.TeamID == t).Sum(p => p.Score)).ToList();
            List<cServerPlayer> PlayerOrder = Players.OrderByDescending(p => p.Score).ToList();

            return new XElement("UPDATE",
                new XElement("Game",
                    new XElement("name", "Stand-in team game"), new XElement("num", Number),
                    new XElement("time", Time), new XElement("dura", Duration), new XElement("type", 1)),
                new XElement("Teamscores", TeamOrder.Select(t => new XElement("team",
                    new XElement("id", t), new XElement("name", TeamNames[t]),
                    new XElement("score", Players.Where(p => p.TeamID == t).Sum(p => p.Score)),
                    new XElement("pos", TeamOrder.IndexOf(t) + 1),
                    new XElement("players", Players.Count(p => p.TeamID == t))))),
                new XElement("Plyrscores", PlayerOrder.Select(p => new XElement("player",
                    new XElement("id", p.Id), new XElement("alias", p.Alias), new XElement("tid", p.TeamID),
                    new XElement("score", p.Score), new XElement("pos", PlayerOrder.IndexOf(p) + 1),
                    new XElement("tagson", p.TagsOn), new XElement("tagsby", p.TagsBy), new XElement("shots", p.Shots),
                    new XElement("pow", 100), new XElement("hp", p.Terminations > 0 ? 0 : 100),
                    new XElement("acc", p.Shots == 0 ? "0" : (p.TagsOn * 100 / p.Shots).ToString()),
                    new XElement("bhits", p.BaseHits), new XElement("bdest", p.BaseDestroys),
                    new XElement("termw", p.Warnings), new XElement("term", p.Terminations),
                    new XElement("elim", p.Terminations), new XElement("arenaloc", 0),
                    new XElement("state", p.Terminations > 0 ? 10 : 12)))));
        }

        /// <summary>
        /// One picture for each player: a 32x32 24-bit BMP in its team's colour, as hex after 0x.
        /// </summary>
        private static XElement Avatars(List<cServerPlayer> Players, uint Number)
        {
            return new XElement("avatars", Players.Select(p => new XElement("player",
                new XElement("id", p.Id), new XElement("alias", p.Alias), new XElement("num", Number),
                new XElement("membid", 1000 + p.Id),
                new XElement("glyph", "0x" + Convert.ToHexString(Bitmap(p.TeamID == 0 ? (byte)0 : (byte)255, 0, p.TeamID == 0 ? (byte)255 : (byte)0))))));
        }

        private static byte[] Bitmap(byte Blue, byte Green, byte Red)
        {
            const int Size = 32;
            const int PixelBytes = Size * Size * 3;
            byte[] Bmp = new byte[54 + PixelBytes];
            Bmp[0] = (byte)'B';
            Bmp[1] = (byte)'M';
            BitConverter.GetBytes(Bmp.Length).CopyTo(Bmp, 2);
            BitConverter.GetBytes(54).CopyTo(Bmp, 10);
            BitConverter.GetBytes(40).CopyTo(Bmp, 14);
            BitConverter.GetBytes(Size).CopyTo(Bmp, 18);
            BitConverter.GetBytes(Size).CopyTo(Bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(Bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(Bmp, 28);
            BitConverter.GetBytes(PixelBytes).CopyTo(Bmp, 34);
            for (int i = 54; i < Bmp.Length; i += 3)
            {
                Bmp[i] = Blue;
                Bmp[i + 1] = Green;
                Bmp[i + 2] = Red;
            }
            return Bmp;
        }
    }
}
