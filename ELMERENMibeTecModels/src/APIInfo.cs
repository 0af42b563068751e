using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ELMEREN.MibeTec.Models
{
    public class APIInfo : IAPIInfo
    {
        public string ServerUrl
        {
            // MIBETEC_SERVER_URL, when set, points the app at that server; otherwise IsTest picks the host: the test host is plain http, the live host https.
            get { return Environment.GetEnvironmentVariable("MIBETEC_SERVER_URL") ?? (IsTest ? "http://testapi.teetimeservice.example" : "https://api.teetimeservice.example"); }
        }

        public string BaseUrl
        {
            // Example: ServerUrl + "/mibetec/2/7/1.5/" + Guid, with MajorVersion 2, AppId 7 and
            // MinorVersion 1.5; the "0.0" format always prints one decimal place.
            get { return String.Format("{0}/mibetec/{1}/{2}/{3:0.0}/{4}", ServerUrl, MajorVersion, AppId, MinorVersion, Guid); }
        }

        public int MajorVersion { get; set; }
        public decimal MinorVersion { get; set; }
        public Guid Guid { get; set; }
        public int AppId { get; set; }
        public bool IsTest { get; set; }
        public List<string> BackgroundImages { get; set; }
        public bool MibeTecEnabled { get; set; }
        public string Culture { get; set; }
        public TempUnit TemperatureUnit { get; set; }
        public string HockeyAppId { get; set; }
        public bool AddDeviceIdSuffix { get; set; }

        public string MibeTecDisplayName { get; set; }
        public string MibeTecShortName { get; set; }
        public object MainPage { get; set; }
        public bool UseMockProxy { get; set; }
    }
}
