/*
 * Static helpers for the PowerPoint add-in, grouped around a few data paths. Text is put into wire
 * form by ObjectToJson, then strTobase64, then GZipCompressString. That chain (JSON, Base64, gzip,
 * Base64) encodes the command-line argument in StartExe, the result of SetParameterModel and the
 * UDP payload in SendMsg, and GZipDecompressString, Base64ToStr and Serializerjson are the reverse
 * steps. Other methods do the following: read and delete custom XML parts of the active
 * presentation; write decoded or composed images and decoded files under new GUID names in the
 * Temp folder; find or bring forward running processes; and build OSS upload signatures. The
 * shared state lives in static settings such as UserInfo, SystemConfigInfo, StaticParam and
 * Globals.ThisAddIn, which are read at call time, and TransExpV2 keeps a compiled delegate for
 * each type pair.
 */
using System;                                                                                       //1
using System.Collections.Generic;                                                                   //1
using System.Drawing;                                                                               //1
using System.IO;                                                                                    //1
using System.Net.NetworkInformation;                                                                //1
using System.Net.Sockets;                                                                           //1
using System.Security.Cryptography;                                                                 //1
using System.Text;                                                                                  //1
using System.Text.RegularExpressions;                                                               //1
using System.Threading;                                                                             //1
using System.Windows.Forms;                                                                         //1
using System.Xml;                                                                                   //1
using LessonPreparationToolAddIn.ObvoTor;                                                          //1
using LessonPreparationToolAddIn.Model.UdpModel;                                                    //1
using LessonPreparationToolAddIn.Model;                                                             //1
using LessonPreparationToolAddIn.UDPHandler;                                                        //1
using LessonPreparationToolAddIn.UDPHandler.UDPProtocol;                                            //1
using Microsoft.Office.Core;                                                                        //1
using Microsoft.Office.Interop.PowerPoint;                                                          //1
using Microsoft.Win32;                                                                              //1
using Newtonsoft.Json;                                                                              //1
using System.Diagnostics;                                                                           //1
using System.Linq;                                                                                  //1
using System.Linq.Expressions;                                                                      //1
using System.Reflection;                                                                            //1
using System.Runtime.CompilerServices;                                                              //1
using System.Runtime.InteropServices;                                                               //1
using System.Runtime.Serialization.Json;                                                            //1

namespace LessonPreparationToolAddIn.ObteRix                                                         //2
{                                                                                                   //3
  public class StaticFunctionHelper                                                                 //4
  {                                                                                                 //5
    [DllImport("user32.dll", EntryPoint = "OpenIcon")]                                              //6
    private static extern bool OpenIcon(IntPtr hWnd);                                               //7

    /// <summary>
    /// HandleProcess calls this to learn whether the target window is minimized, and the answer
    /// picks which of its two ShowWindowAsync commands is sent.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "IsIconic")]                                              //9
    private static extern bool IsIconic(IntPtr hWnd);                                               //10

    /// <summary>
    /// Makes the given window the foreground window. HandleProcess calls it only in the branch
    /// where the window was not minimized.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]                                   //12
    private static extern int SetForegroundWindow(IntPtr hWnd);                                     //13

    /// <summary>
    /// Takes a window handle and a Win32 show command. ShowWindowAsync posts the request to the
    /// thread that owns the window and returns without waiting, so a busy window in another process
    /// does not block the add-in's thread.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "ShowWindowAsync")]                                       //15
    private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);                           //16

    public static string publicKey = "PUBLIC_KEY_PLACEHOLDER";                                      //18

    /// <summary>
    /// Encrypts the UTF-8 bytes of strText with RSA using PKCS#1 v1.5 padding, because the false
    /// argument turns OAEP off. It then Base64-encodes the cipher bytes and percent-encodes every
    /// byte of that Base64 text through UrlEncode. strPublicKey must be an RSA key in the XML form
    /// that FromXmlString reads, and a malformed key throws CryptographicException. The plain text
    /// may be at most the key size in bytes minus 11, so a 1024-bit key allows 117 bytes and longer
    /// input throws. Nothing is caught here, so these exceptions reach the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //20
    public static string Encrypt(string strText, string strPublicKey)                               //21
    {                                                                                               //22
      RSACryptoServiceProvider rSACryptoServiceProvider = new RSACryptoServiceProvider();           //23
      rSACryptoServiceProvider.FromXmlString(strPublicKey);                                         //24
      // The limit above counts bytes, not characters: most CJK characters take three UTF-8 bytes
      // each, so a 1024-bit key holds far fewer of them than ASCII letters.
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strText);                                   //25
      // Base64 output can contain '+', '/' and '=', which carry meaning inside a URL query. That
      // is why the whole Base64 string is escaped before it is returned.
      return UrlEncode(Convert.ToBase64String(rSACryptoServiceProvider.Encrypt(bytes, false)));     //26
    }                                                                                               //27

    /// <summary>
    /// Percent-encodes every UTF-8 byte of str as '%' followed by the byte in lowercase hexadecimal
    /// from Convert.ToString(b, 16), and it does this for letters and digits too. Example: "A+"
    /// gives the bytes 0x41 and 0x2B, so the result is "%41%2b". An empty string gives an empty
    /// result, and a null str makes GetBytes throw ArgumentNullException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //29
    public static string UrlEncode(string str)                                                      //30
    {                                                                                               //31
      StringBuilder stringBuilder;                                                                  //32
      stringBuilder = new StringBuilder();                                                          //33
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);                                       //34
      for (int i = 0; i < bytes.Length; i++)                                                        //35
        stringBuilder.Append(@"%" + Convert.ToString(bytes[i], 16));                                //36
      return stringBuilder.ToString();                                                              //37
    }                                                                                               //38

    /// <summary>
    /// Reports whether at least one process named CefDSWeb is running. StartExe launches an
    /// executable of that name, and this is the process the check finds. Any error while listing
    /// processes is logged and reported as false, the same answer as when none is running.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //40
    public static bool CheckToolBrowser()                                                           //41
    {                                                                                               //42
      bool result = false;                                                                          //43
      try                                                                                           //44
      {                                                                                             //45
        // GetProcessesByName compares the name without the .exe extension and ignores case. An
        // empty array means no match.
        Process[] processesByName = Process.GetProcessesByName("CefDSWeb");                        //46
        if (processesByName.Length != 0)                                                            //47
        {                                                                                           //48
          result = true;                                                                            //49
        }                                                                                           //50
      }                                                                                             //51
      catch (Exception ex)                                                                          //52
      {                                                                                             //53
        // Only the exception message is logged, without the stack trace, and result stays false.
        InfoLog.write(ex.Message, true);                                                            //54
      }                                                                                             //55
      return result;                                                                                //56
    }                                                                                               //57

    /// <summary>
    /// Removes from the active presentation every custom XML part in which SelectSingleNode("root")
    /// finds a node, which is the same test ReadXMLPart uses to locate its part. Returns true when
    /// the loop finishes. Any exception, for example when no presentation is open, returns false
    /// without logging, and parts already deleted by then stay deleted.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //59
    public static bool DeleteXMLPart()                                                              //60
    {                                                                                               //61
      bool result = false;                                                                          //62
      try                                                                                           //63
      {                                                                                             //64
        // The collection is 1-based and indexes shift down after a Delete, so the loop walks from
        // Count down to 1; counting upward would skip the part that moves into the freed slot.
        // Example: with three parts where parts 1 and 2 match, the loop checks 3, then deletes 2,
        // then deletes 1, and no index moves under it.
        for (int i = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.Count; i > 0; i--) //65
        {                                                                                           //66
          CustomXMLPart customXMLPart = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts[i]; //67
          // Parts without a root node return null here and are left in place.
          if (customXMLPart.SelectSingleNode("root") != null)                                       //68
          {                                                                                         //69
            customXMLPart.Delete();                                                                 //70
          }                                                                                         //71
        }                                                                                           //72
        result = true;                                                                              //73
      }                                                                                             //74
      catch (Exception)                                                                             //75
      {                                                                                             //76
        result = false;                                                                             //77
      }                                                                                             //78
      return result;                                                                                //79
    }                                                                                               //80

    /// <summary>
    /// Finds the first custom XML part that has a "root" node and reads that node's attribute named
    /// custom, matched without regard to case. The value must have the form key___text. The piece
    /// before the first "___" must be a key of StaticParam.DirUploadInfo for the method to return
    /// true, and info is replaced with the piece after it. Example: "K7___abc" with K7 in the
    /// dictionary gives true and info "abc". With no matching part or attribute, false is returned
    /// and info keeps the value the caller passed in.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //82
    public static bool ReadXMLPart(ref string info)                                                 //83
    {                                                                                               //84
      bool result = false;                                                                          //85
      CustomXMLNode customXMLNode = null;                                                           //86
      try                                                                                           //87
      {                                                                                             //88
        // Office collections are 1-based, hence the bounds 1 to Count inclusive. The break keeps
        // customXMLNode at the first hit; without it, a later part with no root node would set it
        // back to null.
        for (int i = 1; i < Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts.Count + 1; i++) //89
        {                                                                                           //90
          customXMLNode = Globals.ThisAddIn.Application.ActivePresentation.CustomXMLParts[i].SelectSingleNode("root"); //91
          if (customXMLNode != null)                                                                //92
          {                                                                                         //93
            break;                                                                                  //94
          }                                                                                         //95
        }                                                                                           //96
        // No part has a root node, so the method returns false at once and info is untouched.
        if (customXMLNode == null)                                                                  //97
        {                                                                                           //98
          return result;                                                                            //99
        }                                                                                           //100
        // If more than one attribute matches, each one overwrites info, so the last in collection
        // order wins.
        foreach (CustomXMLNode attribute in customXMLNode.Attributes)                               //101
        {                                                                                           //102
          if (String.Compare(attribute.BaseName, "custom", StringComparison.OrdinalIgnoreCase) == 0) //103
          {                                                                                         //104
            info = attribute.NodeValue;                                                             //105
            result = true;                                                                          //106
          }                                                                                         //107
        }                                                                                           //108
        if (result)                                                                                 //109
        {                                                                                           //110
          // "___" contains no regex metacharacters, so this splits on the literal three
          // underscores. Example: "a___b___c" yields three pieces, and info then becomes "b".
          string[] parts = System.Text.RegularExpressions.Regex.Split(info, "___", System.Text.RegularExpressions.RegexOptions.IgnoreCase); //111
          string key = parts[0];                                                                    //112
          // The key only decides the return value; only the second piece reaches the caller,
          // through info.
          if (StaticParam.DirUploadInfo.ContainsKey(key))                                           //113
          {                                                                                         //114
            result = true;                                                                          //115
          }                                                                                         //116
          else                                                                                      //117
          {                                                                                         //118
            result = false;                                                                         //119
          }                                                                                         //120
          // info is overwritten even when the key is unknown and result is false, so callers must
          // check the return value before using info.
          info = parts[1];                                                                          //121
        }                                                                                           //122
        else                                                                                        //123
        {                                                                                           //124
          result = false;                                                                           //125
        }                                                                                           //126
      }                                                                                             //127
      catch (Exception ex)                                                                          //128
      {                                                                                             //129
        // The error is logged with its stack trace. The method then returns whatever result held
        // when the exception was raised.
        InfoLog.write(ex.Message + "\r\n" + ex.StackTrace, true);                                   //130
      }                                                                                             //131
      return result;                                                                                //132
    }                                                                                               //133

    /// <summary>
    /// Decodes a Base64 image string, with or without the PNG data-URL prefix, and writes the bytes
    /// to a new file in the folder named by the Temp environment variable. The file is named by a
    /// fresh GUID with a .png extension, and its path is returned. The bytes are written as
    /// decoded, so the extension is .png whatever format they actually hold. Nothing is caught:
    /// invalid Base64 throws FormatException, and a null imgStr throws NullReferenceException at
    /// Replace.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //135
    public static string GetPictureFile(string imgStr)                                              //136
    {                                                                                               //137
      // Only this exact lowercase PNG prefix is removed. A data URL for another image type keeps
      // its prefix, and its ':' ';' and ',' characters then make FromBase64String throw.
      byte[] buffer = Convert.FromBase64String(imgStr.Replace("data:image/png;base64,", ""));      //138
      string environmentVariable = Environment.GetEnvironmentVariable("Temp");                      //139
      string imagePath = environmentVariable + "\\" + Guid.NewGuid().ToString() + ".png";           //140
      // FileMode.CreateNew throws if the file already exists; the new GUID in the name keeps that
      // from occurring in practice.
      FileStream fileStream = new FileStream(imagePath, FileMode.CreateNew);                        //141
      BinaryWriter binaryWriter = new BinaryWriter(fileStream);                                     //142
      binaryWriter.Write(buffer);                                                                   //143
      binaryWriter.Flush();                                                                         //144
      binaryWriter.Close();                                                                         //145
      fileStream.Close();                                                                           //146
      return imagePath;                                                                             //147
    }                                                                                               //148

    /// <summary>
    /// Decodes raw Base64 and builds a Bitmap over a MemoryStream of those bytes; no data-URL
    /// prefix is removed here. GDI+ needs the source stream for as long as the Bitmap lives, so the
    /// stream is not disposed here. Invalid Base64 throws FormatException, and bytes that are not
    /// an image make the Bitmap constructor throw ArgumentException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //150
    public static Bitmap GetImageFromBase64(string base64string)                                    //151
    {                                                                                               //152
      byte[] buffer = Convert.FromBase64String(base64string);                                       //153
      MemoryStream stream = new MemoryStream(buffer);                                               //154
      return new Bitmap(stream);                                                                    //155
    }                                                                                               //156

    /// <summary>
    /// Loads an image file and re-encodes it as JPEG before Base64-encoding it. The result is
    /// therefore a JPEG whatever the file's format, and any transparency is lost because JPEG has
    /// no alpha channel. Any failure, including a missing file, is replaced by a new Exception with
    /// a fixed message. The original exception type, message and stack do not reach the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //158
    public static string GetBase64FromImage(string imagefile)                                       //159
    {                                                                                               //160
      string result = "";                                                                           //161
      try                                                                                           //162
      {                                                                                             //163
        Bitmap image = new Bitmap(imagefile);                                                       //164
        using (MemoryStream memoryStream = new MemoryStream())                                      //165
        {                                                                                           //166
          image.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Jpeg);                        //167
          // Save leaves the stream position at the end of the written data, so the position is
          // reset to 0 before the bytes are read back into a buffer of exactly the stream's
          // length.
          byte[] imageBytes = new byte[memoryStream.Length];                                        //168
          memoryStream.Position = 0L;                                                               //169
          memoryStream.Read(imageBytes, 0, (int)memoryStream.Length);                               //170
          memoryStream.Close();                                                                     //171
          result = Convert.ToBase64String(imageBytes);                                              //172
        }                                                                                           //173
      }                                                                                             //174
      catch (Exception)                                                                             //175
      {                                                                                             //176
        throw new Exception("图片获取失败");                                                        //177
      }                                                                                             //178
      return result;                                                                                //179
    }                                                                                               //180

    /// <summary>
    /// Works like the one-argument overload, except that a non-empty folder puts the file into a
    /// subfolder of Temp with that name, created first if missing. A call with a single argument
    /// binds to the other overload, because C# prefers the candidate that needs no default value
    /// filled in, so this one runs only when folder is passed explicitly. folder is joined as
    /// given, so backslashes in it name nested folders, and CreateDirectory creates every missing
    /// level.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //182
    public static string GetPictureFile(string imgStr, string folder = "")                          //183
    {                                                                                               //184
      string imagePath = "";                                                                        //185
      byte[] buffer = Convert.FromBase64String(imgStr.Replace("data:image/png;base64,", ""));      //186
      string environmentVariable = Environment.GetEnvironmentVariable("Temp");                      //187
      // A null or empty folder puts the file straight into Temp, the same place the one-argument
      // overload uses.
      if (string.IsNullOrEmpty(folder))                                                             //188
      {                                                                                             //189
        imagePath = environmentVariable + "\\" + Guid.NewGuid().ToString() + ".png";               //190
      }                                                                                             //191
      else                                                                                          //192
      {                                                                                             //193
        string folderPath = environmentVariable + "\\" + folder;                                    //194
        if (!Directory.Exists(folderPath))                                                          //195
        {                                                                                           //196
          Directory.CreateDirectory(folderPath);                                                    //197
        }                                                                                           //198
        imagePath = folderPath + "\\" + Guid.NewGuid().ToString() + ".png";                         //199
      }                                                                                             //200
      FileStream fileStream = new FileStream(imagePath, FileMode.CreateNew);                        //201
      BinaryWriter binaryWriter = new BinaryWriter(fileStream);                                     //202
      binaryWriter.Write(buffer);                                                                   //203
      binaryWriter.Flush();                                                                         //204
      binaryWriter.Close();                                                                         //205
      fileStream.Close();                                                                           //206
      return imagePath;                                                                             //207
    }                                                                                               //208

    /// <summary>
    /// Serializes obj with DataContractJsonSerializer for its runtime type, not the static type of
    /// the argument, and returns the JSON as UTF-8 text. Types without data-contract attributes are
    /// written by their public read-write fields and properties. Any failure is logged and gives an
    /// empty string, including a null obj whose GetType throws. strTobase64 and GZipCompressString
    /// then carry that empty string through as empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //210
    public static string ObjectToJson(object obj)                                                   //211
    {                                                                                               //212
      try                                                                                           //213
      {                                                                                             //214
        DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(obj.GetType()); //215
        MemoryStream memoryStream = new MemoryStream();                                             //216
        dataContractJsonSerializer.WriteObject(memoryStream, obj);                                  //217
        byte[] jsonBytes = new byte[memoryStream.Length];                                           //218
        memoryStream.Position = 0L;                                                                 //219
        memoryStream.Read(jsonBytes, 0, (int)memoryStream.Length);                                  //220
        return System.Text.Encoding.UTF8.GetString(jsonBytes);                                      //222
      }                                                                                             //223
      catch (Exception ex)                                                                          //224
      {                                                                                             //225
        InfoLog.write("实体序列号失败：" + ex.Message + "\r\n" + ex.StackTrace, true);              //226
      }                                                                                             //227
      return "";                                                                                    //228
    }                                                                                               //229

    /// <summary>
    /// Parses JSON into an object of the given type, the reverse of ObjectToJson, and callers must
    /// cast the result. A null or empty json returns null before any stream is built. A parse
    /// failure is logged and also returns null, so a null result does not tell empty input from
    /// malformed input.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //231
    public static object Serializerjson(string json, Type type)                                     //232
    {                                                                                               //233
      if (string.IsNullOrEmpty(json))                                                               //234
      {                                                                                             //235
        return null;                                                                                //236
      }                                                                                             //237
      MemoryStream memoryStream = new MemoryStream();                                               //238
      DataContractJsonSerializer dataContractJsonSerializer = new DataContractJsonSerializer(type); //239
      StreamWriter streamWriter = new StreamWriter(memoryStream);                                   //240
      object result = null;                                                                         //241
      try                                                                                           //242
      {                                                                                             //243
        // The text goes through a StreamWriter, which writes UTF-8 by default. Flush pushes the
        // buffered characters into the MemoryStream, and rewinding to 0 makes ReadObject start at
        // the first byte. Skipping either step would leave the reader at the end with nothing to
        // parse.
        streamWriter.Write(json);                                                                   //244
        streamWriter.Flush();                                                                       //245
        memoryStream.Position = 0L;                                                                 //246
        result = dataContractJsonSerializer.ReadObject(memoryStream);                               //247
      }                                                                                             //248
      catch (Exception ex)                                                                          //249
      {                                                                                             //250
        InfoLog.write("反序列化失败：" + ex.Message + "\r\n" + ex.StackTrace, true);                //251
      }                                                                                             //252
      return result;                                                                                //253
    }                                                                                               //254

    /// <summary>
    /// Returns the UTF-8 bytes of str as Base64. Example: "ab" is 0x61 0x62, which gives "YWI=",
    /// and "" gives "". A null str throws ArgumentNullException, which is not caught here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //256
    public static string strTobase64(string str)                                                    //257
    {                                                                                               //258
      byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);                                       //260
      return Convert.ToBase64String(bytes, 0, bytes.Length);                                        //262
    }                                                                                               //263

    /// <summary>
    /// Reverse of strTobase64. Text that is not valid Base64 is logged and yields "", so an empty
    /// result can mean empty input or bad input. Bytes that are not valid UTF-8 do not throw;
    /// Encoding.UTF8 puts replacement characters in their place.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //265
    public static string Base64ToStr(string base64str)                                              //272
    {                                                                                               //273
      try                                                                                           //283
      {                                                                                             //289
        byte[] bytes = Convert.FromBase64String(base64str);                                         //304
        return System.Text.Encoding.UTF8.GetString(bytes);                                          //306
      }                                                                                             //307
      catch (Exception ex)                                                                          //309
      {                                                                                             //310
        InfoLog.write("Base64转字符失败:" + ex.Message, true);                                     //311
        return "";                                                                                  //312
      }                                                                                             //313
    }                                                                                               //314

    /// <summary>
    /// UTF-8 encodes the text, gzips it through Compress and returns the gzip bytes as Base64;
    /// GZipDecompressString is the reverse. Null or empty input returns "", not the Base64 of an
    /// empty gzip stream. StartExe, SetParameterModel and SendMsg pass their text through
    /// strTobase64 first, so their output is Base64 of gzip data that itself holds Base64 text.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //316
    public static string GZipCompressString(string rawString)                                       //317
    {                                                                                               //318
      if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)                                 //320
      {                                                                                             //321
        return "";                                                                                  //322
      }                                                                                             //323
      return Convert.ToBase64String(Compress(System.Text.Encoding.UTF8.GetBytes(rawString.ToString()))); //324
    }                                                                                               //325

    /// <summary>
    /// Same as GZipCompressString without the final Base64 step, so it returns the raw gzip bytes.
    /// Null or empty input returns null rather than an empty array, so callers must check for null
    /// before using the result.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //327
    public static byte[] GZipCompressString2(string rawString)                                      //328
    {                                                                                               //329
      if (string.IsNullOrEmpty(rawString) || rawString.Length == 0)                                 //331
      {                                                                                             //332
        return null;                                                                                //333
      }                                                                                             //334
      return Compress(System.Text.Encoding.UTF8.GetBytes(rawString.ToString()));                    //335
    }                                                                                               //336

    /// <summary>
    /// Gzips a whole byte array in memory. The leaveOpen argument is true so the MemoryStream stays
    /// usable after the gzip stream is closed. A null rawData throws at rawData.Length.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //338
    public static byte[] Compress(byte[] rawData)                                                   //339
    {                                                                                               //340
      MemoryStream memoryStream = new MemoryStream();                                               //342
      System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(memoryStream, System.IO.Compression.CompressionMode.Compress, true); //344
      gZipStream.Write(rawData, 0, rawData.Length);                                                 //345
      // Closing the GZipStream writes its last compressed block and the gzip trailer. ToArray must
      // come after this call, or the returned bytes would stop mid-stream and fail to decompress.
      gZipStream.Close();                                                                           //346
      return memoryStream.ToArray();                                                                //347
    }                                                                                               //348
                                                                                                    //350
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //361
    public static string GZipDecompressString(string zippedString)                                  //362
    {                                                                                               //363
      // Reverses GZipCompressString: it decodes the Base64 text to bytes, gunzips them through
      // Decompress, then decodes the result as UTF-8. Null or empty input gives "". So does any
      // failure, such as bad Base64 or data that is not gzip, after it is logged, so the caller
      // cannot tell these cases apart from the result alone.
      try                                                                                           //364
      {                                                                                             //365
        if (string.IsNullOrEmpty(zippedString) || zippedString.Length == 0)                         //366
        {                                                                                           //367
          return "";                                                                                //368
        }                                                                                           //369
        byte[] bin = Convert.FromBase64String(zippedString.ToString());                             //370
        return System.Text.Encoding.UTF8.GetString(Decompress(bin));                                //371
      }                                                                                             //372
      catch (Exception ex)                                                                          //373
      {                                                                                             //374
        InfoLog.write("GZipDecompressString:" + ex.Message, true);                                  //375
        return "";                                                                                  //376
      }                                                                                             //377
    }                                                                                               //378
                                                                                                    //379
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //404
    public static byte[] Decompress(byte[] zippedData)                                              //405
    {                                                                                               //406
      // Gunzips a whole byte array. The decompression stream is read in 1024-byte chunks into a
      // growing MemoryStream until Read returns 0. Nothing is caught here: data without a gzip
      // header throws InvalidDataException to the caller, and null zippedData throws at the
      // MemoryStream constructor.
      MemoryStream ms = new MemoryStream(zippedData);                                               //408
      System.IO.Compression.GZipStream compressedzipStream = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress); //410
      MemoryStream outBuffer = new MemoryStream();                                                  //411
      byte[] block = new byte[1024];                                                                //412
      while (true)                                                                                  //413
      {                                                                                             //414
        int bytesRead = compressedzipStream.Read(block, 0, block.Length);                           //415
        if (bytesRead <= 0)                                                                         //416
        {                                                                                           //417
          break;                                                                                    //418
        }                                                                                           //419
        // Only bytesRead bytes are written, because Read can return a partly filled block, most
        // often at the end of the data. Writing block.Length instead would append stale bytes left
        // over from the previous read.
        outBuffer.Write(block, 0, bytesRead);                                                       //420
      }                                                                                             //421
      compressedzipStream.Close();                                                                  //422
      return outBuffer.ToArray();                                                                   //423
    }                                                                                               //424
                                                                                                    //426 
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //428
    private static void Decompress(Stream source, Stream dest)                                      //429
    {                                                                                               //430
      // Copies gunzipped data from source to dest in 1024-byte chunks. With leaveOpen true,
      // disposing the GZipStream does not close source, so the caller's using block owns it and
      // closes it. dest is written from its current position and is neither rewound nor closed
      // here.
      using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(source, System.IO.Compression.CompressionMode.Decompress, true)) //432
      {                                                                                             //433
        byte[] buffer = new byte[1024];                                                             //434
        int bytesRead;                                                                              //435
        while ((bytesRead = gZipStream.Read(buffer, 0, buffer.Length)) > 0)                         //436
        {                                                                                           //437
          dest.Write(buffer, 0, bytesRead);                                                         //438
        }                                                                                           //439
      }                                                                                             //440
    }                                                                                               //441
                                                                                                    //442
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //444
    public static string DecompressFile2String(string fileName)                                     //445
    {                                                                                               //446
      // Reads a gzip file, such as one written by CompressString2File, and returns its contents as
      // UTF-8 text. A missing file throws FileNotFoundException and bad gzip data throws too; both
      // reach the caller, and the using blocks close both streams on the way out.
      using (FileStream source = new FileStream(fileName, FileMode.Open))                           //447
      {                                                                                             //448
        using (MemoryStream memoryStream = new MemoryStream())                                      //449
        {                                                                                           //450
          // Decompress leaves memoryStream positioned at its end, but ToArray copies the whole
          // contents regardless of position, so no rewind is needed.
          Decompress(source, memoryStream);                                                         //452
          return System.Text.Encoding.UTF8.GetString(memoryStream.ToArray());                       //453
        }                                                                                           //454
      }                                                                                             //455
    }                                                                                               //456

    /// <summary>
    /// Gzips source into dest in 1024-byte chunks, reading source from its current position to its
    /// end. Disposing the GZipStream at the end of the using block writes the gzip trailer into
    /// dest. With leaveOpen true, dest is still open afterward, so the caller can close it once the
    /// data is complete.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //438
    private static void Compress(Stream source, Stream dest)                                        //439
    {                                                                                               //440
      using (System.IO.Compression.GZipStream gZipStream = new System.IO.Compression.GZipStream(dest, System.IO.Compression.CompressionMode.Compress, true)) //442
      {                                                                                             //443
        byte[] buffer = new byte[1024];                                                             //444
        int bytesRead;                                                                              //445
        while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)                             //446
        {                                                                                           //447
          gZipStream.Write(buffer, 0, bytesRead);                                                   //448
        }                                                                                           //449
      }                                                                                             //450
    }                                                                                               //451
                                                                                                    //452
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //449
    public static void CompressString2File(string strSource, string fileName)                      //450
    {                                                                                               //451
      // Writes strSource to fileName as gzip-compressed UTF-8, and FileMode.Create replaces any
      // existing file. Compress writes the gzip trailer before the inner using block closes the
      // FileStream, so the file is complete when the method returns; DecompressFile2String reads
      // it back.
      using (MemoryStream source = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strSource))) //452
      {                                                                                             //453
        using (FileStream dest = new FileStream(fileName, FileMode.Create))                         //454
        {                                                                                           //455
          Compress(source, dest);                                                                   //456
          return;                                                                                   //457
        }                                                                                           //458
      }                                                                                             //459
    }                                                                                               //460
                                                                                                    //461
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //458
    public static bool ReadTxtFile(string _file_path, ref string re_txt_content)                    //459
    {                                                                                               //460
      // Reads a whole file as text into re_txt_content and returns true; on error it logs and
      // returns false, leaving re_txt_content as the caller passed it. The reader decodes UTF-8 by
      // default but switches encoding if the file begins with a UTF-16 or UTF-32 byte order mark,
      // because this StreamReader constructor checks for one.
      bool result = false;                                                                          //461
      FileStream fileStream = null;                                                                 //462
      StreamReader streamReader = null;                                                             //463
      try                                                                                           //464
      {                                                                                             //465
        // File.OpenRead opens with FileShare.Read. A file that another process holds open for
        // writing therefore fails to open, and the method reports false.
        fileStream = File.OpenRead(_file_path);                                                     //466
        streamReader = new StreamReader(fileStream, Encoding.UTF8);                                 //467
        re_txt_content = streamReader.ReadToEnd();                                                  //468
        result = true;                                                                              //469
      }                                                                                             //470
      catch (Exception ex)                                                                          //471
      {                                                                                             //472
        result = false;                                                                             //473
        InfoLog.write("读取文件失败:" + ex.Message, true);                                          //474
      }                                                                                             //475
      finally                                                                                       //476
      {                                                                                             //477
        // Both objects are closed in finally, so the file handle is released on the error path as
        // well. Closing the reader closes the same stream again, and a second close has no further
        // effect.
        if (fileStream != null)                                                                     //478
        {                                                                                           //479
          fileStream.Close();                                                                       //480
        }                                                                                           //481
        if (streamReader != null)                                                                   //482
        {                                                                                           //483
          streamReader.Close();                                                                     //484
        }                                                                                           //485
      }                                                                                             //486
      return result;                                                                                //487
    }                                                                                               //488
                                                                                                    //489
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //543
    public static void HideWaitWindow()                                                             //544
    {                                                                                               //545
    }                                                                                               //555
                                                                                                    //556
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //549
    public static WindowsFormsUpload.Interfaces.OssSignatureInfo GetSingnatrue(string filename, string fileGUID) //550
    {                                                                                               //551
      // Builds the upload description for one file: first the OSS key, then a signature fetched
      // through WebUtil.get_assign and parsed by GetSignatureInfos, of which only the first list
      // entry is used. A failed return from either call is logged but does not stop the method. An
      // exception anywhere is logged and the object is returned as filled so far, with
      // OssSignature left empty. One such exception is a filename shorter than two characters,
      // which fails at Substring.
      WindowsFormsUpload.Interfaces.OssSignatureInfo ossSignatureInfo = new WindowsFormsUpload.Interfaces.OssSignatureInfo(); //553
      ossSignatureInfo.FileName = filename;                                                         //555
      string ossPath = SystemConfigInfo.s_resource_path;                                            //557
      try                                                                                           //558
      {                                                                                             //559
        ossPath = ossPath + @"/" + filename.Substring(0, 2) + @"/" + filename;                      //560
        ossSignatureInfo.OssKey = string.Format("oss://{0}/{1}", SystemConfigInfo.s_bucket_name, (ossPath.StartsWith(@"/") ? ossPath.Substring(1) : ossPath)); //561
        ossSignatureInfo.FileId = fileGUID;                                                         //562
        ossSignatureInfo.OssSignature = string.Empty;                                               //563
        string source = string.Empty;                                                               //564
        WindowsFormsUpload.Interfaces.SignatureReturn signatureReturn = null;                       //565
        string errMsg = "";                                                                         //566
        string signatureRequest = "Namespace." + "WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos()," + "WindowsFormsUpload.dll" + ";"; //567
        signatureRequest = signatureRequest + "JsonPar:" + string.Format("[\"{0}\",\"{1}\"]", ossSignatureInfo.FileName, ossSignatureInfo.OssKey) + ";"; //568
        signatureRequest = signatureRequest.Substring(0, signatureRequest.Length - 1);              //569
        signatureRequest += "?";                                                                    //570
        // A return value other than 3 from either call is only logged. Execution goes on to read
        // signatureReturn either way.
        if (WebUtil.get_assign(signatureRequest, ref source, ref errMsg, true, false) != 3)         //571
        {                                                                                           //572
          InfoLog.write("获取签名返回值失败", true);                                                //573
        }                                                                                           //574
        if (WindowsFormsUpload.Interface.GetWebMessage.GetSignatureInfos(source, ref signatureReturn) != 3) //575
        {                                                                                           //576
          InfoLog.write("获取签名信息返回值失败", true);                                            //577
        }                                                                                           //578
        // If signatureReturn is null or its SignatureList is empty at this point, the index access
        // throws into the catch below. OssSignature then keeps the empty string set above.
        ossSignatureInfo.OssSignature = signatureReturn.SignatureList[0].SignatureDetail;           //579
        ossSignatureInfo.SignatureTime = signatureReturn.SignatureList[0].Date_Time;                //580
      }                                                                                             //581
      catch (Exception ex)                                                                          //582
      {                                                                                             //583
        InfoLog.write("获取签名信息失败" + ex.Message + "\r\n" + ex.StackTrace, true);              //584
      }                                                                                             //585
      return ossSignatureInfo;                                                                      //586
    }                                                                                               //587

    /// <summary>
    /// Launches CefDSWeb.exe from the folder in SystemConfigInfo.s_Path and passes the session and
    /// storage settings as its single command-line argument. The ConfigModel is filled from the
    /// static UserInfo and SystemConfigInfo values, and pro is passed through unchanged. The
    /// started Process replaces whatever ThisAddIn.cef_process held before. Any failure, such as a
    /// missing executable, is logged rather than thrown.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //589
    public static void StartExe(string pro)                                                         //590
    {                                                                                               //591
      try                                                                                           //592
      {                                                                                             //593
        // Every field is a copy of the static values at this moment, so later changes to UserInfo
        // or SystemConfigInfo do not reach a process that has already started. Example: token "T1"
        // and ua "U1" give the cookie "T1;ua=U1".
        ConfigModel config = new ConfigModel                                                        //594
        {                                                                                           //594
          m_address = SystemConfigInfo.s_server,                                                    //594
          m_cookie = UserInfo.s_token + ";ua=" + UserInfo.s_ua,                                     //594
          m_url = StaticURL.strClassroomTestURL,                                                    //594
          m_token = UserInfo.s_token,                                                               //594
          m_personid = UserInfo.s_person_id,                                                        //594
          m_identityid = UserInfo.s_identity_id,                                                    //594
          m_personname = UserInfo.s_person_name,                                                    //594
          m_pro = pro,                                                                              //594
          m_prococol = SystemConfigInfo.s_prococol,                                                 //594
          m_oss_url = SystemConfigInfo.s_oss_url,                                                   //594
          m_bucket_name = SystemConfigInfo.s_bucket_name,                                           //594
          m_isCloud = SystemConfigInfo.s_isCloud,                                                   //594
          m_accesskey_id = SystemConfigInfo.s_accesskey_id,                                         //594
          m_oss_down_url = SystemConfigInfo.s_oss_down_url,                                         //594
          strPreViewURLALL = StaticURL.strPreViewURLALL                                             //594
        };                                                                                          //593
        // The encoding chain is JSON, trimmed, then UTF-8 Base64, then gzip, then Base64 again.
        // The receiver must undo it in reverse order: Base64-decode, gunzip, Base64-decode, UTF-8
        // decode, then parse the JSON. The outer Base64 uses only letters, digits, '+', '/' and
        // '=', so the value has no spaces or quotes and arrives as one argument. If ObjectToJson
        // fails, its "" passes through every step, and the process starts with an empty argument
        // string.
        string encodedConfig = GZipCompressString(strTobase64(ObjectToJson(config).Trim()));        //610
        ProcessStartInfo startInfo = new ProcessStartInfo                                           //611
        {                                                                                           //611
          Arguments = encodedConfig,                                                                //611
          FileName = SystemConfigInfo.s_Path + "\\CefDSWeb.exe"                                     //612
        };                                                                                          //611
        // The field is assigned before Start, so if Start throws, cef_process is left holding a
        // Process that never started.
        ThisAddIn.cef_process = new Process();                                                      //614
        ThisAddIn.cef_process.StartInfo = startInfo;                                                //615
        // Start returns once the process is launched. This method neither waits for the process
        // nor reads its output.
        ThisAddIn.cef_process.Start();                                                              //616
      }                                                                                             //617
      catch (Exception ex)                                                                          //618
      {                                                                                             //619
        InfoLog.write("解析cef传参数失败：" + ex.Message + "\r\n" + ex.StackTrace, true);           //620
      }                                                                                             //621
    }                                                                                               //622

    /// <summary>
    /// Encodes a SendParameterModel with the chain StartExe uses for its argument (JSON, Base64,
    /// gzip, Base64) and returns the text. ObjectToJson already turns its own failures into "", and
    /// that empty string passes through to the result unchanged. The catch here logs any other
    /// error and also leaves the result as "".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //624
    public static string SetParameterModel(SendParameterModel pro)                                  //625
    {                                                                                               //626
      string result = "";                                                                           //627
      try                                                                                           //628
      {                                                                                             //629
        result = GZipCompressString(strTobase64(ObjectToJson(pro).Trim()));                         //630
      }                                                                                             //634
      catch (Exception ex)                                                                          //635
      {                                                                                             //636
        InfoLog.write("parameter:" + ex.Message + "\r\n" + ex.StackTrace, true);                    //637
      }                                                                                             //638
      return result;                                                                                //639
    }                                                                                               //640

    /// <summary>
    /// Deletes shapes from the first slide of the current selection in the first window of the
    /// active presentation. It always takes the shape at index 1 and stops at the first one whose
    /// AutoShapeType is not msoShapeNotPrimitive, so only a leading run of such shapes is removed
    /// and any that come after a different shape stay. Index 1 in the Shapes collection is the
    /// back-most shape in z-order, so the run is counted from the back.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //642
    public static void CleaMsoShapeNotPrimitive()                                                   //643
    {                                                                                               //644
      try                                                                                           //646
      {                                                                                             //647
        // This block only guards: when shapes are selected and the presentation has no slides, a
        // message is shown and nothing is deleted. Selection.Type.ToString() gives the enum
        // member's name, which is compared as text. If reading the window or the selection throws,
        // the error is only logged and the method goes on to the deletion block, whose own catch
        // reports errors to the user.
        if (Globals.ThisAddIn.Application.ActivePresentation.Windows[1].Selection.Type.ToString() == "ppSelectionShapes" && Globals.ThisAddIn.Application.ActivePresentation.Slides.Count <= 0) //648
        {                                                                                           //649
          MessageBox.Show("删除失败", "课前助手");                                                  //650
          return;                                                                                   //651
        }                                                                                           //652
      }                                                                                             //653
      catch (Exception ex)                                                                          //654
      {                                                                                             //655
        InfoLog.write("删除获取选择形状块:" + ex.Message, true);                                   //656
      }                                                                                             //657
      try
      {
        // SlideRange[1] is the first slide in the selection. When the selection has no slide
        // range, this access throws and the catch below shows the error to the user.
        Microsoft.Office.Interop.PowerPoint.Shapes shapes = Globals.ThisAddIn.Application.ActivePresentation.Windows[1].Selection.SlideRange[1].Shapes;
        while (shapes.Count > 0)
        {
          // The index is always 1 because after Delete the next shape moves into position 1. The
          // while condition ends the loop once the slide is empty.
          Microsoft.Office.Interop.PowerPoint.Shape shape = shapes[1];
          if (shape.AutoShapeType != MsoAutoShapeType.msoShapeNotPrimitive)
          {
            break;
          }
          shape.Delete();
        }
      }
      catch (Exception ex)
      {
        // Errors here are shown to the user and logged, while the guard block above only logs.
        MessageBox.Show("删除形状失败:" + ex.Message, "课前助手");
        InfoLog.write("删除形状块失败:" + ex.Message, true);
      }
    }                                                                                               //678

    /// <summary>
    /// Returns true if the lowercased name of any running process contains designtoolwin as a
    /// substring, so longer names that include it also count. The scan stops at the first match.
    /// Errors while listing processes are logged and give false.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //680
    public static bool IsCheckRalvaRia()                                               //681
    {                                                                                               //682
      bool result = false;                                                                          //683
      try                                                                                           //684
      {                                                                                             //685
        foreach (Process process in Process.GetProcesses())                                         //686
        {                                                                                           //687
          if (process.ProcessName.ToLower().Contains("designtoolwin"))                              //688
          {                                                                                         //689
            result = true;                                                                          //690
            break;                                                                                  //691
          }                                                                                         //692
        }                                                                                           //693
      }                                                                                             //694
      catch (Exception ex)                                                                          //695
      {                                                                                             //696
        InfoLog.write("校验主程序是否运行:" + ex.Message, true);                                   //697
        result = false;                                                                             //698
      }                                                                                             //699
      return result;                                                                                //700
    }                                                                                               //701

    /// <summary>
    /// Copies values by property name from tIn into a new TOut, which Activator.CreateInstance
    /// builds with TOut's public parameterless constructor. Each public property of TOut is looked
    /// up on the runtime type of tIn, so a derived object's extra properties are found even when
    /// TIn is a base type, and unmatched names keep their defaults. Example: a tIn with Name and
    /// Age and a TOut with Name and Id give a TOut with Name copied and Id left default. An
    /// incompatible type or a TOut property without a setter makes SetValue throw
    /// ArgumentException.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //702
    public static TOut TransReflection<TIn, TOut>(TIn tIn)                                          //703
    {                                                                                               //704
      TOut result = Activator.CreateInstance<TOut>();                                               //705
      Type type = tIn.GetType();                                                                    //706
      foreach (PropertyInfo propertyInfo in result.GetType().GetProperties()) //应该用TOut对象进行循环属性信息           //707
      {                                                                                             //708
        PropertyInfo property = type.GetProperty(propertyInfo.Name);                                //709
        if (property != null)                                                                       //710
        {                                                                                           //711
          propertyInfo.SetValue(result, property.GetValue(tIn)); //应该返回出参对象               //712
        }                                                                                           //713
      }                                                                                             //714
      return result;                                                                                //715
    }                                                                                               //716

    /// <summary>
    /// Performs the same name-based copy as TransReflection, but through a delegate compiled once
    /// per TIn/TOut pair. Each closed generic type has its own static cache, built by GetFunc the
    /// first time that pair is used. After that, Trans is a plain delegate call with no reflection.
    /// </summary>
    public static class TransExpV2<TIn, TOut>                                                       //718
    {                                                                                               //719
      /// <summary>
      /// This initializer runs inside the type initializer. If GetFunc throws, the runtime wraps
      /// the error in TypeInitializationException, and every later use of the same TIn/TOut pair
      /// throws again without retrying.
      /// </summary>
      private static readonly Func<TIn, TOut> cache = GetFunc();                                    //720

      /// <summary>
      /// Builds the expression p =&gt; new TOut { A = p.A, B = p.B, ... } for each writable public
      /// property of TOut. Each value is read from the property of the same name on the
      /// compile-time type TIn, whereas TransReflection uses the runtime type. Every writable TOut
      /// property must exist on TIn: GetProperty returns null for a missing one, and
      /// Expression.Property then throws. The property types must be assignable, or Expression.Bind
      /// throws, and TOut needs a public parameterless constructor for Expression.New.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]                                                    //722
      private static Func<TIn, TOut> GetFunc()                                                      //723
      {                                                                                             //724
        ParameterExpression parameterExpression;                                                    //725
        parameterExpression = Expression.Parameter(typeof(TIn), "p");                               //726
        List<MemberBinding> bindings = new List<MemberBinding>();                                   //727
        foreach (PropertyInfo propertyInfo in typeof(TOut).GetProperties())                         //728
        {                                                                                           //729
          // Read-only properties of TOut are skipped because a member-init binding needs a setter;
          // they keep the value the constructor gives them.
          if (propertyInfo.CanWrite)                                                                //730
          {                                                                                         //731
            // GetProperty(string) matches by exact, case-sensitive name, so "Name" on TOut does
            // not pick up "name" on TIn.
            MemberExpression expression = Expression.Property(parameterExpression, typeof(TIn).GetProperty(propertyInfo.Name)); //732
            MemberBinding item = Expression.Bind(propertyInfo, expression);                         //733
            bindings.Add(item);                                                                     //734
          }                                                                                         //735
        }                                                                                           //736
        // Compile turns the expression tree into a delegate once, and that delegate is what cache
        // holds for the lifetime of the process.
        return Expression.Lambda<Func<TIn, TOut>>(Expression.MemberInit(Expression.New(typeof(TOut)), bindings.ToArray()), new ParameterExpression[]         //739
        {                                                                                           //739
        parameterExpression                                                                         //739
        }).Compile();                                                                               //739
      }                                                                                             //740

      /// <summary>
      /// Runs the cached delegate. A null tIn throws NullReferenceException at the first property
      /// read inside the compiled code.
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]                                                    //742
      public static TOut Trans(TIn tIn)                                                             //743
      {                                                                                             //744
        return cache(tIn);                                                                          //745
      }                                                                                             //746
    }                                                                                               //747

    /// <summary>
    /// Loads the picture whose path is in UserInfo.s_teacher_photo and returns an independent copy
    /// of it. The result is null when the file does not exist or cannot be decoded. Decoding
    /// failures are logged, and errors outside the inner try are swallowed without logging.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //749
    public static Bitmap InitialBitmap(string imgpath)                                              //750
    {                                                                                               //751
      Bitmap result = null;                                                                         //752
      try                                                                                           //754
      {                                                                                             //755
        // File.Exists returns false for a null or empty path, so an unset photo path gives null
        // without an exception.
        if (System.IO.File.Exists(UserInfo.s_teacher_photo))                                        //756
        {                                                                                           //757
          // Opening with FileShare.ReadWrite lets the file be read even while another process has
          // it open for writing.
          using (Stream stream = new FileStream(UserInfo.s_teacher_photo, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite)) //758
          {                                                                                         //759
            try                                                                                     //760
            {                                                                                       //761
              using (Bitmap loaded = new Bitmap(stream))
              {
                // new Bitmap(loaded) copies the pixels into a Bitmap that no longer needs the
                // stream. That is why the loaded Bitmap and the stream can be released right away
                // without breaking the returned image.
                result = new Bitmap(loaded);                                                        //762
              }
              stream.Close();                                                                       //763
              stream.Dispose();                                                                     //764
            }                                                                                       //765
            catch (Exception ex)                                                                    //766
            {                                                                                       //767
              InfoLog.write("初始化教师图片失败:" + ex.Message, true);                              //768
            }                                                                                       //769
          }                                                                                         //770
        }                                                                                           //771
      }                                                                                             //773
      catch                                                                                         //774
      {                                                                                             //775
      }                                                                                             //777
      return result;                                                                                //778
    }                                                                                               //779

    /// <summary>
    /// Picks one MAC address of this machine by adapter label. Each interface gets one of these
    /// labels: SYSTEM by default; 以太网 when its registry connection name starts with that text;
    /// otherwise 无线 or 本地连接 when MediaSubType is 1 or 2; and 无线 whenever the description contains
    /// Wireless. The first address found is returned without its label, checking the lists in the
    /// order 以太网, 本地连接, 无线. Interfaces still labelled SYSTEM are never chosen, and "" is returned
    /// when no labelled interface has an address.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //781
    public static string GetMacAddressByNetworkInformation()                                        //782
    {                                                                                               //783
      // GetAllNetworkInterfaces returns every adapter, up or down, so a disconnected adapter can
      // still be the one chosen.
      System.Net.NetworkInformation.NetworkInterface[] allNetworkInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces(); //784
      List<string> list = new List<string>();                                                       //786
      foreach (var networkInterface in allNetworkInterfaces) //787
      {                                                                                             //788
        string text = "SYSTEM";                                                                     //789
        // The connection's name and MediaSubType are read from the registry key for the
        // interface's Id, opened without write access. An interface with no such key keeps the
        // SYSTEM label unless its description contains Wireless.
        string text2 = "SYSTEM\\CurrentControlSet\\Control\\Network\\{4D36E972-E325-11CE-BFC1-08002BE10318}\\" + networkInterface.Id + "\\Connection"; //790
        Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(text2, false); //791
        if (registryKey != null)                                                                    //792
        {                                                                                           //793
          string text3 = registryKey.GetValue("Name", "").ToString();                               //794
          // A missing MediaSubType value reads as the default 0, which matches neither 1 nor 2, so
          // the label is left unchanged.
          int num = Convert.ToInt32(registryKey.GetValue("MediaSubType", 0));                       //795
          // The name must be longer than three characters for this prefix test. A name that is
          // exactly 以太网 does not match here and falls through to the MediaSubType checks.
          bool flag = text3.Length > 3 && text3.Substring(0, 3) == "以太网";                          //796
          if (flag)                                                                                 //797
          {                                                                                         //798
            text = "以太网";                                                                        //799
          }                                                                                         //800
          else if (num == 1)                                                                        //801
          {                                                                                         //802
            text = "无线";                                                                          //803
          }                                                                                         //804
          else if (num == 2)                                                                        //805
          {                                                                                         //806
            text = "本地连接";                                                                      //807
          }                                                                                         //808
        }                                                                                           //809
        // This check runs after the registry checks and overrides them. A description containing
        // Wireless always ends with the label 无线, even if the registry name began with 以太网.
        bool flag2 = networkInterface.Description.ToString().Contains("Wireless");                  //810
        if (flag2)                                                                                  //811
        {                                                                                           //812
          text = "无线";                                                                            //813
        }                                                                                           //814
        // PhysicalAddress.ToString() gives the address as uppercase hex digits without separators,
        // for example 00155D012345. It gives an empty string for an interface without an address,
        // and such interfaces are skipped.
        bool flag3 = networkInterface.GetPhysicalAddress().ToString() != "";                        //815
        if (flag3)                                                                                  //816
        {                                                                                           //817
          list.Add(text + networkInterface.GetPhysicalAddress().ToString());                        //818
        }                                                                                           //819
      }                                                                                             //820
      List<string> list2 = new List<string>();                                                      //821
      List<string> list3 = new List<string>();                                                      //822
      List<string> list4 = new List<string>();                                                      //823
      List<string> list5 = new List<string>();                                                      //824
      for (int i = 0; i < list.Count; i++)                                                          //825
      {                                                                                             //826
        // Each entry lands in exactly one list. The label is its prefix and the rest is hex
        // digits, which cannot spell any of the other labels, so the Contains tests never overlap.
        bool flag4 = list[i].Contains("以太网");                                                   //827
        if (flag4)                                                                                  //828
        {                                                                                           //829
          list2.Add(list[i]);                                                                       //830
        }                                                                                           //831
        bool flag5 = list[i].Contains("本地连接");                                                  //832
        if (flag5)                                                                                  //833
        {                                                                                           //834
          list3.Add(list[i]);                                                                       //835
        }                                                                                           //836
        bool flag6 = list[i].Contains("无线");                                                      //837
        if (flag6)                                                                                  //838
        {                                                                                           //839
          list4.Add(list[i]);                                                                       //840
        }                                                                                           //841
        bool flag7 = list[i].Contains("SYSTEM");                                                    //842
        if (flag7)                                                                                  //843
        {                                                                                           //844
          list5.Add(list[i]);                                                                       //845
        }                                                                                           //846
      }                                                                                             //847
      List<string> list6 = new List<string>();                                                      //848
      bool flag8 = list2.Count > 0;                                                                 //849
      string result;                                                                                //850
      if (flag8) //优先取侧面的以太网mac地址           //851
      {                                                                                             //852
        list6.Add(list2[0]);                                                                        //853
        // TrimStart with a char array removes any leading characters that belong to that set, not
        // the word as a unit. The address is hex digits, so only the label is removed. Example:
        // 以太网00155D012345 becomes 00155D012345.
        result = list2[0].TrimStart("以太网".ToCharArray());                                        //854
      }                                                                                             //855
      else                                                                                          //856
      {                                                                                             //857
        bool flag10 = list3.Count > 0;                                                              //866
        if (flag10) //本地连接           //867
        {                                                                                           //868
          list6.Add(list3[0]);                                                                      //869
          result = list3[0].TrimStart("本地连接".ToCharArray());                                    //870
        }                                                                                           //871
        else                                                                                        //864
        {                                                                                           //865
          bool flag9 = list4.Count > 0;                                                             //858
          if (flag9) //无线           //859
          {                                                                                         //860
            list6.Add(list4[0]);                                                                    //861
            result = list4[0].TrimStart("无线".ToCharArray());                                      //862
          }                                                                                         //863
          else                                                                                      //872
          {                                                                                         //873
            // No labelled interface has an address, so the caller receives an empty string, never
            // null.
            result = "";                                                                            //874
          }                                                                                         //875
        }                                                                                           //876
      }                                                                                             //877
      return result;                                                                                //878
    }                                                                                               //879

    /// <summary>
    /// Shows a process's main window to the user, restoring it first if minimized; otherwise it
    /// shows the window normally and makes it the foreground window. A process without a main
    /// window has a zero MainWindowHandle, and the calls then have no window to act on.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //881
    public static void HandleProcess(Process process)                                               //882
    {                                                                                               //883
      IntPtr mainWindowHandle = process.MainWindowHandle;                                           //884
      if (IsIconic(mainWindowHandle))                                                               //885
      {                                                                                             //886
        // 9 is SW_RESTORE, which brings a minimized window back to its earlier size and position.
        // This branch does not also call SetForegroundWindow.
        ShowWindowAsync(mainWindowHandle, 9);                                                       //887
      }                                                                                             //888
      else                                                                                          //889
      {                                                                                             //890
        ShowWindowAsync(mainWindowHandle, 1);                                                       //891
        SetForegroundWindow(mainWindowHandle);                                                      //892
      }                                                                                             //893
    }                                                                                               //894

    /// <summary>
    /// Draws labeltext in black on a white strip, using a 10-point 新宋体 font. It places the strip to
    /// the right of img and saves the combined picture to savePath. Returns 0 on success, with
    /// width and height set to the saved image's size. Returns -1 after logging any failure, and
    /// width and height may then hold the measured text size from partway through.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //896
    public static int GenerateImage(Image img, string labeltext, string savePath, ref int width, ref int height) //897
    {                                                                                               //898
      int result = 0;                                                                               //899
      int emSize = 10;                                                                              //900
      int measureWidth = 400;                                                                       //901
      int measureHeight = 200;                                                                      //902
      System.Drawing.Font font = new System.Drawing.Font("新宋体", emSize, FontStyle.Regular);        //905
      SolidBrush solidBrush = new SolidBrush(Color.Black);                                          //906
      StringFormat format = new StringFormat(StringFormatFlags.NoClip);                             //907
      try                                                                                           //908
      {                                                                                             //909
        // The 400×200 bitmap only provides a Graphics for MeasureString. MeasureString from a
        // point does not wrap, so the bitmap's size does not limit the measurement.
        using (Bitmap image = new Bitmap(measureWidth, measureHeight))                              //910
        {                                                                                           //911
          using (Graphics graphics = Graphics.FromImage(image))                                     //912
          {                                                                                         //913
            SizeF sizeF = graphics.MeasureString(labeltext, font, PointF.Empty, format);            //914
            // One pixel is added before truncating to int so the last column and row of the text
            // are not lost. Example: a measured 57.3 × 13.6 gives a 58 × 14 strip.
            width = (int)(sizeF.Width + 1f);                                                        //915
            height = (int)(sizeF.Height + 1f);                                                      //916
            Bitmap image2 = new Bitmap(width, height);                                              //917
            using (Graphics graphics2 = Graphics.FromImage(image2))                                 //918
            {                                                                                       //919
              graphics2.Clear(Color.White);                                                         //920
              // DrawString lays the text out from the strip's top-left corner, and anything that
              // falls outside the strip's own size is clipped by the bitmap's edges.
              RectangleF rect = new RectangleF(0f, 0f, measureWidth, measureHeight);                //921
              graphics2.DrawString(labeltext, font, solidBrush, rect);                              //922
            }                                                                                       //923
            // The combined height is the taller of the two parts, and each part is centred
            // vertically using integer division. Example: a 32×32 img and a 58×14 strip give a
            // 90×32 image, with img at y 0 and the strip at y (32 − 14) / 2 = 9.
            height = ((img.Height > image2.Height) ? img.Height : image2.Height);                   //924
            using (Bitmap bitmap = new Bitmap(img.Width + image2.Width, height))                    //925
            {                                                                                       //926
              using (Graphics graphics3 = Graphics.FromImage(bitmap))                               //927
              {                                                                                     //929
                graphics3.Clear(Color.White);                                                       //930
                graphics3.DrawImage(img, 0, (bitmap.Height - img.Height) / 2, img.Width, img.Height); //931
                graphics3.DrawImage(image2, img.Width, (bitmap.Height - image2.Height) / 2, image2.Width, image2.Height); //932
              }                                                                                     //933
              // MakeTransparent() without arguments makes every pixel that has the colour of the
              // bottom-left pixel transparent. That pixel is white background when the strip is
              // taller than img, and img's own bottom-left pixel otherwise. In that second case,
              // matching pixels inside img become transparent too.
              bitmap.MakeTransparent();                                                             //934
              // Save writes to savePath as given. A failure such as a missing folder throws, and
              // the catch turns it into -1.
              bitmap.Save(savePath);                                                                //935
              width = bitmap.Width;                                                                 //936
              height = bitmap.Height;                                                               //937
            }                                                                                       //938
          }                                                                                         //939
        }                                                                                           //940
      }                                                                                             //941
      catch (Exception ex)                                                                          //942
      {                                                                                             //943
        InfoLog.write("图片合成失败:" + ex.ToString(), true);                                       //944
        result = -1;                                                                                //945
      }                                                                                             //946
      return result;                                                                                //947
    }                                                                                               //948

    /// <summary>
    /// Places img1 on the left and img2 on the right of a new white canvas, then saves the result
    /// under a .jpg name in a freshly created GUID-named folder under Temp. savePath is assigned
    /// before any image is loaded, so when -1 is returned after logging it names a file that was
    /// never written. The canvas takes img1's height and img2 is drawn from the top at its own
    /// size. Rows of a taller img2 fall outside the canvas, and a shorter img2 leaves white below
    /// it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //950
    public static int GenerateImage(string img1Path, string img2Path, ref string savePath)          //951
    {                                                                                               //952
      int result = 0;                                                                               //953
      try                                                                                           //955
      {                                                                                             //956
        string environmentVariable = Environment.GetEnvironmentVariable("Temp");                    //958
        savePath = environmentVariable + "\\" + Guid.NewGuid();                                     //960
        var directoryInfo = new System.IO.DirectoryInfo(savePath);                                  //961
        directoryInfo.Create();                                                                     //962
        savePath = savePath + "\\" + Guid.NewGuid() + ".jpg";                                       //964
        Bitmap image = new Bitmap(img2Path);                                                        //966
        int width = image.Width;                                                                    //967
        int height = image.Height;                                                                  //968
        using (Bitmap image2 = new Bitmap(img1Path))                                                //969
        {                                                                                           //970
          using (Bitmap image3 = new Bitmap(image2.Width + width, image2.Height))                   //971
          {                                                                                         //972
            using (Graphics graphics = Graphics.FromImage(image3))                                  //973
            {                                                                                       //974
              graphics.Clear(Color.White);                                                          //975
              // These quality settings affect resampling when an image is drawn at a size other
              // than its own. Both DrawImage calls below use each image's own width and height.
              graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic; //976
              graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;          //977
              graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality; //978
              graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;          //979
              graphics.DrawImage(image2, 0, 0, image2.Width, image2.Height);                        //980
              graphics.DrawImage(image, image2.Width, 0, width, height);                            //981
            }                                                                                       //982
            // As in the other overload, the colour of the bottom-left pixel becomes transparent.
            // Here that pixel always belongs to img1, because img1 fills the full height at the
            // left edge.
            image3.MakeTransparent();                                                               //983
            image3.Save(savePath);                                                                  //984
          }                                                                                         //985
        }                                                                                           //986
      }                                                                                             //987
      catch (Exception ex)                                                                          //988
      {                                                                                             //989
        InfoLog.write("图片合成失败:" + ex.ToString() + "\r\n" + ex.StackTrace, true);              //990
        result = -1;                                                                                //991
      }                                                                                             //992
      return result;                                                                                //993
    }                                                                                               //994

    /// <summary>
    /// Returns a seven-digit decimal string from 1000000 to 9999999 built from cryptographic random
    /// bytes. Four bytes form an unsigned 32-bit value, which modulo 9000000 gives 0 to 8999999,
    /// and then 1000000 is added. Example: 123456789 % 9000000 = 6456789, so the result is
    /// "7456789". The value never starts with 0, so the string is always seven characters long.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //996
    public static string CreateRandomNum()                                                          //997
    {                                                                                               //998
      byte[] randomBytes = new byte[4];
      // RandomNumberGenerator supplies cryptographic random bytes, and the generator is disposed
      // as soon as the four bytes are filled.
      using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
      {
        generator.GetBytes(randomBytes);
      }
      return (1000000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 9000000u)).ToString();        //1001
    }                                                                                               //1002

    /// <summary>
    /// Shows showInfo in an OK-only message box titled 课前助手. ServiceNotification shows the box on
    /// the active desktop as a top-level window that needs no owner. Errors while showing it are
    /// logged instead of thrown to the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //1003
    public static void MyMessageBox(string showInfo, Form form = null)                              //1004
    {
      try
      {
        MessageBox.Show(showInfo, "课前助手", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification); //1006
      }
      catch (Exception ex)                                                                          //1007
      {                                                                                             //1008
        InfoLog.write("MyMessageBox" + ex.Message, true);                                           //1009
      }
    }                                                                                               //1043

    /// <summary>
    /// Sends one command over UDP, calling PreLessonAssistantHandler.InitUdp on every call before
    /// DsUdpSend.m_DsUdpSend is used. The command goes in COMMAND and the encoded msg in CUSTOM. A
    /// fresh GUID goes in GUID, so each message carries its own id even when command and text
    /// repeat. The target is StaticParam.IEndPoint as it stands at call time. Nothing is caught, so
    /// setup or send errors reach the caller.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //1045
    public static void SendMsg(string cmd, string msg)                                              //1046
    {                                                                                               //1047
      PreLessonAssistantHandler.InitUdp();                                                          //1048
      // msg goes through the same Base64, then gzip, then Base64 chain as StartExe's argument.
      // Example: "ab" first becomes "YWI=", which is then gzipped and Base64-encoded again.
      string encodedMsg = GZipCompressString(strTobase64(msg));                                     //1049
      LessonPreparationToolAddIn.UDPHandler.UDPProtocol.DsUdpData.DSMSG dsmsg = default(LessonPreparationToolAddIn.UDPHandler.UDPProtocol.DsUdpData.DSMSG); //1050
      dsmsg.COMMAND = cmd;                                                                          //1055
      dsmsg.GUID = Guid.NewGuid().ToString();                                                       //1056
      dsmsg.CUSTOM = encodedMsg;                                                                    //1057
      dsmsg.TARGETPORT = StaticParam.IEndPoint;                                                     //1058
      DsUdpSend.m_DsUdpSend.SendMessage(dsmsg);                                                          //1059
    }                                                                                               //1060

    /// <summary>
    /// Rewrites a file that begins with the characters BJCAA into a plain copy and returns true
    /// with realPath set to that copy. The copy keeps the original file name inside a new
    /// GUID-named folder under Temp. A file without that start returns false with realPath set to
    /// srcPath, so callers can open realPath in either case. Any exception also returns false, and
    /// realPath is then left as passed in.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]                                                      //1062
    public static bool getRealRes(string srcPath, ref string realPath)                              //1063
    {                                                                                               //1064
      try                                                                                           //1065
      {                                                                                             //1066
        // The path is split only on backslashes, so for a Windows-style path the last piece is the
        // file name, and the output file reuses it.
        string[] pathParts = srcPath.Split('\\');                                                   //1067
        FileStream fileStream = new FileStream(srcPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite); //1068
        BinaryReader binaryReader = new BinaryReader(fileStream, Encoding.Default);                 //1069
        // ReadChars decodes with the system default code page. For single-byte ASCII characters
        // like these, the five characters read are the first five bytes of the file.
        if (new string(binaryReader.ReadChars(5)) != "BJCAA")                                       //1070
        {                                                                                           //1071
          binaryReader.Close();                                                                     //1072
          fileStream.Close();                                                                       //1073
          realPath = srcPath;                                                                       //1074
          return false;                                                                             //1075
        }                                                                                           //1076
        // The header layout is 5 header characters plus two Int32 values, 13 bytes in all, which
        // is why every later offset starts at 13. blockSize is the size of each of the two leading
        // blocks. trailerSize is the size of a trailing section that is left out of the output.
        int blockSize = binaryReader.ReadInt32();                                                   //1077
        int trailerSize = binaryReader.ReadInt32();                                                 //1078
        fileStream.Seek(-(long)trailerSize, SeekOrigin.End);                                        //1079
        // The trailing trailerSize characters are read and thrown away. This step only moves the
        // stream position.
        new string(binaryReader.ReadChars(trailerSize));                                            //1080
        // Each call creates its own GUID-named folder, so two sources with the same file name
        // never collide, even though the output keeps that name.
        string outputPath = System.Environment.GetEnvironmentVariable("Temp") + "\\" + Guid.NewGuid(); //1081
        DirectoryInfo directoryInfo = new DirectoryInfo(outputPath);                                //1082
        directoryInfo.Create();                                                                     //1083
        outputPath = outputPath + "\\" + pathParts[pathParts.Length - 1];                           //1084
        // The output is the second block, then the first block, then the rest. Example: with
        // blockSize = 100, trailerSize = 20 and a 1000-byte file, bytes 113–212 are written first,
        // then bytes 13–112, then bytes 213–979 (767 bytes). The last 20 bytes are dropped.
        fileStream.Seek(13 + blockSize, SeekOrigin.Begin);                                          //1085
        byte[] block = binaryReader.ReadBytes(blockSize);                                           //1086
        FileStream fileStream2 = new FileStream(outputPath, FileMode.CreateNew);                    //1087
        BinaryWriter binaryWriter = new BinaryWriter(fileStream2);                                  //1088
        binaryWriter.Write(block);                                                                  //1089
        fileStream.Seek(13, SeekOrigin.Begin);                                                      //1090
        block = binaryReader.ReadBytes(blockSize);                                                  //1091
        binaryWriter.Write(block);                                                                  //1092
        fileStream.Seek(13 + (blockSize * 2), SeekOrigin.Begin);                                    //1093
        // The length of the remainder is the file length minus the header, the trailer and both
        // swapped blocks. If blockSize or trailerSize is larger than the file allows, the count goes
        // negative and ReadBytes throws, and the outer catch returns false.
        block = binaryReader.ReadBytes((int)fileStream.Length - 13 - trailerSize - (blockSize * 2)); //1094
        binaryWriter.Write(block);                                                                  //1095
        fileStream.Close();                                                                         //1096
        binaryReader.Close();                                                                       //1097
        fileStream2.Close();                                                                        //1098
        binaryWriter.Close();                                                                       //1099
        realPath = outputPath;                                                                      //1100
        return true;                                                                                //1101
      }                                                                                             //1102
      catch                                                                                         //1103
      {                                                                                             //1104
        return false;                                                                               //1105
      }                                                                                             //1106
    }                                                                                               //1107

    /// <summary>The time as a number: seconds since 1970-01-01 UTC (the signed login's timestamp and nonce).</summary>
    public static string ToNumberStringDate(DateTime time)
    {
      // ToUniversalTime treats a DateTime of kind Unspecified as local time. The cast to long
      // drops fractions of a second, so a time 100.9 seconds after the epoch in UTC gives "100".
      return ((long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
    }
  }                                                                                                 //1108
}                                                                                                   //1109
