/*
 * Receives download and install progress callbacks for apps promoted by ads. Each state only
 * writes a fixed log message. None of the byte counts, file names or app names passed in are used,
 * and no state is changed.
 */
using ByteDance.Union;
using UnityEngine;

namespace TaltaNex
{
    public sealed class AppDownloadListener : IAppDownloadListener
    {
        /// <summary>
        /// Private and never read inside this class. It only gives this listener the same
        /// SDKMgr-taking constructor as the other ad listeners.
        /// </summary>
        private SDKMgr _sdkMgr;

        public AppDownloadListener(SDKMgr sdkMgr)
        {
            _sdkMgr = sdkMgr;
        }

        public void OnIdle()
        {
        }

        public void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载中，点击下载区域暂停");
        }

        public void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName)
        {
            Debug.Log("下载暂停，点击下载区域继续");
        }

        public void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName)
        {
            // A failure is logged at error level. Nothing here retries the download or tells
            // SDKMgr about it.
            Debug.LogError("下载失败，点击下载区域重新下载");
        }

        public void OnDownloadFinished(long totalBytes, string fileName, string appName)
        {
            Debug.Log("下载完成");
        }

        public void OnInstalled(string fileName, string appName)
        {
            Debug.Log("安装完成，点击下载区域打开");
        }
    }
}
