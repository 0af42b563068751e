// Stands in for the phone: does what Android does with the app. It creates MainActivity and
// starts it (OnCreate with a Bundle, OnStart, OnResume), then, each time the app has settled,
// prints the screen as text and what the app asked the device to do, and takes one command a
// line from stdin (typed, or piped from a file):
//   tap NAME|TEXT      tap a view by x:Name, or a button or label by its text
//   type NAME TEXT     type TEXT into an entry, named by x:Name, "its placeholder" or "the label before it"
//   row [LIST] N [TEXT] pick row N (from 1) of a list, or tap TEXT (a name or text) in it
//   swipe NAME left|right
//   date yyyy-mm-dd    pick a day in the calendar
//   answer BUTTON      press a button of the open alert or action sheet
//   back               the hardware back key
//   tab TITLE          switch to a tab
//   push TEXT          deliver a Firebase push message with body TEXT
//   token TOKEN        Firebase issues a new push token
//   quit               leave the app (OnPause, OnStop) and exit; so does the end of stdin
// Started with --wallet, it runs the app as a build that enables the wallet.
using System;
using System.Globalization;
using System.Linq;
using Android.OS;
using Firebase.Iid;
using Firebase.Messaging;
using MibeTecAndroid;
using MibeTecDroid;
using Xamarin.Forms.Platform.Android;

namespace Handset
{
	static class Program
	{
		static int intentsShown;

		static void Main(string[] args)
		{
			var screen = new Screen(Looper.MainLooper.Run(() => new MainActivity()));
			// --wallet: the app as a build that enables the MibeTec wallet (this facility's AppInfo
			// keeps it off), set before the first page.
			Do(() => screen.Start(Array.IndexOf(args, "--wallet") < 0 ? null : () => {
				var apiInfo = XLabs.Ioc.Resolver.Resolve<ELMEREN.MibeTec.Models.IAPIInfo>();
				apiInfo.MibeTecEnabled = true;
				apiInfo.MibeTecDisplayName = "MibeTec";
				apiInfo.MibeTecShortName = "MibeTec";
			}));
			Show(screen);
			string line;
			while (!screen.Activity.IsFinishing && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
					continue;
				if (Console.IsInputRedirected)
					Console.WriteLine("> " + line);
				var words = line.Split(' ', 2);
				string rest = words.Length > 1 ? words[1].Trim() : "";
				if (words[0] == "quit")
					break;
				Do(() => Command(screen, words[0], rest));
				Show(screen);
			}
			Do(() =>
			{
				screen.Activity.PerformPause();
				screen.Activity.PerformStop();
				screen.WaitIdle();
			});
		}

		static void Command(Screen screen, string command, string rest)
		{
			// A first argument with spaces (an entry's placeholder) is written in double quotes.
			var args = rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0
				? new[] { rest.Substring(1, rest.IndexOf('"', 1) - 1), rest.Substring(rest.IndexOf('"', 1) + 1).Trim() }
				: rest.Split(' ', 2);
			switch (command)
			{
				case "tap":
					screen.Tap(rest);
					break;
				case "type":
					screen.Type(args[0], args.Length > 1 ? args[1] : "");
					break;
				case "row":
					// row [LIST] N [TEXT]: the list's name comes first unless it is a number.
					var words = rest.Split(' ', 3);
					var listName = int.TryParse(words[0], out _) ? null : words[0];
					var after = listName == null ? rest.Split(' ', 2) : words.Skip(1).ToArray();
					screen.Row(int.Parse(after[0]), listName, after.Length > 1 ? after[1] : null);
					break;
				case "swipe":
					screen.Swipe(args[0], args.Length > 1 && args[1] == "left");
					break;
				case "date":
					screen.Date(DateTime.ParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture));
					break;
				case "answer":
					screen.Answer(rest);
					break;
				case "back":
					screen.Back();
					break;
				case "tab":
					screen.Tab(rest);
					break;
				case "push":
					screen.Run(() => new GolfFirebaseMessagingService().OnMessageReceived(new RemoteMessage("handset", rest)));
					break;
				case "token":
					screen.Run(() =>
					{
						FirebaseInstanceId.Instance.Token = rest;
						new GolfFirebaseIIDService().OnTokenRefresh();
					});
					break;
				default:
					throw new ArgumentException("unknown command " + command + " (tap, type, row, swipe, date, answer, back, tab, push, token, quit)");
			}
		}

		/// <summary>
		/// Runs action; what it can't do, or what the app threw, is printed, not fatal.
		/// </summary>
		static void Do(Action action)
		{
			try
			{
				action();
			}
			catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is InvalidOperationException || ex is TimeoutException)
			{
				Console.WriteLine("error: " + ex.Message);
				if (!(ex is ArgumentException || ex is FormatException))
					Console.Error.WriteLine(ex.InnerException ?? ex);
			}
		}

		static void Show(Screen screen)
		{
			lock (screen.Intents)
			{
				for (; intentsShown < screen.Intents.Count; intentsShown++)
					Console.WriteLine("device: " + screen.Intents[intentsShown]);
			}
			Console.Write(screen.Activity.IsFinishing ? "(the app closed)\n" : screen.Describe());
			Console.Out.Flush();
		}
	}
}
