using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WSBKernel
{
    /// <summary>
    /// One group of a repeated field set (a name, an organization, a custom field pair): at most one
    /// field per category, all with the same sequence number, which is the group's place in its
    /// WSGroups container.
    /// </summary>
    [Serializable]
    public abstract class WSGroup : ISerializable
    {
        private List<WSField> m_rList = new List<WSField>();
        private ushort m_nSeq;

        protected WSGroup()
        {
        }

        protected WSGroup(SerializationInfo info, StreamingContext ctxt)
        {
            m_rList = (List<WSField>)info.GetValue("WSGroup.m_rList", typeof(List<WSField>));
            m_nSeq = (ushort)info.GetValue("WSGroup.m_nSeq", typeof(ushort));
        }

        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {
            info.AddValue("WSGroup.m_rList", m_rList);
            info.AddValue("WSGroup.m_nSeq", m_nSeq);
        }

        public int Count => m_rList.Count;

        /// <summary>
        /// The side of the first field linked to a side; CS_NOLINK when none is.
        /// </summary>
        public CARDSIDE CardSide
        {
            get
            {
                WSField linked = m_rList.Find(f => f.Side != CARDSIDE.CS_NOLINK);
                return linked == null ? CARDSIDE.CS_NOLINK : linked.Side;
            }
        }

        public WSField this[WCFieldCateID nCateID]
        {
            get { return m_rList.Find(f => f.GetCateID() == nCateID); }
        }

        public ushort GetCurrSeq()
        {
            return m_nSeq;
        }

        public void SetSeq(int nSeq)
        {
            m_nSeq = (ushort)nSeq;
            foreach (WSField field in m_rList)
                field.SetSeq(nSeq);
        }

        /// <summary>
        /// Drops the empty fields and numbers the group as nSeq.
        /// </summary>
        public void Finial(int nSeq)
        {
            m_rList.RemoveAll(f => f.IsEmpty(true));
            SetSeq(nSeq);
        }

        public bool IsEmpty(bool bIncSpace)
        {
            return m_rList.TrueForAll(f => f.IsEmpty(bIncSpace));
        }

        public void GetAllFieldID(ref List<WCFieldID> lFieldID)
        {
            foreach (WSField field in m_rList)
                lFieldID.Add(field.GetID());
        }

        /// <summary>
        /// Puts rField in the group under its category, replacing the field there. The first field
        /// gives an empty group its sequence; later ones take the group's.
        /// </summary>
        public bool SetField(WCFieldCateID nCateID, ref WSField rField)
        {
            if (rField == null || rField.GetCateID() != nCateID)
                return false;
            if (m_rList.Count == 0)
                m_nSeq = WSField.GetFieldSeq(rField.GetID());
            else
                rField.SetSeq(m_nSeq);
            RemoveField(nCateID);
            m_rList.Add(rField);
            return true;
        }

        public bool RemoveField(WCFieldCateID nCateID)
        {
            return m_rList.RemoveAll(f => f.GetCateID() == nCateID) > 0;
        }

        /// <summary>
        /// Takes the other group's values; fields only this group has stay.
        /// </summary>
        public void Update(WSGroup otherGroup)
        {
            foreach (WSField other in otherGroup.m_rList)
            {
                WSField field = this[other.GetCateID()];
                if (field != null && field.GetID() == other.GetID())
                    field.Update(other);
                else
                {
                    WSField newField = other;
                    SetField(other.GetCateID(), ref newField);
                }
            }
        }

        protected string GetString(WCFieldCateID nCateID)
        {
            WSField field = this[nCateID];
            return field == null ? "" : field.ToString();
        }

        /// <summary>
        /// An existing field takes any value; an empty value creates no field.
        /// </summary>
        protected void SetString(WCFieldCateID nCateID, string strValue)
        {
            WSField field = this[nCateID];
            if (field != null)
                field.SetValue(strValue);
            else if (!string.IsNullOrEmpty(strValue))
            {
                field = new WSField(WSField.GetFieldID(nCateID, m_nSeq));
                field.SetValue(strValue);
                m_rList.Add(field);
            }
        }

        /// <summary>
        /// Each field as "caption: value", one a line.
        /// </summary>
        public virtual string ToText()
        {
            List<string> lines = new List<string>();
            foreach (WSField field in m_rList)
            {
                if (!field.IsEmpty(true))
                    lines.Add(field.ToText(false));
            }
            return string.Join("\r\n", lines);
        }

        /// <summary>
        /// Groups are equal when they hold the same values under the same categories.
        /// </summary>
        public override bool Equals(object obj)
        {
            WSGroup other = obj as WSGroup;
            if (other == null || other.GetType() != GetType() || other.Count != Count)
                return false;
            foreach (WSField field in m_rList)
            {
                if (field != other[field.GetCateID()])
                    return false;
            }
            return true;
        }

        public override int GetHashCode()
        {
            return Count;
        }
    }

    [Serializable]
    public class WSNameGroup : WSGroup
    {
        public WSNameGroup()
        {
        }

        protected WSNameGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public string Name { get { return GetString(WCFieldCateID.Name); } set { SetString(WCFieldCateID.Name, value); } }
        public string FirstName { get { return GetString(WCFieldCateID.First_Name); } set { SetString(WCFieldCateID.First_Name, value); } }
        public string LastName { get { return GetString(WCFieldCateID.Last_Name); } set { SetString(WCFieldCateID.Last_Name, value); } }
        public string MiddleName { get { return GetString(WCFieldCateID.Middle_Name); } set { SetString(WCFieldCateID.Middle_Name, value); } }
        public string Prefix { get { return GetString(WCFieldCateID.Prefix); } set { SetString(WCFieldCateID.Prefix, value); } }
        public string Suffix { get { return GetString(WCFieldCateID.Suffix); } set { SetString(WCFieldCateID.Suffix, value); } }
        public string FirstNamePhonetic { get { return GetString(WCFieldCateID.Pronu_First_Name); } set { SetString(WCFieldCateID.Pronu_First_Name, value); } }
        public string LastNamePhonetic { get { return GetString(WCFieldCateID.Pronu_Last_Name); } set { SetString(WCFieldCateID.Pronu_Last_Name, value); } }
        public string NamePhonetic { get { return GetString(WCFieldCateID.Pronu_Name); } set { SetString(WCFieldCateID.Pronu_Name, value); } }

        /// <summary>
        /// True when the first, middle or last name (or else the name) is written in an Asian
        /// script.
        /// </summary>
        public bool IsNameBelongAsia()
        {
            string strParts = FirstName + MiddleName + LastName;
            return WSBUtility.WSUtility.IsBelongAsia(strParts.Length > 0 ? strParts : Name);
        }

        /// <summary>
        /// First, middle and last name in the given order (NA_FL: first middle last, NA_LF: last
        /// first middle), joined by spaces, or without them in the Asian form.
        /// </summary>
        public string GetFullName(bool bAsia, XGlobalStorage.NAME_ARRAY order)
        {
            string[] parts = order == XGlobalStorage.NAME_ARRAY.NA_LF
                ? new[] { LastName, FirstName, MiddleName }
                : new[] { FirstName, MiddleName, LastName };
            return string.Join(bAsia ? "" : " ", Array.FindAll(parts, p => p.Trim().Length > 0));
        }

        /// <summary>
        /// The name in the user's order, as "caption: name".
        /// </summary>
        public override string ToText()
        {
            bool bAsia = IsNameBelongAsia();
            XGlobalStorage global = XGlobalStorage.GetGlobalX();
            string strName = GetFullName(bAsia, bAsia ? global.AsiaFullNameArray : global.unAsiaFullNameArray);
            if (strName.Length == 0)
                strName = Name;
            return global.DisplayCard.FieldName(WSField.GetFieldID(WCFieldCateID.Name, GetCurrSeq()), true) + ": " + strName;
        }

        /// <summary>
        /// Every field of the name, one "caption: value" a line, each line ending with CRLF.
        /// </summary>
        public string ToFullText()
        {
            string strText = base.ToText();
            return strText.Length > 0 ? strText + "\r\n" : "";
        }
    }

    [Serializable]
    public class WSOrgianGroup : WSGroup
    {
        public WSOrgianGroup()
        {
        }

        protected WSOrgianGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public string Company { get { return GetString(WCFieldCateID.Company); } set { SetString(WCFieldCateID.Company, value); } }
        public string CompanyPhonetic { get { return GetString(WCFieldCateID.Pronu_Company); } set { SetString(WCFieldCateID.Pronu_Company, value); } }
        public string Position { get { return GetString(WCFieldCateID.Position); } set { SetString(WCFieldCateID.Position, value); } }

        public override string ToString()
        {
            return Company;
        }
    }

    /// <summary>
    /// A field the user named: User_Custom_Head holds the name, User_Custom_Content the value.
    /// </summary>
    [Serializable]
    public class WSUserCustomGroup : WSGroup
    {
        public WSUserCustomGroup()
        {
        }

        protected WSUserCustomGroup(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        public override string ToText()
        {
            return GetString(WCFieldCateID.User_Custom_Head) + ": " + GetString(WCFieldCateID.User_Custom_Content);
        }
    }
}
