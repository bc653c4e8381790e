/*
 * Orders cards by TargetString, ignoring letter case, so CompareCard objects can be sorted; the
 * other public fields carry card data next to that key.
 */
using System;
using WSBUtility;
using WSBKernel;
using System.Data.SQLite;

namespace DORVAVIA
{
    public class CompareCard : IComparable
    {
        public string TargetString;
        public string CardID;
        public bool IsTheSame = false;
        public WSCard targetWSCard;
        /// <summary>
        /// Lower-cases both keys and compares them with string.Compare, e.g. "apple" against
        /// "Banana" gives a negative result. A null own key counts as empty; an empty other key or
        /// a non-CompareCard argument returns 1.
        /// </summary>
        public int CompareTo(object obj)
        {
            string objLeft = "";
            string objRight = "";

            CompareCard objCard = obj as CompareCard;

            if (objCard != null)
            {
                objLeft = TargetString ?? "";
                objRight = objCard.TargetString;
                if (string.IsNullOrEmpty(objRight))
                    return 1;
                objLeft = objLeft.ToLower();
                objRight = objRight.ToLower();
                return string.Compare(objLeft, objRight);
            }
            else
            {
                return 1;
            }
        }
        public String email = "", phone = "", company = "", name = "";
    }
}
