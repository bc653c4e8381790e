namespace WSBKernel
{
    /// <summary>
    /// Each label is a distinct single bit, so labels can be combined with bitwise OR and tested
    /// with AND. The enum has no Flags attribute, so ToString prints a combined value such as 0x3
    /// as a number, not as a list of names.
    /// </summary>
    public enum WCLabelID
    {
        /// <summary>
        /// No bits set, which is also default(WCLabelID). Any new label must take the next unused
        /// power of two, 0x40, or it will overlap an existing bit.
        /// </summary>
        LABEL_ZERO = 0,
        LABEL_LOCAL = 0x1,
        LABEL_GOOGLE = 0x2,
        LABEL_OUTLOOK = 0x4,
        LABEL_ACT = 0x8,
        LABEL_PERSON = 0x10,
        LABEL_SECRETARY = 0x20,
        // Labels the card database names besides these.
        WCLID_ENTERPRISE = 0x40,
        MAPPING_LABEL = 0x80,
        BLACKLIST_LABEL = 0x100,
        SCANCONTACT_LABEL = 0x200,
    }

    /// <summary>
    /// Numbering starts at 1. The value 0, which is default(WCUDUserfor) and what an uninitialised
    /// field holds, has no name here. Enum.IsDefined returns false for it.
    /// </summary>
    public enum WCUDUserfor
    {
        /// <summary>
        /// The members after this take 2 and 3 by implicit increment. Inserting a member here
        /// shifts UD_ALPHA and UD_UNRECOG to new values.
        /// </summary>
        UD_ASIA = 1,
        UD_ALPHA,
        UD_UNRECOG,
        UD_CROP = UD_ASIA,
        UD_OWN = UD_ALPHA,
    };

    /// <summary>
    /// The high nibble groups a folder by source: 0x1_ is local and 0x2_ is google. Within a group,
    /// root is the lowest value, and the members without explicit values count up from it.
    /// </summary>
    public enum WCSpecCate
    {
        /// <summary>
        /// Zero means no special folder and is the default value of the type.
        /// </summary>
        SPCATE_EMPTY = 0,
        /*local*/
        SPCATE_LOCAL_ROOT = 0x11,
        /// <summary>
        /// Implicit values run from here to SPCATE_LOCAL_UNCHECK: 0x12 through 0x18.
        /// </summary>
        SPCATE_LOCAL_UNFILED,
        SPCATE_LOCAL_RECYCLEBIN,
        SPCATE_LOCAL_MYCONTACT,
        SPCATE_LOCAL_FRIEND,
        SPCATE_LOCAL_FAMILY,
        SPCATE_LOCAL_COWORKER,
        SPCATE_LOCAL_UNCHECK,
        /// <summary>
        /// Explicitly 0x1A, which leaves 0x19 unused. A member added after UNCHECK without an
        /// explicit value would take 0x19, not collide with FAVORITE.
        /// </summary>
        SPCATE_LOCAL_FAVORITE = 0x1A,
        /*google*/
        SPCATE_GOOGLE_ROOT = 0x21,
        /// <summary>
        /// Implicit values run from here to SPCATE_GOOGLE_COWORKER: 0x22 through 0x27.
        /// </summary>
        SPCATE_GOOGLE_OTHER,
        SPCATE_GOOGLE_RECYCLE,
        SPCATE_GOOGLE_MYCONTACT,
        SPCATE_GOOGLE_FRIEND,
        SPCATE_GOOGLE_FAMILY,
        SPCATE_GOOGLE_COWORKER,
        /// <summary>
        /// Explicitly 0x29, which leaves 0x28 unused. This mirrors the gap in the local group.
        /// </summary>
        SPCATE_GOOGLE_FAVORITE = 0x29,
        /*exchange: the root of the card database's enterprise label*/
        WCSC_EXCHANGE = 0x31,
    };

    // Listed fields that we implemented, refer to:
    // http://msdn.microsoft.com/en-us/library/aa494144%28v=office.12%29.aspx
    public enum WCFieldID
    {
        /// <summary>
        /// A field id is its WCFieldCateID value shifted left four bits, plus a slot in the low
        /// nibble. For example, Mobile3 = 0x0132 gives category 0x013 (Mobile) and slot 2. Prefix1
        /// = 0x6300 gives category 0x630 (Prefix) and slot 0. The low nibble holds at most 16
        /// slots, and that is why phone groups stop at 16.
        /// </summary>
        NULLFIELD =         0x0000,
        // name
        Name1 =             0x0010,     // Simplified-Chinese
        /// <summary>
        /// In the name, company, position and department groups, slots 0 to 3 carry the four script
        /// variants listed in these comments. Slots 4 and 5, where present, are reserved.
        /// </summary>
        Name2 =             0x0011,     // Traditional-Chinese
        Name3 =             0x0012,     // Japanese
        Name4 =             0x0013,     // Korean
        First_Name1 =       0x0020,     // Simplified-Chinese
        First_Name2 =       0x0021,     // Traditional-Chinese
        First_Name3 =       0x0022,     // Japanese
        First_Name4 =       0x0023,     // Korean
        Last_Name1  =       0x0030,     // Simplified-Chinese
        Last_Name2  =       0x0031,     // Traditional-Chinese
        Last_Name3  =       0x0032,     // Japanese
        Last_Name4  =       0x0033,     // Korean
        Middle_Name1 =      0x0040,     // Simplified-Chinese
        Middle_Name2 =      0x0041,     // Traditional-Chinese
        Middle_Name3 =      0x0042,     // Japanese
        Middle_Name4 =      0x0043,     // Korean
        Pronu_Name1  =      0x0230,     // Simplified-Chinese
        Pronu_Name2  =      0x0231,     // Traditional-Chinese
        Pronu_Name3  =      0x0232,     // Japanese
        Pronu_Name4  =      0x0233,     // Korean
        Pronu_First_Name1 = 0x0210,     // Simplified-Chinese
        Pronu_First_Name2 = 0x0211,     // Traditional-Chinese
        Pronu_First_Name3 = 0x0212,     // Japanese
        Pronu_First_Name4 = 0x0213,     // Korean
        Pronu_Last_Name1  = 0x0220,     // Simplified-Chinese
        Pronu_Last_Name2  = 0x0221,     // Traditional-Chinese
        Pronu_Last_Name3  = 0x0222,     // Japanese
        Pronu_Last_Name4  = 0x0223,     // Korean
        Prefix1 =           0x6300,     // Simplified-Chinese
        Prefix2 =           0x6301,     // Traditional-Chinese
        Prefix3 =           0x6302,     // Japanese
        Prefix4 =           0x6303,     // Korean
        Suffix1 =           0x6310,     // Simplified-Chinese
        Suffix2 =           0x6311,     // Traditional-Chinese
        Suffix3 =           0x6312,     // Japanese
        Suffix4 =           0x6313,     // Korean
        Nick_Name =         0x2010,
        Name_Asia1 =        0x0270,     // Simplified-Chinese
        Name_Asia2 =        0x0271,     // Traditional-Chinese
        Name_Asia3 =        0x0272,     // Japanese
        Name_Asia4 =        0x0273,     // Korean

        // organization
        Company1   =        0x0050,     // Simplified-Chinese
        Company2   =        0x0051,     // Traditional-Chinese
        Company3   =        0x0052,     // Japanese
        Company4   =        0x0053,     // Korean
        /// <summary>
        /// Reserved slots 4 and 5 still occupy ids 0x0054 and 0x0055. Do not reuse them for another
        /// category's field.
        /// </summary>
        Company5   =        0x0054,     // reserved
        Company6   =        0x0055,     // reserved
        Pronu_Company1 =    0x0240,     // Simplified-Chinese
        Pronu_Company2 =    0x0241,     // Traditional-Chinese
        Pronu_Company3 =    0x0242,     // Japanese
        Pronu_Company4 =    0x0243,     // Korean
        Pronu_Company5 =    0x0244,     // reserved
        Pronu_Company6 =    0x0245,     // reserved
        Position1  =        0x0060,     // Simplified-Chinese
        Position2  =        0x0061,     // Traditional-Chinese
        Position3  =        0x0062,     // Japanese
        Position4  =        0x0063,     // Korean
        Position5  =        0x0064,     // reserved
        Position6  =        0x0065,     // reserved
        Department1 =       0x0070,     // Simplified-Chinese
        Department2 =       0x0071,     // Traditional-Chinese
        Department3 =       0x0072,     // Japanese
        Department4 =       0x0073,     // Korean
        Department5 =       0x0074,     // reserved
        Department6 =       0x0075,     // reserved

        // Phones
        Office_TEL1  =      0x00B0,     // PSTN Number
        /// <summary>
        /// Every phone category fills all sixteen slots, 0x_0 through 0x_F. A seventeenth number
        /// would spill into the next category's id range; for example, Office_TEL would run into
        /// 0x00C0, Home_TEL1.
        /// </summary>
        Office_TEL2  =      0x00B1,     // PSTN Number
        Office_TEL3  =      0x00B2,     // PSTN Number
        Office_TEL4  =      0x00B3,     // PSTN Number
        Office_TEL5  =      0x00B4,     // PSTN Number
        Office_TEL6  =      0x00B5,     // PSTN Number
        Office_TEL7  =      0x00B6,     // PSTN Number
        Office_TEL8  =      0x00B7,     // PSTN Number
        Office_TEL9  =      0x00B8,     // PSTN Number
        Office_TEL10 =      0x00B9,     // PSTN Number
        Office_TEL11 =      0x00BA,     // PSTN Number
        Office_TEL12 =      0x00BB,     // PSTN Number
        Office_TEL13 =      0x00BC,     // PSTN Number
        Office_TEL14 =      0x00BD,     // PSTN Number
        Office_TEL15 =      0x00BE,     // PSTN Number
        Office_TEL16 =      0x00BF,     // PSTN Number
		Home_TEL1    =      0x00C0,     // PSTN Number
        Home_TEL2    =      0x00C1,     // PSTN Number
        Home_TEL3    =      0x00C2,     // PSTN Number
        Home_TEL4    =      0x00C3,     // PSTN Number
        Home_TEL5    =      0x00C4,     // PSTN Number
        Home_TEL6    =      0x00C5,     // PSTN Number
        Home_TEL7    =      0x00C6,     // PSTN Number
        Home_TEL8    =      0x00C7,     // PSTN Number
        Home_TEL9    =      0x00C8,     // PSTN Number
        Home_TEL10   =      0x00C9,     // PSTN Number
        Home_TEL11   =      0x00CA,     // PSTN Number
        Home_TEL12   =      0x00CB,     // PSTN Number
        Home_TEL13   =      0x00CC,     // PSTN Number
        Home_TEL14   =      0x00CD,     // PSTN Number
        Home_TEL15   =      0x00CE,     // PSTN Number
        Home_TEL16   =      0x00CF,     // PSTN Number
        GoogleVoice1 =      0x2110,     // PSTN Number
        GoogleVoice2 =      0x2111,     // PSTN Number
        GoogleVoice3 =      0x2112,     // PSTN Number
        GoogleVoice4 =      0x2113,     // PSTN Number
        GoogleVoice5 =      0x2114,     // PSTN Number
        GoogleVoice6 =      0x2115,     // PSTN Number
        GoogleVoice7 =      0x2116,     // PSTN Number
        GoogleVoice8 =      0x2117,     // PSTN Number
        GoogleVoice9 =      0x2118,     // PSTN Number
        GoogleVoice10 =     0x2119,     // PSTN Number
        GoogleVoice11 =     0x211A,     // PSTN Number
        GoogleVoice12 =     0x211B,     // PSTN Number
        GoogleVoice13 =     0x211C,     // PSTN Number
        GoogleVoice14 =     0x211D,     // PSTN Number
        GoogleVoice15 =     0x211E,     // PSTN Number
        GoogleVoice16 =     0x211F,     // PSTN Number
        IPhone1 =           0x2120,     // PSTN Number
        IPhone2 =           0x2121,     // PSTN Number
        IPhone3 =           0x2122,     // PSTN Number
        IPhone4 =           0x2123,     // PSTN Number
        IPhone5 =           0x2124,     // PSTN Number
        IPhone6 =           0x2125,     // PSTN Number
        IPhone7 =           0x2126,     // PSTN Number
        IPhone8 =           0x2127,     // PSTN Number
        IPhone9 =           0x2128,     // PSTN Number
        IPhone10 =          0x2129,     // PSTN Number
        IPhone11 =          0x212A,     // PSTN Number
        IPhone12 =          0x212B,     // PSTN Number
        IPhone13 =          0x212C,     // PSTN Number
        IPhone14 =          0x212D,     // PSTN Number
        IPhone15 =          0x212E,     // PSTN Number
        IPhone16 =          0x212F,     // PSTN Number
        /// <summary>
        /// Phone ids here derive from category 0x632 (Other_TEL), which lies outside the 0x0__ and
        /// 0x2__ ranges of the older phone categories.
        /// </summary>
        Other_TEL1 =        0x6320,     // PSTN Number  渁newfield
        Other_TEL2 =        0x6321,     // PSTN Number  渁newfield
        Other_TEL3 =        0x6322,     // PSTN Number  渁newfield
        Other_TEL4 =        0x6323,     // PSTN Number  渁newfield
        Other_TEL5 =        0x6324,     // PSTN Number  渁newfield
        Other_TEL6 =        0x6325,     // PSTN Number  渁newfield
        Other_TEL7 =        0x6326,     // PSTN Number  渁newfield
        Other_TEL8 =        0x6327,     // PSTN Number  渁newfield
        Other_TEL9 =        0x6328,     // PSTN Number  渁newfield
        Other_TEL10 =       0x6329,     // PSTN Number  渁newfield
        Other_TEL11 =       0x632A,     // PSTN Number  渁newfield
        Other_TEL12 =       0x632B,     // PSTN Number  渁newfield
        Other_TEL13 =       0x632C,     // PSTN Number  渁newfield
        Other_TEL14 =       0x632D,     // PSTN Number  渁newfield
        Other_TEL15 =       0x632E,     // PSTN Number  渁newfield
        Other_TEL16 =       0x632F,     // PSTN Number  渁newfield
        Company_Main_TEL1 =    0x00E0,     // PSTN Number
        Company_Main_TEL2 =    0x00E1,     // PSTN Number
        Company_Main_TEL3 =    0x00E2,     // PSTN Number
        Company_Main_TEL4 =    0x00E3,     // PSTN Number
        Company_Main_TEL5 =    0x00E4,     // PSTN Number
        Company_Main_TEL6 =    0x00E5,     // PSTN Number
        Company_Main_TEL7 =    0x00E6,     // PSTN Number
        Company_Main_TEL8 =    0x00E7,     // PSTN Number
        Company_Main_TEL9 =    0x00E8,     // PSTN Number
        Company_Main_TEL10 =   0x00E9,     // PSTN Number
        Company_Main_TEL11 =   0x00EA,     // PSTN Number
        Company_Main_TEL12 =   0x00EB,     // PSTN Number
        Company_Main_TEL13 =   0x00EC,     // PSTN Number
        Company_Main_TEL14 =   0x00ED,     // PSTN Number
        Company_Main_TEL15 =   0x00EE,     // PSTN Number
        Company_Main_TEL16 =   0x00EF,     // PSTN Number
        Office_FAX1 =       0x0100,     // PSTN Number
        Office_FAX2 =       0x0101,     // PSTN Number
        Office_FAX3 =       0x0102,     // PSTN Number
        Office_FAX4 =       0x0103,     // PSTN Number
        Office_FAX5 =       0x0104,     // PSTN Number
        Office_FAX6 =       0x0105,     // PSTN Number
        Office_FAX7 =       0x0106,     // PSTN Number
        Office_FAX8 =       0x0107,     // PSTN Number
        Office_FAX9 =       0x0108,     // PSTN Number
        Office_FAX10 =      0x0109,     // PSTN Number
        Office_FAX11 =      0x010A,     // PSTN Number
        Office_FAX12 =      0x010B,     // PSTN Number
        Office_FAX13 =      0x010C,     // PSTN Number
        Office_FAX14 =      0x010D,     // PSTN Number
        Office_FAX15 =      0x010E,     // PSTN Number
        Office_FAX16 =      0x010F,     // PSTN Number
		Home_FAX1    =      0x0110,     // PSTN Number
        Home_FAX2    =      0x0111,     // PSTN Number
        Home_FAX3    =      0x0112,     // PSTN Number
        Home_FAX4    =      0x0113,     // PSTN Number
        Home_FAX5    =      0x0114,     // PSTN Number
        Home_FAX6    =      0x0115,     // PSTN Number
        Home_FAX7    =      0x0116,     // PSTN Number
        Home_FAX8    =      0x0117,     // PSTN Number
        Home_FAX9    =      0x0118,     // PSTN Number
        Home_FAX10   =      0x0119,     // PSTN Number
        Home_FAX11   =      0x011A,     // PSTN Number
        Home_FAX12   =      0x011B,     // PSTN Number
        Home_FAX13   =      0x011C,     // PSTN Number
        Home_FAX14   =      0x011D,     // PSTN Number
        Home_FAX15   =      0x011E,     // PSTN Number
        Home_FAX16   =      0x011F,     // PSTN Number
        Mobile1  =          0x0130,     // PSTN Number
        Mobile2  =          0x0131,     // PSTN Number
        Mobile3  =          0x0132,     // PSTN Number
        Mobile4  =          0x0133,     // PSTN Number
        Mobile5  =          0x0134,     // PSTN Number
        Mobile6  =          0x0135,     // PSTN Number
        Mobile7  =          0x0136,     // PSTN Number
        Mobile8  =          0x0137,     // PSTN Number
        Mobile9  =          0x0138,     // PSTN Number
        Mobile10  =          0x0139,     // PSTN Number
        Mobile11  =          0x013A,     // PSTN Number
        Mobile12  =          0x013B,     // PSTN Number
        Mobile13  =          0x013C,     // PSTN Number
        Mobile14  =          0x013D,     // PSTN Number
        Mobile15  =          0x013E,     // PSTN Number
        Mobile16  =          0x013F,     // PSTN Number
        Pager1  =           0x0140,     // PSTN Number
        Pager2  =           0x0141,     // PSTN Number
        Pager3  =           0x0142,     // PSTN Number
        Pager4  =           0x0143,     // PSTN Number
        Pager5  =           0x0144,     // PSTN Number
        Pager6  =           0x0145,     // PSTN Number
        Pager7  =           0x0146,     // PSTN Number
        Pager8  =           0x0147,     // PSTN Number
        Pager9  =           0x0148,     // PSTN Number
        Pager10  =           0x0149,     // PSTN Number
        Pager11  =          0x014A,     // PSTN Number
        Pager12  =          0x014B,     // PSTN Number
        Pager13  =          0x014C,     // PSTN Number
        Pager14  =          0x014D,     // PSTN Number
        Pager15  =          0x014E,     // PSTN Number
        Pager16  =          0x014F,     // PSTN Number

        // Addresses
        Office_Address1 =   0x0080,     // Address
        /// <summary>
        /// Address, email and web groups use only six slots, 0x_0 to 0x_5. Slots 6 to F of each
        /// category have no names.
        /// </summary>
        Office_Address2 =   0x0081,     // Address
        Office_Address3 =   0x0082,     // Address
        Office_Address4 =   0x0083,     // Address
        Office_Address5 =   0x0084,     // Address
        Office_Address6 =   0x0085,     // Address
        Home_Address1   =   0x0090,     // Address
        Home_Address2   =   0x0091,     // Address
        Home_Address3   =   0x0092,     // Address
        Home_Address4   =   0x0093,     // Address
        Home_Address5   =   0x0094,     // Address
        Home_Address6   =   0x0095,     // Address
        Other_Address1  =   0x00A0,     // Address
        Other_Address2  =   0x00A1,     // Address
        Other_Address3  =   0x00A2,     // Address
        Other_Address4  =   0x00A3,     // Address
        Other_Address5  =   0x00A4,     // Address
        Other_Address6  =   0x00A5,     // Address

        // Emails
        Office_Email1 =     0x0150,     // Email Address
        Office_Email2 =     0x0151,     // Email Address
        Office_Email3 =     0x0152,     // Email Address
        Office_Email4 =     0x0153,     // Email Address
        Office_Email5 =     0x0154,     // Email Address
        Office_Email6 =     0x0155,     // Email Address
        Home_Email1 =       0x0160,     // Email Address
        Home_Email2 =       0x0161,     // Email Address
        Home_Email3 =       0x0162,     // Email Address
        Home_Email4 =       0x0163,     // Email Address
        Home_Email5 =       0x0164,     // Email Address
        Home_Email6 =       0x0165,     // Email Address
        Other_Email1 =      0x0170,     // Email Address
        Other_Email2 =      0x0171,     // Email Address
        Other_Email3 =      0x0172,     // Email Address
        Other_Email4 =      0x0173,     // Email Address
        Other_Email5 =      0x0174,     // Email Address
        Other_Email6 =      0x0175,     // Email Address

        // Web Pages
        Office_Web1 =       0x0180,     // HTTP URL
        Office_Web2 =       0x0181,     // HTTP URL
        Office_Web3 =       0x0182,     // HTTP URL
        Office_Web4 =       0x0183,     // HTTP URL
        Office_Web5 =       0x0184,     // HTTP URL
        Office_Web6 =       0x0185,     // HTTP URL
        Home_Web1 =         0x0190,     // HTTP URL
        Home_Web2 =         0x0191,     // HTTP URL
        Home_Web3 =         0x0192,     // HTTP URL
        Home_Web4 =         0x0193,     // HTTP URL
        Home_Web5 =         0x0194,     // HTTP URL
        Home_Web6 =         0x0195,     // HTTP URL
        Other_Web1 =        0x01A0,     // HTTP URL
        Other_Web2 =        0x01A1,     // HTTP URL
        Other_Web3 =        0x01A2,     // HTTP URL
        Other_Web4 =        0x01A3,     // HTTP URL
        Other_Web5 =        0x01A4,     // HTTP URL
        Other_Web6 =        0x01A5,     // HTTP URL
        /// <summary>
        /// HomePage, Blog and PersonInfo come from categories 0x633 to 0x635, so their ids fall in
        /// the 0x633_ to 0x635_ range.
        /// </summary>
        HomePage1  =    0x6330,     // HTTP URL 渁newfield
        HomePage2  =    0x6331,     // HTTP URL 渁newfield
        HomePage3  =    0x6332,     // HTTP URL 渁newfield
        HomePage4  =    0x6333,     // HTTP URL 渁newfield
        HomePage5  =    0x6334,     // HTTP URL 渁newfield
        HomePage6  =    0x6335,     // HTTP URL 渁newfield
        Blog1  =   0x6340,     // HTTP URL 渁newfield
        Blog2  =   0x6341,     // HTTP URL 渁newfield
        Blog3  =   0x6342,     // HTTP URL 渁newfield
        Blog4  =   0x6343,     // HTTP URL 渁newfield
        Blog5  =   0x6344,     // HTTP URL 渁newfield
        Blog6  =   0x6345,     // HTTP URL 渁newfield
        PersonInfo1  =      0x6350,     // HTTP URL 渁newfield
        PersonInfo2  =      0x6351,     // HTTP URL 渁newfield
        PersonInfo3  =      0x6352,     // HTTP URL 渁newfield
        PersonInfo4  =      0x6353,     // HTTP URL 渁newfield
        PersonInfo5  =      0x6354,     // HTTP URL 渁newfield
        PersonInfo6  =      0x6355,     // HTTP URL 渁newfield
        
        // IMs
        Msn1 =              0x01C0,     // Chat
        /// <summary>
        /// IM groups use ten slots, 0x_0 to 0x_9.
        /// </summary>
        Msn2 =              0x01C1,     // Chat
        Msn3 =              0x01C2,     // Chat
        Msn4 =              0x01C3,     // Chat
        Msn5 =              0x01C4,     // Chat
        Msn6 =              0x01C5,     // Chat
        Msn7 =              0x01C6,     // Chat
        Msn8 =              0x01C7,     // Chat
        Msn9 =              0x01C8,     // Chat
        Msn10 =              0x01C9,     // Chat
        Skype1 =            0x01D0,     // Chat
        Skype2 =            0x01D1,     // Chat
        Skype3 =            0x01D2,     // Chat
        Skype4 =            0x01D3,     // Chat
        Skype5 =            0x01D4,     // Chat
        Skype6 =            0x01D5,     // Chat
        Skype7 =            0x01D6,     // Chat
        Skype8 =            0x01D7,     // Chat
        Skype9 =            0x01D8,     // Chat
        Skype10 =            0x01D9,     // Chat
        QQ1 =       0x2130,     // Chat
        QQ2 =       0x2131,     // Chat
        QQ3 =       0x2132,     // Chat
        QQ4 =       0x2133,     // Chat
        QQ5 =       0x2134,     // Chat
        QQ6 =       0x2135,     // Chat
        QQ7 =       0x2136,     // Chat
        QQ8 =       0x2137,     // Chat
        QQ9 =       0x2138,     // Chat
        QQ10 =       0x2139,     // Chat
        YahooMessage1  =    0x2140,     // Chat
        YahooMessage2  =    0x2141,     // Chat
        YahooMessage3  =    0x2142,     // Chat
        YahooMessage4  =    0x2143,     // Chat
        YahooMessage5  =    0x2144,     // Chat
        YahooMessage6  =    0x2145,     // Chat
        YahooMessage7  =    0x2146,     // Chat
        YahooMessage8  =    0x2147,     // Chat
        YahooMessage9  =    0x2148,     // Chat
        YahooMessage10  =    0x2149,     // Chat
        ICQ1  =   0x2150,     // Chat    戙enamed
        ICQ2  =   0x2151,     // Chat    戙enamed
        ICQ3  =   0x2152,     // Chat    戙enamed
        ICQ4  =   0x2153,     // Chat    戙enamed
        ICQ5  =   0x2154,     // Chat    戙enamed
        ICQ6  =   0x2155,     // Chat    戙enamed
        ICQ7  =   0x2156,     // Chat    戙enamed
        ICQ8  =   0x2157,     // Chat    戙enamed
        ICQ9  =   0x2158,     // Chat    戙enamed
        ICQ10  =   0x2159,     // Chat    戙enamed
        Google_Talk1  =     0x2160,     // Chat
        Google_Talk2  =     0x2161,     // Chat
        Google_Talk3  =     0x2162,     // Chat
        Google_Talk4  =     0x2163,     // Chat
        Google_Talk5  =     0x2164,     // Chat
        Google_Talk6  =     0x2165,     // Chat
        Google_Talk7  =     0x2166,     // Chat
        Google_Talk8  =     0x2167,     // Chat
        Google_Talk9  =     0x2168,     // Chat
        Google_Talk10  =     0x2169,     // Chat
        Jabber1  =  0x2170,     // Chat    渁newfield
        Jabber2  =  0x2171,     // Chat    渁newfield
        Jabber3  =  0x2172,     // Chat    渁newfield
        Jabber4  =  0x2173,     // Chat    渁newfield
        Jabber5  =  0x2174,     // Chat    渁newfield
        Jabber6  =  0x2175,     // Chat    渁newfield
        Jabber7  =  0x2176,     // Chat    渁newfield
        Jabber8  =  0x2177,     // Chat    渁newfield
        Jabber9  =  0x2178,     // Chat    渁newfield
        Jabber10  =  0x2179,     // Chat    渁newfield
        AIM1  =     0x2180,     // Chat    渁newfield
        AIM2  =     0x2181,     // Chat    渁newfield
        AIM3  =     0x2182,     // Chat    渁newfield
        AIM4  =     0x2183,     // Chat    渁newfield
        AIM5  =     0x2184,     // Chat    渁newfield
        AIM6  =     0x2185,     // Chat    渁newfield
        AIM7  =     0x2186,     // Chat    渁newfield
        AIM8  =     0x2187,     // Chat    渁newfield
        AIM9  =     0x2188,     // Chat    渁newfield
        AIM10  =     0x2189,     // Chat    渁newfield
        GADU_GADU1  = 0x2190,     // Chat    渁newfield
        GADU_GADU2  = 0x2191,     // Chat    渁newfield
        GADU_GADU3  = 0x2192,     // Chat    渁newfield
        GADU_GADU4  = 0x2193,     // Chat    渁newfield
        GADU_GADU5  = 0x2194,     // Chat    渁newfield
        GADU_GADU6  = 0x2195,     // Chat    渁newfield
        GADU_GADU7  = 0x2196,     // Chat    渁newfield
        GADU_GADU8  = 0x2197,     // Chat    渁newfield
        GADU_GADU9  = 0x2198,     // Chat    渁newfield
        GADU_GADU10  = 0x2199,     // Chat    渁newfield
		/// <summary>
		/// Other_IM sits in category 0x220, not 0x21A. The ids therefore jump from 0x2199 to
		/// 0x2200.
		/// </summary>
		Other_IM1  =        0x2200,     // Chat    渁newfield
        Other_IM2  =        0x2201,     // Chat    渁newfield
        Other_IM3  =        0x2202,     // Chat    渁newfield
        Other_IM4  =        0x2203,     // Chat    渁newfield
        Other_IM5  =        0x2204,     // Chat    渁newfield
        Other_IM6  =        0x2205,     // Chat    渁newfield
        Other_IM7  =        0x2206,     // Chat    渁newfield
        Other_IM8  =        0x2207,     // Chat    渁newfield
        Other_IM9  =        0x2208,     // Chat    渁newfield
        Other_IM10 =        0x2209,     // Chat    渁newfield

        // Other Fields
        Birthday =          0x2050,     // Date
                                        // PostalCode <-> Remark1
                                        // Relationship <-> Remark3
        Anniversary1 =      0x2080,     // Date
        /// <summary>
        /// Anniversary has four slots, 0x2080 to 0x2083, under category 0x208.
        /// </summary>
        Anniversary2 =      0x2081,     // Date
        Anniversary3 =      0x2082,     // Date
        Anniversary4 =      0x2083,     // Date
        Other_Date1  =      0x6360,     // Date 渁newfield
        Other_Date2  =      0x6361,     // Date 渁newfield
        Other_Date3  =      0x6362,     // Date 渁newfield
        Other_Date4  =      0x6363,     // Date 渁newfield
        /// <summary>
        /// Note is category 0x210 slot 0. Its id 0x2100 is unrelated to Nick_Name 0x2010, which is
        /// category 0x201.
        /// </summary>
        Note =              0x2100,     // Memo

        // Google Extensible Field
        CategoryID =                0x5100,
        GoogleExtentField2 =        0x5120,
        GoogleExtentField3 =        0x5121,
        GoogleExtentField4 =        0x5122,
        GoogleExtentField5 =        0x5123,
        GoogleExtentField6 =        0x5124,
        GoogleExtentField7 =        0x5125,
        GoogleExtentField8 =        0x5126,
        GoogleExtentField9 =        0x5127,

        // Local Extensible Field
        Front_Pic_Name =            0x5000,
        /// <summary>
        /// Front, back, their thumbnails and their google copies all share category 0x500
        /// (Pic_Name), using slots 0 to 5. The logo is in its own category, 0x504.
        /// </summary>
        Back_Pic_Name =             0x5001,
        Logo_Pic_Name =             0x5040,
        Front_Pic_Name_Thumb =      0x5002,
        Back_Pic_Name_Thumb =       0x5003,
        Front_Pic_Name_Google =		0x5004,
        Back_Pic_Name_Google =		0x5005,
        /// <summary>
        /// The six picture timestamps use slots 1 to 6 of category 0x505, the same category as the
        /// card's own Mdy_Time, which is slot 0. A lookup by category alone returns all seven.
        /// </summary>
        Front_Pic_Local_Mdy_Time =  0x5051,
        Back_Pic_Local_Mdy_Time =   0x5052,
        Logo_Pic_Local_Mdy_Time =   0x5053,
        Front_Pic_Web_Mdy_Time =    0x5054,
        Back_Pic_Web_Mdy_Time =     0x5055,
        Logo_Pic_Web_Mdy_Time =     0x5056,
        /// <summary>
        /// Front and back use slots 0 and 1 of category 0x507 (Recognize_charset).
        /// </summary>
        Recognize_charset_front =   0x5070,
        Recognize_charset_back =    0x5071,
        Card_ID =                   0x5140,
        PP_ACNT_ID =                0x50C0,
        Crt_Time =                  0x5060,
        Mdy_Time =                  0x5050,
        /// <summary>
        /// Corpate_Number is in category 0x042, next to the user custom categories 0x040 and 0x041,
        /// not in the 0x5__ block around it.
        /// </summary>
        Corpate_Number =            0x0420,
        ExtraInfo =                 0x5400,
        ExtraInfoBinary =           0x5401,
        /// <summary>
        /// The four sizes use slots 0 to 3 of category 0x521, which WCFieldCateID names
        /// CardSideLength.
        /// </summary>
        Front_CardHeight =          0x5210,
        Front_CardWidth =           0x5211,
        Back_CardHeight =           0x5212,
        Back_CardWidth =            0x5213,

		// Simple User-Defined field, collapse them into one/two/three... fields
        User_Define1 =      0x0300,     // Simple-Text
        /// <summary>
        /// User defined fields are offset by one against their categories. User_Define1 = 0x0300 is
        /// category 0x030 (WCFieldCateID.User_Define). User_Define2 = 0x0310 is category 0x031
        /// (WCFieldCateID.User_Define1). User_Define16 = 0x03F0 is category 0x03F (User_Define15).
        /// Each uses only slot 0 of its category.
        /// </summary>
        User_Define2 =      0x0310,     // Simple-Text
        User_Define3 =      0x0320,     // Simple-Text
        User_Define4 =      0x0330,     // Simple-Text
        User_Define5 =      0x0340,     // Simple-Text
        User_Define6 =      0x0350,     // Simple-Text
        User_Define7 =      0x0360,     // Simple-Text
        User_Define8 =      0x0370,     // Simple-Text
        User_Define9 =      0x0380,     // Simple-Text
        User_Define10 =     0x0390,     // Simple-Text
        User_Define11 =     0x03A0,     // Simple-Text
        User_Define12 =     0x03B0,     // Simple-Text
        User_Define13 =     0x03C0,     // Simple-Text
        User_Define14 =     0x03D0,     // Simple-Text
        User_Define15 =     0x03E0,     // Simple-Text
        User_Define16 =     0x03F0,     // Simple-Text
		/// <summary>
		/// Heads fill category 0x040, and the matching contents fill category 0x041. HeadN and
		/// ContentN share slot N-1, so each pair differs only by 0x10.
		/// </summary>
		User_Custom_Head1 =     0x0400,     // ready to append
        User_Custom_Head2 =     0x0401,     // ready to append
        User_Custom_Head3 =     0x0402,     // ready to append
        User_Custom_Head4 =     0x0403,     // ready to append
        User_Custom_Head5 =     0x0404,     // ready to append
        User_Custom_Head6 =     0x0405,     // ready to append
        User_Custom_Head7 =     0x0406,     // ready to append
        User_Custom_Head8 =     0x0407,     // ready to append
        User_Custom_Head9 =     0x0408,     // ready to append
        User_Custom_Head10 =    0x0409,     // ready to append
        User_Custom_Head11 =    0x040A,     // ready to append
        User_Custom_Head12 =    0x040B,     // ready to append
        User_Custom_Head13 =    0x040C,     // ready to append
        User_Custom_Head14 =    0x040D,     // ready to append
        User_Custom_Head15 =    0x040E,     // ready to append
        User_Custom_Head16 =    0x040F,     // ready to append
		User_Custom_Content1 =  0x0410,     // ready to append
		User_Custom_Content2 =  0x0411,     // ready to append
		User_Custom_Content3 =  0x0412,     // ready to append
		User_Custom_Content4 =  0x0413,     // ready to append
		User_Custom_Content5 =  0x0414,     // ready to append
		User_Custom_Content6 =  0x0415,     // ready to append
		User_Custom_Content7 =  0x0416,     // ready to append
		User_Custom_Content8 =  0x0417,     // ready to append
		User_Custom_Content9 =  0x0418,     // ready to append
		User_Custom_Content10 = 0x0419,     // ready to append
		User_Custom_Content11 = 0x041A,     // ready to append
		User_Custom_Content12 = 0x041B,     // ready to append
		User_Custom_Content13 = 0x041C,     // ready to append
		User_Custom_Content14 = 0x041D,     // ready to append
		User_Custom_Content15 = 0x041E,     // ready to append
		User_Custom_Content16 = 0x041F,     // ready to append
		/// <summary>
		/// The hash fields use slot 0 of categories 0x525 to 0x529. Their ids step by 0x10, not by
		/// one.
		/// </summary>
		ContactSHA1 =               0x5250,     // ready to append
		ForntSHA1 =                 0x5260,     // ready to append
		BackSHA1 =                  0x5270,     // ready to append
		LogoSHA1 =                  0x5280,     // ready to append
		CategorySHA1 =              0x5290,     // ready to append
        /// <summary>
        /// ShareAccountSHA1 is category 0x557. It sits among the social categories, not beside the
        /// other hashes.
        /// </summary>
        ShareAccountSHA1 =          0x5570,	    // ready to append
        CreateAccount =             0x5300,     // ready to append
        ModifyAccount =             0x5310,     // ready to append
        OwnerAccount =              0x5320,     // ready to append

		//Zipcode
        Office_Zipcode1=                                0x5220,
        /// <summary>
        /// The zipcode categories are 0x522, 0x523 and 0x524. In WCFieldCateID, 0x522 and 0x523 are
        /// also the values of Index_Full_Name and Index_Full_Name_Aaia.
        /// </summary>
        Office_Zipcode2=                                0x5221,       
        Office_Zipcode3=                                0x5222,       
        Office_Zipcode4=                                0x5223,       
        Office_Zipcode5=                                0x5224,       
        Office_Zipcode6=                                0x5225,       
        Home_Zipcode1=                                  0x5230,       
        Home_Zipcode2=                                  0x5231,         
        Home_Zipcode3=                                  0x5232,       
        Home_Zipcode4=                                  0x5233,       
        Home_Zipcode5=                                  0x5234,      
        Home_Zipcode6=                                  0x5235,       
        Other_Zipcode1=                                 0x5240,       
        Other_Zipcode2=                                 0x5241,         
        Other_Zipcode3=                                 0x5242,       
        Other_Zipcode4=                                 0x5243,       
        Other_Zipcode5=                                 0x5244,      
        Other_Zipcode6=                                 0x5245,        

		/// <summary>
		/// Each of these is slot 0 of its own category. For example, Create_Type 0x51D0 is category
		/// 0x51D and LabelID 0x5200 is category 0x520.
		/// </summary>
		Create_Type =                0x51D0,     // ready to append
		Status =                    0x50A0,     // ready to append
		Favorite =                  0x50B0,     // ready to append
		Index_FirstName =           0x51A0,     // ready to append
		Index_LastName =            0x51B0,     // ready to append
		Index_Company =             0x51C0,     // ready to append
		CardSideType =	            0x51E0,	    // ready to append
        LabelID =                   0x5200,	    // ready to append
        /// <summary>
        /// Slot 0 of categories 0x533 to 0x537, matching the same names in WCFieldCateID.
        /// </summary>
        IsUpload =  0x5330,
        IsSecretary =  0x5340,
        ExportedCrmAccount =  0x5350,
        ExportedCrmRecordID =  0x5360,
        ExportedCrmTargetType =  0x5370,
        /// <summary>
        /// Fields the card database names and no card here holds, each alone in its category.
        /// </summary>
        WCFID_DELTIME =  0x5600,
        WCFID_PHOTO =  0x5610,
        WCFID_BARCODE =  0x5620,
        WCFID_SIGN =  0x5630,
        WCFID_CREDITCARD_PIN_NUM =  0x5640,

        // Social Field
        Facebook1 =  0x5510,
        /// <summary>
        /// Social groups use ten slots. Twitter is category 0x550 (ids 0x5500 to 0x5509) and comes
        /// numerically before Facebook, category 0x551, even though Facebook is listed first.
        /// </summary>
        Facebook2 =  0x5511,
        Facebook3 =  0x5512,
        Facebook4 =  0x5513,
        Facebook5 =  0x5514,
        Facebook6 =  0x5515,
        Facebook7 =  0x5516,
        Facebook8 =  0x5517,
        Facebook9 =  0x5518,
        Facebook10 =  0x5519,
        Twitter1 =  0x5500,
        Twitter2 =  0x5501,
        Twitter3 =  0x5502,
        Twitter4 =  0x5503,
        Twitter5 =  0x5504,
        Twitter6 =  0x5505,
        Twitter7 =  0x5506,
        Twitter8 =  0x5507,
        Twitter9 =  0x5508,
        Twitter10 =  0x5509,
        Flicker1 =        0x5520,
        Flicker2 =        0x5521,
        Flicker3 =        0x5522,
        Flicker4 =        0x5523,
        Flicker5 =        0x5524,
        Flicker6 =        0x5525,
        Flicker7 =        0x5526,
        Flicker8 =        0x5527,
        Flicker9 =        0x5528,
        Flicker10 =        0x5529,
        LinkedIn1 =  0x5530,
        LinkedIn2 =  0x5531,
        LinkedIn3 =  0x5532,
        LinkedIn4 =  0x5533,
        LinkedIn5 =  0x5534,
        LinkedIn6 =  0x5535,
        LinkedIn7 =  0x5536,
        LinkedIn8 =  0x5537,
        LinkedIn9 =  0x5538,
        LinkedIn10 =  0x5539,
        Myspace1 =  0x5540,
        Myspace2 =  0x5541,
        Myspace3 =  0x5542,
        Myspace4 =  0x5543,
        Myspace5 =  0x5544,
        Myspace6 =  0x5545,
        Myspace7 =  0x5546,
        Myspace8 =  0x5547,
        Myspace9 =  0x5548,
        Myspace10 =  0x5549,
        SinaWeibo1 =  0x5550,
        SinaWeibo2 =  0x5551,
        SinaWeibo3 =  0x5552,
        SinaWeibo4 =  0x5553,
        SinaWeibo5 =  0x5554,
        SinaWeibo6 =  0x5555,
        SinaWeibo7 =  0x5556,
        SinaWeibo8 =  0x5557,
        SinaWeibo9 =  0x5558,
        SinaWeibo10 =  0x5559,
        OtherSocial1 =  0x5560,
        OtherSocial2 =  0x5561,
        OtherSocial3 =  0x5562,
        OtherSocial4 =  0x5563,
        OtherSocial5 =  0x5564,
        OtherSocial6 =  0x5565,
        OtherSocial7 =  0x5566,
        OtherSocial8 =  0x5567,
        OtherSocial9 =  0x5568,
        OtherSocial10 =  0x5569,
        /// <summary>
        /// OldCardID is category 0x558 slot 0. Category 0x559 (IsTempCard) has no field id in this
        /// enum.
        /// </summary>
        OldCardID =         0x5580,
    }
	
	/// <summary>
	/// Values are Windows locale identifiers. The low ten bits are the primary language, and the
	/// upper bits are the sublanguage. For example, ENGLISH 0x0409 has primary language 0x09 and
	/// sublanguage 1. The numbers are the same as the same-named entries in WCUI_CharSet and
	/// WRECOG_CharSet, so a cast through ushort keeps the language.
	/// </summary>
	public enum WCSystem_CharSet : ushort
    {
        AFRIKAANS = 0x0436,
        ALBANIAN = 0x041C,
        ARABIC = 0x0401,
        ARMENIAN = 0x042B,
        AZERI = 0x042C,
        BASQUE = 0x042D,
        BELARUSIAN = 0x0423,
        BULGARIAN = 0x0402,
        CATALAN = 0x0403,
        /// <summary>
        /// Only a primary language with no sublanguage, so it differs from both CHINESE_SC 0x0804
        /// and CHINESE_TC 0x0404.
        /// </summary>
        CHINESE_AUTO = 0x0004,   // Auto detect by code page of the ANSI API
        CHINESE_SC = 0x0804,
        CHINESE_TC = 0x0404,
        CROATIAN = 0x041A,
        CZECH = 0x0405,
        DANISH = 0x0406,
        DUTCH = 0x0413,
        ENGLISH = 0x0409,
        ESTONIAN = 0x0425,
        FAEROESE = 0x0438,
        FARSI = 0x0429,
        FINNISH = 0x040B,
        FRENCH = 0x040C,
        GEORGIAN = 0x0437,
        GERMAN = 0x0407,
        GREECE = 0x0408,
        HEBREW = 0x040D,
        HINDI = 0x0439,
        HUNGARIAN = 0x040E,
        ICELANDIC = 0x040F,
        INDONESIAN = 0x0421,
        ITALIAN = 0x0410,
        JAPANESE = 0x0411,
        KAZAKH = 0x043F,
        KONKANI = 0x0457,
        KOREAN = 0x0412,
        LATVIAN = 0x0426,
        LITHUANIAN = 0x0427,
        MACEDONIAN = 0x042F,
        MALAY = 0x043E,
        MARATHI = 0x044E,
        NORWEGIAN = 0x0414,
        POLISH = 0x0415,
        /// <summary>
        /// PORTUGUESE 0x0816 and PORTUGUESE_BZ 0x0416 share primary language 0x16 and differ only
        /// in sublanguage.
        /// </summary>
        PORTUGUESE = 0x0816,
        PORTUGUESE_BZ = 0x0416,
        ROMANIAN = 0x0418,
        RUSSIAN = 0x0419,
        SANSKRIT = 0x044F,
        SERBIAN = 0x081A,
        SLOVAK = 0x041B,
        SLOVENIAN = 0x0424,
        SPANISH = 0x040A,
        SWAHILI = 0x0441,
        SWEDISH = 0x041D,
        TAMIL = 0x0449,
        TATAR = 0x0444,
        THAI = 0x041E,
        TURKISH = 0x041F,
        UKRAINIAN = 0x0422,
        URDU = 0x0420,
        UZBEK = 0x0443,
        VIETNAMESE = 0x042A
    }
	
    /// <summary>
    /// Entries named _AUTO hold a bare primary language, with no sublanguage. The other entries
    /// hold a full locale identifier. For example, FRENCH_AUTO 12 is 0x0C, the low byte of French
    /// 0x040C. A value cast from WCSystem_CharSet matches an _AUTO entry only if it carries no
    /// sublanguage.
    /// </summary>
    public enum WRECOG_CharSet : ushort
    {
		/// <summary>
		/// Zero means no recognition language is set, and it is the default value of the type.
		/// </summary>
		PP_NULL = 0,
		/// <summary>
		/// The same value as WCSystem_CharSet.CHINESE_AUTO.
		/// </summary>
		PP_CHARSET_CHINESE_AUTO = 0x0004,	// Auto detect by code page of the ANSI API
		PP_CHARSET_CHINESE_TAIWAN = 0x0404,
		PP_CHARSET_CHINESE_PRC = 0x0804,
		PP_CHARSET_CHINESE_HK = 0x0C04,
		/// <summary>
		/// The _AUTO entries are declared in no numeric order. When adding one, check that its
		/// number is not already taken, because a duplicate value compiles without error.
		/// </summary>
		PP_CHARSET_ENGLISH_AUTO = 9,
		PP_CHARSET_JAPANESE = 0x0411,
		PP_CHARSET_KOREAN = 0x0412,
		PP_CHARSET_FRENCH_AUTO = 12,
		PP_CHARSET_GERMAN_AUTO = 7,
		PP_CHARSET_ITALIAN_AUTO = 16,
		PP_CHARSET_SPANISH_AUTO = 10,
		/// <summary>
		/// Both SPANISH_MEXICO and CHINESE_HK are full locale identifiers with no same-valued
		/// member in WCSystem_CharSet. Casting them there gives an undefined value.
		/// </summary>
		PP_CHARSET_SPANISH_MEXICO = 0x080A,
		PP_CHARSET_PORTUGUESE_AUTO = 22,
		/// <summary>
		/// The same value as WCSystem_CharSet.PORTUGUESE_BZ. WRECOG_CharSet has no entry for
		/// 0x0816.
		/// </summary>
		PP_CHARSET_PORTUGUESE_BRAZIL = 0x0416,
		PP_CHARSET_DUTCH_AUTO = 19,
		PP_CHARSET_DANISH_AUTO = 6,
		PP_CHARSET_NORWEGIAN_AUTO = 20,
		PP_CHARSET_SWEDISH_AUTO = 29,
		PP_CHARSET_FINNISH_AUTO = 11,
		PP_CHARSET_RUSSIAN = 0x0419,
		PP_CHARSET_POLISH_AUTO = 21,
		PP_CHARSET_HUNGARIAN_AUTO = 14,
		PP_CHARSET_TURKISH_AUTO = 31,
		PP_CHARSET_GREEK = 0x0408,
		PP_CHARSET_CZECH = 0x0405,
		PP_CHARSET_SLOVAK = 0x041B,
		PP_CHARSET_ARABIC = 0x0401,
		PP_CHARSET_THAILAND = 0x1054,
		PP_CHARSET_RUSSIAN_AUTO = PP_CHARSET_RUSSIAN,
		PP_CHARSET_HEBREW = 0x040D,
		PP_CHARSET_ROMANIAN = 0x0418
    }

    /// <summary>
    /// A subset of WCSystem_CharSet, with the same numbers for the same names. A system value
    /// outside this list, such as AFRIKAANS, is not a defined member once cast to this type.
    /// </summary>
    public enum WCUI_CharSet : ushort
    {
        ARABIC = 0x0401,
        CATALAN = 0x0403,
        CHINESE_TC = 0x0404,
        CHINESE_SC = 0x0804,
        CZECH = 0x0405,
        DANISH = 0x0406,
        GERMAN = 0x0407,
        GREECE = 0x0408,
        ENGLISH = 0x0409,
        SPANISH = 0x040A,
        FINNISH = 0x040B,
        FRENCH = 0x040C,
        HEBREW = 0x040D,
        HUNGARIAN = 0x040E,
        ITALIAN = 0x0410,
        JAPANESE = 0x0411,
        KOREAN = 0x0412,
        DUTCH = 0x0413,
        NORWEGIAN = 0x0414,
        POLISH = 0x0415,
        PORTUGUESE_BZ = 0x0416,
        PORTUGUESE = 0x0816,
        ROMANIAN = 0x0418,
        RUSSIAN = 0x0419,
        CROATIAN = 0x041A,
        SLOVAK = 0x041B,
        SWEDISH = 0x041D,
        THAI = 0x041E,
        TURKISH = 0x041F,
        INDONESIAN = 0x0421,
        UKRAINIAN = 0x0422,
    }

    /// <summary>
    /// A category id times 0x10 gives the first field id in WCFieldID. For example, Pager 0x0014
    /// gives Pager1 0x0140. Some categories have no field, such as User_Define15 and IsTempCard, or
    /// own several kinds of field, such as Pic_Name and Mdy_Time.
    /// </summary>
    public enum WCFieldCateID : int
    {
        /// <summary>
        /// Matches WCFieldID.NULLFIELD. Zero is also default(WCFieldCateID).
        /// </summary>
        NULL =              0x0000,
        
        // name
        Name =              0x0001,
        Name_Asia =         0x0027,
        First_Name =        0x0002,
        Last_Name =	        0x0003,
        Middle_Name =       0x0004,
        Prefix =	        0x0630,
		Suffix =	        0x0631,
        Pronu_First_Name =  0x0021,
        Pronu_Last_Name =   0x0022,
        Pronu_Name =        0x0023,
        Nick_Name =         0x0201,

        // organization
        Company =           0x0005,
        Pronu_Company =     0x0024,
        Position =          0x0006,
	    Department =        0x0007,

        // addresses
        Office_Address =    0x0008,
        Home_Address =      0x0009,
        Other_Address =     0x000A,

        // phones
        Office_TEL =        0x000B,
        Home_TEL =          0x000C,
        GoogleVoice =       0x0211,
        IPhone =            0x0212,
        Other_TEL =         0x0632,
        Company_Main_TEL =  0x000E,
        Office_FAX =        0x0010,
        Home_FAX =          0x0011,
        Mobile =            0x0013,
        Pager =             0x0014,

        // emails / web
        Office_Email =      0x0015,
        Home_Email =        0x0016,
        Other_Email =       0x0017,
        Office_Web =        0x0018,
        Home_Web =          0x0019,
        Other_Web =         0x001A,
        HomePage =          0x0633,
        Blog =              0x0634,
        PersonInfo =        0x0635,

        // IMs
        Msn =               0x001C,
        Skype =             0x001D,
        QQ =                0x0213,
        YahooMessage =      0x0214,
        ICQ =               0x0215,
        Google_Talk =       0x0216,
        Jabber =            0x0217,
        AIM =               0x0218,
        GADU_GADU =         0x0219,
        Other_IM =          0x0220,

        Birthday =	        0x0205,
        Anniversary =	    0x0208,
        Other_Date =	    0x0636,
        Note =	            0x0210,

        CategoryID =	    0x0510,
        GoogleExtentField = 0x0512,
        Pic_Name =	        0x0500,
        Recognize_charset = 0x0507,
        Logo_Pic_Name =	    0x0504,
        Mdy_Time =	        0x0505,
        Crt_Time =	        0x0506,
      	/// <summary>
      	/// Card_ID is 0x0514 and Create_Type is 0x051D. The 0x051_ block is not filled in
      	/// declaration order.
      	/// </summary>
      	Card_ID =	        0x0514,
        Corpate_Number =    0x0042,
        PP_ACNT_ID =		0x050C,
        Status =	        0x050A,
        ExtraInfo =         0x0540,
        Favorite =	        0x050B,
		/// <summary>
		/// User_Define is the category of WCFieldID.User_Define1. Each User_DefineN here is the
		/// category of WCFieldID.User_Define(N+1).
		/// </summary>
		User_Define =	    0x0030,
        User_Define1 =	    0x0031,
        User_Define2 =	    0x0032,
        User_Define3 =	    0x0033,
        User_Define4 =	    0x0034,
        User_Define5 =	    0x0035,
        User_Define6 =	    0x0036,
        User_Define7 =	    0x0037,
        User_Define8 =	    0x0038,
        User_Define9 =	    0x0039,
        User_Define10 =	    0x003A,
        User_Define11 =	    0x003B,
        User_Define12 =	    0x003C,
        User_Define13 =	    0x003D,
        User_Define14 =	    0x003E,
        User_Define15 =	    0x003F,
		User_Custom_Head = 0x0040,      // ready to append
        User_Custom_Content = 0x0041,   // ready to append
        CardSideType = 0x051E,
        Index_FirstName =  0x051A,      // ready to append
        Index_LastName =  0x051B,
        Index_Company =  0x051C,
        /// <summary>
        /// 0x0522 and 0x0523 are also Office_ZipCode and Home_ZipCode below. Duplicate values are
        /// legal in C#, but the two names cannot both be case labels in one switch. ToString or
        /// Enum.GetName may return either name, and a test against one name also matches the other.
        /// </summary>
        Index_Full_Name =   0x0522,
        Index_Full_Name_Aaia = 0x0523,
        LabelID =               0x0520,
        Create_Type =  0x051D,
        CardSideLength =   0x0521,

        //Zipcode
        Office_ZipCode =    0x0522,
        /// <summary>
        /// The same value as Index_Full_Name_Aaia above. Other_ZipCode 0x0524 has no such twin.
        /// </summary>
        Home_ZipCode =      0x0523,
        Other_ZipCode =     0x0524,
		ContactSHA1 =  0x0525,
		ForntSHA1 =  0x0526,
		BackSHA1 =  0x0527,
		LogoSHA1 =  0x0528,
		CategorySHA1 =  0x0529,
        ShareAccountSHA1 =	    0x0557,	    // ready to append
        CreateAccount =  0x0530,
        ModifyAccount =  0x0531,
        OwnerAccount =  0x0532,
        IsUpload =  0x0533,
        IsSecretary =  0x0534,
        ExportedCrmAccount =  0x0535,
        ExportedCrmRecordID =  0x0536,
        ExportedCrmTargetType =  0x0537,

        // Social Field
        Twitter = 0x0550,
        Facebook =  0x0551,
        Flicker =  0x0552,
        LinkedIn =  0x0553,
        Myspace =  0x0554,
        SinaWeibo =  0x0555,
        OtherSocial =  0x0556,

        OldCardID =         0x0558,
        /// <summary>
        /// One of the two categories from 0x0550 onward with no matching WCFieldID member;
        /// Transcription is the other.
        /// </summary>
        IsTempCard =        0x0559,
        Transcription =     0x055A,
        // A query category of the card database; no field belongs to it.
        AddressBook =       0x055B,
	};
}
