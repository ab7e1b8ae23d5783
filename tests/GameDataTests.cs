/*
 * Tests for GameData and the event classes it stores. Each event is built as an Event node inside
 * an Event_Data root, parsed with FromXMLNode and saved into GameData. The tests check how the
 * third and fourth arguments of Update move State through 0, 1, 2, 3 and back to 0, and that
 * starting a game empties the event lists. They also check that saving an event stamps it with an
 * id and a time, and that the GetNew methods return each event only once.
 */
using System.Xml;
using _x3ex;
using Xunit;

namespace _x3.Tests
{
    /// <summary>
    /// The game clock, the event lists of GameData and the event classes read from the server's XML.
    /// </summary>
    public class GameDataTests
    {
        /// <summary>
        /// Wraps the given field elements in Event_Data and Event, then returns the Event node
        /// found by the absolute path, which is the shape that FromXMLNode reads.
        /// </summary>
        private static XmlNode EventNode(string Fields)
        {
            XmlDocument Doc = new XmlDocument();
            Doc.LoadXml("<Event_Data><Event>" + Fields + "</Event></Event_Data>");
            return Doc.SelectSingleNode("/Event_Data/Event");
        }

        /// <summary>
        /// The tagger, tagged player and location are fixed, so only the score differs between
        /// events built here.
        /// </summary>
        private static PlayerEventData PlayerEvent(int Score)
        {
            return PlayerEventData.FromXMLNode(EventNode(
                "<TYPE>Player_On_Player</TYPE><TAG_BY_ID>1</TAG_BY_ID><TAG_BY_TEAM>0</TAG_BY_TEAM><TAG_BY_ALIAS>Ace</TAG_BY_ALIAS>" +
                "<TAG_ON_ID>4</TAG_ON_ID><TAG_ON_TEAM>1</TAG_ON_TEAM><TAG_ON_ALIAS>Bolt</TAG_ON_ALIAS><TAG_LOCATION>2</TAG_LOCATION>" +
                "<SCORE>" + Score + "</SCORE>"));
        }

        [Fact]
        public void UpdateMovesThroughTheStatesAndANewGameStartsEmpty()
        {
            GameData Game = new GameData();

            Game.Update("Team game", 7, 0, 120, GameData.GAME_TYPE_TEAM);
            Assert.Equal(0u, Game.State);

            // Events are saved and then drained before the game starts, so the checks after the
            // next Update run on lists and last-checked IDs that have already been used.
            Game.SavePlayerEvent(PlayerEvent(10));
            Game.SaveDeviceEvent(DeviceEventData.FromXMLNode(EventNode(
                "<TYPE>Player_On_Base_Hit</TYPE><TAG_BY_ID>1</TAG_BY_ID><TAG_BY_TEAM>0</TAG_BY_TEAM><TAG_BY_ALIAS>Ace</TAG_BY_ALIAS><BASE_TEAM>1</BASE_TEAM><SCORE>5</SCORE>")));
            Game.SaveRefereeEvent(RefereeEventData.FromXMLNode(EventNode(
                "<TYPE>Player_Referee_Warning</TYPE><TAG_ON_ID>4</TAG_ON_ID><TEAM>1</TEAM><TAG_ON_ALIAS>Bolt</TAG_ON_ALIAS><SCORE>-10</SCORE>")));
            Game.GetNewPlayerEvents();
            Game.GetNewDeviceEvents();
            Game.GetNewRefereeEvents();

            // When the third argument equals the fourth, State becomes 1 and all three event lists
            // and last-checked IDs are reset to empty and zero.
            Game.Update("Team game", 7, 120, 120, GameData.GAME_TYPE_TEAM);
            Assert.Equal(1u, Game.State);
            Assert.Empty(Game.PlayerEventsForThisGame);
            Assert.Empty(Game.DeviceEventsForThisGame);
            Assert.Empty(Game.RefereeEventsForThisGame);
            Assert.Equal(0u, Game.LastPlayerEventIDChecked);
            Assert.Equal(0u, Game.LastDeviceEventIDChecked);
            Assert.Equal(0u, Game.LastRefereeEventIDChecked);

            // Once the third argument drops below the fourth, State is 2. When it reaches 0, State
            // is 3, and another call at 0 returns State to 0.
            Game.Update("Team game", 7, 119, 120, GameData.GAME_TYPE_TEAM);
            Assert.Equal(2u, Game.State);
            Game.Update("Team game", 7, 0, 120, GameData.GAME_TYPE_TEAM);
            Assert.Equal(3u, Game.State);
            Game.Update("Team game", 7, 0, 120, GameData.GAME_TYPE_TEAM);
            Assert.Equal(0u, Game.State);
        }

        [Fact]
        public void SavedEventsAreStampedAndHandedOverOnce()
        {
            GameData Game = new GameData();
            Game.Update("Solo", 1, 600, 600, GameData.GAME_TYPE_SOLO);
            Game.Update("Solo", 1, 540, 600, GameData.GAME_TYPE_SOLO);

            PlayerEventData First = PlayerEvent(10);
            PlayerEventData Second = PlayerEvent(20);
            Game.SavePlayerEvent(First);
            Game.SavePlayerEvent(Second);
            // The time stamp is the fourth argument minus the third from the last Update: 600 -
            // 540 = 60. Ids start at 0 and follow the order of saving.
            Assert.Equal(60, First.TimeStamp);
            Assert.Equal(0, First.id);
            Assert.Equal(1, Second.id);

            // The events come back in the order they were saved, and a second call with nothing
            // new returns an empty result.
            Assert.Equal(new[] { First, Second }, Game.GetNewPlayerEvents());
            Assert.Empty(Game.GetNewPlayerEvents());

            PlayerEventData Third = PlayerEvent(30);
            Game.SavePlayerEvent(Third);
            // Only events saved since the last call are returned.
            Assert.Equal(new[] { Third }, Game.GetNewPlayerEvents());
        }

        [Fact]
        public void EventsReadTheirFieldsFromTheEventNode()
        {
            PlayerEventData Tag = PlayerEvent(25);
            Assert.Equal((ushort)1, Tag.TagByID);
            Assert.Equal((ushort)0, Tag.TagByTeamID);
            Assert.Equal("Ace", Tag.TagByAlias);
            Assert.Equal((ushort)4, Tag.TagOnID);
            Assert.Equal((ushort)1, Tag.TagOnTeamID);
            Assert.Equal("Bolt", Tag.TagOnAlias);
            Assert.Equal((ushort)2, Tag.TagOnLocation);
            Assert.Equal(25, Tag.Score);

            DeviceEventData Base = DeviceEventData.FromXMLNode(EventNode(
                "<TYPE>Player_On_Base_Destroy</TYPE><TAG_BY_ID>2</TAG_BY_ID><TAG_BY_TEAM>0</TAG_BY_TEAM><TAG_BY_ALIAS>Cobra</TAG_BY_ALIAS><BASE_TEAM>1</BASE_TEAM><SCORE>500</SCORE>"));
            Assert.Equal("Player_On_Base_Destroy", Base.type);
            Assert.Equal((ushort)2, Base.TagByID);
            Assert.Equal((ushort)0, Base.TagByTeamID);
            Assert.Equal("Cobra", Base.TagByAlias);
            Assert.Equal((ushort)1, Base.BaseTeam);
            Assert.Equal(500, Base.Score);

            // TAG_ON_TEAM is 0 but TEAM is 1, and the assertion below expects TagOnTeamID to be 1,
            // so for referee events that value is read from TEAM.
            RefereeEventData Referee = RefereeEventData.FromXMLNode(EventNode(
                "<TYPE>Player_Referee_Termination</TYPE><TAG_ON_ID>5</TAG_ON_ID><TAG_ON_TEAM>0</TAG_ON_TEAM><TEAM>1</TEAM><TAG_ON_ALIAS>Dart</TAG_ON_ALIAS><SCORE>-100</SCORE>"));
            Assert.Equal("Player_Referee_Termination", Referee.type);
            Assert.Equal((ushort)5, Referee.TagOnID);
            Assert.Equal((ushort)1, Referee.TagOnTeamID);
            Assert.Equal("Dart", Referee.TagOnAlias);
            Assert.Equal(-100, Referee.Score);
        }
    }
}
