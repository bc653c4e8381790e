// Part of the replacement of the cloud service behind WebApiLib (see CloudService.cs): the data
// contract of its contact search. The program's own client (WSBSystem.WebService) sends these.
namespace WebApiLib
{
    /// <summary>
    /// An advanced search over the contacts shared with the signed-in account: each non-empty
    /// criterion must be found (ignoring case) in that part of the contact.
    /// </summary>
    public class SearchContactVo
    {
        /// <summary>
        /// The order of a page; the default value keeps the order in which the contacts were shared.
        /// </summary>
        public enum CONTACTSIMPLEINFOSORTFIELD
        {
            CONTACTSIMPLEINFO_SORTBY_FIRSTNAME = 1,
            CONTACTSIMPLEINFO_SORTBY_COMPANY = 2,
            CONTACTSIMPLEINFO_SORTBY_LASTNAME = 3,
            // The tree's names; the two dates keep the order of sharing.
            FIRSTNAME = CONTACTSIMPLEINFO_SORTBY_FIRSTNAME,
            LASTNAME = CONTACTSIMPLEINFO_SORTBY_LASTNAME,
            FIRSTCREATEDDATE = 4,
            LASTMODIFIEDDATE = 5,
        }

        public enum SORTDIRECTION
        {
            SORTDIRECTION_ASCENDING = 0,
            SORTDIRECTION_DESCENDING = 1,
            ascending = SORTDIRECTION_ASCENDING,
            descending = SORTDIRECTION_DESCENDING,
        }

        public string firstName;
        public string lastName;
        public string company;
    }
}
