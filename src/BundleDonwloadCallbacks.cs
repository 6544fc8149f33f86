using System;

/// <summary>
/// What a bundle download reports back to: its progress (0..1), and whether it finished, was
/// cancelled or failed.
/// </summary>
public class BundleDonwloadCallbacks
{
    public readonly Action<float> OnUpdateProgress;
    public readonly Action OnDownloadFinished;
    public readonly Action OnDownloadCancelled;
    public readonly Action OnDownloadFailed;

    public BundleDonwloadCallbacks(Action<float> onUpdateProgress, Action onDownloadFinished,
        Action onDownloadCancelled, Action onDownloadFailed)
    {
        OnUpdateProgress = onUpdateProgress;
        OnDownloadFinished = onDownloadFinished;
        OnDownloadCancelled = onDownloadCancelled;
        OnDownloadFailed = onDownloadFailed;
    }

    /// <summary>
    /// AssetBundleManager refuses a download whose callbacks are not all set.
    /// </summary>
    public bool Valid()
    {
        return OnUpdateProgress != null && OnDownloadFinished != null &&
               OnDownloadCancelled != null && OnDownloadFailed != null;
    }
}
