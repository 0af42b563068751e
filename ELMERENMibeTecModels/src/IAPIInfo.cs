/*
 * Describes app configuration for other code to read: the two URL properties are read-only, while
 * the identifier, test flag, version numbers, display names, background image list, culture and
 * temperature unit all have setters.
 */
using System;
using System.Collections.Generic;

namespace ELMEREN.MibeTec.Models
{
    public interface IAPIInfo
    {
        string ServerUrl
        {
            get;
        }

        string BaseUrl
        {
            get;
        }
        Guid Guid
        {
            get;
            set;
        }
        bool IsTest
        {
            get;
            set;
        }
        /// <summary>
        /// Typed as object, so callers must cast it to the concrete page type they stored.
        /// </summary>
        object MainPage
        {
            get;
            set;
        }
        int MajorVersion
        {
            get;
            set;
        }
        /// <summary>
        /// Minor version is a decimal, unlike the integer major version.
        /// </summary>
        decimal MinorVersion
        {
            get;
            set;
        }

        int AppId
        {
            get;
            set;
        }

        bool MibeTecEnabled
        {
            get;
            set;
        }

        string MibeTecDisplayName
        {
            get;
            set;
        }

        string MibeTecShortName
        {
            get;
            set;
        }

        List<string> BackgroundImages
        {
            set;get;
        }

        string Culture
        {
            get;
            set;
        }

        TempUnit TemperatureUnit
        {
            get;
            set;
        }

        bool AddDeviceIdSuffix
        {
            get;
            set;
        }
    }
}
