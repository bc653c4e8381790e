/*
 * Keeps the localized display names for card fields and the ordered lists of field categories a
 * card shows. Callers register name texts with AddField, and the name lookups turn an enum value
 * into a string ID by its member name through MLG_WSBCARDFIELD.GetIDByString before searching
 * those texts. Init rebuilds the display category list and the CSV import column list from the
 * global display flags. AddUserDefine and ClearUserDefine then add or remove user-defined entries
 * in that same category list, so they must run after Init, which clears it. A name that was never
 * registered comes back as an empty string rather than an error.
 */
using System.Collections.Generic;
using WSBUtility;

namespace WSBKernel
{
    public class WDisplayCard
    {
        /// <summary>
        /// Column order used for CSV import, rebuilt by each Init call; CSVImportCate indexes into
        /// it.
        /// </summary>
        List<WCFieldCateID> m_rCSVImportCateList = new List<WCFieldCateID>();
        /// <summary>
        /// Categories shown on a card: Init fills the fixed ones, and AddUserDefine appends
        /// user-defined ones after them.
        /// </summary>
        List<WCFieldCateID> m_rCateList = new List<WCFieldCateID>();
        /// <summary>
        /// Pairs of string ID and display text. Duplicates are allowed: FindName returns the first
        /// match and UpdateField rewrites all of them.
        /// </summary>
        List<WDFieldName> m_rList = new List<WDFieldName>();
        /// <summary>
        /// Custom labels for individual user-defined fields, searched by FieldName before it falls
        /// back to a numbered generic label.
        /// </summary>
        List<WDUserdefineName> m_rUserDefine = new List<WDUserdefineName>();

        XGlobalStorage GetGlobalX()
        {
            return XGlobalStorage.GetGlobalX();
        }

        /// <summary>
        /// Returns a new list holding the display categories of one share group, in display order;
        /// it is empty when none match or before Init has run.
        /// </summary>
        public List<WCFieldCateID> GetCatesByGroup(SHARE_GROUP sg)
        {
            List<WCFieldCateID> rList = new List<WCFieldCateID>();

            foreach (WCFieldCateID item in this.m_rCateList)
            {
                if (WSCard.GetShareGroupByCateID(item) == sg)
                {
                    rList.Add(item);
                }
            }

            return rList;
        }
        /// <summary>
        /// Must run before the Cate and CSVImportCate accessors are used; calling it again discards
        /// any user-defined categories added since.
        /// </summary>
        public void Init()
        {
            m_rCateList.Clear();
            // Enum.GetValues returns members sorted by underlying value, so display order follows
            // the numeric values and not the declaration order.
            int nMax = System.Enum.GetValues(typeof(WSBKernel.WCFieldCateID)).Length;

            for (int nIdx = 0; nIdx < nMax; nIdx++)
            {
                WCFieldCateID cate = (WSBKernel.WCFieldCateID)System.Enum.GetValues(typeof(WSBKernel.WCFieldCateID)).GetValue(nIdx);
                switch (cate)
                {
                    case WCFieldCateID.Name:
                    case WCFieldCateID.First_Name:
                    case WCFieldCateID.Last_Name:
                    case WCFieldCateID.Company:
                    case WCFieldCateID.Position:
                    case WCFieldCateID.Department:
                    case WCFieldCateID.Office_Address:
                    case WCFieldCateID.Home_Address:
                    case WCFieldCateID.Other_Address:
                    case WCFieldCateID.Office_TEL:
                    case WCFieldCateID.Home_TEL:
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
                    case WCFieldCateID.Msn:
                    case WCFieldCateID.Skype:
                    case WCFieldCateID.User_Custom_Head:
                    case WCFieldCateID.User_Custom_Content:
                    case WCFieldCateID.Nick_Name:
                    case WCFieldCateID.Birthday:
                    case WCFieldCateID.Anniversary:
                    case WCFieldCateID.Note:
                    case WCFieldCateID.GoogleVoice:
                    case WCFieldCateID.IPhone:
                    case WCFieldCateID.QQ:
                    case WCFieldCateID.YahooMessage:
                    case WCFieldCateID.ICQ:
                    case WCFieldCateID.Google_Talk:
                    case WCFieldCateID.Jabber:
                    case WCFieldCateID.AIM:
                    case WCFieldCateID.GADU_GADU:
                    case WCFieldCateID.Other_IM:
                    case WCFieldCateID.Mdy_Time:
                    case WCFieldCateID.Crt_Time:
                    case WCFieldCateID.CategoryID:
                    case WCFieldCateID.Twitter:
                    case WCFieldCateID.Facebook:
                    case WCFieldCateID.Flicker:
                    case WCFieldCateID.LinkedIn:
                    case WCFieldCateID.Myspace:
                    case WCFieldCateID.SinaWeibo:
                    case WCFieldCateID.OtherSocial:
                    case WCFieldCateID.OldCardID:
                    case WCFieldCateID.Prefix:
                    case WCFieldCateID.Suffix:
                    case WCFieldCateID.Other_TEL:
                    case WCFieldCateID.HomePage:
                    case WCFieldCateID.Blog:
                    case WCFieldCateID.PersonInfo:
                    case WCFieldCateID.Other_Date:
                        // These categories are always shown, whatever the global flags say.
                        m_rCateList.Add(cate);
                        break;
                    case WCFieldCateID.Middle_Name:
                        // The optional categories below are read from the global flags at the time
                        // Init runs; a flag changed later takes effect only at the next Init.
                        if (GetGlobalX().IsDisplayMiddleName)
                        {
                            m_rCateList.Add(cate);
                        }
                        break;
                    case WCFieldCateID.Corpate_Number:
                        if (GetGlobalX().IsDislpayCorpateNum)
                        {
                            m_rCateList.Add(cate);
                        }
                        break;
                    // Company phonetics are tied only to the Japanese flag, while the name
                    // phonetics below accept either the Korean or the Japanese flag.
                    case WCFieldCateID.Pronu_Company:
                        if (GetGlobalX().IsDisplayJapanPhonetic)
                        {
                            m_rCateList.Add(cate);
                        }
                        break;
                    case WCFieldCateID.Pronu_First_Name:
                    case WCFieldCateID.Pronu_Last_Name:
                    case WCFieldCateID.Pronu_Name:
                        if (GetGlobalX().IsDisplayKoreanPhonetic ||
                            GetGlobalX().IsDisplayJapanPhonetic)
                        {
                            m_rCateList.Add(cate);
                        }
                        break;
                    // Never shown through this list: user-defined categories arrive only through
                    // AddUserDefine, and the rest are internal. Any member named in no case at all
                    // is dropped in the same way.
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
                    case WCFieldCateID.Pic_Name:
                    case WCFieldCateID.Logo_Pic_Name:
                    case WCFieldCateID.Recognize_charset:
                    case WCFieldCateID.Status:
                    case WCFieldCateID.Favorite:
                    case WCFieldCateID.PP_ACNT_ID:
                    case WCFieldCateID.Card_ID:
                    case WCFieldCateID.Index_FirstName:
                    case WCFieldCateID.Index_LastName:
                    case WCFieldCateID.Index_Company:
                    case WCFieldCateID.Create_Type:
                    case WCFieldCateID.CardSideType:
                    case WCFieldCateID.LabelID:
                    case WCFieldCateID.Index_Full_Name:
                    case WCFieldCateID.Index_Full_Name_Aaia:
                    case WCFieldCateID.ExtraInfo:
                        break;
                }
            }



            // Column order here is written out by hand and does not depend on the enum's order.
            // With no optional flags set, index 2 is Last_Name; turning on the middle name flag
            // puts Middle_Name at index 2 and moves Last_Name to 3.
            m_rCSVImportCateList.Clear();
            m_rCSVImportCateList.Add(WCFieldCateID.Name);
            m_rCSVImportCateList.Add(WCFieldCateID.First_Name);
            if (GetGlobalX().IsDisplayMiddleName)
            {
                m_rCSVImportCateList.Add(WCFieldCateID.Middle_Name);
            }
            m_rCSVImportCateList.Add(WCFieldCateID.Last_Name);
            if (GetGlobalX().IsDisplayKoreanPhonetic ||
                GetGlobalX().IsDisplayJapanPhonetic)
            {
                m_rCSVImportCateList.Add(WCFieldCateID.Pronu_First_Name);
                m_rCSVImportCateList.Add(WCFieldCateID.Pronu_Last_Name);
            }
            m_rCSVImportCateList.Add(WCFieldCateID.Prefix);
            m_rCSVImportCateList.Add(WCFieldCateID.Suffix);
            m_rCSVImportCateList.Add(WCFieldCateID.Company);
            if (GetGlobalX().IsDisplayJapanPhonetic)
            {
                m_rCSVImportCateList.Add(WCFieldCateID.Pronu_Company);
            }
            m_rCSVImportCateList.Add(WCFieldCateID.Department);
            m_rCSVImportCateList.Add(WCFieldCateID.Position);
            m_rCSVImportCateList.Add(WCFieldCateID.CategoryID);
            m_rCSVImportCateList.Add(WCFieldCateID.Office_TEL);
            m_rCSVImportCateList.Add(WCFieldCateID.Home_TEL);
            m_rCSVImportCateList.Add(WCFieldCateID.Company_Main_TEL);
            m_rCSVImportCateList.Add(WCFieldCateID.Office_FAX);
            m_rCSVImportCateList.Add(WCFieldCateID.Home_FAX);
            m_rCSVImportCateList.Add(WCFieldCateID.Mobile);
            m_rCSVImportCateList.Add(WCFieldCateID.Pager);
            m_rCSVImportCateList.Add(WCFieldCateID.GoogleVoice);
            m_rCSVImportCateList.Add(WCFieldCateID.IPhone);
            m_rCSVImportCateList.Add(WCFieldCateID.Other_TEL);
            m_rCSVImportCateList.Add(WCFieldCateID.Office_Address);
            m_rCSVImportCateList.Add(WCFieldCateID.Home_Address);
            m_rCSVImportCateList.Add(WCFieldCateID.Other_Address);
            m_rCSVImportCateList.Add(WCFieldCateID.Office_Email);
            m_rCSVImportCateList.Add(WCFieldCateID.Home_Email);
            m_rCSVImportCateList.Add(WCFieldCateID.Other_Email);
            m_rCSVImportCateList.Add(WCFieldCateID.Office_Web);
            m_rCSVImportCateList.Add(WCFieldCateID.Home_Web);
            m_rCSVImportCateList.Add(WCFieldCateID.Other_Web);
            m_rCSVImportCateList.Add(WCFieldCateID.HomePage);
            m_rCSVImportCateList.Add(WCFieldCateID.Blog);
            m_rCSVImportCateList.Add(WCFieldCateID.PersonInfo);
            m_rCSVImportCateList.Add(WCFieldCateID.Msn);
            m_rCSVImportCateList.Add(WCFieldCateID.Skype);
            m_rCSVImportCateList.Add(WCFieldCateID.QQ);
            m_rCSVImportCateList.Add(WCFieldCateID.YahooMessage);
            m_rCSVImportCateList.Add(WCFieldCateID.ICQ);
            m_rCSVImportCateList.Add(WCFieldCateID.Google_Talk);
            m_rCSVImportCateList.Add(WCFieldCateID.Jabber);
            m_rCSVImportCateList.Add(WCFieldCateID.AIM);
            m_rCSVImportCateList.Add(WCFieldCateID.Other_IM);
            m_rCSVImportCateList.Add(WCFieldCateID.GADU_GADU);
            m_rCSVImportCateList.Add(WCFieldCateID.Twitter);
            m_rCSVImportCateList.Add(WCFieldCateID.Facebook);
            m_rCSVImportCateList.Add(WCFieldCateID.Flicker);
            m_rCSVImportCateList.Add(WCFieldCateID.LinkedIn);
            m_rCSVImportCateList.Add(WCFieldCateID.Myspace);
            m_rCSVImportCateList.Add(WCFieldCateID.SinaWeibo);
            m_rCSVImportCateList.Add(WCFieldCateID.OtherSocial);
            m_rCSVImportCateList.Add(WCFieldCateID.Anniversary);
            m_rCSVImportCateList.Add(WCFieldCateID.Other_Date);
            if (GetGlobalX().IsDislpayCorpateNum)
            {
                m_rCSVImportCateList.Add(WCFieldCateID.Corpate_Number);
            }
            m_rCSVImportCateList.Add(WCFieldCateID.Nick_Name);
            m_rCSVImportCateList.Add(WCFieldCateID.Birthday);
            m_rCSVImportCateList.Add(WCFieldCateID.Note);
            m_rCSVImportCateList.Add(WCFieldCateID.Mdy_Time);
            m_rCSVImportCateList.Add(WCFieldCateID.Crt_Time);
            // The three account categories are import columns even though the display list never
            // includes them.
            m_rCSVImportCateList.Add(WCFieldCateID.CreateAccount);
            m_rCSVImportCateList.Add(WCFieldCateID.ModifyAccount);
            m_rCSVImportCateList.Add(WCFieldCateID.OwnerAccount);

            m_rCSVImportCateList.Add(WCFieldCateID.OldCardID);
        }

        /// <summary>
        /// All lists start empty until Init and AddField fill them.
        /// </summary>
        public WDisplayCard()
        {
        }
        /// <summary>
        /// Drops every custom label and removes each category whose share group is SG_USERDEFINE
        /// from the display list.
        /// </summary>
        public void ClearUserDefine()
        {
            m_rUserDefine.Clear();
            // Walking backwards lets RemoveAt shift only entries already visited; a forward loop
            // would skip the element that follows each removal.
            for (int nIdx = m_rCateList.Count - 1; nIdx >= 0; nIdx--)
            {
                if (WSCard.GetShareGroupByCateID(m_rCateList[nIdx]) == SHARE_GROUP.SG_USERDEFINE)
                {
                    m_rCateList.RemoveAt(nIdx);
                }
            }
        }
        /// <summary>
        /// Stores the label for FieldName and appends the field's category to the display list.
        /// Calling it twice for one field adds the category twice, and FieldName uses the first
        /// label it finds.
        /// </summary>
        public void AddUserDefine(WCFieldID fID, string strName)
        {
            WDUserdefineName rUserDefine = new WDUserdefineName();
            rUserDefine.fID = fID;
            rUserDefine.strName = strName;
            m_rUserDefine.Add(rUserDefine);
            m_rCateList.Add(WSField.GetCateID(fID));
        }


        /// <summary>
        /// Looks up a name keyed by the search kernel's member name. Any exception is logged and
        /// turned into an empty string.
        /// </summary>
        public string AddressSearchKernelName(XGlobalStorage.AddressSearchKernel ask)
        {
            try
            {
                string str = ask.ToString();
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                return this.FindName(id);
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "LabelName" + x.Message);
                return "";
            }
        }

        /// <summary>
        /// The label's member name is used directly as the string key.
        /// </summary>
        public string LabelName(WCLabelID lID)
        {
            try
            {
                string str = lID.ToString();
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                return this.FindName(id);
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "LabelName" + x.Message);
                return "";
            }
        }

        /// <summary>
        /// Same lookup as LabelName with "SIMP_" put in front of the member name, so label X is
        /// looked up as "SIMP_X".
        /// </summary>
        public string SimpLabelName(WCLabelID lID)
        {
            try
            {
                string str = lID.ToString();
                str = "SIMP_" + str;
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                return this.FindName(id);
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "SimpLabelName" + x.Message);
                return "";
            }
        }

        /// <summary>
        /// Uses the prefix "SIMP_EXTEND_", so label X is looked up as "SIMP_EXTEND_X".
        /// </summary>
        public string SimpExtendLabelName(WCLabelID lID)
        {
            try
            {
                string str = lID.ToString();
                str = "SIMP_EXTEND_" + str;
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                return this.FindName(id);
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "SimpExtendLabelName" + x.Message);
                return "";
            }
        }

        /// <summary>
        /// The special category's member name is used as the key; failures are logged and give an
        /// empty string.
        /// </summary>
        public string SpecCateName(WCSpecCate nCate)
        {
            try
            {
                string str = nCate.ToString();
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                return this.FindName(id);
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "SpecCateName" + x.Message);
                return "";
            }
        }

        /// <summary>
        /// Number of string ID members, which sets the valid range 0 to FieldCount-1 for
        /// GetFieldAt.
        /// </summary>
        public int FieldCount
        {
            get
            {
                return System.Enum.GetValues(typeof(WSBKernel.MLG_WSBCARDFIELD.strID)).Length;
            }
        }
        /// <summary>
        /// Indexes the value-sorted member array; an index outside that range makes Array.GetValue
        /// throw.
        /// </summary>
        public MLG_WSBCARDFIELD.strID  GetFieldAt(int nIdx)
        {
            return (MLG_WSBCARDFIELD.strID)System.Enum.GetValues(typeof(WSBKernel.MLG_WSBCARDFIELD.strID)).GetValue(nIdx);
        }
        /// <summary>
        /// Appends without a duplicate check; a second entry for the same ID is never returned by
        /// FindName, although UpdateField still changes it.
        /// </summary>
        public void AddField(MLG_WSBCARDFIELD.strID ID, string strName)
        {
            WDFieldName rField = new WDFieldName();
            rField.ID = ID;
            rField.strName = strName;
            m_rList.Add(rField);
        }
        /// <summary>
        /// Changes the text of every entry with this ID and adds nothing when the ID is absent, so
        /// a field must be registered with AddField before it can be updated.
        /// </summary>
        public void UpdateField(MLG_WSBCARDFIELD.strID ID, string strName)
        {
            try
            {
                foreach (WDFieldName item in m_rList)
                {
                    if (ID == item.ID)
                    {
                        item.strName = strName;
                    }
                }
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "UpdateField" + x.Message);
            }
        }
        public int CountCate
        {
            get
            {
                return m_rCateList.Count;
            }
        }
        public int CountCSVImportCate
        {
            get
            {
                return m_rCSVImportCateList.Count;
            }
        }
        /// <summary>
        /// The List indexer throws when nIdx is negative or not below CountCSVImportCate.
        /// </summary>
        public WSBKernel.WCFieldCateID CSVImportCate(int nIdx)
        {
            return m_rCSVImportCateList[nIdx];
        }
        /// <summary>
        /// The index must be below CountCate, which counts both the fixed categories and the
        /// appended user-defined ones.
        /// </summary>
        public WSBKernel.WCFieldCateID Cate(int nIdx)
        {
            return m_rCateList[nIdx];
        }
        /// <summary>
        /// Linear search returning the first matching text, or an empty string when the ID was
        /// never added.
        /// </summary>
        string FindName(MLG_WSBCARDFIELD.strID id)
        {
            foreach (WDFieldName item in m_rList)
            {
                if (item.ID == id)
                {
                    return item.strName;
                }
            }

            return "";
        }
        /// <summary>
        /// Maps each address part to its own string ID. Any value not handled in the switch keeps
        /// NONE and yields an empty string without a lookup.
        /// </summary>
        public string AddrName(WSBKernel.AddrID addID)
        {
            try
            {
                MLG_WSBCARDFIELD.strID strID = 
                    MLG_WSBCARDFIELD.strID.NONE;
                switch (addID)
                {
                    case AddrID.ADDR_CITY:
                        strID = MLG_WSBCARDFIELD.strID.City;
                        break;
                    case AddrID.ADDR_COUNTRY:
                        strID = MLG_WSBCARDFIELD.strID.Country;
                        break;
                    case AddrID.ADDR_STATE:
                        strID = MLG_WSBCARDFIELD.strID.State;
                        break;
                    case AddrID.ADDR_ZIP:
                        strID = MLG_WSBCARDFIELD.strID.Zip;
                        break;
                    case AddrID.ADDR_STREET:
                        strID = MLG_WSBCARDFIELD.strID.Street;
                        break;
                    case AddrID.ADDR_DISTRICT:
                        strID = MLG_WSBCARDFIELD.strID.DISTRICT;
                        break;
                }

                if (strID != MLG_WSBCARDFIELD.strID.NONE)
                {
                    return FindName(strID);
                }
                else
                {
                    return "";
                }
               
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "UpdateField" + x.Message);
                return "";
            }
        }
        /// <summary>
        /// Only IDs ordered above NONE are looked up, so a category that maps to NONE or below it
        /// gets an empty string.
        /// </summary>
        public string CateName(WSBKernel.WCFieldCateID CFID)
        {
            try
            {
                string str = CFID.ToString();
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                if (id > MLG_WSBCARDFIELD.strID.NONE)
                    return FindName(id);
                else
                {
                    return "";
                }
            }
            catch (System.Exception x)
            {
                WSLog.WriteLog(GetGlobalX().EnvirObj, "WSysCard", LOG_LEVEL.LOG_ERROR, "CateName" + x.Message);
                return "";
            }
        }

        /// <summary>
        /// Builds a field label from its category name plus a 1-based suffix for repeated fields.
        /// Asian settings join the number with no space and other settings add a space, as in
        /// "Phone2" against "Phone 2".
        /// </summary>
        public string FieldName(WSBKernel.WCFieldID fid, bool bUserDefined = true)
        {
            // This one field ID gets a fixed literal text and skips every lookup.
            if (WSBKernel.WCFieldID.IsUpload == fid)
                return "下載狀態";


            WCFieldCateID cate;
            int nSeq;
            string strCateName;


            cate = WSField.GetCateID(fid);
            // The range check and the subtraction below assume the sixteen User_Define categories
            // have contiguous numeric values from User_Define to User_Define15.
            if (cate >= WCFieldCateID.User_Define &&
                cate <= WCFieldCateID.User_Define15)
            {
                // A custom label from AddUserDefine wins unless the caller passes false to get the
                // generic numbered name.
                if (bUserDefined)
                {
                    foreach (WDUserdefineName item in m_rUserDefine)
                    {
                        if (item.fID == fid)
                            return item.strName;
                    }
                }
                string strCate = CateName(WSBKernel.WCFieldCateID.User_Define);
                // Offset from the first user-defined category: a category 3 above User_Define
                // gives num 3 and the suffix 4, while the first one gets no number.
                int num = (int)WSField.GetCateID(fid) - (int)WSBKernel.WCFieldCateID.User_Define;
                if (strCate != null && strCate.Length > 0)
                {
                    if (this.GetGlobalX().IsAsia)
                    {
                        if (num > 0)
                            return strCate + (num + 1).ToString();
                        else
                            return strCate;
                    }
                    else
                    {
                        if (num > 0)
                            return strCate + " " + (num + 1).ToString();
                        else
                            return strCate;
                    }
                }
                else
                    return "";
            }

            // For other fields nSeq 0 gives the bare category name and nSeq 2 gives a suffix of 3;
            // an empty category name makes the whole result empty.
            nSeq = WSField.GetFieldSeq(fid);
            strCateName = CateName(cate);
            if (strCateName != null && strCateName.Length > 0)
            {
                if (this.GetGlobalX().IsAsia)
                {
                    if (nSeq > 0)
                        return strCateName + (nSeq + 1).ToString();
                    else
                        return strCateName;
                }
                else
                {
                    if (nSeq > 0)
                        return strCateName + " " + (nSeq + 1).ToString();
                    else
                        return strCateName;
                }
            }
            else
                return "";
        }

        /// <summary>
        /// Counts every SHARE_GROUP member, SG_NONE included, which is 16.
        /// </summary>
        public int GroupCount
        {
            get
            {
                return System.Enum.GetValues(typeof(WSBKernel.SHARE_GROUP)).Length;
            }
        }
        /// <summary>
        /// Keyed by the share group's member name, such as "SG_NAME". Failures give an empty string
        /// without being logged.
        /// </summary>
        public string GroupName(WSBKernel.SHARE_GROUP sg)
        {
            try
            {
                string str = sg.ToString();
                MLG_WSBCARDFIELD.strID id = MLG_WSBCARDFIELD.GetIDByString(str);

                return FindName(id);
            }
            catch (System.Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds the key from the upper-cased app member name, so APPID.VCard is looked up as
        /// "PIM_VCARD_FULLNAME".
        /// </summary>
        public string PIMFullName(APPID appid)
        {
            string appStr = appid.ToString();
            appStr = appStr.ToUpper();
            appStr = "PIM_" + appStr + "_FULLNAME";

            try
			{
				MLG_WSBCARDFIELD.strID id= MLG_WSBCARDFIELD.GetIDByString(appStr);

				return FindName(id);
			}
			catch (System.Exception)
			{
				return "";
			}
		}

		/// <summary>
		/// Uses the same key pattern as PIMFullName with the suffix "_SHORTNAME", as in
		/// "PIM_CSV_SHORTNAME" for APPID.CSV.
		/// </summary>
		public  string PIMShortName(APPID appid)
		{
			string appStr=appid.ToString();
			appStr= appStr.ToUpper();
			appStr= "PIM_" + appStr + "_SHORTNAME";

			try
			{
				MLG_WSBCARDFIELD.strID id= MLG_WSBCARDFIELD.GetIDByString(appStr);

				return FindName(id);
			}
			catch (System.Exception)
			{
				return "";
			}
		}
    }
}
