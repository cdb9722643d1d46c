// Stand-in for the PCLStorage package, which NuGet doesn't serve here: files and folders over
// System.IO, with local storage in the phone's storage folder.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
	/// <summary>
	/// Every call finishes at once and returns a completed task. CreateFileAsync handles a clash by
	/// its option: FailIfExists throws, GenerateUniqueName counts up "name (2).ext", "name (3).ext"
	/// and so on to a free name, and every case but an existing file under OpenIfExists leaves an
	/// empty file.
	/// </summary>
	public enum CreationCollisionOption
	{
		GenerateUniqueName,
		ReplaceExisting,
		FailIfExists,
		OpenIfExists,
	}

	public enum FileAccess
	{
		Read,
		ReadAndWrite,
	}

	public interface IFile
	{
		string Name { get; }
		string Path { get; }
		Task<Stream> OpenAsync(FileAccess fileAccess);
		Task DeleteAsync();
	}

	public interface IFolder
	{
		string Name { get; }
		string Path { get; }
		Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
	}

	public interface IFileSystem
	{
		IFolder LocalStorage { get; }
		Task<IFile> GetFileFromPathAsync(string path);
		Task<IFolder> GetFolderFromPathAsync(string path);
	}

	public static class FileSystem
	{
		public static IFileSystem Current { get; } = new DiskFileSystem();
	}

	internal class DiskFileSystem : IFileSystem
	{
		public IFolder LocalStorage => new DiskFolder(StubPackages.DeviceStorage.Folder);

		/// <summary>
		/// Null when no file is there.
		/// </summary>
		public Task<IFile> GetFileFromPathAsync(string path)
		{
			return Task.FromResult<IFile>(File.Exists(path) ? new DiskFile(path) : null);
		}

		/// <summary>
		/// Null when no folder is there.
		/// </summary>
		public Task<IFolder> GetFolderFromPathAsync(string path)
		{
			return Task.FromResult<IFolder>(Directory.Exists(path) ? new DiskFolder(path) : null);
		}
	}

	internal class DiskFolder : IFolder
	{
		public DiskFolder(string path)
		{
			Path = path;
		}

		public string Name => System.IO.Path.GetFileName(Path);

		public string Path { get; }

		public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
		{
			var path = System.IO.Path.Combine(Path, desiredName);
			if (File.Exists(path))
			{
				if (option == CreationCollisionOption.FailIfExists)
					throw new IOException("File already exists: " + path);
				if (option == CreationCollisionOption.GenerateUniqueName)
				{
					var stem = System.IO.Path.GetFileNameWithoutExtension(desiredName);
					var extension = System.IO.Path.GetExtension(desiredName);
					for (int i = 2; File.Exists(path); i++)
						path = System.IO.Path.Combine(Path, $"{stem} ({i}){extension}");
				}
			}
			if (option != CreationCollisionOption.OpenIfExists || !File.Exists(path))
				File.WriteAllBytes(path, new byte[0]);
			return Task.FromResult<IFile>(new DiskFile(path));
		}
	}

	internal class DiskFile : IFile
	{
		public DiskFile(string path)
		{
			Path = path;
		}

		public string Name => System.IO.Path.GetFileName(Path);

		public string Path { get; }

		public Task<Stream> OpenAsync(FileAccess fileAccess)
		{
			Stream stream = fileAccess == FileAccess.Read
				? File.OpenRead(Path)
				: new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite);
			return Task.FromResult(stream);
		}

		public Task DeleteAsync()
		{
			File.Delete(Path);
			return Task.CompletedTask;
		}
	}
}
