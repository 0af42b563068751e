using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Xamarin.Forms;
using ELMEREN.MibeTec.Models;
using PCLStorage;

namespace MibeTec
{
	/// <summary>
	/// Finds the app's images: resources embedded in this assembly ("MibeTec.Resources.x.png"),
	/// the facility's downloaded assets, and the platform's own image files ("x.png"). The assets
	/// come as a zip per asset version and are kept extracted in Assets/{version} in the app's
	/// local storage, so they outlive the app; only the newest version is kept.
	/// </summary>
	public class ImageCatalog
	{
		public static ImageCatalog Instance { get; } = new ImageCatalog ();

		const string ResourcePrefix = "MibeTec.Resources.";
		static readonly string[] ImageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp" };

		readonly Assembly assembly = typeof (ImageCatalog).GetTypeInfo ().Assembly;

		string AssetsFolder {
			get { return Path.Combine (FileSystem.Current.LocalStorage.Path, "Assets"); }
		}

		string VersionFolder (int version)
		{
			return Path.Combine (AssetsFolder, version.ToString ());
		}

		/// <summary>
		/// The asset version kept on this device; 0 when none has been downloaded.
		/// </summary>
		public int Version {
			get {
				if (!Directory.Exists (AssetsFolder))
					return 0;
				int version;
				return Directory.GetDirectories (AssetsFolder)
					.Select (d => int.TryParse (Path.GetFileName (d), out version) ? version : 0)
					.DefaultIfEmpty (0)
					.Max ();
			}
		}

		/// <summary>
		/// An embedded resource when this assembly has one by that id, else the downloaded asset of
		/// that name, else the platform's file of that name. A missing resource or an empty name
		/// gives an image source that shows nothing.
		/// </summary>
		public ImageSource GetImage (string name)
		{
			if (string.IsNullOrEmpty (name))
				return new FileImageSource ();
			if (assembly.GetManifestResourceNames ().Contains (name))
				return ImageSource.FromStream (() => assembly.GetManifestResourceStream (name));
			if (name.StartsWith (ResourcePrefix, StringComparison.Ordinal))
				return new FileImageSource ();
			var version = Version;
			if (version > 0) {
				var asset = Path.Combine (VersionFolder (version), name);
				if (File.Exists (asset))
					return ImageSource.FromFile (asset);
			}
			return ImageSource.FromFile (name);
		}

		/// <summary>
		/// Extracts the response's zip as its asset version and drops older versions. The work is
		/// done before this returns. A zip that can't be read leaves the kept version as it was.
		/// </summary>
		public void SaveVersion (FacilityAssetsResponse assets)
		{
			var target = VersionFolder (assets.AssetVersion);
			var temp = target + ".new";
			try {
				if (Directory.Exists (temp))
					Directory.Delete (temp, true);
				Directory.CreateDirectory (temp);
				using (var zip = new ZipArchive (new MemoryStream (assets.ZipFile), ZipArchiveMode.Read)) {
					foreach (var entry in zip.Entries) {
						var path = Path.Combine (temp, entry.FullName);
						// Directory entries have no name and are skipped.
						if (entry.Name == "")
							continue;
						Directory.CreateDirectory (Path.GetDirectoryName (path));
						using (var input = entry.Open ())
						using (var output = File.Create (path))
							input.CopyTo (output);
					}
				}
				if (Directory.Exists (target))
					Directory.Delete (target, true);
				Directory.Move (temp, target);
			} catch (Exception) {
				if (Directory.Exists (temp))
					Directory.Delete (temp, true);
				return;
			}
			foreach (var folder in Directory.GetDirectories (AssetsFolder).Where (d => d != target))
				Directory.Delete (folder, true);
		}

		/// <summary>
		/// The images of the kept asset version, by their names within it, in name order; empty
		/// when no version is kept.
		/// </summary>
		public Task<List<string>> GetBackgroundImages ()
		{
			var images = new List<string> ();
			var version = Version;
			if (version > 0) {
				var folder = VersionFolder (version);
				images.AddRange (Directory.GetFiles (folder, "*", SearchOption.AllDirectories)
					.Where (f => ImageExtensions.Contains (Path.GetExtension (f).ToLowerInvariant ()))
					.Select (f => f.Substring (folder.Length + 1).Replace (Path.DirectorySeparatorChar, '/'))
					.OrderBy (f => f, StringComparer.Ordinal));
			}
			return Task.FromResult (images);
		}
	}
}
