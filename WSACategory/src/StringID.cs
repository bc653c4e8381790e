namespace WSACategory
{
    /// <summary>
    /// IDs of labels: the buttons' in WSAUTILITYUI.mlg, the others' in WSACATEGORY.mlg.
    /// </summary>
    public enum WSLABEL_DATA
    {
        OK_BTN_LABEL = 34,
        CANCEL_BTN_LABEL = 35,
        DELETE_BTN_LABEL = 113,
        DELETE_CATEGORY = 80,
        EDIT_NAME,
        EDIT_NAME_TEXT,
        MOVETO_LOCATION,
        NEW_LOCATION,
        PIN_MOVETO_LOCATION,
        PIN_NEW_LOCATION,
    }

    /// <summary>
    /// IDs of warnings and of the category dialogs' Cancel in WSACATEGORY.mlg.
    /// </summary>
    public enum WSWARMING_DATA
    {
        CANCEL_BTN_LABEL = 8,
        CATEGORY_DIFF = 87,
        EDIT_NO_BLANK,
        EDIT_LEG_WORD,
        DELETE_ITEM_CATEGORY_INVALID,
        DELETE_ITEM_TOBE_DOCUMENT,
    }
}
