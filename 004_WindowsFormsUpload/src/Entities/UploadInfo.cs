/*
 * Groups what one upload needs: source and target names, the signature and its time, the SDK
 * client, and the progress bar with its update delegate, value and type.
 */
using System;
using System.Windows.Forms;
using WindowsFormsUpload.Interfaces;

namespace WindowsFormsUpload.Entities
{
    public class UploadInfo
    {
        public string SourceObject { get; set; }
        public string TargetObject { get; set; }

        public string Signature { get; set; }

        public string SignatureTime { get; set; }

        public DsAliyunSDK OssClient { get; set; }

        public UploadUiAsyncInfo UiAsyncInfo { get; set; }
    }

    public class UploadUiAsyncInfo
    {
        public ProgressBar Pb { get; set; }

        public DelegateUtil.DeleUpdateProgressEx UpdateProgress { get; set; }

        public int Value { get; set; }

        public int Type { get; set; }
    }
}
