/*
 * Holds one shared object whose ServiceProxy property builds the server proxy on first read and
 * returns the same proxy on every later read. The build step resolves API info and an HTTP message
 * handler through the XLabs resolver, copies in the session's customer info and the app's main
 * page, and computes the session device id. It then wires the proxy's alert and sign-out callbacks
 * to the main page and the app.
 */
using Xamarin.Forms;

using ELMEREN.MibeTec.Models;
using XLabs.Ioc;
using MibeTec.Controls;

namespace MibeTec
{
    public class Global
    {
        public static Global Instance = new Global();

        public Global() { }

        private MibeTecServiceProxy.iProxy _serviceProxy = null;
        public MibeTecServiceProxy.iProxy ServiceProxy
        {
            get
            {
                if (_serviceProxy == null)
                {
                    var apiInfo = Resolver.Resolve<IAPIInfo>();
                    _serviceProxy = new MibeTecServiceProxy.ServerProxy();
                    // The null-conditional means that if the factory resolves to null, the proxy
                    // gets a null MessageHandler instead of throwing here.
                    _serviceProxy.MessageHandler = Resolver.Resolve<MibeTecServiceProxy.iModernHttpClientFactory>()?.GetMessageHandler();
                    _serviceProxy.APIInfo = apiInfo;
                    _serviceProxy.CustomerInfo = Session.MySession.CustomerInfo;
                    // This must run before the alert hookup below, which reads MainPage back from
                    // the same apiInfo object.
                    _serviceProxy.APIInfo.MainPage = App.CurrentApp.MainPage;

                    // get the device id
                    var device = Resolver.Resolve<XLabs.Platform.Device.IDevice>();
                    Session.MySession.DeviceId = device.Id;
                    if (apiInfo.AddDeviceIdSuffix)
                    {
                        // For example, device id "abc" with AppId 7 becomes "abc_7", and the proxy
                        // uses this suffixed value too.
                        Session.MySession.DeviceId += "_" + apiInfo.AppId.ToString();
                    }
                    _serviceProxy.DeviceId = Session.MySession.DeviceId;
                    // hook up the display alert
                    var mp = apiInfo.MainPage as Page;
                    // When the main page is not a Page, alerts become a no-op that returns null
                    // instead of a task.
                    if (mp == null)
                    {
                        _serviceProxy.DisplayAlert = (a, b, c) => { return (null); };
                    }
                    else
                    {
                        _serviceProxy.DisplayAlert = mp.DisplayAlert;
                    }
                    _serviceProxy.SignOutAction = App.CurrentApp.SignOut;

                }
                return (_serviceProxy);
            }
        }

    }
}
