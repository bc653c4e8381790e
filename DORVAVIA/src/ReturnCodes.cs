namespace DORVAVIA
{
    // The files write the codes of RT_CODE under these names; each member is the RT_CODE value
    // that the same situation gets where the files write the number itself.
    public enum RESULT_CODE
    {
        SUCCESS = RT_CODE.RTC_SUCCESS,
        NO_DB = RT_CODE.RTC_FILE_IS_NOT_EXIST,
        READ_ONLY_DB = RT_CODE.RTC_FILE_READ_ONLY,
        NO_CONNECTION_DB = RT_CODE.RTC_DB_CONNECTION_ERROR,
        NO_CONNECTION_DB_COMMIT = RT_CODE.RTC_DB_CONNECTION_ERROR,
        NO_MEMORY = RT_CODE.RTC_MEMORY_ERROR,
        GENERAL_ERROR = RT_CODE.RTC_CREATE_TABLE_ERROR,
        DB_ERROR = RT_CODE.RTC_DB_INITIAL_FAILED,
        INVALID_CARD = RT_CODE.RTC_CARD_INVALID,
        DBLABEL_ERROR = RT_CODE.RTC_LABELCATEGORY_NO_INIT,
        EXCEPTION = RT_CODE.RTC_SYSTEM_ERROR,
        // SQLite's error 26, SQLITE_NOTADB: not a database, or a wrong password.
        SQL_BUSY = RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE,
        INVALID_DATA = RT_CODE.RTC_SEARCH_ERROR,
        INVALID_QUERY = RT_CODE.RTC_GET_CARD_ERROR,
        EXECUTE_DB_EXCEPTION = RT_CODE.RTC_GET_DB_INFO_ERROR,
        WARNING = RT_CODE.RTC_DB_COMMIT_ERROR,
    }

    public enum DBResult
    {
        DB_Not_Connected = RT_CODE.RTC_DB_CONNECTION_ERROR,
        Category_Parent_Hint = RT_CODE.RTC_PARENT_NOT_EXIST,
        Category_Root_Hint = RT_CODE.RTC_NO_ROOT,
        Category_Conflict_Hint = RT_CODE.RTC_CATEGORY_IS_EXIST,
        Category_Not_Exist = RT_CODE.RTC_CATEGORY_IS_NOT_EXIST,
        Category_Is_Readonly = RT_CODE.RTC_CATEGORY_IS_READ_ONLY,
        Database_Operator_Failed = RT_CODE.RTC_DB_INITIAL_FAILED,
        Database_Overflow = RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE,
    }

    public enum WSReturnCode
    {
        AdapterIsNull = RT_CODE.RTC_DB_CONNECTION_ERROR,
        SqlCommandIsFailed = RT_CODE.RTC_DB_INITIAL_FAILED,
        DataNotExist = RT_CODE.RTC_CARD_INVALID,
        ReadDataFileIsFailed = RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE,
    }

    public enum ErrorCodes
    {
        DataBaseDidNotConnected = RT_CODE.RTC_DB_CONNECTION_ERROR,
        DataIsNotFound = RT_CODE.RTC_CATEGORY_IS_NOT_EXIST,
        InValidData = RT_CODE.RTC_CARD_INVALID,
        FileIsImcompleted = RT_CODE.RTC_NOT_A_DB_OR_PWD_ERROE,
    }

    public enum EError_Number
    {
        DBNotConnected = RT_CODE.RTC_DB_CONNECTION_ERROR,
        CannotCreatedDataSet = RT_CODE.RTC_MEMORY_CACHE_ERROR,
        InvalidData = RT_CODE.RTC_CARD_INVALID,
    }

    public enum DataBase_UPDATE
    {
        CARD_NOT_IN_LABEL = RT_CODE.RTC_CONTACT_IS_NOT_EXIST,
    }

    public enum DataBase_DEDUPE
    {
        CARD_NOT_EXIST = RT_CODE.RTC_CONTACT_IS_NOT_EXIST,
    }

    public enum EXECUTE_CARD_COMMAND_ERROR
    {
        EXCEUTE_READER_FAIL = RT_CODE.RTC_GET_CARD_ERROR,
    }

    public enum Commit_ERROR
    {
        ERROR_COMMIT = RT_CODE.RTC_DB_COMMIT_ERROR,
    }

    // The FieldType written with a field row: its FieldID / 16, as for every other field.
    public enum WCFieldTYPE
    {
        WSFIELD_TYPE_CARD_RECORD = (int)WSBKernel.WCFieldID.LabelID / 16,
        WSFIELD_TYPE_CARD_DATE = (int)WSBKernel.WCFieldID.Mdy_Time / 16,
    }
}
