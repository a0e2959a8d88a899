/*
 * Tests of the downloaded settings and what depends on them. LoadModel writes settings to a
 * temporary file, points the home URL at it, gets the model manager and waits frame by frame until
 * a retention notification shows the settings arrived; the tests then check values taken or kept,
 * interstitial ads, a failed download and scheduled notifications.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common.Managers;
using Common.Model;
using Gameplay;
using UnityEngine;
using UnityEngine.iOS;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests : GameDriver
    {
        [Fact]
        public void ModelTakesValidDownloadedSettingsKeepsDefaultsForInvalidOnesAndAdsFollowThem()
        {
            LoadModel("rewardedad.minfailures=5\nios.app.url=https://example.com/archery\nrateusreminder.firstlevel=3\n" +
                      "rateusreminder.nextleveldivider=2.5\nunknown.key=1\nad.chooselevel.probability=1\n" +
                      "ad.loadscenery.probability=0\nad.gameplay.probability=always\nlocalnotification.retention.1day=Come back\n");
            ModelManager model = Manager.Get<ModelManager>();
            // Valid values replace the defaults, while the unknown key and the non-numeric
            // gameplay probability are expected to leave them untouched; the reminder levels up to
            // 8 come out as 3 and 7.
            Assert.Equal(5, model.GetFailuresCountToSeeRewardedAd());
            Assert.Equal("https://example.com/archery", model.GetiOSAppURL());
            Assert.Equal(new[] { 3, 7 }, Enumerable.Range(1, 8).Where(model.HasToShowRateReminderForLevel));

            Click("playButton");
            Click("1");
            Run(0.5f);
            Assert.IsType<Gameplay.States.TutorialState>(current);
            // With chooselevel at 1 and loadscenery at 0, the way into level 1 logs exactly one
            // interstitial.
            Assert.Equal(new[] { "[ads] interstitial chooselevel" }, Host.logs.Where(l => l.StartsWith("[ads] interstitial")));
            AssertNoErrors();
        }

        [Fact]
        public void FailedDownloadKeepsTheDefaultsAndStillCallsBack()
        {
            ModelDescription description = new ModelDescription(1);
            description.AddDescription("answer", 42);
            // One entry, answer defaulting to 42, read from a file URL that does not exist.
            SafeModel safeModel = new SafeModel("archery", new Uri(Path.Combine(Path.GetTempPath(), "t2-missing", "settings.txt")).AbsoluteUri, description, SafeModel.Mode.GET_CONTENT);
            bool done = false;
            safeModel.StartDownloadFromServer(Manager.Get<StatsManager>(), () => done = true);
            // Up to 400 waits of 5 ms with a frame each, about 2 s, for the callback.
            for (int i = 0; i < 400 && !done; i++)
            {
                Thread.Sleep(5);
                Host.Frame();
            }
            Assert.True(done);
            Assert.Equal(42, safeModel.settings.GetInt("answer"));
            // The failure keeps the default and is logged as a warning, yet the callback still
            // ran.
            Assert.Contains(Host.logs, l => l.StartsWith("[warning]") && l.Contains("failed"));
        }

        [Fact]
        public void RetentionNotificationsAreScheduledWithTheModelsTexts()
        {
            LoadModel("localnotification.retention.1day=Your bow misses you!\nlocalnotification.retention.7day=The soldiers are back\n");
            LocalNotification[] scheduled = NotificationServices.scheduledLocalNotifications;
            Assert.Equal(new[] { "Your bow misses you!", "The soldiers are back" }, scheduled.Select(n => n.alertBody));
            // Fire dates rounded to whole days from now: 1 and 7, in the order of the keys.
            Assert.Equal(new[] { 1, 7 }, scheduled.Select(n => (int)Math.Round((n.fireDate - DateTime.Now).TotalDays)));
        }

        /// Serves the settings to the model from a file and waits until it has them. The settings must hold a
        /// retention text: its notification tells that the model has called back.
        private static void LoadModel(string settings)
        {
            // A new GUID in each name keeps files of different calls apart.
            string file = Path.Combine(Path.GetTempPath(), "t2-settings-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, settings);
            Manager.Get<ConnectionInfoManager>().homeURL = new Uri(file).AbsoluteUri;
            Manager.Get<ModelManager>();
            // Waits at most about 2 s; if no notification comes the loop gives up without failing,
            // and the file is deleted either way.
            for (int i = 0; i < 400 && NotificationServices.scheduledLocalNotifications.Length == 0; i++)
            {
                Thread.Sleep(5);
                Host.Frame();
            }
            File.Delete(file);
        }
    }
}
