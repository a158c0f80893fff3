/*
 * Raises an event for each download step and, before a download starts, accepts it under its
 * suggested file name.
 */
using CefSharp;
using CefSharp.Enums;
using System;

namespace RalvaRia.CalteLor.Hander
{
    public class DownloadHandler : IDownloadHandler
    {
        public event EventHandler<DownloadItem> OnBeforeDownloadFired;

        public event EventHandler<DownloadItem> OnDownloadUpdatedFired;

        public void OnBeforeDownload(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {
            this.OnBeforeDownloadFired?.Invoke(this, downloadItem);

            // The callback is used once and then disposed by the using block; showDialog true lets
            // the user confirm or change the save location.
            if (!callback.IsDisposed)
            {
                using (callback)
                {
                    callback.Continue(downloadItem.SuggestedFileName, showDialog: true);
                }
            }
        }

        public void OnDownloadUpdated(IWebBrowser chromiumWebBrowser, IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {
            this.OnDownloadUpdatedFired?.Invoke(this, downloadItem);
        }
    }
}
