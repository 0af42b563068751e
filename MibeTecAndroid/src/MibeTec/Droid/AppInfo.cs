/*
 * Builds the fixed settings for the Android build of the app: identifiers, version numbers,
 * feature switches and the background image file names.
 */
namespace MibeTec.Droid
{
	using ELMEREN.MibeTec.Models;
	using System;
	using System.Collections.Generic;
	public class AppInfo
	{
		public static APIInfo GetAppInfo()
		{

			// Each call creates a new object, so changes by one caller do not reach others.
			var apiInfo = new APIInfo
			{
				AppId = 514,
				IsTest = false,
				Guid = new Guid("f73d9d8a-1f75-4292-bcb9-b274d0f7d298"),
				MajorVersion = 2,
				MinorVersion = 11.0M,
				UseMockProxy = false,
				MibeTecEnabled = false,
				BackgroundImages = new List<string>
				{"homebackground.png",
				"homebackground_2.png",
				"homebackground_3.png",
				"homebackground_4.png",
				}
			};

			return apiInfo;
		}
	}
}
