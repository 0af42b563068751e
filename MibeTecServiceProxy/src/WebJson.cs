/*
 * Holds one set of Newtonsoft JSON settings for both directions. TypeNameHandling.Auto writes a
 * $type only where the runtime type differs from the declared type. Dates are written as
 * "yyyy-MM-dd HH:mm". PostJsonAsync and GetJsonAsync each build a fresh HttpClient over a handler
 * passed in by the caller and return the response body as text, whatever its status code.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MibeTecServiceProxy
{
	public static class WebJson
	{
		/// <summary>
		/// Minute precision only, so seconds are dropped on output (10:15:42 becomes "10:15").
		/// </summary>
		static IsoDateTimeConverter IsoDateTimeConv = new IsoDateTimeConverter () { DateTimeFormat = "yyyy-MM-dd HH:mm" };

		public static string JsonSerialize ( object obj )
		{
			return JsonConvert.SerializeObject ( obj, Settings );
		}

		public static T JsonDeserialize<T> ( string obj )
		{
			return JsonConvert.DeserializeObject<T> ( obj, Settings );
		}

		public static JsonSerializerSettings Settings { get; private set; }

		/// <summary>
		/// Field initializers run before this body, so IsoDateTimeConv already exists when it is
		/// added.
		/// </summary>
		static WebJson ()
		{
			Settings = new JsonSerializerSettings ()
			{
				TypeNameHandling = TypeNameHandling.Auto
			};
			Settings.Converters.Add ( IsoDateTimeConv );
		}

		public static Task<string> PostJsonAsync ( string url, object obj, HttpMessageHandler ModernHandler )
		{
			// Uses a default timeout of 30 seconds.
			return PostJsonAsync ( url, obj, TimeSpan.FromSeconds ( 30 ), ModernHandler );
		}

		public static async Task<string> PostJsonAsync ( string url, object obj, TimeSpan timeout, HttpMessageHandler ModernHandler )
		{
			// Passing false leaves the shared handler undisposed when this client is disposed, so
			// the caller can reuse it.
			using ( HttpClient client = new HttpClient ( ModernHandler, false ) )
			{
				client.Timeout = timeout;
				StringContent request = new StringContent ( JsonConvert.SerializeObject ( obj, Settings ), Encoding.UTF8, "application/json" );
				using ( var resp = await client.PostAsync ( url, request ) )
				{
					return await resp.Content.ReadAsStringAsync ();
				}
			}
		}

		public static async Task<string> GetJsonAsync ( string url, TimeSpan timeout, HttpMessageHandler ModernHandler )
		{

			using ( HttpClient client = new HttpClient ( ModernHandler, false ) )
			{
				client.Timeout = timeout;
				using ( var resp = await client.GetAsync ( url ) )
				{
					return await resp.Content.ReadAsStringAsync ();
				}
			}

		}
	}
}
