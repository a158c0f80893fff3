using CefSharp;
using RalvaRia.ObteRix;
using System;
using System.IO;
using System.Net;
using System.Web;

namespace RalvaRia.CalteLor.Hander
{
    /// <summary>
    /// Serves page resources from in-memory streams keyed by relative path; rootFolder is used only
    /// to keep requested paths inside bounds, and no file is opened from disk.
    /// </summary>
    public class ZipStreamHandle : ISchemeHandlerFactory
    {
        /// <summary>
        /// The root folder
        /// </summary>
        public string rootFolder;

        /// <summary>
        /// Default page, note that you can include query strings (eg. homepage.html?foo=bar)
        /// </summary>
        public string defaultPage;

        /// <summary>
        /// If null then scheme names are ignored, otherwise requests for this scheme name are served
        /// </summary>
        public string schemeName;

        /// <summary>
        /// If null then host names are ignored, otherwise this value must match Request.Url.Host for resources to be returned
        /// </summary>
        public string hostName;

        /// <summary>
        /// Specify FileShare level, the default is FileShare.Read, however you may wish to allow a share mode 
        /// </summary>
        public FileShare resourceFileShare;

        public string ZipName;

        public ZipStreamHandle(string rootFolder, string schemeName = null, string hostName = null, string zipName = "", string defaultPage = "index.html", FileShare resourceFileShare = FileShare.Read)
        {
            // Made absolute so the StartsWith containment test in Create compares like with like.
            this.rootFolder = Path.GetFullPath(rootFolder);
            this.defaultPage = defaultPage;
            this.schemeName = schemeName;
            this.hostName = hostName;
            this.resourceFileShare = resourceFileShare;
            this.ZipName = zipName;
            //Don't throw an exception if folder doesn't exist, this saves the user having to catch 
            //a concurrent exception when he hasn't checked the folder exists already. Also means
            //we can adjust the folder at run time and have future call use the new folder
            if (!Directory.Exists(this.rootFolder))
            {
                // Only logged, because resources come from the stream dictionary, not this folder.
                InfoLog.write("页面资源目录不存在", true);
            }
        }

        /// <summary>
        /// Get the Resource IRequestHandler for the specified request, return null if
        /// the default handling should be used the framwork will then try and resolve from
        /// the local file system
        /// </summary>
        /// <param name="browser">The browser</param>
        /// <param name="frame">The frame</param>
        /// <param name="schemeName">Scheme</param>
        /// <param name="request">The request</param>
        /// <returns>Returns null if the default handling should be used</returns>
        IResourceHandler ISchemeHandlerFactory.Create(IBrowser browser, IFrame frame, string schemeName, IRequest request)
        {
            try
            {
                //Check if a specific schemeName has been specified in the CefCustomScheme attribte 
                if (this.schemeName != null && !schemeName.Equals(this.schemeName, StringComparison.OrdinalIgnoreCase))
                {
                    // Comparison ignores case; any mismatch gives 404.
                    InfoLog.write("请求的SCHEME(" + schemeName + ")与指定的(" + this.schemeName, true);
                    return ResourceHandler.ForErrorMessage(string.Format("Request Scheme {0} does not match specified schemeName {1}", schemeName, this.schemeName), HttpStatusCode.NotFound);
                }
                //Check if a specific hostName has been specified 
                var uri = new Uri(request.Url);
                if (hostName != null && !uri.Host.Equals(hostName, StringComparison.OrdinalIgnoreCase))
                {
                    InfoLog.write("请求的域名(" + uri.Host + ")与指定的(" + hostName, true);
                    return ResourceHandler.ForErrorMessage(string.Format("Request host {0} does not match specified hostName {1}", uri.Host, hostName), HttpStatusCode.NotFound);
                }
                // Drops the leading slash, so "/a%20b/x.js" becomes "a b/x.js", the form used as
                // the stream dictionary key.
                var localPath = HttpUtility.UrlDecode(uri.AbsolutePath).Substring(1);
                //If path is not empty, then we'll treat it as relative to the rootfolder
                if (string.IsNullOrEmpty(localPath))
                {
                    // An empty path ("/") maps to defaultPage, which then also has to exist as a
                    // dictionary key.
                    localPath = defaultPage;
                }
                // GetFullPath collapses "..", so "../../x" resolves outside rootFolder and fails
                // the check below.
                var absoluteFilePath = WebUtility.UrlDecode(Path.GetFullPath(Path.Combine(rootFolder, localPath)));
                //Compare the root of the two paths, the browser could try and figure out the relative path root/../../../file.txt
                if (absoluteFilePath.StartsWith(rootFolder, StringComparison.OrdinalIgnoreCase))
                {
                    var mimeType = ResourceHandler.GetMimeType(Path.GetExtension(absoluteFilePath));
                    Stream fileStream = null;
                    // The key is the decoded relative path with whatever slashes the URL used; if
                    // it is missing, fileStream stays null.
                    ObvoTor.StaticVariableEnum.dicStream.TryGetValue(localPath, out fileStream);
                    // autoDisposeStream false leaves the stream open so it can serve later
                    // requests; it stays owned by the dictionary.
                    return ResourceHandler.FromStream(fileStream, mimeType, false);
                }
                // Reached only when the resolved path leaves rootFolder.
                InfoLog.write("越权访问资源目录(" + absoluteFilePath, true);
                return ResourceHandler.ForErrorMessage("Request for "+ absoluteFilePath, HttpStatusCode.NotFound);
            }
            catch (Exception e)
            {
                // Any failure, such as a malformed URL, is logged and answered with 417 instead of
                // reaching CefSharp.
                InfoLog.write("打开页面失败："+e.Message+"=="+e.StackTrace, true);
                return ResourceHandler.ForErrorMessage("打开页面失败",HttpStatusCode.ExpectationFailed);
            }
        }
    }
}
