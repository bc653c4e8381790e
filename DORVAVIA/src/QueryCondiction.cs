/*
 * Builds the text of a SQL WHERE condition for card lookups and holds it until ToString returns
 * it; QueryThread puts that text after "Where" in its CardView select. Each SetCondiction overload
 * picks a template from the field category. The Name, AddressBook, Company and Department
 * categories support four comparisons, CategoryID gets a substring match on the category column,
 * and every other field supports EQUAL and LIKE only. The first overload matches on FieldType from
 * a category and a raw string, while the other two match on FieldID from a WSField whose value
 * comes from ToDBString. Each call replaces the previous condition rather than adding to it.
 */
using System;
using WSBKernel;

namespace DORVAVIA
{
    public class QueryCondiction
    {
        /// <summary>
        /// Condition text returned by ToString. It is null when the object is built without an
        /// argument and no setter has run, and each setter overwrites it whole.
        /// </summary>
        string m_QueryString;

        /// <summary>
        /// Accepts an already built condition, so a caller can skip the setters entirely.
        /// </summary>
        public QueryCondiction(string query = null)
        {
            m_QueryString = query;
        }

        public void SetCondiction(WCFieldCateID aCateID, string strValue, Compare_Condiction compare)
        {
            // Doubling single quotes keeps the value inside the quoted SQL literal, so O'Neil
            // becomes O''Neil. A null strValue throws here.
            strValue = strValue.Replace("'", "''");

            string strDBField = "";
            switch (aCateID)
            {
                case WCFieldCateID.Name:
                case WCFieldCateID.AddressBook:
                case WCFieldCateID.Company:
                case WCFieldCateID.Department:
                    // The enum's numeric value is quoted. For EQUAL, a category whose value is 3
                    // would yield FieldType = '3' And Value = 'Smith'.
                    strDBField = "FieldType = '" + ((Int32)aCateID).ToString() + "' And ";

                    switch (compare)
                    {
                        case Compare_Condiction.EQUAL:
                            strDBField += "Value = '";
                            strDBField += strValue;
                            strDBField += "'";
                            break;
                        case Compare_Condiction.GERATER:
                            strDBField += "Value > '";
                            strDBField += strValue;
                            strDBField += "'";
                            break;
                        case Compare_Condiction.SMALLER:
                            strDBField += "Value  < '";
                            strDBField += strValue;
                            strDBField += "'";
                            break;

                        // LIKE wraps the value in % on both sides, so it matches the value
                        // anywhere inside Value.
                        case Compare_Condiction.LIKE:
                            strDBField += "Value  Like '%";
                            strDBField += strValue;
                            strDBField += "%'";
                            break;
                    }
                    m_QueryString = strDBField;
                    return;
            }

            // Category lookups ignore compare and match the ID as a substring of CategoryID. They
            // keep only rows whose bDelete is 0.
            if (aCateID == WCFieldCateID.CategoryID)
            {
                m_QueryString = "CategoryID like '%" + strValue + "%' And bDelete = 0 ";
                return;
            }

            // For categories not handled above, only EQUAL and LIKE append a Value test.
            strDBField = "FieldType = '" + ((Int32)aCateID).ToString() + "' And ";
            switch (compare)
            {
                case Compare_Condiction.EQUAL:
                    strDBField += "Value = '";
                    strDBField += strValue;
                    strDBField += "'";
                    break;

                case Compare_Condiction.LIKE:
                    strDBField += "Value like '%";
                    strDBField += strValue;
                    strDBField += "%' ";
                    break;
            }
            m_QueryString = strDBField;
        }

        /// <summary>
        /// Works like the string overload but is keyed on FieldID and takes the value from
        /// aField.ToDBString(). Here GERATER and SMALLER are inclusive (&gt;= and &lt;=). LIKE adds
        /// no % around the value, so any wildcards must already be in the text ToDBString returns.
        /// </summary>
        public void SetCondiction(WSField aField, Compare_Condiction compare)
        {
            string strDBField = "";

            if (aField.CateID == WCFieldCateID.Name ||
                aField.CateID == WCFieldCateID.AddressBook ||
                aField.CateID == WCFieldCateID.Company ||
                aField.CateID == WCFieldCateID.Department)
            {
                strDBField = "FieldID = '" + ((Int32)aField.FieldID).ToString() + "' And ";

                switch (compare)
                {
                    case Compare_Condiction.EQUAL:
                        strDBField += "Value = '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                    case Compare_Condiction.GERATER:
                        strDBField += "Value >= '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                    case Compare_Condiction.SMALLER:
                        strDBField += "Value <= '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                    case Compare_Condiction.LIKE:
                        strDBField += "Value like '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                }
                m_QueryString = strDBField;
                return;
            }

            if (aField.FieldID == WCFieldID.CategoryID)
            {
                // The root category selects every card that is not deleted, with no CategoryID
                // test, and the recycle category selects every deleted one. Any other category ID
                // is matched as a substring among cards that are not deleted.
                if (WCSpecCategory.IsRoot(aField.ToString()))
                {
                    m_QueryString = "bDelete = 0";
                    return;
                }
                else if (WCSpecCategory.IsRecycle(aField.ToString()))
                {
                    m_QueryString = "bDelete = 1";
                    return;
                }
                m_QueryString = "CategoryID like '%" + aField.ToDBString() + "%' And bDelete = 0";
                return;
            }

            strDBField = "FieldID = '" + ((Int32)aField.FieldID).ToString() + "' And ";

            switch (compare)
            {
                case Compare_Condiction.EQUAL:
                    strDBField += "Value = '";
                    strDBField += aField.ToDBString();
                    strDBField += "'";
                    break;

                case Compare_Condiction.LIKE:
                    strDBField += "Value like '";
                    strDBField += aField.ToDBString();
                    strDBField += "'";
                    break;
            }
            m_QueryString = strDBField;
        }

        /// <summary>
        /// 按属性域设置搜索条件
        /// </summary>
        public void SetCondictionIncludeRecycle(WSField aField, Compare_Condiction compare)
        {
            string strDBField = "";

            if (aField.CateID == WCFieldCateID.Name ||
                aField.CateID == WCFieldCateID.AddressBook ||
                aField.CateID == WCFieldCateID.Company ||
                aField.CateID == WCFieldCateID.Department)
            {
                strDBField = "FieldID = '" + ((Int32)aField.FieldID).ToString() + "' And ";

                switch (compare)
                {
                    case Compare_Condiction.EQUAL:
                        strDBField += "Value = '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                    case Compare_Condiction.GERATER:
                        strDBField += "Value >= '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                    case Compare_Condiction.SMALLER:
                        strDBField += "Value <= '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                    case Compare_Condiction.LIKE:
                        strDBField += "Value like '";
                        strDBField += aField.ToDBString();
                        strDBField += "'";
                        break;
                }
                m_QueryString = strDBField;
                return;
            }

            // Unlike SetCondiction(WSField, ...), this has no root or recycle special case and no
            // bDelete test, so deleted cards in the category match too.
            if (aField.FieldID == WCFieldID.CategoryID)
            {
                m_QueryString = "CategoryID like '%" + aField.ToDBString() + "%' ";
                return;
            }

            strDBField = "FieldID = '" + ((Int32)aField.FieldID).ToString() + "' And ";

            switch (compare)
            {
                case Compare_Condiction.EQUAL:
                    strDBField += "Value = '";
                    strDBField += aField.ToDBString();
                    strDBField += "'";
                    break;

                case Compare_Condiction.LIKE:
                    strDBField += "Value like '";
                    strDBField += aField.ToDBString();
                    strDBField += "'";
                    break;
            }
            m_QueryString = strDBField;
        }

        /// <summary>
        /// Returns the stored condition text as it is, which may be null.
        /// </summary>
        public override string ToString()
        {
            return m_QueryString;
        }
    }
}
