/*
 * Stores a card's data in three list containers: category entries stored as IDs joined by "@#", a
 * generic group list found by sequence number, and a flat field list keyed by field ID that can be
 * limited to one category. The two capped containers share one rule: a maximum below zero means no
 * limit, and adds or sets fail once the list is full. Merges take entries from another container
 * of the same type, and Finial then renumbers what remains. In the group list, Finial also drops
 * groups that report themselves empty. Each container serializes under "Class.field" keys, and its
 * deserializing constructor must read back exactly those keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using WSBUtility;
namespace WSBKernel
{
    /// <summary>
    /// Ordered list of category entries plus a flag that callers read and write through
    /// IsNeedToModify; a new instance starts with the flag true and an empty list.
    /// </summary>
    [Serializable]
    public class WSCateField : ISerializable
    {
        private List<CateItem> m_rList;
        private bool m_bNeedToModify;
        #region ISerializable 成员
        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {
            // These key strings must match the ones read in the deserializing constructor, or that
            // constructor fails.
            info.AddValue("WSCateField.m_bNeedToModify", m_bNeedToModify);
            info.AddValue("WSCateField.m_rList", m_rList);

        }
        public void RemoveEmpty()
        {
            // Iterates backward so RemoveAt does not shift entries that have not been visited yet.
            int Count = m_rList.Count;
            for (int i = Count - 1; i >= 0; i--)
            {
                // Only entries whose ID and Name are both null or empty are removed; an entry with
                // a name but no ID stays.
                if (string.IsNullOrEmpty(m_rList[i].ID) && string.IsNullOrEmpty(m_rList[i].Name))
                {
                    m_rList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// Removes every entry with that ID, not just the first, using ordinal string equality; a
        /// null CateID removes the entries whose ID is null.
        /// </summary>
        public void RemoveCate(string CateID)
        {
            int Count = m_rList.Count;
            for (int i = Count - 1; i >= 0; i--)
            {
                if (m_rList[i].ID == CateID)
                {
                    m_rList.RemoveAt(i);
                }
            }
        }
        public WSCateField(SerializationInfo info, StreamingContext ctxt)
        {
            m_bNeedToModify = (bool)info.GetValue("WSCateField.m_bNeedToModify", typeof(bool));
            m_rList = (List<CateItem>)info.GetValue("WSCateField.m_rList", typeof(List<CateItem>));
        }
        #endregion
        /// <summary>
        /// Read and written only by callers; nothing in this class changes the flag after
        /// construction except deserialization.
        /// </summary>
        public bool IsNeedToModify
        {
            set
            {
                m_bNeedToModify = value;
            }
            get
            {
                return m_bNeedToModify;
            }
        }
        public WSCateField()
        {
            m_bNeedToModify = true;
            m_rList = new List<CateItem>();
        }

        public int Count
        {
            get
            {
                return m_rList.Count;
            }
        }
        /// <summary>
        /// Returns the live list, so a caller's edits change this field directly.
        /// </summary>
        public List<CateItem> AllCategory
        {
            get
            {
                return m_rList;
            }
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public CateItem this[int nIdx]
        {
            get
            {
                if (nIdx < 0 || nIdx >= Count)
                    return null;
                return m_rList[nIdx];
            }

        }

        /// <summary>
        /// Always clears first, so a null argument leaves the list empty; the given item objects
        /// are added as they are.
        /// </summary>
        public void ReplaceCate(List<CateItem> CateList)
        {
            m_rList.Clear();
            if (CateList != null)
            {
                foreach (var vCate in CateList)
                {
                    m_rList.Add(vCate);
                }
            }
        }
        public void AddCate(string strID, string strName)
        {
            //强加类别的长度
            if (strName != null)
            {
                // Names longer than 40 characters are cut to their first 40; a 55-character name
                // keeps characters 0 to 39.
                if (strName.Length > 40)
                    strName = strName.Substring(0, 40);
            }
            CateItem TempCat = new CateItem();
            TempCat.ID = strID;
            TempCat.Name = strName;
            // An entry with a null ID is always appended, with no duplicate check, so several
            // ID-less entries can exist.
            if (strID == null)
            {
                m_rList.Add(TempCat);
                return;
            }
            // With a non-null ID, the new entry is skipped when one with the same ID already
            // exists; the existing entry keeps its old name.
            bool bSame = false;
            foreach (CateItem vCate in m_rList)
            {
                if (vCate.ID == TempCat.ID)
                {
                    bSame = true;
                    break;
                }
            }
            if (!bSame)
                m_rList.Add(TempCat);
        }
        /// <summary>
        /// 根据类别id，返回其的名称
        /// </summary>
        /// <param name="strCateID"></param>
        /// <returns></returns>
        public static string CategoryIDToName(string strCateID)
        {
            // Searches the global local category list and returns the first matching CategoryName;
            // returns null when that list is null or no ID matches.
            var vCateList = XGlobalStorage.GetGlobalX().vLocalCategoryX;
            if (vCateList != null)
            {
                foreach (var vCate in vCateList)
                {
                    if (vCate.CategoryID == strCateID)
                    {
                        return vCate.CategoryName;
                    }
                }
            }
            return null;
        }
        public string ToText()
        {
            // Starts with the category field label and ": ", then joins names with ";" and no
            // trailing separator; names A and B give "label: A;B", and an empty list gives only
            // "label: ".
            string strText = XGlobalStorage.GetGlobalX().DisplayCard.FieldName(WCFieldID.CategoryID, true) + ": ";
            for (int i = 0; i < Count; i++)
            {
                if (i == Count - 1)
                {
                    strText += m_rList[i].Name;
                }
                else
                    strText = strText + m_rList[i].Name + ";";
            }
            return strText;
        }
        /// <summary>
        /// Keeps the favorite category only if it was present before clearing; the result is
        /// allCate first, then favoriteCate.
        /// </summary>
        public void RemoveAll(CategorlySimple allCate, CategorlySimple favoriteCate)
        {

            bool bHave = false;
            int nCount = m_rList.Count;
            for (int i = 0; i < nCount; i++)
            {
                if (m_rList[i].ID == favoriteCate.ID)
                {
                    bHave = true;
                    break;
                }
            }
            m_rList.Clear();
            // Goes through AddCate, so name truncation and the duplicate-ID check apply; if
            // favoriteCate has the same ID as allCate, it is not added a second time.
            AddCate(allCate.ID, allCate.Name);
            if (bHave)
                AddCate(favoriteCate.ID, favoriteCate.Name);
        }

        public void RemoveAll(CategorlySimple allCate)
        {
            m_rList.Clear();
            AddCate(allCate.ID, allCate.Name);
        }

        public void RemoveAll()
        {
            m_rList.Clear();

        }
        public void RemoveItem(int nIdx)
        {

            if (nIdx < 0 || nIdx >= Count)
                return;
            // The index was checked above, but Remove deletes the first entry equal to that item,
            // which is the same slot unless the same object appears earlier in the list.
            m_rList.Remove(m_rList[nIdx]);
        }
        /// <summary>
        /// Each name is followed by "@#", including the last one, so A and B give "A@#B@#"; the
        /// result is "" for an empty list or as soon as any entry has a null ID.
        /// </summary>
        public string ToNameString()
        {
            if (m_rList == null || m_rList.Count == 0) return "";
            string strName = "";
            foreach (var vItem in m_rList)
            {
                if (vItem.ID == null)
                    return "";
                strName += vItem.Name + "@#";
            }
            return strName;
        }

        /// <summary>
        /// Joins non-null IDs, each followed by "@#", so IDs 3 and 7 give "3@#7@#"; FromDBString
        /// reads this format back.
        /// </summary>
        public string ToDBString()
        {
            if (m_rList == null) return "";
            string strID = "";
            foreach (var vItem in m_rList)
            {
                if (vItem.ID != null)
                {
                    strID += vItem.ID + "@#";
                }
            }
            return strID;

        }
        /// <summary>
        /// 格式化字符串
        /// </summary>
        /// <param name="strIDs"></param>
        public void FromDBString(string strIDs)
        {
            // A null or empty input leaves the current list untouched; any other input replaces
            // the whole list.
            if (strIDs == null)
                return;
            if (strIDs.Length == 0)
                return;
            m_rList.Clear();
            string[] spilt = new string[] { "@#" };
            string[] strTemp = strIDs.Split(spilt, StringSplitOptions.None);
            foreach (string vStr in strTemp)
            {
                // Skips the empty piece left by the trailing separator, so "3@#7@#" yields IDs 3
                // and 7; their Name stays unset, and duplicate IDs are kept.
                if (vStr.Length > 0)
                {
                    CateItem TempCat = new CateItem();
                    TempCat.ID = vStr;
                    m_rList.Add(TempCat);
                }
            }
        }
        /// <summary>
        /// Resolves each ID through the global category list and joins the found names with ";";
        /// IDs with no name found are left out.
        /// </summary>
        public override string ToString()
        {
            if (m_rList == null) return "";
            string strID = "";
            foreach (var vItem in m_rList)
            {
                string strSigle = CategoryIDToName(vItem.ID);
                if (!string.IsNullOrEmpty(strSigle))
                {
                    if (!string.IsNullOrEmpty(strID))
                        strID += ";" + strSigle;
                    else
                        strID = strSigle;
                }
            }
            return strID;
        }
        /// <summary>
        /// Returns true when any entry's ID has no non-empty name in the global category list; an
        /// empty list returns false.
        /// </summary>
        public bool IsCateNeedSync()
        {
            if (m_rList == null) return true;
            foreach (var vItem in m_rList)
            {
                string strSigle = CategoryIDToName(vItem.ID);
                if (string.IsNullOrEmpty(strSigle))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Makes two passes: it counts the non-empty pieces, then copies them into an array of that
        /// size; "@#5@#@#9" gives ["5","9"], and input with no non-empty pieces gives null rather
        /// than an empty array.
        /// </summary>
        public static string[] UnFormatDBString(string strDBString)
        {
            string[] spilt = new string[] { "@#" };
            string[] strTemp = strDBString.Split(spilt, StringSplitOptions.None);
            int nCount = 0;
            foreach (string vStr in strTemp)
            {
                if (!string.IsNullOrEmpty(vStr))
                {
                    nCount++;
                }
            }
            if (nCount > 0)
            {
                string[] retString = new string[nCount];
                int nSetIdx = 0;
                foreach (string vStr in strTemp)
                {
                    if (!string.IsNullOrEmpty(vStr))
                    {
                        retString[nSetIdx] = vStr;
                        nSetIdx++;
                    }
                }
                return retString;
            }
            else
                return null;
        }
        /// <summary>
        /// Compares IDs with ordinal equality, the same test that RemoveCate uses.
        /// </summary>
        public bool Contains(string CateID)
        {
            for (int i = 0; i < Count; i++)
            {
                if (m_rList[i].ID == CateID)
                {
                    return true;
                }
            }
            return false;
        }
    }


    /// <summary>
    /// 组的模板，volist和org理正是继承了这个类。主要是count意思是group个数，maxcount是这个组最大给多少个
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class WSGroups<T> : IEnumerable, INotifyPropertyChanged, ISerializable where T : ISerializable, new()
    {
        /// <summary>
        /// The change handler is attached in both constructors, so every add, remove or replace
        /// raises PropertyChanged with the name "WSGroups".
        /// </summary>
        private ObservableCollection<T> m_rList;
        /// <summary>
        /// The event is not serialized, so a deserialized instance starts with no subscribers.
        /// </summary>
        [field:NonSerialized]public event PropertyChangedEventHandler PropertyChanged;

        protected void Notify(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Fires once per collection change, so Exchange, which replaces two slots, raises the
        /// notification twice.
        /// </summary>
        private void M_rList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Notify("WSGroups");
        }

        /// <summary>
        /// A negative value means no limit; IsFull and SetField treat it that way.
        /// </summary>
        private int m_nMaxCount = -1;
        #region ISerializable 成员
        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {
            info.AddValue("WSGroups.m_rList", m_rList);
            info.AddValue("WSGroups.m_nMaxCount", m_nMaxCount);

        }

        /// <summary>
        /// The handler is attached to the collection that was read back, the same way the other
        /// constructor attaches it to a new one.
        /// </summary>
        public WSGroups(SerializationInfo info, StreamingContext ctxt)
        {
            m_rList = (ObservableCollection<T>)info.GetValue("WSGroups.m_rList", typeof(ObservableCollection<T>));
            m_rList.CollectionChanged += M_rList_CollectionChanged;
            m_nMaxCount = (int)info.GetValue("WSGroups.m_nMaxCount", typeof(int));
           
        }
        #endregion
        public WSGroups(int nMaxCount)
        {
            m_rList = new ObservableCollection<T>();
            m_rList.CollectionChanged += M_rList_CollectionChanged;
            m_nMaxCount = nMaxCount;
        }
        /// <summary>
        /// Any index at or past Count appends one new empty item, however far past it is; with
        /// Count 2, index 5 returns the item created at index 2, and a full list returns
        /// default(T).
        /// </summary>
        public T GetandInsert(int nIdx)
        {
            T ret = default(T);
            if (nIdx >= Count)
            {
                int iCreate = AddEmpty();
                if (iCreate >= 0)
                    ret = this[iCreate];
            }
            else
                ret = this[nIdx];
            return ret;
        }
        public int Add(T t)
        {
            // Fullness is tested with equality, so MaxCount -1 never matches and adds are
            // unlimited; returns the new index, or -1 when full.
            if (MaxCount == Count) return -1;
            m_rList.Add(t);
            return m_rList.Count - 1;
        }
        public int AddEmpty()
        {
            if (MaxCount == Count) return -1;
            T TempObj = new T();
            m_rList.Add(TempObj);
            return m_rList.Count - 1;
        }
        /// <summary>
        /// Both indices must be within range; the two slots are swapped through a temporary.
        /// </summary>
        public void Exchange(int iIdxSrc, int iIdxDest)
        {
            T _tobj2 = m_rList[iIdxSrc];
            m_rList[iIdxSrc] = m_rList[iIdxDest];
            m_rList[iIdxDest] = _tobj2;
        }
        public int MaxCount
        {
            get { return m_nMaxCount; }
        }
        public int Count
        {
            get { return m_rList.Count; }
        }
        /// <summary>
        /// An index at or past Count returns default(T) instead of throwing.
        /// </summary>
        public T this[int nIdx]
        {
            get
            {
                if (nIdx < m_rList.Count)
                    return m_rList[nIdx];
                return default(T);
            }
        }

        /// <summary>
        /// 废弃当前组数据
        /// </summary>
        public void RemoveSideData(CARDSIDE cs)
        {
            // Each element is cast to WSGroup and removed when its CardSide equals cs; the loop
            // runs backward so removals do not skip entries.
            for (int i = m_rList.Count - 1; i >= 0; i--)
            {
                T obj = m_rList[i];
                WSGroup Group = obj as WSGroup;
                if (Group.CardSide == cs)
                {
                    m_rList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// 合并修改组
        /// </summary>
        /// <param name="otherGroup"></param>
        /// <returns></returns>
        public void Update(WSGroups<T> otherGroup)
        {
            // Works pairwise by index: a group at the same position is updated from the other's
            // group, and groups the other has beyond Count are added empty and then updated;
            // groups past the other's count are left unchanged before Finial.
            for (int i = 0; i < otherGroup.Count; i++)
            {
                if (i < Count)//两边都有
                {
                    WSGroup Group = this[i] as WSGroup;
                    WSGroup otherGroup2 = otherGroup[i] as WSGroup;
                    Group.Update(otherGroup2);
                }
                else
                {
                    int iIdx = AddEmpty();
                    WSGroup Group = this[iIdx] as WSGroup;
                    WSGroup otherGroup2 = otherGroup[i] as WSGroup;
                    Group.Update(otherGroup2);
                }
            }
            //删除溢出的组
            Finial();
        }
        public void MergeGroup(WSGroups<T> otherGroup, ref string strFullField)
        {
            // For each incoming group, it checks whether an equal group exists here, then either
            // reports the group as overflow or adds it when new.
            foreach (T vObj in otherGroup.m_rList)
            {
                WSGroup OtherGroup2 = vObj as WSGroup;
                bool bHasGroup = false;
                foreach (T vObj2 in m_rList)
                {
                    WSGroup myGroup = vObj2 as WSGroup;
                    if (myGroup.Equals(OtherGroup2))
                    {
                        bHasGroup = true;
                        break;
                    }
                }
                // IsFull is checked again for each incoming group, so once added groups fill the
                // list, the rest, duplicates included, are written to strFullField, each after
                // "\r\n".
                if (IsFull)
                {
                    strFullField = strFullField + "\r\n" + OtherGroup2.ToText();
                }
                else
                {
                    if (!bHasGroup)
                    {
                        // A new group gets the current count as its sequence before being
                        // appended, so it takes the next position.
                        OtherGroup2.SetSeq(m_rList.Count);
                        m_rList.Add(vObj);
                    }
                }
            }
        }
        public bool IsFull
        {
            get
            {
                // A negative MaxCount is never full; MaxCount 3 with Count 3 is full.
                if (Count < MaxCount || MaxCount < 0) return false;
                return true;
            }
        }

        /// <summary>
        /// 归零序号
        /// </summary>
        public void Finial()
        {
            // Walks backward and passes each group its position at the time it is visited, then
            // removes the group if IsEmpty(true) reports it empty.
            for (int i = m_rList.Count - 1; i >= 0; i--)
            {
                WSGroup rGroup = m_rList[i] as WSGroup;
                rGroup.Finial(i);
                if (rGroup.IsEmpty(true))
                {
                    m_rList.RemoveAt(i);
                }
            }
        }

        #region 查找

        public bool SetField(ref WSField rField)
        {
            // The field ID carries both a category and a sequence; the sequence chooses the group,
            // and the category chooses the slot inside it.
            WCFieldID fID = rField.GetID();
            WCFieldCateID nCateID = WSField.GetCateID(fID);
            ushort nFSeqID = WSField.GetFieldSeq(fID);
            bool bHasField = false;
            // A sequence at or above MaxCount is rejected unless there is no limit; with MaxCount
            // 2, sequence 2 returns false without changing anything.
            if (nFSeqID < MaxCount || MaxCount < 0)
            {
                bool bHasGroup = false;
                foreach (T obj in m_rList)
                {
                    WSGroup rGroup = obj as WSGroup;
                    // Every group whose current sequence matches receives the field, and the
                    // result of the last match is the one returned.
                    if (rGroup.GetCurrSeq() == nFSeqID)
                    {
                        bHasGroup = true;
                        bHasField = rGroup.SetField(nCateID, ref rField);
                    }
                }
                if (!bHasGroup)
                {
                    if (!IsFull)
                    {
                        // A new group is created and added only when the list is not full and its
                        // SetField succeeds.
                        T obj1 = new T();
                        WSGroup rGroup1 = obj1 as WSGroup;
                        bHasField = rGroup1.SetField(nCateID, ref rField);
                        if (bHasField) m_rList.Add(obj1);
                    }
                    else
                    {
                        bHasField = false;
                    }
                }
            }
            else
            {
                bHasField = false;
            }
            return bHasField;
        }
        public bool RemoveField(WCFieldID fID)
        {
            WCFieldCateID nCateID = WSField.GetCateID(fID);
            ushort nFSeqID = WSField.GetFieldSeq(fID);
            bool bHasField = false;

            // Scans backward and stops at the first match, so only the last group with that
            // sequence is touched; that group is dropped once its Count reaches 0.
            for (int i = m_rList.Count - 1; i >= 0; i--)
            {
                T obj1 = m_rList[i];
                WSGroup rGroup1 = obj1 as WSGroup;
                if (rGroup1.GetCurrSeq() == nFSeqID)
                {
                    bHasField = rGroup1.RemoveField(nCateID);
                    if (rGroup1.Count == 0)
                        m_rList.Remove(obj1);
                    break;
                }
            }
            return bHasField;
        }
        public void Clear()
        {
            m_rList.Clear();
        }
        public WSField GetField(WCFieldID fID)
        {
            WCFieldCateID nCateID = WSField.GetCateID(fID);
            ushort nFSeqID = WSField.GetFieldSeq(fID);
            foreach (T obj in m_rList)
            {
                WSGroup rGroup = obj as WSGroup;
                // Returns the slot for the category from the first group with a matching sequence;
                // returns null when no group matches.
                if (rGroup.GetCurrSeq() == nFSeqID)
                {
                    return rGroup[nCateID];
                }
            }

            return null;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it first.
        /// </summary>
        public void GetAllFieldID(ref List<WCFieldID> lFieldID)
        {
            foreach (T vTemp in m_rList)
            {
                WSGroup GrpTemp = vTemp as WSGroup;
                GrpTemp.GetAllFieldID(ref lFieldID);
            }
        }
        #endregion

        /// <summary>
        /// Each group's text is followed by "\r\n", including the last one.
        /// </summary>
        public string ToText()
        {
            string strTemp = "";
            foreach (T vTemp in m_rList)
            {
                WSGroup GrpTemp = vTemp as WSGroup;
                strTemp = strTemp + GrpTemp.ToText() + "\r\n";
            }
            return strTemp;
        }

        /// <summary>
        /// Only the upper bound is checked before RemoveAt.
        /// </summary>
        public void Remove(int nIdx)
        {
            if (nIdx < Count)
            {
                m_rList.RemoveAt(nIdx);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable)m_rList).GetEnumerator();
        }
    }

    /// <summary>
    /// 多属性模板
    /// </summary>
    [Serializable]
    public class WSMultiField : ISerializable
    {
        /// <summary>
        /// Merges fields from another instance in one of two ways, chosen by whether this instance
        /// is limited to one base category; fields that do not fit are reported as text in
        /// strFullField.
        /// </summary>
        public void MergeGroup(WSMultiField otherGroup, ref string strFullField)
        {
            // With no base category the list mixes categories, and incoming fields are matched by
            // their full field ID.
            if (m_nBaseCate == WCFieldCateID.NULL)//不是同一个类型的哦
            {
                foreach (WSField rField in otherGroup.m_rList)
                {
                    WSField rOtherField = GetField(rField.GetID());
                    if (rOtherField == null)//优先放到空位置
                    {
                        //时间字段重合只取本地的
                        switch (rField.GetCateID())
                        {
                            // Time and side-length fields keep their incoming ID, so the local
                            // value wins whenever one already exists.
                            case WCFieldCateID.Mdy_Time:
                            case WCFieldCateID.CardSideLength:
                                m_rList.Add(rField);
                                break;
                            default:
                                // Other new fields are renumbered to the next sequence in their
                                // category from GetNewID before being added, so they do not
                                // collide with local fields of that category.
                                rField.SetSeq(WSField.GetFieldSeq(GetNewID(rField.GetCateID())));
                                m_rList.Add(rField);
                                break;
                        }
                    }
                    else//字段重复，追加
                    {
                        // Of duplicate IDs, only the note is merged: the local text, then "\r\n",
                        // then the incoming text. Other duplicates are dropped.
                        if (rOtherField.GetID() == WCFieldID.Note)//目前备注信息特殊处理
                        {
                            string strTmp = rOtherField.ToString() + "\r\n" + rField.ToString();
                            rOtherField.SetValue(strTmp);
                        }
                    }
                }
            }
            else
            {
                if (MaxCount >= 0)
                {
                    // Only the free slots are filled; with MaxCount 4, Count 3 and three incoming
                    // fields, one is added and two are reported. A negative result reports all of
                    // them.
                    int attachs = MaxCount - m_rList.Count;
                    for (int i = 0; i < otherGroup.m_rList.Count; i++)
                    {
                        if (i < attachs)
                        {
                            m_rList.Add(otherGroup[i]);
                        }
                        else
                            strFullField = strFullField + "\r\n" + otherGroup[i].ToText(false);//因为这个地方必定只有当纯粹的wsfield时候才会有，因此强制为false，
                    }
                }
                else
                {
                    // With no limit, every incoming field is appended with its ID unchanged.
                    foreach (WSField rField in otherGroup.m_rList)
                    {
                        m_rList.Add(rField);
                    }
                }
            }

        }
        /// <summary>
        /// Removes each field whose IsEmpty(false) returns true, iterating backward so no field is
        /// skipped.
        /// </summary>
        public void ClearEmpty()
        {
            int nCount = m_rList.Count;
            for (int i = nCount - 1; i >= 0; i--)
            {
                if (m_rList[i].IsEmpty(false)) m_rList.RemoveAt(i);
            }
        }
        public WCFieldID GetNewID(WCFieldCateID nCate)
        {
            if (m_nBaseCate == WCFieldCateID.NULL)
            {
                // The next sequence is the number of fields already in that category: two fields
                // in a category give sequence 2. Sixteen or more give NULLFIELD.
                int iSeq = 0;
                foreach (WSField rField in m_rList)
                {
                    if (rField.GetCateID() == nCate) iSeq++;
                }
                if (iSeq >= 16) return WCFieldID.NULLFIELD;
                // The sequence is worked out from the count, not from the highest sequence
                // present, so it names a free slot only when existing sequences run from 0 without
                // gaps.
                return WSField.GetFieldID(nCate, iSeq);
            }
            else
            {
                if (m_nBaseCate != nCate)
                {
                    // In single-category mode, asking for another category throws instead of
                    // returning a value.
                    throw new Exception("cate id not match");
                }
                if (Count >= 16) return WCFieldID.NULLFIELD;
                return WSField.GetFieldID(nCate, (int)Count);
            }
        }

        /// <summary>
        /// Negative means no limit on the number of fields.
        /// </summary>
        private int m_nMaxCount = -1;
        /// <summary>
        /// NULL means fields of any category may be mixed; any other value limits Add, SetField and
        /// SetFieldString to that category.
        /// </summary>
        private WCFieldCateID m_nBaseCate = WCFieldCateID.NULL;
        private List<WSField> m_rList = new List<WSField>();
        #region ISerializable 成员
        public void GetObjectData(SerializationInfo info, StreamingContext sc)
        {
            info.AddValue("WSMultiField.m_nMaxCount", m_nMaxCount);
            info.AddValue("WSMultiField.m_nBaseCate", m_nBaseCate);
            info.AddValue("WSMultiField.m_rList", m_rList);

        }
        /// <summary>
        /// Fields skipped by category or by field ID are ignored; a field with a matching ID here
        /// is updated in place; any other incoming field object is appended. Finial then sorts and
        /// renumbers.
        /// </summary>
        public void Update(WSMultiField otherws, List<WCFieldCateID> rSkipCate = null, List<WCFieldID> rSkipField = null)
        {
            foreach (var vTemp in otherws.m_rList)
            {
                if (rSkipCate != null)
                {
                    bool bNeedSkip = false;
                    foreach (var vSkip in rSkipCate)
                    {
                        if (vTemp.GetCateID() == vSkip)
                        {
                            bNeedSkip = true;
                            break;
                        }
                    }
                    if (bNeedSkip)
                    {
                        continue;
                    }
                }
                if (rSkipField != null)
                {
                    bool bNeedSkip = false;
                    foreach (var vSkip in rSkipField)
                    {
                        if (vTemp.FieldID == vSkip)
                        {
                            bNeedSkip = true;
                            break;
                        }
                    }
                    if (bNeedSkip)
                    {
                        continue;
                    }
                }
                WSField rField = GetField(vTemp.GetID());
                if (rField != null)
                {
                    rField.Update(vTemp);
                }
                else
                {
                    m_rList.Add(vTemp);
                }
            }
            //删除溢出的
            Finial();
        }
        /// <summary>
        /// Reads the same three keys that GetObjectData writes.
        /// </summary>
        public WSMultiField(SerializationInfo info, StreamingContext ctxt)
        {
            m_nMaxCount = (int)info.GetValue("WSMultiField.m_nMaxCount", typeof(int));
            m_nBaseCate = (WCFieldCateID)info.GetValue("WSMultiField.m_nBaseCate", typeof(WCFieldCateID));
            m_rList = (List<WSField>)info.GetValue("WSMultiField.m_rList", typeof(List<WSField>));
        }
        #endregion
        /// <summary>
        /// The base category stays NULL, so this instance accepts fields of any category.
        /// </summary>
        public WSMultiField(int nMaxCount)
        {
            m_nMaxCount = nMaxCount;
        }
        public WSMultiField(int nMaxCount, WCFieldCateID nCateID)
        {
            m_nMaxCount = nMaxCount;
            m_nBaseCate = nCateID;
        }

        /// <summary>
        /// 废弃当前组数据
        /// </summary>
        public void RemoveSideData(CARDSIDE cs)
        {
            // Fields with no bin info are always kept; the others are removed when their side
            // equals cs.
            for (int i = m_rList.Count - 1; i >= 0; i--)
            {
                WSField rField = m_rList[i];
                if (rField.GetBinInfo() != null)
                {
                    if (rField.GetBinInfo().Side == cs)
                        m_rList.Remove(rField);
                }
            }
        }

        /// <summary>
        /// A negative MaxCount is never full.
        /// </summary>
        public bool IsFull
        {
            get
            {
                if (Count < MaxCount || MaxCount < 0)
                    return false;
                return true;
            }
        }


        /// <summary>
        /// 归零序号
        /// </summary>
        public void Finial()
        {
            //组内先排下序
            m_rList.Sort();
            // After sorting, sequence numbers restart at 0 each time the category changes between
            // neighbours; categories A, A, B get 0, 1, 0.
            WCFieldCateID nLastCate = WCFieldCateID.NULL;
            int nField = 0;
            foreach (WSField rField in m_rList)
            {
                if (rField.GetCateID() != nLastCate)
                {
                    nLastCate = rField.GetCateID();
                    nField = 0;
                }
                rField.Finial(nField);
                nField++;
            }
        }

        public int MaxCount
        {
            get { return m_nMaxCount; }
        }
        public int Count
        {
            get { return m_rList.Count; }
        }

        /// <summary>
        /// The getter throws for an out-of-range index, while the setter ignores one silently.
        /// </summary>
        public WSField this[int nIdx]
        {
            get { return m_rList[nIdx]; }
            set
            {
                if (m_rList.Count > nIdx)
                {
                    m_rList[nIdx] = value;
                }
            }
        }

        #region 查找

        /// <summary>
        /// Builds the field ID from the category and sequence, then uses the ID overload.
        /// </summary>
        public bool SetFieldString(WCFieldCateID nCateID, int nSeq, string strValue)
        {
            return SetFieldString(WSField.GetFieldID(nCateID, nSeq), strValue);
        }
        /// <summary>
        /// In single-category mode a field of any other category is refused; in either mode a full
        /// list refuses the field.
        /// </summary>
        public bool Add(WSField rField)
        {
            if (m_nBaseCate != WCFieldCateID.NULL)
            {
                if (rField.GetCateID() == m_nBaseCate)
                {
                    if (!IsFull)
                    {
                        m_rList.Add(rField);
                        return true;
                    }
                    return false;
                }
                return false;
            }
            if (!IsFull)
            {
                m_rList.Add(rField);
                return true;
            }
            return false;

        }
        /// <summary>
        /// An existing field is updated even when the list is full, and a new field is created only
        /// when there is room; returns true for either update or add.
        /// </summary>
        public bool SetFieldString(WCFieldID fid, string strValue)
        {
            if (m_nBaseCate != WCFieldCateID.NULL)
            {
                if (WSField.GetCateID(fid) == m_nBaseCate)
                {
                    // In single-category mode, fields match by sequence alone, because all of them
                    // share the base category.
                    foreach (WSField rField in m_rList)
                    {
                        if (rField.GetSeq() == WSField.GetFieldSeq(fid))
                        {
                            rField.SetValue(strValue);
                            return true;
                        }
                    }
                    if (!IsFull)
                    {
                        WSField rField = new WSField(fid);
                        rField.SetValue(strValue);
                        m_rList.Add(rField);
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            else
            {
                // In mixed mode, fields match by their full field ID.
                foreach (WSField rField in m_rList)
                {
                    if (rField.GetID() == fid)
                    {
                        rField.SetValue(strValue);
                        return true;
                    }
                }
                if (!IsFull)
                {
                    WSField rField = new WSField(fid);
                    rField.SetValue(strValue);
                    m_rList.Add(rField);
                }
                else
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Replaces the field: the old match is removed first, which frees a slot, so replacing in
        /// a full list succeeds; the new field goes to the end of the list.
        /// </summary>
        public bool SetField(ref WSField rField)
        {
            if (m_nBaseCate != WCFieldCateID.NULL)
            {
                if (rField.GetCateID() == m_nBaseCate)
                {
                    // Scans backward and removes only the first match found, by sequence.
                    for (int i = m_rList.Count - 1; i >= 0; i--)
                    {
                        WSField rInnerField = m_rList[i];
                        if (rInnerField.GetSeq() == rField.GetSeq())
                        {
                            m_rList.Remove(rInnerField);
                            break;
                        }
                    }

                    if (!IsFull)
                        m_rList.Add(rField);
                    else
                        return false;
                }
                else
                    return false;
            }
            else
            {
                // Removes every field with the same ID, not only the first.
                for (int i = m_rList.Count - 1; i >= 0; i--)
                {
                    WSField rInnerField = m_rList[i];
                    if (rInnerField.GetID() == rField.GetID())
                    {
                        m_rList.RemoveAt(i);
                    }
                }

                if (!IsFull)
                    m_rList.Add(rField);
                else
                    return false;
            }

            return true;
        }
        public bool RemoveField(WCFieldID fid)
        {
            // Scans backward, so only the last field with that ID is removed.
            for (int i = m_rList.Count - 1; i >= 0; i--)
            {
                WSField rField = m_rList[i];
                if (rField.GetID() == fid)
                {
                    m_rList.Remove(rField);
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the first field with that ID, or null.
        /// </summary>
        public WSField GetField(WCFieldID fID)
        {

            foreach (WSField rField in m_rList)
            {
                if (rField.GetID() == fID)
                {
                    return rField;
                }
            }

            return null;
        }
        public void Clear(List<WCFieldCateID> rSkipCate = null, List<WCFieldID> rSkipField = null)
        {
            // With no category skip list, everything is cleared and rSkipField is not consulted.
            if (rSkipCate == null)
                m_rList.Clear();
            else
            {
                int nCount = m_rList.Count;
                for (int i = nCount - 1; i >= 0; i--)
                {

                    // A field is kept when it matches either skip list.
                    bool bNeedRemove = true;
                    if (rSkipCate != null)
                    {
                        foreach (var vSkip in rSkipCate)
                        {
                            if (m_rList[i].GetCateID() == vSkip)
                            {
                                bNeedRemove = false;
                                break;
                            }
                        }
                    }
                    if (rSkipField != null)
                    {
                        foreach (var vSkip in rSkipField)
                        {
                            if (m_rList[i].FieldID == vSkip)
                            {
                                bNeedRemove = false;
                                break;
                            }
                        }
                    }
                    if (bNeedRemove)
                    {
                        m_rList.RemoveAt(i);
                    }
                }
            }
        }
        /// <summary>
        /// Appends to the caller's list without clearing it first.
        /// </summary>
        public void GetAllField(ref List<WCFieldID> lFieldID)
        {
            foreach (var vTemp in m_rList)
            {
                lFieldID.Add(vTemp.GetID());
            }
        }
        public void RemoveAt(int nIdx)
        {
            if (nIdx >= 0 && nIdx < Count)
                m_rList.RemoveAt(nIdx);
        }
        #endregion

        /// <summary>
        /// Each field's text is followed by "\r\n", including the last one.
        /// </summary>
        public string ToText()
        {
            string strTemp = "";
            foreach (WSField rField in m_rList)
            {
                strTemp = strTemp + rField.ToText(false) + "\r\n";
            }
            return strTemp;
        }
    }
    /// <summary>
    /// Holds three strings through plain get and set properties, with no checks.
    /// </summary>
    public class CardAccountInfo
    {
        private string m_ContactID;
        public string ContactID
        {
            get { return m_ContactID; }
            set { m_ContactID = value; }
        }
        private string m_AccountID;
        public string AccountID
        {
            get { return m_AccountID; }
            set { m_AccountID = value; }
        }
        private string m_AccountName;
        public string AccountName
        {
            get { return m_AccountName; }
            set { m_AccountName = value; }
        }
    }
}
