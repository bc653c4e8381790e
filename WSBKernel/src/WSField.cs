/*
 * Models one contact-card field: an ID that packs a category and a slot (ID = category * 16 +
 * slot), a string value, and, for address categories, an attached WSBinField holding structured
 * address data. The category decides the content type through GetContentTypebyCateID. That type
 * steers formatting (ToString, ToDBString), which SetValue overloads accept input, how equality
 * and emptiness are judged, and how long a value may be. Storage goes through ToDBString and
 * SetStringFromDB, which turn date-time values into UTC sortable text and back to local time.
 * Setters raise PropertyChanged with the name "WSField", and serialization uses three named
 * entries that GetObjectData writes and the serialization constructor reads back.
 */
using System;
using System.Xml;
using System.IO;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace WSBKernel
{
    /// <summary>
    /// Serializable through ISerializable, comparable by ID, and observable through
    /// PropertyChanged; the content-type rules live in GetContentTypebyCateID further down.
    /// </summary>
    [Serializable]
    public class WSField : ISerializable, IComparable, INotifyPropertyChanged
    {
        /// <summary>
        /// Packed ID: integer division by 16 gives the category and the remainder gives the slot,
        /// so ID 82 is category 5, slot 2.
        /// </summary>
        private WCFieldID m_nID;

        /// <summary>
        /// Raw value text; dates and date-times are kept in the sortable "s" pattern once set
        /// through SetValue or SetStringFromDB.
        /// </summary>
        private string m_strValue;
        
        //"绑定的结构化数据"如果没有为NULL
        private WSBinField m_rBinField;

        /// <summary>
        /// Entry names must match those read back in the serialization constructor below; renaming
        /// one breaks reading previously serialized data.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {
            info.AddValue("m_nID", m_nID);
            info.AddValue("m_strValue", m_strValue);
            info.AddValue("m_rBinField", m_rBinField);
        }
        /// <summary>
        /// Reads the same three entries GetObjectData writes; PropertyChanged is NonSerialized, so
        /// a deserialized field starts with no subscribers.
        /// </summary>
        public WSField(SerializationInfo info, StreamingContext ctxt)
        {
            m_nID = (WCFieldID)info.GetValue("m_nID", typeof(WCFieldID));
            m_strValue = (string)info.GetValue("m_strValue", typeof(string));
            m_rBinField = (WSBinField)info.GetValue("m_rBinField", typeof(WSBinField));
        }
        [field: NonSerialized]  
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Keeps the category and replaces only the slot; values of 16 or more are ignored because
        /// they would land in the next category, e.g. a field in category 3 given nseq 2 becomes ID
        /// 50.
        /// </summary>
        public void SetSeq(int nseq)
        {
            if (nseq < 16)
            {
                m_nID = GetFieldID(GetCateID(m_nID), nseq);
            }
        }

        /// <summary>
        /// Moves the bound structured data to the requested side only when it currently sits on the
        /// opposite side; fields without bin data, or whose side is neither front nor back, are
        /// left as they are.
        /// </summary>
        public void SwitchSide(bool bFront)
        {
            if (m_rBinField != null)
            {
                if (bFront)
                {
                    if (m_rBinField.Side == CARDSIDE.CS_BACK)
                        m_rBinField.Side = CARDSIDE.CS_FRONT;
                }
                else
                {
                    if (m_rBinField.Side == CARDSIDE.CS_FRONT)
                        m_rBinField.Side = CARDSIDE.CS_BACK;
                }
            }
        }
        /// <summary>
        /// Toggles through the Side property, so a field without bin data reads CS_NOLINK and stays
        /// unchanged.
        /// </summary>
        public void ExchangSide()
        {
            if (Side == CARDSIDE.CS_FRONT)
                Side = CARDSIDE.CS_BACK;
            else
            {
                if (Side == CARDSIDE.CS_BACK)
                    Side = CARDSIDE.CS_FRONT;
            }
        }

        /// <summary>
        /// Goes through GetBinInfo, which also stamps the current ID onto the bin data; without bin
        /// data the getter reports CS_NOLINK and the setter does nothing.
        /// </summary>
        public CARDSIDE Side
        {
            get
            {
                if (GetBinInfo() != null)
                {
                    return GetBinInfo().Side;
                }
                return CARDSIDE.CS_NOLINK;
            }
            set
            {
                if (GetBinInfo() != null)
                {
                    GetBinInfo().Side = value;
                }
            }
        }

        /// <summary>
        /// Copies only between fields with the same ID, and only when the raw text differs. The
        /// other field's bin data is deep-copied through WSUtility.Clone only when it has some, so
        /// this field's existing bin data survives otherwise. The change event fires only when the
        /// value actually changed.
        /// </summary>
        public void Update(WSField otherField)
        {
            if (this.GetID() == otherField.GetID())
            {
                if (this.m_strValue != otherField.m_strValue)
                {
                    this.m_strValue = otherField.m_strValue;
                    if (otherField.m_rBinField != null)
                        this.m_rBinField = WSBUtility.WSUtility.Clone<WSBinField>(otherField.m_rBinField);
                    OnPropertyChanged("WSField");
                }
            }
        }

        //修改ID
        public bool ChangeFieldID(WCFieldID fid)
        {
            // Accepts the new ID only if both categories map to the same content type, e.g.
            // Home_TEL to Mobile (both FCT_RECOGDATA) succeeds, while Home_TEL to Birthday
            // (FCT_DATE) returns false and keeps the old ID.
            if (GetContentTypebyCateID(GetCateID(fid)) == GetContentTypebyCateID(this.GetCateID()))
            {
                this.m_nID = fid;
                return true;
            }
            return false;
        }
        //比较ID，转换类型要保证相同
        public int CompareTo(object obj)
        {
            // Orders by the raw packed ID, so fields sort by category first and slot second;
            // anything that is not a WSField, null included, throws ArgumentException.
            WSField otherFD = obj as WSField;
            if (otherFD != null)
            {
                int thisField = (int)GetID();
                int otherField = (int)otherFD.GetID();

                return thisField.CompareTo(otherField);
            }
            else
                throw new ArgumentException("Object is not a CompareTo");
        }

        public string ToGoogleAddressText()
        {
            // Empty text when no structured data is attached.
            if (GetBinInfo() != null)
            {
                return GetBinInfo().toGoogleAddress();
            }
            return "";
        }

        /// <summary>
        /// The global search-kernel setting wins when it forces Baidu or Google. Otherwise, with no
        /// country code, a Simplified Chinese product UI picks Baidu and anything else picks
        /// Google. With a country code, "cn" in any letter case picks Baidu. E.g. automatic mode
        /// with strCountryCode "CN" lowers to "cn" and yields the Baidu URL.
        /// </summary>
        public string ToGoogleAddressURL()
        {
            if (GetBinInfo() != null)
            {
                // 强制百度
                if (XGlobalStorage.GetGlobalX().CurrentAddressSearchKernel == XGlobalStorage.AddressSearchKernel.ASK_Baidu)
                    return GetBinInfo().ToBaiduURL();
                // 强制Google
                if (XGlobalStorage.GetGlobalX().CurrentAddressSearchKernel == XGlobalStorage.AddressSearchKernel.ASK_Google)
                    return GetBinInfo().ToGoogleURL();

                if (string.IsNullOrEmpty(GetBinInfo().strCountryCode))
                {
                    // 自动判断
                    if (XGlobalStorage.GetGlobalX().ProductUICharSet == WCUI_CharSet.CHINESE_SC) // 中文版
                        return GetBinInfo().ToBaiduURL();
                    return GetBinInfo().ToGoogleURL();
                }
                else
                {
                    if (GetBinInfo().strCountryCode.ToLower() == "cn")
                    {
                        return GetBinInfo().ToBaiduURL();
                    }
                    else
                    {
                        return GetBinInfo().ToGoogleURL();
                    }
                }                
            }
            // Reached only without bin data; no map URL can be built from raw text here.
            return "";
        }

        public string ToBingMapAddressURI()
        {
            if (GetBinInfo() != null)
            {
                // Same encoded map query as the Google URL, but in the bingmaps: scheme; empty
                // without bin data.
                return GetBinInfo().ToBingURL();
            }
            return "";
        }

        /// <summary>
        /// Gives the caption and the formatted value as two outputs instead of the joined text
        /// ToText returns.
        /// </summary>
        public void ToTextArabic(out string strTitle, out string strValue)
        {
            strTitle = XGlobalStorage.GetGlobalX().DisplayCard.FieldName(GetID(), true);
            strValue = this.ToString();
        }

        public string ToText(bool isArabic = false)
        {
            // Caption from the display-card settings, then ": ", then the same formatted value
            // ToString returns.
            return XGlobalStorage.GetGlobalX().DisplayCard.FieldName(GetID(), true)
                + ": " + this.ToString();
        }

        //重载操作符
        public static bool operator ==(WSField aField, WSField otherField)
        {//重载"=="
            // 首先对对象为null的情况进行判断(ReferenceEquals 当参数对象为 null 时也能正常执行)
            if (ReferenceEquals(aField, otherField))
            {
                return true;
            }
            if (((object)aField == null) || ((object)otherField == null))
            {
                return false;
            }

            // The left operand's type picks the rule: address fields compare their formatted text,
            // which prefers the bin data, while every other type compares raw strings ordinally.
            // Two addresses with equal raw text can therefore still differ.
            if (aField.GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR)
            {
                // 分析原来的值是否一致
                if (aField.ToString().CompareTo(otherField.ToString()) == 0)
                    return true;
            }
            else
            {
                if (aField.m_strValue == otherField.m_strValue)
                {
                    return true;
                }
            }
            return false;
        }
        public static bool operator !=(WSField aField, WSField otherField)
        {//重载"!="
            // 首先对对象为null的情况进行判断
            if (ReferenceEquals(aField, otherField))
            {
                return false;
            }
            if (((object)aField == null) || ((object)otherField == null))
            {
                return true;
            }
            // Mirrors operator == case by case, so the two operators always return opposite
            // results for the same pair.
            if (aField.GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR)
            {
                // 分析原来的值是否一致
                if (aField.ToString().CompareTo(otherField.ToString()) != 0)
                    return true;
            }
            else
            {
                if (aField.m_strValue != otherField.m_strValue)
                {
                    return true;
                }
            }
            return false;
        }
        public void ClearBinInfo()
        {
            // Afterwards IsReadOnly reports true, and address formatting falls back to the raw
            // text.
            m_rBinField = null;
        }
        public WSBinField GetBinInfo()
        {
            if (m_rBinField == null)
            {
                return null;
            }
            else
            {
                // Every read through this accessor refreshes the bin data's WCID, so it follows
                // later SetSeq, Finial or ChangeFieldID calls.
                m_rBinField.WCID = (ulong)m_nID;
            }
            return m_rBinField;
        }
        public WCFieldID FieldID
        {
            get { return m_nID; }
        }

        public void Finial(int nSeq)
        {
            // Like SetSeq but without the range guard: category 3 with nSeq 16 gives ID 64, which
            // is category 4, slot 0.
            m_nID = GetFieldID(GetCateID(m_nID), nSeq);
        }

        //目录ID
        public WCFieldCateID CateID
        {
            // Same integer division as GetCateID(), e.g. ID 50 gives category 3.
            get { return (WCFieldCateID)((ulong)(int)m_nID / 16); }
        }

        //由识别源码分析出地址字符串
        public string GetAddrStringBySrc(string strSrc)
        {
            // Reads forward to the first ADDFMT element and returns its text; if none is found the
            // reader sits at the end and ReadString yields an empty string. This instance's state
            // is not used.
            XmlReader reader = XmlReader.Create(new StringReader(strSrc));
            reader.ReadToFollowing("ADDFMT");
            string addr = reader.ReadString();
            return addr;
        }

        public string ToCaption
        {
            get
            {
                return XGlobalStorage.GetGlobalX().DisplayCard.FieldName(GetID(), true);
            }
        }
        public string ToZip
        {
            get
            {
                // Empty for non-address categories and for addresses without structured data.
                if (GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR && m_rBinField != null)
                {
                    return m_rBinField.zip;
                }
                return "";
            }
        }

        public string ToNoZipAddress
        {
            get
            {
                // Same guard as ToZip; the address text comes from the bin data with the zip left
                // out.
                if (GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR && m_rBinField != null)
                {
                    return m_rBinField.GetAddrStrNoZip();
                }
                return "";
            }
        }

        public string ToNoZipNoCountryAddress
        {
            get
            {
                // Also drops the country; the wording follows the bin data's own format.
                if (GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR && m_rBinField != null)
                {
                    return m_rBinField.GetAddrStrNoZipNoCountry();
                }
                return "";
            }
        }

        public string ToPhoneNumberPure
        {
            get
            {
                // For phone categories the formatted value is split by
                // KernelAddressPhone.GetPhoneNumberExt and only the number part is returned; other
                // categories get the whole value back.
                if (IsBelongPhone(this.GetCateID()))
                {
                    string strPhone = this.ToString();
                    string phone;
                    string ext;
                    KernelAddressPhone.GetPhoneNumberExt(strPhone, out phone, out ext);
                    return phone;
                }
                else
                    return this.ToString();
            }
        }

        public string ToPhoneNumberExtented
        {
            get
            {
                // Returns the extension part for phone categories, but the whole value, not an
                // empty string, for every other category.
                if (IsBelongPhone(this.GetCateID()))
                {
                    string strPhone = this.ToString();
                    string phone;
                    string ext;
                    KernelAddressPhone.GetPhoneNumberExt(strPhone, out phone, out ext);
                    return ext;
                }
                else
                    return this.ToString();
            }
        }

        /// <summary>
        /// Parses only FCT_DATE values, with the thread's current culture; other types and
        /// unparseable text return the current time rather than the tick-zero value ToDateTimeValue
        /// uses.
        /// </summary>
        public DateTime GetArabicDate()
        {
            FIELD_CONTENT_TYPE it = GetContentType();
            if (it == FIELD_CONTENT_TYPE.FCT_DATE)
            {
                try
                {
                    return Convert.ToDateTime(m_strValue);
                }
                catch
                {
                }
            }
            return DateTime.Now;
        }

        public string ToOutput
        {
            get { return this.ToString(); }
        }

        /// <summary>
        /// Date-times and dates go through their formatters and addresses through ToAddressString.
        /// Every other type, integers included, returns the raw text or "" when it is null.
        /// </summary>
        public override string ToString()
        {
            FIELD_CONTENT_TYPE nType = GetContentType();
            switch (nType)
            {
                case FIELD_CONTENT_TYPE.FCT_DATETIME:
                    return ToDateTimeString();
                case FIELD_CONTENT_TYPE.FCT_DATE:
                    return ToDateString();
                case FIELD_CONTENT_TYPE.FCT_STRING:
                case FIELD_CONTENT_TYPE.FCT_RECOGDATA:
                default:
                    {
                        if (m_strValue != null)
                            return m_strValue;
                        else
                            return "";
                    }
                case FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR:
                    return ToAddressString();
            }
        }

        private string ToDateString()
        {
            // Any culture whose name contains "ar" is swapped for en-US while formatting, so the
            // short date follows the en-US pattern; the original culture is put back before
            // returning.
            CultureInfo orig = Thread.CurrentThread.CurrentCulture;
            if (orig.ToString().Contains("ar"))
            {
                // 强制不用阿拉布的显示
                CultureInfo tempDT = new CultureInfo("en-us");
                Thread.CurrentThread.CurrentCulture = tempDT;
                string retDT = this.ToDateTimeValue().ToShortDateString();
                // 用后还原
                Thread.CurrentThread.CurrentCulture = orig;

                return retDT;
            }
            else
                return this.ToDateTimeValue().ToShortDateString();
        }

        private string ToDateTimeString()
        {
            // A format with no provider uses the thread culture's default date-time pattern; an
            // empty value formats tick zero, the first day of year 1.
            return string.Format("{0}",this.ToDateTimeValue());
        }

        private string ToAddressString()
        {
            // 唯一方式
            if (GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR)
            {
                // 判断是否有解析数据，如果有返回解析后的，没有返回文字的
                if (m_rBinField != null)
                {
                    string strWCDB = m_rBinField.ToString();
                    if (!string.IsNullOrEmpty(strWCDB))
                        return strWCDB;
                }

                if (!string.IsNullOrEmpty(m_strValue))
                    return m_strValue;
            }
            return "";
        }


        // 转化为存入数据中的字符串
        // 地址的源字符加结构信息
        // 日期转为UTC
        public string ToDBString()
        {
            // Addresses with bin data store the bin's own DB text. Date-times are parsed,
            // converted to UTC and written in the sortable "s" pattern, which SetStringFromDB
            // turns back to local time. All other values, plain dates included, are stored raw.
            if (GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR && m_rBinField != null)
            {
                return m_rBinField.ToDBString();
            }
            else
            {
                // 出去时的格式
                if (GetContentType() == FIELD_CONTENT_TYPE.FCT_DATETIME)
                {                    
                    return ToDateTimeValue().ToUniversalTime().ToString("s");
                }
                else
                    return m_strValue;
            }
        }

        /// <summary>
        /// Returns 0 for non-integer types, null or empty text, and anything int.Parse rejects,
        /// overflow included, so 0 cannot be told apart from a failure.
        /// </summary>
        public int ToValue()
        {
            try
            {
                if (GetContentType() == FIELD_CONTENT_TYPE.FCT_INT)
                {
                    if (m_strValue != null && m_strValue.Length > 0)
                        return int.Parse(m_strValue);
                    else
                        return 0;
                }
                else
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Parses with the thread culture, except that cultures whose name contains "ar" parse
        /// under en-US. Text that fails to parse yields tick zero, which IsEmpty treats as empty.
        /// The finally block restores the caller's culture on every path.
        /// </summary>
        public DateTime ToDateTimeValue()
        {
            if (m_strValue != null && m_strValue.Length > 0)
            {
                CultureInfo callerCulture = Thread.CurrentThread.CurrentCulture;
                try
                {
                    // Captured after callerCulture only for the success path; the finally block
                    // still restores from callerCulture.
                    CultureInfo orig = Thread.CurrentThread.CurrentCulture;
                    if (orig.ToString().Contains("ar"))
                    {
                        // 强制不用阿拉布的显示
                        CultureInfo tempDT = new CultureInfo("en-us");
                        Thread.CurrentThread.CurrentCulture = tempDT;
                        DateTime ret = Convert.ToDateTime(m_strValue);
                        // 用后还原
                        Thread.CurrentThread.CurrentCulture = orig;
                        return ret;
                    }
                    else
                        return Convert.ToDateTime(m_strValue);
                }
                catch (Exception)
                {

                    //解决在阿拉伯语系统中，日期文字无法解析的问题
                    CultureInfo orig = Thread.CurrentThread.CurrentCulture;
                    if (orig.ToString().Contains("ar"))
                    {
                        // 强制不用阿拉布的显示
                        CultureInfo tempDT = new CultureInfo("en-us");
                        Thread.CurrentThread.CurrentCulture = tempDT;
                        DateTime ret = Convert.ToDateTime(m_strValue);
                        // 用后还原
                        Thread.CurrentThread.CurrentCulture = orig;
                        return ret;
                    }
                    else
                        return new DateTime(0);
                }
                finally
                {
                    // A text that fails under en-US leaves the caller's culture in place too.
                    Thread.CurrentThread.CurrentCulture = callerCulture;
                }
            }
            else
            {
                // Null or empty text maps to the same tick-zero sentinel a parse failure gives.
                return new DateTime(0);
            }
        }

        public void SetStringFromDB(string strRawString)
        {
            // Inverse of ToDBString for date-times: the stored UTC text parses with an unspecified
            // kind, which ToLocalTime treats as UTC, and the local result is kept in "s" form.
            if (GetContentType() == FIELD_CONTENT_TYPE.FCT_DATETIME)
            {
                if (!string.IsNullOrEmpty(strRawString))
                {
                    try
                    {
                        DateTime dtRawValue = Convert.ToDateTime(strRawString);
                        DateTime dtLoacl = dtRawValue.ToLocalTime();
                        m_strValue = dtLoacl.ToString("s");
                    }
                    catch (Exception)
                    {
                        // For "ar" cultures the parse is retried under en-US, and the finally
                        // restores the culture even if this retry throws, which then propagates;
                        // other cultures keep the raw text unchanged.
                        CultureInfo orig = Thread.CurrentThread.CurrentCulture;
                        if (orig.ToString().Contains("ar"))
                        {
                            // 强制不用阿拉布的显示
                            CultureInfo tempDT = new CultureInfo("en-us");
                            Thread.CurrentThread.CurrentCulture = tempDT;
                            try
                            {
                                DateTime dtRawValue = Convert.ToDateTime(strRawString);
                                DateTime dtLoacl = dtRawValue.ToLocalTime();
                                m_strValue = dtLoacl.ToString("s");
                            }
                            finally
                            {
                                // 用后还原
                                Thread.CurrentThread.CurrentCulture = orig;
                            }
                        }
                        else
                        {
                            m_strValue = strRawString;
                        }
                    }
                }
                else
                {
                    // Empty input clears the value to null rather than storing an empty string.
                    m_strValue = null;
                }
            }
            else
                m_strValue = strRawString;
            OnPropertyChanged("WSField");
        }

        public void SetValue(int nValue)
        {
            // Ignored without an event for any type other than FCT_INT.
            if (GetContentType() == FIELD_CONTENT_TYPE.FCT_INT)
            {
                m_strValue = nValue.ToString();
                OnPropertyChanged("WSField");
            }
        }
        public void SetValue(DateTime dt)
        {
            // Written in the sortable "s" pattern as given, with no UTC conversion; only
            // ToDBString converts to UTC.
            if (GetContentType() == FIELD_CONTENT_TYPE.FCT_DATETIME
                || GetContentType() == FIELD_CONTENT_TYPE.FCT_DATE)
            {
                m_strValue = dt.ToString("s");
                OnPropertyChanged("WSField");
            }
        }

        public void SetValue(string stValue)
        {
            // Addresses, dates and integers are silently ignored here, so a constructor passing
            // text for an address category leaves the value null.
            if (GetContentType() == FIELD_CONTENT_TYPE.FCT_STRING
                || GetContentType() == FIELD_CONTENT_TYPE.FCT_RECOGDATA
                || GetContentType() == FIELD_CONTENT_TYPE.FCT_INDEX)
            {
                m_strValue = stValue;
                OnPropertyChanged("WSField");
            }
        }

        /// <summary>
        /// Counts enum members that share the category. Enum.GetValues returns members sorted by
        /// value, so one category's members are contiguous, and the loop stops at the first
        /// mismatch after a run. E.g. slots 0 to 3 defined gives 4.
        /// </summary>
        public static int GetCateMaxCount(WCFieldCateID nCate)
        {
            int nRet = 0;

            int nEnumCount = Enum.GetValues(typeof(WCFieldID)).Length;
            for (int i = 0; i < nEnumCount; ++i)
            {
                WCFieldID fID = (WCFieldID)Enum.GetValues(typeof(WCFieldID)).GetValue(i);
                if (GetCateID(fID) == nCate)
                {
                    nRet++;
                }
                else
                {
                    if (nRet != 0)
                    {
                        break;
                    }
                }
            }
            return nRet;
        }

        // i -- (0 - 15)
        public static WCFieldID GetFieldID(WCFieldCateID nCateID, int Seq)
        {
            // No range check: category 5 with Seq 2 gives 82, but Seq 16 would spill into category
            // 6, slot 0.
            return (WCFieldID)((int)nCateID * 16 + (int)Seq);
        }

        public static WCFieldCateID GetCateID(WCFieldID nID)
        {
            // Integer division, e.g. ID 82 gives category 5.
            return (WCFieldCateID)((int)nID / 16);
        }

        // 显示顺序
        public static ushort GetFieldSeq(WCFieldID nID)
        {
            // 0- 15
            return (ushort)((int)nID % 16);
        }

        /// <summary>
        /// 判断Cate是否是联系人类型
        /// </summary>
        /// <param name="cateID"></param>
        /// <returns></returns>
        public static bool IsBelongSkype(WCFieldCateID cateID)
        {
            // These categories are the four telephone kinds that also count as phones in
            // IsBelongPhone, plus the Skype category, which does not.
            switch (cateID)
            {
                case WCFieldCateID.Office_TEL:
                case WCFieldCateID.Home_TEL:
                case WCFieldCateID.Mobile:
                case WCFieldCateID.Skype:
                case WCFieldCateID.Other_TEL:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// 判断ID是否是联系人类型
        /// </summary>
        /// <param name="fID"></param>
        /// <returns></returns>
        public static bool IsBelongSkype(WCFieldID fID)
        {
            // Reduces the ID to its category and defers to the category overload.
            return IsBelongSkype(GetCateID(fID));
        }
        /// <summary>
        /// 判断cate是否属于电话
        /// </summary>
        /// <param name="cateID"></param>
        /// <returns></returns>
        public static bool IsBelongPhone(WCFieldCateID cateID)
        {
            // Drives whether ToPhoneNumberPure and ToPhoneNumberExtented split off an extension.
            switch (cateID)
            {
                case WCFieldCateID.Office_TEL:
                case WCFieldCateID.Home_TEL:
                case WCFieldCateID.Company_Main_TEL:
                case WCFieldCateID.Office_FAX:
                case WCFieldCateID.Home_FAX:
                case WCFieldCateID.Mobile:
                case WCFieldCateID.Pager:
                case WCFieldCateID.GoogleVoice:
                case WCFieldCateID.IPhone:
                case WCFieldCateID.Other_TEL:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// 判断cate是否属于地址
        /// </summary>
        /// <param name="cateID"></param>
        /// <returns></returns>
        public static bool IsBelongAddress(WCFieldCateID cateID)
        {
            // The same three categories for which the constructors allocate a WSBinField.
            switch (cateID)
            {
                case WCFieldCateID.Office_Address:
                case WCFieldCateID.Home_Address:
                case WCFieldCateID.Other_Address:
                    return true;
                default:
                    return false;
            }
        }

        private FIELD_CONTENT_TYPE GetContentTypebyCateID(WCFieldCateID nCate)
        {
            // Central table. Every category not listed falls to FCT_STRING, and ChangeFieldID,
            // SetValue, SetBinData, ToString and IsEmpty all branch on its result.
            switch (nCate)
            {
                case WCFieldCateID.First_Name:
                case WCFieldCateID.Last_Name:
                case WCFieldCateID.Middle_Name:
                case WCFieldCateID.Company:
                case WCFieldCateID.Position:
                case WCFieldCateID.Department:
                case WCFieldCateID.Office_TEL:
                case WCFieldCateID.Home_TEL:
                case WCFieldCateID.Other_TEL:
                case WCFieldCateID.HomePage:
                case WCFieldCateID.Blog:
                case WCFieldCateID.Transcription:
                case WCFieldCateID.Company_Main_TEL:
                case WCFieldCateID.Office_FAX:
                case WCFieldCateID.Home_FAX:
                case WCFieldCateID.Mobile:
                case WCFieldCateID.Pager:
                case WCFieldCateID.Office_Email:
                case WCFieldCateID.Home_Email:
                case WCFieldCateID.Other_Email:
                case WCFieldCateID.Office_Web:
                case WCFieldCateID.Home_Web:
                case WCFieldCateID.Other_Web:
                case WCFieldCateID.PersonInfo:
                case WCFieldCateID.Msn:
                case WCFieldCateID.Skype:
                case WCFieldCateID.Pronu_First_Name:
                case WCFieldCateID.Pronu_Last_Name:
                case WCFieldCateID.Pronu_Company:
                case WCFieldCateID.User_Define:
                case WCFieldCateID.User_Define1:
                case WCFieldCateID.User_Define2:
                case WCFieldCateID.User_Define3:
                case WCFieldCateID.User_Define4:
                case WCFieldCateID.User_Define5:
                case WCFieldCateID.User_Define6:
                case WCFieldCateID.User_Define7:
                case WCFieldCateID.User_Define8:
                case WCFieldCateID.User_Define9:
                case WCFieldCateID.User_Define10:
                case WCFieldCateID.User_Define11:
                case WCFieldCateID.User_Define12:
                case WCFieldCateID.User_Define13:
                case WCFieldCateID.User_Define14:
                case WCFieldCateID.User_Define15:
                case WCFieldCateID.Corpate_Number:
                case WCFieldCateID.Nick_Name:
                case WCFieldCateID.Google_Talk:
                case WCFieldCateID.GoogleVoice:
                case WCFieldCateID.IPhone:
                case WCFieldCateID.QQ:
                case WCFieldCateID.YahooMessage:
                case WCFieldCateID.ICQ:
                case WCFieldCateID.Jabber:
                case WCFieldCateID.AIM:
                //V9.6加入盖都语聊
                case WCFieldCateID.GADU_GADU:
                //V7.4 - 加入其他IM字段
                case WCFieldCateID.Other_IM:
                case WCFieldCateID.CreateAccount:
                case WCFieldCateID.ModifyAccount:
                case WCFieldCateID.OwnerAccount:
                    {
                        // Phones, mails, webs and messengers share this type, so SetValue(string)
                        // and SetBinData accept them.
                        return FIELD_CONTENT_TYPE.FCT_RECOGDATA; //纯数据类型%%%%%%%%%%%%%%
                    }
                case WCFieldCateID.Office_Address:
                case WCFieldCateID.Home_Address:
                case WCFieldCateID.Other_Address:
                    {
                        // The only type that formats through bin data and compares by formatted
                        // text.
                        return FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR; //纯数据类型%%%%%%%%%%%%%%
                    }
                case WCFieldCateID.Recognize_charset:
                case WCFieldCateID.CardSideType:
                case WCFieldCateID.LabelID:
                case WCFieldCateID.CardSideLength:
                case WCFieldCateID.IsSecretary:
                case WCFieldCateID.IsUpload:
                case WCFieldCateID.Status:
                case WCFieldCateID.Favorite:
                    {
                        // Integer flags and counters; only SetValue(int) and ToValue act on them.
                        return FIELD_CONTENT_TYPE.FCT_INT; //纯数据类型%%%%%%%%%%%%%%
                    }
                case WCFieldCateID.Birthday:
                case WCFieldCateID.Anniversary:
                case WCFieldCateID.Other_Date:
                    {
                        // Dates share ToDateTimeValue parsing but are stored in DB form unchanged.
                        return FIELD_CONTENT_TYPE.FCT_DATE;
                    }
                case WCFieldCateID.Mdy_Time:
                case WCFieldCateID.Crt_Time:
                    {
                        // The only type whose DB form is converted to UTC.
                        return FIELD_CONTENT_TYPE.FCT_DATETIME;
                    }
                case WCFieldCateID.Index_FirstName:
                case WCFieldCateID.Index_LastName:
                case WCFieldCateID.Index_Company:
                case WCFieldCateID.Index_Full_Name:
                case WCFieldCateID.Index_Full_Name_Aaia: // 方便阿拉布算法方便做
                    return FIELD_CONTENT_TYPE.FCT_STRING; //纯字符串，但是不显示给用户%%%%%%%%%%%%%%
                case WCFieldCateID.ContactSHA1:
                case WCFieldCateID.ForntSHA1:
                case WCFieldCateID.BackSHA1:
                case WCFieldCateID.LogoSHA1:
                case WCFieldCateID.CategorySHA1:
                case WCFieldCateID.ShareAccountSHA1:
                    {
                        return FIELD_CONTENT_TYPE.FCT_STRING; //纯字符串，但是不显示给用户%%%%%%%%%%%%%%
                    }
                case WCFieldCateID.Prefix:
                case WCFieldCateID.Suffix:
                default:
                     return FIELD_CONTENT_TYPE.FCT_STRING;
            }
        }

        /// <summary>
        /// 返回字段类型
        /// </summary>
        /// <returns></returns>
        public FIELD_CONTENT_TYPE GetContentType()
        {
            // Recomputed on every call from the current ID, so changing the ID changes how the
            // value is treated.
            WCFieldCateID nCate = GetCateID(m_nID);
            return GetContentTypebyCateID(nCate);
        }

        /// <summary>
        /// 初始化字段类型，地址类型同时生成结构化数据
        /// </summary>
        public WSField(WCFieldID wfID)
        {
            // Address categories start with an empty WSBinField, which makes them writable
            // according to IsReadOnly; the value itself starts null.
            m_nID = wfID;
            if ((GetCateID(wfID) == WCFieldCateID.Home_Address) || (GetCateID(wfID) == WCFieldCateID.Other_Address)
                || (GetCateID(wfID) == WCFieldCateID.Office_Address))
            {
                m_rBinField = new WSBinField();
            }
            else
                m_rBinField = null;
        }
        //子标签，序号
        public WSField(WCFieldCateID nCateID, int nSeq, string strValue)
        {
            // The text is first cut to the category's length limit, then passed through SetValue's
            // type filter.
            m_nID = GetFieldID(nCateID, nSeq);

            if ((nCateID == WCFieldCateID.Home_Address) || (nCateID == WCFieldCateID.Other_Address) || (nCateID == WCFieldCateID.Office_Address))
            {
                m_rBinField = new WSBinField();
            }
            else
                m_rBinField = null;

            FieldLengthChange(ref strValue, nCateID);
            SetValue(strValue);
        }
        public WSField(WCFieldCateID nCateID, int nSeq, DateTime dt)
        {
            // SetValue(DateTime) stores the "s" pattern only for date and date-time categories;
            // others keep a null value.
            m_nID = GetFieldID(nCateID, nSeq);

            if ((nCateID == WCFieldCateID.Home_Address) || (nCateID == WCFieldCateID.Other_Address) || (nCateID == WCFieldCateID.Office_Address))
            {
                m_rBinField = new WSBinField();
            }
            else
                m_rBinField = null;
            //构造相同格式再存入DB
            SetValue(dt);
        }
        //fid
        public WSField(WCFieldID fid,string strValue)
        {
            // Unlike the category-and-slot constructor, no length limit is applied before
            // SetValue.
            m_nID = fid;
            if ((GetCateID(fid) == WCFieldCateID.Home_Address) || (GetCateID(fid) == WCFieldCateID.Other_Address )
                || (GetCateID(fid) == WCFieldCateID.Office_Address))
            {
                m_rBinField = new WSBinField();
            }
            else
                m_rBinField = null;

            SetValue(strValue);
        }

        public WCFieldID GetID()
        {
            return m_nID;
        }

        public String GetIDString()
        {
            String cardIDStr = "";
            // Enum.ToString gives the member name, or the number when the ID is not a defined
            // member.
            cardIDStr = m_nID.ToString();
            return cardIDStr;
        }

        /// <summary>
        /// 空白检查，包含了\t，" ", "\r", "\n"的检查
        /// </summary>
        /// <param name="bIncSpace">检测空格表示检测"" " " "\n"等情况</param>
        /// <returns>为空或者不含有效字母返回真，否则返回假</returns>
        public bool IsEmpty(bool bIncSpace = false)
        {
            // Addresses are empty when their formatted text is empty. Dates are empty when
            // ToDateTimeValue gives tick zero, so unparseable text counts as empty. Other types
            // check null or empty text, and with bIncSpace also whitespace-only text through
            // WSUtility.IsStringNullOrEmpty.
            switch (GetContentType())
            {
                case FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR:
                    if (string.IsNullOrEmpty(ToAddressString()))
                        return true;
                    else
                        return false;
                case FIELD_CONTENT_TYPE.FCT_DATETIME:
                case FIELD_CONTENT_TYPE.FCT_DATE:
                    if (ToDateTimeValue() == default(DateTime))
                    {
                        return true;
                    }
                    return false;
                default:
                    if (string.IsNullOrEmpty(m_strValue))
                        return true;
                    if (bIncSpace)
                    {
                        if (WSBUtility.WSUtility.IsStringNullOrEmpty(m_strValue))
                            return true;
                    }
                    return false;

            }
        }

        public bool IsReadOnly()
        {
            // Read-only means no structured data, so non-address fields report true unless
            // SetBinData attached some.
            if (m_rBinField == null)
                return true;
            else
                return false;
        }

        public void SetBinData(WSBinField rBinField)
        {
            // Only FCT_RECOGDATA_ADDR and FCT_RECOGDATA fields take the data, null included, which
            // clears it; every other type ignores the call.
            switch (GetContentType())
            {
                default:
                    break;
                case FIELD_CONTENT_TYPE.FCT_RECOGDATA_ADDR:
                    m_rBinField = rBinField;
                    break;
                case FIELD_CONTENT_TYPE.FCT_RECOGDATA:
                    m_rBinField = rBinField;
                    break;
            }
        }

        public WCFieldCateID GetCateID()
        {
            return (WCFieldCateID)((ulong)(int)m_nID / 16);
        }

        public int GetSeq()
        {
            // Slot part of the ID, e.g. 82 gives 2.
            return (int)m_nID % 16;
        }

        // 根据控制长度进行错误纠正
        // 打开的时候
        public void FieldLengthChange()
        {
            // Applies the category's limit to the stored value in place; no change event is
            // raised.
            WCFieldCateID nCateID = GetCateID(FieldID);
            FieldLengthChange(ref m_strValue, nCateID);
        }
        // 字段长度重新转换
        public void FieldLengthChange(ref string strValue, WCFieldCateID nCateID)
        {
            // Cuts to at most iLength UTF-16 characters and passes null through unchanged.
            Func <String, int, String> StrInter1 = (fieldString, iLength) =>
            {
                if (fieldString != null && fieldString.Length > iLength)
                    return fieldString.Substring(0, iLength);
                return fieldString;
            };
            // The share group from WSCard picks the limit. E.g. a 40-character phone value keeps
            // its first 32 characters.
            switch (WSCard.GetShareGroupByCateID(nCateID))
            {
                case SHARE_GROUP.SG_NAME:
                    // Only the listed name parts are capped at 64; other members of the name group
                    // pass unchanged.
                    switch (nCateID)
                    {
                        case WCFieldCateID.First_Name:
                        case WCFieldCateID.Last_Name:
                        case WCFieldCateID.Middle_Name:
                        case WCFieldCateID.Pronu_First_Name:
                        case WCFieldCateID.Pronu_Last_Name:
                        case WCFieldCateID.Prefix:
                        case WCFieldCateID.Suffix:
                            {
                                strValue = StrInter1(strValue, 64);
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                case SHARE_GROUP.SG_COMPANY:
                    strValue = StrInter1(strValue, 128);
                    break;
                case SHARE_GROUP.SG_PHONE:
                    strValue = StrInter1(strValue, 32);
                    break;
                case SHARE_GROUP.SG_EMAIL:
                case SHARE_GROUP.SG_WEB:
                    {
                        strValue = StrInter1(strValue, 128);
                    }
                    break;
                case SHARE_GROUP.SG_IMS:
                    strValue = StrInter1(strValue, 128);
                    break;
                // Category, date and SHA1 groups, and images further down, are never shortened.
                case SHARE_GROUP.SG_CATEGORY:
                    break;
                case SHARE_GROUP.SG_DATE:
                    break;
                case SHARE_GROUP.SG_SHA1:
                    break;
                case SHARE_GROUP.SG_USERDEFINE:
                    // The custom head caps at 64, every other user-defined field at 128.
                    if (nCateID == WCFieldCateID.User_Custom_Head)
                        strValue = StrInter1(strValue, 64);
                    else
                        strValue = StrInter1(strValue, 128);
                    break;
                case SHARE_GROUP.SG_USERCUSTOM:
                    if (nCateID == WCFieldCateID.User_Custom_Head)
                        strValue = StrInter1(strValue, 64);
                    else
                        strValue = StrInter1(strValue, 128);
                    break;
                case SHARE_GROUP.SG_NORMAL:
                    // Only Note (4096) and Corpate_Number (32) are capped; other normal-group
                    // fields pass unchanged.
                    if (nCateID == WCFieldCateID.Note)
                        strValue = StrInter1(strValue, 4096);
                    else if (nCateID == WCFieldCateID.Corpate_Number)
                        strValue = StrInter1(strValue, 32);
                    break;
                case SHARE_GROUP.SG_ADDRESS:
                    // Office addresses allow 256 characters, other address categories 64.
                    if (nCateID == WCFieldCateID.Office_Address)
                        strValue = StrInter1(strValue, 256);
                    else
                        strValue = StrInter1(strValue, 64);
                    break;
                case SHARE_GROUP.SG_IMAGEFILE:
                    break;
                default:
                    break;
            }
        }

        // NOTIFY
        protected void OnPropertyChanged(string name)
        {
            // Callers in this file pass "WSField" as the name, so listeners cannot tell which part
            // changed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
