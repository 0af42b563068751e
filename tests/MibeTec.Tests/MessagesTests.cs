/*
 * Checks messages and push handling from three places: Home's unread badge, the badge-count
 * broadcast the app sends, and the server's own unread count. Push feeds a RemoteMessage into the
 * app's messaging service on the UI thread, after the test has added a message to the server state
 * so the refresh triggered by the push finds it. Other tests call the Firebase token service and
 * App.ReceiveNotification directly. The last test looks into ServerProxy's cache to see which
 * answers a notification drops.
 */
using System;
using System.Collections;
using System.Linq;
using ELMEREN.MibeTec.Models;
using Firebase.Iid;
using Firebase.Messaging;
using MibeTecAndroid;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Jobs 20 and 21: reading the facility's messages, and push tokens and messages through the
	/// Firebase services.
	/// </summary>
	[Collection("App")]
	public class MessagesTests
	{
		/// <summary>
		/// Shared fixture of the "App" collection. Tests end back on Home or Profile so the next
		/// test starts from a known page.
		/// </summary>
		readonly AppFixture app;

		public MessagesTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// Uses the most recent intent whose action ends in BADGE_COUNT_UPDATE. Its string form
		/// contains "badge_count=N", which the asserts search for.
		/// </summary>
		string Badge => app.Screen.Intents.Last(i => i.Action.EndsWith("BADGE_COUNT_UPDATE")).ToString();

		/// <summary>
		/// Home's unread count, or null when its badge is hidden.
		/// </summary>
		string Unread => app.Screen.Views.OfType<RelativeLayout>().FirstOrDefault(v => v.StyleId == "MessageBadge")?.Children.OfType<Label>().Single().Text;

		void Push(string body)
		{
			// Home pages of earlier sign-ins stay subscribed until they are collected: they would
			// refresh too, and the one that fetches first leaves the others a cached answer, which
			// Home does not show.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			// The sender is "facility" and the body is the notification text. A null body is the
			// data-only case.
			app.Screen.Run(() => new GolfFirebaseMessagingService().OnMessageReceived(new RemoteMessage("facility", body)));
		}

		[Theory]
		[InlineData("stkMessage")]
		[InlineData("lblMessages")]
		public void OpeningMessagesShowsThemAllAndMarksThemRead(string opener)
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			// MaxCount of int.MaxValue asks for every message, so the count can be compared with
			// the full list shown.
			var all = app.Ask<AppMessagesResponse>("messages", "GetMessages", new GetMessagesRequest { MaxCount = int.MaxValue });
			Assert.Equal(all.UnreadMessagesCount.ToString(), Unread);
			Assert.Contains("badge_count=" + all.UnreadMessagesCount, Badge);

			screen.Tap(opener);
			Assert.IsType<Messages>(screen.Page);
			Assert.Equal(all.Messages.Count, ((ICollection)screen.Find<ListView>("ListView").ItemsSource).Count);
			// Rows are numbered from 1, so message i is row i + 1, and each row's texts are its
			// title then its description.
			Assert.Equal(all.Messages.Select(m => new[] { m.Title, m.Description }), all.Messages.Select((m, i) => screen.RowTexts(i + 1).ToArray()));
			screen.Back();

			Assert.IsType<Home>(screen.Page);
			// Opening the list marks everything read. Home then hides its badge, so Unread is null
			// rather than "0".
			Assert.Null(Unread);
			Assert.Contains("badge_count=0", Badge);
			// The server also reports no unread messages, not just the page.
			Assert.Equal(0, app.Ask<AppMessagesResponse>("messages", "GetMessages", new GetMessagesRequest { MaxCount = 1 }).UnreadMessagesCount);
		}

		[Fact]
		public void NewPushTokenIsKeptAndRegisteredForTheDevice()
		{
			app.SignedOut();
			// A new token each run, so a match on the device record can only come from this call.
			var token = "fcm-" + Guid.NewGuid().ToString("N");

			app.Screen.Run(() =>
			{
				// The token must be set before OnTokenRefresh runs, since the service reads it
				// from the instance.
				FirebaseInstanceId.Instance.Token = token;
				new GolfFirebaseIIDService().OnTokenRefresh();
			});

			Assert.Equal(token, Session.MySession.PushToken);
			// The server's device entry for the session's DeviceId carries the same token.
			Assert.Equal(token, app.State.Devices.Single(d => d.DeviceId == Session.MySession.DeviceId).PushMessageToken);
		}

		[Fact]
		public void PushShowsItsAlertAndRefreshesHomeAndOpenMessagesWithWhatTheServerAdded()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			// Baseline unread count. Each added message should raise Home's badge by one above it.
			var unread = app.Ask<AppMessagesResponse>("messages", "GetMessages", new GetMessagesRequest { MaxCount = 1 }).UnreadMessagesCount;
			// Added to the server before the push, so the refresh the push causes can fetch it.
			var frost = app.State.AddMessage("Frost delay", "First tee times start at 9 today.");

			Push("Frost delay: first tee times at 9");
			var alert = Assert.IsType<AlertArguments>(screen.Dialog);
			Assert.Equal(("Notification", "Frost delay: first tee times at 9"), (alert.Title, alert.Message));
			// Dismissing with Cancel leaves the app on Home, where the new message's description
			// must now show.
			screen.Answer("Cancel");
			Assert.Contains(frost.Description, screen.Describe());
			Assert.Equal((unread + 1).ToString(), Unread);

			// A data-only message carries no notification: no alert, but Home still refreshes.
			var quiet = app.State.AddMessage("Range open", "The range opens at 7.");
			Push(null);
			Assert.Null(screen.Dialog);
			Assert.Contains(quiet.Description, screen.Describe());
			Assert.Equal((unread + 2).ToString(), Unread);

			screen.Tap("stkMessage");
			var open = app.State.AddMessage("Course open", "Carts may leave the paths again.");
			Push("Course open");
			screen.Answer("Cancel");
			// While the Messages page is open, a push refreshes its list too, and the newest
			// message comes first as row 1.
			Assert.Equal(new[] { open.Title, open.Description }, screen.RowTexts(1));
			screen.Back();
		}

		[Fact]
		public void PushWhileSignedOutShowsItsAlertOnAccountSetup()
		{
			app.SignedOut();

			Push("Course open");

			var alert = Assert.IsType<AlertArguments>(app.Screen.Dialog);
			Assert.Equal(("Notification", "Course open"), (alert.Title, alert.Message));
			app.Screen.Answer("Cancel");
			// Signed out, the alert still appears, and the app stays on AccountSetup after it is
			// dismissed.
			Assert.IsType<AccountSetup>(app.Screen.Page);
		}

		[Fact]
		public void NotificationDropsOnlyTheCachedMessagesAndBalances()
		{
			app.SignedInAsNew();
			// The cast reaches the proxy's Cache, which the ServiceProxy interface does not
			// expose.
			var proxy = (MibeTecServiceProxy.ServerProxy)Global.Instance.ServiceProxy;
			// Names the type of every cached response, so the snapshots can be compared by kind.
			Func<string[]> cached = () => proxy.Cache.Values.Select(r => r.GetType().Name).ToArray();

			var (before, after) = app.Screen.Run(() =>
			{
				var was = cached();
				// Both snapshots and the call run on the UI thread, so nothing else changes the
				// cache in between.
				App.CurrentApp.ReceiveNotification("Your balance changed", false);
				return (was, cached());
			});

			// After the notification, the cache equals the earlier one minus messages and balance,
			// with order ignored.
			Assert.Equal(before.Where(n => n != nameof(AppMessagesResponse) && n != nameof(MibeTecBalanceResponse)).OrderBy(n => n), after.OrderBy(n => n));
			// Without these two checks the comparison above would also pass if neither type had
			// been cached at all.
			Assert.Contains(nameof(AppMessagesResponse), before);
			Assert.Contains(nameof(MibeTecBalanceResponse), before);
			// Passing false shows no dialog, unlike a push with a body.
			Assert.Null(app.Screen.Dialog);
		}
	}
}
