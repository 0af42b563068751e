// Stands in for Xamarin.Forms.Platform.Android.FormsApplicationActivity (package Xamarin.Forms,
// MonoAndroid): the activity that hosts a Forms application. It turns the activity's life into
// the application's (start, sleep, resume) and stands in for the renderers: whenever the page on
// screen changes (MainPage set, a push or pop, a modal push or pop, a tab switched) the pages
// leaving get Disappearing and the pages coming get IsPlatformEnabled and Appearing; it keeps
// the modal stack, as Android's platform does, and holds the alerts and action sheets the pages
// open until the host answers them (Dialogs, Answer). As the scroll view renderer does, a scroll
// view on a page shown scrolls when asked (ScrollToAsync) and reports the scroll finished.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
	public class FormsApplicationActivity : global::Android.App.Activity, INavigation
	{
		enum State { None, Create, Start, Resume, Pause, Stop, Restart }

		State previousState;
		State currentState;
		readonly List<Page> modalStack = new List<Page>();
		readonly HashSet<Page> watched = new HashSet<Page>();
		List<Page> shown = new List<Page>();
		bool showPending;
		Application application;

		/// <summary>
		/// The open alerts (AlertArguments) and action sheets (ActionSheetArguments), the top one
		/// last.
		/// </summary>
		public List<object> Dialogs { get; } = new List<object>();

		/// <summary>
		/// The pages on screen, outermost first: the top modal page or MainPage, then the current
		/// page of each navigation or tabbed page in it.
		/// </summary>
		public IReadOnlyList<Page> ShownPages => shown;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			SetState(State.Create);
		}

		protected override void OnStart()
		{
			base.OnStart();
			SetState(State.Start);
		}

		protected override void OnRestart()
		{
			base.OnRestart();
			SetState(State.Restart);
		}

		protected override void OnResume()
		{
			base.OnResume();
			SetState(State.Resume);
		}

		protected override void OnPause()
		{
			base.OnPause();
			SetState(State.Pause);
		}

		protected override void OnStop()
		{
			base.OnStop();
			SetState(State.Stop);
		}

		/// <summary>
		/// The back key closes the open alert or action sheet (no button pressed), else goes to
		/// the page on top; when no page handles it, the activity finishes.
		/// </summary>
		public override void OnBackPressed()
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog != null)
			{
				Dialogs.Remove(dialog);
				(dialog as AlertArguments)?.SetResult(false);
				(dialog as ActionSheetArguments)?.SetResult(null);
				return;
			}
			var root = modalStack.LastOrDefault() ?? application?.MainPage;
			if (root != null && root.SendBackButtonPressed())
				return;
			base.OnBackPressed();
		}

		protected void LoadApplication(Application application)
		{
			this.application = application;
			Application.SetCurrentApplication(application);
			application.NavigationProxy.Inner = this;
			application.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(Application.MainPage))
				{
					modalStack.Clear();
					// The replaced pages are let go, as Android disposes their renderers.
					watched.Clear();
					ShowLater();
				}
			};
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, arguments) => Dialogs.Add(arguments));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, arguments) => Dialogs.Add(arguments));
			if (application.MainPage != null)
				ShowLater();
		}

		/// <summary>
		/// Presses a button of the top alert or action sheet; false when it has no such button.
		/// </summary>
		public bool Answer(string button)
		{
			var dialog = Dialogs.LastOrDefault();
			if (dialog is AlertArguments alert && (button == alert.Accept || button == alert.Cancel))
			{
				Dialogs.Remove(dialog);
				alert.SetResult(button == alert.Accept);
				return true;
			}
			if (dialog is ActionSheetArguments sheet && (button == sheet.Cancel || button == sheet.Destruction || sheet.Buttons.Contains(button)))
			{
				Dialogs.Remove(dialog);
				sheet.SetResult(button);
				return true;
			}
			return false;
		}

		void SetState(State state)
		{
			previousState = currentState;
			currentState = state;
			if (application == null)
				return;
			if (previousState == State.Create && currentState == State.Start)
				application.SendStart();
			else if (previousState == State.Restart && currentState == State.Start)
				application.SendResume();
			else if (previousState == State.Pause && currentState == State.Stop)
				application.SendSleep();
		}

		/// <summary>
		/// Shows the pages now on screen once the current work on the main loop is done, as the
		/// renderers do.
		/// </summary>
		void ShowLater()
		{
			if (showPending)
				return;
			showPending = true;
			Looper.MainLooper.Post(Show);
		}

		void Show()
		{
			showPending = false;
			var pages = new List<Page>();
			for (var page = modalStack.LastOrDefault() ?? application.MainPage; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
				pages.Add(page);
			foreach (var page in Enumerable.Reverse(shown).Where(p => !pages.Contains(p)))
				page.SendDisappearing();
			foreach (var page in pages.Where(p => !shown.Contains(p)))
			{
				if (page is IPageContainer<Page> && watched.Add(page))
					page.PropertyChanged += (sender, e) => { if (e.PropertyName == "CurrentPage") ShowLater(); };
				page.IsPlatformEnabled = true;
				foreach (var scroll in Descendants(page).OfType<ScrollView>())
				{
					scroll.ScrollToRequested -= OnScrollToRequested;
					scroll.ScrollToRequested += OnScrollToRequested;
				}
			}
			var coming = pages.Where(p => !shown.Contains(p)).ToList();
			shown = pages;
			foreach (var page in coming)
				page.SendAppearing();
		}

		static IEnumerable<Element> Descendants(Element element)
		{
			return ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));
		}

		static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
		{
			var scroll = (ScrollView)sender;
			Looper.MainLooper.Post(() =>
			{
				((IScrollViewController)scroll).SetScrolledPosition(e.ScrollX, e.ScrollY);
				((IScrollViewController)scroll).SendScrollFinished();
			});
		}

		IReadOnlyList<Page> INavigation.ModalStack => modalStack;

		IReadOnlyList<Page> INavigation.NavigationStack => new List<Page>();

		Task INavigation.PushModalAsync(Page modal) => ((INavigation)this).PushModalAsync(modal, true);

		Task INavigation.PushModalAsync(Page modal, bool animated)
		{
			modalStack.Add(modal);
			ShowLater();
			return Task.CompletedTask;
		}

		Task<Page> INavigation.PopModalAsync() => ((INavigation)this).PopModalAsync(true);

		Task<Page> INavigation.PopModalAsync(bool animated)
		{
			var modal = modalStack.Last();
			modalStack.Remove(modal);
			ShowLater();
			return Task.FromResult(modal);
		}

		Task INavigation.PushAsync(Page page) => throw NotGlobal();
		Task INavigation.PushAsync(Page page, bool animated) => throw NotGlobal();
		Task<Page> INavigation.PopAsync() => throw NotGlobal();
		Task<Page> INavigation.PopAsync(bool animated) => throw NotGlobal();
		Task INavigation.PopToRootAsync() => throw NotGlobal();
		Task INavigation.PopToRootAsync(bool animated) => throw NotGlobal();
		void INavigation.InsertPageBefore(Page page, Page before) => throw NotGlobal();
		void INavigation.RemovePage(Page page) => throw NotGlobal();

		static Exception NotGlobal()
		{
			return new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
		}
	}
}
