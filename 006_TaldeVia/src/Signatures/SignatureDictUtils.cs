/*
 * Groups upload entries into signing requests and writes the returned signatures back onto those
 * entries. Signature walks the list and appends each entry's OSS file name and key to a request
 * string. For each full group it calls the client's get_assign, deserializes the reply into a
 * SignatureReturn and passes it to the list overload of Update. Both Update overloads key each
 * returned signature by the first 36 characters of its file name. The list overload matches that
 * key against UploadInfo.Id; the dictionary overload looks up a list by it and then matches full
 * file names. Results are integer codes, 0 for success, with a message in errMsg for most
 * failures.
 */
#region 引用命名空间

using System;
using System.Collections.Generic;
using TaldeVia.Entities;
using TaldeVia.Utils;

#endregion

namespace TaldeVia.Signatures
{
    public class SignatureDictUtils
    {
        /// <summary>  
        /// 更新签名侦  
        /// </summary>  
        public static int Update(SignatureReturn signatureReturn, ref Dictionary<string, List<OssSignatureInfo>> ossSignatures, ref string errMsg)
        {
            // Null input returns 1 before any entry is changed.
            if (signatureReturn == null || ossSignatures == null)
            {
                errMsg = "SignatureDictUtils.Update ErrorNullParameters";
                return 1;
            }

            if (signatureReturn.SignatureList == null)
            {
                errMsg = "signatureReturn.SignatureList is null";
                return 1;
            }

            var nRet = 0;

            var tmpTestId = string.Empty;
            var dwEq = false;

            try
            {
                List<OssSignatureInfo> tmpLstOssSignatureInfos = null;
                // Each returned signature is handled on its own. A miss or a failed lookup does
                // not stop the loop, so later signatures are still applied.
                foreach (Signature signature_coll in signatureReturn.SignatureList)
                {
                    // The first 36 characters of the returned file name form the dictionary key. A
                    // file name shorter than 36 characters makes Substring throw, which the catch
                    // turns into code 5; entries already updated keep their new values.
                    tmpTestId = signature_coll.FileName.Substring(0, 36);
                    if (ossSignatures.ContainsKey(tmpTestId))
                    {
                        if (ossSignatures.TryGetValue(tmpTestId, out tmpLstOssSignatureInfos))
                        {
                            dwEq = false;
                            // Only the first entry whose FileName matches case-insensitively gets
                            // the signature and time; the break stops the search.
                            foreach (var tmpOssSignatureInfo in tmpLstOssSignatureInfos)
                            {
                                if (string.Compare(signature_coll.FileName, tmpOssSignatureInfo.FileName, true) == 0)
                                {
                                    // dwEq was reset to false before the search and the loop
                                    // breaks right after, so toggling here always leaves it true.
                                    dwEq = !dwEq;
                                    tmpOssSignatureInfo.OssSignature = signature_coll.SignatureDetail;
                                    tmpOssSignatureInfo.SignatureTime = signature_coll.Date_Time;
                                    break;
                                }
                            }

                            if (dwEq)
                            {
                                InfoLog.Write("找到当前文件: " + signature_coll.FileName + ",的签名:" + signature_coll.SignatureDetail, false);
                            }
                            else
                            {
                                InfoLog.Write("未找到当前文件: " + signature_coll.FileName + ",的签名:" + signature_coll.SignatureDetail, false);
                            }
                        }
                        else
                        {
                            // Sets code 5 but keeps looping, so later signatures can still be
                            // applied while the method returns 5.
                            nRet = 5;
                            errMsg = "SignatureDictUtils.Update: 未成功从字典中获取值";
                        }
                    }
                    else
                    {
                        // A signature whose key is not in the dictionary is only logged; it does
                        // not change the return code.
                        InfoLog.Write("返回的签名信息中含有未提供的试题ID", false);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to the log only; errMsg is not set on this path.
                InfoLog.Write("SignatureDictUtils.Update: " + ex.Message, false);
                nRet = 5;
            }

            return nRet;
        }

        /// <summary>  
        /// 更新签名侦  
        /// </summary>  
        public static int Update(SignatureReturn signatureReturn, ref List<UploadInfo> ossSignatures, ref string errMsg)
        {
            if (signatureReturn == null || ossSignatures == null)
            {
                errMsg = "SignatureDictUtils.Update ErrorNullParameters";
                return 1;
            }

            if (signatureReturn.SignatureList == null)
            {
                errMsg = "signatureReturn.SignatureList is null";
                return 1;
            }

            var nRet = 0;

            var tmpTestId = string.Empty;
            var dwEq = false;

            try
            {
                foreach (Signature signature_coll in signatureReturn.SignatureList)
                {
                    // Here the 36-character prefix is compared with UploadInfo.Id rather than the
                    // full file name. If two returned signatures share a prefix, both land on the
                    // same entry and the later one's values remain.
                    tmpTestId = signature_coll.FileName.Substring(0, 36);
                    dwEq = false;
                    // Only the first entry with a matching Id is updated; later entries with the
                    // same Id keep their old signature.
                    foreach (var tmpOssSignatureInfo in ossSignatures)
                    {
                        if (string.Compare(tmpOssSignatureInfo.Id, tmpTestId, true) == 0)
                        {
                            tmpOssSignatureInfo.Signature = signature_coll.SignatureDetail;
                            tmpOssSignatureInfo.SignatureTime = signature_coll.Date_Time;
                            dwEq = true;
                            break;
                        }
                    }

                    if (dwEq)
                    {
                        InfoLog.Write("找到当前文件: " + signature_coll.FileName + ",的签名:" + signature_coll.SignatureDetail, false);
                    }
                    else
                    {
                        // An unmatched signature is logged but still counts as success.
                        InfoLog.Write("未找到当前文件: " + signature_coll.FileName + ",的签名:" + signature_coll.SignatureDetail, false);
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.Write("SignatureDictUtils.Update: " + ex.Message, false);
                nRet = 5;
            }

            return nRet;
        }

        /// <summary>  
        /// 为上传信息列表进行分组批量签名  
        /// </summary>  
        /// <param name="ossClient">OSS客户端</param>  
        /// <param name="lstUploadInfos">上传信息列表</param>  
        /// <param name="nGroupCount">每组签名的个数</param>  
        /// <param name="errMsg">错误信息</param>  
        /// <returns></returns>  
        public static int Signature(DsAliyunSDK ossClient, ref List<UploadInfo> lstUploadInfos, int nGroupCount, ref string errMsg)
        {
            // A null client or list, or a group size below 1, all return 1 with the same message.
            if (ossClient == null || lstUploadInfos == null || nGroupCount < 1)
            {
                errMsg = "上传信息列表为空";
                return 1;
            }

            if (lstUploadInfos.Count == 0)
            {
                errMsg = "上传信息列表元素个数为0";
                return 1;
            }

            var nRet = 0;

            // Every batch starts from this prefix; each entry then adds one object with file_name
            // and key, followed by a comma.
            var tmpNonSignatureInfo = "{method:\"PUT\n\napplication/octet-stream\n\",signature_list:[";
            var tmpSigningInfo = tmpNonSignatureInfo;
            var bSigning = false;

            var strSignatureReturn = string.Empty; //签名返回值
            var nForCount = 0;
            object tmpSignatureRetObj = null;

            try
            {
                InfoLog.Write("开始进行签名！", false);
                foreach (UploadInfo tmpOssSignatureInfo in lstUploadInfos)
                {
                    //为信息进行json字符串封装  
                    tmpSigningInfo += "{" + string.Format("file_name:\"{0}\",key:\"{1}\",",
                                                          tmpOssSignatureInfo.OssFileName,
                                                          tmpOssSignatureInfo.OssKey) + "},";
                    // nForCount is compared before it is incremented, so a batch is sent on the
                    // nGroupCount-th entry. With nGroupCount 3 and five entries, entries 1 and 2
                    // (counts 0 and 1) only append, and entry 3 (count 2) sends all three. Entries
                    // 4 and 5 append and are sent after the loop. With nGroupCount 1, every entry
                    // is sent at once.
                    if (nForCount++ < nGroupCount - 1)
                    {
                        if (!bSigning)
                        {
                            // bSigning marks entries waiting in an unsent batch. It stays false
                            // when the list length is an exact multiple of nGroupCount, so no
                            // empty request is sent at the end.
                            bSigning = !bSigning;
                        }
                    }
                    else
                    {
                        // Drops the trailing comma after the last entry before closing the array
                        // and the object.
                        tmpSigningInfo = tmpSigningInfo.Substring(0, tmpSigningInfo.Length - 1);
                        tmpSigningInfo += "]}";
                        // Each failure sets its code (13 signing, 14 deserializing, 15 applying)
                        // before throwing, so the catch below can return it. Batches already
                        // applied stay on the list.
                        if (ossClient.get_assign(tmpSigningInfo, ref strSignatureReturn, ref errMsg, true, false) != 0)
                        {
                            nRet = 13;
                            throw new Exception("为字符串进行批量签名出错: " + errMsg + ": " + tmpSigningInfo);
                        }
                        InfoLog.Write("签名返回: " + strSignatureReturn, false);
                        //反序列化为签名类   
                        if (SerializeUtils.Serialize(strSignatureReturn, typeof(SignatureReturn), ref tmpSignatureRetObj,
                                                ref errMsg) != 0)
                        {
                            nRet = 14;
                            throw new Exception("序列化字符串出错: " + errMsg);
                        }
                        //为签名字段赋值  
                        var tmpSignatureRet = tmpSignatureRetObj as SignatureReturn;
                        // A reply that does not deserialize to SignatureReturn is null after the
                        // as cast; Update rejects it with 1 and this method reports 15.
                        if (Update(tmpSignatureRet, ref lstUploadInfos, ref errMsg) != 0)
                        {
                            nRet = 15;
                            throw new Exception("同步序列化签名信息到字典失败" + errMsg);
                        }
                        //重新开始下一组批量签名  
                        nForCount = 0;
                        // Resetting the string, counter and flag starts the next batch from the
                        // bare prefix.
                        tmpSigningInfo = tmpNonSignatureInfo;
                        bSigning = false;
                    }
                }

                // Sends the partial last batch the same way as a full one.
                if (bSigning)
                {
                    tmpSigningInfo = tmpSigningInfo.Substring(0, tmpSigningInfo.Length - 1);
                    tmpSigningInfo += "]}";
                    if (ossClient.get_assign(tmpSigningInfo, ref strSignatureReturn, ref errMsg, true, false) != 0)
                    {
                        nRet = 13;
                        throw new Exception("为字符串进行批量签名出错: " + errMsg + ": " + tmpSigningInfo);
                    }

                    InfoLog.Write("签名返回: " + strSignatureReturn, false);

                    //反序列化为签名类  
                    if (SerializeUtils.Serialize(strSignatureReturn, typeof(SignatureReturn), ref tmpSignatureRetObj,
                                                ref errMsg) != 0)
                    {
                        nRet = 14;
                        throw new Exception("序列化字符串出错: " + errMsg);
                    }

                    //为签名字段赋值  
                    var tmpSignatureRet = tmpSignatureRetObj as SignatureReturn;
                    if (Update(tmpSignatureRet, ref lstUploadInfos, ref errMsg) != 0)
                    {
                        nRet = 15;
                        throw new Exception("同步序列化签名信息到字典失败" + errMsg);
                    }
                }
                InfoLog.Write("结束签名！", false);
            }
            catch (Exception ex)
            {
                // Errors are only logged; errMsg keeps whatever the failing step wrote into it.
                InfoLog.Write(ex.Message, false);
            }
            return nRet;
        }
    }
}
