/*
 * Keeps per-device session values (buddy and customer info, device ids, push token, feature flags,
 * app model) in one shared instance, storing each as JSON in the cross-platform settings store.
 * Each getter reads its key once through GetByKey and caches the result in a field; each setter
 * writes through SetByKey and then updates the cache. GetByKey prefers the settings store and
 * falls back to the Xamarin.Forms Application.Properties dictionary, copying any value it finds
 * there into settings. The feature flags and display names also depend on IAPIInfo, resolved from
 * the XLabs resolver on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using XLabs.Ioc;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace MibeTec
{
	public class Session
	{
		/// <summary>
		/// Built on first use of the class, and the constructor reads
		/// Application.Current.Properties, so Application.Current must exist by then.
		/// </summary>
		public static Session MySession = new Session ();

		string _registeredDeviceId = null;
		private static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}
		/// <summary>
		/// When this is false, both enabled flags return false whatever is stored.
		/// </summary>
		private bool appMibeTecEnabled { get { return Resolver.Resolve<IAPIInfo> ().MibeTecEnabled; } }
		public BuddyInfo BuddyInfo {
			get {
				// A missing key or failed read leaves the cache null, so the store is read again
				// on the next access.
				if (_buddyInfo == null)
					_buddyInfo = GetByKey<BuddyInfo> ("BuddyInfo");
				  return _buddyInfo;
			}
			set {
				SetByKey<BuddyInfo> ("BuddyInfo", value); 
				_buddyInfo = value;
			}
		}
		BuddyInfo _buddyInfo = null;

		CustomerKeyInfo _customerInfo = null;
		public CustomerKeyInfo CustomerInfo {
			get {
				if (_customerInfo == null)
				{
					_customerInfo = GetByKey<CustomerKeyInfo> ("CustomerInfo");
				}
				return _customerInfo;
			}
			set {
				SetByKey<CustomerKeyInfo> ("CustomerInfo", value);
				_customerInfo = value;
				// The service proxy gets the same value so its later calls use the new customer
				// info.
				Global.Instance.ServiceProxy.CustomerInfo = value;
			}
		}

		private IDictionary<string, object> Properties { get; set; }

		public Session()
		{
			Properties = Application.Current.Properties;
		}

		/// <summary>
		/// An empty settings string counts as missing; a value found only in Properties is copied
		/// into settings. Any exception, such as bad JSON or a non-string property, is swallowed
		/// and default(T) returned: null for references, false for bool.
		/// </summary>
		private T GetByKey<T>(string key)
		{
			string s = AppSettings.GetValueOrDefault(key, "", null);
			try
			{
				if (s != "")
				{
					return MibeTecServiceProxy.WebJson.JsonDeserialize<T>(s);
				}
				else if (Properties.ContainsKey(key))
				{
					var o = (string)Properties[key];
					var val = MibeTecServiceProxy.WebJson.JsonDeserialize<T>(o);
					AppSettings.AddOrUpdateValue(key, o, null);
					return val;
				}
			}
			catch {}
			return default (T);
		}

		private void SetByKey<T>(string key, T obj)
		{
			AppSettings.AddOrUpdateValue(key, MibeTecServiceProxy.WebJson.JsonSerialize(obj), null);
		}

		public string RegisteredDeviceId
		{
			get
			{
				if (_registeredDeviceId == null)
				{
					_registeredDeviceId = GetByKey<string>("RegisteredDeviceId");
				}
				return _registeredDeviceId;
			}
			set
			{
				SetByKey<string>("RegisteredDeviceId", value);
				_registeredDeviceId = value;
				Xamarin.Forms.Application.Current.SavePropertiesAsync();
			}
		}

		bool? _mibeTecEnabled = null;
		public bool MibeTecEnabled { 
			get { if (!appMibeTecEnabled)
					return false;
				if (_mibeTecEnabled == null) {
					// A missing key yields false, and once cached the flag is not read from the
					// store again.
					_mibeTecEnabled = GetByKey<bool>("MibeTecEnabled");
				}
				return _mibeTecEnabled.Value;
			}
			set { SetByKey<bool> ("MibeTecEnabled", value);
				_mibeTecEnabled = value; }
		}

		bool? _mibeTecEnabledForReservation = null;
		public bool MibeTecEnabledForReservation { 
			get { if (!appMibeTecEnabled)
					return false;
				if (_mibeTecEnabledForReservation == null) {
					_mibeTecEnabledForReservation = GetByKey<bool>("MibeTecEnabledForReservation");
				}
				return _mibeTecEnabledForReservation.Value;
			}
			set { SetByKey<bool> ("MibeTecEnabledForReservation", value);
				_mibeTecEnabledForReservation = value; }
		}

		public string MibeTecDisplayName { get { return Resolver.Resolve<IAPIInfo> ().MibeTecDisplayName; } }
		public string MibeTecShortName { get { return Resolver.Resolve<IAPIInfo> ().MibeTecShortName; } }

		public string PushToken { 
			get {
				if (_PushToken == null) {
					_PushToken = GetByKey<string> ("PushToken");
				}
				return _PushToken; 
			}
			set { 
				SetByKey<string> ("PushToken", value);
				_PushToken = value;
			}
		}
		string _PushToken = null;

		public MibeTec.Model.AppModel AppModel {
			get {
				var apiInfo = Resolver.Resolve<IAPIInfo> ();
				// If nothing is stored, a new model is seeded with the API's background images and
				// saved at once.
				if (_appModel == null) {
					_appModel = GetByKey<MibeTec.Model.AppModel> ("AppModel");
				}
				if (_appModel == null) {
					_appModel = new MibeTec.Model.AppModel ();
					if (apiInfo != null) {
						_appModel.BackgroundImages.AddRange (apiInfo.BackgroundImages);
					}
					SetByKey<MibeTec.Model.AppModel> ("AppModel", _appModel);
				}

				//if the image catalog is at zero, but the images don't match, we didn't get the appmodel
				if(ImageCatalog.Instance.Version == 0 && apiInfo != null && !_appModel.BackgroundImages.SequenceEqual(apiInfo.BackgroundImages) )
				{
					_appModel.BackgroundImages.Clear();
					_appModel.BackgroundImages.AddRange (apiInfo.BackgroundImages);
					SetByKey<MibeTec.Model.AppModel> ("AppModel", _appModel);
				}
				return _appModel;
			}
			set { 
				SetByKey<MibeTec.Model.AppModel> ("AppModel", value);
				_appModel = value;
			}
		}

		MibeTec.Model.AppModel _appModel = null;

		public string DeviceId { 
			get {
				if (_DeviceId == null) {
					_DeviceId = GetByKey<string> ("DeviceId");
				}
				return _DeviceId; 
			}
			set { 

				// "unknown" keeps the stored id, or creates and stores a new GUID when none
				// exists; any other value replaces the id as given.
				switch (value) {
					case "unknown":
					_DeviceId = GetByKey<string> ("DeviceId");
					if (_DeviceId == null) {
						_DeviceId = Guid.NewGuid ().ToString ();
					}
						break;

					default:
					_DeviceId = value;
						break;
				
				}

				SetByKey<string> ("DeviceId", _DeviceId);

			}

		}
		string _DeviceId = null;
	}
}
