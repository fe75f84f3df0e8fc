// Reminders: NotificationWrapper keeps them in the settings and schedules them while the game is out of focus.
using System;
using System.Linq;
using Unity.Notifications.Android;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Focus(false) and Focus(true) stand for the game losing and regaining focus. Scheduling
	/// happens only at focus loss.
	/// </summary>
	public class ReminderTests : GiftsTest
	{
		[Fact]
		public void LosingFocusSchedulesTheGiftReminderAndComingBackCancelsIt()
		{
			MenuStart();
			Run("click DailyBonus", "wait 2", "click DailyClaim", "wait 2");
			// Claiming the daily bonus stores the reminder in the settings only. Nothing is
			// scheduled until focus is lost.
			Assert.Contains(Player.notifications, n => n.message == "Your gift is ready");

			Focus(false);
			var gift = AndroidNotificationCenter.Scheduled.Single(n => n.Value.Text == "Your gift is ready");
			// The gift reminder fires about 24 hours after the claim.
			Assert.InRange((gift.Value.FireTime - DateTime.Now).TotalHours, 23.9, 24);
			Focus(true);
			Assert.Empty(AndroidNotificationCenter.Scheduled);
		}

		[Fact]
		public void EachReminderKeepsItsLatestTimeSurvivesARestartAndIsDroppedOncePast()
		{
			MenuStart();
			var notifications = GlobalController.instance.gameSettings.notifications;
			// A second call for the same message replaces the first, so only the 60-minute time
			// survives.
			notifications.QuestNotification(30);
			notifications.QuestNotification(60);
			Player.notifications.Add(new NotificationSettings { time = DateTime.Now.AddMinutes(-1), message = "past" });
			// The past entry is saved directly so that, after the restart, loading is what has to
			// drop it from the settings and keep it from being scheduled.
			Player.SaveToDefaultPath();

			Restart();
			Focus(false);
			var quest = Player.notifications.Single(n => n.message == "New daily quests");
			Assert.InRange((quest.time - DateTime.Now).TotalMinutes, 59, 60);
			Assert.Contains(AndroidNotificationCenter.Scheduled, n => n.Value.Text == "New daily quests" && n.Value.FireTime == quest.time);
			Assert.DoesNotContain(Player.notifications, n => n.message == "past");
			Assert.DoesNotContain(AndroidNotificationCenter.Scheduled, n => n.Value.Text == "past");
		}
	}
}
