// Stands in for PCLStorage (package PCLStorage): the app's local storage folder, which on this
// machine is the folder named by the environment variable MIBETEC_DATA_DIR, or else MibeTec under
// the user's local app data.
using System;
using System.IO;

namespace PCLStorage
{
	public interface IFolder
	{
		string Name { get; }
		string Path { get; }
	}

	public interface IFileSystem
	{
		/// <summary>
		/// The app's own folder, created when first asked for.
		/// </summary>
		IFolder LocalStorage { get; }
	}

	public static class FileSystem
	{
		static readonly IFileSystem current = new DesktopFileSystem();

		public static IFileSystem Current
		{
			get { return current; }
		}
	}

	class DesktopFileSystem : IFileSystem
	{
		public IFolder LocalStorage
		{
			get
			{
				var path = Environment.GetEnvironmentVariable("MIBETEC_DATA_DIR");
				if (string.IsNullOrEmpty(path))
					path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MibeTec");
				Directory.CreateDirectory(path);
				return new FileSystemFolder(path);
			}
		}
	}

	class FileSystemFolder : IFolder
	{
		public FileSystemFolder(string path)
		{
			Path = path;
		}

		public string Name
		{
			get { return System.IO.Path.GetFileName(Path); }
		}

		public string Path { get; private set; }
	}
}
