using System;
using System.Collections;
using System.Collections.Generic;
using WSBUtility;
using System.Runtime.Serialization;

namespace WSBKernel
{
	/// <summary>
	/// Orders fields by sequence number only. Equal sequences compare as 0.
	/// </summary>
	internal class WSFieldSortByIDSeq : IComparer<WSField>
	{
		#region IComparer<WSField> 成员
		
		public Int32 Compare(WSField x, WSField y)
		{
			if (x.GetSeq() < y.GetSeq())
			{
				return -1;
			}
			else
			{
				if (x.GetSeq() > y.GetSeq())
				{
					return 1;
				}
				else
				{
					return 0;
				}
			}
		}


		#endregion
    }

    /// <summary>
    /// Fields belonging to one share group. m_nMaxCount limits the count; a negative limit means no
    /// limit.
    /// </summary>
    [Serializable]
	public class WSGroupShare : IEnumerable, ISerializable
	{
		
		int m_nMaxCount = 0;
		SHARE_GROUP m_sg;
		List<WSField> m_rField;

		public string ToText( )
		{
			string strRealResult = "";
			foreach (WSField field in m_rField)
			{
				 
				strRealResult +=field.ToText(false)+"\r\n";
			}

			return strRealResult;
		}
		/// <summary>
		/// Walks backward so RemoveAt does not shift entries that are still to be checked.
		/// </summary>
		public void ClearEmpty()
		{
			int iCount = m_rField.Count;
			for (int i = iCount - 1; i >= 0; i--)
			{
				if( m_rField[i].IsEmpty(true))
					m_rField.RemoveAt(i);
			}
		}
		
		/// <summary>
		/// The next slot in a category is the current count of fields in that category. At 16 the
		/// slots are full and NULLFIELD is returned.
		/// </summary>
		public WCFieldID GetNewID(WCFieldCateID nCate)
		{
			int nNoneEmptyFieldCount = 0;
			foreach (WSField field in m_rField)
				if (field.GetCateID() == nCate)
				{
					nNoneEmptyFieldCount++;	
				}
			
			///全部插口满了
			if (nNoneEmptyFieldCount >= 16) return WCFieldID.NULLFIELD;
			return WSField.GetFieldID(nCate, nNoneEmptyFieldCount);
		}

		/// <summary>
		/// Adds the other group's fields that are not already here by reference. Each gets a new
		/// sequence in its category. Fields beyond MaxCount are appended to strFullField as text,
		/// then dropped.
		/// </summary>
		public void MergeGroup(WSGroupShare otherWsgs,ref string strFullField)
		{
			

			foreach (WSField wsfield in otherWsgs.m_rField)
			{
				bool bFind = false;
				foreach (WSField myfield in m_rField)
				{
					if (myfield == wsfield)
					{
						bFind = true;
						break;
					}
				}
				if (!bFind)
				{
					wsfield.SetSeq(WSField.GetFieldSeq(GetNewID(wsfield.GetCateID())));
					m_rField.Add(wsfield);
				}
			}
			// Not sorted here: the new fields stay at the end, so the overflow cut removes them
			// first.
			Finial(false);
			///add Max Check 
			
			if (MaxCount >= 0 && m_rField.Count > MaxCount)
			{
				for (int i = m_nMaxCount; i < m_rField.Count; i++)
				{
					strFullField = strFullField + "\r\n" + m_rField[i].ToText(false);
				}
				for (int i = m_rField.Count - 1; i >= m_nMaxCount; i--)
				{
					m_rField.RemoveAt(i);
				}
				m_rField.Sort();
			}
		}

		/// <summary>
		/// Removes empty fields, then numbers each field within its run of equal categories. Fields
		/// of one category must be adjacent, which the sort is meant to ensure.
		/// </summary>
		public void Finial(bool needSort=true)
		{
			if( needSort)
				m_rField.Sort();
			ClearEmpty();
			WCFieldCateID lastField = WCFieldCateID.NULL;
			int nIndex = 0;
			foreach (WSField field in m_rField)
			{
				if (field.GetCateID() != lastField)
				{
					lastField = field.GetCateID();
					nIndex = 0;
				}
				field.Finial(nIndex);
				nIndex++;
			}
		}
		
		public WSGroupShare(SHARE_GROUP sg ,SHARE_GROUP_MAX_COUNT nMaxCount)
		{
			m_nMaxCount = (int)nMaxCount;
			m_sg = sg;
			m_rField = new List<WSField>();
		}
		public WSField GetField(WCFieldID fID)
		{
			int i = 0;
			foreach (WSField wif in m_rField)
			{
				if (wif.GetID() == fID) return m_rField[i];
				i++;
			}
			return null;
		}

		/// <summary>
		/// Updates fields that match by ID. New fields are added only while there is room, then the
		/// group is sorted and renumbered.
		/// </summary>
		public void Update(WSGroupShare otherws)
		{
			foreach (WSField wf in otherws.m_rField)
			{
				WSField f = GetField(wf.GetID());
				if (f != null)
				{
					f.Update(wf);
				}
				else
				{
					///新字段						
					if(!IsFull)
						m_rField.Add(wf);
				}
			}
			Finial();
		}


		/// <summary>
		/// Silently ignored when the group is full.
		/// </summary>
		public void Add(WSField aField)
		{
			if (!IsFull)
				m_rField.Add(aField);
		}

		public bool RemoveField(WCFieldID fID)
		{
			for (int i = m_rField.Count - 1; i >= 0; i--)
			{
				WSField f = m_rField[i];
				if (f.GetID() == fID)
				{
					m_rField.RemoveAt(i);
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// A negative index is not caught here and makes List.RemoveAt throw.
		/// </summary>
		public bool RemoveAt(int nIdx)
		{
			if (nIdx >= Count) return false;
			m_rField.RemoveAt(nIdx);
			return true;
		}


		public void GetAllFieldID(ref List<WCFieldID> lFieldID)
		{
			foreach (WSField wf in m_rField)
			{
				lFieldID.Add(wf.GetID());
			}
		}
		public void ClearField()
		{
			m_rField.Clear();
		}

		/// <summary>
		/// Get the count in group with the same cateID;
		/// </summary>
		/// <param name="nCate"></param>
		/// <returns></returns>
		public int GetCountInSameCate(WCFieldCateID nCate)
		{
			int nidx = 0;
			for(int i = m_rField.Count-1;i>=0; i--)
			{
				if (m_rField[i].GetCateID() == nCate) nidx++;
			}
			return nidx;
		}
        /// <summary>
        /// 去掉本面的数据
        /// </summary>
        /// <param name="cs"></param>
		public void RemoveSideData(CARDSIDE cs)
        {
			for (int i = m_rField.Count - 1; i >= 0;i--)
            {
				if( m_rField[i].GetBinInfo()!=null)
                {
					if( m_rField[i].GetBinInfo().Side  == cs )
                    {
						m_rField.RemoveAt(i);
                    }
                }
            }
        }
		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext sc)
		{
			info.AddValue("WSGroupShare.m_sg", m_sg);
			info.AddValue("WSGroupShare.m_nMaxCount", m_nMaxCount);
			info.AddValue("WSGroupShare.m_rField", m_rField);

		}
		public WSGroupShare(SerializationInfo info, StreamingContext ctxt)
		{
			m_sg = (SHARE_GROUP)info.GetValue("WSGroupShare.m_sg", typeof(SHARE_GROUP));
			m_nMaxCount = (int)info.GetValue("WSGroupShare.m_nMaxCount", typeof(int));
			m_rField = (List<WSField>)info.GetValue("WSGroupShare.m_rField", typeof(List<WSField>));
		}
		#endregion

		public int MaxCount
		{
			get
			{
				return m_nMaxCount;
			}
		}
		/// <summary>
		/// A negative MaxCount means there is no limit.
		/// </summary>
		public bool IsFull
		{
			get
			{
				if (MaxCount < 0) return false;
				if (Count >= MaxCount)
					return true;
				return false;
			}

		}
		public int Count
		{
			get
			{
				return m_rField.Count;
			}
		}
		/// <summary>
		/// Out-of-range reads return null, and out-of-range writes do nothing.
		/// </summary>
		public WSField this[int nIdx]
		{
			get
			{
				if (nIdx >= m_rField.Count || nIdx < 0)
					return null;
				return m_rField[nIdx];
			}
			set
			{
				if (nIdx < m_rField.Count && nIdx >= 0)
				{
					m_rField[nIdx] = value;
				}
			}
		}
 
		/// <summary>
		/// Sets the value of an existing field, or adds a new field if there is room. Returns false
		/// only when the field is missing and the group is full.
		/// </summary>
		public bool SetFieldString(WCFieldID fid, string strValue)
		{
			int i = 0;
			foreach (WSField wif in m_rField)
			{
				if (wif.GetID() == fid)
				{
					wif.SetValue(strValue);
					return true;
				}
				i++;
			}
			if (!IsFull)
			{
				WSField wsF = new WSField(fid);
				wsF.SetValue(strValue);
				m_rField.Add(wsF);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Replaces a field with the same ID by moving rField to the end, or adds it if there is
		/// room. Returning right after Remove avoids changing the list during enumeration.
		/// </summary>
		public bool SetField(ref WSField rField)
		{
			WCFieldCateID nCate = rField.GetCateID();
			WCFieldID nID = rField.GetID();
			int i = 0;
			foreach (WSField wif in m_rField)
			{
				if (wif.GetID() == nID)
				{
					m_rField.Remove(wif);
					m_rField.Add(rField);
					return true;
				}
				i++;
			}
			if (!IsFull)
			{
				m_rField.Add(rField);
				return true;
			}
			return false;
		}
		#region IEnumerable 成员

		public IEnumerator GetEnumerator()
		{
 			return m_rField.GetEnumerator();
		}

		#endregion
    }

    /// <summary>
    /// A named category entry with an ID and an owner ID. It serializes these three strings by
    /// name.
    /// </summary>
    [Serializable]
    public class CateItem: ISerializable
	{
		string m_Name;

		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		string m_ID;

		public string ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
		string m_OwnerID;
		public string OwnerID
		{
			get { return m_OwnerID; }
			set { m_OwnerID = value; }
		}

		#region ISerializable Members

		public void GetObjectData(SerializationInfo info, StreamingContext sc)
		{
			info.AddValue("CateItem.m_Name", m_Name);
			info.AddValue("CateItem.m_ID", m_ID);
			info.AddValue("CateItem.m_OwnerID", m_OwnerID);
		}
		public CateItem(SerializationInfo info, StreamingContext ctxt)
		{
			m_Name = (string)info.GetValue("CateItem.m_Name", typeof(string));
			m_ID = (string)info.GetValue("CateItem.m_ID", typeof(string));
			m_OwnerID = (string)info.GetValue("CateItem.m_OwnerID", typeof(string));
		}
		#endregion
		public CateItem()
		{

		}
		public override string ToString()
		{
			return m_Name;
		}
	}
}
