using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Collections.Generic;

namespace _x3ex
{
    /// <summary>
    /// The data container
    /// Store the data of the game: game data, teams, players, and the event queues
    /// </summary>
    public class Data
    {
        public sGameData Game;
        public Dictionary<UInt32, sTeamData> Teams;
        public Dictionary<UInt32, sPlayerData> Players;
        private List<PlayerEventData> PlayerEventQueue;
        private List<PlayerEventData> CachedPlayerEvents;
        private List<DeviceEventData> DeviceEventQueue;
        private List<DeviceEventData> CachedDeviceEvents;
        
        public Dictionary<String, String> TeamNames;

        /// <summary>
        /// Constructors: Init the fonctions
        /// </summary>
        public Data()
        {
            Game = new sGameData();
            Teams = new Dictionary<UInt32, sTeamData>();
            Players = new Dictionary<UInt32, sPlayerData>();
            PlayerEventQueue = new List<PlayerEventData>();
            CachedPlayerEvents = new List<PlayerEventData>();
            DeviceEventQueue = new List<DeviceEventData>();
            CachedDeviceEvents = new List<DeviceEventData>();
            
            //teams.csv is NOT mandatory. Fail silently if there is not
            try
            {
                // Each line is split on commas; column 0 is a player alias and column 1 the custom
                // team name. A missing file, a line with no comma, or a duplicate alias throws,
                // and the whole file is then ignored in favour of the fallback map.
                TeamNames = File.ReadLines("teams.csv").Select(line => line.Split(',')).ToDictionary(line => line[0], line => line[1]);
            }
            catch
            {
                // The fallback map holds one placeholder entry, so lookups by alias still work and
                // a player aliased "Nothing" gets the team name "Nothing".
                TeamNames = new Dictionary<String, String>();
                TeamNames.Add("Nothing", "Nothing");
            }
        }

        /// <summary>
        /// Update the game data structure, teams and players structures.
        /// This function read all the data section of the game and save them in the 
        /// appropiated structure.
        /// </summary>
        /// <param name="sbdata">The shared memory mapped file <see cref="SBData"/> where all datas are stored</param>
        public void updateData(SBData sbdata)
        {
            //read all the sections
            if (sbdata.CheckNewGameData())
            {
                Game.Duration = sbdata.Game.Duration;
                Game.Name = sbdata.Game.Name;
                Game.Number = sbdata.Game.Number;
                Game.NumPlayers = sbdata.Game.NumPlayers;
                Game.State = sbdata.Game.State;
                Game.Time = sbdata.Game.Time;
                Game.Type = sbdata.Game.Type;

                // One cTeam and one cPlayer are reused for every row; every field read from them
                // is copied into the stored team or player before the next row overwrites them.
                cTeam TmpTeam = new cTeam();
                cPlayer TmpPlayer = new cPlayer();
                List<PlayerEventData> NewPlayerEvents;
                List<DeviceEventData> NewDeviceEvents;

                for (int i = 0; i < sbdata.TeamCount; i++)
                {
                    sbdata.GetTeamData(i, ref TmpTeam);

                    // Teams are keyed by arena id and kept across updates, so data already
                    // attached to a team, such as its avatar, survives later reads.
                    if (!Teams.ContainsKey(TmpTeam.Id))
                    {
                        Teams[TmpTeam.Id] = new sTeamData();
                        Teams[TmpTeam.Id].Id = TmpTeam.Id;
                    }

                    sTeamData Team = Teams[TmpTeam.Id];

                    Team.Rank = TmpTeam.Rank;
                    Team.Score = TmpTeam.Score;
                    Team.NumPlayers = TmpTeam.NumPlayers;

                    //look for a team name override
                    String NewName = TmpTeam.Name;
                    // The override is built from the players' CustomTeamName values from earlier
                    // updates, because teams are read before players. The first update after an
                    // alias appears can therefore still show the arena name.
                    String OverrideTeamName = ResolveTeamName(TmpTeam.Id);
                    
                    //We got an override
                    if (OverrideTeamName != null)
                    {
                        NewName = OverrideTeamName;
                    }

                    // The picture lookup runs only when the name changes, which keeps file checks
                    // out of every update. A team whose name changes to one with no picture keeps
                    // its old avatar.
                    if (NewName != Team.Name)
                    {
                        Team.Name = NewName;
                        // The existence check uses the assembly folder, but the Uri uses the
                        // AppDomain base directory. Both must point at the same folder for the
                        // check to match the image loaded.
                        if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\TeamImages\\" + Team.Name + ".png"))
                        {
                            Team.TeamAvatar = new Uri(AppDomain.CurrentDomain.BaseDirectory + "TeamImages/" + Team.Name + ".png", UriKind.RelativeOrAbsolute);
                        }
                    }

                }

                for (int i = 0; i < sbdata.PlayerCount; i++)
                {
                    sbdata.GetPlayerData(i, ref TmpPlayer);

                    if (!Players.ContainsKey(TmpPlayer.Id))
                    {
                        Players[TmpPlayer.Id] = new sPlayerData();
                        Players[TmpPlayer.Id].Id = TmpPlayer.Id;
                    }
                    sPlayerData Player = Players[TmpPlayer.Id];

                    Player.Accuracy = TmpPlayer.Accuracy;
                    Player.ArenaLocation = TmpPlayer.ArenaLocation;
                    Player.BaseDestroys = TmpPlayer.BaseDestroys;
                    Player.BaseHits = TmpPlayer.BaseHits;
                    Player.Eliminated = TmpPlayer.Eliminated;
                    Player.FullTerminations = TmpPlayer.FullTerminations;
                    Player.Health = TmpPlayer.Health;
                    Player.PlayerState = TmpPlayer.PlayerState;
                    Player.Power = TmpPlayer.Power;
                    Player.Rank = TmpPlayer.Rank;
                    Player.Score = TmpPlayer.Score;
                    Player.ShotsFired = TmpPlayer.ShotsFired;
                    Player.TagsBy = TmpPlayer.TagsBy;
                    Player.TagsOn = TmpPlayer.TagsOn;
                    Player.TeamID = TmpPlayer.TeamID;
                    Player.WarningTerminations = TmpPlayer.WarningTerminations;

                    String NewAlias = TmpPlayer.Alias;

                    // A new alias with no matching jpg leaves the previous local picture in place.
                    if (NewAlias != Player.Alias)
                    {
                        if (File.Exists(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\PlayerImages\\" + NewAlias + ".jpg" ))
                        {
                            Player.LocalAvatarUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "PlayerImages/" + NewAlias + ".jpg", UriKind.RelativeOrAbsolute);
                            Player.AvatarBitmap = BitmapFrame.Create(Player.LocalAvatarUri);
                        }

                        Player.Alias = NewAlias;
                    }

                    // The arena avatar is fetched only while the player has no picture at all, so
                    // a local jpg always wins and the arena is queried once per player rather than
                    // on every update.
                    if (Player.Avatar == null && Player.AvatarBitmap == null)
                    {
                        Player.Avatar = sbdata.GetAvatar(Player.Id);
                    }

                    if (Player.AvatarBitmap == null && Player.Avatar != null)
                    {
                        Player.AvatarBitmap = Player.Avatar.AvatarImage;
                    }

                    // The alias is looked up after the alias update above, so a renamed player is
                    // matched under the new alias.
                    if (TeamNames.ContainsKey(Player.Alias))
                    {
                        Player.CustomTeamName = TeamNames[Player.Alias];
                    }

                    Player.checkHitCount();
                }

                // Events cached from earlier updates are appended after the new ones, so a late
                // event is counted after events that arrived later.
                NewPlayerEvents = sbdata.Game.GetNewPlayerEvents();
                
                //Check if we have cached events
                if (CachedPlayerEvents.Count > 0)
                {
                    foreach (PlayerEventData CachedEvent in CachedPlayerEvents)
                    {
                        NewPlayerEvents.Add(CachedEvent);
                    }

                    CachedPlayerEvents.Clear();
                }

                foreach (PlayerEventData PlayerEvent in NewPlayerEvents)
                {
                    // An event is counted and queued only when both players are known. Otherwise
                    // it is held until the missing player appears, so hit counts never refer to
                    // players that do not exist yet. An event whose player never appears stays
                    // cached until clearData.
                    if (Players.ContainsKey(PlayerEvent.TagByID) && Players.ContainsKey(PlayerEvent.TagOnID))
                    {
                        updatePlayerHits(PlayerEvent);

                        PlayerEventQueue.Add(PlayerEvent);
                        continue;
                    }
                    CachedPlayerEvents.Add(PlayerEvent);
                }

                NewDeviceEvents = sbdata.Game.GetNewDeviceEvents();

                //Check if we have cached events
                if (CachedDeviceEvents.Count > 0)
                {
                    foreach (DeviceEventData CachedEvent in CachedDeviceEvents)
                    {
                        NewDeviceEvents.Add(CachedEvent);
                    }

                    CachedDeviceEvents.Clear();
                }

                foreach (DeviceEventData DevEvent in NewDeviceEvents)
                {
                    // Device events only need the tagging player to be known.
                    if (Players.ContainsKey(DevEvent.TagByID))
                    {
                        DeviceEventQueue.Add(DevEvent);
                        continue;
                    }
                    CachedDeviceEvents.Add(DevEvent);
                }
            }
        }

        #region Utilities
        /// <summary>
        /// Utilities functions to get the value of Teams, Players, Game and Event queue
        /// </summary>
        /// 
        private void updatePlayerHits(PlayerEventData Event)
        {
            sPlayerData HitOn = getPlayerData(Event.TagOnID);
            sPlayerData HitBy = getPlayerData(Event.TagByID);

            // Both players are checked before this method is called, so the lookups here return
            // non-null. If only one of them were missing, the increments below would throw.
            if (HitBy == null && HitOn == null)
            {
                return;
            }

            // Locations 0, 1, 2, 3 and 6 each have their own counter pair. Locations 4 and 5 and
            // any other value change no counters.
            switch (Event.TagOnLocation)
            {
                case 0://Undefined
                    HitBy.TaggedOnPh++;
                    HitOn.TaggedByPh++;

                    // A hit between players on the same team also counts as a team-kill hit for
                    // the tagging player only. It adds to the ordinary counters as well, not
                    // instead of them.
                    if (HitOn.TeamID == HitBy.TeamID)
                    {
                        HitBy.TKTaggedOnPh++;
                    }

                    break;
                case 1:
                    HitBy.TaggedOnFr++;
                    HitOn.TaggedByFr++;

                    if (HitOn.TeamID == HitBy.TeamID)
                    {
                        HitBy.TKTaggedOnFr++;
                    }

                    break;
                case 2:
                    HitBy.TaggedOnLs++;
                    HitOn.TaggedByLs++;

                    if (HitOn.TeamID == HitBy.TeamID)
                    {
                        HitBy.TKTaggedOnLs++;
                    }

                    break;
                case 3:
                    HitBy.TaggedOnRs++;
                    HitOn.TaggedByRs++;

                    if (HitOn.TeamID == HitBy.TeamID)
                    {
                        HitBy.TKTaggedOnRs++;
                    }

                    break;
                case 4://Base 1
                    break;
                case 5://Base 2
                    break;
                case 6:
                    HitBy.TaggedOnBa++;
                    HitOn.TaggedByBa++;

                    if (HitOn.TeamID == HitBy.TeamID)
                    {
                        HitBy.TKTaggedOnBa++;
                    }

                    break;
            }
        }

        private String ResolveTeamName(UInt32 Team)
        {
            String TeamName = null;

            // This is the majority vote among the team's players that have a custom team name. For
            // example, with aliases mapped to A, A and B, the result is A. A tie goes to the name
            // seen first in dictionary order. With no mapped players, the result is null and the
            // arena name is kept.
            var result = Players.Where(x => x.Value.TeamID == Team && x.Value.CustomTeamName != null).Select(x => x.Value.CustomTeamName)
                                                             .GroupBy(g => g)
                                                             .Select(g => new { TeamName = g.Key, Count = g.Count() })
                                                             .OrderByDescending(c => c.Count)
                                                             .ToList();

            if (result.Count() > 0 && result[0].TeamName != null)
            {
                TeamName = result[0].TeamName;
            }
            
            return TeamName;
        }

        /// <summary>
        /// Retrieve team data given the team id from the team dictionary
        /// </summary>
        /// <param name="TeamId">The id of the team to look for</param>
        /// <returns>The team data</returns>
        public sTeamData getTeamData(UInt32 TeamId)
        {
            sTeamData TeamData = null;

            if (Teams.ContainsKey(TeamId))
            {
                TeamData = Teams[TeamId];
            }

            return TeamData;
        }

        /// <summary>
        /// Retrieve player data given the player id from the player dictionary
        /// </summary>
        /// <param name="PlayerId">The id of the player to look for</param>
        /// <returns>The player data</returns>
        public sPlayerData getPlayerData(UInt32 PlayerId)
        {
            sPlayerData PlayerData = null;

            if (Players.ContainsKey(PlayerId))
            {
                PlayerData = Players[PlayerId];
            }

            return PlayerData;
        }
        /// <summary>
        /// Return the number of teams
        /// </summary>
        /// <returns>The number of teams</returns>
        public int getTeamCount()
        {
            return Teams.Count(); 
        }

        /// <summary>
        /// Return the number of players
        /// </summary>
        /// <returns>The number of players</returns>
        public int getPlayerCount()
        {
            return Players.Count();
        }

        /// <summary>
        /// Return the number of player events in the queu
        /// </summary>
        /// <returns>The number of player events in the queu</returns>
        public int getPlayerEventCount()
        {
            return PlayerEventQueue.Count();
        }

        /// <summary>
        /// Return the number of device events in the queu
        /// </summary>
        /// <returns>The number of device events in the queu</returns>
        public int getDeviceEventCount()
        {
            return DeviceEventQueue.Count();
        }

        /// <summary>
        /// Remove the first player event in queue and return it
        /// </summary>
        /// <returns>The first player event in queue</returns>
        public PlayerEventData getPlayerEvent()
        {
            // Events come out in the order they were queued. This throws
            // ArgumentOutOfRangeException when the queue is empty, so check getPlayerEventCount
            // first.
            return PlayerEventQueue.PopAt(0);
        }

        /// <summary>
        /// Remove the first device event in the queue and return it
        /// </summary>
        /// <returns>The first device event in queue</returns>
        public DeviceEventData getDeviceEvent()
        {
            // Throws ArgumentOutOfRangeException when the queue is empty, so check
            // getDeviceEventCount first.
            return DeviceEventQueue.PopAt(0);
        }
        #endregion
        /// <summary>
        /// Get the sum of bases destroyed by the team
        /// </summary>
        /// <param name="TeamId">The id of the team</param>
        /// <returns>The sum of bases destroyed by the team</returns>
        public int getTotalTeamBases(UInt32 TeamId)
        {
            // BaseDestroys is unsigned; the sum is cast to int. A team with no players gives 0.
            return (int)Players.Where(x => x.Value.TeamID == TeamId).Sum(y => y.Value.BaseDestroys);
        }

        /// <summary>
        /// Get the player with the max score
        /// </summary>
        /// <returns>The value of the max player score</returns>
        public int getMaxPlayerScore()
        {
            // Max and Min throw InvalidOperationException when there are no players, for example
            // right after clearData.
            return Players.Max(P => P.Value.Score);
        }

        /// <summary>
        /// Get the player with the min score
        /// </summary>
        /// <returns>The value of the min player score</returns>
        public int getMinPlayerScore()
        {
            return Players.Min(P => P.Value.Score);
        }

        /// <summary>
        /// Get the index of the player in a sorted list of the players sorted by rank
        /// </summary>
        /// <param name="Player">The player to find in the sorted list</param>
        /// <returns>The index of the player in the sorted list</returns>
        public int getPlayerRankWithinTeam(sPlayerData Player)
        {
            // Returns -1 if the player object is not the one stored in Players, because IndexOf
            // compares references. Equal ranks keep dictionary order.
            return Players.Values.Where(P => P.TeamID == Player.TeamID).OrderBy(x => x.Rank).ToList().IndexOf(Player);
        }

        /// <summary>
        /// Get the player with the max score in a team
        /// </summary>
        /// <param name="TeamId">The id of the team</param>
        /// <returns>The max score in a team</returns>
        public int getTeamMaxPlayerScore(UInt32 TeamId)
        {
            // These throw when the team has no players, because Max and Min of an empty int
            // sequence throw.
            return (from player in Players where player.Value.TeamID == TeamId select player.Value.Score).Max();
        }

        /// <summary>
        /// Get the player with the min score in a team
        /// </summary>
        /// <param name="TeamId">The id of the team</param>
        /// <returns>The min score in a team</returns>
        public int getTeamMinPlayerScore(UInt32 TeamId)
        {
            return (from player in Players where player.Value.TeamID == TeamId select player.Value.Score).Min();
        }

        public int getSumPlayersScores()
        {
            return Players.Sum(P => P.Value.Score);
        }
        /// <summary>
        /// Clear all the data
        /// </summary>
        public void clearData()
        {
            // TeamNames and Game are not reset, so overrides loaded from teams.csv carry over to
            // the next game.
            Teams.Clear();
            Players.Clear();
            PlayerEventQueue.Clear();
            CachedPlayerEvents.Clear();
            DeviceEventQueue.Clear();
            CachedDeviceEvents.Clear();
        }
    }
}
