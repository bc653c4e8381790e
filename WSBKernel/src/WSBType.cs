/*
 * Declares field property kinds and a set of recognizer field IDs with explicit numbers. The last
 * three KernelID members are aliases of earlier ones, so ToString on those values may return
 * either name. Enum.GetValues lists each value once, sorted by number rather than by declaration.
 */
namespace WSBKernel
{
    public enum FieldProp
    { 
        PROP_DIRECT=1,
        PROP_MAIN=2,
        PROP_WORK=3,
        PROP_HOME=4,
        PROP_OTHER=5
    }

    public enum KernelID
    {
        ICR_NAME = 5051,
        ICR_POSITION = 5052,
        ICR_COMPANY = 5053,
        ICR_ADDRESS = 5054,
        ICR_PHONE = 5055,
        ICR_FAX = 5056,
        ICR_BBCALL = 5057,
        ICR_MOBILE = 5058,
        ICR_EMAIL = 5059,
        ICR_COMPANYNO = 5060,
        ICR_HOMEPAGE = 5061,
        ICR_OTHERS = 5062,
        ICR_ENG_NAME = 5063,
        ICR_ENG_POSITION = 5064,
        ICR_ENG_COMPANY = 5065,
        ICR_ENG_ADDRESS = 5066,
        ICR_DEPARTMENT = 5071,
        ICR_ENG_DEPARTMENT = 5072,
        ID_BCR_ENG_SURNAME = 5076,
        ID_BCR_ENG_1STNAME = 5077,
        ID_BCR_SKYPE = 5069,
        ID_BCR_MESSENGER = 5070,
        ID_BCR_TITLE_SKYPE = 5169,
        ID_BCR_TITLE_MESSENGER = 5170,
        ID_BCR_ENG_MiddleNAME = 5078,
        ICR_FIRST_NAME = 5082,
        ICR_LAST_NAME = 5081,
        /// <summary>
        /// Alias members that share numbers 5054, 5051 and 5076 with ICR_ADDRESS, ICR_NAME and
        /// ID_BCR_ENG_SURNAME.
        /// </summary>
        ICR_PHNENT = ICR_ADDRESS,
        ICR_CNAME = ICR_NAME,
        ICR_ENG_LNAME = ID_BCR_ENG_SURNAME
    }
}
