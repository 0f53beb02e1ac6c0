/*
 * Builds two minimal scenes in code with Host.RegisterScene and steps them with Host.RunSeconds to
 * check frame-driven timing: the time loop's clock, and the delay before the notification panel
 * hides.
 */
using Example;
using TMPro;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FrameLoopTests : World
    {
        [Fact]
        public void TimeloopManagerCountsTheFramesRun()
        {
            TimeloopManager timeloop = null;
            Host.RegisterScene("Loop", () =>
            {
                Inspector.Make("Events").Add<GameEvents>();
                timeloop = Inspector.Make("Timeloop").Add<TimeloopManager>();
            });
            Host.LoadScene("Loop");

            Host.RunSeconds(2);

            // The precision argument 2 requires currentTime to match 2 seconds to two decimal
            // places.
            Assert.Equal(2f, timeloop.currentTime, 2);
        }

        [Fact]
        public void NotificationHidesThreeSecondsAfterItsLastLetter()
        {
            GameObject panel = null;
            Host.RegisterScene("Notify", () =>
            {
                Inspector.Make("Events").Add<GameEvents>();
                panel = Inspector.Make("Panel");
                Inspector.Make("Text", panel.transform).Add<TextMeshProUGUI>();
                // All four pauses are 0.1, so "Hi" is fully typed within 0.25. The panel must
                // still be up at 3.05 and gone by 3.35, i.e. hidden about three seconds after the
                // last letter.
                Inspector.Make("Gui").Add<DialogueNotificationGUI>().Set("notificationUI", panel).pauseinfo =
                    new DialoguePauseInfo { normalPause = 0.1f, spacePause = 0.1f, commaPause = 0.1f, dotPause = 0.1f };
            });
            Host.LoadScene("Notify");
            Host.Frame();

            GameEvents.Instance.DialogueNotification("Hi");
            Host.RunSeconds(0.25f);
            Assert.Equal("Hi", panel.GetComponentInChildren<TextMeshProUGUI>().text);

            Host.RunSeconds(2.8f);
            Assert.True(panel.activeSelf);
            Host.RunSeconds(0.3f);
            Assert.False(panel.activeSelf);
        }
    }
}
