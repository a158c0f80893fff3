// Stand-in for the MSXML 6 COM interface ServerXMLHTTP60 (not the real interop). It is only the
// interface the caller casts the COM object to; no class here implements it.
namespace MSXML2
{
    public interface ServerXMLHTTP60
    {
        void open(string bstrMethod, string bstrUrl, object varAsync, object bstrUser, object bstrPassword);
        void setTimeouts(int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout);
        void send(object varBody);
        int status { get; }
        string responseText { get; }
    }
}
