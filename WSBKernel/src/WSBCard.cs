/*
 * Declares the shared enumerations for card data: field length limits, sync and upload states,
 * address formats, card sides, share groups with their per-card limits, image operations, content
 * types, source application IDs and card status flags. Most members have explicit numbers, and
 * several enums start at 1, so a default value of 0 matches no named member. WDisplayCard turns
 * SHARE_GROUP, AddrID and APPID member names into text lookup keys, so renaming one of those
 * members changes which display name it finds.
 */
namespace WSBKernel
{
    /// <summary>
    /// Several members share a value (both image size limits are 20, and many text limits are 128).
    /// Enum.ToString on such a value may return any of the names that carry it.
    /// </summary>
    public enum MaxLengthField
    {
        MAX_LENGTH_LOGO_WIDTH = 240,//Logo 圖檔寬
        MAX_LENGTH_CARD_IMAGE_WIDTH = 1440,//名片圖檔寬
        MAX_LENGTH_LOGO_SIZE = 20,//Logo 圖檔MByte
        MAX_LENGTH_CARD_IMAGE_SIZE = 20,//名片圖檔MByte
        MAX_LENGTH_NAME = 64,//姓名
        MAX_LENGTH_Company = 128,//公司名稱
        MAX_LENGTH_Phone = 32,//電話號碼
        MAX_LENGTH_EMAIL = 128,//email
        MAX_LENGTH_WEB = 128,//首頁,內頁,部落格等網址
        MAX_LENGTH_IMS = 128,//即時通訊軟體
        MAX_LENGTH_STREET = 256,//路、巷、弄、號、樓等
        MAX_LENGTH_ADDRESS = 64,//直轄市、縣、市、鄉、村、鎮
        MAX_LENGTH_COUNTRY_CODE = 16,//ISO Country Code
        MAX_LENGTH_SOCIAL_NETWORK = 128,//社群網絡
        MAX_LENGTH_CUSTOMFIELD_HEADER = 64,//自訂欄位標題
        MAX_LENGTH_CUSTOMFIELD_CONTENT = 128,//自訂欄位內容
        MAX_LENGTH_CUSTOMFIELD_TEXT = 256,//自訂欄位自由文字
        MAX_LENGTH_NOTE = 4096,//註記事項
        MAX_LENGTH_NICKNAME = 64,//暱稱
        MAX_LENGTH_CORPATE_NUMBER = 32,//「統一編號」
        MAX_LENGTH_CORPATE_NORMAL = 64,
        MAX_LENGTH_OFFICE_ADDRESS=256,

        MAX_LENGTH_CATEGORY=40,

    }
    public enum SyncAction
    {
        /// <summary>
        /// Numbering starts at 1, so an uninitialized SyncAction of 0 matches none of these
        /// members.
        /// </summary>
        AC_NONE=1,
        AC_ADD=2,//表示Mobile端新增
        AC_UPDATE=3,
        AD_DELETE=4 //delete a name card
    }
    public enum SyncStatus
    {
        UPLOAD=1,//待上傳
        DOWNLOAD=2//待下載
    }
    public enum UploadType
    {
        UPLOADED = 1,//已上傳
        UNUPLOADED = 2,//未上傳        
        UPLOADED_WITH_MODIFY=3//已上傳但被修改
    }

    public enum ADDR_FMT
    {
        AF_NONE=0,
        AF_TAIWAN=1,
        AF_USA=2,
        AF_EUROPE=3,
        AF_JAPAN=4,
        AF_KOREA = 5,
        AF_SINGAPORE = 6,
        AF_INDIA = 7,
        AF_CANADA = 8,
        AF_RUSSIA = 9,
        AF_HUNGARY = 10
    }

    public enum CARDSIDE
    {
        CS_FRONT = 0,
        CS_BACK = 1,
        CS_NOLINK = 2,
    }

    public enum PicCountType
    {
        NONE,
        SINGEL,
        DOUBLE
    }

    /// <summary>
    /// A value of -1 marks groups with no fixed count. The products spell out the limits, such as
    /// 3*2 = 6 for address and 5*2 = 10 for instant messaging. Equal values such as 16 make their
    /// names interchangeable to ToString.
    /// </summary>
    public enum SHARE_GROUP_MAX_COUNT
    {
        SGMC_NORMAL = -1,
        SGMC_PHONE = 16,
        SGMC_ADDRESS = 3*2,
        SGMC_EMAIL = 3*2,
        SGMC_WEB = 3*2,
        SGMC_IMS = 5*2,
        SGMC_COMPANY=3*2,
        SGMC_NAME=4,
        SGMC_DATE=4,
        SGMC_CATEGORY=-1,
        SGMC_USERDEFINE=16,
        SGMC_USERCUSTOM=16,
        SGMC_SHA1=3*2,
        SGMC_IMGFILE=7,
        SGMC_SOCIAL=5*2

    }

    /// <summary>
    /// The member names double as text lookup keys in WDisplayCard.GroupName, and the member count
    /// sets GroupCount.
    /// </summary>
    public enum SHARE_GROUP 
    {
        SG_NONE=0,
        SG_NAME=1,
        SG_COMPANY=2,
        SG_PHONE=3,
        SG_ADDRESS=4,
        SG_EMAIL=5,
        SG_WEB=6,
        SG_IMS=7,
        SG_CATEGORY=8,
        SG_DATE=9,
        SG_NORMAL=10,
        SG_USERDEFINE=11,
        SG_IMAGEFILE=12,
        SG_USERCUSTOM=13,
        SG_SHA1=14,
        SG_SOCIAL=15
    }

    public enum IMAGE_TYPE_SET
    {
        ITS_FRONT = 1,
        ITS_BACK = 2,
        ITS_LOGO = 3
    }

    public enum IMAGE_TYPE_GET
    {
        IT_INSERT = 1,
        IT_GET_FULL = 2,
        IT_GET_HALF = 3,
        IT_GET_SMALL = 4
    }
    public enum FIELD_CONTENT_TYPE
    {
        /*string 如:2007/08/26 00:00:00*/
        FCT_DATETIME =1,
        FCT_STRING=2,
        FCT_INDEX=3,
        FCT_RECOGDATA=4,
        FCT_RECOGDATA_ADDR=5,

        /*string 如:2007/08/26*/
        FCT_DATE=6,

        FCT_INT=7
    }

    public enum Filed_action
    {
        FA_CLEAR=1,
        FA_MODIFY=2
    }

    /// <summary>
    /// Each member is mapped by WDisplayCard.AddrName to a string ID of its own; a new member also
    /// needs a case there, or its name comes back empty.
    /// </summary>
    public enum AddrID
    {
        ADDR_STREET=1,
        ADDR_CITY=2,
        ADDR_STATE=3,
        ADDR_ZIP=4,
        ADDR_COUNTRY=5,
        ADDR_DISTRICT=6
    }

    /// <summary>
    /// No explicit values, so members number from 0 in declaration order.
    /// </summary>
    public enum INDEX_TYPE
    {
        IT_HANPIN,
        IT_ZYYIN,
        IT_ENGLISH,
        IT_HANGUL,
        IT_HIRAGANA,
        IT_STOKE
    }

    /// <summary>
    /// WDisplayCard upper-cases these names into keys such as "PIM_EXCEL_FULLNAME", so a member
    /// name must match the key used for its text. The numbers are not contiguous, since 3 is
    /// unused.
    /// </summary>
    public enum APPID
    {
        Outlook = 1,
        Google = 2,
        WCXF = 4,
        Text = 5,
        Image = 6,
        OutlookExpress =7,
        WindowsContact =8,
        ACT=9,
        LotusNote=10,
        Excel=11,
        Access=12,
        CSV=13,
        VCard=14,
        SalesForce=15,
        SalesForceLead=16,
        WCF =17,
        Dbank = 18,
        Dropbox = 19,
        NAS = 20,
        WC8Database = 21,
		MsExchange = 22,
        Office365 = 23,
        QContactz = 24
    }

    public enum CARD_CREATE_TYPE
    {
        CCT_RECOG = 1,
        CCT_TYPE = 2,
        CCT_IMPORT_FROM_APP = 3
    }
    public enum CARD_USE_FOR
    { 
        CUF_INSTER_TO_DB=1,
        CUF_MODIFY_ALL_TO_DB=2,
        CUF_MODIFY_PARTIAL_TO_DB=3,
        CUF_GET_FROM_DB=4,
        CUF_MAIL_SELECT=5,
        WSCARD_USE_FOR_COMPANY=6,
        // A card moved into a secretary's category; a shared card fetched for the list.
        CARD_FOR_APPOINTMENT=7,
        useForMobile=8

    }
    public enum COUNTRY_IN_ADDRESS_DISPLAY
    {
        CIAD_NOCOUNTRY=1,
        CIAD_WITH_COUNTRY=2,
        CIAD_ONE_COUNTRY_NOT_DISPLAY=3
    }

    public enum CARD_STATUS
    {
        /// <summary>
        /// 未讀
        /// </summary>
        CC_UNREAD = 0,
        /// <summary>
        /// 已讀
        /// </summary>
        CC_READ = 1
    }

    /// <summary>
    /// True is 0 and false is 1, so an integer flag must be converted through these members and not
    /// as a plain 0 or 1 boolean.
    /// </summary>
    public enum CARD_FAVORITE
    {
        CF_TRUE = 0,
        CF_FALSE = 1
    }

    public enum CARD_SIDE_TYPE
    {
        /// <summary>
        /// 沒連結
        /// </summary>
        CST_NOCARD = 0,
        /// <summary>
        /// 單面名片
        /// </summary>
        CST_SINGLE = 1,
        /// <summary>
        /// 雙名片
        /// </summary>
        CST_DOUBLE = 2
    }

    public enum ValidateUsefor
    { 
        VUFSUCCESS=1,
        VUFNAMEEMPTY=2,
        VUFKEYEMPTY=3
    }

    public enum UI_TREEMODE
    {
        UTM_MLayerSCate = 1,
        UTM_SLayerMCate = 2
    }

    public enum WACATEGORYTYPE
    {
        ALL=0,
        FAVORITE=1,
        NORMAL=2,
        OTHER=3
    }
}
