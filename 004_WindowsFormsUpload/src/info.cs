/*
 * Plain holder for the four strings that InitUpLoad.GetSingnatrue returns: the signature, its
 * time, the source path and the target path, all empty by default.
 */
using Newtonsoft.Json;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Windows.Forms;
using WindowsFormsUpload.Globals;
using WindowsFormsUpload.Interface;
using WindowsFormsUpload.Interfaces;

namespace WindowsFormsUpload
{
    public class info
    {
       public  string perSingnatrue = "";
     public  string perSingnatruetime = "";
      public  string sourcePath = "";
        public  string tagetPath = "";
    }
}
