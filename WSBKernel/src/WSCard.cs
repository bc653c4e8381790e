using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using WSBUtility;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Net;
using System.Windows.Media;

namespace WSBKernel
{
    /// <summary>
    /// Implements ISerializable, so a binary round trip (as Clone does) keeps only the sixteen
    /// keyed values written by GetObjectData. Everything else comes back at its initializer or
    /// default value on the copy, including IsCheck, IsPhonetic, IsCompanyCard, the IsModify flags,
    /// nDefaultMail and CardShareUserList. The debugger display reads only the first name entry and
    /// the first organization.
    /// </summary>
    [Serializable, DebuggerDisplay("N:{Name[0]?.FullName} Org:{Organization[0]?.ToString()}")]
    public class WSCard : WSCardBase, IComparable, ISerializable, INotifyPropertyChanged, IEquatable<WSCard>
    {
        public bool IsTheSameCard = false;
        /// <summary>
        /// Backing store for CardShareUserList. GetObjectData does not write it, so a cloned card
        /// starts with null here.
        /// </summary>
        private List<CardAccountInfo> m_CardShareUserList;
        /// <summary>
        /// Upper bound in pixels for the longer side of the Google-size copy. ResizeGoogleImage
        /// scales larger images down to it and copies smaller ones unchanged.
        /// </summary>
        private const int MaxGooleLength = 720;
        /// <summary>
        /// Byte ceiling for the Google-size copy. GetImagePixel compares the written file's length
        /// with it and, when the file is larger, re-encodes it with a JPEG quality derived from the
        /// ratio of the two.
        /// </summary>
        private const int GOOGLEIMGMAXSIZE = 153600;

        /// <summary>
        /// Deserialization constructor used by the binary formatter. Every key read here must match
        /// one written by GetObjectData, because GetValue throws SerializationException for a
        /// missing name, so adding a container means changing both methods together. Members not
        /// stored, like nDefaultMail, get their initializer values rather than the source card's.
        /// </summary>
        public WSCard(SerializationInfo info, StreamingContext ctxt)
        {
            m_gsPhone = (WSGroupShare)info.GetValue("WSCard.m_gsPhone", typeof(WSGroupShare));
            m_gsEmail = (WSGroupShare)info.GetValue("WSCard.m_gsEmail", typeof(WSGroupShare));
            m_gsWeb = (WSGroupShare)info.GetValue("WSCard.m_gsWeb", typeof(WSGroupShare));
            m_gsIms = (WSGroupShare)info.GetValue("WSCard.m_gsIms", typeof(WSGroupShare));
            m_gsSocial = (WSGroupShare)info.GetValue("WSCard.m_gsSocial", typeof(WSGroupShare));
            m_gsAddr = (WSGroupShare)info.GetValue("WSCard.m_gsAddr", typeof(WSGroupShare));
            m_gsCate = (WSCateField)info.GetValue("WSCard.m_gsCate", typeof(WSCateField));
            m_gsDate = (WSGroupShare)info.GetValue("WSCard.m_gsDate", typeof(WSGroupShare));
            m_SHA1 = (WSGroupShare)info.GetValue("WSCard.m_SHA1", typeof(WSGroupShare));
            m_rNormalField = (WSMultiField)info.GetValue("WSCard.m_rNormalField", typeof(WSMultiField));
            m_UserDefine = (WSMultiField)info.GetValue("WSCard.m_UserDefine", typeof(WSMultiField));
            m_UserCustomGroups = (WSGroups<WSUserCustomGroup>)info.GetValue("WSCard.m_UserCustomGroups", typeof(WSGroups<WSUserCustomGroup>));
            m_NameGroups = (WSGroups<WSNameGroup>)info.GetValue("WSCard.m_NameGroups", typeof(WSGroups<WSNameGroup>));
            m_nOrganizations = (WSGroups<WSOrgianGroup>)info.GetValue("WSCard.m_nOrganizations", typeof(WSGroups<WSOrgianGroup>));
            m_stUserFor = (CARD_USE_FOR)info.GetValue("WSCard.m_stUserFor", typeof(CARD_USE_FOR));
            m_gfPic = (WSMultiField)info.GetValue("WSCard.m_gfPic", typeof(WSMultiField));

            AddPropertyChangeHandlers();
        }
        #region 建構元 & 初始化
        /// <summary>
        /// Builds an empty card ready for insertion: all containers, basic fields, label, optional
        /// category, status, favorite, side type and creation type. The cuf argument is not stored.
        /// m_stUserFor is set to CUF_INSTER_TO_DB below, which makes InitBasicField assign a fresh
        /// CardID and timestamps.
        /// </summary>
        public WSCard(CARD_USE_FOR cuf, string stCateID, WCLabelID nLabelID, CARD_STATUS css, 
            CARD_SIDE_TYPE cst, CARD_CREATE_TYPE cct)
        {
            m_stUserFor = CARD_USE_FOR.CUF_INSTER_TO_DB;
            // Each share group gets its category and a limit from SHARE_GROUP_MAX_COUNT. Email,
            // web and SHA1 take the address limit, social takes the IM limit and date takes the
            // name limit, so changing one of those constants affects several groups.
            m_gsPhone = new WSGroupShare(SHARE_GROUP.SG_PHONE, SHARE_GROUP_MAX_COUNT.SGMC_PHONE);
            m_gsEmail = new WSGroupShare(SHARE_GROUP.SG_EMAIL, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);
            m_gsWeb = new WSGroupShare(SHARE_GROUP.SG_WEB, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);
            m_gsSocial = new WSGroupShare(SHARE_GROUP.SG_SOCIAL, SHARE_GROUP_MAX_COUNT.SGMC_IMS);
            m_gsIms = new WSGroupShare(SHARE_GROUP.SG_IMS, SHARE_GROUP_MAX_COUNT.SGMC_IMS);
            m_gsAddr = new WSGroupShare(SHARE_GROUP.SG_ADDRESS, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);
            m_gsDate = new WSGroupShare(SHARE_GROUP.SG_DATE, SHARE_GROUP_MAX_COUNT.SGMC_NAME);
            m_SHA1 = new WSGroupShare(SHARE_GROUP.SG_SHA1, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);

            // These capacities match GetFieldCateMaxCount: -1 (no limit) for the normal-field
            // store, 4 name groups, 6 organizations, 16 user-defined fields, 16 custom groups and
            // 7 image-path fields. Keep the two in step when changing either.
            m_rNormalField = new WSMultiField(-1);
            m_NameGroups = new WSGroups<WSNameGroup>(4);
            m_nOrganizations = new WSGroups<WSOrgianGroup>(6);
            m_UserDefine = new WSMultiField(16);
            m_UserCustomGroups = new WSGroups<WSUserCustomGroup>(16);

            m_gsCate = new WSCateField();
            m_gfPic = new WSMultiField(7);

            // Must run after every container exists, because InitBasicField adds fields through
            // SetField, which routes each one into its container.
            InitBasicField(true, true);

            // Set after InitBasicField, which creates the LabelID field empty. SetIntField then
            // writes into that existing field instead of creating another.
            LabelID = nLabelID;
            // A null or empty category ID adds nothing, so the card starts with no category.
            if (stCateID != null)
            {
                if (stCateID.Length > 0)
                    Category.AddCate(stCateID, null);
            }
            CardStauts = css;
            CardFavorite = CARD_FAVORITE.CF_FALSE;
            CardSideType = cst;
            CreateType = cct;
            // Both -1 and 0 make MailSent and MailSentCaption use the first email.
            nDefaultMail = -1;
            AddPropertyChangeHandlers();
        }
        /// <summary>
        /// Builds an empty card for the given use. Unlike the longer overload it keeps cuf, so
        /// InitBasicField assigns an ID and times only for CUF_INSTER_TO_DB, and for other uses the
        /// card starts without a CardID. No label, category, status or side type is written here.
        /// </summary>
        public WSCard(CARD_USE_FOR cuf)
        {
            m_stUserFor = cuf;

            m_gsPhone = new WSGroupShare(SHARE_GROUP.SG_PHONE, SHARE_GROUP_MAX_COUNT.SGMC_PHONE);
            m_gsSocial = new WSGroupShare(SHARE_GROUP.SG_SOCIAL, SHARE_GROUP_MAX_COUNT.SGMC_IMS);
            m_gsEmail = new WSGroupShare(SHARE_GROUP.SG_EMAIL, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);
            m_gsWeb = new WSGroupShare(SHARE_GROUP.SG_WEB, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);
            m_gsIms = new WSGroupShare(SHARE_GROUP.SG_IMS, SHARE_GROUP_MAX_COUNT.SGMC_IMS);
            m_gsAddr = new WSGroupShare(SHARE_GROUP.SG_ADDRESS, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);
            m_gsDate = new WSGroupShare(SHARE_GROUP.SG_DATE, SHARE_GROUP_MAX_COUNT.SGMC_NAME);
            m_SHA1 = new WSGroupShare(SHARE_GROUP.SG_SHA1, SHARE_GROUP_MAX_COUNT.SGMC_ADDRESS);

            m_rNormalField = new WSMultiField(-1);
            m_NameGroups = new WSGroups<WSNameGroup>(4);
            m_nOrganizations = new WSGroups<WSOrgianGroup>(6);
            m_UserDefine = new WSMultiField(16);
            m_UserCustomGroups = new WSGroups<WSUserCustomGroup>(16);

            m_gsCate = new WSCateField();
            m_gfPic = new WSMultiField(7);

            InitBasicField(true, true);
            nDefaultMail = -1;
            AddPropertyChangeHandlers();
        }
        /// <summary>
        /// Marked Obsolete with error set to true, so any compiled call to it is rejected. It also
        /// skips creating the containers, which stay null.
        /// </summary>
        [System.Obsolete("僅供設計模式 DataContext 時候參考用的 default constructor.", true)]
        public WSCard() : base() { } ///< 僅供設計模式 DataContext 時候參考用的 default constructor.
        #endregion 建構元 & 初始化

        private void AddPropertyChangeHandlers()
        {
        }

        /// <summary>
        /// Re-raises the computed ListViewBindingName when a name group reports a change, since
        /// that property has no setter of its own to raise it.
        /// </summary>
        private void M_NameGroups_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Notify("ListViewBindingName");
        }

        private void M_nOrganizations_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Notify("[80]");
        }
        /// <summary>
        /// The three computed list-view properties have no setters. A bound view learns through
        /// this method that they may have changed after the name or organization groups were
        /// edited.
        /// </summary>
        public void ForceNotifyAllProperties()
        {
            Notify("ListViewBindingName");
            Notify("ListViewBindingCompany");
            Notify("ListViewBindingPosition");
        }
        public string ListViewBindingName
        {
            get
            {
                // The front-side name comes first, then the back-side name. FrontName returns null
                // rather than an empty string when nothing matches, so a card whose only name is
                // on the back shows BackName. With no usable name at all, the result is an empty
                // string.
                return string.IsNullOrEmpty(FrontName) ? BackName ?? string.Empty : FrontName;
            }
        }
        public string ListViewBindingCompany
        {
            get
            {
                // Reads only the first organization entry. The null-conditional operators cover a
                // null container or a null entry, and a null Company becomes an empty string.
                return Organization?[0]?.Company ?? string.Empty;
            }
        }
        public string ListViewBindingPosition
        {
            get
            {
                return Organization?[0]?.Position ?? string.Empty;
            }
        }

        /// <summary>
        /// Subscribers are kept out of serialization: the backing field is NonSerialized and
        /// GetObjectData does not store it, so a cloned card starts with no listeners.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string propName)
        {
            // With no listener attached, this does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        // Sort key;
        public WCFieldID SortField
        {
            // Read from the global settings on every call. All cards therefore compare by the same
            // field, and a change to the setting takes effect at the next CompareTo without
            // touching the cards.
            get
            {
                return (WCFieldID)XGlobalStorage.GetGlobalX().SortField;
            }
        }

        /// <summary>
        /// v1.6) By Photo;
        /// </summary>
        public bool IsVisibleForPhotoView { get; set; } = false;

        /// <summary>
        /// Backs IsCheck. The setter raises a change notification on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        private bool m_bChcek = false;
        public bool IsCheck
        {
            get { return m_bChcek; }
            set
            {
                m_bChcek = value;
                Notify("IsCheck");
            }
        }

        /// <summary>
        /// IsTempCard, IsUpdate and DuplicateField are plain flags without notification. None of
        /// them is serialized, so a Clone resets them to false.
        /// </summary>
        public bool IsTempCard
        {
            get
            {
                return m_IsTempCard;
            }
            set
            {
                m_IsTempCard = value;
            }
        }

        public bool IsUpdate
        {
            get
            {
                return m_IsUpdate;
            }
            set
            {
                m_IsUpdate = value;
            }
        }
        public bool DuplicateField { get; set; } = false;

        private bool m_IsTempCard = false;
        private bool m_IsUpdate = false;
        #region IComparable implement
        /// <summary>
        /// Orders two cards by their category lists, slot by slot. Each slot's category ID becomes
        /// a name through a linear search of rCate, the names are compared with ComparetoEx, and
        /// the first difference decides. Example: A has [Work, Golf] and B has [Work]; slot 0 ties,
        /// slot 1 compares "Golf" with "" and returns 1, so A sorts after B. A null rCate returns
        /// 0.
        /// </summary>
        public static int CompareCategory(WSCard seleCard, WSCard otherCard, List<CategoryX> rCate)
        {
            // sort by category
            var result = 0;
            if (null != rCate)
            {
                // The loop has no bound. It stops at the first slot where the names differ or
                // where both names are empty, which includes running past the end of both lists.
                for (var n = 0; ; n++)
                {
                    // A slot beyond the card's list, or an ID missing from rCate, yields an empty
                    // name.
                    var selCateName = "";
                    var othCateName = "";
                    if (n < seleCard.Category.Count)
                    {
                        foreach (CategoryX ctx in rCate)
                        {
                            if (ctx.CategoryID == seleCard.Category[n].ID)
                            {
                                selCateName = ctx.CategoryName;
                                break;
                            }
                        }
                    }
                    if (n < otherCard.Category.Count)
                    {
                        foreach (CategoryX ctx in rCate)
                        {
                            if (ctx.CategoryID == otherCard.Category[n].ID)
                            {
                                othCateName = ctx.CategoryName;
                                break;
                            }
                        }
                    }
                    result = ComparetoEx(selCateName, othCateName);
                    if (result != 0)
                    {
                        break;
                    }
                    // An empty name at the same slot on both sides ends the comparison even if
                    // later slots exist, for example when both IDs at that slot are absent from
                    // rCate.
                    if (String.IsNullOrEmpty(selCateName) && String.IsNullOrEmpty(othCateName))
                    {
                        break;
                    }
                }
            }
            return result;
        }

        // implement IEquatable for IList<WSCard>.IndexOf(WSCard)
        public bool Equals(WSCard other)
        {
            // Equality uses CardID alone. Two cards with the same ID compare equal even when their
            // contents differ, and two cards with empty IDs compare equal too.
            return other != null && this.CardID == other.CardID;
        }

        /// <summary>
        /// Compares by the global SortField. Name-category sort fields compare the Name text at the
        /// field's sequence index, and the category field compares the joined category names. Any
        /// other field compares by date when its content type is date or date-time, and by its
        /// string form otherwise. Anything that is not a WSCard, including null, throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is WSCard)
            {
                switch (WSField.GetCateID(SortField))
                {
                    case WCFieldCateID.Name:
                        {
                            // Compare 
                            string sSelfName = "";
                            string sOtherName = "";

                            // The sort field's sequence picks which name entry to use. A card with
                            // fewer entries compares as an empty name, which ComparetoEx places
                            // first.
                            int iIndex = WSField.GetFieldSeq(SortField);
                            if (iIndex < Name.Count)
                            {
                                if (Name[iIndex].Name != null)
                                    sSelfName = Name[iIndex].Name;
                            }
                            if (iIndex < ((WSCard)obj).Name.Count)
                            {
                                if (((WSCard)obj).Name[iIndex].Name != null)
                                    sOtherName = ((WSCard)obj).Name[iIndex].Name;
                            }
                            return ComparetoEx(sSelfName, sOtherName);
                        }
                    case WCFieldCateID.CategoryID:
                        {
                            // Category.ToNameString joins the names, so cards compare on the whole
                            // list as one string rather than slot by slot as in CompareCategory.
                            return ComparetoEx(
                                Category.ToNameString(),
                                ((WSCard)obj).Category.ToNameString());
                        }
                    default:
                        {
                            WSField SelfField = GetField(SortField);
                            WSField OtherField = ((WSCard)obj).GetField(SortField);

                            // The content type comes from this card's field when present and from
                            // the other card's otherwise, so a date field missing on one side
                            // still compares as a date.
                            if (SelfField != null || OtherField != null)
                            {
                                bool bIsDateTimeField = false;
                                if (SelfField != null)
                                {
                                    if (SelfField.GetContentType() == FIELD_CONTENT_TYPE.FCT_DATETIME ||
                                        SelfField.GetContentType() == FIELD_CONTENT_TYPE.FCT_DATE)
                                        bIsDateTimeField = true;
                                }
                                else
                                {
                                    if (OtherField != null)
                                    {
                                        if (OtherField.GetContentType() == FIELD_CONTENT_TYPE.FCT_DATETIME ||
                                        OtherField.GetContentType() == FIELD_CONTENT_TYPE.FCT_DATE)
                                            bIsDateTimeField = true;
                                    }
                                }

                                if (bIsDateTimeField)
                                {
                                    // Compare datetime
                                    DateTime dtSelfField;
                                    DateTime dtOtherField;
                                    // A missing date becomes new DateTime(), that is
                                    // DateTime.MinValue, so a card without the field sorts before
                                    // every card that has one.
                                    if (SelfField != null)
                                        dtSelfField = SelfField.ToDateTimeValue();
                                    else
                                        dtSelfField = new DateTime();

                                    if (OtherField != null)
                                        dtOtherField = OtherField.ToDateTimeValue();
                                    else
                                        dtOtherField = new DateTime();

                                    int iResult = dtSelfField.CompareTo(dtOtherField);
                                    return iResult;
                                }
                                else
                                {
                                    string sSelfField;
                                    if (SelfField != null)
                                        sSelfField = SelfField.ToString();
                                    else
                                        sSelfField = "";

                                    string sOtherField;
                                    if (OtherField != null)
                                        sOtherField = OtherField.ToString();
                                    else
                                        sOtherField = "";

                                    int iResult = ComparetoEx(sSelfField, sOtherField);
                                    return iResult;
                                }
                            }
                            else
                            {
                                // Neither card has the field, so they tie.
                                return 0;
                            }
                        }
                }
            }

            throw new ArgumentException("Object is not a CompareWSCard");
        }

        /// <summary>
        /// A case-insensitive ordinal comparison with empty values first: null or empty sorts
        /// before any text, and two empties tie. Otherwise both strings are lower-cased with the
        /// current culture and compared code unit by code unit, with a shorter prefix sorting
        /// first. Example: "abc" vs "ABD" becomes "abc" vs "abd", and 'c' (99) &lt; 'd' (100) gives
        /// -1. "ab" vs "abc" ties on two characters, and the shorter string gives -1.
        /// </summary>
        private static int ComparetoEx(string Self, string Other)
        {
            if (string.IsNullOrEmpty(Self))
            {
                if (string.IsNullOrEmpty(Other))
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (string.IsNullOrEmpty(Other))
                    return 1;
                else
                {
                    Self = Self.ToLower();
                    Other = Other.ToLower();

                    int iMinStringLen = Math.Min(Self.Length, Other.Length);
                    for (int i = 0; i < iMinStringLen; i++)
                    {
                        ushort iOther = Other[i];
                        ushort iSelf = Self[i];
                        if (iSelf > iOther)
                            return 1;
                        else if (iSelf < iOther)
                            return -1;
                    }
                    if (Self.Length > Other.Length)
                        return 1;
                    else if (Self.Length == Other.Length)
                        return 0;
                    else
                        return -1;
                }
            }
        }
        #endregion IComparable implement
        #region Accessor
        /// <summary>
        /// Joins the three stored index strings with two spaces. Each part is whatever
        /// UpdateIndexing last wrote, or an empty string if that field is missing.
        /// </summary>
        public string IndexMark  ///< 1.7) 合體版建立全部ViewIndex和ZoomIndex共用之index
        {
            get
            {
                return GetFieldString(WCFieldID.Index_FirstName) + "  " + GetFieldString(WCFieldID.Index_LastName) + "  " + GetFieldString(WCFieldID.Index_Company);
            }
        }
        public string Index_FirstName  ///< INDEX
        {
            get { return GetFieldString(WCFieldID.Index_FirstName); }
        }
        public string Index_LastName  ///< INDEX
        {
            get { return GetFieldString(WCFieldID.Index_LastName); }
        }
        public string Index_Company
        {
            get { return GetFieldString(WCFieldID.Index_Company); }
        }

        /// <summary>
        /// Returns the first non-empty name whose side is CS_FRONT, falling back to the first
        /// non-empty unlinked (CS_NOLINK) name. The result is null, not an empty string, when
        /// neither exists. Example: entries [back "B", unlinked "U"] give "U".
        /// </summary>
        public string FrontName
        {
            get
            {
                string strName = null;
                if (m_NameGroups.Count > 0)
                {
                    for (int iIndex = 0; iIndex < m_NameGroups.Count; iIndex++)
                    {
                        if (Name[iIndex].Name != null)
                        {
                            if (Name[iIndex].Name.Length > 0)
                            {
                                if (Name[iIndex].CardSide == CARDSIDE.CS_FRONT)
                                {
                                    return Name[iIndex].Name;
                                }
                            }
                        }
                    }
                    for (int iIndex = 0; iIndex < m_NameGroups.Count; iIndex++)
                    {
                        if (Name[iIndex].Name != null)
                        {
                            if (Name[iIndex].Name.Length > 0)
                            {
                                if (Name[iIndex].CardSide == CARDSIDE.CS_NOLINK)
                                {
                                    return Name[iIndex].Name;
                                }
                            }
                        }
                    }
                }
                return strName;
            }
        }
        /// <summary>
        /// Mirror of FrontName for CS_BACK, with the same CS_NOLINK fallback and null result. An
        /// unlinked name can therefore be both FrontName and BackName.
        /// </summary>
        public string BackName
        {
            get
            {
                string strName = null;
                if (m_NameGroups.Count > 0)
                {
                    for (int iIndex = 0; iIndex < m_NameGroups.Count; iIndex++)
                    {
                        if (Name[iIndex].Name != null)
                        {
                            if (Name[iIndex].Name.Length > 0)
                            {
                                if (Name[iIndex].CardSide == CARDSIDE.CS_BACK)
                                {
                                    return Name[iIndex].Name;
                                }
                            }
                        }
                    }
                    for (int iIndex = 0; iIndex < m_NameGroups.Count; iIndex++)
                    {
                        if (Name[iIndex].Name != null)
                        {
                            if (Name[iIndex].Name.Length > 0)
                            {
                                if (Name[iIndex].CardSide == CARDSIDE.CS_NOLINK)
                                {
                                    return Name[iIndex].Name;
                                }
                            }
                        }
                    }
                }
                return strName;
            }
        }

        /// <summary>
        /// Only the first name entry's Name text is checked. A card whose first entry is empty but
        /// whose second has a name still counts as empty here.
        /// </summary>
        public bool IsNameEmpty()
        {
            if (m_NameGroups.Count > 0)
            {
                if (!String.IsNullOrEmpty(Name[0].Name))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike IsNameEmpty, this looks at name entries beyond the first one and skips null
        /// entries.
        /// </summary>
        public bool IsEditNameEmpty()
        {
            if (m_NameGroups.Count > 0)
            {
                for (int iIndex = 0; iIndex <= Name.Count; iIndex++)
                {
                    if (Name[iIndex] != null)
                        if (!String.IsNullOrEmpty(Name[iIndex].Name))
                            return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks only Company1; other organization entries are ignored.
        /// </summary>
        public bool IsCompanyEmpty()
        {
            string strCompany = GetFieldString(WCFieldID.Company1);
            if (String.IsNullOrEmpty(strCompany))
                return true;
            return false;
        }

        /// <summary>
        /// In phonetic mode, both the company and its pronunciation must be filled, so a company
        /// without a pronunciation counts as empty. Otherwise only Company1 matters.
        /// </summary>
        public bool IsEditCompanyEmpty()
        {
            string strCompany = GetFieldString(WCFieldID.Company1);
            string strCompanyPronu = GetFieldString(WCFieldID.Pronu_Company1);
            if (IsPhonetic)
            {
                if (String.IsNullOrEmpty(strCompany) || string.IsNullOrEmpty(strCompanyPronu))
                    return true;
                return false;
            }
            else
            {
                if (String.IsNullOrEmpty(strCompany))
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Display label for the card: the first non-empty name of any side, else the first
        /// organization whose text is non-empty, else an empty string. MailSentCaption builds on
        /// it.
        /// </summary>
        public string Tag
        {
            get
            {
                if (m_NameGroups.Count > 0)
                {
                    for (int iIndex = 0; iIndex < m_NameGroups.Count; iIndex++)
                    {
                        if (Name[iIndex].Name != null)
                            if (Name[iIndex].Name.Length > 0)
                                return Name[iIndex].Name;
                    }
                }
                for (int iIndex = 0; iIndex < m_nOrganizations.Count; iIndex++)
                {
                    string strCom = m_nOrganizations[iIndex].ToString();
                    if (strCom != null)
                        if (strCom.Length > 0)
                            return strCom;
                }
                return "";
            }
        }

        /// <summary>
        /// Like Tag, but combines name and company: the first non-empty name plus the first
        /// non-empty organization in parentheses, e.g. name "N" and company "C" give "N(C)". With
        /// no name, null concatenates as empty and the result is "(C)". With no company, the name
        /// alone is returned, or null if there is none.
        /// </summary>
        public string TagFull
        {
            get
            {
                string sTag = null;
                if (m_NameGroups.Count > 0)
                {
                    for (int iIndex = 0; iIndex < m_NameGroups.Count; iIndex++)
                    {
                        if (Name[iIndex].Name != null)
                            if (Name[iIndex].Name.Length > 0)
                            {
                                sTag = Name[iIndex].Name;
                                break;
                            }
                    }
                }
                // After the loop, sCom holds the last value examined. If every organization is
                // empty, it is empty too and the check below falls through to the name alone.
                string sCom = null;
                for (int iIndex = 0; iIndex < m_nOrganizations.Count; iIndex++)
                {
                    sCom = m_nOrganizations[iIndex].ToString();
                    if (sCom != null)
                        if (sCom.Length > 0)
                        {
                            break;
                        }
                }
                if (sCom != null)
                    if (sCom.Length > 0)
                    {
                        return sTag + "(" + sCom + ")";
                    }
                return sTag;
            }
        }

        /// <summary>
        /// Short text dump of names, organizations, phones and addresses. The separators come from
        /// each group's own ToText.
        /// </summary>
        public string ToSimpText()
        {
            string ret = "";
            ret += Name.ToText();
            ret += Organization.ToText();
            ret += Phone.ToText();
            ret += Address.ToText();
            return ret;
        }

        /// <summary>
        /// The tooltip uses the fixed summary from ToText(), not the full ToTextEx dump.
        /// </summary>
        public string ToTip
        {
            get
            {
                return ToText();
            }
        }

        /// <summary>
        /// Comma-joins the category names without spaces. The separator test looks at the text
        /// built so far, so leading empty names vanish: ["", "VIP"] gives "VIP".
        /// </summary>
        public string GetCategoryString()
        {
            string strCate = "";
            for (int iIndex = 0; iIndex < Category.Count; iIndex++)
            {
                if (!String.IsNullOrEmpty(strCate))
                    strCate = strCate + "," + Category[iIndex].Name;
                else
                    strCate = Category[iIndex].Name;
            }
            return strCate;
        }

        /// <summary>
        /// Builds one CRLF-terminated line per requested field ID. Names and the category list get
        /// a display caption from the global DisplayCard; other fields use their own ToText(false).
        /// Name indexes past the list, and fields the card lacks, are skipped silently.
        /// </summary>
        public string ToText(List<WCFieldID> lField)
        {
            string strCardText = "";
            foreach (WCFieldID fieldID in lField)
            {
                WCFieldCateID nCateID = WSField.GetCateID(fieldID);
                int iIndex = WSField.GetFieldSeq(fieldID);
                switch (nCateID)
                {
                    case WCFieldCateID.Name:
                        {
                            if (iIndex < Name.Count)
                            {
                                strCardText += XGlobalStorage.GetGlobalX().DisplayCard.FieldName(fieldID, true) + ": " +
                                    Name[iIndex].Name + "\r\n";
                            }
                            break;
                        }
                    case WCFieldCateID.CategoryID:
                        {
                            strCardText += XGlobalStorage.GetGlobalX().DisplayCard.FieldName(fieldID, true) + ": " +
                                    GetCategoryString() + "\r\n";
                            break;
                        }
                    default:
                        {
                            WSField wf;
                            wf = GetField(fieldID);
                            if (wf != null)
                            {
                                strCardText += wf.ToText(false) + "\r\n";
                            }
                            break;
                        }
                }
            }
            return strCardText;
        }
        /// <summary>
        /// Fixed summary: the first name entry, then each present field of a fixed set (company,
        /// office phone, email, department, position, address, fax, mobile, web, modify and create
        /// times). Each field is preceded by CRLF, so there is no trailing newline, and a card
        /// without names starts with CRLF.
        /// </summary>
        public string ToText()
        {
            string strCardText = "";
            if (Name.Count > 0)
            {
                strCardText += Name[0].ToText();
            }
            WSField wf;
            wf = GetField(WCFieldID.Company1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Office_TEL1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Office_Email1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Department1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Position1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Office_Address1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Office_FAX1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Mobile1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Office_Web1);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Mdy_Time);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            wf = GetField(WCFieldID.Crt_Time);
            if (wf != null)
            {
                strCardText += "\r\n" + wf.ToText(false);
            }
            return strCardText;
        }
        /// <summary>
        /// Full text dump used by GeneralAttachmentText. It writes all groups, then the corporate
        /// number with a trailing CRLF, then IMs, dates and hash fields, and finally the note with
        /// a leading CRLF.
        /// </summary>
        public string ToTextEx()
        {
            string ret = "";
            ret += Name.ToText();
            ret += Organization.ToText();
            ret += Phone.ToText();
            ret += Address.ToText();
            ret += EMail.ToText();
            ret += Web.ToText();
            WSField f = this[WCFieldID.Corpate_Number];
            if (f != null)
                ret += f.ToText(false) + "\r\n";
            ret += Ims.ToText();
            ret += Date.ToText();
            ret += SHA1.ToText();
            f = this[WCFieldID.Note];
            if (f != null)
                ret += "\r\n" + f.ToText(false);
            return ret;
        }
        /// <summary>
        /// Index of the email chosen for sending; -1 and 0 both mean the first. It is not
        /// serialized, so a clone starts at -1.
        /// </summary>
        private int nDefaultMail = -1;
        /// <summary>
        /// Tag followed by the chosen email in parentheses. For example, with Tag "T" and
        /// nDefaultMail 1 the result is "T(" + second email + ")". The result is empty when the
        /// card has no emails.
        /// </summary>
        public string MailSentCaption
        {
            get
            {
                if (0 < MailSentCount)
                {
                    if (nDefaultMail <= 0)
                    {
                        return Tag + "(" + MailSentByIdx(0) + ")";
                    }
                    else
                    {
                        return Tag + "(" + MailSentByIdx(nDefaultMail) + ")";
                    }
                }
                return "";
            }
        }
        public int MailSentCount
        {
            get
            {
                return m_gsEmail.Count;
            }
        }
        /// <summary>
        /// Reads the email at nIdx straight from m_gsEmail; a null entry gives an empty string.
        /// </summary>
        public string MailSentByIdx(int nIdx)
        {
            WSField wf;
            wf = m_gsEmail[nIdx];
            if (wf != null)
            {
                return wf.ToString();
            }
            return "";
        }
        /// <summary>
        /// Cycles the chosen email. With 3 emails the index goes -1 → 0 → 1 → 2 → 0. With exactly
        /// one email it is pinned to 0, and with none it is left unchanged.
        /// </summary>
        public void PlusMailSentIdx()
        {

            if (MailSentCount > 1)
            {
                if (nDefaultMail < MailSentCount - 1)
                {
                    nDefaultMail++;
                }
                else
                    nDefaultMail = 0;
            }
            else
            {
                if (MailSentCount == 1)
                    nDefaultMail = 0;
            }
        }
        /// <summary>
        /// Indexes outside 0..MailSentCount-1 are ignored without any signal.
        /// </summary>
        public void SetCurrMailSentIdx(int nIdx)
        {
            if ((nIdx < MailSentCount) && (nIdx >= 0))
                nDefaultMail = nIdx;
        }
        /// <summary>
        /// Same choice as MailSentCaption, without the Tag prefix.
        /// </summary>
        public string MailSent
        {
            get
            {
                if (0 < MailSentCount)
                {
                    if (nDefaultMail <= 0)
                    {
                        return MailSentByIdx(0);
                    }
                    else
                    {
                        return MailSentByIdx(nDefaultMail);
                    }
                }
                return "";
            }
        }

        public void RemoveAttmentFile()
        {
        }

        public string GetText()
        {
            string strAllCardInfo = "";
            return strAllCardInfo;
        }

        /// <summary>
        /// The field caption followed by the address-kind name in "-( )", both taken from the
        /// global DisplayCard. Example: caption "Address" and kind "Home" give "Address-(Home)".
        /// </summary>
        public string GetAddrCaption(WCFieldID fid, AddrID addrID)
        {
            return GetFieldCaption(fid) + "-(" + XGlobalStorage.GetGlobalX().DisplayCard.AddrName(addrID) + ")";
        }

        /// <summary>
        /// Captions come from the global DisplayCard, so they follow the current display settings
        /// rather than anything stored on the card.
        /// </summary>
        public string GetFieldCateCaption(WCFieldCateID Cateid)
        {
            return XGlobalStorage.GetGlobalX().DisplayCard.CateName(Cateid);
        }

        public string GetFieldCateCaption(WCFieldID fid)
        {
            return XGlobalStorage.GetGlobalX().DisplayCard.CateName(WSField.GetCateID(fid));
        }

        public string GetFieldCaption(WCFieldID fid)
        {
            return XGlobalStorage.GetGlobalX().DisplayCard.FieldName(fid, true);
        }

        /// <summary>
        /// ProjectPath is joined to CardID by plain concatenation, so it must end with a separator.
        /// A card with an empty CardID maps to ".txt" directly under that path.
        /// </summary>
        public string AttachmentText
        {
            get
            {
                return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + CardID + ".txt";
            }
        }

        /// <summary>
        /// Writes ToTextEx to AttachmentText as UTF-16 (Encoding.Unicode), replacing any existing
        /// file. Any exception, such as a missing folder, is swallowed and reported as false.
        /// </summary>
        public bool GeneralAttachmentText()
        {

            try
            {

                using (FileStream fs = new FileStream(AttachmentText, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.Unicode))
                    {
                        sw.WriteLine(ToTextEx());
                        sw.Close();

                        return true;
                    }

                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// File.Delete does nothing for a missing file, so only real failures, such as a locked
        /// file or a bad path, are logged.
        /// </summary>
        public void DeleteAttachmentText()
        {

            try
            {
                File.Delete(AttachmentText);
            }
            catch (Exception ec)
            {
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "baseobject", LOG_LEVEL.LL_ERROR, "DeleteAttachmentText" + ec.Message);
            }
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// Writes the sixteen values the deserialization constructor reads back. Their order does
        /// not matter, but the key names must match that constructor exactly.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {

                info.AddValue("WSCard.m_gsSocial", m_gsSocial);
                info.AddValue("WSCard.m_gsPhone", m_gsPhone);
                info.AddValue("WSCard.m_gsEmail", m_gsEmail);
                info.AddValue("WSCard.m_gsWeb", m_gsWeb);
                info.AddValue("WSCard.m_gsIms", m_gsIms);
                info.AddValue("WSCard.m_gsAddr", m_gsAddr);
                info.AddValue("WSCard.m_gsCate", m_gsCate);
                info.AddValue("WSCard.m_gsDate", m_gsDate);
                info.AddValue("WSCard.m_SHA1", m_SHA1);
                info.AddValue("WSCard.m_rNormalField", m_rNormalField);
                info.AddValue("WSCard.m_UserDefine", m_UserDefine);
                info.AddValue("WSCard.m_UserCustomGroups", m_UserCustomGroups);
                info.AddValue("WSCard.m_NameGroups", m_NameGroups);
                info.AddValue("WSCard.m_nOrganizations", m_nOrganizations);
                info.AddValue("WSCard.m_stUserFor", m_stUserFor);
                info.AddValue("WSCard.m_gfPic", m_gfPic);

        }
        #endregion ISerializable

        #region InsideFun
        /// <summary>
        /// Makes this card a copy of rCard's content. Images are taken first, and only those rCard
        /// actually has, because UpdateImage builds target file names from this card's CardID and
        /// ClearField(false, true) below does not keep the Card_ID field. Then every rCard field is
        /// copied except those in the ignored categories.
        /// </summary>
        public void ReplaceFromCard(WSCard rCard)
        {
            if (rCard.Front_Pic.Length > 0)
            {
                UpdateImage(rCard.Front_Pic, CardImageType.CIT_FRONT);
            }
            if (rCard.Back_Pic.Length > 0)
            {
                UpdateImage(rCard.Back_Pic, CardImageType.CIT_BACK);
            }
            if (rCard.Logo.Length > 0)
            {
                UpdateImage(rCard.Logo, CardImageType.CIT_LOGO);
            }

            // bWithImageField false keeps this card's image-path fields and its side type and
            // length. bClearID true drops Card_ID and Crt_Time.
            ClearField(false, true);

            List<WCFieldID> wfClone = new List<WCFieldID>();
            rCard.GetAllFieldID(ref wfClone);
            foreach (WCFieldID wef in wfClone)
            {
                WSField wfCloneOrg = rCard.GetField(wef);

                bool bIgnoreField = false;

                switch (wfCloneOrg.GetCateID())
                {
                    // These categories are skipped, so rCard's image names, timestamps, account ID
                    // and card ID are not copied onto this card.
                    case WCFieldCateID.Pic_Name:
                    case WCFieldCateID.Logo_Pic_Name:
                    case WCFieldCateID.Mdy_Time:
                    case WCFieldCateID.Crt_Time:
                    case WCFieldCateID.PP_ACNT_ID:
                    case WCFieldCateID.Card_ID:
                        {
                            bIgnoreField = true;
                            break;
                        }
                }

                if (bIgnoreField)
                {
                    continue;
                }

                if (wfCloneOrg != null)
                {
                    SetField(ref wfCloneOrg);
                }
            }
        }

        /// <summary>
        /// Removes everything tied to one side: name and organization entries, every field whose
        /// side matches, and that side's image. The loops run backward so a removal does not shift
        /// the indexes still to visit. Empty fields are removed whatever their side. FinialCard
        /// then tidies the groups and recomputes the side type.
        /// </summary>
        public void ClearSideField(bool bFront)
        {
            for (int i = Name.Count - 1; i >= 0; i--)
            {
                if (bFront)
                {
                    if (Name[i].CardSide == CARDSIDE.CS_FRONT)
                        Name.Remove(i);
                }
                else
                {
                    if (Name[i].CardSide == CARDSIDE.CS_BACK)
                        Name.Remove(i);
                }
            }
            for (int i = Organization.Count - 1; i >= 0; i--)
            {
                if (bFront)
                {
                    if (Organization[i].CardSide == CARDSIDE.CS_FRONT)
                        Organization.Remove(i);
                }
                else
                {
                    if (Organization[i].CardSide == CARDSIDE.CS_BACK)
                        Organization.Remove(i);
                }
            }
            List<WCFieldID> wfClone = new List<WCFieldID>();
            GetAllFieldID(ref wfClone);
            for (int i = wfClone.Count - 1; i >= 0; i--)
            {
                WCFieldID wef = wfClone[i];
                WSField wfCloneOrg = GetField(wef);
                if (wfCloneOrg != null)
                {
                    if (wfCloneOrg.IsEmpty(false))
                        RemoveFieldByFieldID(wef);
                    if (bFront)
                    {
                        if (wfCloneOrg.Side == CARDSIDE.CS_FRONT)
                        {
                            RemoveFieldByFieldID(wef);
                        }
                    }
                    else
                    {
                        if (wfCloneOrg.Side == CARDSIDE.CS_BACK)
                        {
                            RemoveFieldByFieldID(wef);
                        }
                    }
                }
            }
            // An empty path makes UpdateImage delete that side's files, name fields, size and
            // timestamp.
            if (bFront)
            {
                UpdateImage("", CardImageType.CIT_FRONT);
            }
            else UpdateImage("", CardImageType.CIT_BACK);
            FinialCard();
        }

        /// <summary>
        /// Tidies the groups with FinialCard first, then flips every field's side with ExchangSide.
        /// Image files and their name fields stay where they are.
        /// </summary>
        public void ExchangeSide()
        {
            FinialCard();
            List<WCFieldID> wfClone = new List<WCFieldID>();
            GetAllFieldID(ref wfClone);
            foreach (WCFieldID wef in wfClone)
            {
                WSField wfCloneOrg = GetField(wef);
                if (wfCloneOrg != null)
                    wfCloneOrg.ExchangSide();
            }
        }

        /// <summary>
        /// Moves a single-sided card's content to one side. It returns false unless CardSideType is
        /// CST_SINGLE, so cards with no image or two images are left alone. Every field is
        /// switched, the lone image is moved if it sits on the other side, and the recognition
        /// charset follows it.
        /// </summary>
        public bool SwitchSide(bool bFront)
        {
            if (CardSideType != CARD_SIDE_TYPE.CST_SINGLE)
                return false;
            List<WCFieldID> wfClone = new List<WCFieldID>();
            GetAllFieldID(ref wfClone);
            foreach (WCFieldID wef in wfClone)
            {
                var wfCloneOrg = GetField(wef);
                wfCloneOrg.SwitchSide(bFront);
            }
            // The image is copied to the new side before the old side is cleared, because
            // UpdateImage with an empty path deletes the old file. Example: with only a back image
            // and bFront true, Back_Pic is copied to CardID_f.jpg and then the back files and
            // fields are removed.
            if (bFront)
            {
                if (Front_Pic.Length == 0)
                {
                    if (Back_Pic.Length > 0)
                    {
                        UpdateImage(Back_Pic, CardImageType.CIT_FRONT);
                        UpdateImage("", CardImageType.CIT_BACK);
                    }
                }
            }
            else
            {
                if (Front_Pic.Length > 0)
                {
                    UpdateImage(Front_Pic, CardImageType.CIT_BACK);
                    UpdateImage("", CardImageType.CIT_FRONT);
                }
            }

            WSField WSField_charset_front;
            WSField WSField_charset_back;

            WSField_charset_front = this[WCFieldID.Recognize_charset_front];
            WSField_charset_back = this[WCFieldID.Recognize_charset_back];
            // Moving to the front copies the back charset only when the front has none. Moving to
            // the back copies the front charset whenever it exists and leaves the front value in
            // place.
            if (bFront)
            {
                if (WSField_charset_front == null && WSField_charset_back != null)
                {
                    FrontRecogCharSet = BackRecogCharSet;
                }
            }
            else
            {
                if (WSField_charset_front != null)
                    BackRecogCharSet = FrontRecogCharSet;
            }
            return true;
        }

        /// <summary>
        /// Returns the IM entries whose field ID is a Skype kind, including empty ones.
        /// GetSkypeFieldInIphone does the same over the phone group.
        /// </summary>
        public List<WSField> GetSkypeField()
        {
            List<WSField> wsLs = new List<WSField>();
            for (int i = 0; i < Ims.Count; i++)
            {
                if (WSField.IsBelongSkype(Ims[i].FieldID))
                {
                    wsLs.Add(Ims[i]);
                }
            }

            return wsLs;
        }
        public List<WSField> GetSkypeFieldInIphone()
        {
            List<WSField> wsLs = new List<WSField>();
            for (int i = 0; i < Phone.Count; i++)
            {
                if (WSField.IsBelongSkype(Phone[i].FieldID))
                {
                    wsLs.Add(Phone[i]);
                }
            }

            return wsLs;
        }
        /// <summary>
        /// The IsEdit...able checks return true only when at least one entry is non-empty by
        /// IsEmpty(false), skipping null entries. The plain Is...able properties below count any
        /// entry, even an empty one.
        /// </summary>
        public bool IsEditEmailable
        {
            get
            {
                if (EMail.Count > 0)
                {
                    for (int iEmailCard = 0; iEmailCard <= EMail.Count - 1; iEmailCard++)
                    {
                        if (EMail[iEmailCard] != null)
                            if (!EMail[iEmailCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        public bool IsEditOrganizationsable
        {
            get
            {
                if (Organization.Count > 0)
                {
                    for (int iOrganizationsCard = 0; iOrganizationsCard <= Organization.Count - 1; iOrganizationsCard++)
                    {
                        if (Organization[iOrganizationsCard] != null)
                            if (!Organization[iOrganizationsCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        public bool IsEditUserCustomGroupsable
        {
            get
            {
                if (UserCustom.Count > 0)
                {
                    for (int iUserCustomGroupsCard = 0; iUserCustomGroupsCard <= UserCustom.Count - 1; iUserCustomGroupsCard++)
                    {
                        if (UserCustom[iUserCustomGroupsCard] != null)
                            if (!UserCustom[iUserCustomGroupsCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// True for any email entry, even an empty one; IsEditEmailable is the non-empty test.
        /// </summary>
        public bool IsEmailable
        {
            get
            {
                if (EMail.Count > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// True when any image-name field in m_gfPic holds a value. Sizes and timestamps live in
        /// the normal store and do not count.
        /// </summary>
        public bool IsEdifPic
        {
            get
            {
                if (m_gfPic.Count > 0)
                {
                    for (int iEdifPicCard = 0; iEdifPicCard <= m_gfPic.Count - 1; iEdifPicCard++)
                    {
                        if (m_gfPic[iEdifPicCard] != null)
                            if (!m_gfPic[iEdifPicCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }

        public bool IsEditDateable
        {
            get
            {
                if (Date.Count > 0)
                {
                    for (int iDateCard = 0; iDateCard <= Date.Count - 1; iDateCard++)
                    {
                        if (Date[iDateCard] != null)
                            if (!Date[iDateCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        public bool IsEditSHA1able
        {
            get
            {
                if (SHA1.Count > 0)
                {
                    for (int iSHA1Card = 0; iSHA1Card <= SHA1.Count - 1; iSHA1Card++)
                    {
                        if (SHA1[iSHA1Card] != null)
                            if (!SHA1[iSHA1Card].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        public bool IsEditImsable
        {
            get
            {
                if (Ims.Count > 0)
                {
                    for (int iImsCard = 0; iImsCard <= Ims.Count - 1; iImsCard++)
                    {
                        if (Ims[iImsCard] != null)
                            if (!Ims[iImsCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        public bool IsEditPhoneable
        {
            get
            {
                if (Phone.Count > 0)
                {
                    for (int iPhoneCard = 0; iPhoneCard <= Phone.Count - 1; iPhoneCard++)
                    {
                        if (Phone[iPhoneCard] != null)
                            if (!Phone[iPhoneCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        public bool IsPhoneable
        {
            get
            {
                if (Phone.Count > 0)
                    return true;
                return false;
            }
        }
        public bool IsEditAddressable
        {
            get
            {
                if (Address.Count > 0)
                {
                    for (int iAddressCard = 0; iAddressCard <= Address.Count - 1; iAddressCard++)
                    {
                        if (Address[iAddressCard] != null)
                            if (!Address[iAddressCard].IsEmpty(false))
                                return true;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Each part is trimmed, so whitespace-only names count as empty. In phonetic mode the
        /// phonetic first, last and full names also count.
        /// </summary>
        public bool IsEditNameable
        {
            get
            {
                if (Name.Count > 0)
                {
                    for (int iNameCard = 0; iNameCard <= Name.Count - 1; iNameCard++)
                    {
                        if (IsPhonetic)
                        {
                            if (Name[iNameCard] != null)
                                if (Name[iNameCard].Suffix.Trim().Length > 0 ||
                                    Name[iNameCard].FirstName.Trim().Length > 0 ||
                                    Name[iNameCard].FirstNamePhonetic.Trim().Length > 0 ||
                                    Name[iNameCard].LastName.Trim().Length > 0 ||
                                    Name[iNameCard].LastNamePhonetic.Trim().Length > 0 ||
                                    Name[iNameCard].MiddleName.Trim().Length > 0 ||
                                    Name[iNameCard].Name.Trim().Length > 0 ||
                                    Name[iNameCard].NamePhonetic.Trim().Length > 0 ||
                                    Name[iNameCard].Prefix.Trim().Length > 0 ||
                                    Name[iNameCard].Suffix.Trim().Length > 0
                                )
                                    return true;
                        }
                        else
                        {
                            if (Name[iNameCard] != null)
                                if (Name[iNameCard].Suffix.Trim().Length > 0 ||
                                    Name[iNameCard].FirstName.Trim().Length > 0 ||
                                    Name[iNameCard].LastName.Trim().Length > 0 ||
                                    Name[iNameCard].MiddleName.Trim().Length > 0 ||
                                    Name[iNameCard].Name.Trim().Length > 0 ||
                                    Name[iNameCard].Prefix.Trim().Length > 0 ||
                                    Name[iNameCard].Suffix.Trim().Length > 0
                                )
                                    return true;
                        }
                    }
                }
                return false;
            }
        }
        public bool IsAddressable
        {
            get
            {
                if (Address.Count > 0)
                    return true;
                return false;
            }
        }
        public bool IsImsable
        {
            get
            {
                if (Ims.Count > 0)
                    return true;
                return false;
            }
        }
        public bool IsWebable
        {
            get
            {
                if (Web.Count > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Same test as IsAddressable: any address entry, even an empty one.
        /// </summary>
        public bool IsGoogleAddressable
        {
            get
            {
                if (Address.Count > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// True when a web entry's text is non-empty. IsOpenBrowserable only asks whether any entry
        /// exists.
        /// </summary>
        public bool IsEditOpenBrowserable
        {
            get
            {
                if (Web.Count > 0)
                {
                    for (int iWebCard = 0; iWebCard <= Web.Count; iWebCard++)
                    {
                        if (Web[iWebCard] != null)
                            if (!String.IsNullOrEmpty(Web[iWebCard].ToString()))
                                return true;
                    }
                }
                else return false;
                return false;
            }
        }
        public bool IsOpenBrowserable
        {
            get
            {
                if (Web.Count > 0)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Merging puts this card's content on the front and the other card's on the back, so
        /// neither card may already have two sides.
        /// </summary>
        public bool IsMergeable(WSCard otherCard)
        {
            if (CardSideType == CARD_SIDE_TYPE.CST_DOUBLE)
                return false;
            if (otherCard.CardSideType == CARD_SIDE_TYPE.CST_DOUBLE)
                return false;

            return true;
        }

        /// <summary>
        /// Only a double-sided card can be split into a front card and a back card.
        /// </summary>
        public bool IsSplitteable()
        {
            if (CardSideType == CARD_SIDE_TYPE.CST_DOUBLE)
                return true;

            return false;
        }
        /// <summary>
        /// Combines a single-sided otherCard into this one. This card's content moves to the front
        /// and otherCard's to the back, which modifies otherCard. Each group is merged with
        /// MergeGroup, which appends text it could not place to strMergeText. The logo is adopted
        /// only if this card has none, and otherCard's back image becomes this card's back. Hash
        /// fields are cleared, times refreshed, and leftover text appended to Note. Returns false
        /// without changes when IsMergeable fails.
        /// </summary>
        public bool MergeCard(WSCard otherCard)
        {
            if (!IsMergeable(otherCard))
                return false;

            SwitchSide(true);
            // 內容全部往正面搬移
            otherCard.SwitchSide(false);

            // Collects text through the ref parameter of every MergeGroup call; it is appended to
            // Note at the end.
            string strMergeText = null;
            Name.MergeGroup(otherCard.Name, ref strMergeText);
            Organization.MergeGroup(otherCard.Organization, ref strMergeText);

            Phone.MergeGroup(otherCard.Phone, ref strMergeText);
            Web.MergeGroup(otherCard.Web, ref strMergeText);
            Ims.MergeGroup(otherCard.Ims, ref strMergeText);
            Social.MergeGroup(otherCard.Social, ref strMergeText);
            EMail.MergeGroup(otherCard.EMail, ref strMergeText);
            Address.MergeGroup(otherCard.Address, ref strMergeText);

            Date.MergeGroup(otherCard.Date, ref strMergeText);

            // Exactly one of the two logo timestamps is dropped before m_rNormalField.MergeGroup
            // runs: this card's own when the logo came from otherCard, and otherCard's otherwise.
            if (Logo.Length == 0 && otherCard.Logo.Length > 0)
            {
                UpdateImage(otherCard.Logo, CardImageType.CIT_LOGO);
                m_rNormalField.RemoveField(WCFieldID.Logo_Pic_Local_Mdy_Time);
            }
            else
            {
                otherCard.m_rNormalField.RemoveField(WCFieldID.Logo_Pic_Local_Mdy_Time);
            }
            // After otherCard.SwitchSide(false), its content and single image sit on the back, so
            // this copies that image onto this card's back. If otherCard has no back image, the
            // empty path clears this card's back instead.
            UpdateImage(otherCard.Back_Pic, CardImageType.CIT_BACK);

            m_rNormalField.MergeGroup(otherCard.m_rNormalField, ref strMergeText);

            SHA1.ClearField(); // SHA1 completely remove.
            UpdateTime(false);

            Note += strMergeText;

            FinialCard();

            return true;
        }

        /// <summary>
        /// Same steps as MergeCard, except that Social entries are not merged and the SHA1 hash
        /// fields are kept.
        /// </summary>
        public bool MergeCardForScan(WSCard otherCard)
        {
            if (!IsMergeable(otherCard))
                return false;

            SwitchSide(true);
            // 內容全部往正面搬移
            otherCard.SwitchSide(false);

            string strMergeText = null;
            Name.MergeGroup(otherCard.Name, ref strMergeText);
            Organization.MergeGroup(otherCard.Organization, ref strMergeText);
            Phone.MergeGroup(otherCard.Phone, ref strMergeText);
            Web.MergeGroup(otherCard.Web, ref strMergeText);
            Ims.MergeGroup(otherCard.Ims, ref strMergeText);
            EMail.MergeGroup(otherCard.EMail, ref strMergeText);
            Address.MergeGroup(otherCard.Address, ref strMergeText);
            Date.MergeGroup(otherCard.Date, ref strMergeText);
            if (Logo.Length == 0 && otherCard.Logo.Length > 0)
            {
                UpdateImage(otherCard.Logo, CardImageType.CIT_LOGO);
                m_rNormalField.RemoveField(WCFieldID.Logo_Pic_Local_Mdy_Time);
            }
            else
            {
                otherCard.m_rNormalField.RemoveField(WCFieldID.Logo_Pic_Local_Mdy_Time);
            }
            UpdateImage(otherCard.Back_Pic, CardImageType.CIT_BACK);

            m_rNormalField.MergeGroup(otherCard.m_rNormalField, ref strMergeText);
            UpdateTime(false);

            Note += strMergeText;

            FinialCard();

            return true;
        }

        /// <summary>
        /// Splits a double-sided card in two. This card keeps the front, and a clone with a new ID
        /// and copied images keeps the back, which SwitchSide then moves to the front. Returns
        /// false and a null card when this card is not double-sided.
        /// </summary>
        public bool SplitCard(out WSCard otherCard)
        {
            if (!IsSplitteable())
            {
                otherCard = null;
                return false;
            }

            // Clone(true) gives the copy a new CardID and its own image files, so removing data
            // from one card does not delete the other card's pictures.
            otherCard = Clone(true);

            RemoveSideData(CARDSIDE.CS_BACK);
            // With the front image removed, the clone has one image and reads as single-sided,
            // which SwitchSide requires.
            otherCard.RemoveSideData(CARDSIDE.CS_FRONT);
            otherCard.SwitchSide(true);

            return true;

        }
        /// <summary>
        /// Replaces this card's content with otherCard's while keeping its Card_ID and Crt_Time
        /// (bClearID false). With bUpdateImage false, the image fields, side type and side length
        /// are kept and otherCard's images are not copied.
        /// </summary>
        public void ReplaceCard(WSCard otherCard, bool bUpdateImage)
        {
            //SHA1使用上必須重新apply
            ClearField(bUpdateImage, false);
            UpdateCard(otherCard, bUpdateImage);
            FinialCard();
        }
        public void ReplaceCard(WSCard otherCard, bool bUpdateImageLogo, bool bUpdateImageFront, bool bUpdateImageBack)
        {
            //SHA1使用上必須重新apply
            ClearField(bUpdateImageLogo, bUpdateImageFront, bUpdateImageBack, false);
            UpdateCard(otherCard, bUpdateImageLogo, bUpdateImageFront, bUpdateImageBack);
            FinialCard();
        }
        /// <summary>
        /// Copies otherCard's groups over this card's with each group's Update. Normal fields are
        /// then copied, except identity, the creator, owner and modifier accounts, the upload and
        /// secretary flags, and CRM export data. Side type and length are also excluded when images
        /// are not updated, so they keep matching the images this card retains.
        /// </summary>
        public void UpdateCard(WSCard otherCard, bool bUpdateImage)
        {
            //SHA1使用上必須重新apply
            m_stUserFor = otherCard.m_stUserFor;

            Name.Update(otherCard.Name);

            Organization.Update(otherCard.Organization);

            Phone.Update(otherCard.Phone);

            Web.Update(otherCard.Web);

            Ims.Update(otherCard.Ims);

            Social.Update(otherCard.Social);

            Address.Update(otherCard.Address);

            EMail.Update(otherCard.EMail);

            Date.Update(otherCard.Date);

            SHA1.Update(otherCard.SHA1);

            UserDefine.Update(otherCard.UserDefine, null, null);

            UserCustom.Update(otherCard.UserCustom);

            Date.Update(otherCard.Date);

            List<WCFieldCateID> rNoUpdateCateID = new List<WCFieldCateID>();
            rNoUpdateCateID.Add(WCFieldCateID.Card_ID);
            rNoUpdateCateID.Add(WCFieldCateID.Crt_Time);
            rNoUpdateCateID.Add(WCFieldCateID.CreateAccount);
            rNoUpdateCateID.Add(WCFieldCateID.ModifyAccount);
            rNoUpdateCateID.Add(WCFieldCateID.OwnerAccount);
            rNoUpdateCateID.Add(WCFieldCateID.IsUpload);
            rNoUpdateCateID.Add(WCFieldCateID.IsSecretary);
            rNoUpdateCateID.Add(WCFieldCateID.ExportedCrmAccount);
            rNoUpdateCateID.Add(WCFieldCateID.ExportedCrmRecordID);
            rNoUpdateCateID.Add(WCFieldCateID.ExportedCrmTargetType);
            if (!bUpdateImage)
            {
                rNoUpdateCateID.Add(WCFieldCateID.CardSideType);
                rNoUpdateCateID.Add(WCFieldCateID.CardSideLength);
            }
            m_rNormalField.Update(otherCard.m_rNormalField, rNoUpdateCateID, null);

            if (bUpdateImage)
            {
                UpdateImage(otherCard.Front_Pic, CardImageType.CIT_FRONT);
                UpdateImage(otherCard.Back_Pic, CardImageType.CIT_BACK);
                UpdateImage(otherCard.Logo, CardImageType.CIT_LOGO);
            }
        }
        /// <summary>
        /// Per-image variant of UpdateCard. For each image whose flag is false, this card keeps its
        /// own size and timestamp fields, so the stored dimensions stay consistent with the file it
        /// keeps. PP_ACNT_ID is also excluded here.
        /// </summary>
        public void UpdateCard(WSCard otherCard, bool bUpdateImageLogo, bool bUpdateImageFront, bool bUpdateImageBack)
        {
            //SHA1使用上必須重新apply
            m_stUserFor = otherCard.m_stUserFor;

            Name.Update(otherCard.Name);

            Organization.Update(otherCard.Organization);

            Phone.Update(otherCard.Phone);

            Web.Update(otherCard.Web);

            Ims.Update(otherCard.Ims);

            Social.Update(otherCard.Social);

            Address.Update(otherCard.Address);

            EMail.Update(otherCard.EMail);

            Date.Update(otherCard.Date);

            // These three are copied through their properties, because their categories are on the
            // exclusion list for the normal-field update below.
            IsSecretary = otherCard.IsSecretary;
            OwnerAccount = otherCard.OwnerAccount;
            CreateAccount = otherCard.CreateAccount;
            UserDefine.Update(otherCard.UserDefine, null, null);

            UserCustom.Update(otherCard.UserCustom);

            Date.Update(otherCard.Date);

            List<WCFieldCateID> rNoUpdateCateID = new List<WCFieldCateID>();
            rNoUpdateCateID.Add(WCFieldCateID.Card_ID);
            rNoUpdateCateID.Add(WCFieldCateID.PP_ACNT_ID);
            rNoUpdateCateID.Add(WCFieldCateID.Crt_Time);
            rNoUpdateCateID.Add(WCFieldCateID.CreateAccount);
            rNoUpdateCateID.Add(WCFieldCateID.ModifyAccount);
            rNoUpdateCateID.Add(WCFieldCateID.OwnerAccount);
            rNoUpdateCateID.Add(WCFieldCateID.IsUpload);
            rNoUpdateCateID.Add(WCFieldCateID.IsSecretary);
            rNoUpdateCateID.Add(WCFieldCateID.ExportedCrmAccount);
            rNoUpdateCateID.Add(WCFieldCateID.ExportedCrmRecordID);
            rNoUpdateCateID.Add(WCFieldCateID.ExportedCrmTargetType);
            List<WCFieldID> rNoUpdateFieldID = new List<WCFieldID>();

            if (!bUpdateImageLogo)
            {
                rNoUpdateFieldID.Add(WCFieldID.Logo_Pic_Local_Mdy_Time);
                rNoUpdateFieldID.Add(WCFieldID.Logo_Pic_Web_Mdy_Time);
            }
            if (!bUpdateImageFront)
            {
                rNoUpdateFieldID.Add(WCFieldID.Front_Pic_Web_Mdy_Time);
                rNoUpdateFieldID.Add(WCFieldID.Front_Pic_Local_Mdy_Time);
                rNoUpdateFieldID.Add(WCFieldID.Front_CardHeight);
                rNoUpdateFieldID.Add(WCFieldID.Front_CardWidth);
            }
            if (!bUpdateImageBack)
            {
                rNoUpdateFieldID.Add(WCFieldID.Back_Pic_Web_Mdy_Time);
                rNoUpdateFieldID.Add(WCFieldID.Back_Pic_Local_Mdy_Time);
                rNoUpdateFieldID.Add(WCFieldID.Back_CardHeight);
                rNoUpdateFieldID.Add(WCFieldID.Back_CardWidth);
            }

            m_rNormalField.Update(otherCard.m_rNormalField, rNoUpdateCateID, rNoUpdateFieldID);

            if (bUpdateImageLogo)
            {
                UpdateImage(otherCard.Logo, CardImageType.CIT_LOGO);
            }

            if (bUpdateImageFront)
            {
                UpdateImage(otherCard.Front_Pic, CardImageType.CIT_FRONT);
            }

            if (bUpdateImageBack)
            {
                UpdateImage(otherCard.Back_Pic, CardImageType.CIT_BACK);
            }
        }
        /// <summary>
        /// Removes one side's entries from the name, organization, phone, web, IM, address, email,
        /// date, user-defined and custom groups, then that side's image. Social and SHA1 entries
        /// are left untouched, and CS_NOLINK removes no image. A double-sided card is marked
        /// single.
        /// </summary>
        public void RemoveSideData(CARDSIDE cs)
        {
            Name.RemoveSideData(cs);
            Organization.RemoveSideData(cs);
            Phone.RemoveSideData(cs);
            Web.RemoveSideData(cs);
            Ims.RemoveSideData(cs);
            Address.RemoveSideData(cs);
            EMail.RemoveSideData(cs);
            Date.RemoveSideData(cs);
            UserDefine.RemoveSideData(cs);
            UserCustom.RemoveSideData(cs);

            if (cs == CARDSIDE.CS_BACK)
            {
                UpdateImage("", CardImageType.CIT_BACK);
            }
            if (cs == CARDSIDE.CS_FRONT)
            {
                UpdateImage("", CardImageType.CIT_FRONT);
            }
            if (CardSideType == CARD_SIDE_TYPE.CST_DOUBLE)
                CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
        }
        /// <summary>
        /// Deletes every image file the card may own, reaching each kind by up to four routes: the
        /// main path with its suffix swapped, the stored path, PicPath plus CardID plus suffix, and
        /// PicPath plus the stored file name. Delete_Pic skips empty paths and missing files and
        /// logs failures, so one bad path does not stop the rest. The card's image fields are not
        /// changed.
        /// </summary>
        public void WasteCard()
        {
            try
            {
                string thumbFilePath = XGlobalStorage.GetGlobalX().EnvirObj.PicPath; // 預先取路徑
                // logo pic尚未存,但是曾經用google進行辨識的時候 是用 _CardID_l.jpg存的。
                Delete_Pic(Front_Pic.Replace("_f.jpg", "_l.jpg"));
                Delete_Pic(Logo);
                Delete_Pic(thumbFilePath + CardID + "_l.jpg");
                Delete_Pic(thumbFilePath + System.IO.Path.GetFileName(Logo));

                // When Front_Pic is empty, Replace returns an empty string and Delete_Pic skips
                // it; the same holds for the back paths below.
                Delete_Pic(Front_Pic.Replace("_f.jpg", "_fs.jpg"));
                Delete_Pic(Front_Pic_Thumb);
                Delete_Pic(thumbFilePath + CardID + "_fs.jpg");
                Delete_Pic(thumbFilePath + System.IO.Path.GetFileName(Front_Pic_Thumb));

                Delete_Pic(Front_Pic.Replace("_f.jpg", "_fg.jpg"));
                Delete_Pic(Front_Pic_Google);
                Delete_Pic(thumbFilePath + CardID + "_fg.jpg");
                Delete_Pic(thumbFilePath + System.IO.Path.GetFileName(Front_Pic_Google));

                Delete_Pic(Back_Pic.Replace("_b.jpg", "_bs.jpg"));
                Delete_Pic(Back_Pic_Thumb);
                Delete_Pic(thumbFilePath + CardID + "_bs.jpg");
                Delete_Pic(thumbFilePath + System.IO.Path.GetFileName(Back_Pic_Thumb));

                Delete_Pic(Back_Pic.Replace("_b.jpg", "_bg.jpg"));
                Delete_Pic(Back_Pic_Google);
                Delete_Pic(thumbFilePath + CardID + "_bg.jpg");
                Delete_Pic(thumbFilePath + System.IO.Path.GetFileName(Back_Pic_Google));

                Delete_Pic(Front_Pic);
                Delete_Pic(Back_Pic);
                Delete_Pic(Front_Pic);
                Delete_Pic(Back_Pic);
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "baseobject", LOG_LEVEL.LL_WARNING, "WasteCard" + ex.Message);
            }
        }

        /// <summary>
        /// Deletes only the stored paths for the selected images. A call with no arguments binds to
        /// the parameterless WasteCard above, not to this overload, because C# prefers the
        /// candidate that needs no default arguments. The first exception stops the remaining
        /// deletions and is logged.
        /// </summary>
        public void WasteCard(bool bLogo = true, bool bFront = true, bool bBack = true)
        {
            try
            {
                if (bFront)
                {
                    if (Front_Pic.Length > 0)
                    {
                        System.IO.File.Delete(Front_Pic);
                    }
                    if (Front_Pic_Thumb.Length > 0)
                        System.IO.File.Delete(Front_Pic_Thumb);
                    if (Front_Pic_Google.Length > 0)
                        System.IO.File.Delete(Front_Pic_Google);
                }

                if (bBack)
                {
                    if (Back_Pic.Length > 0)
                    {
                        System.IO.File.Delete(Back_Pic);
                    }
                    if (Back_Pic_Thumb.Length > 0)
                        System.IO.File.Delete(Back_Pic_Thumb);
                    if (Back_Pic_Google.Length > 0)
                        System.IO.File.Delete(Back_Pic_Google);
                }

                if (bLogo)
                {
                    if (Logo.Length > 0)
                    {
                        System.IO.File.Delete(Logo);
                    }
                }
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "baseobject", LOG_LEVEL.LL_ERROR, "WasteCard" + ex.Message);
            }
        }

        /// <summary>
        /// Clears image-name values whose files no longer exist, then sets the stored side type
        /// from what remains: both images give double, one gives single, none gives CST_NOCARD.
        /// </summary>
        private void CheckCardSide()
        {
            // A non-empty Front_Pic implies the name field exists, so GetField returns it below;
            // the back side follows the same rule.
            if (Front_Pic.Length > 0)
            {
                if (!System.IO.File.Exists(Front_Pic))
                {
                    WSField wsf = GetField(WCFieldID.Front_Pic_Name);
                    wsf.SetValue("");
                }
            }
            if (Back_Pic.Length > 0)
            {
                if (!System.IO.File.Exists(Back_Pic))
                {
                    WSField wsf = GetField(WCFieldID.Back_Pic_Name);
                    wsf.SetValue("");
                }
            }
            if (Front_Pic.Length > 0)
            {
                if (Back_Pic.Length > 0)
                {
                    CardSideType = CARD_SIDE_TYPE.CST_DOUBLE;
                }
                else CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
            }
            else
            {
                if (Back_Pic.Length > 0)
                {
                    CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
                }
                else CardSideType = CARD_SIDE_TYPE.CST_NOCARD;

            }
        }

        /// <summary>
        /// 為所有Groups內容進行finalcard。
        /// </summary>
        private void FinialCard()
        {
            // Runs Finial on each group (share groups with true) and drops empty normal fields
            // with ClearEmpty. CheckCardSide goes last because it reads the image paths that
            // remain after the groups are tidied.
            m_NameGroups.Finial();
            m_nOrganizations.Finial();
            m_gsPhone.Finial(true);
            m_gsSocial.Finial(true);
            m_gsAddr.Finial(true);
            m_gsDate.Finial(true);
            m_SHA1.Finial(true);
            m_gsEmail.Finial(true);
            m_gsIms.Finial(true);
            m_gsWeb.Finial(true);
            m_UserDefine.Finial();
            m_UserCustomGroups.Finial();
            m_rNormalField.ClearEmpty();
            CheckCardSide();
        }

        /// <summary>
        /// Copies the card without images and keeps only company-level fields. The status ends as
        /// unread, overriding the read status that RemoveNonCompanyField sets. Returns null when
        /// Clone fails.
        /// </summary>
        public WSCard CloneSameCompany()
        {
            WSCard wc = Clone(false);
            if (wc == null)
                return null;
            wc.RemoveNonCompanyField();

            wc.CardStauts = CARD_STATUS.CC_UNREAD;

            return wc;
        }

        /// <summary>
        /// Runs on the clone. WasteCard first deletes any image files named after the clone's new
        /// CardID, then each field is kept, stripped or removed by category. Company, phones, fax,
        /// web and corporate number keep their values but lose recognition info. The office address
        /// keeps its value but loses its rectangle. Basic record fields are kept, only Mdy_Time
        /// stays of the modify-time category, and everything else is removed.
        /// </summary>
        private void RemoveNonCompanyField()
        {
            WasteCard();
            List<WCFieldID> wfOrg = new List<WCFieldID>();
            GetAllFieldID(ref wfOrg);
            foreach (WCFieldID wef in wfOrg)
            {
                WSField wfOrgOrg = Field(wef);
                switch (WSField.GetCateID(wef))
                {
                    case WCFieldCateID.Company:
                    case WCFieldCateID.Office_TEL:
                    case WCFieldCateID.Company_Main_TEL:
                    case WCFieldCateID.Office_FAX:
                    case WCFieldCateID.Office_Web:
                    case WCFieldCateID.Corpate_Number:

                        wfOrgOrg.ClearBinInfo();
                        break;
                    case WCFieldCateID.Office_Address:
                        {
                            wfOrgOrg.GetBinInfo().ClearRect();
                        }
                        break;
                    case WCFieldCateID.Crt_Time: // 來自基本名片
                    case WCFieldCateID.Recognize_charset:
                    case WCFieldCateID.Status:
                    case WCFieldCateID.Favorite:
                    case WCFieldCateID.PP_ACNT_ID:
                    case WCFieldCateID.CategoryID:
                    case WCFieldCateID.Card_ID:
                    case WCFieldCateID.Create_Type:
                    case WCFieldCateID.CardSideType:
                    case WCFieldCateID.LabelID:
                        break;
                    case WCFieldCateID.Mdy_Time:
                        {
                            switch (wef)
                            {
                                case WCFieldID.Mdy_Time:
                                    break;
                                default:
                                    RemoveFieldByFieldID(wef);
                                    break;

                            }
                        }
                        break;
                    default:
                        RemoveFieldByFieldID(wef);
                        break;
                }
            }
            // Resets the copy to a typed-in, imageless, read, non-favorite record and refreshes
            // Mdy_Time.
            CardSideType = CARD_SIDE_TYPE.CST_NOCARD;
            CreateType = CARD_CREATE_TYPE.CCT_TYPE;
            CardStauts = CARD_STATUS.CC_READ;
            CardFavorite = CARD_FAVORITE.CF_FALSE;
            UpdateTime(false);
        }
        /// <summary>
        /// Deep copy through a binary-formatter round trip, then given a new identity: a fresh
        /// CardID, forced create and modify times, and no image paths. With bWithImage the source's
        /// files are copied under the new ID; without it, the three image timestamps are set to
        /// now. Returns null if deserialization throws.
        /// </summary>
        public WSCard Clone(bool bWithImage)
        {
            if (typeof(WSCard).IsSerializable)
            {
                BinaryFormatter Formatter = new BinaryFormatter();
                Stream sm = new MemoryStream();
                using (sm)
                {
                    Formatter.Serialize(sm, this);

                    sm.Seek(0, System.IO.SeekOrigin.Begin);

                    try
                    {
                        WSCard wsClone = (WSCard)Formatter.Deserialize(sm);

                        // The new ID must be set before UpdateImage, which names the copied files
                        // CardID_f.jpg and so on; with the old ID the copy would overwrite the
                        // source's files.
                        wsClone.CreateID(true);
                        wsClone.UpdateTime(true);
                        // Clearing the paths first matters: UpdateImage deletes the file named in
                        // the existing image field before copying, and that field still points at
                        // the source card's picture.
                        wsClone.ClearImagePath();
                        if (bWithImage)
                        {
                            wsClone.UpdateImage(Front_Pic, CardImageType.CIT_FRONT);
                            wsClone.UpdateImage(Back_Pic, CardImageType.CIT_BACK);
                            wsClone.UpdateImage(Logo, CardImageType.CIT_LOGO);
                            wsClone.UpdateTime(true);
                        }
                        else wsClone.UpdateTime(true, true, true, true, true);
                        sm.Close();

                        return wsClone;
                    }
                    catch (Exception ex)
                    {
                        WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "baseobject",
                            LOG_LEVEL.LL_ERROR, "Clone" + ex.Message);
                        return null;
                    }
                }
            }

            return null;
        }

        #endregion InsideFun

        /// <summary>
        /// UpdateImage throws for any value outside these three.
        /// </summary>
        public enum CardImageType
        {
            CIT_FRONT = 1,
            CIT_BACK = 2,
            CIT_LOGO = 3,
        }

        #region UserFor
        //用於指定此名片 將用於轉換為何種格式時所用
        private CARD_USE_FOR m_stUserFor;

        /// <summary>
        /// Read by IsValidate and InitBasicField; both UpdateCard overloads copy it from the other
        /// card.
        /// </summary>
        public CARD_USE_FOR UserFor
        {
            get { return m_stUserFor; }
            set { m_stUserFor = value; }
        }
        #endregion UserFor

        /// <summary>
        /// Ensures the basic record fields exist. Fields created without the existence check are
        /// passed to SetField as new empty fields even when they already exist. Crt_Time and
        /// CardSideType are created only when missing. Only for CUF_INSTER_TO_DB does it then
        /// assign an ID and times.
        /// </summary>
        private void InitBasicField(bool bCreatID, bool bUpdateTime)
        {

            CreateField(WCFieldID.LabelID);
            CreateField(WCFieldID.Mdy_Time);
            CreateField(WCFieldID.Crt_Time, true);
            CreateField(WCFieldID.Status);
            CreateField(WCFieldID.Favorite);
            // Set right after creation, so a new or cleared card reads as not favorite.
            CardFavorite = CARD_FAVORITE.CF_FALSE;

            CreateField(WCFieldID.CardSideType, true);
            CreateField(WCFieldID.Create_Type, false);

            switch (m_stUserFor)
            {
                case CARD_USE_FOR.CUF_INSTER_TO_DB:
                    {
                        if (bCreatID)
                            CreateID();
                        // UpdateTime(false, true, true, true, true) fills Crt_Time only if it is
                        // empty, and sets Mdy_Time and the three image timestamps to now.
                        if (bUpdateTime)
                            UpdateTime(false, true, true, true, true);
                        break;
                    }
            }
        }

        #region 功能型
        /*
         *
         * 主要為方便存取名片之內容。
         *
         */

        #region Control
        //決定是否對Contact欄位裡面的全部欄位進行修改
        private bool m_IsModifyContact = true;
        //決定是否對Front欄位裡面的全部欄位進行修改
        private bool m_IsModifyFornt = true;
        //決定是否對Back欄位裡面的全部欄位進行修改
        private bool m_IsModifyBack = true;
        //決定是否對Logo欄位裡面的全部欄位進行修改
        private bool m_IsModifyLogo = true;
        //決定是否對Category欄位裡面的全部欄位進行修改
        private bool m_IsModifyCategory = true;
        //決定是否對ShareAccount欄位裡面的全部欄位進行修改
        private bool m_IsModifyShareAccount = true;
        //決定此名片是否為完整的名片
        private bool m_IsFullCard = true;
        //決定為從資料庫讀出的Category並無同步，轉化為XML格時需要另外讀取與CateName同步
        private bool m_IsCateUnSyncFromDB = true;

        /// <summary>
        /// The control flags are plain stored values. They are not serialized, so a cloned card
        /// gets true for each of them.
        /// </summary>
        public bool IsModifyContact
        {
            get
            {
                return m_IsModifyContact;
            }
            set
            {
                m_IsModifyContact = value;
            }
        }
        public bool IsModifyFornt
        {
            get
            {
                return m_IsModifyFornt;
            }
            set
            {
                m_IsModifyFornt = value;
            }
        }
        public bool IsModifyBack
        {
            get
            {
                return m_IsModifyBack;
            }
            set
            {
                m_IsModifyBack = value;
            }
        }
        public bool IsModifyLogo
        {
            get
            {
                return m_IsModifyLogo;
            }
            set
            {
                m_IsModifyLogo = value;
            }
        }
        public bool IsModifyCategory
        {
            get
            {
                return m_IsModifyCategory;
            }
            set
            {
                m_IsModifyCategory = value;
            }
        }
        public bool IsModifyShareAccount
        {
            get
            {
                return m_IsModifyShareAccount;
            }
            set
            {
                m_IsModifyShareAccount = value;
            }
        }
        public bool IsFullCard
        {
            get
            {
                return m_IsFullCard;
            }
            set
            {
                m_IsFullCard = value;
            }
        }
        public bool IsCateUnSyncFromDB
        {
            get
            {
                return m_IsCateUnSyncFromDB;
            }
            set
            {
                m_IsCateUnSyncFromDB = value;
            }
        }
        #endregion 

        #region 

        /// <summary>
        /// Stored as a normal field. Reading it gives an empty string when the field is missing,
        /// which IsValidate, CreateID and UpdateImage treat as no ID.
        /// </summary>
        public string CardID
        {
            get
            {
                return GetStringField(WCFieldID.Card_ID, "");
            }
            set
            {
                SetStringField(WCFieldID.Card_ID, value);
            }

        }

        public string OldCardID
        {
            get
            {
                return GetStringField(WCFieldID.OldCardID, "");
            }
            set
            {
                SetStringField(WCFieldID.OldCardID, value);
            }
        }

        public string PPAcntID
        {
            get { return GetStringField(WCFieldID.PP_ACNT_ID, ""); }
            set
            {
                SetStringField(WCFieldID.PP_ACNT_ID, value);
            }
        }

        public WSMultiField UserDefine
        {
            get { return m_UserDefine; }
        }

        /// <summary>
        /// The setter stores whatever field it is given through SetField, routed by that field's
        /// own ID; SetField rejects a null value.
        /// </summary>
        public WSField CorprationNum
        {
            get { return this[WCFieldID.Corpate_Number]; }
            set { SetField(ref value); }
        }

        public string NickName
        {
            get { return GetStringField(WCFieldID.Nick_Name, ""); }
            set
            {
                SetStringField(WCFieldID.Nick_Name, value);
            }
        }

        /// <summary>
        /// Reading a missing field returns an empty string. Writing creates the field, even for an
        /// empty value.
        /// </summary>
        public string Note
        {
            get { return GetStringField(WCFieldID.Note, ""); }
            set
            {
                SetStringField(WCFieldID.Note, value);
            }
        }

        /// <summary>
        /// The hash properties are plain string fields. MergeCardForDuplicate empties FrontSHA1,
        /// BackSHA1 and LogoSHA1 when it swaps in another card's image.
        /// </summary>
        public string ContactSHA1
        {
            get { return GetStringField(WCFieldID.ContactSHA1, ""); }
            set
            {
                SetStringField(WCFieldID.ContactSHA1, value);
            }
        }

        public string FrontSHA1
        {
            get { return GetStringField(WCFieldID.ForntSHA1, ""); }
            set
            {
                SetStringField(WCFieldID.ForntSHA1, value);
            }
        }

        public string BackSHA1
        {
            get { return GetStringField(WCFieldID.BackSHA1, ""); }
            set
            {
                SetStringField(WCFieldID.BackSHA1, value);
            }
        }

        public string LogoSHA1
        {
            get { return GetStringField(WCFieldID.LogoSHA1, ""); }
            set
            {
                SetStringField(WCFieldID.LogoSHA1, value);
            }
        }

        public string CategorySHA1
        {
            get { return GetStringField(WCFieldID.CategorySHA1, ""); }
            set
            {
                SetStringField(WCFieldID.CategorySHA1, value);
            }
        }

        public string ShareAccountSHA1
        {
            get { return GetStringField(WCFieldID.ShareAccountSHA1, ""); }
            set
            {
                SetStringField(WCFieldID.ShareAccountSHA1, value);
            }
        }

        /// <summary>
        /// Account and CRM fields are excluded from the normal-field copy in UpdateCard. Only
        /// CreateAccount and OwnerAccount are copied explicitly, in its four-flag overload.
        /// </summary>
        public string CreateAccount
        {
            get { return GetStringField(WCFieldID.CreateAccount, ""); }
            set
            {
                SetStringField(WCFieldID.CreateAccount, value);
            }
        }
        public string ModifyAccount
        {
            get { return GetStringField(WCFieldID.ModifyAccount, ""); }
            set
            {
                SetStringField(WCFieldID.ModifyAccount, value);
            }
        }
        public string ExportedCrmTargetType
        {
            get { return GetStringField(WCFieldID.ExportedCrmTargetType, ""); }
            set
            {
                SetStringField(WCFieldID.ExportedCrmTargetType, value);
            }
        }
        public string ExportedCrmRecordID
        {
            get { return GetStringField(WCFieldID.ExportedCrmRecordID, ""); }
            set
            {
                SetStringField(WCFieldID.ExportedCrmRecordID, value);
            }
        }
        public string ExportedCrmAccount
        {
            get { return GetStringField(WCFieldID.ExportedCrmAccount, ""); }
            set
            {
                SetStringField(WCFieldID.ExportedCrmAccount, value);
            }
        }
        public string OwnerAccount
        {
            get { return GetStringField(WCFieldID.OwnerAccount, ""); }
            set
            {
                SetStringField(WCFieldID.OwnerAccount, value);
            }
        }

        public bool IsUpload
        {
            // Stored as 1 or 0. Any positive stored value reads as true, and a missing field reads
            // as false; IsSecretary works the same way.
            get { if (GetIntField(WCFieldID.IsUpload, 0) > 0) return true; else return false; }
            set { if (value) SetIntField(WCFieldID.IsUpload, 1); else SetIntField(WCFieldID.IsUpload, 0); }
        }
        public bool IsSecretary
        {
            get { if (GetIntField(WCFieldID.IsSecretary, 0) > 0) return true; else return false; }
            set { if (value) SetIntField(WCFieldID.IsSecretary, 1); else SetIntField(WCFieldID.IsSecretary, 0); }
        }
        /// <summary>
        /// A missing field reads as DateTime.MinValue. The setter writes into the existing field or
        /// a new one and passes it through SetField either way.
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                WSField Field = this[WCFieldID.Crt_Time];
                if (Field != null)
                    return Field.ToDateTimeValue();
                return new DateTime();
            }
            set
            {
                WSField wfTime = Field(WCFieldID.Crt_Time);
                if (wfTime == null)
                    wfTime = new WSField(WCFieldID.Crt_Time);
                wfTime.SetValue(value);
                SetField(ref wfTime);
            }
        }

        public DateTime Birthday
        {
            get
            {
                WSField Field = this[WCFieldID.Birthday];
                if (Field != null)
                    return Field.ToDateTimeValue();
                return new DateTime();
            }
            set
            {
                WSField wfBirthday = Field(WCFieldID.Birthday);
                if (wfBirthday == null)
                    wfBirthday = new WSField(WCFieldID.Birthday);
                wfBirthday.SetValue(value);
                SetField(ref wfBirthday);
            }
        }

        public DateTime LastModifytime
        {
            get
            {
                // Mdy_Time is written by UpdateTime and its variants.
                WSField Field = this[WCFieldID.Mdy_Time];
                if (Field != null)
                    return Field.ToDateTimeValue();
                return new DateTime();
            }
            //set{}不該在外部強制設置
        }
        /// <summary>
        /// The setter changes an existing field in place and goes through SetField only when
        /// creating one; LastLogoModifytime and LastImgBackModifytime behave the same way.
        /// </summary>
        public DateTime LastImgFrontModifytime
        {
            get
            {
                WSField Field = this[WCFieldID.Front_Pic_Local_Mdy_Time];
                if (Field != null)
                    return Field.ToDateTimeValue();
                return new DateTime();
            }
            set
            {
                WSField Field = this[WCFieldID.Front_Pic_Local_Mdy_Time];
                if (Field != null)
                    Field.SetValue(value);
                else
                {
                    Field = new WSField(WCFieldID.Front_Pic_Local_Mdy_Time);
                    Field.SetValue(value);
                    SetField(ref Field);
                }
            }
        }
        public DateTime LastLogoModifytime
        {
            get
            {
                WSField Field = this[WCFieldID.Logo_Pic_Local_Mdy_Time];
                if (Field != null)
                    return Field.ToDateTimeValue();
                return new DateTime();
            }
            set
            {
                WSField Field = this[WCFieldID.Logo_Pic_Local_Mdy_Time];
                if (Field != null)
                    Field.SetValue(value);
                else
                {
                    Field = new WSField(WCFieldID.Logo_Pic_Local_Mdy_Time);
                    Field.SetValue(value);
                    SetField(ref Field);
                }
            }
        }
        public DateTime LastImgBackModifytime
        {
            get
            {
                WSField Field = this[WCFieldID.Back_Pic_Local_Mdy_Time];
                if (Field != null)
                    return Field.ToDateTimeValue();
                return new DateTime();
            }
            set
            {
                WSField Field = this[WCFieldID.Back_Pic_Local_Mdy_Time];
                if (Field != null)
                    Field.SetValue(value);
                else
                {
                    Field = new WSField(WCFieldID.Back_Pic_Local_Mdy_Time);
                    Field.SetValue(value);
                    SetField(ref Field);
                }
            }
        }

        public WCLabelID LabelID
        {
            // The fallback of 1, or 32 for secretary cards, applies only when the LabelID field is
            // missing.
            get { if (!IsSecretary) return (WCLabelID)GetIntField(WCFieldID.LabelID, 1); else return (WCLabelID)GetIntField(WCFieldID.LabelID, 32); }
            set
            {
                SetIntField(WCFieldID.LabelID, (int)value);
            }
        }

        /// <summary>
        /// Values pass through UInt16 in both directions, so only the low 16 bits of the enum are
        /// kept.
        /// </summary>
        public WRECOG_CharSet FrontRecogCharSet
        {
            get
            {
                return (WRECOG_CharSet)(UInt16)GetIntField(WCFieldID.Recognize_charset_front, 0);
            }
            set
            {
                SetIntField(WCFieldID.Recognize_charset_front, (UInt16)value);
            }
        }
        public WRECOG_CharSet BackRecogCharSet
        {
            get
            {
                return (WRECOG_CharSet)(UInt16)GetIntField(WCFieldID.Recognize_charset_back, 0);
            }
            set
            {
                SetIntField(WCFieldID.Recognize_charset_back, (UInt16)value);
            }
        }

        /// <summary>
        /// Set by UpdateImage from GetImagePixel, which reports the thumbnail's size when it shrank
        /// one, so these can hold the thumbnail's dimensions; 0 when unset. IsVert uses only their
        /// ratio.
        /// </summary>
        public int FrontCardHeight
        {
            get
            {
                return GetIntField(WCFieldID.Front_CardHeight, 0);
            }
        }
        public int FrontCardWidth
        {
            get
            {
                return GetIntField(WCFieldID.Front_CardWidth, 0);
            }
        }
        public int BackCardHeight
        {
            get
            {
                return GetIntField(WCFieldID.Back_CardHeight, 0);
            }
        }
        public int BackCardWidth
        {
            get
            {
                return GetIntField(WCFieldID.Back_CardWidth, 0);
            }
        }

        public CARD_FAVORITE CardFavorite
        {
            get
            {
                // A missing field reads as 1, cast to CARD_FAVORITE.
                return (CARD_FAVORITE)GetIntField(WCFieldID.Favorite, 1);
            }
            set
            {
                SetIntField(WCFieldID.Favorite, (int)value);
            }

        }
        public CARD_STATUS CardStauts
        {
            get
            {
                return (CARD_STATUS)GetIntField(WCFieldID.Status, 1);
            }
            set
            {
                SetIntField(WCFieldID.Status, (int)value);
            }
        }
        public bool IsCompanyCard { set; get; }
        /// <summary>
        /// Only company cards read the stored field. For other cards the getter derives the type
        /// from the image paths and ignores what the setter stored. Example: a front path set and
        /// an empty back give CST_SINGLE regardless of the stored value.
        /// </summary>
        public CARD_SIDE_TYPE CardSideType
        {
            get
            {
                if (IsCompanyCard)
                {
                    return (CARD_SIDE_TYPE)GetIntField(WCFieldID.CardSideType, 0);
                }
                else
                {
                    if (!String.IsNullOrEmpty(Front_Pic))
                    {
                        if (!String.IsNullOrEmpty(Back_Pic))
                            return CARD_SIDE_TYPE.CST_DOUBLE;
                        return CARD_SIDE_TYPE.CST_SINGLE;
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(Back_Pic))
                            return CARD_SIDE_TYPE.CST_SINGLE;
                        return CARD_SIDE_TYPE.CST_NOCARD;
                    }
                }
            }
            set
            {
                SetIntField(WCFieldID.CardSideType, (int)value);
            }
        }
        public CARD_CREATE_TYPE CreateType
        {
            get
            {
                // A missing field reads as 2, cast to CARD_CREATE_TYPE.
                return (CARD_CREATE_TYPE)GetIntField(WCFieldID.Create_Type, 2);
            }
            set
            {
                SetIntField(WCFieldID.Create_Type, (int)value);
            }
        }
        /// <summary>
        /// Shared by the int-backed properties: a missing field yields the caller's default, and an
        /// existing one yields its ToValue().
        /// </summary>
        private int GetIntField(WCFieldID fid, int nDefaultValue)
        {
            WSField Field = this[fid];
            if (Field != null)
                return Field.ToValue();
            else
                return nDefaultValue;
        }
        /// <summary>
        /// Writes into an existing field in place. Otherwise it builds a new field and lets
        /// SetField route it by ID, which returns false without signalling for IDs with no share
        /// group.
        /// </summary>
        private void SetIntField(WCFieldID fid, int nValue)
        {
            WSField Field = this[fid];
            if (Field != null)
                Field.SetValue(nValue);
            else
            {
                WSField NewField;
                NewField = new WSField(fid);
                NewField.SetValue(nValue);
                SetField(ref NewField);
            }
        }
        private string GetStringField(WCFieldID fid, string nDefaultValue)
        {
            WSField Field = this[fid];
            if (Field != null)
                return Field.ToString();
            else
                return nDefaultValue;
        }
        /// <summary>
        /// Unlike SetFieldString, this creates the field even when the value is empty or null.
        /// </summary>
        private void SetStringField(WCFieldID fid, string nValue)
        {
            WSField Field = this[fid];
            if (Field != null)
                Field.SetValue(nValue);
            else
            {
                WSField NewField;
                NewField = new WSField(fid);
                NewField.SetValue(nValue);
                SetField(ref NewField);
            }
        }

        /// <summary>
        /// Returns an empty string for a missing field. FrontName and BackName return null instead,
        /// so IsNullOrEmpty covers both.
        /// </summary>
        public string GetFieldString(WCFieldID fid)
        {
            WSField wf = Field(fid);
            if (wf != null)
                return wf.ToString();
            else
                return "";
        }

        /// <summary>
        /// 清除名片影像路徑資訊。
        /// </summary>
        public void ClearImagePath()
        {
            // The image files stay on disk; only the card's references and sizes are reset. Clone
            // depends on this so that UpdateImage on the copy does not delete the source's
            // pictures.
            m_gfPic.Clear(null, null);
            SetIntField(WCFieldID.Front_CardHeight, 0);
            SetIntField(WCFieldID.Front_CardWidth, 0);
            SetIntField(WCFieldID.Back_CardHeight, 0);
            SetIntField(WCFieldID.Back_CardWidth, 0);
        }

        /// <summary>
        /// UpdateTimeField
        /// </summary>
        /// <param name="fid">欄位id</param>
        /// <param name="dt">時間</param>
        /// <param name="bReNew">是否強制更新</param>
        private void UpdateTimeField(WCFieldID fid, DateTime dt, bool bReNew)
        {
            // With bReNew the field is always set to dt. Without it, dt is written only if the
            // field is missing or empty, so an existing time survives. Example: UpdateTime(false)
            // on a card that has a creation time leaves Crt_Time alone.
            WSField wf = Field(fid);
            if (bReNew)
            {
                if (wf == null)
                {
                    wf = new WSField(fid);
                    wf.SetValue(dt);
                    SetField(ref wf);
                }
                else
                {
                    wf.SetValue(dt);
                    SetField(ref wf);
                }
            }
            else
            {
                if (wf == null)
                {
                    wf = new WSField(fid);
                    wf.SetValue(dt);
                    SetField(ref wf);
                }
                else
                {
                    if (wf.IsEmpty(false))
                    {
                        wf.SetValue(dt);
                    }
                }
            }
        }

        /// <summary>
        /// 更新名片修改時間
        /// </summary>
        /// <param name="bReNew">是否強制更新</param>
        /// <param name="bUpdate">是否更新另外兩"更新"欄位</param>
        public void UpdateTime(bool bReNew = false, bool bUpdate = true, bool bUpdateLogo = false, bool bUpdateFrontImg = false, bool bUpdateBackImg = false)
        {
            // All fields updated in one call get the same DateTime.Now. By default only Mdy_Time
            // is forced. Crt_Time is filled only if empty unless bReNew is set, and image
            // timestamps are touched only when their flags are true.
            DateTime nCurrTime = DateTime.Now;
            UpdateTimeField(WCFieldID.Crt_Time, nCurrTime, bReNew);
            UpdateTimeField(WCFieldID.Mdy_Time, nCurrTime, bUpdate);
            if (bUpdateLogo)
                UpdateTimeField(WCFieldID.Logo_Pic_Local_Mdy_Time, nCurrTime, bUpdateLogo);
            if (bUpdateFrontImg)
                UpdateTimeField(WCFieldID.Front_Pic_Local_Mdy_Time, nCurrTime, bUpdateFrontImg);
            if (bUpdateBackImg)
                UpdateTimeField(WCFieldID.Back_Pic_Local_Mdy_Time, nCurrTime, bUpdateBackImg);
        }

        public void UpdateTimeforSync(bool bReNew = false, bool bUpdate = true, bool bUpdateLogo = false, bool bUpdateFrontImg = false, bool bUpdateBackImg = false)
        {
            // Same as UpdateTime, but Mdy_Time is never touched.
            DateTime nCurrTime = DateTime.Now;
            UpdateTimeField(WCFieldID.Crt_Time, nCurrTime, bReNew);
            if (bUpdateLogo)
                UpdateTimeField(WCFieldID.Logo_Pic_Local_Mdy_Time, nCurrTime, bUpdateLogo);
            if (bUpdateFrontImg)
                UpdateTimeField(WCFieldID.Front_Pic_Local_Mdy_Time, nCurrTime, bUpdateFrontImg);
            if (bUpdateBackImg)
                UpdateTimeField(WCFieldID.Back_Pic_Local_Mdy_Time, nCurrTime, bUpdateBackImg);
        }
        public void UpdateTime(DateTime createdDT, DateTime modifiedDT)
        {
            // Forces both times to the given values, whatever they held before.
            UpdateTimeField(WCFieldID.Crt_Time, createdDT, true);
            UpdateTimeField(WCFieldID.Mdy_Time, modifiedDT, true);
        }

        public void CreateID(bool bReNew = false)
        {
            // bReNew always assigns a new ID from WSUtility.GetWCID. Otherwise an ID is assigned
            // only when CardID is empty.
            if (bReNew)
                CardID = WSUtility.GetWCID();
            else
            {
                if (CardID.Length == 0)
                    CardID = WSUtility.GetWCID();
            }
        }

        #region ------GPS-----

        /// <summary>
        /// Geocodes an address with a blocking HTTP request and parses a comma-separated reply,
        /// taking the third and fourth values as latitude and longitude. Example: the reply
        /// "a,b,c,d" sets latitude "c" and longitude "d" and returns true. Fewer than four values,
        /// or an empty value, returns false. Network errors are not caught and propagate to the
        /// caller.
        /// </summary>
        public bool GetGPSInfoFromAddress(string straddress, ref string strlatitude, ref string strlongitude)
        {
            string output = "csv";
            string key = "YOUR_GOOGLE_MAPS_API_KEY";
            string request = string.Format(
              "http://maps.google.com/maps/geo?q={0}&output={1}&key={2}",
              straddress, output, key);

            WebClient wc = new WebClient();
            Stream data = wc.OpenRead(request);
            StreamReader sr = new StreamReader(data, System.Text.Encoding.UTF8);

            string result = sr.ReadToEnd();
            string[] strlatlong = result.Split(',');

            if (strlatlong.Length >= 4)
            {
                strlatitude = strlatlong[2];
                strlongitude = strlatlong[3];

                if (strlatitude.Length > 0 && strlongitude.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void CreateGPSInfo()
        {
        }
        #endregion

        #region --------v6 xml--------
        /// <summary>
        /// v6xml內容辨識黏貼
        /// </summary>
        /// <param name="strContent">v6xml內容</param>
        /// <param name="strHead">v6xml標頭</param>
        /// <param name="recField">座標</param>
        /// <returns></returns>
        public bool AddUserCustomFieldFromV6(string strContent, string strHead, WSRect recField, CARDSIDE cs = CARDSIDE.CS_NOLINK)
        {
            //v6直接轉讓
            WCFieldCateID content_cate_id = WCFieldCateID.User_Custom_Content;
            // Adds a head/content pair for a custom field at one shared sequence. The first free
            // slot of each category is found, and the larger sequence is used for both so they
            // stay paired. Example: with content slots 0–1 and head slot 0 taken, content's free
            // slot is 2 and head's is 1, so both use 2. Only the content carries the rectangle and
            // side. Returns true only when both are stored; a stored head stays if the content
            // fails.
            WCFieldCateID head_cate_id = WCFieldCateID.User_Custom_Head;

            WCFieldID content_filed_id = GetNewIDbyCate(content_cate_id);
            WCFieldID head_filed_id = GetNewIDbyCate(head_cate_id);

            int FieldSeq = Math.Max(WSField.GetFieldSeq(content_filed_id), WSField.GetFieldSeq(head_filed_id));
            head_filed_id = WSField.GetFieldID(WCFieldCateID.User_Custom_Head, FieldSeq);
            content_filed_id = WSField.GetFieldID(WCFieldCateID.User_Custom_Content, FieldSeq);

            WSField wsHeadField = new WSField(head_filed_id);
            WSField wsContentField = new WSField(content_filed_id);

            wsContentField.SetValue(strContent);
            wsHeadField.SetValue(strHead);

            WSBinField wbinContentField = new WSBinField();
            wbinContentField.WCID = (ulong)content_filed_id;
            wbinContentField.Rectangle = recField;
            wbinContentField.Side = cs;

            wsContentField.SetBinData(wbinContentField);

            if (SetField(ref wsHeadField))
            {
                if (SetField(ref wsContentField))
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// v6xml內容辨識黏貼
        /// </summary>
        /// <param name="strField">v6xml內容</param>
        /// <param name="recField">座標</param>
        /// <param name="nCateID">v6xml型態</param>
        /// <returns></returns>
        public WSField AddFieldFromV6(string strField, WSRect recField, WCFieldCateID nCateID, CARDSIDE cs = CARDSIDE.CS_NOLINK, string strStreet = null, string strCity = null, string strState = null, string strZip = null, string strCountry = null)
        {
            // Null and custom categories are rejected; custom fields go through
            // AddUserCustomFieldFromV6 instead.
            if ((nCateID == WCFieldCateID.NULL))
                return null;
            if ((nCateID == WCFieldCateID.User_Custom_Content) ||
                (nCateID == WCFieldCateID.User_Custom_Head))
                return null;

            WCFieldID cur_field_id = GetNewIDbyCate(nCateID);

            WSField wsNewField = new WSField(cur_field_id);
            WSBinField wbinNewField = new WSBinField();
            wbinNewField.WCID = (ulong)cur_field_id;
            wbinNewField.Rectangle = recField;
            wbinNewField.Side = cs;
            // An empty strField selects the address path: the parts go into the bin data and
            // CheckAddrFmt is called, while the field's own value is left unset.
            if (String.IsNullOrEmpty(strField))
            {
                //地址較為特殊，有屬性方向會分解處理再塞回去
                wbinNewField.Street = strStreet;
                wbinNewField.city = strCity;
                wbinNewField.state = strState;
                wbinNewField.zip = strZip;
                wbinNewField.country = strCountry;
                wbinNewField.CheckAddrFmt();
            }
            else
            wsNewField.SetValue(strField);
            wsNewField.SetBinData(wbinNewField);

            if (SetField(ref wsNewField))
                return wsNewField;

            return null;
        }


        /// <summary>
        /// v7辨識回來disable黏貼
        /// </summary>
        /// <param name="aField">kernel辨識座標資訊</param>
        /// <param name="nType">kernel辨識型態</param>
        /// <param name="strField">v6xml內容</param>
        /// <param name="rUserDefine">內建六款自定義欄位</param>
        /// <returns></returns>
        public WSField AddFieldFromRecog(WSBinField aField, KernelID nType, WRECOG_CharSet rCharSet, string strField, List<WCUserDefine> rUserDefine)
        {
            // Maps a recognition result to a card field. The kernel type is converted with
            // PROP_WORK, so phones, emails, addresses and similar fields land in their office or
            // work category. Ordinary categories get the next free slot; custom ones need
            // rUserDefine to name the head. aField is modified: its WCID is overwritten with the
            // new field's ID.
            if (aField == null)
                return null;

            WCFieldCateID nCateID = GetFieldCateIDbyKernelID(nType, FieldProp.PROP_WORK);
            if ((nCateID == WCFieldCateID.NULL))
                return null;

            if ((nCateID != WCFieldCateID.User_Custom_Content) &&
                (nCateID != WCFieldCateID.User_Custom_Head))
            {
                WCFieldID cur_field_id = GetNewIDbyCate(nCateID);

                WSField wsNewField = new WSField(cur_field_id);
                aField.WCID = (ulong)cur_field_id;
                wsNewField.SetBinData(aField);
                wsNewField.SetValue(strField);
                if (SetField(ref wsNewField))
                    return wsNewField;

                return null;
            }

            // Custom path: kernel IDs 1–99 and 1001–1099 that no named case matches map to
            // User_Custom_Content. GetFieldSeqbyKernelID turns the ID into an index into
            // rUserDefine; for example, 1003 gives index 2. The content takes the next free slot,
            // and its head is written at the same sequence with the user-defined name. A missing
            // or unnamed entry returns null.
            if (rUserDefine == null || rUserDefine.Count == 0)
                return null;

            WCFieldID content_filed_id = GetNewIDbyCate(nCateID);
            int FieldSeq = WSField.GetFieldSeq(content_filed_id);
            int UserDefineIndex = GetFieldSeqbyKernelID(nType);

            if (UserDefineIndex < rUserDefine.Count)
            {
                string strCusName = rUserDefine[UserDefineIndex].Name;
                if (!String.IsNullOrEmpty(strCusName))
                {
                    WSField wsNewField = new WSField(content_filed_id);
                    aField.WCID = (ulong)content_filed_id;
                    wsNewField.SetBinData(aField);
                    wsNewField.SetValue(strField);

                    WCFieldID head_filed_id = WSField.GetFieldID(WCFieldCateID.User_Custom_Head, FieldSeq);
                    // SetFieldString writes the head. A head field that did not exist is created
                    // only for a non-empty name, which the check above guarantees.
                    SetFieldString(head_filed_id, strCusName);
                    if (SetField(ref wsNewField))
                    {
                        return wsNewField;
                    }
                }
            }
            else
                return null;
            return null;
        }
        #endregion

        /// <summary>
        /// Reverse of GetFieldCateIDbyKernelID. Category values 48 to 63 map arithmetically to
        /// kernel IDs 1 to 16; for example, 50 gives 3. Otherwise every KernelID and FieldProp pair
        /// is tried in declaration order and the first that yields nCateID wins, so a category
        /// reachable from several kernel IDs returns the earliest. Categories never produced fall
        /// back by share group.
        /// </summary>
        public static KernelID GetKernelIDbyFieldCateID(WCFieldCateID nCateID)
        {
            int nKernelCount = Enum.GetValues(typeof(KernelID)).Length;

            if ((int)nCateID >= 48 && (int)nCateID <= 63)
            {
                return (KernelID)((int)nCateID - 48 + 1);
            }
            else
            {
                for (int i = 0; i < nKernelCount; i++)
                {
                    KernelID nKernelID = (KernelID)Enum.GetValues(typeof(KernelID)).GetValue(i);
                    for (int j = Enum.GetValues(typeof(FieldProp)).Length, k = 0; k < j; k++)
                    {
                        FieldProp nFieldProp = (FieldProp)Enum.GetValues(typeof(FieldProp)).GetValue(k);

                        WCFieldCateID nCurrCateID = GetFieldCateIDbyKernelID(nKernelID, nFieldProp);
                        if (nCurrCateID == nCateID)
                        {
                            return nKernelID;
                        }
                    }
                }

                SHARE_GROUP shareGroup = GetShareGroupByCateID(nCateID);
                switch (shareGroup)
                {
                    case SHARE_GROUP.SG_ADDRESS:
                        return KernelID.ICR_ADDRESS;
                    case SHARE_GROUP.SG_EMAIL:
                        return KernelID.ICR_EMAIL;
                    case SHARE_GROUP.SG_IMS:
                        // IM categories split in two: the listed ones map to the Skype kernel ID,
                        // and everything else, including the Msn, Yahoo and Google Talk cases,
                        // maps to the messenger ID.
                        switch (nCateID)
                        {
                            case WCFieldCateID.Skype:
                            case WCFieldCateID.QQ:
                            case WCFieldCateID.ICQ:
                            case WCFieldCateID.Jabber:
                            case WCFieldCateID.AIM:
                            case WCFieldCateID.GADU_GADU:
                            case WCFieldCateID.Other_IM:
                                return KernelID.ID_BCR_SKYPE;
                            case WCFieldCateID.Msn:
                            case WCFieldCateID.YahooMessage:
                            case WCFieldCateID.Google_Talk:
                            default:
                                return KernelID.ID_BCR_MESSENGER;
                        }
                    case SHARE_GROUP.SG_PHONE:
                        return KernelID.ICR_PHONE;
                    case SHARE_GROUP.SG_WEB:
                        return KernelID.ICR_HOMEPAGE;
                default:
                        return KernelID.ICR_OTHERS;
                }
            }
        }

        /// <summary>
        /// Reverse lookup through GetKernelLangIDbyRecogID, skipping PP_CHARSET_CHINESE_AUTO and
        /// PP_NULL. Several charsets can map to one language, since any charset not listed in that
        /// switch maps to B5_LANG, and the earliest in declaration order is returned. No match
        /// gives PP_CHARSET_ENGLISH_AUTO.
        /// </summary>
        public static WRECOG_CharSet GetRecogIDbyKernelLangID(KernelLangID KID)
        {
            int nRecogCount = Enum.GetValues(typeof(WRECOG_CharSet)).Length;
            for (int i = 0; i < nRecogCount; i++)
            {
                WRECOG_CharSet rcs = (WRECOG_CharSet)Enum.GetValues(typeof(WRECOG_CharSet)).GetValue(i);
                if (rcs == WRECOG_CharSet.PP_CHARSET_CHINESE_AUTO || rcs == WRECOG_CharSet.PP_NULL)
                    continue;
                if (GetKernelLangIDbyRecogID(rcs) == KID)
                    return rcs;
            }
            return WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO;
        }
        public static KernelLangID GetKernelLangIDbyRecogID(WRECOG_CharSet wcs)
        {
            // Charsets not listed in the switch keep this initial B5_LANG.
            KernelLangID kl = KernelLangID.B5_LANG;
            switch (wcs)
            {
                case WRECOG_CharSet.PP_CHARSET_CHINESE_HK:
                    kl = KernelLangID.HK_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_CHINESE_PRC:
                    kl = KernelLangID.GB_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN:
                    kl = KernelLangID.B5_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_CZECH:
                    kl = KernelLangID.CZ_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_DANISH_AUTO:
                    kl = KernelLangID.DK_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_DUTCH_AUTO:
                    kl = KernelLangID.NL_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO:
                    kl = KernelLangID.EN_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_FINNISH_AUTO:
                    kl = KernelLangID.FI_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_FRENCH_AUTO:
                    kl = KernelLangID.FR_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_GERMAN_AUTO:
                    kl = KernelLangID.DE_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_GREEK:
                    kl = KernelLangID.GR_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_HUNGARIAN_AUTO:
                    kl = KernelLangID.HU_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_ITALIAN_AUTO:
                    kl = KernelLangID.IT_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_JAPANESE:
                    kl = KernelLangID.JP_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_KOREAN:
                    kl = KernelLangID.KS_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_NORWEGIAN_AUTO:
                    kl = KernelLangID.NO_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_POLISH_AUTO:
                    kl = KernelLangID.PL_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_AUTO:
                    kl = KernelLangID.PT_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_BRAZIL:
                    kl = KernelLangID.BR_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_RUSSIAN:
                    kl = KernelLangID.RU_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SLOVAK:
                    kl = KernelLangID.SK_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SPANISH_AUTO:
                    kl = KernelLangID.ES_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SPANISH_MEXICO:
                    kl = KernelLangID.MX_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_SWEDISH_AUTO:
                    kl = KernelLangID.SE_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_TURKISH_AUTO:
                    kl = KernelLangID.TR_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_ARABIC:
                    kl = KernelLangID.AE_LANG;
                    break;
                case WRECOG_CharSet.PP_CHARSET_THAILAND:
                    kl = KernelLangID.TH_LANG;
                    break;
            }
            return kl;
        }

        /// <summary>
        /// Turns a kernel ID into a zero-based index: IDs 1–99 subtract 1, IDs 1001–1099 subtract
        /// 1001, and anything else gives 0. Example: 1005 gives 4, and 7 gives 6.
        /// </summary>
        public static int GetFieldSeqbyKernelID(KernelID nKernelID)
        {
            int iNewIndex = 0;
            if ((int)nKernelID >= 1 && (int)nKernelID <= 99)
            {
                iNewIndex = (int)nKernelID - 1;
            }
            if ((int)nKernelID >= 1001 && (int)nKernelID <= 1099)
            {
                iNewIndex = (int)nKernelID - 1001;
            }
            return iNewIndex;
        }
        /// <summary>
        /// Maps a kernel ID plus a property to a field category. For address, phone, fax, email and
        /// web, the property picks the variant. The default label sits with the work case, so
        /// unlisted properties land on the office category. Unlisted IDs in 1–99 or 1001–1099
        /// become User_Custom_Content, and anything else gives NULL.
        /// </summary>
        public static WCFieldCateID GetFieldCateIDbyKernelID(KernelID nKernelID, FieldProp nProp)
        {
            WCFieldCateID nFieldCateID = WCFieldCateID.NULL;
            switch (nKernelID)
            {
                case KernelID.ICR_NAME:
                    nFieldCateID = WCFieldCateID.Name;
                    break;
                case KernelID.ICR_FIRST_NAME:
                    nFieldCateID = WCFieldCateID.First_Name;
                    break;
                case KernelID.ICR_LAST_NAME:
                    nFieldCateID = WCFieldCateID.Last_Name;
                    break;
                case KernelID.ICR_POSITION:
                    nFieldCateID = WCFieldCateID.Position;
                    break;
                case KernelID.ICR_ENG_NAME:
                    nFieldCateID = WCFieldCateID.Name;
                    break;
                case KernelID.ICR_ENG_POSITION:
                    nFieldCateID = WCFieldCateID.Position;
                    break;
                case KernelID.ICR_ENG_COMPANY:
                    nFieldCateID = WCFieldCateID.Company;
                    break;
                case KernelID.ICR_ENG_ADDRESS:
                    switch (nProp)
                    {
                        case FieldProp.PROP_WORK:
                        case FieldProp.PROP_DIRECT:
                        case FieldProp.PROP_MAIN:
                        default:
                            nFieldCateID = WCFieldCateID.Office_Address;
                            break;
                        case FieldProp.PROP_HOME:
                            nFieldCateID = WCFieldCateID.Home_Address;
                            break;
                        case FieldProp.PROP_OTHER:
                            nFieldCateID = WCFieldCateID.Other_Address;
                            break;
                    }
                    break;
                case KernelID.ICR_COMPANY:
                    nFieldCateID = WCFieldCateID.Company;
                    break;
                case KernelID.ICR_ADDRESS:
                    switch (nProp)
                    {
                        case FieldProp.PROP_WORK:
                        case FieldProp.PROP_DIRECT:
                        case FieldProp.PROP_MAIN:
                        default:
                            nFieldCateID = WCFieldCateID.Office_Address;
                            break;
                        case FieldProp.PROP_HOME:
                            nFieldCateID = WCFieldCateID.Home_Address;
                            break;
                        case FieldProp.PROP_OTHER:
                            nFieldCateID = WCFieldCateID.Other_Address;
                            break;
                    }
                    break;
                case KernelID.ICR_PHONE:
                    switch (nProp)
                    {
                        // For phones, PROP_MAIN is the only property that gives Company_Main_TEL.
                        case FieldProp.PROP_MAIN:
                            nFieldCateID = WCFieldCateID.Company_Main_TEL;
                            break;
                        case FieldProp.PROP_WORK:
                        case FieldProp.PROP_DIRECT:
                        default:
                            nFieldCateID = WCFieldCateID.Office_TEL;
                            break;
                        case FieldProp.PROP_HOME:
                            nFieldCateID = WCFieldCateID.Home_TEL;
                            break;
                        case FieldProp.PROP_OTHER:
                            nFieldCateID = WCFieldCateID.Other_TEL;
                            break;
                    }
                    break;
                case KernelID.ICR_FAX:
                    switch (nProp)
                    {
                        case FieldProp.PROP_HOME:
                            nFieldCateID = WCFieldCateID.Home_FAX;
                            break;
                        case FieldProp.PROP_WORK:
                        case FieldProp.PROP_DIRECT:
                        case FieldProp.PROP_MAIN:
                        default:
                            nFieldCateID = WCFieldCateID.Office_FAX;
                            break;
                    }
                    break;
                case KernelID.ICR_BBCALL:
                    nFieldCateID = WCFieldCateID.Pager;
                    break;
                case KernelID.ICR_MOBILE:
                    nFieldCateID = WCFieldCateID.Mobile;
                    break;
                case KernelID.ICR_EMAIL:
                    switch (nProp)
                    {
                        case FieldProp.PROP_HOME:
                            nFieldCateID = WCFieldCateID.Home_Email;
                            break;
                        case FieldProp.PROP_OTHER:
                            nFieldCateID = WCFieldCateID.Other_Email;
                            break;
                        case FieldProp.PROP_WORK:
                        case FieldProp.PROP_DIRECT:
                        case FieldProp.PROP_MAIN:
                        default:
                            nFieldCateID = WCFieldCateID.Office_Email;
                            break;
                    }
                    break;
                case KernelID.ICR_COMPANYNO:
                    nFieldCateID = WCFieldCateID.Corpate_Number;
                    break;
                case KernelID.ICR_HOMEPAGE:
                    switch (nProp)
                    {
                        case FieldProp.PROP_HOME:
                            nFieldCateID = WCFieldCateID.Home_Web;
                            break;
                        case FieldProp.PROP_OTHER:
                            nFieldCateID = WCFieldCateID.Other_Web;
                            break;
                        case FieldProp.PROP_WORK:
                        case FieldProp.PROP_DIRECT:
                        case FieldProp.PROP_MAIN:
                        default:
                            nFieldCateID = WCFieldCateID.Office_Web;
                            break;
                    }
                    break;
                case KernelID.ID_BCR_MESSENGER:
                    nFieldCateID = WCFieldCateID.Msn;
                    break;
                case KernelID.ID_BCR_SKYPE:
                    nFieldCateID = WCFieldCateID.Skype;
                    break;
                case KernelID.ICR_DEPARTMENT:
                    nFieldCateID = WCFieldCateID.Department;
                    break;
                case KernelID.ICR_ENG_DEPARTMENT:
                    nFieldCateID = WCFieldCateID.Department;
                    break;
                case KernelID.ID_BCR_ENG_SURNAME:
                    nFieldCateID = WCFieldCateID.Last_Name;
                    break;
                case KernelID.ID_BCR_ENG_1STNAME:
                    nFieldCateID = WCFieldCateID.First_Name;
                    break;
                case KernelID.ID_BCR_ENG_MiddleNAME:
                    nFieldCateID = WCFieldCateID.Middle_Name;
                    break;

                default:
                    {
                        if ((int)nKernelID >= 1 && (int)nKernelID <= 99)
                        {
                            nFieldCateID = WCFieldCateID.User_Custom_Content;
                        }
                        else if ((int)nKernelID >= 1001 && (int)nKernelID <= 1099)
                        {
                            nFieldCateID = WCFieldCateID.User_Custom_Content;
                        }
                    }
                    break;
            }
            return nFieldCateID;
        }
#endregion

#region otherFun

        /// <summary>
        /// Stores the number and extension joined by '#'. Example: "5550100" and "12" give
        /// "5550100#12"; an empty extension still leaves a trailing '#'.
        /// </summary>
        public void SetPhoneFieldString(WCFieldID fid, string strPhonePure, string strExt)
        {
            string strValue = strPhonePure + "#" + strExt;
            SetFieldString(fid, strValue);
        }

        /// <summary>
        /// An existing field is overwritten, even with an empty or null value. A missing one is
        /// created only for a non-empty value, so clearing never creates empty fields.
        /// </summary>
        public void SetFieldString(WCFieldID fid, string strValue)
        {
            WSField wf = GetField(fid);
            if (wf != null)
            {
                wf.SetValue(strValue);
            }
            else
            {
                if (!String.IsNullOrEmpty(strValue))
                {
                    wf = new WSField(fid);
                    wf.SetValue(strValue);
                    SetField(ref wf);
                }
            }
        }

        /// <summary>
        /// Routes a field into the container for its category's share group. Null, NULLFIELD,
        /// category-group and unrouted IDs return false; otherwise the container's own result is
        /// returned. The field is passed by ref so the container may store or swap the instance.
        /// GetField and RemoveFieldByFieldID use the same routing and must stay in step.
        /// </summary>
        public bool SetField(ref WSField rField)
        {
            if (rField == null)
                return false;
            if (rField.GetID() == WCFieldID.NULLFIELD)
                return false;

            WCFieldID fid = rField.GetID();
            bool bRet = false;
            SHARE_GROUP sg = GetShareGroupByCateID(WSField.GetCateID(fid));
            switch (sg)
            {
                case SHARE_GROUP.SG_NAME:
                    bRet = m_NameGroups.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_COMPANY:
                    bRet = m_nOrganizations.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_PHONE:
                    bRet = m_gsPhone.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_EMAIL:
                    bRet = m_gsEmail.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_WEB:
                    bRet = m_gsWeb.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_IMS:
                    bRet = m_gsIms.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_SOCIAL:
                    bRet = m_gsSocial.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_CATEGORY:
                    bRet = false;
                    break;
                case SHARE_GROUP.SG_DATE:
                    bRet = m_gsDate.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_SHA1:
                    bRet = m_SHA1.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_USERDEFINE:
                    bRet = m_UserDefine.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_USERCUSTOM:
                    bRet = m_UserCustomGroups.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_NORMAL:
                    bRet = m_rNormalField.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_ADDRESS:
                    bRet = m_gsAddr.SetField(ref rField);
                    break;
                case SHARE_GROUP.SG_IMAGEFILE:
                    bRet = m_gfPic.SetField(ref rField);
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// With bCheckExist false, a new empty field is passed to SetField even if one with this ID
        /// already exists.
        /// </summary>
        private void CreateField(WCFieldID fID, bool bCheckExist = false)
        {
            if (bCheckExist)
            {
                WSField wf = GetField(fID);
                if (wf == null)
                {
                    WSField wfNew = new WSField(fID);
                    SetField(ref wfNew);
                }
            }
            else
            {
                WSField wfNew = new WSField(fID);
                SetField(ref wfNew);
            }
        }

        /// <summary>
        /// Unrouted IDs and category-group IDs return false.
        /// </summary>
        public bool RemoveFieldByFieldID(WCFieldID fID)
        {
            SHARE_GROUP sg = GetShareGroupByCateID(WSField.GetCateID(fID));
            bool bRet = false;
            switch (sg)
            {
                case SHARE_GROUP.SG_NAME:
                    bRet = m_NameGroups.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_COMPANY:
                    bRet = m_nOrganizations.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_PHONE:
                    bRet = m_gsPhone.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_EMAIL:
                    bRet = m_gsEmail.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_WEB:
                    bRet = m_gsWeb.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_IMS:
                    bRet = m_gsIms.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_SOCIAL:
                    bRet = m_gsSocial.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_DATE:
                    bRet = m_gsDate.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_SHA1:
                    bRet = m_SHA1.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_USERDEFINE:
                    bRet = m_UserDefine.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_USERCUSTOM:
                    bRet = m_UserCustomGroups.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_NORMAL:
                    bRet = m_rNormalField.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_ADDRESS:
                    bRet = m_gsAddr.RemoveField(fID);
                    break;
                case SHARE_GROUP.SG_IMAGEFILE:
                    bRet = m_gfPic.RemoveField(fID);
                    break;
            }
            return bRet;
        }

        /// <summary>
        /// Clears every group. bClearID false keeps Card_ID and Crt_Time; bWithImageField false
        /// keeps the image-name fields and the side type and length. Unlike the four-flag overload,
        /// this one also clears the SHA1 fields. InitBasicField(false, false) then recreates the
        /// basic fields without a new ID or times.
        /// </summary>
        public void ClearField(bool bWithImageField = true, bool bClearID = true)
        {
            m_gsPhone.ClearField();
            m_gsEmail.ClearField();
            m_gsWeb.ClearField();
            m_gsIms.ClearField();
            m_gsAddr.ClearField();
            m_gsSocial.ClearField();

            // The keep list works by category in the normal store: listed categories survive
            // Clear, and everything else there is removed.
            List<WCFieldCateID> rKeepCateID = new List<WCFieldCateID>();
            if (!bClearID)
            {
                rKeepCateID.Add(WCFieldCateID.Card_ID);
                rKeepCateID.Add(WCFieldCateID.Crt_Time);
            }
            if (!bWithImageField)
            {
                rKeepCateID.Add(WCFieldCateID.CardSideLength);
                rKeepCateID.Add(WCFieldCateID.CardSideType);
            }
            m_rNormalField.Clear(rKeepCateID, null);
            m_NameGroups.Clear();
            m_nOrganizations.Clear();
            m_UserDefine.Clear(null, null);
            m_UserCustomGroups.Clear();
            m_gsDate.ClearField();
            m_SHA1.ClearField();
            if (bWithImageField)
                m_gfPic.Clear(null, null);

            InitBasicField(false, false);
        }

        /// <summary>
        /// Removes only the selected image-name fields; files, sizes and timestamps are left alone.
        /// </summary>
        public void ClearImageField(bool bWithFrontImageField, bool bWithBackImageField, bool bWithLogoImageField)
        {
            if (bWithFrontImageField && bWithBackImageField && bWithLogoImageField)
                m_gfPic.Clear(null, null);
            else
            {
                if (bWithLogoImageField)
                {
                    m_gfPic.RemoveField(WCFieldID.Logo_Pic_Name);
                }
                if (bWithFrontImageField)
                {
                    m_gfPic.RemoveField(WCFieldID.Front_Pic_Name);
                    m_gfPic.RemoveField(WCFieldID.Front_Pic_Name_Thumb);
                    m_gfPic.RemoveField(WCFieldID.Front_Pic_Name_Google);
                }
                if (bWithBackImageField)
                {
                    m_gfPic.RemoveField(WCFieldID.Back_Pic_Name);
                    m_gfPic.RemoveField(WCFieldID.Back_Pic_Name_Thumb);
                    m_gfPic.RemoveField(WCFieldID.Back_Pic_Name_Google);
                }
            }
        }

        /// <summary>
        /// Per-image variant. For each image not being cleared, its size and both timestamps stay
        /// in the normal store and its name fields stay in the image store. The SHA1 fields are not
        /// cleared here.
        /// </summary>
        public void ClearField(bool bWithLogoImageField, bool bWithFrontImageField, bool bWithBackImageField, bool bClearID = true)
        {
            m_gsPhone.ClearField();
            m_gsEmail.ClearField();
            m_gsWeb.ClearField();
            m_gsIms.ClearField();
            m_gsSocial.ClearField();
            m_gsAddr.ClearField();

            List<WCFieldCateID> rKeepCateID = new List<WCFieldCateID>();
            List<WCFieldID> rKeepFieldID = new List<WCFieldID>();
            if (!bClearID)
            {
                rKeepCateID.Add(WCFieldCateID.Card_ID);
                rKeepCateID.Add(WCFieldCateID.Crt_Time);
            }
            if (!bWithFrontImageField)
            {
                rKeepFieldID.Add(WCFieldID.Front_CardHeight);
                rKeepFieldID.Add(WCFieldID.Front_Pic_Local_Mdy_Time);
                rKeepFieldID.Add(WCFieldID.Front_CardWidth);
                rKeepFieldID.Add(WCFieldID.Front_Pic_Web_Mdy_Time);
            }
            if (!bWithBackImageField)
            {
                rKeepFieldID.Add(WCFieldID.Back_CardHeight);
                rKeepFieldID.Add(WCFieldID.Back_Pic_Local_Mdy_Time);
                rKeepFieldID.Add(WCFieldID.Back_CardWidth);
                rKeepFieldID.Add(WCFieldID.Back_Pic_Web_Mdy_Time);
            }
            m_rNormalField.Clear(rKeepCateID, rKeepFieldID);
            m_NameGroups.Clear();
            m_nOrganizations.Clear();
            m_UserDefine.Clear(null, null);
            m_UserCustomGroups.Clear();
            m_gsDate.ClearField();

            if (bWithFrontImageField && bWithBackImageField && bWithLogoImageField)
                m_gfPic.Clear(null, null);
            else
            {
                if (bWithLogoImageField)
                {
                    m_gfPic.RemoveField(WCFieldID.Logo_Pic_Name);
                }
                if (bWithFrontImageField)
                {
                    m_gfPic.RemoveField(WCFieldID.Front_Pic_Name);
                    m_gfPic.RemoveField(WCFieldID.Front_Pic_Name_Thumb);
                    m_gfPic.RemoveField(WCFieldID.Front_Pic_Name_Google);
                }
                if (bWithBackImageField)
                {
                    m_gfPic.RemoveField(WCFieldID.Back_Pic_Name);
                    m_gfPic.RemoveField(WCFieldID.Back_Pic_Name_Thumb);
                    m_gfPic.RemoveField(WCFieldID.Back_Pic_Name_Google);
                }
            }
            InitBasicField(false, false);
        }

        /// <summary>
        /// Takes the zip from the address with the same sequence as fID. Index_Full_Name
        /// (Office_ZipCode) reads the office address, Index_Full_Name_Aaia (Home_ZipCode) the home
        /// address and Other_ZipCode the other address. Anything else gives "".
        /// </summary>
        public string GetZipCode(WCFieldID fID)
        {
            // The zip category and the address share the sequence from GetFieldSeq, so each zip
            // reads the address of the matching kind at the same position.
            string strZip = "";
            WCFieldCateID nCateID = WSField.GetCateID(fID);
            int iSeq = WSField.GetFieldSeq(fID);
            WCFieldID addrID;
            switch (nCateID)
            {
                case WCFieldCateID.Index_Full_Name:
                    {
                        addrID = WSField.GetFieldID(WCFieldCateID.Office_Address, iSeq);
                        WSField wf = m_gsAddr.GetField(addrID);
                        if (wf != null)
                            strZip = wf.ToZip;
                    }
                    break;
                case WCFieldCateID.Index_Full_Name_Aaia:
                    {
                        addrID = WSField.GetFieldID(WCFieldCateID.Home_Address, iSeq);
                        WSField wf = m_gsAddr.GetField(addrID);
                        if (wf != null)
                            strZip = wf.ToZip;
                    }
                    break;
                case WCFieldCateID.Other_ZipCode:
                    {
                        addrID = WSField.GetFieldID(WCFieldCateID.Other_Address, iSeq);
                        WSField wf = m_gsAddr.GetField(addrID);
                        if (wf != null)
                            strZip = wf.ToZip;
                    }
                    break;
            }
            return strZip;
        }

        /// <summary>
        /// Read side of the same routing as SetField. IDs whose category has no share group, or
        /// belongs to the category group, return null.
        /// </summary>
        public WSField GetField(WCFieldID fID)
        {
            SHARE_GROUP sg = GetShareGroupByCateID(WSField.GetCateID(fID));
            switch (sg)
            {
                case SHARE_GROUP.SG_NAME:
                    return m_NameGroups.GetField(fID);
                case SHARE_GROUP.SG_COMPANY:
                    return m_nOrganizations.GetField(fID);
                case SHARE_GROUP.SG_PHONE:
                    return m_gsPhone.GetField(fID);
                case SHARE_GROUP.SG_EMAIL:
                    return m_gsEmail.GetField(fID);
                case SHARE_GROUP.SG_WEB:
                    return m_gsWeb.GetField(fID);
                case SHARE_GROUP.SG_IMS:
                    return m_gsIms.GetField(fID);
                case SHARE_GROUP.SG_DATE:
                    return m_gsDate.GetField(fID);
                case SHARE_GROUP.SG_SHA1:
                    return m_SHA1.GetField(fID);
                case SHARE_GROUP.SG_SOCIAL:
                    return m_gsSocial.GetField(fID);
                case SHARE_GROUP.SG_USERDEFINE:
                    return m_UserDefine.GetField(fID);
                case SHARE_GROUP.SG_USERCUSTOM:
                    return m_UserCustomGroups.GetField(fID);
                case SHARE_GROUP.SG_NORMAL:
                    return m_rNormalField.GetField(fID);
                case SHARE_GROUP.SG_ADDRESS:
                    return m_gsAddr.GetField(fID);
                case SHARE_GROUP.SG_IMAGEFILE:
                    return m_gfPic.GetField(fID);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Field and the indexer below are aliases for GetField.
        /// </summary>
        public WSField Field(WCFieldID nID)
        {
            return GetField(nID);
        }

        public WSField this[WCFieldID fID]
        {
            get
            {
                return Field(fID);
            }
        }

#endregion

#region Compare Card

        public enum NameDepend
        {
            ND_FIRST_NAME = 1,
            ND_LAST_NAME,
            ND_NONE
        }

        /// <summary>
        /// Maps the name-order setting that applies to the first name entry (Asian or not) to a
        /// NameDepend. No names, or a setting other than first-last or last-first, gives ND_NONE.
        /// </summary>
        private NameDepend GetNameDepend()
        {
            if (Name.Count > 0)
            {
                NameDepend nd = NameDepend.ND_NONE;
                if (Name[0].IsNameBelongAsia())
                {
                    switch (XGlobalStorage.GetGlobalX().AsiaFullNameArray)
                    {
                        case XGlobalStorage.NAME_ARRAY.NA_FL:
                            nd = NameDepend.ND_FIRST_NAME;
                            break;
                        case XGlobalStorage.NAME_ARRAY.NA_LF:
                            nd = NameDepend.ND_LAST_NAME;
                            break;
                    }
                }
                else
                {
                    switch (XGlobalStorage.GetGlobalX().unAsiaFullNameArray)
                    {
                        case XGlobalStorage.NAME_ARRAY.NA_FL:
                            nd = NameDepend.ND_FIRST_NAME;
                            break;
                        case XGlobalStorage.NAME_ARRAY.NA_LF:
                            nd = NameDepend.ND_LAST_NAME;
                            break;
                    }
                }
                return nd;
            }
            else
                return NameDepend.ND_NONE;
        }

#endregion

#region Index

        public enum IndexFieldType
        {
            IFT_FirstName = 0,
            IFT_LastName,
            IFT_FullName,
            IFT_Company
        }

        public enum IndexFiledSettingType
        {
            IFST_Name = 0,
            IFST_Company
        }

        /// <summary>
        /// Checks whether this card's index bucket for the given script equals strkey, ignoring
        /// case. IFT_FullName reaches the name branch through the default mapping in the second
        /// GetIndexBelong overload.
        /// </summary>
        public bool IsBelongIndex(IndexFiledSettingType ifst,
                                    IndexMarkSign ims,
                                    string strkey)
        {
            switch (ifst)
            {
                case IndexFiledSettingType.IFST_Name:
                    {
                        string strName;
                        strName = GetIndexBelong(ims, IndexFieldType.IFT_FullName);
                        if (strName.ToUpper() == strkey.ToUpper())
                            return true;

                        return false;
                    }
                case IndexFiledSettingType.IFST_Company:
                    {
                        string strCompany;
                        strCompany = GetIndexBelong(ims, IndexFieldType.IFT_Company);
                        if (strCompany.ToUpper() == strkey.ToUpper())
                            return true;

                        break;
                    }
            }
            return false;
        }

        /// <summary>
        /// Picks which stored index string to read and extracts the script's value with
        /// FindIndexValue. Company reads Index_Company. Names follow the global ordering for the
        /// first entry's script: first-last prefers Index_FirstName when First_Name1 is set,
        /// last-first prefers Index_LastName when Last_Name1 is set, and each falls back to the
        /// other. With the Swedish W-as-V option, a "W" bucket becomes "V".
        /// </summary>
        public string GetIndexBelong(IndexMarkSign ims,
                                     IndexFiledSettingType ifst)
        {
            // "#" is the catch-all bucket, returned when there is no name or no stored index.
            string Fieldkey = null;
            string retString = "#";
            switch (ifst)
            {
                case IndexFiledSettingType.IFST_Company:
                    {
                        Fieldkey = GetFieldString(WCFieldID.Index_Company);
                        retString = FindIndexValue(ims, Fieldkey);

                        if (ims == IndexMarkSign.IMS_SWEDISH && XGlobalStorage.GetGlobalX().IsWsortAsV)
                        {
                            if (retString == "W")
                                retString = "V";
                        }
                        break;
                    }
                case IndexFiledSettingType.IFST_Name:
                    {
                        if (Name.Count > 0)
                        {
                            if (Name[0].IsNameBelongAsia())
                            {
                                switch (XGlobalStorage.GetGlobalX().AsiaFullNameArray)
                                {
                                    case XGlobalStorage.NAME_ARRAY.NA_FL:
                                        {
                                            string firstName;
                                            firstName = GetFieldString(WCFieldID.First_Name1);
                                            if (!String.IsNullOrEmpty(firstName))
                                            {
                                                Fieldkey = GetFieldString(WCFieldID.Index_FirstName);
                                            }
                                            else
                                                Fieldkey = GetFieldString(WCFieldID.Index_LastName);
                                        }
                                        break;
                                    case XGlobalStorage.NAME_ARRAY.NA_LF:
                                        {
                                            string lastName;
                                            lastName = GetFieldString(WCFieldID.Last_Name1);
                                            if (!String.IsNullOrEmpty(lastName))
                                            {
                                                Fieldkey = GetFieldString(WCFieldID.Index_LastName);
                                            }
                                            else
                                                Fieldkey = GetFieldString(WCFieldID.Index_FirstName);
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                switch (XGlobalStorage.GetGlobalX().unAsiaFullNameArray)
                                {
                                    case XGlobalStorage.NAME_ARRAY.NA_FL:
                                        {
                                            string firstName;
                                            firstName = GetFieldString(WCFieldID.First_Name1);
                                            if (!String.IsNullOrEmpty(firstName))
                                            {
                                                Fieldkey = GetFieldString(WCFieldID.Index_FirstName);
                                            }
                                            else
                                                Fieldkey = GetFieldString(WCFieldID.Index_LastName);
                                        }
                                        break;
                                    case XGlobalStorage.NAME_ARRAY.NA_LF:
                                        {
                                            string lastName;
                                            lastName = GetFieldString(WCFieldID.Last_Name1);
                                            if (!String.IsNullOrEmpty(lastName))
                                            {
                                                Fieldkey = GetFieldString(WCFieldID.Index_LastName);
                                            }
                                            else
                                                Fieldkey = GetFieldString(WCFieldID.Index_FirstName);
                                            break;
                                        }
                                }
                            }
                            if (!String.IsNullOrEmpty(Fieldkey))
                            {
                                retString = FindIndexValue(ims, Fieldkey);

                                if (ims == IndexMarkSign.IMS_SWEDISH && XGlobalStorage.GetGlobalX().IsWsortAsV)
                                {
                                    if (retString == "W")
                                        retString = "V";
                                }
                            }
                            else retString = "#";
                        }

                        break;
                    }
            }
            return retString;

        }
        /// <summary>
        /// Company maps to the company setting. Every other field type, including last and full
        /// name, maps to the name setting.
        /// </summary>
        public string GetIndexBelong(IndexMarkSign ims,
                                        IndexFieldType ift)
        {
            IndexFiledSettingType ifst;
            switch (ift)
            {
                case IndexFieldType.IFT_Company:
                    ifst = IndexFiledSettingType.IFST_Company;
                    break;
                case IndexFieldType.IFT_FirstName:
                default:
                    ifst = IndexFiledSettingType.IFST_Name;
                    break;
            }
            return GetIndexBelong(ims, ifst);
        }

        public enum IndexMarkSign
        {
            IMS_ENGLISH = 1,
            IMS_ZY = 2,
            IMS_STOKE = 3,
            IMS_HANPAN = 4,
            IMS_KOREAN = 5,
            IMS_JAPAN = 6,
            IMS_SWEDISH = 7,
            IMS_THAI = 8
        }

        static string FindIndexValue(IndexMarkSign ims, string strField)
        {
            int iStart = strField.IndexOf(GetIndexMakeSignString(ims));
            if (iStart < 0)
                return "#";
            int iEnd = strField.IndexOf('@', iStart + 1);
            if (iEnd < 0)
                iEnd = strField.Length;

            return strField.Substring(iStart + 2, iEnd - iStart - 2);
        }

        /// <summary>
        /// Unknown values fall back to the English marker.
        /// </summary>
        public static string GetIndexMakeSignString(IndexMarkSign pms)
        {
            switch (pms)
            {
                case IndexMarkSign.IMS_ENGLISH:
                    return "@E";
                case IndexMarkSign.IMS_HANPAN:
                    return "@H";
                case IndexMarkSign.IMS_JAPAN:
                    return "@J";
                case IndexMarkSign.IMS_ZY:
                    return "@Z";
                case IndexMarkSign.IMS_STOKE:
                    return "@S";
                case IndexMarkSign.IMS_KOREAN:
                    return "@K";
                case IndexMarkSign.IMS_SWEDISH:
                    return "@Å";
                case IndexMarkSign.IMS_THAI:
                    return "@ก";
            }
            return "@E";
        }
        /// <summary>
        /// The marker plus '#', the bucket for names that no script rule can place.
        /// </summary>
        public static string GetIndexOther(IndexMarkSign pms)
        {
            return GetIndexMakeSignString(pms) + "#";
        }

        private static string GetIndex(IndexMarkSign pms,
                                       string strName,
                                       bool bCompany)
        {
            switch (pms)
            {
                case IndexMarkSign.IMS_ENGLISH:
                    {
                        if (!String.IsNullOrEmpty(strName))
                        {
                            char cc = strName.ToUpper()[0];
                            if (cc >= 65 && cc <= 90)
                            {
                                return GetIndexMakeSignString(pms) + cc.ToString();
                            }
                        }

                        return GetIndexOther(pms);
                    }
                case IndexMarkSign.IMS_ZY:
                    {
                        if (!String.IsNullOrEmpty(strName))
                        {
                            int iPronuCount = 0;
                            String strTone = Phonetic.GetZhuyin(strName, out iPronuCount);
                            if (!string.IsNullOrEmpty(strTone))
                            {
                                if (strTone.Length == 1)
                                {
                                    if (Phonetic.IsBelongZuhyin(strTone[0]))
                                    {
                                        return GetIndexMakeSignString(pms) + strTone;
                                    }
                                    else
                                        return GetIndexOther(pms);
                                }
                            }
                        }

                        return GetIndexOther(pms);
                    }
                case IndexMarkSign.IMS_STOKE:
                    {
                        if (!String.IsNullOrEmpty(strName))
                        {
                            int iStroke = Phonetic.GetStrokes(strName);
                            if (iStroke >= 0 && iStroke < 100)
                            {
                                if (Phonetic.IsBelongStoke(iStroke.ToString()))
                                    return GetIndexMakeSignString(pms) + iStroke.ToString();
                                else
                                    return GetIndexOther(pms);
                            }
                        }

                        return GetIndexOther(pms);
                    }
                // Names starting with a Latin letter go straight to '#' here, leaving them to the
                // English bucket. Otherwise a single-letter Hanpin reading gives the bucket.
                case IndexMarkSign.IMS_HANPAN:
                    {
                        int iStroke = 0;
                        if (!String.IsNullOrEmpty(strName))
                        {
                            char cc = strName.ToUpper()[0];
                            if (cc >= 65 && cc <= 90)
                            {
                                return GetIndexOther(pms);
                            }

                            string sHan = Phonetic.GetHanpin(strName, out iStroke);
                            if (!string.IsNullOrEmpty(sHan))
                            {
                                if (sHan.Length == 1)
                                {
                                    return GetIndexMakeSignString(pms) + sHan.ToUpper();
                                }
                            }
                            else
                            {
                                char cc2 = strName.ToUpper()[0];
                                if (cc2 >= 65 && cc2 <= 90)
                                {
                                    return GetIndexMakeSignString(pms) + cc2.ToString();
                                }
                            }
                        }
                        return GetIndexOther(pms);
                    }
                case IndexMarkSign.IMS_JAPAN:
                    {
                        if (!String.IsNullOrEmpty(strName))
                        {
                            List<String> sPronu = Phonetic.ConvertToPhonetic(strName, Phonetic.Phonetic_Lang.HIRAGANA, bCompany);
                            string strCon = null;
                            if (sPronu.Count > 0)
                            {
                                strCon = sPronu[0];
                            }
                            if (!string.IsNullOrEmpty(strCon))
                            {
                                char cc;
                                if (Phonetic.IsBelongJAPAN_HIRAGANA(strCon[0], out cc))
                                    return GetIndexMakeSignString(pms) + cc.ToString();
                                GetIndexOther(pms);
                            }
                        }
                        return GetIndexOther(pms);
                    }
                case IndexMarkSign.IMS_KOREAN:
                    {
                        if (!String.IsNullOrEmpty(strName))
                        {
                            int iCount = 0;
                            string strKoAJ = Phonetic.GetHangulJamo(strName, out iCount);
                            if (!string.IsNullOrEmpty(strKoAJ))
                            {
                                if (Phonetic.IsBelongJamo(strKoAJ[0]))
                                    return GetIndexMakeSignString(pms) + strKoAJ[0].ToString();
                                else
                                    return GetIndexOther(pms);
                            }
                        }
                        return GetIndexOther(pms);
                    }
                case IndexMarkSign.IMS_SWEDISH:
                    {

                        if (!String.IsNullOrEmpty(strName))
                        {
                            int iCount;
                            string sSwedish = Phonetic.GetSwedishIndex(strName, out iCount);
                            if (iCount>=0 && !string.IsNullOrEmpty(sSwedish))
                            {
                                return GetIndexMakeSignString(pms) + sSwedish;
                            }
                        }
                        return GetIndexOther(pms);
                    }
                case IndexMarkSign.IMS_THAI:
                    {
                            if (!String.IsNullOrEmpty(strName))
                            {
                                int iCount;
                                string sThai = Phonetic.GetThaiIndex(strName, out iCount);
                                if (iCount >= 0 && !string.IsNullOrEmpty(sThai))
                                {
                                    return GetIndexMakeSignString(pms) + sThai;
                                }
                            }
                            return GetIndexOther(pms);
                    }
            }
            return GetIndexOther(pms);
        }

        // Name or Company
        string MakeIndexString(string strName, bool bCompany)
        {
            // Concatenates the buckets in a fixed order: English, strokes, Zhuyin, Hanpin, Korean,
            // Japanese, Swedish, Thai. UpdateIndexing relies on the Japanese marker's position
            // when it cuts the string.
            string Ret = GetIndex(IndexMarkSign.IMS_ENGLISH, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_STOKE, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_ZY, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_HANPAN, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_KOREAN, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_JAPAN, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_SWEDISH, strName, bCompany);
            Ret += GetIndex(IndexMarkSign.IMS_THAI, strName, bCompany);
            return Ret;
        }

        // 計算索引 ==> tá = @S1#@Z#@H#@K#@J#@E#2
        // player整合，根據字母模式，編不同字母時，將會有不同的index內容。
        public void UpdateIndexing()
        {
            // Rebuilds Index_FirstName, Index_LastName and Index_Company from the first name entry
            // with a first or last name and the first organization with a company. When a phonetic
            // reading exists, the string is cut just after "@J" and the Japanese bucket is
            // replaced by the hiragana of the reading's first character, or '#'. Swedish and Thai
            // follow "@J", so those markers are absent from such strings and FindIndexValue
            // returns "#" for them.
            bool bFound = false;
            string sIndex;
            string strName = "";
            string sCom = "";
            string upStr = "";
            int length = 0;
            Char value = '0';
            Boolean bKakana = false;

            if (Name.Count > 0)
            {
                for (int iNameCardIndex = 0; iNameCardIndex < Name.Count; iNameCardIndex++)
                {
                    if (!String.IsNullOrEmpty(Name[iNameCardIndex].FirstName) ||
                        !String.IsNullOrEmpty(Name[iNameCardIndex].LastName))
                    {

                        if (String.IsNullOrWhiteSpace(Name[iNameCardIndex].FirstNamePhonetic))
                        {
                            strName = Name[iNameCardIndex].FirstName;
                            sIndex = MakeIndexString(strName, false);
                        }
                        else
                        {
                            strName = Name[iNameCardIndex].FirstName;
                            sIndex = MakeIndexString(strName, false);

                            // Example: for "@EK@S#@Z#@H#@K#@JX@ÅK@ก#", IndexOf("@J") is 15 and
                            // Substring(0, 17) keeps "@EK@S#@Z#@H#@K#@J", to which the new
                            // Japanese bucket is appended.
                            length = sIndex.IndexOf("@J");
                            upStr = sIndex.Substring(0, length + 2);
                            sIndex = "";
                            sIndex = upStr;
                           
                            bKakana = Phonetic.IsBelongJAPAN_HIRAGANA(Name[iNameCardIndex].FirstNamePhonetic[0], out value);
                            if (bKakana)
                            {
                                upStr = value.ToString();
                            }
                            else
                            {
                                upStr = "#";
                            }
                            sIndex += upStr;
                        }
                        SetFieldString(WCFieldID.Index_FirstName, sIndex);  //設定first name的index
                       
                        if (String.IsNullOrWhiteSpace(Name[iNameCardIndex].LastNamePhonetic))
                        {
                            strName = Name[iNameCardIndex].LastName;
                            sIndex = MakeIndexString(strName, false);
                        }
                        else
                        {
                            strName = Name[iNameCardIndex].LastName;
                            sIndex = MakeIndexString(strName, false);

                            length = sIndex.IndexOf("@J");
                            upStr = sIndex.Substring(0, length + 2);
                            sIndex = "";
                            sIndex = upStr;
                            bKakana = Phonetic.IsBelongJAPAN_HIRAGANA(Name[iNameCardIndex].LastNamePhonetic[0], out value);
                            if (bKakana)
                            {
                                upStr = value.ToString();
                            }
                            else
                            {
                                upStr = "#";
                            }
                            sIndex += upStr;

                        }
                        SetFieldString(WCFieldID.Index_LastName, sIndex);   //設定last name的index
                        bFound = true;
                        break;
                    }
                }
            }
            if (bFound == false)
            {
                strName = null;
                // No entry had a usable name, so MakeIndexString(null) puts every script in its
                // '#' bucket and that string is stored for both name fields.
                sIndex = MakeIndexString(strName, false);
                SetFieldString(WCFieldID.Index_FirstName, sIndex); 
                SetFieldString(WCFieldID.Index_LastName, sIndex);   
            }

            bFound = false;
            if (Organization.Count > 0)
            {
                for (int iOrganizationCardIndex = 0; iOrganizationCardIndex < Organization.Count; iOrganizationCardIndex++)
                {
                    if (!String.IsNullOrEmpty(Organization[iOrganizationCardIndex].Company))
                    {

                        if (String.IsNullOrWhiteSpace(Organization[iOrganizationCardIndex].CompanyPhonetic))
                        {
                            sCom = Organization[iOrganizationCardIndex].Company;
                            // Company strings are built with bCompany true, so the Japanese
                            // reading follows the company conversion rules.
                            sIndex = MakeIndexString(sCom, true);
                        }
                        else
                        {
                            sCom = Organization[iOrganizationCardIndex].Company;
                            sIndex = MakeIndexString(sCom, true);

                            length = sIndex.IndexOf("@J");
                            upStr = sIndex.Substring(0, length + 2);
                            sIndex = "";
                            sIndex = upStr;
                            bKakana = Phonetic.IsBelongJAPAN_HIRAGANA(Organization[iOrganizationCardIndex].CompanyPhonetic[0], out value);
                            if (bKakana)
                            {
                                upStr = value.ToString();
                            }
                            else
                            {
                                upStr = "#";
                            }
                            sIndex += upStr;
                        }

                        SetFieldString(WCFieldID.Index_Company, sIndex);    //設定公司名稱的index
                        bFound = true;
                        break;
                    }
                }
            }
            if (bFound == false)
            {
                sCom = null;
                sIndex = MakeIndexString(sCom, true);
                SetFieldString(WCFieldID.Index_Company, sIndex);
            }
        }

        // 紀錄特殊轉換語系的欄位
        public void GeneralPhonetic()
        {
            // Overwrites the phonetic readings of every name and organization from their text.
            // When both Japanese and Korean display are on, the Korean pass runs second and its
            // readings win. An empty source text stores null, replacing any earlier reading.
            if (XGlobalStorage.GetGlobalX().IsDisplayJapanPhonetic)
            {
                Phonetic.Phonetic_Lang pLang = Phonetic.Phonetic_Lang.HIRAGANA;
                for (int i = 0; i < Name.Count; i++)
                {
                    WSNameGroup NewName = Name[i];
                    string strPhonetic = GetPhnetic(NewName.FirstName, pLang);
                    NewName.FirstNamePhonetic = strPhonetic;

                    strPhonetic = GetPhnetic(NewName.LastName, pLang);
                    NewName.LastNamePhonetic = strPhonetic;
                }
                for (int i = 0; i < Organization.Count; i++)
                {
                    WSOrgianGroup NewCompany = Organization[i];
                    string strPhonetic = GetPhnetic(NewCompany.Company, pLang, true);
                    NewCompany.CompanyPhonetic = strPhonetic;
                }
            }
            if (XGlobalStorage.GetGlobalX().IsDisplayKoreanPhonetic)
            {
                Phonetic.Phonetic_Lang pLang = Phonetic.Phonetic_Lang.HANGUL;
                for (int i = 0; i < Name.Count; i++)
                {
                    WSNameGroup NewName = Name[i];
                    string strPhonetic = GetPhnetic(NewName.FirstName, pLang);
                    NewName.FirstNamePhonetic = strPhonetic;

                    strPhonetic = GetPhnetic(NewName.LastName, pLang);
                    NewName.LastNamePhonetic = strPhonetic;
                }
                for (int i = 0; i < Organization.Count; i++)
                {
                    WSOrgianGroup NewCompany = Organization[i];
                    string strPhonetic = GetPhnetic(NewCompany.Company, pLang, true);
                    NewCompany.CompanyPhonetic = strPhonetic;
                }
            }
        }
        /// <summary>
        /// Returns the first candidate from ConvertToPhonetic, or null for empty input or when
        /// there are no candidates.
        /// </summary>
        private String GetPhnetic(String strInput, Phonetic.Phonetic_Lang lType, bool bCompany = false)
        {
            if (!String.IsNullOrEmpty(strInput))
            {
                List<String> sReturn = Phonetic.ConvertToPhonetic(strInput, lType, bCompany);
                if (sReturn != null)
                {
                    if (sReturn.Count > 0)
                        return sReturn[0];
                }
            }
            return null;
        }

        public void GeneralFullName()
        {
            // Writes three derived fields for each name entry at the same sequence. Name gets both
            // orderings (first-last and last-first) joined by a space, Name_Asia gets the Asian
            // full names the same way, and Pronu_Name gets NamePhonetic. Each write replaces the
            // field's bin data with a fresh one holding only the entry's side, so earlier
            // rectangles on these fields are dropped.
            for (int iIndex = 0; iIndex < Name.Count; iIndex++)
            {
                string strNameFL = Name[iIndex].GetFullName(false, XGlobalStorage.NAME_ARRAY.NA_FL);
                string strNameLF = Name[iIndex].GetFullName(false, XGlobalStorage.NAME_ARRAY.NA_LF);
                if (!String.IsNullOrEmpty(strNameFL) || !String.IsNullOrEmpty(strNameLF))
                {
                    string strName = strNameFL + " " + strNameLF;

                    WSField wsF = GetField(WSField.GetFieldID(WCFieldCateID.Name, iIndex));
                    if (wsF == null)
                    {
                        WSBinField sfStrSub1Info = new WSBinField();
                        sfStrSub1Info.Side = Name[iIndex].CardSide;

                        wsF = new WSField(WCFieldCateID.Name, iIndex, strName);
                        wsF.SetBinData(sfStrSub1Info);
                    }
                    else
                    {
                        WSBinField Old = new WSBinField();
                        Old.Side = Name[iIndex].CardSide;
                        wsF.SetValue(strName);
                        wsF.SetBinData(Old);
                    }
                    SetField(ref wsF);
                }
                strNameFL = Name[iIndex].GetFullName(true, XGlobalStorage.NAME_ARRAY.NA_FL);
                strNameLF = Name[iIndex].GetFullName(true, XGlobalStorage.NAME_ARRAY.NA_LF);
                if (!String.IsNullOrEmpty(strNameFL) || !String.IsNullOrEmpty(strNameLF))
                {
                    string strAsiaName = strNameFL + " " + strNameLF;

                    WSField wsFAsia = GetField(WSField.GetFieldID(WCFieldCateID.Name_Asia, iIndex));
                    if (wsFAsia == null)
                    {
                        WSBinField sfStrSub1Info = new WSBinField();
                        sfStrSub1Info.Side = Name[iIndex].CardSide;
                        wsFAsia = new WSField(WCFieldCateID.Name_Asia, iIndex, strAsiaName);
                        wsFAsia.SetBinData(sfStrSub1Info);
                    }
                    else
                    {
                        WSBinField Old = new WSBinField();
                        Old.Side = Name[iIndex].CardSide;
                        wsFAsia.SetValue(strAsiaName);
                        wsFAsia.SetBinData(Old);
                    }
                    SetField(ref wsFAsia);
                }
                if (!string.IsNullOrEmpty(Name[iIndex].NamePhonetic))
                {
                    WSField wsFPronu = GetField(WSField.GetFieldID(WCFieldCateID.Pronu_Name, iIndex));
                    if (wsFPronu == null)
                    {
                        wsFPronu = new WSField(WCFieldCateID.Pronu_Name, iIndex, Name[iIndex].NamePhonetic);
                        WSBinField Old = new WSBinField();
                        Old.Side = Name[iIndex].CardSide;
                        wsFPronu.SetBinData(Old);
                    }
                    else
                    {
                        WSBinField Old = new WSBinField();
                        Old.Side = Name[iIndex].CardSide;
                        wsFPronu.SetValue(Name[iIndex].NamePhonetic);
                        wsFPronu.SetBinData(Old);
                    }
                    SetField(ref wsFPronu);
                }
            }
        }

        /* 將NameGroup中的First與Last NameGroupXXXX,統一簡短空白字元
         */
        public void NormalizeName()
        {
            // string.Normalize() with no argument applies Unicode normalization form C, so
            // composed and decomposed forms of the same letters become identical.
            for (int iNameIndex = 0; iNameIndex < Name.Count; iNameIndex++)
            {
                if (!String.IsNullOrEmpty(Name[iNameIndex].FirstName))
                {
                    Name[iNameIndex].FirstName = Name[iNameIndex].FirstName.Normalize();
                }
                if (!String.IsNullOrEmpty(Name[iNameIndex].MiddleName))
                {
                    Name[iNameIndex].MiddleName = Name[iNameIndex].MiddleName.Normalize();
                }
                if (!String.IsNullOrEmpty(Name[iNameIndex].LastName))
                {
                    Name[iNameIndex].LastName = Name[iNameIndex].LastName.Normalize();
                }
            }
        }
        /// <summary>
        /// Strips U+FEFF, the zero-width no-break space also used as a byte order mark, from first,
        /// middle and last names.
        /// </summary>
        public void RemoveNameSpace()
        {
            char cF = (char)0xFEFF;
            for (int iNameIndex = 0; iNameIndex < Name.Count; iNameIndex++)
            {
                if (!string.IsNullOrEmpty(Name[iNameIndex].FirstName))
                {
                    if (Name[iNameIndex].FirstName.Contains(cF))
                        Name[iNameIndex].FirstName = Name[iNameIndex].FirstName.Replace(cF.ToString(), "");
                }
                if (!string.IsNullOrEmpty(Name[iNameIndex].MiddleName))
                {
                    if (Name[iNameIndex].MiddleName.Contains(cF))
                        Name[iNameIndex].MiddleName = Name[iNameIndex].MiddleName.Replace(cF.ToString(), "");
                }
                if (!string.IsNullOrEmpty(Name[iNameIndex].LastName))
                {
                    if (Name[iNameIndex].LastName.Contains(cF))
                        Name[iNameIndex].LastName = Name[iNameIndex].LastName.Replace(cF.ToString(), "");
                }
            }

        }
        /// <summary>
        /// Prepares the card for storage. Names are cleaned and normalized, FinialCard tidies the
        /// groups, and full-name fields and index strings are rebuilt. Every field's bin info is
        /// then serialized and joined with ';' into ExtraInfoBinary. RestoreExtraInfo splits on
        /// ';', so GetSerialString output must not contain that character. With no bin info
        /// anywhere, the field is set from null.
        /// </summary>
        public void PackExtraInfo()
        {
            // Remove first first byte of namegroup1(expect 0x0000-0xFFFF).
            RemoveNameSpace();
            NormalizeName();
            // Update Card
            FinialCard();
            GeneralFullName();
            // 作索引  need full name
            UpdateIndexing();
            // update extra info
            List<WCFieldID> wfOrg = new List<WCFieldID>();
            GetAllFieldID(ref wfOrg);
            List<WSBinField> localEx = new List<WSBinField>();
            String localString = null;
            foreach (WCFieldID wef in wfOrg)
            {
                WSField wfOrgOrg = GetField(wef);

                if (wfOrgOrg != null)
                {
                    WSBinField VDM = wfOrgOrg.GetBinInfo();
                    if (VDM != null)
                    {
                        localEx.Add(VDM);
                        if (localString == null)
                            localString = VDM.GetSerialString();
                        else
                            localString = localString + ";" + VDM.GetSerialString();
                    }
                }
            }
            WSField ExtraInfoWF = new WSField(WCFieldID.ExtraInfoBinary);
            ExtraInfoWF.SetValue(localString);
            SetField(ref ExtraInfoWF);
        }

        /// <summary>
        /// Reattaches bin info after loading. When ExtraInfoBinary is present, it is split on ';'
        /// and each segment is restored onto the field with that WCID; a bad segment is logged and
        /// skipped alone. Otherwise an XML-serialized List&lt;WSBinField&gt; in ExtraInfo is used.
        /// Fields that no longer exist are skipped, and CheckCardSide runs at the end.
        /// </summary>
        public void RestoreExtraInfo()
        {
            WSField ExtraInfoWF = Field(WCFieldID.ExtraInfoBinary);
            if (ExtraInfoWF != null)
            {
                string localString = ExtraInfoWF.ToString();
                if (!string.IsNullOrEmpty(localString))
                {
                    string[] pValList = localString.Split(';');
                    foreach (string pV in pValList)
                    {
                        try
                        {
                            WSBinField VExtra = new WSBinField();
                            if (VExtra.RestorefromSerialString(pV))
                            {
                                // The stored WCID is an unsigned long and is narrowed through int
                                // to look up the field.
                                WSField wf = GetField((WCFieldID)(int)VExtra.WCID);
                                if (wf != null)
                                {
                                    wf.SetBinData(VExtra);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj,
                                           "baseobject",
                                           LOG_LEVEL.LL_ERROR,
                                           "RestoreExtraInfo" + ex.Message);
                        }
                    }
                }
            }
            else
            {
                WSField ExtraWF = Field(WCFieldID.ExtraInfo);
                if (ExtraWF != null)
                {
                    string strExtraInfo = ExtraWF.ToString();
                    if (!string.IsNullOrEmpty(strExtraInfo))
                    {
                        try
                        {
                            System.Xml.Serialization.XmlSerializer xsExtra =
                                new System.Xml.Serialization.XmlSerializer(typeof(List<WSBinField>));
                            StringReader srReader = new StringReader(strExtraInfo);
                            List<WSBinField> VDMs = (List<WSBinField>)xsExtra.Deserialize(srReader);
                            srReader.Close();
                            foreach (WSBinField VEx in VDMs)
                            {
                                WSField wf = GetField((WCFieldID)(int)VEx.WCID);
                                if (wf != null)
                                {
                                    wf.SetBinData(VEx);
                                }
                            }
                            // Emptied only after every entry was applied without an exception, so
                            // the same XML is not applied twice; a failed parse leaves it in
                            // place.
                            ExtraWF.SetValue("");
                        }
                        catch (Exception ex)
                        {
                            WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj,
                                           "WSysCard",
                                           LOG_LEVEL.LL_ERROR,
                                           "LabelName" + ex.Message);
                        }
                    }
                }
            }
            CheckCardSide();
        }

#endregion otherFun

        /// <summary>
        /// Only CUF_INSTER_TO_DB is checked in detail: it needs a label other than LABEL_ZERO and a
        /// non-empty CardID. CUF_MODIFY_ALL_TO_DB is always valid, and every other use is invalid.
        /// </summary>
        public bool IsValidate()
        {
            switch (m_stUserFor)
            {
                case CARD_USE_FOR.CUF_INSTER_TO_DB:
                    if (LabelID == WCLabelID.LABEL_ZERO)
                        return false;
                    if (CardID.Length <= 0)
                        return false;
                    return true;
                case CARD_USE_FOR.CUF_MODIFY_ALL_TO_DB:
                    return true;
                case CARD_USE_FOR.CUF_GET_FROM_DB:
                    return false;
                default:
                    return false;
            }
        }
#endregion 功能型
        /// <summary>
        /// Scans every WCFieldCateID value and keeps those routed to sg; the result is in
        /// declaration order.
        /// </summary>
        public static List<WCFieldCateID> GetCateIDbyShareGroup(SHARE_GROUP sg)
        {
            List<WCFieldCateID> cloneFieldList = new List<WCFieldCateID>();
            for (int nMax = Enum.GetValues(typeof(WCFieldCateID)).Length, i = 0; i < nMax; i++)
            {
                WCFieldCateID wsCur = (WCFieldCateID)Enum.GetValues(typeof(WCFieldCateID)).GetValue(i);
                if (sg == GetShareGroupByCateID(wsCur))
                    cloneFieldList.Add(wsCur);
            }

            return cloneFieldList;
        }
        /// <summary>
        /// Central routing table for GetField, SetField and RemoveFieldByFieldID. A category
        /// missing here yields SG_NONE, so its fields can be neither stored nor read. Adding a
        /// category means adding it here and, for limits, in GetFieldCateMaxCount.
        /// </summary>
        public static SHARE_GROUP GetShareGroupByCateID(WCFieldCateID fCateID)
        {
            SHARE_GROUP sgGroup = SHARE_GROUP.SG_NONE;

            switch (fCateID)
            {
                case WCFieldCateID.Name:
                case WCFieldCateID.First_Name:
                case WCFieldCateID.Last_Name:
                case WCFieldCateID.Middle_Name:
                case WCFieldCateID.Pronu_First_Name:
                case WCFieldCateID.Pronu_Last_Name:
                case WCFieldCateID.Pronu_Name:
                case WCFieldCateID.Name_Asia:
                case WCFieldCateID.Prefix:
                case WCFieldCateID.Suffix:
                    sgGroup = SHARE_GROUP.SG_NAME;
                    break;
                case WCFieldCateID.Company:
                case WCFieldCateID.Position:
                case WCFieldCateID.Department:
                case WCFieldCateID.Pronu_Company:
                    sgGroup = SHARE_GROUP.SG_COMPANY;
                    break;
                case WCFieldCateID.Office_Address:
                case WCFieldCateID.Home_Address:
                case WCFieldCateID.Other_Address:
                    sgGroup = SHARE_GROUP.SG_ADDRESS;
                    break;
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
                    sgGroup = SHARE_GROUP.SG_PHONE;
                    break;
                case WCFieldCateID.Office_Email:
                case WCFieldCateID.Home_Email:
                case WCFieldCateID.Other_Email:
                    sgGroup = SHARE_GROUP.SG_EMAIL;
                    break;
                case WCFieldCateID.Office_Web:
                case WCFieldCateID.Home_Web:
                case WCFieldCateID.Other_Web:
                case WCFieldCateID.HomePage:
                case WCFieldCateID.Blog:
                case WCFieldCateID.PersonInfo:
                    sgGroup = SHARE_GROUP.SG_WEB;
                    break;
                case WCFieldCateID.Msn:
                case WCFieldCateID.Skype:
                case WCFieldCateID.QQ:
                case WCFieldCateID.YahooMessage:
                case WCFieldCateID.ICQ:
                case WCFieldCateID.Google_Talk:
                case WCFieldCateID.Jabber:
                case WCFieldCateID.AIM:
                case WCFieldCateID.GADU_GADU:
                case WCFieldCateID.Other_IM:
                    sgGroup = SHARE_GROUP.SG_IMS;
                    break;
                case WCFieldCateID.Twitter:
                case WCFieldCateID.Facebook:
                case WCFieldCateID.Flicker:
                case WCFieldCateID.LinkedIn:
                case WCFieldCateID.Myspace:
                case WCFieldCateID.SinaWeibo:
                case WCFieldCateID.OtherSocial:
                    sgGroup = SHARE_GROUP.SG_SOCIAL;
                    break;
                case WCFieldCateID.Anniversary:
                case WCFieldCateID.Other_Date:
                    sgGroup = SHARE_GROUP.SG_DATE;
                    break;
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
                    sgGroup = SHARE_GROUP.SG_USERDEFINE;
                    break;
                case WCFieldCateID.User_Custom_Head:
                case WCFieldCateID.User_Custom_Content:
                    sgGroup = SHARE_GROUP.SG_USERCUSTOM;
                    break;
                case WCFieldCateID.Corpate_Number:
                case WCFieldCateID.Nick_Name:
                case WCFieldCateID.Birthday:
                case WCFieldCateID.Note:
                case WCFieldCateID.Mdy_Time:
                case WCFieldCateID.Crt_Time:
                case WCFieldCateID.Recognize_charset:
                case WCFieldCateID.Status:
                case WCFieldCateID.Favorite:
                case WCFieldCateID.PP_ACNT_ID:
                case WCFieldCateID.CategoryID:
                case WCFieldCateID.GoogleExtentField:
                case WCFieldCateID.Card_ID:
                case WCFieldCateID.Index_FirstName:
                case WCFieldCateID.Index_LastName:
                case WCFieldCateID.Index_Company:
                case WCFieldCateID.CardSideType:
                case WCFieldCateID.LabelID:
                case WCFieldCateID.CardSideLength:
                case WCFieldCateID.Index_Full_Name:
                case WCFieldCateID.Index_Full_Name_Aaia:
                case WCFieldCateID.CreateAccount:
                case WCFieldCateID.ModifyAccount:
                case WCFieldCateID.OwnerAccount:
                case WCFieldCateID.IsUpload:
                case WCFieldCateID.IsSecretary:
                case WCFieldCateID.ExportedCrmAccount:
                case WCFieldCateID.ExportedCrmRecordID:
                case WCFieldCateID.ExportedCrmTargetType:
                case WCFieldCateID.ExtraInfo:
                case WCFieldCateID.OldCardID:
                    sgGroup = SHARE_GROUP.SG_NORMAL;
                    break;
                case WCFieldCateID.Pic_Name:
                case WCFieldCateID.Logo_Pic_Name:
                    sgGroup = SHARE_GROUP.SG_IMAGEFILE;
                    break;
                case WCFieldCateID.ContactSHA1:
                case WCFieldCateID.ForntSHA1:
                case WCFieldCateID.BackSHA1:
                case WCFieldCateID.LogoSHA1:
                case WCFieldCateID.CategorySHA1:
                case WCFieldCateID.ShareAccountSHA1:
                    sgGroup = SHARE_GROUP.SG_SHA1;
                    break;
                default:
                    break;
            }
            return sgGroup;

        }

        /// <summary>
        /// 回傳群組欄位的最大限制值。
        /// </summary>
        /// <param name="cID">欄位ID </param>
        /// <returns>-1為無上限，若其他數字 為群組欄位最大數</returns>
        public static int GetFieldCateMaxCount(WCFieldCateID cID)
        {
            // These limits repeat the capacities passed to the constructors for names (4),
            // organizations (6), user-defined and custom fields (16) and image paths (7). Unrouted
            // categories give 0.
            SHARE_GROUP sg = GetShareGroupByCateID(cID);

            switch (sg)
            {
                case SHARE_GROUP.SG_NAME:
                    return 4;
                case SHARE_GROUP.SG_ADDRESS:
                    return 6;
                case SHARE_GROUP.SG_COMPANY:
                    return 6;
                case SHARE_GROUP.SG_CATEGORY:
                    return -1;
                case SHARE_GROUP.SG_EMAIL:
                    return 6;
                case SHARE_GROUP.SG_IMS:
                    return 10;
                case SHARE_GROUP.SG_DATE:
                    return 4;
                case SHARE_GROUP.SG_USERDEFINE:
                    return 16;
                case SHARE_GROUP.SG_USERCUSTOM:
                    return 16;
                case SHARE_GROUP.SG_NORMAL:
                    return -1;
                case SHARE_GROUP.SG_PHONE:
                    return 16;
                case SHARE_GROUP.SG_SOCIAL:
                    return 10;
                case SHARE_GROUP.SG_WEB:
                    return 6;
                case SHARE_GROUP.SG_IMAGEFILE:
                    return 7;
                case SHARE_GROUP.SG_SHA1:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Appends to lFieldID without clearing it, so callers start from a new list; a null list
        /// is replaced. Category entries in m_gsCate are not included.
        /// </summary>
        public void GetAllFieldID(ref List<WCFieldID> lFieldID)
        {
            if (lFieldID == null)
                lFieldID = new List<WCFieldID>();

            m_NameGroups.GetAllFieldID(ref lFieldID);
            m_nOrganizations.GetAllFieldID(ref lFieldID);

            m_gsPhone.GetAllFieldID(ref lFieldID);
            m_gsEmail.GetAllFieldID(ref lFieldID);
            m_gsWeb.GetAllFieldID(ref lFieldID);
            m_gsIms.GetAllFieldID(ref lFieldID);
            m_gsAddr.GetAllFieldID(ref lFieldID);

            m_UserDefine.GetAllField(ref lFieldID);

            m_UserCustomGroups.GetAllFieldID(ref lFieldID);

            m_rNormalField.GetAllField(ref lFieldID);

            m_gfPic.GetAllField(ref lFieldID);

            m_gsDate.GetAllFieldID(ref lFieldID);

            m_SHA1.GetAllFieldID(ref lFieldID);

            m_gsSocial.GetAllFieldID(ref lFieldID);
        }

        /// <summary>
        /// Rebuilds the full ID list on each read, so it costs as much as GetAllFieldID.
        /// </summary>
        public int Count
        {
            get
            {
                List<WCFieldID> fs = new List<WCFieldID>();
                GetAllFieldID(ref fs);
                return fs.Count;
            }
        }

        /// <summary>
        /// Returns the ID of the first empty slot, trying sequences 0 to 15. Example: with slots 0
        /// and 1 used, it returns the sequence-2 ID. When all sixteen are taken it returns
        /// NULLFIELD, which SetField rejects.
        /// </summary>
        public WCFieldID GetNewIDbyCate(WCFieldCateID nCateID)
        {
            for (int i = 0; i < 16; i++)
            {
                WCFieldID GetIDbyCate = WSField.GetFieldID(nCateID, i);
                if (GetField(GetIDbyCate) == null)
                    return GetIDbyCate;
            }

            if (Count >= 16)
                return WCFieldID.NULLFIELD;

            return WCFieldID.NULLFIELD;
        }

        #region Groups

        /// <summary>
        /// The group accessors return the live containers, so edits through them change the card
        /// directly without going through SetField.
        /// </summary>
        public WSGroups<WSNameGroup> Name
        {
            get { return m_NameGroups; }
        }
        public WSGroups<WSOrgianGroup> Organization
        {
            get { return m_nOrganizations; }
        }
        public WSGroupShare Phone
        {
            get { return m_gsPhone; }
        }
        public WSGroupShare Address
        {
            get { return m_gsAddr; }
        }
        public WSGroupShare Ims
        {
            get { return m_gsIms; }
        }
        public WSGroupShare Social
        {
            get { return m_gsSocial; }
        }
        public WSGroupShare Web
        {
            get { return m_gsWeb; }
        }
        public WSGroupShare EMail
        {
            get { return m_gsEmail; }
        }
        public WSGroupShare Date
        {
            get { return m_gsDate; }
        }
        public WSGroupShare SHA1
        {
            get { return m_SHA1; }
        }
        public WSGroups<WSUserCustomGroup> UserCustom
        {
            get { return m_UserCustomGroups; }
        }

        /// <summary>
        /// True when the card has any name entry or any email entry, empty or not.
        /// </summary>
        public bool IsSocialable
        {
            get
            {
                if (Name.Count > 0)
                    return true;
                if (EMail.Count > 0)
                    return true;
                return false;
            }
        }

        public List<CardAccountInfo> CardShareUserList
        {
            get { return m_CardShareUserList; }
            set { m_CardShareUserList = value; }
        }

        /// <summary>
        /// Looks for a non-empty Skype-kind entry in the IM group, then in the phone group.
        /// </summary>
        public bool IsSkypeable
        {
            get
            {
                for (int i = 0; i < Ims.Count; i++)
                {
                    if (WSField.IsBelongSkype(Ims[i].FieldID))
                    {
                        if (!Ims[i].IsEmpty(false))
                            return true;
                    }
                }
                for (int i = 0; i < Phone.Count; i++)
                {
                    if (WSField.IsBelongSkype(Phone[i].FieldID))
                    {
                        if (!Phone[i].IsEmpty(false))
                            return true;
                    }
                }
                return false;
            }
        }

        public WSCateField Category
        {
            get { return m_gsCate; }
        }

        /// <summary>
        /// Not serialized. It makes IsEditCompanyEmpty require a pronunciation and makes
        /// IsEditNameable also count the phonetic parts.
        /// </summary>
        public bool IsPhonetic { get; set; }

        public bool IsFliped { get; set; }

        #endregion Groups

        #region Image

        /// <summary>
        /// Tests only the stored path. The file may be missing until CheckCardSide clears stale
        /// names.
        /// </summary>
        public bool IsFrontPicExist
        {
            get
            {
                if (string.IsNullOrEmpty(Front_Pic))
                    return false;
                return true;
            }
        }
        public bool IsBackPicExist
        {
            get
            {
                if (string.IsNullOrEmpty(Back_Pic))
                    return false;
                return true;
            }
        }
        /// <summary>
        /// Height greater than width counts as vertical. Square images and unknown sizes (0 by 0)
        /// count as horizontal.
        /// </summary>
        public bool IsVert(bool bFront)
        {
            if (bFront)
            {
                if (FrontCardHeight > FrontCardWidth)
                    return true;
                return false;
            }
            else
            {
                if (BackCardHeight > BackCardWidth)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Combines which sides have paths with each side's orientation. Example: front 300×500 and
        /// back 500×300 give IS_DOUBLE_FRONT_V_BACK_H.
        /// </summary>
        public IMAGESTATUS CardPicStatus
        {
            get
            {
                if (IsFrontPicExist)
                {
                    if (IsBackPicExist)
                    {
                        if (IsVert(true))
                        {
                            if (IsVert(false))
                                return IMAGESTATUS.IS_DOUBLE_FRONT_V_BACK_V;
                            else
                                return IMAGESTATUS.IS_DOUBLE_FRONT_V_BACK_H;
                        }
                        else
                        {
                            if (IsVert(false))
                                return IMAGESTATUS.IS_DOUBLE_FRONT_H_BACK_V;
                            else
                                return IMAGESTATUS.IS_DOUBLE_FRONT_H_BACK_H;
                        }
                    }
                    else
                    {
                        if (IsVert(true))
                            return IMAGESTATUS.IS_SINGLE_FRONT_V;
                        else
                            return IMAGESTATUS.IS_SINGLE_FRONT_H;
                    }
                }
                else
                {
                    if (IsBackPicExist)
                    {
                        if (IsVert(false))
                            return IMAGESTATUS.IS_SINGLE_BACK_V;
                        else
                            return IMAGESTATUS.IS_SINGLE_BACK_H;
                    }
                    else
                    {
                        return IMAGESTATUS.IS_NONE;
                    }
                }
            }
        }

        /// <summary>
        /// Stored values are relative. This getter and the other image getters prepend ProjectPath,
        /// while Front_Pic_Name and Back_Pic_Name return the raw stored value. The result is empty
        /// when there is no image.
        /// </summary>
        public string Front_Pic
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Front_Pic_Name);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }
        public string Front_Pic_Name
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Front_Pic_Name);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return strPath;
                }
                return "";
            }
        }
        public string Back_Pic_Name
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Back_Pic_Name);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return strPath;
                }
                return "";
            }
        }
        public string Front_Pic_Thumb
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Front_Pic_Name_Thumb);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }
        public string Front_Pic_Google
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Front_Pic_Name_Google);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }
        public string Back_Pic
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Back_Pic_Name);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }
        public string Back_Pic_Thumb
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Back_Pic_Name_Thumb);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }
        public string Back_Pic_Google
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Back_Pic_Name_Google);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }
        public string Logo
        {
            get
            {
                WSField wf = m_gfPic.GetField(WCFieldID.Logo_Pic_Name);
                if (wf != null)
                {
                    string strPath = wf.ToString();
                    if (strPath != null && strPath.Length > 0)
                        return XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + strPath;
                }
                return "";
            }
        }

        /// <summary>
        /// Writes raw image bytes as this card's image of the given kind. Files named in the
        /// existing fields are deleted, the bytes go to PicPath + CardID + suffix (_f, _b or _l
        /// .jpg), and the relative path from PicPathRelated is stored. GetImagePixel then makes the
        /// thumbnail and Google copies and reports the size. Unlike the path overload, this does
        /// not check CardID, set image timestamps or update the side type. I/O errors return false.
        /// </summary>
        public bool UpdateImage(byte[] buf, CardImageType cit)
        {
            if (buf == null)
                return false;

            string strPicFile;
            string strThumbFile = null;
            string strGoogleFile = null;
            string strPicRelated = null;
            string strThumbRelated = null;
            string strGoogleRelated = null;
            WSField wfPic = null;
            WSField wfThumb = null;
            WSField wfGoogle = null;
            // Stored names are relative and readers prefix ProjectPath, so ProjectPath +
            // PicPathRelated has to name the same folder as PicPath for the written files and
            // stored names to agree.
            string strPicPath = XGlobalStorage.GetGlobalX().EnvirObj.PicPath;
            string strPicPathRelated = XGlobalStorage.GetGlobalX().EnvirObj.PicPathRelated;
            switch (cit)
            {
                case CardImageType.CIT_FRONT:
                    strPicFile = strPicPath + CardID + "_f.jpg";
                    strThumbFile = strPicPath + CardID + "_fs.jpg";
                    strGoogleFile = strPicPath + CardID + "_fg.jpg";
                    strPicRelated = strPicPathRelated + CardID + "_f.jpg";
                    strThumbRelated = strPicPathRelated + CardID + "_fs.jpg";
                    strGoogleRelated = strPicPathRelated + CardID + "_fg.jpg";
                    wfPic = m_gfPic.GetField(WCFieldID.Front_Pic_Name);
                    wfThumb = m_gfPic.GetField(WCFieldID.Front_Pic_Name_Thumb);
                    wfGoogle = m_gfPic.GetField(WCFieldID.Front_Pic_Name_Google);
                    if (wfPic == null)
                        wfPic = new WSField(WCFieldID.Front_Pic_Name);
                    if (wfThumb == null)
                        wfThumb = new WSField(WCFieldID.Front_Pic_Name_Thumb);
                    if (wfGoogle == null)
                        wfGoogle = new WSField(WCFieldID.Front_Pic_Name_Google);
                    break;
                case CardImageType.CIT_BACK:
                    strPicFile = strPicPath + CardID + "_b.jpg";
                    strThumbFile = strPicPath + CardID + "_bs.jpg";
                    strGoogleFile = strPicPath + CardID + "_bg.jpg";
                    strPicRelated = strPicPathRelated + CardID + "_b.jpg";
                    strThumbRelated = strPicPathRelated + CardID + "_bs.jpg";
                    strGoogleRelated = strPicPathRelated + CardID + "_bg.jpg";
                    wfPic = m_gfPic.GetField(WCFieldID.Back_Pic_Name);
                    wfThumb = m_gfPic.GetField(WCFieldID.Back_Pic_Name_Thumb);
                    wfGoogle = m_gfPic.GetField(WCFieldID.Back_Pic_Name_Google);
                    if (wfPic == null)
                        wfPic = new WSField(WCFieldID.Back_Pic_Name);
                    if (wfThumb == null)
                        wfThumb = new WSField(WCFieldID.Back_Pic_Name_Thumb);
                    if (wfGoogle == null)
                        wfGoogle = new WSField(WCFieldID.Back_Pic_Name_Google);
                    break;
                case CardImageType.CIT_LOGO:
                    strPicFile = strPicPath + CardID + "_l.jpg";
                    strPicRelated = strPicPathRelated + CardID + "_l.jpg";
                    wfPic = m_gfPic.GetField(WCFieldID.Logo_Pic_Name);
                    if (wfPic == null)
                        wfPic = new WSField(WCFieldID.Logo_Pic_Name);
                    break;
                default:
                    // An unknown kind throws before any file is touched.
                    throw new Exception("card insert type fail");
            }

            try
            {
                string strProjectPath = XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath;
                if (wfPic.ToString().Length > 0)
                    File.Delete(strProjectPath + wfPic.ToString());
                if (wfGoogle != null)
                {
                    if (wfGoogle.ToString().Length > 0)
                        File.Delete(strProjectPath + wfGoogle.ToString());
                }
                if (wfThumb != null)
                {
                    if (wfThumb.ToString().Length > 0)
                        File.Delete(strProjectPath + wfThumb.ToString());
                }

                bool bWritten = false;
                using (FileStream fs = new FileStream(strPicFile, FileMode.OpenOrCreate, FileAccess.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(buf);
                        bWritten = true;
                    }
                }

                if (bWritten)
                {
                    wfPic.SetValue(strPicRelated);
                    m_gfPic.SetField(ref wfPic);

                    int nHeight = 0;
                    int nWidth = 0;
                    // Thumbnail and Google names and the sizes are stored only when GetImagePixel
                    // succeeds. The main picture's name is already stored either way.
                    if (GetImagePixel(strPicFile, ref nWidth, ref nHeight, strThumbFile, strGoogleFile, cit))
                    {
                        if (wfThumb != null)
                        {
                            if (!string.IsNullOrEmpty(strThumbFile))
                            {
                                wfThumb.SetValue(strThumbRelated);
                                m_gfPic.SetField(ref wfThumb);
                            }
                        }
                        if (wfGoogle != null)
                        {
                            if (!string.IsNullOrEmpty(strGoogleFile))
                            {
                                wfGoogle.SetValue(strGoogleRelated);
                                m_gfPic.SetField(ref wfGoogle);
                            }
                        }
                        switch (cit)
                        {
                            case CardImageType.CIT_FRONT:
                                SetIntField(WCFieldID.Front_CardHeight, nHeight);
                                SetIntField(WCFieldID.Front_CardWidth, nWidth);
                                break;
                            case CardImageType.CIT_BACK:
                                SetIntField(WCFieldID.Back_CardHeight, nHeight);
                                SetIntField(WCFieldID.Back_CardWidth, nWidth);
                                break;
                        }
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// With an empty path, removes the image of the given kind: for each existing name field it
        /// zeroes the side's size, removes its local timestamp, deletes the file and removes the
        /// field. Otherwise it copies strImgFile to this card's file for that kind, stores the
        /// relative name, builds the thumbnail and Google copies and sizes, and sets the image
        /// timestamp. Both paths finish by refreshing the stored side type.
        /// </summary>
        public bool UpdateImage(string strImgFile, CardImageType cit)
        {
            if (string.IsNullOrEmpty(strImgFile))
            {
                WSField wfPic = null;
                WSField wfThumb = null;
                WSField wfGoogle = null;
                switch (cit)
                {
                    case CardImageType.CIT_FRONT:
                        wfPic = m_gfPic.GetField(WCFieldID.Front_Pic_Name);
                        wfThumb = m_gfPic.GetField(WCFieldID.Front_Pic_Name_Thumb);
                        wfGoogle = m_gfPic.GetField(WCFieldID.Front_Pic_Name_Google);
                        break;
                    case CardImageType.CIT_BACK:
                        wfPic = m_gfPic.GetField(WCFieldID.Back_Pic_Name);
                        wfThumb = m_gfPic.GetField(WCFieldID.Back_Pic_Name_Thumb);
                        wfGoogle = m_gfPic.GetField(WCFieldID.Back_Pic_Name_Google);
                        break;
                    case CardImageType.CIT_LOGO:
                        wfPic = m_gfPic.GetField(WCFieldID.Logo_Pic_Name);
                        break;
                    default:
                        throw new Exception("card insert type fail");
                }

                string strDelFile = "";
                if (wfPic != null)
                {
                    switch (cit)
                    {
                        case CardImageType.CIT_FRONT:
                            SetIntField(WCFieldID.Front_CardHeight, 0);
                            SetIntField(WCFieldID.Front_CardWidth, 0);
                            RemoveFieldByFieldID(WCFieldID.Front_Pic_Local_Mdy_Time);
                            strDelFile = Front_Pic;
                            break;
                        case CardImageType.CIT_BACK:
                            SetIntField(WCFieldID.Back_CardHeight, 0);
                            SetIntField(WCFieldID.Back_CardWidth, 0);
                            RemoveFieldByFieldID(WCFieldID.Back_Pic_Local_Mdy_Time);
                            strDelFile = Back_Pic;
                            break;
                        case CardImageType.CIT_LOGO:
                            strDelFile = Logo;
                            RemoveFieldByFieldID(WCFieldID.Logo_Pic_Local_Mdy_Time);
                            break;
                    }
                    // If deletion throws, the field is still removed but the method returns false
                    // at once, leaving the thumbnail and Google fields as they were. File.Delete
                    // on a missing file does not throw, so that case continues.
                    try
                    {
                        File.Delete(strDelFile);
                    }
                    catch (Exception)
                    {
                        m_gfPic.RemoveField(wfPic.GetID());
                        UpdateCardSideType();
                        return false;
                    }
                    m_gfPic.RemoveField(wfPic.GetID());
                }
                if (wfThumb != null)
                {
                    switch (cit)
                    {
                        case CardImageType.CIT_FRONT:
                            SetIntField(WCFieldID.Front_CardHeight, 0);
                            SetIntField(WCFieldID.Front_CardWidth, 0);
                            strDelFile = Front_Pic_Thumb;
                            break;
                        case CardImageType.CIT_BACK:
                            SetIntField(WCFieldID.Back_CardHeight, 0);
                            SetIntField(WCFieldID.Back_CardWidth, 0);
                            strDelFile = Back_Pic_Thumb;
                            break;
                    }
                    try
                    {
                        File.Delete(strDelFile);
                    }
                    catch (Exception)
                    {
                        m_gfPic.RemoveField(wfThumb.GetID());
                        UpdateCardSideType();
                        return false;
                    }
                    m_gfPic.RemoveField(wfThumb.GetID());
                }
                if (wfGoogle != null)
                {
                    switch (cit)
                    {
                        case CardImageType.CIT_FRONT:
                            SetIntField(WCFieldID.Front_CardHeight, 0);
                            SetIntField(WCFieldID.Front_CardWidth, 0);
                            strDelFile = Front_Pic_Google;
                            break;
                        case CardImageType.CIT_BACK:
                            SetIntField(WCFieldID.Back_CardHeight, 0);
                            SetIntField(WCFieldID.Back_CardWidth, 0);
                            strDelFile = Back_Pic_Google;
                            break;
                    }
                    try
                    {
                        File.Delete(strDelFile);
                    }
                    catch (Exception)
                    {
                        m_gfPic.RemoveField(wfGoogle.GetID());
                        UpdateCardSideType();
                        return false;
                    }
                    m_gfPic.RemoveField(wfGoogle.GetID());
                }
                UpdateCardSideType();
                return true;
            }

            // A missing source or an empty CardID returns false before anything changes, because
            // target file names are built from CardID.
            if (!File.Exists(strImgFile))
                return false;
            if (CardID.Length == 0)
                return false;

            string strPicFile;
            string strThumbFile = null;
            string strGoogleFile = null;
            string strPicRelated = null;
            string strThumbRelated = null;
            string strGoogleRelated = null;
            WSField wfNewPic = null;
            WSField wfNewThumb = null;
            WSField wfNewGoogle = null;
            string strPicPath = XGlobalStorage.GetGlobalX().EnvirObj.PicPath;
            string strPicPathRelated = XGlobalStorage.GetGlobalX().EnvirObj.PicPathRelated;
            switch (cit)
            {
                case CardImageType.CIT_FRONT:
                    strPicFile = strPicPath + CardID + "_f.jpg";
                    strThumbFile = strPicPath + CardID + "_fs.jpg";
                    strGoogleFile = strPicPath + CardID + "_fg.jpg";
                    strPicRelated = strPicPathRelated + CardID + "_f.jpg";
                    strThumbRelated = strPicPathRelated + CardID + "_fs.jpg";
                    strGoogleRelated = strPicPathRelated + CardID + "_fg.jpg";
                    wfNewPic = m_gfPic.GetField(WCFieldID.Front_Pic_Name);
                    if (wfNewPic == null)
                        wfNewPic = new WSField(WCFieldID.Front_Pic_Name);
                    // The thumbnail and Google fields are new objects here; SetField stores them
                    // by ID.
                    wfNewThumb = new WSField(WCFieldID.Front_Pic_Name_Thumb);
                    wfNewGoogle = new WSField(WCFieldID.Front_Pic_Name_Google);
                    break;
                case CardImageType.CIT_BACK:
                    strPicFile = strPicPath + CardID + "_b.jpg";
                    strThumbFile = strPicPath + CardID + "_bs.jpg";
                    strGoogleFile = strPicPath + CardID + "_bg.jpg";
                    strPicRelated = strPicPathRelated + CardID + "_b.jpg";
                    strThumbRelated = strPicPathRelated + CardID + "_bs.jpg";
                    strGoogleRelated = strPicPathRelated + CardID + "_bg.jpg";
                    wfNewPic = m_gfPic.GetField(WCFieldID.Back_Pic_Name);
                    if (wfNewPic == null)
                        wfNewPic = new WSField(WCFieldID.Back_Pic_Name);
                    wfNewThumb = new WSField(WCFieldID.Back_Pic_Name_Thumb);
                    wfNewGoogle = new WSField(WCFieldID.Back_Pic_Name_Google);
                    break;
                case CardImageType.CIT_LOGO:
                    strPicFile = strPicPath + CardID + "_l.jpg";
                    strPicRelated = strPicPathRelated + CardID + "_l.jpg";
                    wfNewPic = m_gfPic.GetField(WCFieldID.Logo_Pic_Name);
                    if (wfNewPic == null)
                        wfNewPic = new WSField(WCFieldID.Logo_Pic_Name);
                    break;
                default:
                    throw new Exception("card insert type fail");
            }

            try
            {
                // The file named in the existing field is deleted before copying, so strImgFile
                // must not be the file this field already names. Clone clears the image paths
                // first for this reason.
                if (wfNewPic.ToString().Length > 0)
                    File.Delete(XGlobalStorage.GetGlobalX().EnvirObj.ProjectPath + wfNewPic.ToString());
                // Copy errors are caught here, so the name field is still set to the target path
                // afterwards.
                try
                {
                    File.Copy(strImgFile, strPicFile, true);
                }
                catch (Exception)
                {
                }
                wfNewPic.SetValue(strPicRelated);
                m_gfPic.SetField(ref wfNewPic);

                int nHeight = 0;
                int nWidth = 0;
                if (GetImagePixel(strPicFile, ref nWidth, ref nHeight, strThumbFile, strGoogleFile, cit))
                {
                    if (!string.IsNullOrEmpty(strThumbFile))
                    {
                        if (wfNewThumb != null)
                        {
                            wfNewThumb.SetValue(strThumbRelated);
                            m_gfPic.SetField(ref wfNewThumb);
                        }
                    }
                    if (!string.IsNullOrEmpty(strGoogleFile))
                    {
                        if (wfNewGoogle != null)
                        {
                            wfNewGoogle.SetValue(strGoogleRelated);
                            m_gfPic.SetField(ref wfNewGoogle);
                        }
                    }
                    // Image timestamps are set only when GetImagePixel succeeded.
                    switch (cit)
                    {
                        case CardImageType.CIT_FRONT:
                            SetIntField(WCFieldID.Front_CardHeight, nHeight);
                            SetIntField(WCFieldID.Front_CardWidth, nWidth);
                            LastImgFrontModifytime = DateTime.Now;
                            break;
                        case CardImageType.CIT_BACK:
                            SetIntField(WCFieldID.Back_CardHeight, nHeight);
                            SetIntField(WCFieldID.Back_CardWidth, nWidth);
                            LastImgBackModifytime = DateTime.Now;
                            break;
                        case CardImageType.CIT_LOGO:
                            LastLogoModifytime = DateTime.Now;
                            break;
                    }
                }
                UpdateCardSideType();
                return true;
            }
            catch (Exception)
            {
                UpdateCardSideType();
                return false;
            }
        }

        /// <summary>
        /// Same rule as CheckCardSide, without the file-existence check. The stored value is what
        /// CardSideType reads for company cards.
        /// </summary>
        private void UpdateCardSideType()
        {
            if (!string.IsNullOrEmpty(Front_Pic))
            {
                if (!string.IsNullOrEmpty(Back_Pic))
                {
                    CardSideType = CARD_SIDE_TYPE.CST_DOUBLE;
                }
                else CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
            }
            else
            {
                if (!string.IsNullOrEmpty(Back_Pic))
                {
                    CardSideType = CARD_SIDE_TYPE.CST_SINGLE;
                }
                else CardSideType = CARD_SIDE_TYPE.CST_NOCARD;
            }
        }

        /// <summary>
        /// The extra Bitmap copy detaches the result from outStream. A GDI+ Bitmap built from a
        /// stream needs that stream open for its lifetime, and outStream is disposed on return.
        /// The parameter, a BitmapImage, is typed object so that the class loads where WPF is absent.
        /// </summary>
        private System.Drawing.Bitmap BitmapImage2Bitmap(object bitmapImage)
        {
            // The cast throws InvalidCastException for anything that is not a BitmapImage. BMP
            // encoding keeps the pixels lossless for the resize that follows.
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new BmpBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create((BitmapImage)bitmapImage));
                enc.Save(outStream);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream);
                return new System.Drawing.Bitmap(bitmap);
            }
        }

        /// <summary>
        /// Makes a JPEG copy of sFile at dFile. With sfsc set, a file under size × 500 bytes is
        /// copied as is (size 300 gives 150000 bytes). Otherwise the image is drawn, aspect kept,
        /// into a canvas half the source's size on a WhiteSmoke background and saved with quality
        /// flag. If the result is over size KiB, it retries at flag − 10 without the shortcut.
        /// Returns the result loaded from dFile, or the source on error.
        /// </summary>
        public static System.Drawing.Image CompressImage(string sFile, string dFile, int flag = 90, int size = 300, bool sfsc = true)
        {
            FileInfo firstFileInfo = new FileInfo(sFile);
            if (sfsc && firstFileInfo.Length < size * 500)
            {
                // FileInfo.CopyTo without overwrite throws if dFile already exists. Image.FromFile
                // keeps the file open until the returned image is disposed.
                firstFileInfo.CopyTo(dFile);
                return System.Drawing.Image.FromFile(dFile);
            }

            System.Drawing.Image iSource = System.Drawing.Image.FromFile(sFile);
            System.Drawing.Imaging.ImageFormat tFormat = iSource.RawFormat;
            int dHeight = iSource.Height / 2;
            int dWidth = iSource.Width / 2;
            int sW = 0;
            int sH = 0;
            System.Drawing.Size tem_size = new System.Drawing.Size(iSource.Width, iSource.Height);
            // Example: 2000×1000 gives a 1000×500 canvas; it is landscape, so sH = 500 and sW =
            // 2000 × 500 / 1000 = 1000, filling the canvas. A 1000×2000 source gives sW = 500 and
            // sH = 500 × 2000 / 1000 = 1000.
            if (tem_size.Width > dHeight || tem_size.Width > dWidth)
            {
                if ((tem_size.Width * dHeight) > (tem_size.Width * dWidth))
                {
                    sW = dWidth;
                    sH = (dWidth * tem_size.Height) / tem_size.Width;
                }
                else
                {
                    sH = dHeight;
                    sW = (tem_size.Width * dHeight) / tem_size.Height;
                }
            }
            else
            {
                sW = tem_size.Width;
                sH = tem_size.Height;
            }

            System.Drawing.Bitmap ob = new System.Drawing.Bitmap(dWidth, dHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(ob);
            g.Clear(System.Drawing.Color.WhiteSmoke);
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(iSource, new System.Drawing.Rectangle((dWidth - sW) / 2, (dHeight - sH) / 2, sW, sH), 0, 0, iSource.Width, iSource.Height, System.Drawing.GraphicsUnit.Pixel);
            g.Dispose();

            System.Drawing.Imaging.EncoderParameters ep = new System.Drawing.Imaging.EncoderParameters();
            long[] qy = new long[1];
            qy[0] = flag;
            System.Drawing.Imaging.EncoderParameter eParam = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, qy);
            ep.Param[0] = eParam;

            try
            {
                System.Drawing.Imaging.ImageCodecInfo[] arrayICI = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
                System.Drawing.Imaging.ImageCodecInfo jpegICIinfo = null;
                for (int x = 0; x < arrayICI.Length; x++)
                {
                    if (arrayICI[x].FormatDescription.Equals("JPEG"))
                    {
                        jpegICIinfo = arrayICI[x];
                        break;
                    }
                }
                if (jpegICIinfo != null)
                {
                    ob.Save(dFile, jpegICIinfo, ep);
                    ob.Dispose();
                    FileInfo fi = new FileInfo(dFile);
                    // Example: flag 90 and an output of 400 KiB against size 300 retries at 80.
                    // Each round rewrites dFile, and the outer call then reloads it.
                    if (fi.Length > 1024 * size)
                    {
                        flag = flag - 10;
                        CompressImage(sFile, dFile, flag, size, false);
                    }
                    return System.Drawing.Image.FromFile(dFile);
                }
                ob.Save(dFile, tFormat);
                ob.Dispose();
                return System.Drawing.Image.FromFile(dFile);
            }
            catch
            {
                return System.Drawing.Image.FromFile(sFile);
            }
            finally
            {
                iSource.Dispose();
                ob.Dispose();
            }
        }

        /// <summary>
        /// Scales uniformly by the smaller of the two ratios so the result fits inside size.
        /// Example: 1200×800 into 400×400 uses 400/1200 ≈ 0.333 and gives 400×266 after truncation.
        /// The caller owns the returned bitmap.
        /// </summary>
        private static System.Drawing.Image ResizeImage(System.Drawing.Image imgToResize, System.Drawing.Size size)
        {
            int sourceWidth = imgToResize.Width;
            int sourceHeight = imgToResize.Height;
            float nPercent = 0;
            float nPercentW = 0;
            float nPercentH = 0;

            nPercentW = ((float)size.Width / (float)sourceWidth);
            nPercentH = ((float)size.Height / (float)sourceHeight);
            if (nPercentH < nPercentW)
                nPercent = nPercentH;
            else
                nPercent = nPercentW;

            int destWidth = (int)(sourceWidth * nPercent);
            int destHeight = (int)(sourceHeight * nPercent);

            System.Drawing.Bitmap b = new System.Drawing.Bitmap(destWidth, destHeight);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(b);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.DrawImage(imgToResize, 0, 0, destWidth, destHeight);
            g.Dispose();
            return b;
        }

        /// <summary>
        /// Writes the Google-size copy. An image whose longest side is over MaxGooleLength is
        /// scaled to that length and JPEG-encoded; otherwise the source is copied unchanged.
        /// Example: 1440×900 scales by 0.5 to 720×450. Empty paths or a missing source return
        /// false.
        /// </summary>
        private static bool ResizeGoogleImage(string sourcePath, string googlePath)
        {
            if (string.IsNullOrEmpty(sourcePath))
                return false;
            if (string.IsNullOrEmpty(googlePath))
                return false;
            if (!File.Exists(sourcePath))
                return false;

            BitmapImage bi = new BitmapImage();
            using (FileStream fs = new FileStream(sourcePath, FileMode.Open))
            {
                bi.BeginInit();
                bi.StreamSource = fs;
                // OnLoad decodes the whole image inside the using block, and Freeze makes it
                // read-only, so the file can close before the bitmap is used.
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                bi.Freeze();
            }

            double dMaxLength = Math.Max(bi.PixelWidth, bi.PixelHeight);
            if (dMaxLength > MaxGooleLength)
            {
                double dScale = MaxGooleLength / dMaxLength;
                ScaleTransform st = new ScaleTransform(dScale, dScale);
                TransformedBitmap tb = new TransformedBitmap(bi, st);
                try
                {
                    BitmapFrame frame = BitmapFrame.Create(tb);
                    JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(frame);
                    using (FileStream fsOut = new FileStream(googlePath, FileMode.Create))
                    {
                        encoder.Save(fsOut);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, "ResizeGoogleImage() 11163: " + ex.Message);
                    return false;
                }
            }
            else
            {
                try
                {
                    File.Copy(sourcePath, googlePath, true);
                }
                catch (Exception ex)
                {
                    WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, "ResizeGoogleImage() 11175: " + ex.Message);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Finds an installed encoder by MIME type; null when none matches.
        /// </summary>
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(string mimeType)
        {
            System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            for (int i = 0; i < encoders.Length; i++)
            {
                if (encoders[i].MimeType == mimeType)
                    return encoders[i];
            }
            return null;
        }

        /// <summary>
        /// Prepares the derived files for a just-written image and reports its pixel size through
        /// width and height. It reads the bytes, normalizes the file's DPI to 300, writes the
        /// Google copy, shrinks a logo that exceeds LogoMaxLength, and writes the thumbnail. When a
        /// thumbnail or logo is shrunk, width and height are overwritten with the new size, which
        /// the caller stores as the card size. Returns false only when a needed fallback copy
        /// fails.
        /// </summary>
        public bool GetImagePixel(string strFileName, ref int width, ref int height, string strThumbFileName, string strGoogleFileName, CardImageType cit)
        {
            width = 0;
            height = 0;
            byte[] pbyte = null;
            int iRetry = 0;
            // Makes up to 20 read attempts 300 ms apart, about 6 seconds in total, to wait out a
            // file that another handle still holds open.
            while (iRetry < 20)
            {
                try
                {
                    BinaryReader br = new BinaryReader(File.Open(strFileName, FileMode.Open));
                    FileInfo fi = new FileInfo(strFileName);
                    pbyte = br.ReadBytes((int)fi.Length);
                    br.Close();
                    br.Dispose();
                }
                catch (Exception ex)
                {
                    iRetry++;
                    if (iRetry >= 20)
                        WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make open fail " + ex.Message);
                    System.Threading.Thread.Sleep(300);
                    continue;
                }
                break;
            }

            // The file is unreadable after all attempts, so the original is copied as both
            // thumbnail and Google file and true is returned with size 0×0. For a logo, whose
            // thumbnail name is null, the copy throws and false is returned.
            if (pbyte == null)
            {
                try
                {
                    File.Copy(strFileName, strThumbFileName, true);
                }
                catch (Exception)
                {
                    return false;
                }
                try
                {
                    File.Copy(strFileName, strGoogleFileName, true);
                }
                catch (Exception)
                {
                    return false;
                }
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail pbye = null");
                return true;
            }

            BitmapImage bi = null;
            try
            {
                bi = new BitmapImage();
                bi.BeginInit();
                bi.StreamSource = new MemoryStream(pbyte);
                bi.CacheOption = BitmapCacheOption.OnLoad;
                bi.EndInit();
                // A file whose DPI is not 300 is rewritten in place as JPEG at 300 DPI. The copy
                // into bmpNew lets bmpSource be disposed before Save, releasing the lock
                // Image.FromFile holds on that same path. The size below still comes from bi,
                // decoded from the bytes read earlier.
                if (bi.DpiX != 300 || bi.DpiY != 300)
                {
                    using (System.Drawing.Bitmap bmpSource = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(strFileName))
                    {
                        using (System.Drawing.Bitmap bmpNew = new System.Drawing.Bitmap(bmpSource))
                        {
                            bmpSource.Dispose();
                            bmpNew.SetResolution(300f, 300f);
                            bmpNew.Save(strFileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                            bmpNew.Dispose();
                        }
                    }
                }
                width = bi.PixelWidth;
                height = bi.PixelHeight;
            }
            catch (Exception)
            {
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail resize image " + strGoogleFileName);
            }

            // The Google copy is made only when the image decoded. If it exceeds GOOGLEIMGMAXSIZE
            // bytes, it is re-encoded with quality floor(limit / length × 100), capped at 30.
            // Example: a 307200-byte file gives 50, which is capped to 30.
            if (!string.IsNullOrEmpty(strGoogleFileName) && bi != null)
            {
                ResizeGoogleImage(strFileName, strGoogleFileName);
                FileInfo fiGoogle = new FileInfo(strGoogleFileName);
                if (fiGoogle.Length > GOOGLEIMGMAXSIZE)
                {
                    try
                    {
                        int nQuality = (int)Math.Floor((double)GOOGLEIMGMAXSIZE / fiGoogle.Length * 100);
                        if (nQuality > 30)
                            nQuality = 30;
                        byte[] pSource = null;
                        BinaryReader brSource = new BinaryReader(File.Open(strFileName, FileMode.Open));
                        FileInfo fiSource = new FileInfo(strFileName);
                        pSource = brSource.ReadBytes((int)fiSource.Length);
                        brSource.Close();
                        brSource.Dispose();

                        BitmapImage biSource = new BitmapImage();
                        biSource.BeginInit();
                        biSource.StreamSource = new MemoryStream(pSource);
                        biSource.CacheOption = BitmapCacheOption.OnLoad;
                        biSource.EndInit();

                        System.Drawing.Size szGoogle = new System.Drawing.Size(width, height);
                        System.Drawing.Image imgGoogle = ResizeImage(BitmapImage2Bitmap(biSource), szGoogle);
                        System.Drawing.Imaging.EncoderParameters epGoogle = new System.Drawing.Imaging.EncoderParameters(1);
                        epGoogle.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)nQuality);
                        System.Drawing.Imaging.ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
                        imgGoogle.Save(strGoogleFileName, jpegCodec, epGoogle);
                        imgGoogle.Dispose();
                    }
                    catch (Exception)
                    {
                        WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail zip google copy fail " + strGoogleFileName);
                    }
                }
            }

            // A logo whose longer side exceeds LogoMaxLength is scaled to that length and saved
            // over the original file. Example: with a limit of 200, an 800×400 logo has ratio 4
            // and becomes 200×100.
            if (cit == CardImageType.CIT_LOGO)
            {
                double dLogoMax = XGlobalStorage.GetGlobalX().LogoMaxLength;
                int nMaxLength = Math.Max(width, height);
                if (nMaxLength > dLogoMax)
                {
                    try
                    {
                        double dRatio = nMaxLength / dLogoMax;
                        int nNewWidth = 0;
                        int nNewHeight = 0;
                        if (width > height)
                        {
                            nNewWidth = (int)dLogoMax;
                            nNewHeight = (int)(height / dRatio);
                        }
                        else if (width < height)
                        {
                            nNewHeight = (int)dLogoMax;
                            nNewWidth = (int)((float)width / dRatio);
                        }
                        else
                        {
                            nNewWidth = (int)dLogoMax;
                            nNewHeight = (int)dLogoMax;
                        }
                        width = nNewWidth;
                        height = nNewHeight;
                        System.Drawing.Size szLogo = new System.Drawing.Size(nNewWidth, nNewHeight);
                        System.Drawing.Image imgLogo = ResizeImage(BitmapImage2Bitmap(bi), szLogo);
                        System.Drawing.Imaging.EncoderParameters epLogo = new System.Drawing.Imaging.EncoderParameters(1);
                        epLogo.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (byte)40);
                        System.Drawing.Imaging.ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
                        imgLogo.Save(strFileName, jpegCodec, epLogo);
                        imgLogo.Dispose();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail 11364: " + strThumbFileName + ex.Message);
                            File.Copy(strFileName, strThumbFileName, true);
                        }
                        catch (Exception ex2)
                        {
                            WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail 11369: " + strThumbFileName + ex2.Message);
                            return false;
                        }
                    }
                }
            }

            // Thumbnails are at most 400 pixels on the longer side. Example: 1600×1000 gives ratio
            // 4 and 400×250, and width and height then report 400×250. Smaller images are copied
            // unchanged.
            if (!string.IsNullOrEmpty(strThumbFileName))
            {
                int nMaxLength = Math.Max(width, height);
                if (nMaxLength > 400)
                {
                    try
                    {
                        double dRatio = nMaxLength / 400d;
                        int nThumbWidth = 0;
                        int nThumbHeight = 0;
                        if (width > height)
                        {
                            nThumbWidth = 400;
                            nThumbHeight = (int)(height / dRatio);
                        }
                        else if (width < height)
                        {
                            nThumbHeight = 400;
                            nThumbWidth = (int)((float)width / dRatio);
                        }
                        else
                        {
                            nThumbWidth = 400;
                            nThumbHeight = 400;
                        }
                        width = nThumbWidth;
                        height = nThumbHeight;
                        System.Drawing.Size szThumb = new System.Drawing.Size(nThumbWidth, nThumbHeight);
                        System.Drawing.Image imgThumb = ResizeImage(BitmapImage2Bitmap(bi), szThumb);
                        System.Drawing.Imaging.EncoderParameters epThumb = new System.Drawing.Imaging.EncoderParameters(1);
                        epThumb.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Compression, (byte)40);
                        System.Drawing.Imaging.ImageCodecInfo jpegCodec = GetEncoderInfo("image/jpeg");
                        imgThumb.Save(strThumbFileName, jpegCodec, epThumb);
                        imgThumb.Dispose();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb 11489: " + strThumbFileName + ex.Message);
                            File.Copy(strFileName, strThumbFileName, true);
                        }
                        catch (Exception ex2)
                        {
                            WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail 11425: " + strThumbFileName + ex2.Message);
                            return false;
                        }
                    }
                }
                else
                {
                    try
                    {
                        File.Copy(strFileName, strThumbFileName, true);
                        WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb 11504 " + strThumbFileName);
                    }
                    catch (Exception ex)
                    {
                        WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_ERROR, ".GetImagePixel make thumb fail 4 " + strThumbFileName + ex.Message);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when this card has both images and otherCard has a front image.
        /// </summary>
        private bool UpdateImageAble(WSCard otherCard)
        {
            bool bAble = false;
            if (IsBackPicExist && IsFrontPicExist)
            {
                Console.WriteLine("otherCard.IsFrontPicExist=" + otherCard.IsFrontPicExist.ToString());
                if (otherCard.IsFrontPicExist && otherCard.IsBackPicExist)
                    bAble = true;
                else if (otherCard.IsFrontPicExist)
                    bAble = true;
            }
            return bAble;
        }

        /// <summary>
        /// Merges a duplicate into this card, then deletes otherCard's image files. With two
        /// images, this card keeps them. With one, it is moved to the front and otherCard's newer
        /// image becomes the back. With none, otherCard's images are copied and a lone back is
        /// moved to the front. Replaced images have their hash field emptied. Groups, including
        /// Social, are then merged without moving otherCard's sides.
        /// </summary>
        public bool MergeCardForDuplicate(WSCard otherCard)
        {
            if (!(IsBackPicExist && IsFrontPicExist))
            {
                if (IsBackPicExist || IsFrontPicExist)
                {
                    if (IsBackPicExist)
                        SwitchSide(true);
                    string strOtherPic = string.Empty;
                    if (otherCard.IsFrontPicExist && otherCard.IsBackPicExist)
                    {
                        // The front wins ties, since Compare returns 0 for equal times.
                        if (DateTime.Compare(otherCard.LastImgFrontModifytime, otherCard.LastImgBackModifytime) >= 0)
                            strOtherPic = otherCard.Front_Pic;
                        else
                            strOtherPic = otherCard.Back_Pic;
                    }
                    else if (otherCard.IsFrontPicExist)
                        strOtherPic = otherCard.Front_Pic;
                    else if (otherCard.IsBackPicExist)
                        strOtherPic = otherCard.Back_Pic;

                    // The copy is skipped when the chosen picture is this card's own front path or
                    // when there is no picture.
                    if (strOtherPic != Front_Pic && !string.IsNullOrEmpty(strOtherPic))
                    {
                        UpdateImage(strOtherPic, CardImageType.CIT_BACK);
                        BackSHA1 = string.Empty;
                    }
                }
                else
                {
                    if (otherCard.IsFrontPicExist)
                    {
                        UpdateImage(otherCard.Front_Pic, CardImageType.CIT_FRONT);
                        FrontSHA1 = string.Empty;
                    }
                    if (otherCard.IsBackPicExist)
                    {
                        UpdateImage(otherCard.Back_Pic, CardImageType.CIT_BACK);
                        BackSHA1 = string.Empty;
                    }
                    if (IsBackPicExist && !IsFrontPicExist)
                        SwitchSide(true);
                }
            }

            string strMergeText = null;
            Name.MergeGroup(otherCard.Name, ref strMergeText);
            Organization.MergeGroup(otherCard.Organization, ref strMergeText);
            Phone.MergeGroup(otherCard.Phone, ref strMergeText);
            Web.MergeGroup(otherCard.Web, ref strMergeText);
            Ims.MergeGroup(otherCard.Ims, ref strMergeText);
            Social.MergeGroup(otherCard.Social, ref strMergeText);
            EMail.MergeGroup(otherCard.EMail, ref strMergeText);
            Address.MergeGroup(otherCard.Address, ref strMergeText);
            Date.MergeGroup(otherCard.Date, ref strMergeText);
            if (Logo.Length == 0 && otherCard.Logo.Length > 0)
            {
                UpdateImage(otherCard.Logo, CardImageType.CIT_LOGO);
                LogoSHA1 = string.Empty;
                m_rNormalField.RemoveField(WCFieldID.Logo_Pic_Local_Mdy_Time);
            }
            m_rNormalField.MergeGroup(otherCard.m_rNormalField, ref strMergeText);
            UpdateTime(false);

            Note += strMergeText;

            FinialCard();
            // Runs last, after every image this card needs has been copied out of otherCard's
            // files.
            otherCard.WasteCard();
            return true;
        }

        /// <summary>
        /// Deletes a temporary card's files. For each derived image with no stored path, the name
        /// is built by swapping the main image's suffix, such as _f.jpg to _fs.jpg.
        /// </summary>
        private void DeleteTempImage(WSCard aTempCard)
        {
            try
            {
                string strLogo = aTempCard.Logo.Trim().Length == 0 ? aTempCard.Front_Pic.Replace("_f.jpg", "_l.jpg") : aTempCard.Logo;
                string strFrontThumb = aTempCard.Front_Pic_Thumb.Trim().Length == 0 ? aTempCard.Front_Pic.Replace("_f.jpg", "_fs.jpg") : aTempCard.Front_Pic_Thumb;
                string strFrontGoogle = aTempCard.Front_Pic_Google.Trim().Length == 0 ? aTempCard.Front_Pic.Replace("_f.jpg", "_fg.jpg") : aTempCard.Front_Pic_Google;
                string strBackThumb = aTempCard.Back_Pic_Thumb.Trim().Length == 0 ? aTempCard.Back_Pic.Replace("_b.jpg", "_bs.jpg") : aTempCard.Back_Pic_Thumb;
                string strBackGoogle = aTempCard.Back_Pic_Google.Trim().Length == 0 ? aTempCard.Back_Pic.Replace("_b.jpg", "_bg.jpg") : aTempCard.Back_Pic_Google;
                Delete_Pic(aTempCard.Front_Pic);
                Delete_Pic(aTempCard.Back_Pic);
                Delete_Pic(strLogo);
                Delete_Pic(strFrontThumb);
                Delete_Pic(strBackThumb);
                Delete_Pic(strFrontGoogle);
                Delete_Pic(strBackGoogle);
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_WARNING, "DelTempPic errormsg : " + ex.Message);
            }
        }

        /// <summary>
        /// Skips empty paths. File.Exists returns false for null and for missing files, so those
        /// are skipped too, and any deletion error is logged rather than thrown.
        /// </summary>
        private void Delete_Pic(string strFilePath)
        {
            try
            {
                if (string.Empty != strFilePath)
                {
                    if (File.Exists(strFilePath))
                    {
                        File.Delete(strFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                WSLog.WriteLog(XGlobalStorage.GetGlobalX().EnvirObj, "Kernel", LOG_LEVEL.LL_WARNING, "DelPic errormsg: " + ex.Message);
            }
        }

        #endregion Image

        /// <summary>
        /// Returned by CardPicStatus; V and H give each side's orientation as decided by IsVert.
        /// </summary>
        public enum IMAGESTATUS
        {
            IS_NONE = 0,
            IS_SINGLE_FRONT_V = 1,
            IS_SINGLE_FRONT_H = 2,
            IS_SINGLE_BACK_V = 3,
            IS_SINGLE_BACK_H = 4,
            IS_DOUBLE_FRONT_V_BACK_H = 5,
            IS_DOUBLE_FRONT_V_BACK_V = 6,
            IS_DOUBLE_FRONT_H_BACK_H = 7,
            IS_DOUBLE_FRONT_H_BACK_V = 8,
        }

        public enum KernelLangID
        {
            B5_LANG = 0,
            HK_LANG = 1,
            GB_LANG = 2,
            EN_LANG = 3,
            DE_LANG = 4,
            FR_LANG = 5,
            IT_LANG = 6,
            ES_LANG = 7,
            NO_LANG = 8,
            HU_LANG = 9,
            PL_LANG = 10,
            SE_LANG = 11,
            NL_LANG = 12,
            TR_LANG = 13,
            RU_LANG = 14,
            JP_LANG = 15,
            KS_LANG = 16,
            DK_LANG = 17,
            FI_LANG = 18,
            PT_LANG = 19,
            GR_LANG = 20,
            BR_LANG = 21,
            MX_LANG = 22,
            CZ_LANG = 23,
            SK_LANG = 24,
            AE_LANG = 26,
            TH_LANG = 27,
        }
}
}
