// 007's DownParamModel.cs (built in this library) names the listener as
// MutThreadDownLoadFile.DownloadProgressListener; this alias points that name at the namespace.
global using MutThreadDownLoadFile = LorreLix.MutThreadDownLoadFile;
