/*
 * Boots the game through Play and checks the main menu, the level label, the queued cars and that
 * a tap starts the run.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void BootsToTheMenuAndATapStartsTheRun()
        {
            using (var play = new Play())
            {
                Assert.Equal(BoardManager.Board.mainMenu, play.Board);
                Assert.Equal("Level 1", LevelManager.Instance.levelTxt.text);
                // Every queued car must sit within 60 units of the first platform's spawn point,
                // and their number must match the cannon's queue size.
                var spawn = UnityEngine.Object.FindObjectOfType<ScenePrefabsManager>().levelPlatforms[0].carSpawnPoint.position;
                var queued = CarsCannon.Instance.GetComponentsInChildren<Car>();
                Assert.Equal(CarsCannon.Instance.carsQueueCount, queued.Length);
                foreach (var car in queued) Assert.True(UnityEngine.Vector3.Distance(car.transform.position, spawn) < 60f);
                play.Do("tap 0.5 0.4", "wait 0.5");
                Assert.Equal(BoardManager.Board.gameplay, play.Board);
                Assert.True(GameManager.Instance.gameIsRunning);
            }
        }
    }
}
