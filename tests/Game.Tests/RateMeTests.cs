/*
 * Plays levels through Play and forces wins to check when the rate-me popup replaces the result
 * screen and where each of its buttons leads.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rate-me popup over the result screen, from level id 3 on, once.
    /// </summary>
    public class RateMeTests
    {
        /// <summary>
        /// Taps to start the run, forces the win directly, then waits a second so the result screen
        /// or popup is up before anything is asserted.
        /// </summary>
        static void Win(Play play)
        {
            play.Do("tap 0.5 0.4");
            GameManager.Instance.GameWin();
            play.Do("wait 1");
        }

        [Fact]
        public void YesOpensTheGamesStorePage()
        {
            using (var play = new Play(3))
            {
                Win(play);
                Assert.Equal(BoardManager.Board.rateMePopup, play.Board);
                play.Do("press RateYes");
                Assert.True(play.Printed("[device] open URL market://details?id=com.example.parkit"));
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
            }
        }

        /// <summary>
        /// From level id 2 this runs three wins in a row: id 2 shows the plain result screen, id 3
        /// the popup, and id 4 the plain screen again because the popup has already appeared once.
        /// </summary>
        [Fact]
        public void ShowsFromTheFourthLevelOnlyOnceAndNoJustClosesIt()
        {
            using (var play = new Play(2))
            {
                Win(play);
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                play.Do("wait 3", "press Next", "wait 3");
                Win(play);
                Assert.Equal(BoardManager.Board.rateMePopup, play.Board);
                play.Do("press RateNo");
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                Assert.False(play.Printed("open URL market://"));
                play.Do("wait 3", "press Next", "wait 3");
                Win(play);
                Assert.Equal(BoardManager.Board.resultScreen, play.Board);
                Assert.Equal(4, LevelManager.currentLevelID);
            }
        }
    }
}
