namespace MibeTec.Droid
{
	using System.Net.Http;
	/// <summary>
	/// The HTTP handler the service proxy sends through; one handler shared by every call.
	/// </summary>
	public class androidModernHttpClientFactory : MibeTecServiceProxy.iModernHttpClientFactory
	{
		readonly HttpMessageHandler handler = new HttpClientHandler();

		public HttpMessageHandler GetMessageHandler()
		{
			return handler;
		}
	}
}
