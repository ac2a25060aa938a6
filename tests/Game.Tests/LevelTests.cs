using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A level played from the host: level 1 has no trains on its first platform; level 5 has a
    /// train on it that the fifth car meets.
    /// </summary>
    public class LevelTests
    {
        [Fact]
        public void ATapShootsTheFrontCarIntoTheNextFreeSlotAndTheQueueRefills()
        {
            using (var play = new Play())
            {
                play.Do("tap 0.5 0.4", "wait 2");
                var slot = play.Platform(0).parking.currentParkingPlacesTrans[0];
                var parked = Object.FindObjectsOfType<Car>().Single(c => c.waitForExit);
                Assert.True(Vector3.Distance(parked.transform.position, slot.position) < 0.05f);
                Assert.Equal(Quaternion.Angle(parked.transform.rotation, slot.rotation), 0f, 1);
                Assert.Equal(CarsCannon.Instance.carsQueueCount + 1, CarsCannon.Instance.GetComponentsInChildren<Car>().Length);
            }
        }
    }
}
