// Stands in for the phone's screen and touch input, the part of Android and the Forms renderers
// that shows views and turns touches into Forms events: it launches an activity as Android does,
// reads what is on screen (as text, views named by their x:Name) and acts on it as a finger does
// (tap, type, pick a list row, swipe, pick a calendar day, answer an alert, back, switch tab).
// Each action runs on the main loop and returns once the app has settled; an action the screen
// can't do (no such view) throws ArgumentException. The handset and the tests drive the app
// through it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using XLabs.Forms.Controls;

namespace Xamarin.Forms.Platform.Android
{
	public class Screen
	{
		int crashesSeen;

		public Screen(FormsApplicationActivity activity)
		{
			Activity = activity;
		}

		/// <summary>
		/// How long an action waits for the app to settle.
		/// </summary>
		public static TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(30);

		public FormsApplicationActivity Activity { get; }

		/// <summary>
		/// Creates TActivity and starts it (Start).
		/// </summary>
		public static Screen Launch<TActivity>(Action created = null) where TActivity : FormsApplicationActivity, new()
		{
			var screen = new Screen(Looper.MainLooper.Run(() => new TActivity()));
			screen.Start(created);
			return screen;
		}

		/// <summary>
		/// Starts the activity as Android starts an app's launcher activity: OnCreate with a
		/// Bundle, OnStart and OnResume; created, if given, runs on the main loop between OnCreate
		/// and OnStart, before the first page.
		/// </summary>
		public void Start(Action created = null)
		{
			Activity.PerformCreate(new Bundle());
			if (created != null)
				Looper.MainLooper.Run(created);
			Activity.PerformStart();
			Activity.PerformResume();
			WaitIdle();
		}

		/// <summary>
		/// The page on top: the current page inside any navigation or tabbed page.
		/// </summary>
		public Page Page => Looper.MainLooper.Run(() => Activity.ShownPages.LastOrDefault());

		/// <summary>
		/// The top open alert (AlertArguments) or action sheet (ActionSheetArguments), or null.
		/// </summary>
		public object Dialog => Looper.MainLooper.Run(() => Activity.Dialogs.LastOrDefault());

		/// <summary>
		/// What the app asked the device to do (dial, map, email, text, badge), oldest first.
		/// </summary>
		public List<Intent> Intents => Activity.Intents;

		/// <summary>
		/// Runs action on the main loop, then waits until the app has settled.
		/// </summary>
		public void Run(Action action)
		{
			Looper.MainLooper.Run(action);
			WaitIdle();
		}

		public T Run<T>(Func<T> func)
		{
			var result = Looper.MainLooper.Run(func);
			WaitIdle();
			return result;
		}

		/// <summary>
		/// Waits until the main loop is idle, or only waits on the open alerts; throws what the app
		/// threw meanwhile on the main loop, or TimeoutException.
		/// </summary>
		public void WaitIdle()
		{
			bool settled = Looper.MainLooper.WaitIdle(Timeout, () => Activity.Dialogs.Count);
			var crashes = Looper.MainLooper.Crashes;
			lock (crashes)
			{
				if (crashes.Count > crashesSeen)
				{
					var crash = crashes[crashesSeen];
					crashesSeen = crashes.Count;
					throw new InvalidOperationException("the app crashed: " + crash.Message, crash);
				}
			}
			if (!settled)
				throw new TimeoutException("the app did not settle in " + Timeout.TotalSeconds + " s");
		}

		/// <summary>
		/// Waits until condition, checked on the main loop each time it settles, holds.
		/// </summary>
		public void WaitUntil(Func<bool> condition)
		{
			var end = DateTime.UtcNow + Timeout;
			while (true)
			{
				WaitIdle();
				if (Looper.MainLooper.Run(condition))
					return;
				if (DateTime.UtcNow > end)
					throw new TimeoutException("the condition did not hold in " + Timeout.TotalSeconds + " s");
				System.Threading.Thread.Sleep(50);
			}
		}

		/// <summary>
		/// The visible views of the page on top, in order (a list's rows are not among them).
		/// </summary>
		public List<Element> Views => Looper.MainLooper.Run(() => Walk(Activity.ShownPages.LastOrDefault()).ToList());

		/// <summary>
		/// The visible view named name (its x:Name); ArgumentException when there is none.
		/// </summary>
		public T Find<T>(string name) where T : Element
		{
			return (T)Views.FirstOrDefault(e => e.StyleId == name && e is T) ?? throw new ArgumentException("no " + typeof(T).Name + " named " + name + " on " + Page?.GetType().Name);
		}

		/// <summary>
		/// The texts in row index (from 1) of a list: the named one, or the first visible list.
		/// </summary>
		public List<string> RowTexts(int index, string listName = null)
		{
			var list = FindList(listName);
			return Looper.MainLooper.Run(() => Texts(Cells(list)[index - 1]).ToList());
		}

		/// <summary>
		/// Taps the view named nameOrText, or the button or label showing that text: a button is
		/// clicked, a switch flipped; else the tap recognizers of the view or of its nearest
		/// ancestor with any fire, or else those of the first view inside it with any.
		/// </summary>
		public void Tap(string nameOrText)
		{
			Press(Views, nameOrText);
		}

		void Press(List<Element> views, string nameOrText)
		{
			var view = views.FirstOrDefault(e => e.StyleId == nameOrText)
				?? views.FirstOrDefault(e => (e as Button)?.Text == nameOrText || (e is Label label && LabelText(label) == nameOrText))
				?? throw new ArgumentException("nothing named or showing " + nameOrText + " on " + Page?.GetType().Name);
			Run(() =>
			{
				// A touch on a view that lets input through (InputTransparent) lands on the view
				// drawn beneath it: the nearest earlier sibling's button.
				var through = Ancestors(view).FirstOrDefault(e => e is VisualElement visual && visual.InputTransparent);
				if (through?.Parent != null)
					view = ((IElementController)through.Parent).LogicalChildren.TakeWhile(e => e != through).Reverse().SelectMany(Walk).OfType<Button>().FirstOrDefault() ?? view;
				if (view is Button button)
				{
					if (!button.IsEnabled)
						throw new ArgumentException(nameOrText + " is disabled");
					button.SendClicked();
					return;
				}
				if (view is Switch toggle)
				{
					toggle.IsToggled = !toggle.IsToggled;
					return;
				}
				// A view that takes no tap itself (nor its ancestors) passes it to the first view
				// shown inside it that does, as a NavBar to its back arrow.
				foreach (var e in Ancestors(view).Concat(Walk(view).Skip(1)))
				{
					var taps = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
					if (taps?.Count > 0)
					{
						taps.ForEach(tap => tap.SendTapped((View)e));
						return;
					}
				}
				throw new ArgumentException(nameOrText + " can't be tapped");
			});
		}

		/// <summary>
		/// Types text into the entry or editor named name, or else showing name as its
		/// placeholder, or else the first one after a label showing name: it gets the focus, its
		/// text becomes text, and it loses the focus.
		/// </summary>
		public void Type(string name, string text)
		{
			var views = Views;
			var input = views.OfType<InputView>().FirstOrDefault(e => e.StyleId == name || (e as Entry)?.Placeholder == name || (e as Editor)?.Placeholder == name)
				?? views.SkipWhile(e => !(e is Label label && LabelText(label) == name)).OfType<InputView>().FirstOrDefault()
				?? throw new ArgumentException("no entry named " + name + " on " + Page?.GetType().Name);
			Run(() =>
			{
				((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
				if (input is Entry entry)
					entry.Text = text;
				else
					((Editor)input).Text = text;
				((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
			});
		}

		/// <summary>
		/// Picks row index (from 1) of a list: the named one, or the first visible list; or, with
		/// tap, taps the view named or showing tap in that row as Tap does.
		/// </summary>
		public void Row(int index, string listName = null, string tap = null)
		{
			var list = FindList(listName);
			var cells = Looper.MainLooper.Run(() => Cells(list));
			if (index < 1 || index > cells.Count)
				throw new ArgumentException("the list has " + cells.Count + " rows");
			if (tap != null)
				Press(Looper.MainLooper.Run(() => Walk((cells[index - 1] as ViewCell)?.View).ToList()), tap);
			else
				Run(() => list.NotifyRowTapped(index - 1, cells[index - 1]));
		}

		/// <summary>
		/// Swipes the view named name to the left or right, through its pan recognizers.
		/// </summary>
		public void Swipe(string name, bool left)
		{
			var view = Find<View>(name);
			Run(() =>
			{
				var pans = view.GestureRecognizers.OfType<PanGestureRecognizer>().ToList();
				if (pans.Count == 0)
					throw new ArgumentException(name + " can't be swiped");
				foreach (IPanGestureController pan in pans)
				{
					pan.SendPanStarted(view, 1);
					pan.SendPan(view, left ? -200 : 200, 0, 1);
					pan.SendPanCompleted(view, 1);
				}
			});
		}

		/// <summary>
		/// Picks date in the calendar on screen.
		/// </summary>
		public void Date(DateTime date)
		{
			var calendar = Views.OfType<CalendarView>().FirstOrDefault() ?? throw new ArgumentException("no calendar on " + Page?.GetType().Name);
			Run(() => calendar.NotifyDateSelected(date));
		}

		/// <summary>
		/// Presses button on the top alert or action sheet.
		/// </summary>
		public void Answer(string button)
		{
			if (!Run(() => Activity.Answer(button)))
				throw new ArgumentException(Dialog == null ? "no alert is open" : "the alert has no button " + button);
		}

		/// <summary>
		/// The hardware back key. Afterwards Activity.IsFinishing tells whether the app closed.
		/// </summary>
		public void Back()
		{
			Activity.PerformBackPressed();
			WaitIdle();
		}

		/// <summary>
		/// Switches to the tab titled title.
		/// </summary>
		public void Tab(string title)
		{
			Run(() =>
			{
				var tabs = Activity.ShownPages.OfType<TabbedPage>().FirstOrDefault() ?? throw new ArgumentException("no tabs on screen");
				tabs.CurrentPage = tabs.Children.FirstOrDefault(p => p.Title == title) ?? throw new ArgumentException("no tab " + title);
			});
		}

		/// <summary>
		/// The screen as text: the page's title and type, the tabs, the visible views in order,
		/// and the open alerts.
		/// </summary>
		public string Describe()
		{
			return Looper.MainLooper.Run(() =>
			{
				var text = new StringBuilder();
				var page = Activity.ShownPages.LastOrDefault();
				if (page == null)
					return "(nothing on screen)\n";
				text.AppendLine("== " + page.Title + " (" + page.GetType().Name + ") ==");
				var tabbed = Activity.ShownPages.OfType<TabbedPage>().FirstOrDefault();
				if (tabbed != null)
					text.AppendLine("tabs: " + string.Join(" | ", tabbed.Children.Select(p => p == tabbed.CurrentPage ? "[" + p.Title + "]" : p.Title)));
				foreach (var e in Walk(page))
				{
					var line = Describe(e);
					if (line != null)
						text.AppendLine(line);
					if (e is ListView list)
					{
						var cells = Cells(list);
						for (int i = 0; i < cells.Count; i++)
							text.AppendLine("  row " + (i + 1) + ": " + string.Join(" | ", Texts(cells[i])));
					}
				}
				foreach (var dialog in Activity.Dialogs)
				{
					if (dialog is AlertArguments alert)
						text.AppendLine("alert \"" + alert.Title + "\": " + alert.Message + (alert.Accept == null ? "" : " [" + alert.Accept + "]") + " [" + alert.Cancel + "]");
					else if (dialog is ActionSheetArguments sheet)
						text.AppendLine("sheet \"" + sheet.Title + "\": " + string.Concat(sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).Select(b => "[" + b + "] ")));
				}
				return text.ToString();
			});
		}

		static string Describe(Element e)
		{
			string name = e.StyleId == null ? "" : " " + e.StyleId;
			switch (e)
			{
				case Label label:
					var text = LabelText(label);
					return string.IsNullOrWhiteSpace(text) ? null : "label" + name + ": " + text + (label.GestureRecognizers.Count > 0 ? " (tap)" : "");
				case Button button:
					return "button" + name + " \"" + button.Text + "\"" + (button.IsEnabled ? "" : " (disabled)");
				case Entry entry:
					return "entry" + name + ": " + (string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : "\"" + entry.Text + "\"");
				case Editor editor:
					return "editor" + name + ": " + (string.IsNullOrEmpty(editor.Text) ? "(" + editor.Placeholder + ")" : "\"" + editor.Text + "\"");
				case Switch toggle:
					return "switch" + name + ": " + (toggle.IsToggled ? "on" : "off");
				case ListView list:
					return "list" + name + ":";
				case ActivityIndicator indicator:
					return indicator.IsRunning ? "busy" + name : null;
				case CalendarView calendar:
					return "calendar" + name + ": " + calendar.DisplayedMonth.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + ", selected " + calendar.SelectedDate?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
				case View view when e.StyleId != null && view.GestureRecognizers.Count > 0:
					return string.Join(", ", view.GestureRecognizers.Select(g => g is PanGestureRecognizer ? "swipe" : "tap").Distinct()) + name;
			}
			return null;
		}

		static string LabelText(Label label)
		{
			return label.FormattedText == null ? label.Text : string.Concat(label.FormattedText.Spans.Select(s => s.Text));
		}

		static IEnumerable<Element> Ancestors(Element e)
		{
			for (; e != null; e = e.Parent)
				yield return e;
		}

		static IEnumerable<Element> Walk(Element e)
		{
			if (e == null || (e is VisualElement visual && !visual.IsVisible))
				yield break;
			yield return e;
			if (e is ListView || e is CalendarView)
				yield break;
			foreach (var child in ((IElementController)e).LogicalChildren)
				foreach (var d in Walk(child))
					yield return d;
		}

		static List<Cell> Cells(ListView list)
		{
			var items = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			return Enumerable.Range(0, items.Count).Select(i => items[i]).ToList();
		}

		static IEnumerable<string> Texts(Cell cell)
		{
			if (cell is TextCell textCell)
				return new[] { textCell.Text, textCell.Detail }.Where(t => !string.IsNullOrEmpty(t));
			return Walk((cell as ViewCell)?.View).Select(e => e is Label label ? LabelText(label) : (e as Button)?.Text).Where(t => !string.IsNullOrWhiteSpace(t));
		}

		ListView FindList(string listName)
		{
			var lists = Views.OfType<ListView>().Where(l => listName == null || l.StyleId == listName).ToList();
			return lists.FirstOrDefault(l => listName != null || Looper.MainLooper.Run(() => Cells(l).Count) > 0) ?? lists.FirstOrDefault() ?? throw new ArgumentException("no list" + (listName == null ? "" : " named " + listName) + " on " + Page?.GetType().Name);
		}
	}
}
