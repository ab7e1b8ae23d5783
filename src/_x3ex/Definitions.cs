/*
 * Turns XML messages received as strings into shared game state and hands it to a GUI thread
 * through locked copies. SBData.paser recognises three document roots. Event_Data events are
 * parsed into per-kind records that GameData numbers and timestamps. UPDATE replaces the team and
 * player tables and advances GameData's game-state machine, and avatars upserts decoded images by
 * player id. GUI code polls CheckNewGameData, then reads counts and copies rows, and drains events
 * with GameData's GetNew methods, which keep one cursor per event kind. SBData and GameData each
 * lock on themselves, and saving events takes GameData's lock while SBData's is held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace _x3ex
{
    /// <summary>
    /// Holds the latest parsed scoreboard; every read and write of its collections inside this
    /// class goes through lock(this), so outside code touching Teams, Players or Avatars directly
    /// should take the same lock.
    /// </summary>
    public class SBData
    {
        /// <summary>
        /// Set to true only at the end of a fully parsed UPDATE and cleared by CheckNewGameData.
        /// </summary>
        private bool NewGameData;            // Used to control the display of new game information
        public GameData Game;
        /// <summary>
        /// Holds TeamData objects rebuilt from scratch on each UPDATE; GetTeamData casts entries
        /// back to TeamData, so nothing else may be added here.
        /// </summary>
        public ArrayList Teams;
        /// <summary>
        /// Holds PlayerData objects, rebuilt on each UPDATE and cast back by GetPlayerData.
        /// </summary>
        public ArrayList Players;
        /// <summary>
        /// Unlike Teams and Players, avatars persist across messages: entries are replaced per id
        /// and removed only by ClearAvatars.
        /// </summary>
        public List<cAvatar> Avatars;

        public SBData()
        {
            NewGameData = false;
            Game = new GameData();
            Teams = new ArrayList();
            Players = new ArrayList();
            Avatars = new List<cAvatar>();
        }

        /// <summary>
        /// Test-and-clear under the lock: the first call after an UPDATE returns true and later
        /// calls return false until the next UPDATE, so one poller sees each refresh once, and two
        /// pollers would split the notifications between them.
        /// </summary>
        public bool CheckNewGameData()
        {
            lock (this)
            {
                if (NewGameData)
                {
                    NewGameData = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A document has one root, so at most one of the three branches below does work per call,
        /// and an unrecognised root is ignored. LoadXml throws XmlException on malformed text
        /// before any state changes.
        /// </summary>
        public void paser(String xml)
        {
            XmlDocument Doc = new XmlDocument();
            // With no resolver, external resources such as a DTD are not fetched while loading.
            Doc.XmlResolver = null;
            Doc.LoadXml(xml);

            XmlNodeList nodes = Doc.SelectNodes("/Event_Data/Event");
            if (nodes.Count > 0)
            {
                
                // Events are collected into local lists first, so a missing element (the indexer
                // returns null and InnerText throws) or a non-numeric value aborts the call before
                // any event of this batch is saved.
                List<PlayerEventData> PlayerEvents = new List<PlayerEventData>();               
                List<DeviceEventData> DeviceEvents = new List<DeviceEventData>();
                List<RefereeEventData> RefereeEvents = new List<RefereeEventData>();

                foreach (XmlNode node in nodes)
                {
                    // Types matched by none of these checks are dropped. Hit and destroy share
                    // DeviceEvents, and warning and termination share RefereeEvents; readers tell
                    // them apart by the stored type field.
                    if (node["TYPE"].InnerText == "Player_On_Player")
                    {
                        PlayerEvents.Add(PlayerEventData.FromXMLNode(node));
                    }

                    if (node["TYPE"].InnerText == "Player_On_Base_Hit")
                    {
                        DeviceEvents.Add(DeviceEventData.FromXMLNode(node));
                    }

                    if (node["TYPE"].InnerText == "Player_On_Base_Destroy")
                    {
                        DeviceEvents.Add(DeviceEventData.FromXMLNode(node));
                    }

                    if (node["TYPE"].InnerText == "Player_Referee_Warning")
                    {
                        RefereeEvents.Add(RefereeEventData.FromXMLNode(node));
                    }

                    if (node["TYPE"].InnerText == "Player_Referee_Termination")
                    {
                        RefereeEvents.Add(RefereeEventData.FromXMLNode(node));
                    }
                }

                // Events are saved grouped by kind rather than in document order, and each kind
                // has its own id sequence. Game's Time does not change inside this lock, so every
                // event of one batch gets the same TimeStamp.
                lock (this)
                {
                    foreach (var Event in PlayerEvents)
                    {
                        Game.SavePlayerEvent(Event);
                    }

                    foreach (var Event in DeviceEvents)
                    {
                        Game.SaveDeviceEvent(Event);
                    }

                    foreach (var Event in RefereeEvents)
                    {
                        Game.SaveRefereeEvent(Event);
                    }
                }
            }

            // An UPDATE rebuilds the tables in place; if a conversion throws partway, the lock is
            // released with Teams or Players partly filled and NewGameData left unchanged.
            XmlNode update = Doc.SelectSingleNode("/UPDATE");
            if ((update != null) && (update.Name == "UPDATE"))
            {
                lock (this)
                {
                    // Get rid of old data
                    Teams.Clear();
                    Players.Clear();

                    // Parse XML and populate updated game data
                    foreach (XmlNode node in Doc.SelectNodes("/UPDATE/Game"))
                    {
                        // Each Game node feeds GameData.Update, whose state machine compares the
                        // new time with the previous one. With several Game nodes, the last one's
                        // values remain, but the earlier ones still drive transitions. ToUInt16
                        // throws OverflowException outside 0..65535 and FormatException for
                        // non-numeric text.
                        Game.Update(
                            node["name"].InnerText,
                            System.Convert.ToUInt32(node["num"].InnerText),
                            System.Convert.ToUInt16(node["time"].InnerText),
                            System.Convert.ToUInt16(node["dura"].InnerText),
                            System.Convert.ToUInt16(node["type"].InnerText)
                        );
                    }

                    foreach (XmlNode node in Doc.SelectNodes("/UPDATE/Teamscores/team"))
                    {
                        TeamData Team = new TeamData(System.Convert.ToUInt16(node["id"].InnerText),
                                                    node["name"].InnerText,
                                                    System.Convert.ToInt32(node["score"].InnerText),
                                                    System.Convert.ToUInt16(node["pos"].InnerText),
                                                    System.Convert.ToUInt16(node["players"].InnerText));
                        Teams.Add(Team);
                    }

                    // Every listed element must be present or the loop throws. acc stays as text,
                    // arenaloc is parsed as signed so it may be negative, and score uses Int32 so
                    // negative scores parse.
                    foreach (XmlNode node in Doc.SelectNodes("/UPDATE/Plyrscores/player"))
                    {
                        PlayerData Player = new PlayerData();
                        Player.Player.Id = System.Convert.ToUInt16(node["id"].InnerText);
                        Player.Player.Alias = node["alias"].InnerText;
                        Player.Player.TeamID = System.Convert.ToUInt16(node["tid"].InnerText);
                        Player.Player.Score = System.Convert.ToInt32(node["score"].InnerText);
                        Player.Player.Rank = System.Convert.ToUInt16(node["pos"].InnerText);
                        Player.Player.TagsOn = System.Convert.ToUInt16(node["tagson"].InnerText);
                        Player.Player.TagsBy = System.Convert.ToUInt16(node["tagsby"].InnerText);
                        Player.Player.ShotsFired = System.Convert.ToUInt16(node["shots"].InnerText);
                        Player.Player.Power = System.Convert.ToUInt16(node["pow"].InnerText);
                        Player.Player.Health = System.Convert.ToUInt16(node["hp"].InnerText);
                        Player.Player.Accuracy = node["acc"].InnerText;
                        Player.Player.BaseHits = System.Convert.ToUInt16(node["bhits"].InnerText);
                        Player.Player.BaseDestroys = System.Convert.ToUInt16(node["bdest"].InnerText);
                        Player.Player.WarningTerminations = System.Convert.ToUInt16(node["termw"].InnerText);
                        Player.Player.FullTerminations = System.Convert.ToUInt16(node["term"].InnerText);
                        Player.Player.Eliminated = System.Convert.ToUInt16(node["elim"].InnerText);
                        Player.Player.ArenaLocation = System.Convert.ToInt16(node["arenaloc"].InnerText);
                        Player.Player.PlayerState = System.Convert.ToUInt16(node["state"].InnerText);

                        Players.Add(Player);
                    }

                    // Raised last, so CheckNewGameData only reports an UPDATE whose tables were
                    // filled without error.
                    NewGameData = true;
                }
            }

            // Avatar messages merge into the existing list instead of replacing it, so players
            // absent from this message keep their earlier images.
            if (Doc.SelectSingleNode("/avatars") != null)
            {
               
                lock (this)
                {                                    
                    foreach (XmlNode node in Doc.SelectNodes("/avatars/player"))
                    {                                               
                        cAvatar av = new cAvatar();

                        av.Id = System.Convert.ToInt16(node["id"].InnerText);
                        av.Alias = node["alias"].InnerText;
                        av.GameNumber = System.Convert.ToInt16 (node["num"].InnerText);
                        av.MembId = System.Convert.ToInt16 (node["membid"].InnerText);

                        // The glyph text is hex. Every occurrence of the 0x marker is removed,
                        // pairs of digits become bytes, and the bytes are decoded as an image by
                        // BitmapFrame.Create, still inside the lock.
                        MemoryStream stream = new MemoryStream(StringToByteArray(node["glyph"].InnerText.Replace("0x", "")));
                        
                        av.AvatarImage = BitmapFrame.Create(stream);

                        // Upsert by Id: a new id is appended and a known id has its entry
                        // replaced, so when an id repeats within one message the last one stays.
                        if (!Avatars.Exists(x => x.Id == av.Id))
                        { 
                            Avatars.Add(av);
                        }
                        else
                        {
                            Avatars[Avatars.FindIndex(x => x.Id == av.Id)] = av;                            
                        }                                                        
                    }                    
                }   
            }          
        }

        //Accessor methods to enable GUI to access thread protected data
        public int TeamCount
        {
            // The lock covers only this read; a loop from 0 to TeamCount-1 calling GetTeamData
            // sees consistent rows only if no UPDATE is parsed between the calls.
            get { lock (this) { return Teams.Count; } }         
        }
        /// <summary>
        /// Copies each field into the caller's Team under the lock, so the GUI never reads a
        /// TeamData while paser is rebuilding the list. An index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException from the ArrayList.
        /// </summary>
        public void GetTeamData(int index, ref cTeam Team)
        {
            lock (this)
            {
                TeamData td = (TeamData)Teams[index];
                Team.Id = td.Team.Id;
                Team.Name = td.Team.Name;
                Team.Score = td.Team.Score;
                Team.Rank = td.Team.Rank;
                Team.NumPlayers = td.Team.NumPlayers;
            }
        }

        public int PlayerCount
        {
            get { lock (this) { return Players.Count; } }
        }
        /// <summary>
        /// Field-for-field copy of the PlayerData at index, under the same rules as GetTeamData. A
        /// field added to cPlayer must be copied here and parsed in paser, or it stays at its
        /// default.
        /// </summary>
        public void GetPlayerData(int index, ref cPlayer Player)
        {
            lock (this)
            {
                PlayerData pd = (PlayerData)Players[index];
                Player.Id = pd.Player.Id;
                Player.Alias = pd.Player.Alias;
                Player.TeamID = pd.Player.TeamID;
                Player.Score = pd.Player.Score;
                Player.Rank = pd.Player.Rank;
                Player.TagsOn = pd.Player.TagsOn;
                Player.TagsBy = pd.Player.TagsBy;
                Player.ShotsFired = pd.Player.ShotsFired;
                Player.Power = pd.Player.Power;
                Player.Health = pd.Player.Health;
                Player.Accuracy = pd.Player.Accuracy;
                Player.BaseHits = pd.Player.BaseHits;
                Player.BaseDestroys = pd.Player.BaseDestroys;
                Player.WarningTerminations = pd.Player.WarningTerminations;
                Player.FullTerminations = pd.Player.FullTerminations;
                Player.Eliminated = pd.Player.Eliminated;
                Player.ArenaLocation = pd.Player.ArenaLocation;
                Player.PlayerState = pd.Player.PlayerState;
            }
        }

        public int AvatarCount
        {
            get { lock (this) { return Avatars.Count;} }
        }
    
        /// <summary>
        /// Looks up the id parsed from the avatars message and returns null when no avatar with
        /// that id has arrived yet, so callers must handle a missing image.
        /// </summary>
        public BitmapFrame GetAvatarBitmap(uint PlayerId)
        {
            lock (this)
            {
                cAvatar a = Avatars.Find(x => x.Id == PlayerId);

                if (a != null)
                    return a.AvatarImage;
                else
                    return null;
            }
        }

        /// <summary>
        /// Returns the stored cAvatar itself. paser never modifies a stored cAvatar; it builds a
        /// new one and swaps it into the list, so the returned object keeps the values it had at
        /// lookup.
        /// </summary>
        public cAvatar GetAvatar(uint PlayerId)
        {
            lock (this)
            {
                return Avatars.Find(x => x.Id == PlayerId);                
            }
        }

        public void ClearAvatars()
        {
            lock (this)
            {
                Avatars.Clear();
            }
        }

        /// <summary>
        /// Reads two hex digits per byte from each even index: "1A2B" gives indexes 0 and 2, so
        /// bytes 0x1A and 0x2B. An odd-length string makes the last Substring run past the end and
        /// throw ArgumentOutOfRangeException, and non-hex digits throw FormatException.
        /// </summary>
        private static byte[] StringToByteArray(String hex)
        {
            return Enumerable.Range(0, hex.Length)
                             .Where(x => x % 2 == 0)
                             .Select(x => Convert.ToByte(hex.Substring(x, 2), 16))
                             .ToArray();
        }

        private BitmapFrame EmptyBitmap()
        {
            int PixelSize = 128;

            int stride = PixelSize / 8;

            byte[] pixels = new byte[PixelSize * stride];

            BitmapPalette myPalette = new BitmapPalette(new List<Color> { Colors.Transparent });

            return BitmapFrame.Create(BitmapSource.Create(PixelSize, PixelSize, 96, 96, PixelFormats.Indexed1, myPalette, pixels, stride));
        }
    }

   
    /// <summary>
    /// Holds the current game's header in a cGame and per-game event lists with read cursors;
    /// lock(this) guards both, and SBData calls in while holding its own lock.
    /// </summary>
    public class GameData
    {
        //Game Types
        public const byte GAME_TYPE_SOLO = 0;
        public const byte GAME_TYPE_TEAM = 1;

        private cGame Game;
      
        /// <summary>
        /// Returns the internal cGame object; the lock covers only fetching the reference.
        /// </summary>
        public cGame GameObject
        {
            get { lock (this) { return Game; } }
        }
        public string Name 
        {
            get { lock (this) { return Game.Name; } }
        }
        public uint Number
        {
            get { lock (this) { return Game.Number; } }
        }
        public uint Time
        {
            get { lock (this) { return Game.Time; } }
        }
        public uint Duration
        {
            get { lock (this) { return Game.Duration; } }
        }
        public uint NumPlayers
        {
            get { lock (this) { return Game.NumPlayers; } }
        }
        public uint Type
        {
            get { lock (this) { return Game.Type; } }
        }
        public uint State
        {
            get { lock (this) { return Game.State;  } }
        }

        //Game Score Events Received
        public uint LastPlayerEventIDChecked;
        /// <summary>
        /// Each cursor is the count of that kind's list at the last GetNew call, so events whose id
        /// is at or above it are new. All three are reset to 0 when Update detects a new game.
        /// </summary>
        public uint LastDeviceEventIDChecked;
        public uint LastRefereeEventIDChecked;

        //Game Score resent events
        public List<PlayerEventData> PlayerEventsForThisGame = new List<PlayerEventData>();
        /// <summary>
        /// Events accumulate for the whole game and are cleared only when Update sees a new game
        /// start. These lists are public, so outside code should access them under this object's
        /// lock.
        /// </summary>
        public List<DeviceEventData> DeviceEventsForThisGame = new List<DeviceEventData>();
        public List<RefereeEventData> RefereeEventsForThisGame = new List<RefereeEventData>();

        /// Default constructor
        public GameData()
        {
            // Until the first UPDATE arrives, readers see this placeholder with time and state 0,
            // so Update's first call with a nonzero time counts as a game start.
            Game = new cGame();
            Game.Name = "No Game Loaded";
            Game.Number = 0;
            Game.Time = 0;
            Game.Duration = 0;
            Game.NumPlayers = 0;
            Game.Type = GAME_TYPE_SOLO;
            Game.State = 0;
        }

        //Adds the event to the correct list
        public void SavePlayerEvent(PlayerEventData tagData)
        {
            lock (this)
            {
                // Time counts down from Duration, so this is seconds elapsed: Duration 900 and
                // Time 870 give TimeStamp 30. The id is the list position before adding, which the
                // cursor check in GetNewPlayerEvents relies on.
                tagData.TimeStamp = (int)(Duration - Time);
                tagData.id = PlayerEventsForThisGame.Count();
                PlayerEventsForThisGame.Add(tagData);               
            }
        }

        /// <summary>
        /// Same numbering and timestamping as SavePlayerEvent, with ids counted in the device list
        /// only.
        /// </summary>
        public void SaveDeviceEvent(DeviceEventData Data)
        {
            lock (this)
            {
                Data.TimeStamp = (int)(Duration - Time);
                Data.id = DeviceEventsForThisGame.Count();
                DeviceEventsForThisGame.Add(Data);
            }
        }

        /// <summary>
        /// Same scheme again, with ids counted in the referee list only.
        /// </summary>
        public void SaveRefereeEvent(RefereeEventData Data)
        {
            lock (this)
            {
                Data.TimeStamp = (int)(Duration - Time);
                Data.id = RefereeEventsForThisGame.Count();
                RefereeEventsForThisGame.Add(Data);
            }
        }

        /// <summary>
        /// Returns events appended since the previous call and moves the cursor to the end: with
        /// ids 0..4 and cursor 3, it returns ids 3 and 4 and sets the cursor to 5. The list is new,
        /// but its elements are the stored event objects.
        /// </summary>
        public List<PlayerEventData> GetNewPlayerEvents()
        {
            List<PlayerEventData> PlayerEvents = null;
            lock(this)
            {
                PlayerEvents = PlayerEventsForThisGame.Where(ev => ev.id >= LastPlayerEventIDChecked).ToList();               
                LastPlayerEventIDChecked = (uint)PlayerEventsForThisGame.Count();
            }
            return PlayerEvents;
        }

        /// <summary>
        /// Same cursor scheme as GetNewPlayerEvents, over device events.
        /// </summary>
        public List<DeviceEventData> GetNewDeviceEvents()
        {
            List<DeviceEventData> DeviceEvents = null;
            lock (this)
            {
                DeviceEvents = DeviceEventsForThisGame.Where(ev => ev.id >= LastDeviceEventIDChecked).ToList();                
                LastDeviceEventIDChecked = (uint)DeviceEventsForThisGame.Count();
            }
            return DeviceEvents;
        }

        /// <summary>
        /// Same cursor scheme as GetNewPlayerEvents, over referee events.
        /// </summary>
        public List<RefereeEventData> GetNewRefereeEvents()
        {
            List<RefereeEventData> RefereeEvents = null;
            lock (this)
            {
                RefereeEvents = RefereeEventsForThisGame.Where(ev => ev.id >= LastRefereeEventIDChecked).ToList();               
                LastRefereeEventIDChecked = (uint)RefereeEventsForThisGame.Count();
            }
            return RefereeEvents;
        }

        //If Update parameter are set, and game timer is decreasing toggle modes 0 to 1 to 2 to 3 to end
        public void Update(string Name, 
                           uint Number, 
                           uint Time, 
                           uint Duration, 
                           uint Type)
        {
            // Name, number, duration and type are overwritten on every call; only Time is compared
            // with its previous value to pick the state.
            lock (this)
            {
                Game.Name = Name;
                Game.Number = Number;
                Game.Duration = Duration;
                Game.Type = Type;

                //Process State Transitions
                if ((Time == 0) && (Game.Time == 0)) 
                { Game.State = 0; } //No game loaded
                else if ((Time > 0) && (Game.Time == 0))
                { 
                    // A new game is detected by time rising from 0. This discards all events,
                    // including any from the previous game the GUI has not fetched, and rewinds
                    // the cursors so ids restart at 0.
                    Game.State = 1; // first second of game new data

                    //clear event lists
                    PlayerEventsForThisGame.Clear();
                    DeviceEventsForThisGame.Clear();
                    RefereeEventsForThisGame.Clear();

                    //Reset event ID count
                    LastPlayerEventIDChecked = 0;
                    LastDeviceEventIDChecked = 0;
                    LastRefereeEventIDChecked = 0;                    
                } // first second of game new data

                else if ((Time > 0) && (Game.Time >= 0))
                { Game.State = 2; } // in game
                else if ((Time == 0) && (Game.Time > 0)) 
                { Game.State = 3; } //ending game 
                // Stored after the comparisons so the next call compares against this value.
                Game.Time = Time;
            }
        }       
    }

    /// <summary>
    /// Wraps a cTeam so Teams can hold it; GetTeamData copies out of Team rather than exposing it.
    /// </summary>
    class TeamData
    {
        public cTeam Team;
        public TeamData( uint Id, string Name, int Score, uint Rank, uint NumPlayers)
        {
            Team = new cTeam();
            Team.Id = Id;
            Team.Name = Name;
            Team.Score = Score;
            Team.Rank = Rank;
            Team.NumPlayers = NumPlayers;
        }
    }

    /// <summary>
    /// Starts with an empty cPlayer that paser fills field by field.
    /// </summary>
    class PlayerData
    {
        public cPlayer Player;

        public PlayerData()
        {
            Player = new cPlayer();
        }
    }

    //Additional classes used by X3Extended
    public class PlayerEventData
    {
        /// <summary>
        /// id and TimeStamp are not read from XML; GameData.SavePlayerEvent assigns them when the
        /// event is stored.
        /// </summary>
        public int id { get; internal set; }
        public UInt16 TagByID { get; internal set; }
        public UInt16 TagByTeamID { get; internal set; }
        public string TagByAlias { get; internal set; } // That's TAGGER alias
        public UInt16 TagOnID { get; internal set; }
        public UInt16 TagOnTeamID { get; internal set; }
        public string TagOnAlias { get; internal set; } // Cute way to get target info
        public UInt16 TagOnLocation { get; internal set; }
        public int Score { get; internal set; }
        public int TimeStamp { get; internal set; }

        //
        // Class methods
        //
        static public PlayerEventData FromXMLNode(XmlNode tagEvent)
        {
            // Reads fixed element names from an Event node. A missing element makes the indexer
            // return null and the InnerText access throw, and ids outside 0..65535 throw
            // OverflowException.
            PlayerEventData TagEvent = new PlayerEventData();

            TagEvent.TagByID = System.Convert.ToUInt16(tagEvent["TAG_BY_ID"].InnerText);
            TagEvent.TagByTeamID = System.Convert.ToUInt16(tagEvent["TAG_BY_TEAM"].InnerText);
            TagEvent.TagByAlias = tagEvent["TAG_BY_ALIAS"].InnerText; // String - OK as-is

            TagEvent.TagOnID = System.Convert.ToUInt16(tagEvent["TAG_ON_ID"].InnerText);
            TagEvent.TagOnAlias = tagEvent["TAG_ON_ALIAS"].InnerText; // String - OK as-is
            TagEvent.TagOnTeamID = System.Convert.ToUInt16(tagEvent["TAG_ON_TEAM"].InnerText);
            TagEvent.TagOnLocation = System.Convert.ToUInt16(tagEvent["TAG_LOCATION"].InnerText);
            TagEvent.Score = System.Convert.ToInt32(tagEvent["SCORE"].InnerText);

            return TagEvent;
        }
    }

    public class DeviceEventData
    {
        /// <summary>
        /// As with player events, id and TimeStamp are filled in by GameData.SaveDeviceEvent.
        /// </summary>
        public int id { get; internal set; }
        public String type { get; internal set; }
        public UInt16 TagByID { get; internal set; }
        public string TagByAlias { get; internal set; }
        public UInt16 TagByTeamID { get; internal set; }
        public UInt16 BaseTeam { get; internal set; }
        public int Score { get; internal set; }
        public int TimeStamp { get; internal set; }

        //
        // Class methods
        //
        static public DeviceEventData FromXMLNode(XmlNode Event)
        {
            DeviceEventData DeviceEvent = new DeviceEventData();
            // TYPE is kept because hit and destroy events share one list, and this field is how a
            // reader tells them apart.
            DeviceEvent.type = Event["TYPE"].InnerText;                                     
            DeviceEvent.TagByID = System.Convert.ToUInt16(Event["TAG_BY_ID"].InnerText);
            DeviceEvent.TagByTeamID = System.Convert.ToUInt16(Event["TAG_BY_TEAM"].InnerText);
            DeviceEvent.TagByAlias = Event["TAG_BY_ALIAS"].InnerText; 
            DeviceEvent.BaseTeam = System.Convert.ToUInt16(Event["BASE_TEAM"].InnerText);            
            DeviceEvent.Score = System.Convert.ToInt32(Event["SCORE"].InnerText);

            return DeviceEvent;
        }
    }

    public class RefereeEventData
    {
        /// <summary>
        /// id and TimeStamp are filled in by GameData.SaveRefereeEvent; type separates warnings
        /// from terminations.
        /// </summary>
        public int id { get; internal set; }
        public String type { get; internal set; }
        public UInt16 TagOnID { get; internal set; }
        public UInt16 TagOnTeamID { get; internal set; }
        public string TagOnAlias { get; internal set; }
        public int Score { get; internal set; }
        public int TimeStamp { get; internal set; }

        //
        // Class methods
        //
        static public RefereeEventData FromXMLNode(XmlNode Event)
        {
            RefereeEventData RefereeEvent = new RefereeEventData();
            RefereeEvent.type = Event["TYPE"].InnerText;            
            RefereeEvent.TagOnID = System.Convert.ToUInt16(Event["TAG_ON_ID"].InnerText);
            // The team comes from an element named TEAM, not TAG_ON_TEAM as in player events.
            RefereeEvent.TagOnTeamID = System.Convert.ToUInt16(Event["TEAM"].InnerText);
            RefereeEvent.TagOnAlias = Event["TAG_ON_ALIAS"].InnerText;
            RefereeEvent.Score = System.Convert.ToInt32(Event["SCORE"].InnerText);

            return RefereeEvent;
        }
    }
}
