/*
 * Serializable list of bundle entries; ToString joins each entry's text after a "Bundles:" header,
 * one per line.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AssetBundleList
{
	public List<BundleItem> bundles;

	public AssetBundleList()
	{
		bundles = new List<BundleItem>();
	}

	public override string ToString()
	{
		string str = "Bundles:";
		foreach (var bundle in bundles)
		{
			str += "\n" + bundle.ToString();
		}

		return str;
	}
}
