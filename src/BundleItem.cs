/*
 * Serializable bundle entry with a name, a base URL that download addresses are built from by
 * appending the name, and an optional mirrors array that ToString lists one per line.
 */
using System;

[Serializable]
public class BundleItem
{
	public string name;
	public string url;
	public string[] mirrors;

	public BundleItem() {}
	public BundleItem(string bundleName, string bundleUrl) 
	{
		name = bundleName;
		url = bundleUrl;
	}

	public override string ToString()
	{
		string mirrorsStr = string.Empty;

		if (mirrors != null)
		{
			foreach (var mirror in mirrors)
			{
				mirrorsStr += mirror + "\n";
			}
		}

		return "Name: [" + name + "], Url: [" + url + "], mirrors: \n" + mirrorsStr;
	}
}
