/*
 * Tests Home's dashboard and background slideshow through the running app, then ImageCatalog and
 * HomeModel directly. Page tests sign up a new player and compare what the screen shows with
 * answers asked of the server. They use CameBackToHome so Home reloads after a change made on the
 * server. The catalog test moves MIBETEC_DATA_DIR to a temporary directory and puts the fixture's
 * one back afterwards. HomeModelTests is outside the App collection and feeds hand-built responses
 * to a new HomeModel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using ELMEREN.MibeTec.Models;
using MibeTec.Model;
using Xamarin.Forms;
using Xunit;

namespace MibeTec.Tests
{
	/// <summary>
	/// Jobs 7 and 8: Home's dashboard, and its background photos.
	/// </summary>
	[Collection("App")]
	public class HomeTests
	{
		/// <summary>
		/// Dates and money are formatted as the screen shows them, whatever the culture of the
		/// machine running the tests.
		/// </summary>
		static readonly CultureInfo US = CultureInfo.GetCultureInfo("en-US");
		readonly AppFixture app;

		public HomeTests(AppFixture app)
		{
			this.app = app;
		}

		/// <summary>
		/// The player leaves the app and comes back to it, and opens Home again.
		/// </summary>
		void CameBackToHome()
		{
			app.LeaveAndReturn();
			app.Screen.Tab("Me");
			app.Screen.Tab("Home");
		}

		[Fact]
		public void DashboardShowsFacilityDealsMessageWalletAndNextBooking()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			var text = screen.Describe();
			var facility = app.Ask<FacilityInfoResponse>("facility", "GetFacilityInfo", new GetFacilityInfoRequest());
			foreach (var shown in new[] { facility.Name, facility.PhoneNumber, facility.Address.Address1 })
				Assert.Contains(shown, text);
			// Each course name is checked against the first text of its list row, and rows count
			// from 1.
			Assert.Equal(facility.Courses.Select(c => c.Name), facility.Courses.Select((c, i) => screen.RowTexts(i + 1, "coursesListView")[0]));

			var deals = app.Ask<HotDealsResponse>("teetime", "GetHotDeals", new GetHotDealsRequest()).TeeTimes;
			var deal = deals[0];
			Assert.Equal(deals.Count, ((ICollection)screen.Find<ListView>("timesListView").ItemsSource).Count);
			// The header date comes from the first deal, so the list is assumed to start with it.
			Assert.Equal(deal.TeeDateTime.ToString("MMM d, yyyy", US), screen.Find<Label>("lblTeeDate").Text);
			// A deal row reads time, open places, lowest effective price as currency, then course
			// name.
			Assert.Equal(new[] { deal.TeeDateTime.ToString("t", US), deal.GroupSize, deal.ValidPrices.Min(p => p.EffectivePrice).ToString("c", US), deal.CourseName }, screen.RowTexts(1, "timesListView"));

			var messages = app.Ask<AppMessagesResponse>("messages", "GetMessages", new GetMessagesRequest { MaxCount = 1 });
			Assert.Contains(messages.Messages[0].Title, text);
			// The unread count reaches Android through a broadcast, and only the last intent whose
			// action ends in BADGE_COUNT_UPDATE is checked.
			Assert.Contains("badge_count=" + messages.UnreadMessagesCount, screen.Intents.Last(i => i.Action.EndsWith("BADGE_COUNT_UPDATE")).ToString());
			var day = app.Ask<WeatherResponse>("facility", "GetWeather", new GetWeatherRequest()).WeatherDays[0];
			Assert.Contains($"High/Low: {day.HighTemp}/{day.LowTemp}f", text);
			var options = app.Ask<MibeTecOptionsResponse>("facility", "GetMibeTecOptions", new GetCashOptionsRequest()).Options;
			// Each wallet button takes its text from the option of its kind, and the Gift option
			// labels GiveButton.
			Assert.Equal(new[] { MibeTecButton.Pay, MibeTecButton.Reload, MibeTecButton.Tip, MibeTecButton.Gift }.Select(b => options.Single(o => o.Button == b).Name),
				new[] { "PayButton", "ReloadButton", "TipButton", "GiveButton" }.Select(b => screen.Find<Button>(b).Text));

			screen.Tap("lblCoursePhone");
			Assert.Equal("android.intent.action.DIAL tel:" + facility.PhoneNumber, screen.Intents.Last().Action + " " + screen.Intents.Last().Data);
			screen.Tap("imgMap");
			// Spaces in the facility name become '+' in the query, and the coordinates use
			// invariant formatting so decimals get a point.
			Assert.Equal(string.Format(CultureInfo.InvariantCulture, "android.intent.action.VIEW geo:{0},{1}?q={2}", facility.Latitude, facility.Longitude, facility.Name.Replace(' ', '+')), screen.Intents.Last().Action + " " + screen.Intents.Last().Data);

			// The facility's asset zip is kept as its version: a later refresh downloads nothing.
			var assets = app.Ask<FacilityAssetsResponse>("facility", "GetFacilityAssets", new GetFacilityAssetsRequest());
			// Background images are the zip's entry names in ordinal order.
			using (var zip = new ZipArchive(new MemoryStream(assets.ZipFile)))
				Assert.Equal(zip.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal), Session.MySession.AppModel.BackgroundImages);
			Assert.Equal(assets.AssetVersion, ImageCatalog.Instance.Version);
			// The marker sits in the version's folder. If the later visit to Home downloaded the
			// assets again, the check at the end that the file still exists would catch it.
			var marker = Path.Combine(app.DataDir, "Assets", assets.AssetVersion.ToString(), "kept");
			File.WriteAllText(marker, "");

			// Tomorrow's first slot with 1-4 open places leaves room for the two players booked.
			var slot = app.Ask<TeeTimesResponse>("teetime", "GetTeeTimes", new GetTeeTimesRequest { TeeDate = DateTime.Today.AddDays(1) }).TeeTimes.First(t => t.GroupSize == "1-4");
			var booked = app.Book(slot, 2);
			CameBackToHome();
			screen.Tap("lblBookings");
			Assert.Contains($"2 Players for {booked.TotalAmount.ToString("c", US)}", screen.Describe());
			Assert.True(File.Exists(marker));
		}

		[Theory]
		[InlineData(MibeTecBalanceCustomerStatus.Suspended, "ReloadButton")]
		[InlineData(MibeTecBalanceCustomerStatus.PendingClosed, "PayButton TipButton GiveButton")]
		[InlineData(MibeTecBalanceCustomerStatus.Closed, "")]
		public void WalletButtonsFollowTheCustomersStatus(MibeTecBalanceCustomerStatus status, string shown)
		{
			app.SignedInAsNew();
			// Customer drops the app's cached answers, so the status change on the server shows
			// after coming back.
			app.Customer().Status = status;
			CameBackToHome();

			var views = app.Screen.Views;
			// The StyleIds of the visible buttons are joined in screen order; a closed account
			// shows none.
			Assert.Equal(shown, string.Join(" ", views.OfType<Button>().Select(b => b.StyleId)));
			Assert.Equal(status != MibeTecBalanceCustomerStatus.Closed, views.Any(v => v.StyleId == "DollarsLabel"));
		}

		[Fact]
		public void SlideshowSwipesAndHomeImagesMoveThroughTheBackgrounds()
		{
			app.SignedInAsNew();
			var screen = app.Screen;
			var model = Session.MySession.AppModel;
			// CurrentBackGround is read through Run, and only its change is waited on below.
			int count = model.BackgroundImages.Count, shown = screen.Run(() => model.CurrentBackGround);
			Func<string, string> image = name => ((FileImageSource)screen.Find<Image>(name).Source).File;
			Func<int, string> file = i => Path.Combine(app.DataDir, "Assets", ImageCatalog.Instance.Version.ToString(), model.BackgroundImages[i]);

			// The slideshow moves on by itself, and the index wraps: with 3 images, 2 becomes 0.
			screen.WaitUntil(() => model.CurrentBackGround != shown);
			shown = (shown + 1) % count;
			Assert.Equal(shown, model.CurrentBackGround);
			Assert.Equal(file(shown), image("BackGroundImage2"));

			screen.Tap("BackgroundFrame");
			Assert.IsType<HomeImages>(screen.Page);
			Assert.Equal(file(shown), image("BackGroundImage"));
			// The counter is 1-based, so index 0 of 3 reads "1 of 3".
			Assert.Contains($"{shown + 1} of {count}", screen.Describe());
			screen.Tap("BackgroundArea");
			Assert.Contains($"{(shown + 1) % count + 1} of {count}", screen.Describe());
			// A swipe with false steps back one image, undoing the tap above.
			screen.Swipe("BackgroundArea", false);
			Assert.Equal(file(shown), image("BackGroundImage"));
			screen.Tap("BackgroundArea");
			shown = (shown + 1) % count;
			Assert.Equal(file(shown), image("BackGroundImage"));
			screen.Tap("CloseButton");
			Assert.IsType<Home>(screen.Page);

			screen.Swipe("BackgroundFrame", false);
			// Adding count before the modulo keeps the index non-negative: shown 0 of 3 gives 2.
			shown = (shown + count - 1) % count;
			Assert.Equal(file(shown), image("BackGroundImage2"));
			screen.Swipe("BackgroundFrame", true);
			// A swipe with true moves forward one image again.
			Assert.Equal(file((shown + 1) % count), image("BackGroundImage2"));
		}

		[Fact]
		public async Task ImageCatalogKeepsTheNewestVersionThatCouldBeRead()
		{
			var dir = Directory.CreateTempSubdirectory("mibetec-assets-").FullName;
			// This is set before the catalog is created, and the expected paths below show the
			// catalog then works in the temporary directory.
			Environment.SetEnvironmentVariable("MIBETEC_DATA_DIR", dir);
			try
			{
				var catalog = new ImageCatalog();
				Assert.Equal(0, catalog.Version);
				catalog.SaveVersion(new FacilityAssetsResponse { AssetVersion = 3, ZipFile = Zip("b.png", "a.jpg", "notes.txt") });
				// Bytes that are not a zip leave version 3 in place.
				catalog.SaveVersion(new FacilityAssetsResponse { AssetVersion = 4, ZipFile = new byte[] { 1, 2, 3 } });
				Assert.Equal(3, catalog.Version);
				// Only the image entries are listed, in sorted order; notes.txt is left out.
				Assert.Equal(new[] { "a.jpg", "b.png" }, await catalog.GetBackgroundImages());
				Assert.Equal(Path.Combine(dir, "Assets", "3", "a.jpg"), ((FileImageSource)catalog.GetImage("a.jpg")).File);

				catalog.SaveVersion(new FacilityAssetsResponse { AssetVersion = 4, ZipFile = Zip("c.png") });
				// A readable newer version replaces the older version's folder on disk.
				Assert.Equal(new[] { "4" }, Directory.GetDirectories(Path.Combine(dir, "Assets")).Select(Path.GetFileName));
				Assert.Equal(new[] { "c.png" }, await catalog.GetBackgroundImages());
			}
			finally
			{
				// The fixture's directory is restored, because later tests in the collection share
				// the variable.
				Environment.SetEnvironmentVariable("MIBETEC_DATA_DIR", app.DataDir);
				Directory.Delete(dir, true);
			}
		}

		/// <summary>
		/// Builds a zip whose entries each hold one byte. The archive is disposed before ToArray so
		/// its directory has been written.
		/// </summary>
		static byte[] Zip(params string[] names)
		{
			var bytes = new MemoryStream();
			using (var zip = new ZipArchive(bytes, ZipArchiveMode.Create))
				foreach (var name in names)
					using (var entry = zip.CreateEntry(name).Open())
						entry.WriteByte(0);
			return bytes.ToArray();
		}
	}

	/// <summary>
	/// HomeModel: which courses and hot deals Home lists, and how.
	/// </summary>
	public class HomeModelTests
	{
		[Fact]
		public void CoursesMissingParRatingSlopeOrYardsAreLeftOutAndNamedOnlyWhenSeveralRemain()
		{
			var model = new HomeModel();
			Func<string, int, Course> course = (name, par) => new Course { Name = name, Par = par, Rating = 72.4m, Slope = 131, Yards = 6812 };
			var facility = new FacilityInfoResponse { Error = Error.None, Courses = new List<Course> { course("North", 72), course("South", 70), course("Range", 0) } };
			// The Range course, with par 0, is left out. Because two courses remain, both show
			// their names.
			model.UpdateCourses(facility);
			Assert.Equal(new[] { $"North 72 Par 6812 yards {72.4m:0.0}/131 True", $"South 70 Par 6812 yards {72.4m:0.0}/131 True" },
				model.Courses.Select(c => $"{c.CourseName} {c.ParDisplay} {c.YardsDisplay} {c.RatingSlopeDisplay} {c.ShowCourseName}"));

			facility.Courses.RemoveAt(1);
			// Once only North remains, the course name is hidden.
			model.UpdateCourses(facility);
			Assert.False(Assert.Single(model.Courses).ShowCourseName);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void HotDealsNameTheirCourseWhenThereAreSeveralElseOfferABuyButton(bool multipleCourses)
		{
			var model = new HomeModel();
			TeeTimeModel bought = null;
			model.BuyCommand = t => bought = t;
			var price = new SearchTeeTimePrice { PriceColumnId = "18", PriceColumnName = "18 Holes", EffectivePrice = 39.2m, OriginalPrice = 49 };
			var deal = new SearchTeeTime { TeeDateTime = new DateTime(2030, 5, 6, 15, 10, 0), TeeTimeId = "N-1510", CourseId = 1, CourseName = "North Course", GroupSize = "1-4", ValidPrices = new List<SearchTeeTimePrice> { price } };

			model.UpdateTeeTimes(new HotDealsResponse { Error = Error.None, TeeTimes = new List<SearchTeeTime> { deal } }, multipleCourses);
			var shown = Assert.Single(model.TeeTimes);
			Assert.Equal(deal.TeeDateTime.ToString("MMM d, yyyy"), model.TeeDate);
			Assert.Equal((deal.TeeDateTime, deal.TeeTimeId, deal.CourseId, deal.GroupSize), (shown.TeeTime, shown.TeeTimeId, shown.CourseId, shown.Players));
			Assert.Equal((price.PriceColumnId, price.PriceColumnName, price.EffectivePrice, price.OriginalPrice), shown.Prices.Select(p => (p.PriceColumnId, p.PriceColumnName, p.EffectivePrice, p.OriginalPrice)).Single());
			// With a single course the name is blank and a buy button is offered instead.
			Assert.Equal((multipleCourses ? deal.CourseName : "", multipleCourses, !multipleCourses), (shown.CourseName, shown.ShowCourseName, shown.ShowBuyButton));
			shown.BuyCommand.Execute(null);
			Assert.Same(shown, bought);

			// An error answer empties the list even when it carries deals.
			model.UpdateTeeTimes(new HotDealsResponse { Error = Error.Fatal, TeeTimes = new List<SearchTeeTime> { deal } }, multipleCourses);
			Assert.Empty(model.TeeTimes);
		}
	}
}
