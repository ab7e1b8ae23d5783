/*
 * Tests sPlayerData's hit-count check, and Data's loading of teams.csv and its player queries.
 * DataWithTeamsFile relies on the Data constructor reading teams.csv from the current directory.
 * AddPlayer writes players straight into Board.Players, so the queries run without any feed.
 */
using System;
using System.IO;
using _x3ex;
using Xunit;

namespace _x3.Tests
{
    /// <summary>
    /// The player hit check and Data's team names and queries.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// The finally block restores the directory and deletes the folder even if the constructor
        /// throws, so the file must be read during construction.
        /// </summary>
        private static Data DataWithTeamsFile(string Text)
        {
            string Folder = Directory.CreateTempSubdirectory().FullName;
            string Previous = Directory.GetCurrentDirectory();
            File.WriteAllText(Path.Combine(Folder, "teams.csv"), Text);
            try
            {
                Directory.SetCurrentDirectory(Folder);
                return new Data();
            }
            finally
            {
                Directory.SetCurrentDirectory(Previous);
                Directory.Delete(Folder, true);
            }
        }

        private static sPlayerData AddPlayer(Data Board, uint Id, uint TeamID, uint Rank, int Score, uint BaseDestroys)
        {
            sPlayerData Player = new sPlayerData();
            Player.Id = Id;
            Player.TeamID = TeamID;
            Player.Rank = Rank;
            Player.Score = Score;
            Player.BaseDestroys = BaseDestroys;
            Board.Players[Id] = Player;
            return Player;
        }

        /// <summary>
        /// With TagsOn 1 and TaggedOnFr 0, six checks leave the flag down and the seventh raises
        /// it. Setting TaggedOnFr to 1 makes them match, which lowers the flag and resets the error
        /// count to 0.
        /// </summary>
        [Fact]
        public void HitCountMissedEventIsRaisedOnTheSeventhMismatchAndClearedByAMatch()
        {
            sPlayerData Player = new sPlayerData();
            Player.TagsOn = 1;

            for (int i = 0; i < 6; i++)
            {
                Player.checkHitCount();
                Assert.False(Player.HitCountMissedEvent);
            }
            Player.checkHitCount();
            Assert.True(Player.HitCountMissedEvent);

            Player.TaggedOnFr = 1;
            Player.checkHitCount();
            Assert.False(Player.HitCountMissedEvent);
            Assert.Equal(0, Player.HitCountErrors);
        }

        /// <summary>
        /// In the second file, "Bolt" has no comma, and the whole table becomes the single entry
        /// "Nothing"; the good "Ace" line is dropped as well.
        /// </summary>
        [Fact]
        public void TeamsFileBecomesTeamNamesAndABadLineGivesTheFallback()
        {
            Data Board = DataWithTeamsFile("Ace,Red Dragons\nBolt,Blue Sharks\n");
            Assert.Equal(2, Board.TeamNames.Count);
            Assert.Equal("Red Dragons", Board.TeamNames["Ace"]);
            Assert.Equal("Blue Sharks", Board.TeamNames["Bolt"]);

            Board = DataWithTeamsFile("Ace,Red Dragons\nBolt\n");
            Assert.Single(Board.TeamNames);
            Assert.Equal("Nothing", Board.TeamNames["Nothing"]);
        }

        /// <summary>
        /// Team 0 ranks Bolt (rank 1) before Ace (rank 3), giving 0 and 1; its bases are 1 + 2 = 3.
        /// The sum is 40 + 90 - 20 + 10 = 120. Team 2 has no players, so its min and max throw.
        /// </summary>
        [Fact]
        public void QueriesWorkOnTheStoredPlayersAndClearDataEmptiesThem()
        {
            Data Board = new Data();
            sPlayerData Ace = AddPlayer(Board, 1, 0, 3, 40, 1);
            sPlayerData Bolt = AddPlayer(Board, 2, 0, 1, 90, 2);
            sPlayerData Cobra = AddPlayer(Board, 3, 1, 2, -20, 0);
            AddPlayer(Board, 4, 1, 4, 10, 0);
            // A team is added only so that clearData can be seen to empty Teams too.
            Board.Teams[0] = new sTeamData();

            Assert.Equal(1, Board.getPlayerRankWithinTeam(Ace));
            Assert.Equal(0, Board.getPlayerRankWithinTeam(Bolt));
            Assert.Equal(0, Board.getPlayerRankWithinTeam(Cobra));
            Assert.Equal(3, Board.getTotalTeamBases(0));
            Assert.Equal(0, Board.getTotalTeamBases(1));
            Assert.Equal(40, Board.getTeamMinPlayerScore(0));
            Assert.Equal(90, Board.getTeamMaxPlayerScore(0));
            Assert.Equal(-20, Board.getMinPlayerScore());
            Assert.Equal(90, Board.getMaxPlayerScore());
            Assert.Equal(120, Board.getSumPlayersScores());
            Assert.Throws<InvalidOperationException>(() => Board.getTeamMaxPlayerScore(2));
            Assert.Throws<InvalidOperationException>(() => Board.getTeamMinPlayerScore(2));

            Board.clearData();
            Assert.Empty(Board.Players);
            Assert.Empty(Board.Teams);
            Assert.Throws<InvalidOperationException>(() => Board.getMaxPlayerScore());
            Assert.Throws<InvalidOperationException>(() => Board.getMinPlayerScore());
        }
    }
}
