namespace DORVAVIA
{
    /// <summary>
    /// Values follow declaration order from RTC_SUCCESS = 0; inserting or reordering members shifts
    /// every later numeric code.
    /// </summary>
    public enum RT_CODE
    {
        RTC_SUCCESS,
        RTC_FAIL,
        RTC_FILE_IS_EXIST,
        RTC_FILE_IS_NOT_EXIST,
        RTC_FILE_READ_ONLY,
        RTC_DB_CONNECTION_ERROR,
        RTC_PARENT_NOT_EXIST,
        RTC_READ_ONLY,
        RTC_NO_ROOT,
        RTC_LABEL_DUPLICATED,
        RTC_MEMORY_ERROR,
        RTC_CREATE_TABLE_ERROR,
        /// <summary>
        /// Returned when creating a category that already exists.
        /// </summary>
        RTC_CATEGORY_IS_EXIST,              //class/Category exists - when new class
        RTC_CATEGORY_IS_NOT_EXIST,
        /// <summary>
        /// Returned when trying to set the root category as a category.
        /// </summary>
        RTC_CATEGORY_IS_READ_ONLY,          //when try to set the root category to category
        RTC_CONTACT_IS_NOT_EXIST,
        RTC_MEMORY_CACHE_ERROR,
        RTC_DB_INITIAL_FAILED,
        RTC_CARD_INVALID,
        RTC_LABELCATEGORY_NO_INIT,
        RTC_LABELCATEGORY_INVALID,
        RTC_NO_FOUND_LABELCATEGORY,
        /// <summary>
        /// Any operation before the database is opened gets this code.
        /// </summary>
        RTC_DB_NOT_OPEN,                    //DB not open before any operation
        RTC_SYSTEM_ERROR,                   //system internal error
        RTC_PROJECT_ERROR,
        RTC_NOT_A_DB_OR_PWD_ERROE,
        /// <summary>
        /// Returned when opening while a database is already open.
        /// </summary>
        RTC_DB_ALREADY_OPENED,              //db is open when open a db
        RTC_SEARCH_ERROR,
        RTC_GET_CARD_ERROR,
        RTC_ADD_ERROR_CARDID_EXIST,
        RTC_CARD_EXIST_UPDATE,
        RTC_GET_DB_INFO_ERROR,
        RTC_DB_BEGIN_ERROR,
        RTC_DB_COMMIT_ERROR,
        /// <summary>
        /// Returned on update when the category ID check fails.
        /// </summary>
        RTC_CATEGORY_INVALID,               //check categoryID invalid - when update a class
        RTC_FIELD_NOT_EXIST
    }
}
