/*
 * Holds per-game, per-team and per-player statistics as plain mutable field bags, plus one
 * consistency check on the player record. sPlayerData keeps both aggregate tag totals (TagsOn,
 * TagsBy) and per-category breakdowns. checkHitCount compares the two and raises
 * HitCountMissedEvent only after repeated disagreement. TKTotal is recomputed on every read from
 * the five TKTaggedOn counters.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Resources;


namespace _x3ex
{
    public class sGameData
    {
        public string Name;
        public uint Number;
        public uint Time;
        public uint Duration;
        public uint NumPlayers;
        public uint Type;
        public uint State;
    }

    public class sTeamData
    {
        public uint Id;
        public string Name;
        public int Score;
        public uint Rank;
        public uint NumPlayers;
        public uint NumBases;
        public string LocalName; // custom team names
        public Uri TeamAvatar;  // local image for team
    }
    
    public class sPlayerData
    {
        public uint Id;
        public string Alias;
        public uint TeamID;
        public int Score;
        public uint Rank;
        public uint TagsOn;
        public uint TagsBy;
        public uint ShotsFired;
        public uint Power;
        public uint Health;
        public string Accuracy;
        public uint BaseHits;
        public uint BaseDestroys;
        public uint WarningTerminations;
        public uint FullTerminations;
        public uint Eliminated;
        public int ArenaLocation;
        public uint PlayerState;
        public cAvatar Avatar;
        /// <summary>
        /// Computed on each read, not stored; e.g. 1, 0, 2, 0, 0 across the five TKTaggedOn fields
        /// gives 3.
        /// </summary>
        public int TKTotal { get { return TKTaggedOnBa + TKTaggedOnFr + TKTaggedOnLs + TKTaggedOnRs + TKTaggedOnPh; } }

        // var for "Local" avatars
        public Uri LocalAvatarUri;

        // var for custom names
        public string CustomTeamName;

        // to "Lazy Load" bitmap image
        public BitmapFrame AvatarBitmap;

        // var for Player Tags
        public int TaggedOnFr;
        public int TaggedOnBa;
        public int TaggedOnLs;
        public int TaggedOnRs;
        public int TaggedOnPh;
        public int TaggedByFr;
        public int TaggedByBa;
        public int TaggedByLs;
        public int TaggedByRs;
        public int TaggedByPh;
        public int TKTaggedOnFr;
        public int TKTaggedOnBa;
        public int TKTaggedOnLs;
        public int TKTaggedOnRs;
        public int TKTaggedOnPh;
        public int HitCountErrors;
        public bool HitCountMissedEvent;

        /// <summary>
        /// Call after both the totals and the breakdown counters are updated, or an in-between
        /// state counts as a mismatch. HitCountErrors counts consecutive mismatching calls: six
        /// take it from 0 to 6, and the seventh finds it above 5 and sets the flag, leaving the
        /// counter at 6.
        /// </summary>
        public void checkHitCount()
        {
            int TaggedBySum = (TaggedByBa + TaggedByFr + TaggedByLs + TaggedByRs + TaggedByPh);
            int TaggedOnSum = (TaggedOnBa + TaggedOnFr + TaggedOnLs + TaggedOnRs + TaggedOnPh);

            // The uint totals meet int sums, so both sides widen to long and a negative sum never
            // matches. One matching call resets the counter and clears the flag.
            if (TagsBy != TaggedBySum || TagsOn != TaggedOnSum)
            {
                if (HitCountErrors > 5) { HitCountMissedEvent = true; }
                else { HitCountErrors++; }
            }
            else { HitCountErrors = 0; HitCountMissedEvent = false; }            
        }
    }
}
