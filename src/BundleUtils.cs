/*
 * Keeps each bundle as two files in a Bundles folder under the persistent data path: the bundle
 * itself and a JSON descriptor holding its expected MD5 hash. Download URLs follow the same naming
 * under a bundle entry's base URL. A bundle is usable only when both files exist and the
 * descriptor's DownloadedCompletely flag is set. Only TryValidateBundle sets that flag, and only
 * after the file's MD5 matches.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class BundleUtils
{
    public const string BUNDLE_EXT = ".bundle";
    public const string BUNDLE_DESC_EXT = ".desc";
    public const string SEPARATOR = "/";

    private static string _bundlesDir;

	const bool DEBUG_ON = true;

	/// <summary>
	/// Runs once before first use, so every path helper can assume the folder exists; backslashes
	/// become slashes to match SEPARATOR.
	/// </summary>
	static BundleUtils()
	{
		var path = Application.persistentDataPath + "/Bundles";
		path = path.Replace('\\', '/');
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		_bundlesDir = path;

		Debug.Log("Bundles path: " + _bundlesDir);
	}

	public static bool BundleExists(string bundle)
	{
		return File.Exists(GetBundlePath(bundle)) && 
		       File.Exists(GetBundleDescriptorPath(bundle));
	}

	public static bool BundleExistsAndValid(string bundle)
	{
		var desc = GetBundleDesc(bundle);

		return BundleExists(bundle) && 
		       desc != null &&
		       desc.DownloadedCompletely;
	}

	public static BundleDescriptor GetBundleDesc(string bundleName)
	{
		var descPath = GetBundleDescriptorPath(bundleName);
		if (!File.Exists(descPath))
		{
			return null;
		}

		var desc = FileUtils.JsonFileToObject<BundleDescriptor>(descPath);
		if (desc == null || desc.IsEmpty())
		{
			return null;
		}

		return desc;
	}

	public static void SaveBundleDescriptor(string bundle, BundleDescriptor decsriptor)
	{
		string path = GetBundleDescriptorPath(bundle);
		FileUtils.ObjToJsonFile(decsriptor, path);
	}

	/// <summary>
	/// For "snowscene" this gives &lt;Bundles folder&gt;/snowscene.bundle; GetBundleDescriptorPath
	/// differs only in the .desc extension.
	/// </summary>
	public static string GetBundlePath(string bundle)
	{
		return _bundlesDir + SEPARATOR + bundle + BUNDLE_EXT;
	}

	public static string GetBundleDescriptorPath(string bundle)
	{
		return _bundlesDir + SEPARATOR + bundle + BUNDLE_DESC_EXT;
	}

	public static AssetBundle GetBundle(string bundle)
	{
		string path = GetBundlePath(bundle);
		if (!File.Exists(path))
		{
			return null;
		}

		var desc = GetBundleDesc(bundle);
		if (desc == null || desc.IsEmpty() || !desc.DownloadedCompletely)
		{
			return null;
		}

		return AssetBundle.LoadFromFile(path);
	}

	public static bool TryValidateBundle(string bundle)
	{
		var path = GetBundlePath(bundle);

		var desc = GetBundleDesc(bundle);
		if (desc == null)
		{
			Debug.LogError("BudnleUtils: no descriptor found to validate");
			return false;
		}

		string hash = GetMD5HashFromFile(path);
		// Both sides are lowercase hex, so a descriptor written with uppercase digits still
		// matches.
		bool hashesSame = hash.Equals(desc.Md5Hash.ToLower());

		if (!hashesSame)
		{
			return false;
		}

		// Saving the flag lets BundleExistsAndValid and GetBundle accept the file later without
		// hashing it again.
		desc.DownloadedCompletely = true;
		SaveBundleDescriptor(bundle, desc);
		return true;
	}

	public static string GetMD5HashFromFile(string path)
	{
		using (var md5 = new MD5CryptoServiceProvider())
		{
			using (var stream = new BufferedStream(File.OpenRead(path)))
			{
				byte[] hash = md5.ComputeHash(stream);
				var sb = new StringBuilder();
				for (int i = 0; i < hash.Length; i++)
				{
					// Each byte becomes two lowercase hex digits, so the 16-byte MD5 gives a
					// 32-character string; for example, byte 10 becomes "0a".
					sb.Append(hash[i].ToString("x2"));
				}

				return sb.ToString().ToLower();
			}
		}
	}

    public static void Deletebundle(string bundle)
    {
        string path = GetBundlePath(bundle);

        File.Delete(path);
    }

	public static void DeleteBundleWidthDesc(string bundle)
	{
		string bundlePath = GetBundlePath(bundle);
		string descriptorPath = GetBundleDescriptorPath(bundle);

		// Removing the descriptor first means a failed bundle delete still leaves BundleExists
		// false.
		File.Delete(descriptorPath);
		File.Delete(bundlePath);
	}

	public static string GetBundleUrl(BundleItem item)
	{
		// Uses the same naming as the local file under the entry's base URL, for example base +
		// "/snowscene.bundle".
		string url = item.url + SEPARATOR + item.name + BundleUtils.BUNDLE_EXT;
		return url;
	}

	public static string GetBundleDescriptorUrl(BundleItem item)
	{
		string url = item.url + SEPARATOR + item.name + BundleUtils.BUNDLE_DESC_EXT;
		return url;
	}
}
