/*
 * Wraps a native recognition library, turning its numeric return codes into the ER_* enums and its
 * per-field, per-character output into WSCard, WSField and WSBinField objects. Each card side runs
 * SetCardImageFile, an optional user-define handle, AutoRecogSide or ManualRecogSide, then loops
 * that read every field's type, rectangle and characters, then a JPG export that is attached to
 * the card and deleted. The native side keeps the current image, the last result and the
 * user-define store between calls, so field reads must directly follow the recognition or parse
 * that filled them. Static helpers map between recognition and UI charsets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using WSBUtility;
namespace WSBKernel
{
    public class WSKernel
    {
        /// <summary>
        /// Set only by the constructor; every WSLog call passes it, and the recognition methods
        /// build their temporary JPG paths from its TempPath.
        /// </summary>
        private EnviObj m_EnviObj = null;
        private string m_stLogPath;
        private string m_stSettingPath;
        /// <summary>
        /// Results of Open: native -1, -2, -3, -4 and 0 map to named members, and any other code or
        /// an exception maps to ER_INTERNEL_ERROR.
        /// </summary>
        public enum ER_OPEN
        {
            ER_SUCESS = 0,
            ER_INTERNEL_ERROR,
            ER_LIBRARY_MISS,
            ER_OPENDB_FAIL,
            ER_CHRSET_FAIL,
            ER_ARALDY_LOAD
        }

        /// <summary>
        /// Shared result type for image loading, side recognition and whole-card methods; native
        /// codes reach it through SetCardImageFile and the RecogSide switches, while
        /// ER_PARAMETER_FAIL is produced only by managed checks for missing file names.
        /// </summary>
        public enum ER_REG
        {
            ER_SUCESS = 0,
            ER_FILE_NOT_EIXST,
            ER_FILE_FMT_ERROR,
            ER_INTERNEL_ERROR,   
            ER_CHARSET_NOT_SUPPORT,
            ER_IMAET_NOT_SET,
            ER_KERNEL_FAIL,
            ER_SERIAL_ERROR,
            ER_PARAMETER_FAIL,
        }

        public enum ER_SCI
        {
            ER_SUCESS = 0,
            ER_INTERNEL_ERROR,
            ER_FILE_NOT_EIXST,
            ER_FILE_FMT_ERROR
        }

        /// <summary>
        /// Results of SetSerialNumber: 0 is success, -14 a decode failure, -9 invalid, and -13 or
        /// any other code an internal error.
        /// </summary>
        public enum ER_SS
        {
            ER_SUCESS = 0,
            ER_INTERNEL_ERROR,
            ER_DECODE_FAIL,
            ER_INVALIDATE
        }

        [DllImport(@"\Object\WCardSDK.dll", CharSet = CharSet.Unicode)]
        private static extern int WCard_SetCardImageFileW(string szImageFile);

        /// <summary>
        /// The pointer parameter takes the address of a local counter, so callers must be unsafe;
        /// the array length is passed as the buffer size, and the library writes the charset count
        /// back through the pointer.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern unsafe int WCard_GetAllCharSet(ushort[] pwCharSetID, int nCharSetIDLength, ushort* pwCharSetNumber);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern unsafe int WCard_GetRegionByCharSetID(ushort wCharSetID, ushort[] pwRegionID, int nRegionIDLength, ushort* pwRegionNumber, bool bAutoMode);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern int WCard_Open();

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern int WCard_SetSerialNumber(char[] szSerialNumber);
 
        [DllImport(@"\Object\WCardSDK.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int WCard_GetLastClip(StringBuilder strChar, ref int rnLength, ref int nleft, ref int ntop, ref int nright, ref int nbottom);

        [DllImport(@"\Object\WCardSDK.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int WCard_GetLastClipCount();

        /// <summary>
        /// Reads one character of the last clip result together with its box; a single char is
        /// passed by reference, so each index gives one char, and a false result makes the clip
        /// loops skip that index.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool WCard_GetLastClipByIdx(short nIdx, ref char szChar, ref int nleft, ref int ntop, ref int nright, ref int nbottom);

        /// <summary>
        /// Bound to the native entry named WCard_SingleClipRecogEX; both clip methods pass an
        /// HBITMAP, a null user-define pointer, and bForceAngle true with degree 0.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", EntryPoint = "WCard_SingleClipRecogEX", SetLastError = true)]
        private static extern int WCard_SingleClipRecog(IntPtr hBMp, ushort wFieldType, IntPtr hUserDef, bool bForceAngle, uint dwForceAngleDegree, ushort wCharSet);

       /// <summary>
       /// On success writes the field count through nField and reports the detected charset and
       /// angle through the two ref outputs; AutoRecogSide turns the charset into an enum through
       /// CheckRowCharsetIDValidate.
       /// </summary>
       [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static unsafe extern int WCard_AutoRecog(int* nField, IntPtr hUserDef, ushort wCharSetSetting, ref ushort wCharSetGetting, ref ulong dwAngleGetting);

        /// <summary>
        /// Unlike the automatic call, it takes the angle and charset as inputs and has no output
        /// for a detected charset.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static unsafe extern int WCard_ManualRecog(int* nField, IntPtr hUserDef, bool bForceAngle, ushort dwForceAngleDegree, ushort wCharSet);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private unsafe static extern int WCard_GetFieldNum(int* nField);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern int WCard_GetCharNumByFieldIdx(ushort nFieldSeq);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern int WCard_GetCharRectByFieldIdx(ushort nFieldSeq, ushort nCharSeq,
            ref int nleft, ref int ntop, ref int nright, ref int nbottom);

        /// <summary>
        /// Writes the text of one character into strChar, at most nLength units, and the needed
        /// length into nLengthReq; the field loops pass a builder with a capacity of 30 and keep
        /// only its first char for the field text.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_GetCharByFieldIdx(ushort nFieldSeq, ushort nCharSeq, StringBuilder strChar, int nLength, ref int nLengthReq);

        /// <summary>
        /// The field type comes back as a short that the loops cast to KernelID and compare against
        /// ICR_* members.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern int WCard_GetFieldTypeByIdx(ushort nFieldSeq, ref short pwType);
       
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true)]
        private static extern int WCard_GetFieldRectByIdx(ushort nFieldSeq, ref int nleft, ref int ntop, ref int nright, ref int nbottom);

        /// <summary>
        /// Writes the current image as a JPG to pszFileName; every caller passes 2 as the second
        /// argument and treats a 0 result as success.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_GetJPGImageFile(string pszFileName, ushort wQuility);

        /// <summary>
        /// Fills pHMen with a handle to the user definitions inserted since the last reset;
        /// GetUserUserDefineHandle calls it only after at least one insert.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_AllocUserDefMem(ref IntPtr pHMen);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_FreeUserDefMem();

        /// <summary>
        /// GetUserUserDefineHandle passes the 1-based list position as dwUserDefID, and 1, 2 or 0
        /// as byCahrsetType.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_InsertUserDef(string strName, string strKey, ushort wCharset, uint dwUserDefID, byte byCahrsetType);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_ResetUserDef();

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_SetChineseOutputCharset(ushort wCharSet);

        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern void Wcard_EnablebCapitalizeName(bool bEnable);

        /// <summary>
        /// Starts parsing free text; both parse methods continue only on 0, then read fields with
        /// the same by-index calls used after recognition.
        /// </summary>
        [DllImport(@"\Object\WCardSDK.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int WCard_StartParser(string strContactInfo);

        /// <summary>
        /// Frees the GDI bitmap that Bitmap.GetHbitmap creates, which the garbage collector does
        /// not release; the clip methods call it right after the recognition call that uses the
        /// handle.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

     
        /// <summary>
        /// Asks the library how many fields the last recognition or parse produced. A nonzero
        /// return is logged as an error and, like an exception (logged at debug level), gives 0, so
        /// callers see failure and an empty result the same way.
        /// </summary>
        public unsafe int GetFieldNum()
        {
            int nFieldNum = 0;
            try
            {    
                int nRtn = WCard_GetFieldNum(&nFieldNum);
                if (nRtn !=0)
                {
                    WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.ERROR, "GetFieldNumrtn = {0}  ", nRtn);
                }
                // The -12 case and the default both return 0; only code 0 lets the count through.
                switch (nRtn)
                {
                    case (int)ER_REG.ER_SUCESS:
                        break;
                    case -12:
                        return 0;
                    default:
                        return 0; 
                }                
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.DEBUG, "GetFieldNum" + e.Message);
                return 0; ;
            }
            return nFieldNum;
        }
        /// <summary>
        /// Keeps the environment object for logging and temp paths; nothing native is opened here,
        /// and Open is a separate call.
        /// </summary>
        public WSKernel(EnviObj obj )
        {
            m_EnviObj = obj;
        }

        /// <summary>
        /// Passed as the last argument of every FromKernelString call; until
        /// SetChineseOutputCharset runs, it holds the enum's default value.
        /// </summary>
        WRECOG_CharSet CurrChineseOutput
        {
            get;set;
        }

        /// <summary>
        /// Stores the charset for later FromKernelString calls and forwards it to the library;
        /// PP_NULL is sent as 0, and any other member as its numeric value.
        /// </summary>
        public void SetChineseOutputCharset(WRECOG_CharSet rCharSet)
        {
            CurrChineseOutput =  rCharSet;
            if (rCharSet == WRECOG_CharSet.PP_NULL)
            {
                WCard_SetChineseOutputCharset(0);
            }
            else
            {
                WCard_SetChineseOutputCharset((ushort)rCharSet);
            }
        }
        /// <summary>
        /// Passes the flag straight to the library; unlike SetChineseOutputCharset, nothing is kept
        /// on the managed side.
        /// </summary>
        public void EnablebCapitalizeName(bool bEnable)
        {
           Wcard_EnablebCapitalizeName(bEnable);
        }
        /// <summary>
        /// Hands the image path to the library; every recognition path calls this first and
        /// continues only on ER_SUCESS. Native -6 becomes ER_FILE_NOT_EIXST and -5 or -7 becomes
        /// ER_FILE_FMT_ERROR; any other nonzero code, or a logged exception, becomes
        /// ER_INTERNEL_ERROR.
        /// </summary>
        private ER_REG SetCardImageFile(string strJpgFileName)
        {
            try
            {
                int nReturnV = WCard_SetCardImageFileW(strJpgFileName);
                switch (nReturnV)
                {
                    case -6:
                        return ER_REG.ER_FILE_NOT_EIXST;
                    case -5:
                    case -7:
                        return ER_REG.ER_FILE_FMT_ERROR;
                    case 0:
                        return ER_REG.ER_SUCESS;
                    default:
                        return ER_REG.ER_INTERNEL_ERROR;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.ERROR, "SetCardImageFile: " + e.Message);
            
                return ER_REG.ER_INTERNEL_ERROR;
            }
        }

        /// <summary>
        /// Fills aryCharSetID with charset IDs and returns the count the library reports, or 0 when
        /// an exception occurs, for example on a null array. The return code of the retry is not
        /// examined; only the count is returned.
        /// </summary>
        public static unsafe int GetAllCharSet(ushort[] aryCharSetID)
        {
            try
            {

                ushort wnLength = 0;
                int nReturnV = WCard_GetAllCharSet(aryCharSetID, aryCharSetID.Length, &wnLength);

                // On -11 the call is repeated with a buffer of the reported count plus one.
                // Array.Resize works on the parameter's own reference, so the retry writes into a
                // new array; as many IDs as fit are copied back into the caller's.
                if (nReturnV == -11)
                {
                    ushort[] aryCaller = aryCharSetID;
                    Array.Resize(ref aryCharSetID, wnLength + 1);
                    nReturnV = WCard_GetAllCharSet(aryCharSetID, aryCharSetID.Length, &wnLength);
                    // Example: a 4-slot array and a reported count of 10 give an 11-slot retry
                    // buffer; 4 IDs are copied back and 10 is returned, so the count can exceed
                    // what the caller's array holds.
                    Array.Copy(aryCharSetID, aryCaller, Math.Min(aryCaller.Length, aryCharSetID.Length));
                }
                return wnLength;
            }
            catch (Exception)
            {
                return 0;
            }

        }
        /// <summary>
        /// Uses the same buffer-retry scheme as GetAllCharSet for the regions of one charset, and
        /// passes bAutoMode through unchanged. A -10 result, from either the first call or the
        /// retry, returns 0, as does an exception; otherwise the reported count is returned, even
        /// when it exceeds aryRegion.Length.
        /// </summary>
        public unsafe ushort GetRegionByCharSetID(ushort wCharSetID, ushort[] aryRegion, bool bAutoMode)
        {
            try
            {

                ushort wRegionLength = 0;
                int nReturnV = WCard_GetRegionByCharSetID(wCharSetID, aryRegion, aryRegion.Length, &wRegionLength, bAutoMode);

                if (nReturnV == -11)
                {
                    ushort[] aryCaller = aryRegion;
                    Array.Resize(ref aryRegion, wRegionLength + 1);
                    nReturnV = WCard_GetRegionByCharSetID(wCharSetID, aryRegion, aryRegion.Length, &wRegionLength, bAutoMode);
                    Array.Copy(aryRegion, aryCaller, Math.Min(aryCaller.Length, aryRegion.Length));
                }
                if (nReturnV == -10)
                {
                    return 0;
                }
                return wRegionLength;
            }
            catch (Exception)
            {
                return 0;
            }

        }
        /// <summary>
        /// Initialises the library and logs the raw result at debug level. An exception, such as
        /// the DLL failing to load, is logged at error level and reported as ER_INTERNEL_ERROR.
        /// </summary>
        public ER_OPEN Open()
        {
            try
            {
               
                int nReturnV = WCard_Open();
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.DEBUG, "WCard_Open Result : " + nReturnV.ToString());
                switch (nReturnV)
                {
                    case -2:
                        return ER_OPEN.ER_ARALDY_LOAD;
                    case -1:
                        return ER_OPEN.ER_LIBRARY_MISS;
                    case -3:
                        return ER_OPEN.ER_CHRSET_FAIL;
                    case -4:
                        return ER_OPEN.ER_OPENDB_FAIL;
                    case 0:
                        return ER_OPEN.ER_SUCESS;
                    default:
                        return ER_OPEN.ER_INTERNEL_ERROR;                        
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.ERROR, "WCard_Open Exception : " + e.Message);
            
                return ER_OPEN.ER_INTERNEL_ERROR;
            }
        }

        /// <summary>
        /// Passes the characters to the library as given; any exception maps to ER_INTERNEL_ERROR
        /// and, unlike in Open, is not logged.
        /// </summary>
        public ER_SS SetSerialNumber(char[] szSerialNumber)
        {
            try
            {
                int nReturnV = WCard_SetSerialNumber(szSerialNumber);
                switch (nReturnV)
                {
                    case 0:
                        return ER_SS.ER_SUCESS;
                    case -13:
                        return ER_SS.ER_INTERNEL_ERROR;
                    case -14:
                        return ER_SS.ER_DECODE_FAIL;
                    case -9:
                        return ER_SS.ER_INVALIDATE;
                    default:
                        return ER_SS.ER_INTERNEL_ERROR;
                }
            }
            catch (Exception)
            {
                return ER_SS.ER_INTERNEL_ERROR;
            }
        }       

        /// <summary>
        /// Manual recognition with a null user-define pointer and caller-chosen angle forcing. On
        /// code 0 the field count goes into nFieldNum; every failure leaves nFieldNum unchanged.
        /// -10 maps to ER_CHARSET_NOT_SUPPORT, -9, -13 and -14 to ER_SERIAL_ERROR, -12 to
        /// ER_IMAET_NOT_SET, and -5 to -8 or any unlisted code to ER_KERNEL_FAIL.
        /// </summary>
        private unsafe ER_REG ManualRecogSide(ref int nFieldNum, WRECOG_CharSet wCharSetSetting, bool bForceAngle, ushort dwForceAngleDegress)
        {
            try
            {
                IntPtr pUserDef = new IntPtr(0);
                int nLength = 0;
                int nReturnV = WCard_ManualRecog(&nLength, pUserDef, bForceAngle, dwForceAngleDegress, (ushort)wCharSetSetting);
                switch (nReturnV)
                {
                    case -10:
                        return ER_REG.ER_CHARSET_NOT_SUPPORT;
                    case -9:
                    case -13:
                    case -14:
                        return ER_REG.ER_SERIAL_ERROR;
                    case -12:
                        return ER_REG.ER_IMAET_NOT_SET;
                    case -8:
                        return ER_REG.ER_KERNEL_FAIL;
                    case -5:
                    case -6:
                    case -7:
                        return ER_REG.ER_KERNEL_FAIL;
                    case 0:
                        nFieldNum = nLength;
                        return ER_REG.ER_SUCESS;                  
                    default:
                        return ER_REG.ER_KERNEL_FAIL;
                }
            }
            catch (Exception)
            {
                return ER_REG.ER_INTERNEL_ERROR;
            }
                             
        }
        //识别CLIP
        public void SingleClipNameRecog(Bitmap rBmpClip, CARDSIDE cs, WRECOG_CharSet rCharSet, out WSNameGroup rFieldGroup, List<WCUserDefine> rUserDefine)
        {
            // Recognises a name clip and splits the text into up to four name fields. Characters
            // are read one by one and cut at each ';', and the parts go in order to Name,
            // First_Name, Middle_Name and Last_Name. Example: 'A;B' stores 'A' as Name and 'B' as
            // First_Name. rFieldGroup stays null when the library returns no characters, and over
            // holds the ID of the last field stored.
            WCFieldID over = WCFieldID.NULLFIELD;
            rFieldGroup = null;
            string strFullName = null;
            WSRect rectFullName = new WSRect();
            // The GDI handle made here is deleted right after the recognition call, so no later
            // step may use pMen.
            IntPtr pMen = rBmpClip.GetHbitmap();
       
            IntPtr pDefine = IntPtr.Zero;
            int retn = WCard_SingleClipRecog(pMen, 5051, pDefine, true, 0, (ushort)rCharSet);
            DeleteObject(pMen);
            // Frees native user-define memory after the clip call, whether or not a handle was
            // allocated.
            FreeUserDefineHandle();

            int nLength = WCard_GetLastClipCount();
            if (nLength > 0)
            {
                rFieldGroup = new WSNameGroup();
                WCFieldCateID[] aryCateID = new WCFieldCateID[] { WCFieldCateID.Name, WCFieldCateID.First_Name, WCFieldCateID.Middle_Name, WCFieldCateID.Last_Name };
                int nSplitCount = 0;
                string stWord = "";
                Rectangle rBmpRecg = new Rectangle(0, 0, rBmpClip.Width, rBmpClip.Height);
                for (short nIdx = 0; nIdx < nLength; nIdx++)
                {
                    char nChr = ' ';
                    WSRect zone_tmp = new WSRect();                
                    // A failed read skips the index; when that is the last index, the word still
                    // pending is never stored.
                    bool bReulst = WCard_GetLastClipByIdx(nIdx, ref nChr, ref zone_tmp.left, ref zone_tmp.top, ref zone_tmp.right, ref zone_tmp.bottom);
                    if(bReulst)
                    {
                        Rectangle rCharRect = new Rectangle(zone_tmp.left, zone_tmp.top, zone_tmp.right - zone_tmp.left, zone_tmp.bottom - zone_tmp.top);
                    // A separator or the final character closes the current word. The final
                    // character is appended first, even when it is ';', so a trailing separator
                    // ends up inside the last word.
                    if (nChr == ';' || nIdx == nLength - 1)
                    {
                        if (nIdx == nLength - 1)
                        {
                            stWord += nChr.ToString();
                        }
                        // Empty words, such as the one between two adjacent separators, store
                        // nothing but still advance nSplitCount, so ';;B' puts 'B' into
                        // Middle_Name.
                        if (string.IsNullOrEmpty(stWord) == false)
                        {
                            // Each name field gets the whole clip bitmap as its rectangle rather
                            // than the box of its characters.
                            zone_tmp.left = rBmpRecg.Left;
                            zone_tmp.right = rBmpRecg.Right;
                            zone_tmp.top = rBmpRecg.Top;
                            zone_tmp.bottom = rBmpRecg.Bottom;
                            WSField tmp_field = new WSField(WSField.GetFieldID(aryCateID[nSplitCount], 0));
                            over = tmp_field.FieldID;
                            WSBinField tmp_bin = new WSBinField();
                            tmp_bin.Rectangle = zone_tmp;
                            tmp_bin.RegCharSet = rCharSet;
                            tmp_bin.Side = cs;
                            tmp_field.SetBinData(tmp_bin);
                            tmp_field.SetValue(stWord);
                            rFieldGroup.SetField(aryCateID[nSplitCount], ref tmp_field);
                            // Keeps the text and box of the Name1 field for the single-name copy
                            // made after the loop.
                            if (tmp_field.FieldID == WCFieldID.Name1)
                            {
                                strFullName = stWord;
                                rectFullName = zone_tmp;
                            }
                            stWord = "";
                        }
                        nSplitCount++;
                        // Stops after four parts so aryCateID is never indexed past Last_Name; any
                        // later characters are dropped.
                        if (nSplitCount >= aryCateID.Length)
                        {
                            break;
                        }

                    }
                    else
                    {
                        stWord += nChr.ToString();
                    }
                    }
                   
                }              
            }
        

            // When the only field stored is Name1, its text is copied into First_Name1 as well, so
            // a clip with no separators such as 'A' fills both Name and First_Name with 'A'.
            if (rFieldGroup != null && over != 0)
                if (rFieldGroup.Count == 1 && over == WCFieldID.Name1)
            {
                WSField tmp_field = new WSField(WCFieldID.First_Name1);              
                WSBinField tmp_bin = new WSBinField();
                tmp_bin.Rectangle = rectFullName;
                tmp_bin.RegCharSet = rCharSet;
                tmp_bin.Side = cs;
                tmp_field.SetBinData(tmp_bin);
                tmp_field.SetValue(strFullName);
                rFieldGroup.SetField(WCFieldCateID.First_Name, ref tmp_field);
            }
        }

        /// <summary>
        /// Recognises a clip for one non-name category and yields at most one field. For name
        /// kernels (ICR_NAME, ICR_ENG_NAME) it returns at once with rField null; otherwise the
        /// category's kernel type from WSCard.GetKernelIDbyFieldCateID is passed as the field type.
        /// </summary>
        public void SingleClipRecog(Bitmap rBmpClip, WCFieldCateID nCateID, CARDSIDE cs, WRECOG_CharSet rCharSet, out WSField rField, List<WCUserDefine> rUserDefine)
        {
            rField = null;
            KernelID ktype = WSCard.GetKernelIDbyFieldCateID(nCateID);
            if (ktype == KernelID.ICR_NAME || ktype == KernelID.ICR_ENG_NAME)
            {
                return;
            }

            IntPtr pMen = rBmpClip.GetHbitmap();
                      
            IntPtr pDefine = IntPtr.Zero;
              int retn = WCard_SingleClipRecog(pMen, (ushort)ktype, pDefine, true, 0, (ushort)rCharSet);
            DeleteObject(pMen);

            FreeUserDefineHandle();

            // Clip results are read through the last-clip calls, not through the field-by-index
            // calls used for whole sides.
            int nLength = WCard_GetLastClipCount();
            if (nLength > 0)
            {
                string stWord = "";
                Rectangle rDrawRect = new Rectangle();
                for (short nIdx = 0; nIdx < nLength; nIdx++)
                {
                    char nChr = ' ';
                    WSRect zone_tmp = new WSRect();
                    bool bReulst = WCard_GetLastClipByIdx(nIdx, ref nChr, ref zone_tmp.left, ref zone_tmp.top, ref zone_tmp.right, ref zone_tmp.bottom);
                    if (bReulst)
                    {
                        Rectangle rCharRect = new Rectangle(zone_tmp.left, zone_tmp.top, zone_tmp.right - zone_tmp.left, zone_tmp.bottom - zone_tmp.top);
                        
                        // default(Rectangle) marks that no box exists yet, and each later
                        // character box is unioned in. Example: boxes with left, top, right,
                        // bottom of 10,5,20,15 and 22,6,30,16 unite to 10,5,30,16.
                        if (rDrawRect == default(Rectangle))
                        {
                            rDrawRect = rCharRect;
                        }
                        else
                        {
                            rDrawRect = Rectangle.Union(rDrawRect, rCharRect);
                        }
                        stWord += nChr.ToString();
                        // The field is built only when the last index is read successfully; a
                        // failed last read leaves rField null.
                        if (nIdx == (nLength - 1))
                        {
                            if (string.IsNullOrEmpty(stWord) == false)
                            {
                                // Address fields take the whole bitmap as their rectangle and are
                                // also parsed with FromKernelString; other categories use the
                                // union of the character boxes.
                                if (ktype == KernelID.ICR_ADDRESS)
                                {
                                    zone_tmp.left = 0;
                                    zone_tmp.right = rBmpClip.Width;
                                    zone_tmp.top = 0;
                                    zone_tmp.bottom = rBmpClip.Height;
                                }
                                else
                                {
                                    zone_tmp.left = rDrawRect.Left;
                                    zone_tmp.right = rDrawRect.Right;
                                    zone_tmp.top = rDrawRect.Top;
                                    zone_tmp.bottom = rDrawRect.Bottom;
                                }                               
                                rField = new WSField(WSField.GetFieldID(nCateID, 0));
                                WSBinField tmp_bin = new WSBinField();

                                tmp_bin.Rectangle = zone_tmp;
                                tmp_bin.RegCharSet = rCharSet;
                                tmp_bin.Side = cs;
                                if(ktype == KernelID.ICR_ADDRESS)
                                {
                                    tmp_bin.FromKernelString(stWord,rCharSet, false, CurrChineseOutput);
                                }
                                rField.SetBinData(tmp_bin);
                                rField.SetValue(stWord);                             

                            }
                        }
                    }
                }
            }
          
        }
        /// <summary>
        /// Manual recognition used by ManualRecogCard with the caller's user-define handle,
        /// bForceAngle true and degree 0. dwAngleGetting is reset to 0, since the manual call
        /// reports no angle. Error codes map as in the other ManualRecogSide; a caught exception is
        /// logged and gives ER_INTERNEL_ERROR.
        /// </summary>
        private unsafe ER_REG ManualRecogSide(ref int nFieldNum, WRECOG_CharSet wCharSetSetting, ref WRECOG_CharSet wCharSetGetting, ref ulong dwAngleGetting, IntPtr pUserDef)
        {
            ushort dwCharSetGetting = 0;
            dwAngleGetting = 0;
            try
            {
                int nLength = 0;
                int nReturnV = WCard_ManualRecog(&nLength, pUserDef, true, 0, (ushort)wCharSetSetting);
                switch (nReturnV)
                {
                    case -10:
                        return ER_REG.ER_CHARSET_NOT_SUPPORT;
                    case -9:
                    case -13:
                    case -14:
                        return ER_REG.ER_SERIAL_ERROR;

                    case -12:
                        return ER_REG.ER_IMAET_NOT_SET;

                    case -8:
                        return ER_REG.ER_KERNEL_FAIL;
                   
                    case -5:
                    case -6:
                    case -7:
                        return ER_REG.ER_KERNEL_FAIL;
                  
                    case 0:
                        nFieldNum = nLength;
                        // CheckRowCharsetIDValidate turns an ID with no PP_ member into PP_NULL,
                        // and the requested charset is then reported instead.
                        wCharSetGetting = CheckRowCharsetIDValidate(dwCharSetGetting);
                        if (wCharSetGetting == WRECOG_CharSet.PP_NULL)
                            wCharSetGetting = wCharSetSetting;
                        break;
                   
                    default:
                        return ER_REG.ER_KERNEL_FAIL;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.ERROR, "ManualRecogSide: " + e.Message);
            
                return ER_REG.ER_INTERNEL_ERROR;
            }
            return ER_REG.ER_SUCESS;
        }

        /// <summary>
        /// Parses free text and returns the name-type fields it added to rCard (ICR_NAME,
        /// ICR_CNAME, ICR_ENG_NAME, ICR_ENG_LNAME), creating rCard if it is null. When the parser
        /// does not start, rCard is left as given and an empty list is returned.
        /// </summary>
        public List<WSField> ParseName(string strWord, ref WSCard rCard, WRECOG_CharSet rCharset)
        {
            int nRtn = WCard_StartParser(strWord);
            List<WSField> rList = new List<WSField>();
            WSField fldLast = null;
            if (nRtn == 0)
            {
                int nFieldCount = GetFieldNum();
                if(rCard== null)
                    rCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);

                for (ushort i = 0; i < (ushort)nFieldCount; i++)
                {
                    short fldType = 0;
                    WCard_GetFieldTypeByIdx(i, ref fldType);
                    WSBinField bin = new WSBinField();
                    WSRect rtField = new WSRect();
                    WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                    bin.Rectangle = rtField;
                    bin.Side = CARDSIDE.CS_FRONT ;

                    int nCharCount = WCard_GetCharNumByFieldIdx(i);
                    string strField = "";
                    // Each character's box and full text go into the bin, while only its first
                    // char, unless that is NUL, is appended to strField. Example: characters 'J'
                    // and 'o' give strField 'Jo'.
                    for (ushort j = 0; j < (ushort)nCharCount; j++)
                    {
                        WSRect rtChar = new WSRect();
                        WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                        StringBuilder strCharChar = new StringBuilder("", 30);
                        int nStringLen = 0;
                        int nRtn2 = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                        bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                        if (strCharChar.Length >0)
                        {
                            if (strCharChar[0] != 0)
                                strField += strCharChar[0].ToString();
                        }
                    }                    
                    // Phone and email text are also parsed into the bin; the third argument is
                    // false for phones and true for emails.
                    if( fldType == (short)KernelID.ICR_PHNENT)
                    {
                        bin.FromKernelString(strField, rCharset, false, CurrChineseOutput);
                    }
                    if(fldType == (short)KernelID.ICR_EMAIL)
                    {
                        bin.FromKernelString(strField, rCharset, true, CurrChineseOutput);
                    }
                    WSField tmp = rCard.AddFieldFromRecog(bin, (KernelID)fldType, rCharset,  strField, null);
                    // tmp is added before any null check, so a name field the card rejected shows
                    // up in the list as null.
                    if( fldType == (short)KernelID.ICR_NAME 
                        || fldType == (short)KernelID.ICR_CNAME 
                        || fldType == (short)KernelID.ICR_ENG_NAME
                         || fldType == (short)KernelID.ICR_ENG_LNAME )
                        rList.Add(tmp);
                    if(tmp != null)
                    {
                        // A custom content field also gets its head field with the same sequence,
                        // set to the same raw text.
                        if(tmp.CateID == WCFieldCateID.User_Custom_Content)
                        {
                            WCFieldID wfh = WSField.GetFieldID(WCFieldCateID.User_Custom_Head,tmp.GetSeq());
                            rCard.SetFieldString(wfh, strField);
                        }
                    fldLast = tmp;
                        // The first ICR_NAME field that the card accepts ends the loop, so later
                        // fields are not added; a null result lets the loop go on.
                        if (fldType == (short)KernelID.ICR_NAME)
                            break;
                    }
                }
            }
            return rList;
        }

        /// <summary>
        /// Parses free text into rCard. It returns ER_KERNEL_FAIL when the parser does not start
        /// and ER_INTERNEL_ERROR when the parse gives zero fields.
        /// </summary>
        public ER_REG ParserWord(string strWord, ref WSCard rCard, WRECOG_CharSet rCharset)
        {
            int nRtn = WCard_StartParser(strWord);
            if (nRtn == 0)
            {
                int nFieldCount = GetFieldNum();
                // A failed count query also lands here, because GetFieldNum returns 0 for both
                // failure and no fields.
                if (nFieldCount == 0)
                    return ER_REG.ER_INTERNEL_ERROR;
                if (rCard == null)
                    rCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
                
                // Unlike ParseName, every field is kept, the loop never stops early, and all
                // fields are marked as front side.
                for (ushort i = 0; i < (ushort)nFieldCount; i++)
                {
                    short fldType = 0;
                    WCard_GetFieldTypeByIdx(i, ref fldType);
                    WSBinField bin = new WSBinField();
                    WSRect rtField = new WSRect();
                    WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                    bin.Rectangle = rtField;
                    bin.Side = CARDSIDE.CS_FRONT;

                    int nCharCount = WCard_GetCharNumByFieldIdx(i);
                    string strField = "";
                    for (ushort j = 0; j < (ushort)nCharCount; j++)
                    {
                        WSRect rtChar = new WSRect();
                        WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                        StringBuilder strCharChar = new StringBuilder("", 30);
                        int nStringLen = 0;
                        int nRtn2 = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                        bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                        if (strCharChar.Length > 0)
                        {
                            if (strCharChar[0] != 0)
                                strField += strCharChar[0].ToString();
                        }
                    }
                    if (fldType == (short)KernelID.ICR_PHNENT)
                    {
                        bin.FromKernelString(strField, rCharset, false, CurrChineseOutput);
                    }
                    if (fldType == (short)KernelID.ICR_EMAIL)
                    {
                        bin.FromKernelString(strField, rCharset, true, CurrChineseOutput);
                    }
                    WSField tmp = rCard.AddFieldFromRecog(bin, (KernelID)fldType, rCharset, strField, null);                   
                    if (tmp != null)
                    {
                        if (tmp.CateID == WCFieldCateID.User_Custom_Content)
                        {
                            WCFieldID wfh = WSField.GetFieldID(WCFieldCateID.User_Custom_Head, tmp.GetSeq());
                            rCard.SetFieldString(wfh, strField);
                        }
                    }
                }
            }
            else
                return ER_REG.ER_KERNEL_FAIL;
            return ER_REG.ER_SUCESS;

        }
        /// <summary>
        /// Automatic recognition with the caller's user-define handle. On success nFieldNum gets
        /// the count and wCharSetGetting gets the detected charset, or wCharSetSetting when the raw
        /// ID has no PP_ member; on any failure both keep the caller's values. Error codes map as
        /// in ManualRecogSide.
        /// </summary>
        private unsafe ER_REG AutoRecogSide(ref int nFieldNum, WRECOG_CharSet wCharSetSetting, ref WRECOG_CharSet wCharSetGetting, ref ulong dwAngleGetting, IntPtr pUserDef)
        {
            ushort dwCharSetGetting = 0;
            try
            {
                int nLength = 0;
                int nReturnV = WCard_AutoRecog(&nLength, pUserDef, (ushort)wCharSetSetting, ref dwCharSetGetting, ref dwAngleGetting);
                switch (nReturnV)
                {
                    case -10:
                        return ER_REG.ER_CHARSET_NOT_SUPPORT;
                    case -9:
                    case -13:
                    case -14:
                        return ER_REG.ER_SERIAL_ERROR;

                    case -12:
                        return ER_REG.ER_IMAET_NOT_SET;

                    case -8:
                        return ER_REG.ER_KERNEL_FAIL;
                    case -5:
                    case -6:
                    case -7:
                        return ER_REG.ER_KERNEL_FAIL;
                     
                    case 0:
                        nFieldNum = nLength;
                        wCharSetGetting = CheckRowCharsetIDValidate(dwCharSetGetting);
                        if (wCharSetGetting == WRECOG_CharSet.PP_NULL)                   
                            wCharSetGetting = wCharSetSetting;
                        break;

                    default:
                        return ER_REG.ER_KERNEL_FAIL;
                }
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.ERROR, "AutoRecogSide: " + e.Message);
            
                return ER_REG.ER_INTERNEL_ERROR;
            }
            return ER_REG.ER_SUCESS;
        }
        /// <summary>
        /// Recognises one image as the front side using the caller's user-define handle, which is
        /// used as given and not freed here. rCard is created before the image loads, so it exists
        /// even when loading fails; the result of SetCardImageFile or AutoRecogSide is returned.
        /// </summary>
        public ER_REG AutoRecogOnSideCard(string strFileName, WRECOG_CharSet wCharSet, ref WSCard rCard, IntPtr pUserDef)
        {
            if (strFileName == null || strFileName.Length == 0)
            {
                return ER_REG.ER_PARAMETER_FAIL;
            }
            if (rCard == null)
                rCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
            ER_REG nReturnV = ER_REG.ER_SUCESS;
            
            if (string.IsNullOrEmpty(strFileName))
            {
                return ER_REG.ER_PARAMETER_FAIL;
            }
            nReturnV = SetCardImageFile(strFileName);
            if (nReturnV == ER_REG.ER_SUCESS)
            {
                
                int nFieldCnt = 0;
                // Starts at the requested charset so that field parsing has a value even when the
                // detected ID is not a known member.
                WRECOG_CharSet wCharSetGetting = wCharSet;
                ulong dwSetGetting = 0;
                nReturnV = AutoRecogSide(ref nFieldCnt, wCharSet, ref wCharSetGetting, ref dwSetGetting, pUserDef);
                if (nReturnV == ER_REG.ER_SUCESS)
                {               
                    
                    for (ushort i = 0; i < (ushort)nFieldCnt; i++)
                    {
                        short fldType = 0;
                        WCard_GetFieldTypeByIdx(i, ref fldType);
                        WSBinField bin = new WSBinField();
                        WSRect rtField = new WSRect();
                        WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                        bin.Rectangle = rtField;
                        bin.Side = CARDSIDE.CS_FRONT ;

                        int nCharCount = WCard_GetCharNumByFieldIdx(i);
                        string strField = "";
                        for (ushort j = 0; j < (ushort)nCharCount; j++)
                        {
                            WSRect rtChar = new WSRect();
                            WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                            StringBuilder strCharChar = new StringBuilder("", 30);
                            int nStringLen = 0;
                            int nLengthGetting = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                            bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                            if (strCharChar.Length > 0)
                            {
                                if (strCharChar[0] != 0)
                                    strField += strCharChar[0].ToString();
                            }
                        }
                        if (fldType == (short)KernelID.ICR_PHNENT)
                        {
                            bin.FromKernelString(strField, wCharSetGetting, false, CurrChineseOutput);
                        }
                        if (fldType == (short)KernelID.ICR_EMAIL)
                        {
                            bin.FromKernelString(strField, wCharSetGetting, true, CurrChineseOutput);
                        }
                    WSField tmp =  rCard.AddFieldFromRecog(bin, (KernelID)fldType, wCharSetGetting, strField, null);
                        if (tmp != null)
                        {
                            if (tmp.CateID == WCFieldCateID.User_Custom_Content)
                            {
                                WCFieldID wfh = WSField.GetFieldID(WCFieldCateID.User_Custom_Head, tmp.GetSeq());
                                rCard.SetFieldString(wfh, strField);
                            }
                        }
                    }    
                    
                    // The JPG is named TempPath + CardID + '_f.jpg' and deleted right after
                    // UpdateImage, so UpdateImage must take what it needs from the file before it
                    // returns; a failed export records an empty path.
                    string strJpgName = m_EnviObj.TempPath + rCard.CardID + "_f.jpg";
                    int nRtn = WCard_GetJPGImageFile(strJpgName, 2);
                    if (nRtn == 0)
                    {
                        rCard.UpdateImage(strJpgName, WSCard.CardImageType.CIT_FRONT);
                    }
                    else
                        rCard.UpdateImage("", WSCard.CardImageType.CIT_FRONT);

                    // This delete has no catch, so an IO failure propagates to the caller.
                    System.IO.File.Delete(strJpgName);
                
                    rCard.FrontRecogCharSet = wCharSetGetting;                    
                }

            }
            return nReturnV;
        }

        /// <summary>
        /// Rebuilds the native user-define store from rList and returns a handle, or IntPtr.Zero
        /// when nothing was inserted. The store is freed and reset first. UD_UNRECOG entries are
        /// skipped; the others get a 1-based ID from their list position and a type byte of 1 for
        /// UD_ASIA, 2 for UD_ALPHA and 0 otherwise. Example: [UD_UNRECOG, UD_ALPHA] inserts only
        /// the second entry, with ID 2 and type 2. A null rList throws at rList.Count.
        /// </summary>
        public static IntPtr GetUserUserDefineHandle(List<WCUserDefine> rList, ushort wCharSet)
        {
            bool bHas = false;
            WCard_FreeUserDefMem();
            WCard_ResetUserDef();

            ushort wCharset = wCharSet;            
            for (uint nIdx = 0; nIdx < rList.Count; nIdx++)
            {
                WCUserDefine device = rList[(int)nIdx];
                byte whos = 0;
                switch (device.UserFor)
                {
                    case WCUDUserfor.UD_ASIA:
                        whos = 1;
                        break;
                    case WCUDUserfor.UD_ALPHA:
                        whos = 2;
                        break;
                }
                if (device.UserFor != WCUDUserfor.UD_UNRECOG)
                {
                    // bHas records that an insert was attempted, whatever nRtn holds.
                    int nRtn = WCard_InsertUserDef(device.Name, device.Key, wCharset, nIdx + 1, whos);               
                    bHas = true;
                }
            }
            if (bHas == false)
                return IntPtr.Zero;
            
            IntPtr pUserDef = IntPtr.Zero;
            WCard_AllocUserDefMem(ref pUserDef);
            return pUserDef;
        }
        /// <summary>
        /// Releases native user-define memory; the recognition methods call it right after each
        /// side call, so a handle from GetUserUserDefineHandle is valid only until then.
        /// </summary>
        public static void FreeUserDefineHandle()
        {
            WCard_FreeUserDefMem();
        }
        /// <summary>
        /// Recognises the front image manually and the back image automatically into rCard. A front
        /// or back alone gives CST_SINGLE and both give CST_DOUBLE; with neither, ER_PARAMETER_FAIL
        /// is returned before rCard is touched. The back is read into a separate WSCard and merged.
        /// </summary>
        public ER_REG ManualRecogCard(string strFronFileName, string strBackFileName, WRECOG_CharSet wFrontCharSetSetting, WRECOG_CharSet wBackCharSetSetting, ref WSCard rCard,  List<WCUserDefine> rUserDefine)
        {
            CARD_SIDE_TYPE tmp_sidetype = CARD_SIDE_TYPE.CST_NOCARD;
            if (strBackFileName == null || strBackFileName.Length == 0)
            {
                if (strFronFileName == null || strFronFileName.Length == 0)
                    return ER_REG.ER_PARAMETER_FAIL;
                else
                {
                    tmp_sidetype = CARD_SIDE_TYPE.CST_SINGLE;
                }
            }
            else
            {
                if (strFronFileName == null || strFronFileName.Length == 0)
                {
                    tmp_sidetype = CARD_SIDE_TYPE.CST_SINGLE;
                }
                else
                {
                    tmp_sidetype = CARD_SIDE_TYPE.CST_DOUBLE;
                }
            }

            if (rCard == null)
                rCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
            // The card stays CST_SINGLE until both sides succeed; only then is the computed side
            // type written, so any failure leaves the card marked single.
            rCard.CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
            rCard.CardStauts = CARD_STATUS.CC_UNREAD;
            rCard.CreateType = CARD_CREATE_TYPE.CCT_RECOG;
            ER_REG nReturnV = ER_REG.ER_SUCESS;
            ER_REG nRetnV2 = ER_REG.ER_SUCESS;
            
            if (strFronFileName != null && strFronFileName.Length > 0)
            {
                nReturnV = SetCardImageFile(strFronFileName);
                if (nReturnV == ER_REG.ER_SUCESS)
                {
                    int nFieldCnt = 0;
                    WRECOG_CharSet wCharSetGetting = wFrontCharSetSetting;
                    ulong dwSetGetting = 0;
                    IntPtr pUserDefine = GetUserUserDefineHandle(rUserDefine, (ushort)wFrontCharSetSetting);
                    
                    nReturnV = ManualRecogSide(ref nFieldCnt, wFrontCharSetSetting, ref wCharSetGetting, ref dwSetGetting, pUserDefine);
                    FreeUserDefineHandle();
                    if (nReturnV == ER_REG.ER_SUCESS)
                    {
                        for (ushort i = 0; i < (ushort)nFieldCnt; i++)
                        {
                            short fldType = 0;
                            WCard_GetFieldTypeByIdx(i, ref fldType);
                            WSBinField bin = new WSBinField();
                            WSRect rtField = new WSRect();
                            WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                            bin.Rectangle = rtField;
                            bin.Side = CARDSIDE.CS_FRONT ;

                            int nCharCount = WCard_GetCharNumByFieldIdx(i);
                            string strField = "";
                            for (ushort j = 0; j < (ushort)nCharCount; j++)
                            {
                                WSRect rtChar = new WSRect();
                                WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                                StringBuilder strCharChar = new StringBuilder("", 30);
                                int nStringLen = 0;
                                int nRtn2 = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                                bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                                if (strCharChar.Length > 0)
                                {
                                    if (strCharChar[0] != 0)
                                        strField += strCharChar[0].ToString();
                                }
                            }
                            if (fldType == (short)KernelID.ICR_PHNENT)
                            {
                                bin.FromKernelString(strField, wCharSetGetting, false, CurrChineseOutput);

                                // Phone and email bins get a country code when either their
                                // country or their code is still empty after parsing.
                                FillMissingCountryCode(bin, wCharSetGetting);
                            }
                            if (fldType == (short)KernelID.ICR_EMAIL)
                            {
                                bin.FromKernelString(strField, wCharSetGetting, true, CurrChineseOutput);

                                FillMissingCountryCode(bin, wCharSetGetting);
                            }
                            // The returned field is not checked for custom content here, so no
                            // custom head field is set on this path.
                            rCard.AddFieldFromRecog(bin, (KernelID)fldType, wCharSetGetting, strField, rUserDefine);
                        }
                        // The front image is named CardID + 'f.jpg' in TempPath; the delete sits
                        // in an empty catch, so a failed delete does not fail the recognition.
                        string strJpgName = m_EnviObj.TempPath + rCard.CardID + "f.jpg";
                        int nRtn = WCard_GetJPGImageFile(strJpgName, 2);
                        if (nRtn == 0)
                        {
                            rCard.UpdateImage(strJpgName, WSCard.CardImageType.CIT_FRONT);
                        }
                        else
                            rCard.UpdateImage("", WSCard.CardImageType.CIT_FRONT);
                        rCard.FrontRecogCharSet = wCharSetGetting;
                        try
                        {
                            System.IO.File.Delete(strJpgName);
                        }
                        catch (Exception)
                        {

                        }                        
                    }
                }
            }
            // A front failure returns here before the back image is loaded; with no front file,
            // nReturnV is still ER_SUCESS and the back runs.
            if (nReturnV != ER_REG.ER_SUCESS)
                return nReturnV;
            if (strBackFileName != null && strBackFileName.Length > 0)
            {
                WSCard bckCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
                bckCard.CreateType = CARD_CREATE_TYPE.CCT_RECOG;
                bckCard.CardStauts = CARD_STATUS.CC_UNREAD;
                bckCard.CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
                nRetnV2 = SetCardImageFile(strBackFileName);
                if (nRetnV2 == ER_REG.ER_SUCESS)
                {                  
                    int nFieldCnt = 0;
                    WRECOG_CharSet wCharSetGetting = wBackCharSetSetting;
                    ulong dwSetGetting = 0;
                    // The back side's user definitions are built with the front charset setting,
                    // while recognition uses wBackCharSetSetting.
                    IntPtr pUserDefine = GetUserUserDefineHandle(rUserDefine, (ushort)wFrontCharSetSetting);
                    nRetnV2 = AutoRecogSide(ref nFieldCnt, wBackCharSetSetting, ref wCharSetGetting, ref dwSetGetting, pUserDefine);
                    FreeUserDefineHandle();
                    if (nRetnV2 == ER_REG.ER_SUCESS)
                    {
                       
                        for (ushort i = 0; i < (ushort)nFieldCnt; i++)
                        {
                            short fldType = 0;
                            WCard_GetFieldTypeByIdx(i, ref fldType);
                            WSBinField bin = new WSBinField();
                            WSRect rtField = new WSRect();
                            WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                            bin.Rectangle = rtField;
                            bin.Side = CARDSIDE.CS_BACK;

                            int nCharCount = WCard_GetCharNumByFieldIdx(i);
                            string strField = "";
                            for (ushort j = 0; j < (ushort)nCharCount; j++)
                            {
                                WSRect rtChar = new WSRect();
                                WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                                StringBuilder strCharChar = new StringBuilder("", 30);
                                int nStringLen = 0;
                                int nRtn2 = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                                bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                                if (strCharChar.Length > 0)
                                {
                                    if (strCharChar[0] != 0)
                                        strField += strCharChar[0].ToString();
                                }
                            }
                            if (fldType == (short)KernelID.ICR_PHNENT)
                            {
                                bin.FromKernelString(strField, wCharSetGetting, false, CurrChineseOutput);

                                FillMissingCountryCode(bin, wCharSetGetting);
                            }
                            if (fldType == (short)KernelID.ICR_EMAIL)
                            {
                                bin.FromKernelString(strField, wCharSetGetting, true, CurrChineseOutput);

                                FillMissingCountryCode(bin, wCharSetGetting);
                            }
                            bckCard.AddFieldFromRecog(bin, (KernelID)fldType, wCharSetGetting, strField , rUserDefine);
                        }
                        // Back fields are merged into rCard before the image step, and the back
                        // JPG is named from bckCard's ID, not rCard's.
                        rCard.MergeCard(bckCard);
                        string strJpgName = m_EnviObj.TempPath + bckCard.CardID + "B.jpg";
                        int nRtn = WCard_GetJPGImageFile(strJpgName, 2);
                        if (nRtn == 0)
                        {
                            rCard.UpdateImage(strJpgName, WSCard.CardImageType.CIT_BACK);
                        }
                        else
                            rCard.UpdateImage("", WSCard.CardImageType.CIT_BACK);
                        rCard.BackRecogCharSet = wCharSetGetting;
                        try
                        {
                            System.IO.File.Delete(strJpgName);
                        }
                        catch (Exception)
                        {
                            
                        }
                    }
                }
            }
            if (nRetnV2 != ER_REG.ER_SUCESS)
                return nRetnV2;
            // Phonetic data is generated only after every side that was given has succeeded.
            rCard.GeneralPhonetic();

            rCard.CardSideType = tmp_sidetype;
            return ER_REG.ER_SUCESS;
        }
        /// <summary>
        /// Automatic recognition of both sides. A front failure still lets the back run; then the
        /// front's result is returned, else the back's.
        /// </summary>
        public ER_REG AutoRecogCard(string strFronFileName, string strBackFileName, WRECOG_CharSet wFrontCharSetSetting, WRECOG_CharSet wBackCharSetSetting, ref WSCard rCard, List<WCUserDefine> rUserDefine)
        {
            // Unlike ManualRecogCard, each side's JPG export and charset are recorded whenever its
            // image loaded, even if recognising that side failed. The whole body is in one try, so
            // any exception, including a failed File.Delete, is logged and returns
            // ER_INTERNEL_ERROR.
            try
            {
                CARD_SIDE_TYPE tmp_sidetype = CARD_SIDE_TYPE.CST_NOCARD;
                if (strBackFileName == null || strBackFileName.Length == 0)
                {
                    if (strFronFileName == null || strFronFileName.Length == 0)
                        return ER_REG.ER_PARAMETER_FAIL;
                    else
                    {
                        tmp_sidetype = CARD_SIDE_TYPE.CST_SINGLE;
                    }
                }
                else
                {
                    if (strFronFileName == null || strFronFileName.Length == 0)
                    {
                        tmp_sidetype = CARD_SIDE_TYPE.CST_SINGLE;
                    }
                    else
                    {
                        tmp_sidetype = CARD_SIDE_TYPE.CST_DOUBLE;
                    }
                }

                if (rCard == null)
                    rCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
                rCard.CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
                rCard.CardStauts = CARD_STATUS.CC_UNREAD;
                rCard.CreateType = CARD_CREATE_TYPE.CCT_RECOG;
                ER_REG nReturnV = ER_REG.ER_SUCESS;
                ER_REG nRetnV2 = ER_REG.ER_SUCESS;
                if (strFronFileName != null && strFronFileName.Length > 0)
                {
                    nReturnV = SetCardImageFile(strFronFileName);
                    if (nReturnV == ER_REG.ER_SUCESS)
                    {
                        
                        int nFieldCnt = 0;
                        WRECOG_CharSet wCharSetGetting = wFrontCharSetSetting;
                        ulong dwSetGetting = 0;
                        IntPtr pUserDefine = GetUserUserDefineHandle(rUserDefine, (ushort)wFrontCharSetSetting);
                        nReturnV = AutoRecogSide(ref nFieldCnt, wFrontCharSetSetting, ref wCharSetGetting, ref dwSetGetting, pUserDefine);
                        FreeUserDefineHandle();
                        if (nReturnV == ER_REG.ER_SUCESS)
                        {                          
                            for (ushort i = 0; i < (ushort)nFieldCnt; i++)
                            {
                                short fldType = 0;
                                WCard_GetFieldTypeByIdx(i, ref fldType);
                                WSBinField bin = new WSBinField();
                                WSRect rtField = new WSRect();
                                WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                                bin.Rectangle = rtField;
                                bin.Side = CARDSIDE.CS_FRONT;

                                int nCharCount = WCard_GetCharNumByFieldIdx(i);
                                string strField = "";
                                for (ushort j = 0; j < (ushort)nCharCount; j++)
                                {
                                    WSRect rtChar = new WSRect();
                                    WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                                    StringBuilder strCharChar = new StringBuilder("", 30);
                                    int nStringLen = 0;
                                    int nRtn2 = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                                    bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                                    if (strCharChar.Length > 0)
                                    {
                                        if (strCharChar[0] != 0)
                                            strField += strCharChar[0].ToString();
                                    }
                                }
                                if (fldType == (short)KernelID.ICR_PHNENT)
                                {
                                    bin.FromKernelString(strField, wCharSetGetting, false, CurrChineseOutput);
                                    FillMissingCountryCode(bin, wCharSetGetting);
                                }
                                if (fldType == (short)KernelID.ICR_EMAIL)
                                {
                                    bin.FromKernelString(strField, wCharSetGetting, true, CurrChineseOutput);
                                    FillMissingCountryCode(bin, wCharSetGetting);
                                }
                                // Front fields are added straight to rCard, without the custom
                                // head step that the back side performs.
                                rCard.AddFieldFromRecog(bin, (KernelID)fldType, wCharSetGetting, strField, rUserDefine);
                            }

                            
                        }
                        string strJpgName = m_EnviObj.TempPath + rCard.CardID + "f.jpg";
                        int nRtn = WCard_GetJPGImageFile(strJpgName, 2);
                        if (nRtn == 0)
                        {
                            rCard.UpdateImage(strJpgName, WSCard.CardImageType.CIT_FRONT);
                        }
                        else
                            rCard.UpdateImage("", WSCard.CardImageType.CIT_FRONT);
                        rCard.FrontRecogCharSet = wCharSetGetting;
                        System.IO.File.Delete(strJpgName);
                    }
                }

                if (strBackFileName != null && strBackFileName.Length > 0)
                {
                    // The back goes into its own card, which is merged into rCard only after its
                    // recognition succeeds.
                    WSCard bckCard = new WSCard(CARD_USE_FOR.CUF_INSTER_TO_DB);
                    bckCard.CreateType = CARD_CREATE_TYPE.CCT_RECOG;
                    bckCard.CardStauts = CARD_STATUS.CC_UNREAD;
                    bckCard.CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
                    nRetnV2 = SetCardImageFile(strBackFileName);
                    if (nRetnV2 == ER_REG.ER_SUCESS)
                    {
                        int nFieldCnt = 0;
                        WRECOG_CharSet wCharSetGetting = wBackCharSetSetting;
                        ulong dwSetGetting = 0;
                        IntPtr pUserDefine = GetUserUserDefineHandle(rUserDefine, (ushort)wFrontCharSetSetting);
                        nRetnV2 = AutoRecogSide(ref nFieldCnt, wBackCharSetSetting, ref wCharSetGetting, ref dwSetGetting, pUserDefine);
                        FreeUserDefineHandle();
                        if (nRetnV2 == ER_REG.ER_SUCESS)
                        {                     
                            for (ushort i = 0; i < (ushort)nFieldCnt; i++)
                            {
                                short fldType = 0;
                                WCard_GetFieldTypeByIdx(i, ref fldType);
                                WSBinField bin = new WSBinField();
                                WSRect rtField = new WSRect();
                                WCard_GetFieldRectByIdx(i, ref rtField.left, ref rtField.top, ref rtField.right, ref rtField.bottom);
                                bin.Rectangle = rtField;
                                bin.Side = CARDSIDE.CS_BACK;

                                int nCharCount = WCard_GetCharNumByFieldIdx(i);
                                string strField = "";
                                for (ushort j = 0; j < (ushort)nCharCount; j++)
                                {
                                    WSRect rtChar = new WSRect();
                                    WCard_GetCharRectByFieldIdx(i, j, ref rtChar.left, ref rtChar.top, ref rtChar.right, ref rtChar.bottom);
                                    StringBuilder strCharChar = new StringBuilder("", 30);
                                    int nStringLen = 0;
                                    int nRtn2 = WCard_GetCharByFieldIdx(i, j, strCharChar, strCharChar.Capacity, ref nStringLen);
                                    bin.AddCharByIdx(strCharChar.ToString(), rtChar);
                                    if (strCharChar.Length > 0)
                                    {
                                        if (strCharChar[0] != 0)
                                            strField += strCharChar[0].ToString();
                                    }
                                }
                                if (fldType == (short)KernelID.ICR_PHNENT)
                                {
                                    bin.FromKernelString(strField, wCharSetGetting, false, CurrChineseOutput);
                                    FillMissingCountryCode(bin, wCharSetGetting);
                                }
                                if (fldType == (short)KernelID.ICR_EMAIL)
                                {
                                    bin.FromKernelString(strField, wCharSetGetting, true, CurrChineseOutput);
                                    FillMissingCountryCode(bin, wCharSetGetting);
                                }
                               WSField tmp = bckCard.AddFieldFromRecog(bin, (KernelID)fldType, wCharSetGetting, strField, rUserDefine);
                                // A custom content field also gets its head field set on bckCard,
                                // so the head travels with it through the merge.
                                if(tmp != null)
                            {
                                if (tmp.CateID == WCFieldCateID.User_Custom_Content)
                                {
                                    WCFieldID wfh = WSField.GetFieldID(WCFieldCateID.User_Custom_Head, tmp.GetSeq());
                                    bckCard.SetFieldString(wfh, strField);
                                }
                            }
                            }
                            rCard.MergeCard(bckCard);
                        }
                        string strJpgName = m_EnviObj.TempPath + bckCard.CardID + "B.jpg";
                        int nRtn = WCard_GetJPGImageFile(strJpgName, 2);
                        if (nRtn == 0)
                        {
                            rCard.UpdateImage(strJpgName, WSCard.CardImageType.CIT_BACK);
                        }
                        else
                            rCard.UpdateImage("", WSCard.CardImageType.CIT_BACK);
                        rCard.BackRecogCharSet = wCharSetGetting;
                        System.IO.File.Delete(strJpgName);
                    }
                }
                // Any failure returns before GeneralPhonetic and the side-type update, leaving
                // rCard marked CST_SINGLE with whatever fields and images the successful steps
                // added.
                if (nReturnV != ER_REG.ER_SUCESS)
                    return nReturnV;
                if (nRetnV2 != ER_REG.ER_SUCESS)
                    return nRetnV2;
                rCard.GeneralPhonetic();
                rCard.CardSideType = tmp_sidetype;
                return ER_REG.ER_SUCESS;
            }
            catch (Exception e)
            {
                WSLog.WriteLog(m_EnviObj, "Kernel", LOG_LEVEL.ERROR, "AutoRecogCard: " + e.Message);
            
                return ER_REG.ER_INTERNEL_ERROR;
            }

        }

        /// <summary>
        /// Sets a country code on the bin when its country or its country code is empty, and leaves
        /// bins with both filled alone. The listed Chinese, English, Spanish and Portuguese
        /// charsets take the code from RegionHelper.GetLocationCode; any other charset is mapped to
        /// a UI charset, whose default code is used. Example: PP_CHARSET_GERMAN_AUTO becomes
        /// GERMAN, then GERMAN's default code.
        /// </summary>
        public void FillMissingCountryCode(WSBinField addressField, WRECOG_CharSet recognitionCharSet)
        {
            if (string.IsNullOrEmpty(addressField.country) || string.IsNullOrEmpty(addressField.strCountryCode))
            {
                switch (recognitionCharSet)
                {
                    case WRECOG_CharSet.PP_CHARSET_CHINESE_AUTO:
                    case WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO:
                    case WRECOG_CharSet.PP_CHARSET_SPANISH_AUTO:
                    case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_AUTO:
                    case WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN:
                    case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_BRAZIL:
                    case WRECOG_CharSet.PP_CHARSET_CHINESE_PRC:
                    case WRECOG_CharSet.PP_CHARSET_SPANISH_MEXICO:
                    case WRECOG_CharSet.PP_CHARSET_CHINESE_HK:
                        {
                            string stCountyCode = RegionHelper.GetLocationCode();
                            addressField.SetCountryCode(stCountyCode);
                            break;
                        }
                    default:
                        {
                            WCUI_CharSet wCharSet = WSKernel.RegCharsetToUICharset(recognitionCharSet);
                            MLG_COUNTRYCODE.strID strCountryCode = XCountryCode.GetDefaultCountryCodeByUI(wCharSet);
                            addressField.SetCountryCode(strCountryCode);
                            break;
                        }                 
                }
            }
        }

        /// <summary>
        /// Counts every member of WRECOG_CharSet, PP_NULL included; together with GetRecogAt it
        /// lets callers walk the charsets by index.
        /// </summary>
        public static int GetRecogCharSetCount()
        {
            return Enum.GetValues(typeof(WRECOG_CharSet)).Length;
        }
        /// <summary>
        /// Returns the member at position nIdx in the order Enum.GetValues gives, which is sorted
        /// by value, not by declaration. An index at or past the count returns
        /// PP_CHARSET_ENGLISH_AUTO, and a negative index makes GetValue throw
        /// IndexOutOfRangeException.
        /// </summary>
        public static WRECOG_CharSet GetRecogAt(int nIdx)
        {
            if(nIdx >= GetRecogCharSetCount())
            {
                return WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO;
            }
            return (WRECOG_CharSet)Enum.GetValues(typeof(WRECOG_CharSet)).GetValue(nIdx);
        }
        /// <summary>
        /// Maps a recognition charset to a UI charset, with several mapping to one:
        /// PP_CHARSET_CHINESE_HK, PP_CHARSET_CHINESE_AUTO and PP_CHARSET_CHINESE_TAIWAN all give
        /// CHINESE_TC. Any unlisted member, PP_NULL included, gives ENGLISH.
        /// </summary>
        public static WCUI_CharSet RegCharsetToUICharset(WRECOG_CharSet reg)
        {
            WCUI_CharSet ui = WCUI_CharSet.ENGLISH;
            switch (reg)
            {
              
                    
                case WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN:                
                case WRECOG_CharSet.PP_CHARSET_CHINESE_AUTO:
                case WRECOG_CharSet.PP_CHARSET_CHINESE_HK:
                    ui = WCUI_CharSet.CHINESE_TC;
                    break;
                case WRECOG_CharSet.PP_CHARSET_CHINESE_PRC:
                    ui = WCUI_CharSet.CHINESE_SC;
                    break;
                case WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO:
                    ui = WCUI_CharSet.ENGLISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_JAPANESE:
                    ui = WCUI_CharSet.JAPANESE;
                    break;
                case WRECOG_CharSet.PP_CHARSET_KOREAN:
                    ui = WCUI_CharSet.KOREAN;
                    break;
                case WRECOG_CharSet.PP_CHARSET_FRENCH_AUTO:
                    ui = WCUI_CharSet.FRENCH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_GERMAN_AUTO:
                    ui = WCUI_CharSet.GERMAN;
                    break;
                case WRECOG_CharSet.PP_CHARSET_ITALIAN_AUTO:
                    ui = WCUI_CharSet.ITALIAN;
                    break;
                
                case WRECOG_CharSet.PP_CHARSET_SPANISH_AUTO:
                    ui = WCUI_CharSet.SPANISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SPANISH_MEXICO:
                    ui = WCUI_CharSet.SPANISH;
                    break;
                      
                case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_AUTO:
                    ui = WCUI_CharSet.PORTUGUESE;
                    break;
                case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_BRAZIL:
                    ui = WCUI_CharSet.PORTUGUESE_BZ;
                    break;

                case WRECOG_CharSet.PP_CHARSET_DUTCH_AUTO:
                    ui = WCUI_CharSet.DUTCH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_DANISH_AUTO:
                    ui = WCUI_CharSet.DANISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_NORWEGIAN_AUTO:
                    ui = WCUI_CharSet.NORWEGIAN;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SWEDISH_AUTO:
                    ui = WCUI_CharSet.SWEDISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_FINNISH_AUTO:
                    ui = WCUI_CharSet.FINNISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_RUSSIAN:
                    ui = WCUI_CharSet.RUSSIAN;
                    break;
                case WRECOG_CharSet.PP_CHARSET_POLISH_AUTO:
                    ui = WCUI_CharSet.POLISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_HUNGARIAN_AUTO:
                    ui = WCUI_CharSet.HUNGARIAN;
                    break;
                case WRECOG_CharSet.PP_CHARSET_TURKISH_AUTO:
                    ui = WCUI_CharSet.TURKISH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_GREEK:
                    ui = WCUI_CharSet.GREECE;
                    break;
                case WRECOG_CharSet.PP_CHARSET_CZECH:
                    ui = WCUI_CharSet.CZECH;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SLOVAK:
                    ui = WCUI_CharSet.SLOVAK;
                    break;
                case WRECOG_CharSet.PP_CHARSET_ARABIC:
                    ui = WCUI_CharSet.ARABIC;
                    break;
                default:
                    ui = WCUI_CharSet.ENGLISH;
                    break;
            }
            return ui;
        }
        /// <summary>
        /// Reverse mapping. The default label shares the ARABIC branch, so any unlisted UI charset
        /// maps to PP_CHARSET_ARABIC, not English. HEBREW, INDONESIAN, ROMANIAN, THAI and UKRAINIAN
        /// map to English, CROATIAN to Czech and CATALAN to Spanish. Round trip:
        /// PP_CHARSET_CHINESE_HK gives CHINESE_TC, which comes back as PP_CHARSET_CHINESE_TAIWAN.
        /// </summary>
        public static WRECOG_CharSet UICharsetToRegCharset(WCUI_CharSet ui)
        {
            WRECOG_CharSet reg = WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO;
            switch (ui)
            {
                case WCUI_CharSet.ARABIC:
                default:
                    reg = WRECOG_CharSet.PP_CHARSET_ARABIC;
                    break;
                case WCUI_CharSet.ENGLISH:
                case WCUI_CharSet.HEBREW:
                case WCUI_CharSet.INDONESIAN:
                case WCUI_CharSet.ROMANIAN:
                case WCUI_CharSet.THAI:
                case WCUI_CharSet.UKRAINIAN:
                    reg = WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO;
                    break;
                case WCUI_CharSet.CATALAN:
                    reg = WRECOG_CharSet.PP_CHARSET_SPANISH_AUTO;
                    break;
                case WCUI_CharSet.CHINESE_SC:
                    reg = WRECOG_CharSet.PP_CHARSET_CHINESE_PRC;
                    break;
                 case WCUI_CharSet.CHINESE_TC:
                    reg = WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN;
                    break;
                case WCUI_CharSet.CROATIAN:
                case WCUI_CharSet.CZECH:
                    reg = WRECOG_CharSet.PP_CHARSET_CZECH;
                    break;
                 case WCUI_CharSet.DANISH:
                    reg = WRECOG_CharSet.PP_CHARSET_DANISH_AUTO;
                    break;
                case WCUI_CharSet.GERMAN:
                    reg = WRECOG_CharSet.PP_CHARSET_GERMAN_AUTO;
                    break;
                case WCUI_CharSet.GREECE:
                    reg = WRECOG_CharSet.PP_CHARSET_GREEK;
                    break;
                case WCUI_CharSet.SPANISH:
                    reg = WRECOG_CharSet.PP_CHARSET_SPANISH_AUTO;
                    break;
                case WCUI_CharSet.FINNISH:
                    reg = WRECOG_CharSet.PP_CHARSET_FINNISH_AUTO;
                    break;
                case WCUI_CharSet.FRENCH:
                    reg = WRECOG_CharSet.PP_CHARSET_FRENCH_AUTO;
                    break;
                case WCUI_CharSet.HUNGARIAN:
                    reg = WRECOG_CharSet.PP_CHARSET_HUNGARIAN_AUTO;
                    break;
                case WCUI_CharSet.ITALIAN:
                    reg = WRECOG_CharSet.PP_CHARSET_ITALIAN_AUTO;
                    break;
                case WCUI_CharSet.JAPANESE:
                    reg = WRECOG_CharSet.PP_CHARSET_JAPANESE;
                    break;
                case WCUI_CharSet.KOREAN:
                    reg = WRECOG_CharSet.PP_CHARSET_KOREAN;
                    break;
                case WCUI_CharSet.DUTCH:
                    reg = WRECOG_CharSet.PP_CHARSET_DUTCH_AUTO;
                    break;
                case WCUI_CharSet.NORWEGIAN:
                    reg = WRECOG_CharSet.PP_CHARSET_NORWEGIAN_AUTO;
                    break;
                case WCUI_CharSet.POLISH:
                    reg = WRECOG_CharSet.PP_CHARSET_POLISH_AUTO;
                    break;
                case WCUI_CharSet.PORTUGUESE_BZ:
                    reg = WRECOG_CharSet.PP_CHARSET_PORTUGUESE_BRAZIL;
                    break;
                case WCUI_CharSet.PORTUGUESE:
                    reg = WRECOG_CharSet.PP_CHARSET_PORTUGUESE_AUTO;
                    break;
                case WCUI_CharSet.RUSSIAN:
                    reg = WRECOG_CharSet.PP_CHARSET_RUSSIAN;
                    break;
                case WCUI_CharSet.SLOVAK:
                    reg = WRECOG_CharSet.PP_CHARSET_SLOVAK;
                    break;
                case WCUI_CharSet.SWEDISH:
                    reg = WRECOG_CharSet.PP_CHARSET_SWEDISH_AUTO;
                    break;
                case WCUI_CharSet.TURKISH:
                    reg = WRECOG_CharSet.PP_CHARSET_TURKISH_AUTO;
                    break;
                
            }
            return reg;
        }

        /// <summary>
        /// Accepts a raw native charset ID only when its enum name starts with 'PP_'. An ID with no
        /// named member formats as its digits, which never start that way, so it returns PP_NULL; a
        /// name of three characters or fewer also gives PP_NULL. AutoRecogSide and the second
        /// ManualRecogSide then fall back to the requested charset.
        /// </summary>
        public static WRECOG_CharSet CheckRowCharsetIDValidate(ushort uuCharSetID)
        {
            WRECOG_CharSet wrCharSet = (WRECOG_CharSet)uuCharSetID;          
            String wcValue = wrCharSet.ToString();
            if (wcValue.Length > 3)
            {
                String stSub = wcValue.Remove(3);
                if (stSub.CompareTo("PP_") == 0)
                    return wrCharSet;
            }
            return WRECOG_CharSet.PP_NULL;
        }
    }
}
