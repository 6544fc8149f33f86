using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Velnotia;
using System.Net;
using System.ComponentModel;
using UnityEngine.Networking;

public class AssetBundleManager : MonoBehaviour
{
	private const string BUNDLE_LIST_URL = "https://bundles.example";
	public const float DOWNLOAD_TIMEOUT = 15f;

	private const string BUNDLE_LIST_FILENAME = "velnotia_bundleList.json";
	public static AssetBundleManager Instance;

	public string LoadedBundleName { get; private set; }

	public static string BundleSceneName = string.Empty;

	private Dictionary<string, BundleItem> _availableBundles = new Dictionary<string, BundleItem>();

	private string _bundleListPath;

	private BundleDonwloadCallbacks _actions;

	private float _downloadProgress;
	private bool _isDownloading;
	private WebClient _client;
	private AsyncCompletedEventArgs _downloadCompletedEvent;
	private bool _downloadCompleted;
	private string _currentBundle;

	private float _timePassed;

	private AssetBundle _loadedBundle;




	private void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);

		_bundleListPath = FileUtils.ToUnix(Application.persistentDataPath + "/" + BUNDLE_LIST_FILENAME);
	}

	void Start()
	{
		LoadedBundleName = string.Empty;

		Debug.Log("Path: " + _bundleListPath);
		Debug.Log("Url: " + BundleListUrl);

		LoadSavedBundles();
		LoadRemoteBundleList();

#if UNITY_EDITOR
		TestSave();
#endif
	}

	private void TestSave()
	{
		var mirrors = new[]
		{
			"http://labs.example/data/cheetah/bundles",
			"http://content.example/data/cheetah/bundles"
		};

		var bundle = new BundleItem("snowscene", "http://labs.example/data/cheetah/bundles");
		bundle.mirrors = mirrors;
		var list = new AssetBundleList();
		list.bundles.Add(bundle);

		var path = Application.dataPath + "/bundleListNew.json";
		path = FileUtils.ToUnix(path);
		FileUtils.ObjToJsonFile(list, path);
	}

	void Update()
	{
		if (_isDownloading)
		{
			_actions.OnUpdateProgress(_downloadProgress);
		}

		if (_downloadCompleted)
		{
			_downloadCompleted = false;
			if (_client != null)
			{
				_client.Dispose();
				_client = null;
			}
			CheckDownloadCompleted();
		}
	}

	public void OnDestroy()
	{
		if (_client != null)
		{
			_client.CancelAsync();
		}
	}

	private void CheckDownloadCompleted()
	{
		Debug.Log("Download COMPLETED CALLBACK");

		if (_downloadCompletedEvent == null)
		{
			return;
		}

		if (_downloadCompletedEvent.Error != null && !_downloadCompletedEvent.Cancelled)
		{
			Debug.LogError(_downloadCompletedEvent.Error.Message);
			_actions.OnDownloadFailed();
		}
		else if (_downloadCompletedEvent.Cancelled)
		{
			_actions.OnDownloadCancelled();
			Debug.Log("Download cancelled");
		}
		else if (BundleUtils.TryValidateBundle(_currentBundle))
		{
			_actions.OnDownloadFinished();
		}
		else
		{
			_actions.OnDownloadFailed();
		}

		_actions = null;
	}

	private void LoadSavedBundles()
	{
		if (!FileUtils.FileExists(BundleListPath))
		{
			return;
		}

		var lastBundleList = FileUtils.JsonFileToObject<AssetBundleList>(BundleListPath);

		if (lastBundleList == null || lastBundleList.bundles.Count == 0)
		{
			return;
		}

		foreach (var bundle in lastBundleList.bundles)
		{
			_availableBundles.Add(bundle.name, bundle);
		}
	}
	private void LoadRemoteBundleList()
	{
		StartCoroutine(DownloadBundleListRoutine());
	}

	private void ListDonwloadFailed()
	{
		Debug.LogError("List donwload failed");
	}

	private void ListDonwloaded(string downloadedJson)
	{
		var newBundleList = FileUtils.FromJson<AssetBundleList>(downloadedJson);

		if (newBundleList == null || newBundleList.bundles.Count == 0)
		{	
			Debug.LogError("Can't get asset bundle list or no bundles");
			return;
		}

		_availableBundles = new Dictionary<string, BundleItem>();

		foreach (var bundle in newBundleList.bundles)
		{
			_availableBundles.Add(bundle.name, bundle);
		}

		FileUtils.ObjToJsonFile(newBundleList, BundleListPath);
		Debug.Log("Bundle list updated");

		Debug.Log(newBundleList);
	}

	private IEnumerator DownloadBundleListRoutine()
	{
		float timePassed = 0f;

		using var www = UnityWebRequest.Get(BundleListUrl);
		www.Send();

		while (!www.isDone)
		{
			timePassed += Time.deltaTime;
			if (timePassed > DOWNLOAD_TIMEOUT)
			{
				Debug.Log("Download timeout");

				ListDonwloadFailed();
				yield break;
			}

			yield return null;
		}

		if (www.isError)
		{
			ListDonwloadFailed();
		}
		else
		{
			ListDonwloaded(www.downloadHandler.text);
		}
	}

	public bool BundleExistsAndValid(string bundle)
	{
		return BundleUtils.BundleExistsAndValid(bundle);
	}

	public bool BundleCanBeDownloaded(string bundle)
	{
		return _availableBundles.ContainsKey(bundle);
	}

	public string BundleListUrl
	{
		get { return BUNDLE_LIST_URL + "/" + Application.bundleIdentifier; }
	}

	public string BundleListPath
	{
		get { return _bundleListPath; }
	}

	public void DownloadBundle(string name, BundleDonwloadCallbacks actions)
	{
		if (!BundleCanBeDownloaded(name))
		{
			Debug.Log("This bundle can't be downloaded");
			return;
		}

		if (!actions.Valid())
		{
			Debug.LogError("One of actions is null");
			return;
		}

		_actions = actions;

		_downloadProgress = 0f;

		var bundle = _availableBundles[name];

		StartCoroutine(StartDownload(bundle));
	}

	private IEnumerator StartDownload(BundleItem bundle)
	{
		_isDownloading = true;
		_timePassed = 0f;

		string bundleUrl = BundleUtils.GetBundleUrl(bundle);

		string descriptorUrl = BundleUtils.GetBundleDescriptorUrl(bundle);
		using UnityWebRequest www = UnityWebRequest.Get(descriptorUrl);

		Debug.Log("Downloading bundle desc from " + descriptorUrl);

		var operation = www.Send();
		while (!operation.isDone)
		{
			_timePassed += Time.deltaTime;

			if (!_isDownloading)
			{
				yield break;
			}

			if (_timePassed > DOWNLOAD_TIMEOUT)
			{
				Debug.LogError("Descriptor download timeout");
				_isDownloading = false;
				_actions.OnDownloadFailed();
				yield break;
			}

			yield return null;
		}

		if (!_isDownloading)
		{
			yield break;
		}

		if (www.isError)
		{
			Debug.LogError("Error donwloading bundle desc." + www.error);
			_isDownloading = false;
			_actions.OnDownloadFailed();
		}
		else
		{
			string json = www.downloadHandler.text;

			Debug.Log("Downloaded desc json: " + json);

			var desc = FileUtils.FromJson<BundleDescriptor>(json);
			if (desc == null || desc.IsEmpty())
			{
				_isDownloading = false;
				_actions.OnDownloadFailed();
				yield break;
			}

			BundleUtils.SaveBundleDescriptor(bundle.name, desc);
			_currentBundle = bundle.name;

			_client = new WebClient();
			_client.DownloadFileCompleted += DownloadFileCompleted;
			_client.DownloadProgressChanged += DownloadProgressCallback;

			string path = BundleUtils.GetBundlePath(bundle.name);
			_client.DownloadFileAsync(new System.Uri(bundleUrl), path);
		}
	}

	public void CancelDownload()
	{
		if (_client != null)
		{
			_client.CancelAsync();
			_client.Dispose();
			_client = null;
		}
	}

	public void LoadBundle(string name)
	{
		_loadedBundle = BundleUtils.GetBundle(name);

		if (_loadedBundle == null)
		{
			LoadedBundleName = string.Empty;
			Debug.LogError("Can't load bundle [" + name + "]");
			return;
		}

		var paths = _loadedBundle.GetAllScenePaths();
		BundleSceneName = System.IO.Path.GetFileNameWithoutExtension(paths[0]);

		LoadedBundleName = name;

		Debug.Log("Bundle Manager: bundle: [" + name + "] , scene: [" + BundleSceneName + "]");
	}

	public void UnloadBundle()
	{
		if (_loadedBundle != null)
		{
			Debug.Log("Unloading [" + LoadedBundleName + "] bundle");
			_loadedBundle.Unload(true);
		}

		_loadedBundle = null;

		_currentBundle = string.Empty;
		BundleSceneName = string.Empty;
		LoadedBundleName = string.Empty;
	}

	private void DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
	{
		Debug.Log("---------- COMPLETED");

		_downloadCompletedEvent = e;
		_downloadCompleted = true;

		_isDownloading = false;
	}

	private void DownloadProgressCallback(object sender, DownloadProgressChangedEventArgs e)
	{
		_downloadProgress = e.ProgressPercentage / 100f;
	}

	public bool BundleLoaded()
	{
		return _loadedBundle != null;
	}
}
