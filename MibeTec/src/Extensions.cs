using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Xamarin.Forms;
using ELMEREN.MibeTec.Models;

namespace MibeTec
{
	public static class Extensions
	{
		/// <summary>
		/// Shows the error's description, and below it any validation messages, in an alert.
		/// Network and fatal errors are skipped: the service proxy has already shown its own alert
		/// for them.
		/// </summary>
		public static async Task DisplayErrors (this Page page, Error error)
		{
			if (error.Number == Error.Network.Number || error.Number == Error.Fatal.Number)
				return;
			var message = error.Description;
			var validation = error.ValidationErrors == null ? "" : error.ValidationText;
			if (validation != "")
				message = string.IsNullOrEmpty (message) ? validation : message + "\r\n" + validation;
			await page.DisplayAlert ("Error", message, "OK");
		}

		public static void AddRange<T> (this ObservableCollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
				collection.Add (item);
		}
	}
}
