/*
 * Drives the download-and-play window for the single bundle named by bundleName through
 * AssetBundleManager. Opening checks the disk first and skips the window when a valid copy exists;
 * otherwise OpenWindow shows either the download or the error widgets. StartDownload hands four
 * callbacks to the manager, which invokes them from its Update loop and coroutines on the main
 * thread. Each callback puts the five widgets into one state.
 */
using UnityEngine;
using Velnotia;

public class LoadSceneUI : MonoBehaviour 
{
	public static LoadSceneUI Instance;

	const string bundleName = "snowscene";

	private string _dir;

	//обекты реализуют виджет загрузки бандла в игру
	public GameObject BundleLoadWindow;
	public GameObject progressSlider;
	public GameObject downloadBtn;
	public GameObject playBtn;
	public GameObject cancelBtn;
	public GameObject errorMsg;

	void Awake()
	{
		// The last instance to run Awake becomes Instance.
		Instance=this;
	}


	#region launch game levels

	//закрытие окна виджета
	public void CloseWindow()
	{
		// Only cancels an active download; the window's visibility is left unchanged here.
		AssetBundleManager.Instance.CancelDownload();
	}

	//открытие окна виджета
	public void OpenLoadWindow()
	{
		AssetBundleManager am = AssetBundleManager.Instance;
		
		if (am.BundleExistsAndValid(bundleName))
		{
			CanvasController.Instance.SetTakeToWinter(true);
		}
		else
		{
			BundleLoadWindow.SetActive(true);
			OpenWindow();
		}
	}

	public void HideLoadWindow()
	{
		BundleLoadWindow.SetActive(false);
		CanvasController.Instance.SetTakeToWinter(false);
	}

	public void OpenWindow()
	{
		AssetBundleManager am = AssetBundleManager.Instance;

		if (am.BundleExistsAndValid(bundleName))
		{
			progressSlider.SetActive(false);
			downloadBtn.SetActive(false);
			playBtn.SetActive(true);
			cancelBtn.SetActive(false);
			errorMsg.SetActive(false);
		}
		else if (am.BundleCanBeDownloaded(bundleName))
		{
			progressSlider.SetActive(false);
			downloadBtn.SetActive(true);
			playBtn.SetActive(false);
			cancelBtn.SetActive(false);
			errorMsg.SetActive(false);
		}
		else
		{
			// Only the error is switched on; the other widgets keep whatever state they had.
			errorMsg.SetActive(true);
		}
	}

	private void UpdateProgress(float progress)
	{
		// progress arrives as a 0 to 1 fraction; for example, 45 percent from the web client
		// becomes 0.45.
		progressSlider.GetComponent<ProgressBarGradient>().SetProgress(progress);
	}

	public void CancelDownload()
	{
		AssetBundleManager.Instance.CancelDownload();
	}

	private void DonwloadFinished()
	{
		AssetBundleManager am = AssetBundleManager.Instance;
		// Rechecks the files on disk instead of relying on the finished callback alone.
		if (am.BundleExistsAndValid(bundleName))
		{
			progressSlider.SetActive(false);
			downloadBtn.SetActive(false);
			playBtn.SetActive(true);
			cancelBtn.SetActive(false);
			errorMsg.SetActive(false);
		}
		else
		{
			progressSlider.SetActive(false);
			downloadBtn.SetActive(false);
			playBtn.SetActive(false);
			cancelBtn.SetActive(false);
			errorMsg.SetActive(true);
		}
	}

	private void DonwloadCancelled()
	{
		Debug.Log("Download cancelled");
		progressSlider.SetActive(false);
		downloadBtn.SetActive(true);
		playBtn.SetActive(false);
		cancelBtn.SetActive(false);
		errorMsg.SetActive(false);
	}

	private void DownloadFailed()
	{
		Debug.Log("Download failed");
		progressSlider.SetActive(false);
		downloadBtn.SetActive(false);
		playBtn.SetActive(false);
		cancelBtn.SetActive(false);
		errorMsg.SetActive(true);
	}

	public void StartDownload()
	{
		// The widgets switch to the downloading view before the request. If DownloadBundle returns
		// early because the bundle is not in the available list, no callback runs and this view
		// stays.
		downloadBtn.SetActive(false);
		progressSlider.SetActive(true);
		cancelBtn.SetActive(true);
		playBtn.SetActive(false);
		errorMsg.SetActive(false);

		var callbacks = new BundleDonwloadCallbacks(
			progress => UpdateProgress(progress), 
			() => DonwloadFinished(),
			() => DonwloadCancelled(),
			() => DownloadFailed());

		AssetBundleManager.Instance.DownloadBundle(bundleName, callbacks);
	}

	public void PlayBtn()
	{
		LoadingSceneController.LoadBundle(bundleName);
	}
	#endregion
}
