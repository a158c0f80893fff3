/*
 * Plain data holder for one progress message: a byte count, a speed, and the identifying strings
 * (thread tag, file name, resource type, extra parameter) that the progress listener fills in and
 * passes to its subscriber. Each property reads or writes its backing field with no checks.
 */
namespace LorreLix.MutThreadDownLoadFile
{
    public class DownMsg
    {
        string _tag;
        long _size;
        float _speed;
        string _strfilename;
        string _strResType;
        string _AppendParam;

        public string tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public long size
        {
            get { return _size; }
            set { _size = value; }
        }

        public float speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public string strfilename
        {
            get { return _strfilename; }
            set { _strfilename = value; }
        }

        public string strResType
        {
            get { return _strResType; }
            set { _strResType = value; }
        }

        public string AppendParam
        {
            get
            {
                return _AppendParam;
            }

            set
            {
                _AppendParam = value;
            }
        }
    }
}
