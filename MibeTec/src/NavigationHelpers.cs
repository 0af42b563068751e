using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace MibeTec
{
	/// <summary>
	/// Ways back out of a multi-page flow.
	/// </summary>
	public static class NavigationHelpers
	{
		/// <summary>
		/// The page a flow returns to when it ends with BackToPage, e.g. the checkout that sent
		/// the golfer to reload.
		/// </summary>
		public static Page PopToPage { get; set; }

		public static async void BackToRoot (this INavigation nav)
		{
			await nav.PopToRootAsync ();
		}

		/// <summary>
		/// Pops back to PopToPage and clears it; without it, or when it is no longer on the stack,
		/// goes back to the root.
		/// </summary>
		public static async Task BackToPage (this INavigation nav)
		{
			var page = PopToPage;
			PopToPage = null;
			if (page == null || !nav.NavigationStack.Contains (page)) {
				await nav.PopToRootAsync ();
				return;
			}
			// A popped page's navigation is detached from the stack; the page that stays keeps it.
			nav = page.Navigation;
			while (nav.NavigationStack.Count > 0 && nav.NavigationStack.Last () != page)
				await nav.PopAsync ();
		}
	}
}
