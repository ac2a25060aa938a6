/*
 * Checks that pausing schedules two local notifications and that resuming removes them again.
 */
using System;
using JavaStandIns;
using Xunit;

namespace Game.Tests
{
    public class RemindersTests
    {
        [Fact]
        public void PausingSchedulesRemindersADayAndTwoDaysAheadAndResumingClearsThem()
        {
            using (var play = new Play())
            {
                Assert.True(play.Printed("[device] notifications cleared"));
                var before = DateTime.Now;
                play.Do("pause");
                Assert.True(play.Printed("[device] registered for push"));
                Assert.Equal(2, LocalNotifications.Scheduled.Count);
                // 1440 and 2880 minutes are one and two days after before; the 0.1-minute margin
                // covers the time between reading before and scheduling.
                Assert.InRange((LocalNotifications.Scheduled[0].Key - before).TotalMinutes, 1439.9, 1440.1);
                Assert.InRange((LocalNotifications.Scheduled[1].Key - before).TotalMinutes, 2879.9, 2880.1);
                play.Do("resume");
                Assert.Empty(LocalNotifications.Scheduled);
            }
        }
    }
}
