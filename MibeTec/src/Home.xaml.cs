/*
 * The app's home page. The constructor wires button commands, tap gestures, swipe handlers and
 * message subscriptions, and makes the HomeModel the page's binding context. Each time the page
 * appears, RefreshData calls the service proxy for facility info, balance, button options, hot
 * deals, messages, reservations, weather and background assets, and copies the results into the
 * model and named controls. A platform timer, initialised with an interval of 6000, moves a
 * background slideshow forward while the page is scrolled near the top. Swipes step the background
 * by hand and turn the slideshow off for the life of the page. The background image list and its
 * current index live in the session, shared with the image viewer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using XLabs.Ioc;
using MibeTec.Controls;
using MibeTec.Model;
using AdvancedTimer.Forms.Plugin.Abstractions;
using System.Threading.Tasks;
using MibeTec.FastCell;

namespace MibeTec
{
	using Xamarin.Forms.Xaml;

	public partial class Home : ContentPage
	{
		/// <summary>
		/// The constructor makes this model the BindingContext, so values RefreshData writes to it
		/// reach the XAML bindings.
		/// </summary>
		public HomeModel Model = new HomeModel();

        /// <summary>
        /// Stays null when no IAdvancedTimer is registered, which is why every use is null-checked.
        /// </summary>
        private IAdvancedTimer timer;
        public IShowMap ShowMapObj;
		public ISetBadge SetBadgeObj;
		public IPhone phone;
		/// <summary>
		/// Holds the last facility response from RefreshData and is null until the first refresh,
		/// so ShowMap and DialPhone do nothing before then.
		/// </summary>
		FacilityInfoResponse facilityInfo;

        /// <summary>
        /// Starts true and is set false by any swipe, by opening the image viewer, or when only one
        /// background exists; nothing here sets it true again.
        /// </summary>
        private bool SlideShowOn = true;
        public bool IsRefreshing;

        /// <summary>
        /// The customer status the option buttons were last built for; a different status forces a
        /// rebuild even when options come from cache.
        /// </summary>
        private MibeTecBalanceCustomerStatus currentStatus = MibeTecBalanceCustomerStatus.Active;

		/// <summary>
		/// Stays false until a refresh runs to the end; while false, cached responses are still
		/// applied so the first display gets filled.
		/// </summary>
		bool isInitialized { get; set; }
		bool HasMultipleCourses { get; set; }

		public Home ()
		{
			// Must run first, because the named XAML controls used below are created here.
			InitializeComponent();

            timer = DependencyService.Get<IAdvancedTimer>();
            if(timer != null) {
                // The callback runs TimerExpired, which posts the background switch to the main
                // thread; the timer only starts in OnAppearing and stops on a swipe or in
                // OnDisappearing.
                timer.initTimer(6000, (o, e) => TimerExpired(), true);
            }
			Title = "Home";

			ShowMapObj = Resolver.Resolve<IShowMap>();
			SetBadgeObj = Resolver.Resolve<ISetBadge>();
			phone = Resolver.Resolve<IPhone>();

			// Buying through the model goes through the same price-choice flow as tapping a row in
			// the list.
			Model.BuyCommand = BookTime;
			Model.MibeTecShortName = Session.MySession.MibeTecShortName;
			BindingContext = Model;

			NavigationPage.SetHasNavigationBar(this, false);

			PayButton.Command = new Command(PayButtonPressed);
			ReloadButton.Command = new Command(ReloadButtonPressed);
			TipButton.Command = new Command(TipButtonPressed);
			GiveButton.Command = new Command(GiveButtonPressed);

			BackgroundFrame.SwipeLeft += BackgroundFrame_SwipeLeft;
			BackgroundFrame.SwipeRight += BackgroundFrame_SwipeRight;
			BackgroundFrame.Tapped += BackgroundFrame_Tapped;
			BackgroundFrame.ScrollUpdated += BackgroundFrame_ScrollUpdated;

			var messageGesture = new TapGestureRecognizer()
			{
				Command = new Command<string>(TabClick),
				CommandParameter = "Messages"
			};
			lblMessages.GestureRecognizers.Add(messageGesture);

			var messageDisplayGesture = new TapGestureRecognizer
			{
				Command = new Command(DisplayMessages)
			};
			stkMessage.GestureRecognizers.Add(messageDisplayGesture);

			var bookingGesture = new TapGestureRecognizer()
			{
				Command = new Command<string>(TabClick),
				CommandParameter = "Bookings"
			};
			lblBookings.GestureRecognizers.Add(bookingGesture);

			var bookingDisplayGesture = new TapGestureRecognizer
			{
				Command = new Command(DisplayBookings)
			};
			stkBooking.GestureRecognizers.Add(bookingDisplayGesture);

			var viewMapGesture = new TapGestureRecognizer
			{
				Command = new Command(ShowMap)
			};
			imgMap.GestureRecognizers.Add(viewMapGesture);

			timesListView.ItemSelected += ListView_ItemSelected;
			// A "BalanceChanged" message updates only the shown balance, without a full refresh.
			MessagingCenter.Subscribe<MibeTecBalances>(this, "BalanceChanged", (bal) => {
				Model.AccountBalance = bal.TotalBalance;
			});
				
			var teeDateTapGesture = new TapGestureRecognizer()
			{
				Command = new Command(ShowTeeTimes)
			};
			lblTeeDate.GestureRecognizers.Add(teeDateTapGesture);

			var moreTimesGesture = new TapGestureRecognizer()
			{
				Command = new Command(ShowTeeTimes)
			};
			lblMoreTimes.GestureRecognizers.Add(moreTimesGesture);

			// A "Notification" message from App triggers a full refresh, which the IsRefreshing
			// guard drops if one is already running.
			MessagingCenter.Subscribe<App>(this, "Notification", async (sender) => {
				await RefreshData();
			});

			//lblCoursePhone
			var phoneGesture = new TapGestureRecognizer
			{
				Command = new Command(DialPhone)
			};
			lblCoursePhone.GestureRecognizers.Add(phoneGesture);
		}

        /// <summary>
        /// Adds the frame's scroll delta to the outer ScrollView position; for example ScrollY 40
        /// and delta -60 gives -20, so nothing scrolls. Only a positive target is scrolled to.
        /// </summary>
        private void BackgroundFrame_ScrollUpdated(object sender, ScrolledEventArgs e)
        {
            var newPosition = ScrollView.ScrollY + e.ScrollY;
            if (newPosition > 0)
            {
                ScrollView.ScrollToAsync(0, newPosition, true);
            }
        }

		void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection lets the same row be tapped again; the clear raises this
			// event again with null, and the check below returns on it.
			timesListView.SelectedItem = null;
			if (e.SelectedItem == null) {
				return;
			}

			var teeTime = (TeeTimeModel)e.SelectedItem;
			BookTime(teeTime);
		}

		async void BookTime(TeeTimeModel teeTime)
		{
			// With several prices, the action sheet shows each as name plus currency text and maps
			// the picked text back with IndexOf; Cancel or dismissing gives -1 and leaves without
			// navigating.
			if (teeTime.Prices.Count > 1) {
				var prices = teeTime.Prices.Select (p => p.PriceColumnName + " " + p.EffectivePrice.ToString("c")).ToList();
				var p = await DisplayActionSheet("Select Price", "Cancel", null, prices.ToArray());
				var priceIndex = prices.IndexOf (p);
				if (priceIndex >= 0 && priceIndex < teeTime.Prices.Count) {
					teeTime.SelectedPrice = teeTime.Prices [priceIndex];
				}
				else {
					return;
				}
			} else if (teeTime.Prices.Count == 1) {
				teeTime.SelectedPrice = teeTime.Prices [0];
			} else {
				// No prices available, refresh list
				await DisplayAlert("Help","Has no price, Refreshing List","OK");
				await RefreshData();
				return;
			}

			// Only reached once SelectedPrice has been set from one of the tee time's prices.
			await Navigation.PushAsync (new TeeTimeDetails(teeTime));
		}

		void BackgroundFrame_Tapped(object sender, EventArgs e)
		{
			// The image viewer it opens also turns the slideshow off.
			Device.BeginInvokeOnMainThread(() => DisplayHomeImages());
		}

		void BackgroundFrame_SwipeRight(object sender, EventArgs e)
		{
            // A right swipe steps back one image, a left swipe forward one; both stop the
            // slideshow for good.
            SlideShowOn = false;
            if (timer != null) {
               timer.stopTimer();
            }
            Device.BeginInvokeOnMainThread(() => SwitchBackground(true));
		}

		void BackgroundFrame_SwipeLeft(object sender, EventArgs e)
		{
            SlideShowOn = false;
            if (timer != null) {
                timer.stopTimer();
            }
            Device.BeginInvokeOnMainThread(() => SwitchBackground());
		}

		public void DisplayHomeImages()
		{
            SlideShowOn = false;
			// The viewer gets the current index so it opens on the image now shown; the push is
			// not awaited.
			Navigation.PushModalAsync(new HomeImages(new HomeImagesModel {
				CurrentBackground = Session.MySession.AppModel.CurrentBackGround
			}));
		}

		public void DisplayMessages()
		{
			Navigation.PushAsync(new Messages());
		}

		void DisplayBookings()
		{
			Navigation.PushAsync(new Reservations());
		}
			
		void ShowTeeTimes()
		{
			App.CurrentApp.TabMain.SwitchToTab(TabPages.TeeTimes);
		}

		void SetBadge(int number)
		{
			if(SetBadgeObj != null)
				SetBadgeObj.SetBadge(number);
		}

		void ShowMap()
		{
			if(ShowMapObj != null && facilityInfo != null)
				ShowMapObj.ShowMap(facilityInfo.Latitude, facilityInfo.Longitude, facilityInfo.FacilitySearchName);
		}

		void DialPhone()
		{
			if(phone != null && facilityInfo != null)
				phone.CallPhone(facilityInfo.PhoneNumber);
		}

		/// <summary>
		/// The first tap on a tab shows its panel and highlights its label (black, the other
		/// half-transparent black); tapping the tab that is already current opens the full page for
		/// it.
		/// </summary>
		public void TabClick(string tabName)
		{
			if (tabName == "Messages")
			{
				stkMessage.IsVisible = true;
				stkBooking.IsVisible = false;
				lblMessages.BackgroundColor = Color.Black;
				lblBookings.BackgroundColor = Color.FromHex("80000000");

				if (Model.CurrentHomeTab == HomeTabs.Messages)
				{
					DisplayMessages();
				}
				else
				{
					Model.CurrentHomeTab = HomeTabs.Messages;
				}
			}
			else if(tabName == "Bookings")
			{
				stkMessage.IsVisible = false;
				stkBooking.IsVisible = true;
				lblMessages.BackgroundColor = Color.FromHex("80000000");
				lblBookings.BackgroundColor = Color.Black;

				if (Model.CurrentHomeTab == HomeTabs.Bookings)
				{
					DisplayBookings();
				}
				else
				{
					Model.CurrentHomeTab = HomeTabs.Bookings;
				}
			}
		}

		/// <summary>
		/// Keeps the index in range by wrapping: with 3 images, going back from 0 gives 2 and going
		/// forward from 2 gives 0. It returns early when exactly one image exists.
		/// </summary>
		public async void SwitchBackground(bool back = false)
		{
			if (Session.MySession.AppModel.BackgroundImages.Count == 1)
				return;

			// The outgoing image goes into the lower layer first, so it stays visible behind the
			// new one while that slides in.
			BackGroundImage.Source = 
				ImageCatalog.Instance.GetImage(Session.MySession.AppModel.BackgroundImages [Session.MySession.AppModel.CurrentBackGround]);
			
			if (back)
			{
				Session.MySession.AppModel.CurrentBackGround--;
				if (Session.MySession.AppModel.CurrentBackGround < 0)
				{
					Session.MySession.AppModel.CurrentBackGround = (Session.MySession.AppModel.BackgroundImages.Count - 1);
				}
			}
			else
			{
				Session.MySession.AppModel.CurrentBackGround++;
				if (Session.MySession.AppModel.CurrentBackGround >= Session.MySession.AppModel.BackgroundImages.Count)
				{
					Session.MySession.AppModel.CurrentBackGround = 0;
				}
			}

			if (back)
			{
				// The top layer starts one width off to the left when going back and to the right
				// when going forward, so it slides in from that side.
				BackgroundImageFrame2.TranslationX = 0 - BackgroundImageFrame2.Width;
			}
			else
			{
				BackgroundImageFrame2.TranslationX = BackgroundImageFrame2.Width;
			}
			BackGroundImage2.Source = 
				ImageCatalog.Instance.GetImage(Session.MySession.AppModel.BackgroundImages [Session.MySession.AppModel.CurrentBackGround]);

			BackgroundImageFrame2.IsVisible = true;

			// Slides the new image to its resting place over 700 ms; awaiting keeps the next line
			// from running until the slide ends.
			await BackgroundImageFrame2.TranslateTo (0, 0, 700, Easing.Linear);
            BackgroundFrame.IsVisible = true;
		}

		async void PayButtonPressed()
		{
			await Navigation.PushAsync (new Pay());
		}

		async void ReloadButtonPressed()
		{
			await Navigation.PushAsync (new Reload());
		}

		async void TipButtonPressed()
		{
			await Navigation.PushAsync (new Tip());
		}

		async void GiveButtonPressed()
		{
			await Navigation.PushAsync (new GiveCash());
		}
			
		protected override async void OnAppearing()
		{
			base.OnAppearing();
            GlobalPaddingStatic.ApplyPadding(this);
			// Refreshing first means the background list is current before the single-image check
			// and the image sources below.
			await RefreshData();
            if (Session.MySession.AppModel.BackgroundImages.Count == 1) {
                SlideShowOn = false;
            }
            if (SlideShowOn && timer != null) {
                timer.startTimer();
            }
            // Both layers get the current image, so the next slide starts from the same picture
            // the user sees.
            BackGroundImage2.Source = ImageCatalog.Instance.GetImage(Session.MySession.AppModel.BackgroundImages[Session.MySession.AppModel.CurrentBackGround]);
            BackGroundImage.Source = ImageCatalog.Instance.GetImage(Session.MySession.AppModel.BackgroundImages[Session.MySession.AppModel.CurrentBackGround]);
		}

		/// <summary>
		/// The IsRefreshing guard makes overlapping calls, from OnAppearing and notifications,
		/// return at once. Each section after the first full run ignores responses that came from
		/// cache.
		/// </summary>
		public async Task RefreshData()
		{
			if(IsRefreshing)
				return;

			IsRefreshing = true;

			Model.IsWaiting = true;

			facilityInfo = await Global.Instance.ServiceProxy.GetFacilityInfo();
			// Facility fields are applied only when fresh or on first load, and only without an
			// error; otherwise earlier values stay.
			if(!facilityInfo.FromCache || !isInitialized) {
				if (facilityInfo.Error.Number == 0) {
					Model.CourseAddress = facilityInfo.Address.Address1;
					Model.CourseName = facilityInfo.Name;
					Model.CoursePhone = facilityInfo.PhoneNumber;
					Model.UpdateCourses(facilityInfo);
					// Set before hot deals are loaded, because UpdateTeeTimes below takes it.
					HasMultipleCourses = facilityInfo.Courses.Count > 1;
					Session.MySession.MibeTecEnabled = facilityInfo.MibeTecEnabled;
					Session.MySession.MibeTecEnabledForReservation = facilityInfo.MibeTecEnabledForReservation;
				}
			}

			if(Session.MySession.MibeTecEnabled) {
				Buttons.IsVisible = true;
				// If the balance call fails, the status is forced to Active so the buttons still
				// show.
				var mibeTecBalanceResponse = await Global.Instance.ServiceProxy.GetMibeTecBalance();
				if (mibeTecBalanceResponse.Error.Number == 0)
					Model.AccountBalance = mibeTecBalanceResponse.Balances.TotalBalance;
				else
					mibeTecBalanceResponse.Status = MibeTecBalanceCustomerStatus.Active;
				
				if (mibeTecBalanceResponse.Status == MibeTecBalanceCustomerStatus.Closed) {
					Buttons.IsVisible = false;
				} else {
					var response = await Global.Instance.ServiceProxy.GetMibeTecOptions();

					// Buttons are rebuilt when options are fresh, on first load, or when the
					// status has changed since the last build.
					if (!response.FromCache || !isInitialized || mibeTecBalanceResponse.Status != currentStatus) {
						currentStatus = mibeTecBalanceResponse.Status;
						// On an options error the guard is released before returning, so deals,
						// messages, weather and assets are skipped and isInitialized stays false.
						if (response.Error != Error.None) {
							Model.IsWaiting = false;
							await this.DisplayErrors(response.Error);
							IsRefreshing = false;
							return;
						}
						// A button type missing from the options keeps whatever visibility its
						// stack already had.
						foreach (var itm in response.Options) {
							switch (itm.Button) {
							case MibeTecButton.Gift:
								// Suspended hides Give, Pay and Tip. Only PendingClosed hides Reload,
								// so each status keeps a different subset of buttons.
								if (mibeTecBalanceResponse.Status != MibeTecBalanceCustomerStatus.Suspended) {
									GiveStack.IsVisible = true;
									GiveButton.Text = itm.Name;
								} else {
									GiveStack.IsVisible = false;
								}
								break;
							case MibeTecButton.Pay:
								if (mibeTecBalanceResponse.Status != MibeTecBalanceCustomerStatus.Suspended) {
									PayStack.IsVisible = true;
									PayButton.Text = itm.Name;
								} else {
									PayStack.IsVisible = false;
								}
								break;
							case MibeTecButton.Reload:
								if (mibeTecBalanceResponse.Status != MibeTecBalanceCustomerStatus.PendingClosed) {
									ReloadStack.IsVisible = true;
									ReloadButton.Text = itm.Name;
								} else {
									ReloadStack.IsVisible = false;
								}
								break;
							case MibeTecButton.Tip:
								if (mibeTecBalanceResponse.Status != MibeTecBalanceCustomerStatus.Suspended) {
									TipStack.IsVisible = true;
									TipButton.Text = itm.Name;
								} else {
									TipStack.IsVisible = false;
								}
								break;
							}
						}
					}
				}
			} else {
				Buttons.IsVisible = false;
			}

			Model.IsWaiting = false;

			var hotDeals = await Global.Instance.ServiceProxy.GetHotDeals();
			if(!hotDeals.FromCache || !isInitialized) {
				Model.TeeTimes.Clear();
				Model.UpdateTeeTimes (hotDeals, HasMultipleCourses);
				// Sizes the list to its rows inside the outer scroll view: 5 deals give a height
				// of 350.
				timesListView.HeightRequest = Model.TeeTimes.Count * 70;
			}

			var messages = await Global.Instance.ServiceProxy.GetMessages(1);
			if(!messages.FromCache || !isInitialized) {
				if (messages.Error.Number == 0) {
					if (messages.Messages.Count > 0) {
						// Only the first message is shown as a preview; an empty list shows
						// "--None--".
						Model.MessageHeader = messages.Messages [0].Title;
						Model.MessageText = messages.Messages [0].Description;
					} else {
						Model.MessageHeader = "--None--";
						Model.MessageText = " ";
					}
						
					Model.UnreadMessageCount = messages.UnreadMessagesCount;
					// The unread count drives both the on-page badge and the app badge set below.
					if(Model.UnreadMessageCount == 0)
						MessageBadge.IsVisible = false;
					else
						MessageBadge.IsVisible = true;

					SetBadge (messages.UnreadMessagesCount);
				}
			}

			var reservations = await Global.Instance.ServiceProxy.GetReservations();
			if(!reservations.FromCache || !isInitialized) {
				if (reservations.Error.Number == 0) {
					if (reservations.Reservations.Count > 0) {
						var res = reservations.Reservations [0];
						// Only the first reservation is shown, with its date and time in the
						// general short format.
						Model.BookingHeader = (res.TeeTimeTeeDateTime.ToString ("g") ?? "");
						// For example, 4 players and a total of 120 give "4 Players for" followed
						// by 120 in the current culture's currency format.
						Model.BookingText = string.Format ("{0} Players for {1}", res.NumberOfPlayers, res.TotalAmount.ToString ("c"));
					} else {
						Model.BookingHeader = "--None--";
						Model.BookingText = " ";
					}
				}
			}

			var weather = await Global.Instance.ServiceProxy.GetWeather();
			// Unlike the sections above, weather is applied whenever the call succeeds, cached or
			// not.
			if (weather.Error.Number == 0) {
				if (weather.WeatherDays.Count > 0) {
					var weatherDay = weather.WeatherDays [0];
					Model.WeatherCondition = weatherDay.ConditionDescription;
					if (Global.Instance.ServiceProxy.APIInfo.TemperatureUnit == TempUnit.Centigrade)
					{
						Model.WeatherTemps = String.Format ("High/Low: {0}/{1}c", weatherDay.HighTempC, weatherDay.LowTempC);
					}
					else
					{
						Model.WeatherTemps = String.Format ("High/Low: {0}/{1}f", weatherDay.HighTemp, weatherDay.LowTemp);
					}
					Model.WeatherWind = "Wind: " + weatherDay.Wind;
					// The icon name from the response is appended to a resource prefix to look up
					// the image.
					WeatherIcon.Source = ImageCatalog.Instance.GetImage ("MibeTec.Resources.Weather." + weatherDay.WeatherIcon);
				} else {
					Model.WeatherCondition = "Temporarily Unavailable";
					Model.WeatherTemps = "";
					Model.WeatherWind = "";
				}
			}

			// Get Background Image
			var available = await Global.Instance.ServiceProxy.GetFacilityAssets(ImageCatalog.Instance.Version);
			// Only a non-empty zip with no error is saved, and the image list is then reloaded
			// from the catalog.
			if(available.Error.Number == 0 && available.ZipFile.Length > 0) {
				ImageCatalog.Instance.SaveVersion(available);
				Session.MySession.AppModel.BackgroundImages = await ImageCatalog.Instance.GetBackgroundImages();
			}

			// if there are more images, use them
			if (ImageCatalog.Instance.Version > 0) {
				Session.MySession.AppModel.BackgroundImages = await ImageCatalog.Instance.GetBackgroundImages();
			}

			// Set only when a refresh runs to the end, so later refreshes skip cached responses.
			isInitialized = true;
			IsRefreshing = false;
		}
        private void TimerExpired() {
            // Advances only while the slideshow is on and the page is within 75 of the top, so no
            // image change happens while the user is scrolled down.
            if (SlideShowOn && ScrollView.ScrollY < 75) {
                Device.BeginInvokeOnMainThread(() => SwitchBackground());
            }
        }
		/// <summary>
		/// Stops the slideshow while the page is hidden; OnAppearing starts it again only if
		/// SlideShowOn is still true.
		/// </summary>
		protected override void OnDisappearing() {
            if (timer != null) {
                timer.stopTimer();
            }
		}
	}
}
