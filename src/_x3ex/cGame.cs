using System;
using System.Linq;

namespace _x3ex
{
    /// <summary>
    /// Representation of a Game from SKYBIAN
    /// </summary>
    public class cGame
    {
        /// <summary>
        /// Game Name
        /// </summary>
        public string Name;
        /// <summary>
        /// Game Number
        /// </summary>
        public UInt32 Number;
        /// <summary>
        /// Time in game in sec
        /// </summary>
        public UInt32 Time;
        /// <summary>
        /// Total duration in sec
        /// </summary>
        public UInt32 Duration;
        /// <summary>
        /// Number of players in the game
        /// </summary>
        public UInt32 NumPlayers;
        /// <summary>
        /// Type of the game
        /// </summary>
        public UInt32 Type;
        /// <summary>
        /// State of the game
        /// </summary>
        public UInt32 State;
    }

    /// <summary>
    /// Representation of a team from SKYBIAN
    /// </summary>
    public class cTeam
    {
        /// <summary>
        /// Team id
        /// </summary>
        public UInt32 Id;
        /// <summary>
        /// Team name
        /// </summary>
        public string Name;
        /// <summary>
        /// Team score
        /// </summary>
        public Int32 Score;
        /// <summary>
        /// Team rank
        /// </summary>
        public UInt32 Rank;
        /// <summary>
        /// Number of players in the team
        /// </summary>
        public UInt32 NumPlayers;
    }

    /// <summary>
    /// Representation of a Player from SKYBIAN
    /// </summary>
    public class cPlayer
    {
        /// <summary>
        /// Player id
        /// </summary>
        public UInt32 Id;
        /// <summary>
        /// Player name
        /// </summary>
        public String Alias;
        /// <summary>
        /// Team id of the player
        /// </summary>
        public UInt32 TeamID;
        /// <summary>
        /// Player score
        /// </summary>
        public Int32 Score;
        /// <summary>
        /// Player rank
        /// </summary>
        public UInt32 Rank;
        /// <summary>
        /// Number of tag on by the player
        /// </summary>
        public UInt32 TagsOn;
        /// <summary>
        /// Number of tags by the player
        /// </summary>
        public UInt32 TagsBy;
        /// <summary>
        /// Number of shots fired by the player
        /// (just counts each shot_fired event)
        /// NOTE: It's probably not 100% acurate - it also counts each time you pull the trigger and no vest responds...
        /// </summary>
        public UInt32 ShotsFired;
        /// <summary>
        /// Current power level for all players
        /// </summary>
        public UInt32 Power;
        /// <summary>
        /// Current health level for all players
        /// </summary>
        public UInt32 Health;
        /// <summary>
        /// Accuracy percentage = tags on - team tags on / tags by - team tags by
        /// </summary>
        public String Accuracy;
        /// <summary>
        /// Number of bases tagged
        /// </summary>
        public UInt32 BaseHits;
        /// <summary>
        /// Number of bases destroyed
        /// </summary>
        public UInt32 BaseDestroys;
        /// <summary>
        /// Number of warning terminations
        /// </summary>
        public UInt32 WarningTerminations;
        /// <summary>
        /// Number of full terminations
        /// </summary>
        public UInt32 FullTerminations;
        /// <summary>
        /// Player elimination count
        /// </summary>
        public UInt32 Eliminated;
        /// <summary>
        /// MILES Laser arena location
        /// </summary>
        public int ArenaLocation;
        /// <summary>
        /// Player current state
        /// </summary>
        public UInt32 PlayerState;
    }

    /// <summary>
    /// Representatino of an avatar from SKYBIAN
    /// </summary>
    public class cAvatar
    {
        /// <summary>
        /// Id of the avatar
        /// </summary>
        public Int32 Id;
        /// <summary>
        /// Game number
        /// </summary>
        public Int32 GameNumber;
        /// <summary>
        /// Player name
        /// </summary>
        public string Alias;
        /// <summary>
        /// Player ID
        /// </summary>
        public Int32 MembId;
        /// <summary>
        /// Image of the avatar
        /// </summary>
        public System.Windows.Media.Imaging.BitmapFrame AvatarImage;
    }
}
