using System.IO;
using Game.Code.Core.AppData;

/// <summary>
/// Files in the application's data folder.
/// </summary>
public static class FileIO
{
	public static void SaveToFile(byte[] data, string fileName)
	{
		Directory.CreateDirectory(Folder);
		File.WriteAllBytes(Path.Combine(Folder, fileName), data);
	}

	/// <summary>A missing file reads as no bytes.</summary>
	public static byte[] ReadFromFile(string fileName)
	{
		string path = Path.Combine(Folder, fileName);
		return File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
	}

	/// <summary>The folder ApplicationData caches when it initialises.</summary>
	private static string Folder
	{
		get { return ApplicationData.persistentDataPath; }
	}
}
