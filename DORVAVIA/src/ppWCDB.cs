/*
 * Opens a card database through native PPwcdb.dll calls and turns its records into WSCard objects
 * with an ExtraField companion, and also reads category nodes and user-defined field descriptors.
 * A caller creates an instance, which initializes the library, then opens a file to get a database
 * id and passes that id and a table id to the reading methods. GetOneRecord gets a native record
 * handle, walks its fields and hands each one to GetCardField, which sorts it onto the card by
 * category in two passes. The user-defined list passed to GetOneRecord is kept in a field so
 * GetCardField can name custom fields. Native record and category handles are obtained and
 * released inside the method that uses them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using WSBKernel;

namespace DORVAVIA
{
	/// <summary>
	/// Holds no open database itself: every public method takes the database id that OpenWCF
	/// returned, and per-record handles live only inside a single call.
	/// </summary>
	public class ppWCDB
	{
		/// <summary>
		/// User-defined field descriptors for the record being read. Each GetOneRecord call
		/// replaces it and GetCardField indexes it to name custom fields, so it must be non-null
		/// whenever a record holds such a field.
		/// </summary>
		private List<WMUserDef> m_vUserDef; 

		//回調函式型別
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool CallbackDelegate(int iPercentage, int iState, IntPtr hUserDef);

		/// <summary>
		/// 關閉資料庫
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCCDB", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_CloseDataBase(
		int iDBid,
		bool bDiscardChange);

		/// <summary>
		/// Releases the category handle filled by wcdb_GetOneCategoryData; GetOneCategory calls it
		/// only after every read from that handle is done.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCFOCD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern void wcdb_FreeOneCategoryData(
			IntPtr pCategory);

		/// <summary>
		/// Takes the record pointer by reference. This is the second pointer returned by
		/// wcdb_GetOneRecordHandle, not the handle used for field reads.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "FOR", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern void wcdb_FreeOneRecord(
		ref  IntPtr pRecord);

		/// <summary>
		/// Fills an array the caller allocates; it must hold at least wcdb_GetCategoryChildNum
		/// entries for the same handle.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOCCIL", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetCategoryChildIDList(
		IntPtr pCategory,
		[MarshalAs(UnmanagedType.LPArray)]Int64[] uuIDList);

		[DllImport("PPwcdb.dll", EntryPoint = "GOCCN", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int wcdb_GetCategoryChildNum(
			IntPtr pCategory);

		/// <summary>
		/// Writes the name into the caller's builder; GetOneCategory gives it a capacity of 128
		/// characters.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOCN", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern void wcdb_GetCategoryName(
			IntPtr pCategory,
			StringBuilder szName);

		[DllImport("PPwcdb.dll", EntryPoint = "GOCPI", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern Int64 wcdb_GetCategoryParentID(
			IntPtr pCategory); 

		/// <summary>
		/// Same count-then-fill contract as the child list: the array must be sized from
		/// wcdb_GetCategoryRecNum first.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOCRIL", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetCategoryRecIDList(
		 IntPtr pCategory,
		[MarshalAs(UnmanagedType.LPArray)]Int64[] uuIDList);

		[DllImport("PPwcdb.dll", EntryPoint = "GOCRN", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int wcdb_GetCategoryRecNum(
			IntPtr pCategory); 

			/// <summary>
		/// 讀取日期資訊
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GED", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetElementDate(
		IntPtr pRecH,
		ref  Int64 wmFieldID,
		int iSize,
		ref int year,
		ref int month,
		ref int day);

		/// <summary>
		/// 讀取電話號碼/文字資訊
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GESD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetElementStringData(
		IntPtr pRecH,
		ref  Int64 wmFieldID,
		int iSize,
		StringBuilder strData);

		/// <summary>
		/// 讀取加密方法
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GEINFO", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetEncryptionInfo(
		int iDBid,
		Int64 ixTableID,
		StringBuilder szKey);

		/// <summary>
		/// 得到一個table的record總數
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGNOR", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetNumberOfRecords(
		int iDBid,
		Int64 ixTableID,
		ref Int64 nRecords);

		///<summary>
		///根據Category ID列表，取得Category結構
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGOCD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneCategoryData(
		int iDBid,
		Int64 ixTableID,
		Int64 ixRecordID,
		ref IntPtr Handle,
		ref oneRecordInfoP1 oneRec);

		/// <summary>
		/// 根據FieldID讀取FieldType為EL_BINARY的欄位值
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFBV", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldBinaryValue(
		IntPtr pRecH,
		ref Int64 wmFieldID,
		int iSize,
		ref int ixData);

		/// <summary>
		/// 根據FieldID讀取Category ID欄位值
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFCI", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldCateID(
		IntPtr pRecH,
		ref Int64 wmFieldID,
		ref Int64 ixCategoryID);

		/// <summary>
		/// 讀取日期時間資訊
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFDT", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldDateTime(
					IntPtr pRecH,
		ref Int64 wmFieldID,
					int iSize,
		ref int year,
		ref int month,
		ref int day,
		ref int hour,
		ref int minute,
		ref int second);

		/// <summary>
		/// 讀取FieldID與Field Value Size
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFI", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldInfo(
			IntPtr pRecH,
					int index,
		ref Int64 wmFieldID,
		ref Int64 fieldSize);

		/// <summary>
		/// Copies iSize raw bytes of one field into a caller array of at least that length; the
		/// card image cases use it.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFRD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldRawData(
		IntPtr pRecH,
		ref  Int64 wmFieldID,
		int iSize,
		[MarshalAs(UnmanagedType.LPArray)]byte[] Buffer);

		/// <summary>
		/// 讀取電話號碼/文字欄位資訊
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFSD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldStringData(
		IntPtr pRecH,
		ref  Int64 wmFieldID,
		int iSize,
		StringBuilder strData);

		/// <summary>
		/// 讀取電話號碼/文字欄位資訊與位置
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFSDR", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldStringDataRect(
					IntPtr pRecH,
		ref         Int64 wmFieldID,
					int   iSize,
					StringBuilder strData,
		ref        int   iLeft,
		ref        int   iTop,
		ref        int   iRight,
		ref        int   iBottom,
		ref        Int64 picID);

		/// <summary>
		/// 讀取地址上的所有欄位資訊
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFTA", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldToAddress(
		IntPtr pRecH,
		ref  Int64 wmFieldID,
		int iSize,
		StringBuilder strStreet,
		StringBuilder strCity,
		StringBuilder strState,
		StringBuilder strZip,
		StringBuilder strCountry);

		/// <summary>
		/// 根據FieldID讀取FieldType為EL_Number的欄位值
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOFV", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneFieldValue(
		IntPtr pRecH,
		ref Int64 wmFieldID,
		int iSize,
		ref int iValue);

		/// <summary>
		/// 根據record ID來讀取相關的record資料結構
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGORD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneRecordData(
		int iDBid,
		Int64 ixTableID,
		Int64 ixRecordID,
		ref IntPtr Handle,
		ref oneRecordInfoP1 oneRec);

		/// <summary>
		/// Field count of a record handle; GetOneRecord walks indexes 0 through count minus 1 with
		/// wcdb_GetOneFieldInfo.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GORFN", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int wcdb_GetOneRecordFieldsNum(
		IntPtr pRecH);

		///<summary>
		///讀取record的handle
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GORH", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneRecordHandle(
		int iDBid,
		Int64 ixTableID,
		Int64 ixRecordID,
		ref IntPtr recH,
		ref IntPtr pRecord);

		/// <summary>
		/// 讀取一個record raw data
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGORRD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneRecordRawData(
		int iDBid,
		Int64 ixTableID,
		Int64 ixRecordID,
		[MarshalAs(UnmanagedType.LPArray)]byte[] Buffer);

		/// <summary>
		/// Reports a record's raw data size in bytes through iDataSize; GetRawDataSize maps a
		/// failed call to -1.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGORRDS", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneRecordRawDataSize(
		int iDBid,
		Int64 ixTableID,
		Int64 ixRecordID,
		ref int iDataSize);

		/// <summary>
		/// 用來讀取一個user define的結構
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GOUD", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetOneUserDef(
		int index,
		ref int wmID,
		StringBuilder szDefName,
		StringBuilder szKeyWord,
		ref int iDigital);

		/// <summary>
		/// 讀取某table的record uuid list
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGRUIDL", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetRecordUuIDList(
		int iDBid,
		Int64 ixTableID,
		Int64[] uuIDList,
		ref Int64 numID);

		/// <summary>
		/// Unlike the other imports, this one marshals the table name as an ANSI string, so the
		/// marshaller converts it with the system code page.
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCGTIDBN", CharSet = CharSet.Ansi, SetLastError = true)]
		private static extern Int64 wcdb_GetTableIDByName(
		int iDBid,
		string szTableName);

		/// <summary>
		/// 用來讀取User Define Field項目的個數
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "GUDINFOC", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern bool wcdb_GetUserDefineInfoCount(
		int iDBid,
		Int64 ixTableID,
		ref int iCount);

		/// <summary>
		/// 初始化整個Library
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCIWCDB", CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int wcdb_InitialWCDB();
 
		/// <summary>
		/// 打開一個wcf的檔案
		/// </summary>
		[DllImport("PPwcdb.dll", EntryPoint = "PWCODBW", CharSet = CharSet.Unicode, SetLastError = true)]
		private unsafe static extern int wcdb_OpenDataBase(
		string szFileName,
		CallbackDelegate callback,
		IntPtr hUserDef,
		int* iError);

		/// <summary>
		/// Initializes the native library for this instance. A missing or unloadable DLL shows up
		/// here as an exception, because the catch block only rethrows it.
		/// </summary>
		public ppWCDB()
		{
			try
			{
				wcdb_InitialWCDB();
			}
			catch{throw;}
		}

		/// <summary>
		/// 關閉資料庫
		/// </summary>
		public bool CloseWCF(int iDBid)
		{
			try
			{
				// Always passes true for bDiscardChange; callers cannot choose another value
				// through this wrapper.
				return wcdb_CloseDataBase(iDBid, true);
			}
			catch{throw;}
		}

		/// <summary>
		/// The native call writes the key into the caller's builder, so the caller chooses its
		/// capacity.
		/// </summary>
		public bool GetEncryptionInfo(int iDBid, Int64 ixTableID, StringBuilder strKey)
		{
			try
			{
				return wcdb_GetEncryptionInfo(iDBid, ixTableID, strKey);
			}
			catch { throw; }
		}

		/// <summary>
		/// The native success flag is not checked, so the method returns 0 whenever the native side
		/// writes no count.
		/// </summary>
		public Int64 GetNumberOfRecords(int iDBid, Int64 ixTableID)
        {

            Int64 nRecords = 0;
            try
            {
                wcdb_GetNumberOfRecords(iDBid, ixTableID, ref nRecords);
            }
            catch { throw; }

			return nRecords;
		}

		/// <summary>
		/// Builds a WMCategory for one category record. The native call opens a handle, then the
		/// name, parent id, child category ids and child record ids are read from it before it is
		/// freed. wmCategory is always assigned, even on failure, so callers must check the return
		/// value.
		/// </summary>
		public bool GetOneCategory(int iDBid,Int64 ixTableID, Int64 ixRecordID, out WMCategory wmCategory)
		{
			bool bRet = true;
			wmCategory = new WMCategory();
			oneRecordInfoP1 oneCategory = new oneRecordInfoP1();
			IntPtr Handle = new IntPtr();

			try
			{
				if (wmCategory != null)
				{
					if (wcdb_GetOneCategoryData(iDBid, ixTableID, ixRecordID, ref Handle, ref oneCategory))
					{
						wmCategory.CategoryID = ixRecordID;
                        StringBuilder strName = new StringBuilder("", 128);  //一個Category Name的最大長度
						wcdb_GetCategoryName(Handle, strName);
						wmCategory.Name = strName.ToString();
						wmCategory.ixParentID = wcdb_GetCategoryParentID(Handle);

                        // Child ids come in two steps: the count sizes the array, then the list
                        // call fills it. A count of 0 or less skips the list call and leaves the
                        // vector empty, which is not treated as an error.
                        int iChildCateNum = wcdb_GetCategoryChildNum(Handle);
                        if (iChildCateNum > 0)
                        {
                            Int64[] ixChildCateID = new Int64[iChildCateNum];
                            // A failed list read marks the result false but does not stop the
                            // method, so record ids are still collected and the handle is still
                            // freed.
                            if (wcdb_GetCategoryChildIDList(Handle, ixChildCateID))
                            {
                                for (int i = 0; i < iChildCateNum; i++)
                                {
                                    Int64 ixID = ixChildCateID[i];
                                    wmCategory.vChildCategory.Add(ixID);	//儲存所有的子Category
                                }
                            }
                            else
                                bRet = false;
                        }

                        // Record ids follow the same count-then-fill pattern, with the same rule
                        // that an empty list is not an error.
                        int ixNumRec = wcdb_GetCategoryRecNum(Handle);
                        if (ixNumRec > 0)
                        {
                            Int64[] ixChildRecID = new Int64[ixNumRec];
                            if (wcdb_GetCategoryRecIDList(Handle, ixChildRecID))
                            {
                                for (int i = 0; i < ixNumRec; i++)
                                {
                                    Int64 ixID = ixChildRecID[i];
                                    wmCategory.vChildRecord.Add(ixID);	//儲存所有的子Record
                                }
                            }
                            else
                                bRet = false;
                        }

						wcdb_FreeOneCategoryData(Handle);
					}
					else
						bRet = false;
				}
			}
			catch{throw;}

			// The method returns false when the category itself or a child list cannot be read.
			return bRet;
		}


		/// <summary>
		/// 讀取某個record的內容資訊
		/// </summary>
		public bool GetOneRecord(int iDBid, Int64 ixTableID, Int64 ixRecordID, List<WMUserDef> vUserDef, out WSCard aCard, out ExtraField extraField)
		{
			// bRet starts as the result of the handle lookup, and the field loop can only set it
			// to true. The value returned is therefore whether the record handle was obtained,
			// however many fields parsed.
			bool bRet = false;
			IntPtr Handle = new IntPtr();
			IntPtr pRec = new IntPtr();
			// Stored before parsing because GetCardField reads it to name user-defined fields; it
			// stays set after the call returns.
			m_vUserDef = vUserDef;

			try
			{
				bRet = wcdb_GetOneRecordHandle(iDBid, ixTableID, ixRecordID, ref Handle, ref pRec);
				// aCard and extraField are created even when the handle lookup fails, so both out
				// parameters are assigned whenever the method returns normally.
				aCard = new WSCard(CARD_USE_FOR.eImport);

                extraField = new ExtraField();
				if (bRet)
				{
					int iNumFields = wcdb_GetOneRecordFieldsNum(Handle);
					for (int i = 0; i < iNumFields; i++)
					{
						Int64 wmFieldID = 0;
						Int64 iSize = 0;
						// Each index yields the field id and value size. The size is narrowed to
						// int for GetCardField, which uses it to size text builders (size + 1
						// characters) and image arrays. A failed info call skips that field.
						bool bRetA = wcdb_GetOneFieldInfo(Handle, i, ref wmFieldID, ref iSize);
                        if (bRetA && GetCardField(Handle, ref aCard, wmFieldID, (int)iSize,ref extraField))
                        {
                            bRet = true;
                        }
                    }
					// Frees through the record pointer, not Handle. This runs only when the handle
					// lookup succeeded, and not when a field parse throws.
					wcdb_FreeOneRecord(ref pRec);
				}
			}
			catch{throw;}

			return bRet;
		}

		/// <summary>
		/// Fills the caller's WMUserDef from the native user-defined entry at index; on failure
		/// userDef is left untouched. Name and keyword builders hold 30 characters. nShow is always
		/// set to 0, and Status keeps only the low byte of iDigital, so 300 becomes 44.
		/// </summary>
		public bool GetOneUserDefine(int index, ref WMUserDef userDef)
		{
			bool bRet = false;
			int id = 0;
			StringBuilder szDefName = new StringBuilder("",30);
			StringBuilder szKeyWord = new StringBuilder("",30);
			int iDigital = 0;
			byte b1 = 0;

			try
			{
				if (wcdb_GetOneUserDef(index, ref id, szDefName, szKeyWord, ref iDigital))
				{
					userDef.dwID = (ulong)id;
					userDef.nShow = b1;
					userDef.Status = (byte)iDigital;
					userDef.strName = szDefName.ToString();
					userDef.strKey = szKeyWord.ToString();

					bRet = true;
				}
			}
			catch{throw;}

			return bRet;
		}

		/// <summary>
		/// Round-trips the struct through bytes. StructToBytes makes a buffer exactly
		/// Marshal.SizeOf(WMCategoryInfo) long holding the current contents, the native call
		/// overwrites it, and on success BytesToStruct rebuilds the struct. On failure aCateInfo
		/// keeps its input value. The buffer length comes from the struct layout, not from
		/// GetRawDataSize.
		/// </summary>
		public bool GetRawData(int iDBid,Int64 ixTableID, Int64 ixRexID,ref WMCategoryInfo aCateInfo)
		{
			byte[] aBuffer = StructToBytes(aCateInfo);
			bool bRet = wcdb_GetOneRecordRawData(iDBid, ixTableID, ixRexID, aBuffer);

			if(bRet)
			{
				object obj = aCateInfo;
				obj= BytesToStruct(aBuffer, typeof(WMCategoryInfo));
				aCateInfo = (WMCategoryInfo)obj;
			}

			return bRet;
		}

		/// <summary>
		/// Returns the native byte size, or -1 when the query fails, so a size of 0 stays distinct
		/// from failure.
		/// </summary>
		public int GetRawDataSize(int iDBid,Int64 ixTableID, Int64 ixRecID)
		{
			int iRet, iSize = 0;

			bool bRet = wcdb_GetOneRecordRawDataSize( iDBid,  ixTableID,  ixRecID, ref iSize);
			if(bRet)
			{
				iRet = iSize;
			}
			else
			{
				iRet = -1;
			}

			return iRet;
		}

		/// <summary>
		/// The native call writes into vUuidList, so the caller must allocate it first. numID is
		/// passed by reference and holds whatever the native call leaves in it.
		/// </summary>
		public bool GetRecUuidList(int iDBid, Int64 ixTableID, ref Int64 numID, ref Int64[] vUuidList)
		{
			bool bRet = wcdb_GetRecordUuIDList(iDBid, ixTableID, vUuidList, ref numID);
			return bRet;
		}

		/// <summary>
		/// Returns the native result directly, with no check for a missing table.
		/// </summary>
		public Int64 GetTableIDByName(int iDBid,string TableName)
		{
			Int64 iRet = wcdb_GetTableIDByName(iDBid,TableName);
			return iRet;
		}

		public bool GetUserDefineInfoCount(int iDBid,Int64 ixTableID,ref int Count)
		{
			bool bRet = wcdb_GetUserDefineInfoCount(iDBid,ixTableID,ref Count);
			return bRet;
		}

		public bool OpenWcfCallback(int iPercentage, int iState, IntPtr hUserDef)
		{
            return true;
		}

		/// <summary>
		/// Opens a database file with no progress callback and no user data. The native id is
		/// returned only when it is positive and the error code is 0; any other outcome returns 0,
		/// so 0 means failure. For example, an id of 3 with error 5 yields 0.
		/// </summary>
		public unsafe int OpenWCF(string szFileName)
		{
			int iDBid = 0;
			int Error = 0;
			IntPtr hUserDefine = IntPtr.Zero;

			// The error code is written through a pointer to a local variable, which is why the
			// method is unsafe. A stack local does not move, so it needs no pinning.
			int iDBIDTemp = wcdb_OpenDataBase(szFileName, null, hUserDefine, &Error);

			if ((iDBIDTemp > 0) && (Error == 0))
			{
				iDBid = iDBIDTemp;
			}

			return iDBid;
		}

		#region Point to Struct and bytes to struct

		/// <summary>
		/// Copies exactly Marshal.SizeOf(type) bytes into unmanaged memory and marshals them into a
		/// new boxed struct. bytes must be at least that long, or Marshal.Copy throws. The finally
		/// block frees the unmanaged block even if marshalling fails.
		/// </summary>
		private static object BytesToStruct(byte[] bytes, Type strcutType)
		{
			int size = Marshal.SizeOf(strcutType);
			IntPtr buffer = Marshal.AllocHGlobal(size);

			try
			{
				Marshal.Copy(bytes, 0, buffer, size);
				return Marshal.PtrToStructure(buffer, strcutType);
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		/// <summary>
		/// Produces a byte image exactly as long as the marshalled layout of structObj, which
		/// GetRawData hands to native code as a fixed-size buffer.
		/// </summary>
		private static byte[] StructToBytes(object structObj)
		{
			int size = Marshal.SizeOf(structObj);
			IntPtr buffer = Marshal.AllocHGlobal(size);

			try
			{
				// fDeleteOld is false because the block is freshly allocated and holds no earlier
				// structure whose references would need releasing.
				Marshal.StructureToPtr(structObj, buffer, false);
				byte[] bytes = new byte[size];
				Marshal.Copy(buffer, bytes, 0, size);
				return bytes;
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
		}

		#endregion Point to Struct and bytes to struct

		/// <summary>
        /// 解析物件內容並且填入名片結構
		/// </summary>
		private bool GetCardField(IntPtr pRecH, ref WSCard aCard, long wmFieldID, int iSize,ref ExtraField extraField)
		{
			// Handles one field in two passes. The first switch places text fields onto the card
			// with their position and card side. The second switch handles typed values: status,
			// dates, category, charsets, images and extras. Categories the first switch handles
			// fall to the second switch's default. The return value comes only from reads in the
			// second switch, so ordinary text fields return false.
			bool bRet = false;

			// The sequence from WSField.GetFieldSeq is used later as the field type for dates and
			// to choose between front and back small images.
			WCFieldID fID = (WCFieldID)wmFieldID;
			WCFieldCateID fCateId = WSField.GetCateID(fID);
			int fFieldType = WSField.GetFieldSeq(fID);
			switch(fCateId)
			{ 
				// English name parts are written only when their slot and the full name are both
				// still empty. The first stored value therefore wins, and a stored full name
				// blocks every part.
				case WCFieldCateID.EL_FirstName_Eng:
					{
						int Top = 0;
						int Left = 0;
						int Bottom = 0; 
						int Right = 0;
						StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                        long picID = 0;
						wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
						WSRect rect = new WSRect();
						rect.left = Left;
						rect.right = Right;
						rect.top = Top;
						rect.bottom = Bottom;
						if((WCFieldID)wmFieldID == WCFieldID.EL_FirstName_Eng)
						{ 
							if(aCard.GetFieldString(WCFieldID.EL_FIRST_NAME).Length == 0 && aCard.GetFieldString(WCFieldID.EL_FULL_NAME).Length == 0)
							{
								aCard.SetFieldString(WCFieldID.EL_FIRST_NAME,SBdata.ToString());
							}
						}
						else if((WCFieldID)wmFieldID == WCFieldID.EL_MiddleName_Eng)
						{
							if(aCard.GetFieldString(WCFieldID.EL_MIDDLE_NAME).Length == 0 && aCard.GetFieldString(WCFieldID.EL_FULL_NAME).Length == 0)
							{
								aCard.SetFieldString(WCFieldID.EL_MIDDLE_NAME,SBdata.ToString());
							}
						}
						else if((WCFieldID)wmFieldID == WCFieldID.EL_LastName_Eng)
						{
							if(aCard.GetFieldString(WCFieldID.EL_LAST_NAME).Length == 0 && aCard.GetFieldString(WCFieldID.EL_FULL_NAME).Length == 0)
							{
								aCard.SetFieldString(WCFieldID.EL_LAST_NAME,SBdata.ToString());
							}
						}
						else if((WCFieldID)wmFieldID == WCFieldID.EL_FullName_Eng)
						{
							if(aCard.GetFieldString(WCFieldID.EL_FULL_NAME).Length == 0 && aCard.GetFieldString(WCFieldID.EL_FULL_NAME).Length == 0)
							{
								aCard.SetFieldString(WCFieldID.EL_FULL_NAME,SBdata.ToString());
							}
						}
					}
					break;
				// Title, organization and department keep their category and take the card side
				// from picID. The back-locator constant gives back, the front-locator constant
				// gives front, and any other value gives eCardNA. The cases below repeat this
				// mapping.
				case WCFieldCateID.EL_Title_Eng:
				case WCFieldCateID.EL_Organization_Eng:
				case WCFieldCateID.EL_Department_Eng:
				{
					int Top = 0;
					int Left = 0;
					int Bottom = 0; 
					int Right = 0;
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                    long picID = 0;
					wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					WSRect rect = new WSRect();
					rect.left = Left;
					rect.right = Right;
					rect.top = Top;
					rect.bottom = Bottom;
					if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					{
						aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCadrBack);
					}
					else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					{
						aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCadrFront);
					}
					else
						aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCardNA);
				}
				break;
				// Local name parts use the overload that takes five address strings and pass them
				// as empty strings.
				case WCFieldCateID.EL_FirstName_Local:
				case WCFieldCateID.EL_MiddleName_Local:
				case WCFieldCateID.EL_LastName_Local:
					{
						int Top = 0;
						int Left = 0;
						int Bottom = 0; 
						int Right = 0;
						StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                        long picID = 0;
                        wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
						WSRect rect = new WSRect();
						rect.left = Left;
						rect.right = Right;
						rect.top = Top;
						rect.bottom = Bottom;
						if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
						{
							aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCadrBack, "", "", "", "", "");
						}
						else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
						{
							aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCadrFront, "", "", "", "", "");
						}
						else
                            aCard.AddFieldFromV6(SBdata.ToString(), rect, fCateId, CARDSIDE.eCardNA, "", "", "", "", "");
					}
					break;
				case WCFieldCateID.EL_BusinessTel:
				case WCFieldCateID.EL_BusinessFax:
				case WCFieldCateID.EL_BusinessMobile:
				case WCFieldCateID.EL_BusinessPager:
				case WCFieldCateID.EL_BusinessEmail:
				case WCFieldCateID.EL_BusinessWebPage:
				case WCFieldCateID.EL_PersonalTel:
				case WCFieldCateID.EL_PersonalFax:
				case WCFieldCateID.EL_PersonalMobile:
				case WCFieldCateID.EL_PersonalPager:
				case WCFieldCateID.EL_PersonalEmail:
				case WCFieldCateID.EL_PersonalWebPage:
				// Phone, fax, mobile, pager, e-mail, web page and memo fields are added with the
				// same side mapping and no address parts.
				case WCFieldCateID.EL_Memo:
				{
					int Top = 0;
					int Left = 0;
					int Bottom = 0; 
					int Right = 0;
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                    long picID = 0;
					wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					WSRect rect = new WSRect();
					rect.left = Left;
					rect.right = Right;
					rect.top = Top;
					rect.bottom = Bottom;
					if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					{
						aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCadrBack);
					}
					else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					{
						aCard.AddFieldFromV6(SBdata.ToString(), rect , fCateId ,CARDSIDE.eCadrFront);
					}
					else
                        aCard.AddFieldFromV6(SBdata.ToString(), rect, fCateId, CARDSIDE.eCardNA);
				}
				break;
				// Address fields make two native reads of the same field. The address call fills
				// five 512-character parts, and the rect call supplies only the position and
				// picID. The card gets empty text with the parts attached.
				case WCFieldCateID.EL_BusinessAddress:
				case WCFieldCateID.EL_PersonalAddress:
				{
					StringBuilder strStreet = new StringBuilder("",512);
					StringBuilder strCity = new StringBuilder("",512);
					StringBuilder strState = new StringBuilder("",512);
					StringBuilder strZip = new StringBuilder("",512);
					StringBuilder strCountry = new StringBuilder("",512);
					wcdb_GetOneFieldToAddress(pRecH, ref wmFieldID,iSize, strStreet, strCity, strState, strZip, strCountry);

					int Top = 0;
					int Left = 0;
					int Bottom = 0; 
					int Right = 0;
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                    long picID = 0;
					wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					WSRect rect = new WSRect();
					rect.left = Left;
					rect.right = Right;
					rect.top = Top;
					rect.bottom = Bottom;
                    CARDSIDE cardSide = CARDSIDE.eCardNA;
					if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					{
                        cardSide = CARDSIDE.eCadrBack;
					}
					else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					{
                        cardSide = CARDSIDE.eCadrFront;
					}
                    aCard.AddFieldFromV6("", rect, fCateId, cardSide ,strStreet.ToString(), strCity.ToString(), strState.ToString(), strZip.ToString(), strCountry.ToString());
				}
				break;
				// These categories pass null address parts rather than the empty strings used for
				// local names.
				case WCFieldCateID.EL_BusinessURL:
				case WCFieldCateID.EL_PersonalURL:
				case WCFieldCateID.EL_PersonalCompany:
				case WCFieldCateID.EL_PersonalBirthday:
				case WCFieldCateID.EL_PersonalAnniversary:
				case WCFieldCateID.EL_TAX_NUMBER:
				case WCFieldCateID.EL_TRANSFER_CODE:
				case WCFieldCateID.EL_VIP:
				case WCFieldCateID.EL_StockPrice:
				case WCFieldCateID.EL_CONTACT_DEVICE:
				case WCFieldCateID.EL_Reserved:
				case WCFieldCateID.EL_CONTACT_POSITION:
				case WCFieldCateID.EL_CONTACT_INTERESTS:
				case WCFieldCateID.EL_CONTACT_GOALS:
				case WCFieldCateID.EL_CONTACT_ACHIEVEMENTS:
				case WCFieldCateID.EL_PersonalMarriageDay:
				{
					int Top = 0;
					int Left = 0;
					int Bottom = 0; 
					int Right = 0;
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                    long picID = 0;
					wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID,iSize, SBdata,  ref Left, ref Top, ref Right, ref Bottom, ref picID);
					WSRect rect = new WSRect();
					rect.left = Left;
					rect.right = Right;
					rect.top = Top;
					rect.bottom = Bottom;
                    CARDSIDE cardSide = CARDSIDE.eCardNA;
					if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					{
                        cardSide = CARDSIDE.eCadrBack;
					}
					else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					{
                        cardSide = CARDSIDE.eCadrFront;
					}

                    aCard.AddFieldFromV6(SBdata.ToString(), rect, fCateId, cardSide, null ,null , null, null, null);

				}
				break;
				case WCFieldCateID.EL_WCUDFS:
				case WCFieldCateID.EL_WCUDFS7:
				case WCFieldCateID.EL_WCUDF1:
				case WCFieldCateID.EL_WCUDF2:
				case WCFieldCateID.EL_WCUDF3:
				case WCFieldCateID.EL_WCUDF4:
				case WCFieldCateID.EL_WCUDF5:
				case WCFieldCateID.EL_WCUDF6:
				case WCFieldCateID.EL_WCUDF7:
				case WCFieldCateID.Unknown_WCUDFS:
				case WCFieldCateID.Unknown_WCUDFS7:
				case WCFieldCateID.Unknown_WCUDF1:
				case WCFieldCateID.Unknown_WCUDF2:
				case WCFieldCateID.Unknown_WCUDF3:
				case WCFieldCateID.Unknown_WCUDF4:
				case WCFieldCateID.Unknown_WCUDF5:
				case WCFieldCateID.Unknown_WCUDF6:
				case WCFieldCateID.Unknown_WCUDF7:
				{
					int Top = 0;
					int Left = 0;
					int Bottom = 0; 
					int Right = 0;
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                    long picID = 0;
					wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					WSRect rect = new WSRect();
					rect.left = Left;
					rect.right = Right;
					rect.top = Top;
					rect.bottom = Bottom;
                    CARDSIDE cardSide = CARDSIDE.eCardNA;
					if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					{
                        cardSide = CARDSIDE.eCadrBack;
					}
					else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					{
                        cardSide = CARDSIDE.eCadrFront;
					}
					// User-defined fields are named by their offset from EL_WCUDFS in the category
					// enum. EL_WCUDFS itself gives entry 0, and a category k positions later gives
					// entry k. An offset at or beyond the list's count drops the field without
					// adding anything.
					int index = (int)fCateId - (int)WCFieldCateID.EL_WCUDFS;
					if(index < this.m_vUserDef.Count)
					{
						aCard.AddUserCustomFieldFromV6(SBdata.ToString(),m_vUserDef[index].strName, rect, cardSide);
					}
				}
				break;
				// Note text goes only to extraField.Other; nothing is added to the card.
				case WCFieldCateID.EL_Note:
				{
					int Top = 0;
					int Left = 0; 
					int Bottom = 0; 
					int Right = 0;
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                    long picID = 0;
					wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
                    extraField.Other = SBdata.ToString();
				}
				break;
				default:

				    // Unmatched categories are tested on the raw field id with integer division by
				    // 16. Ids 240 to 255 give 15, 288 to 303 give 18, and 208 to 223 give 13.
				    // These are added as title, organization or first name respectively, and any
				    // other unmatched id adds nothing here.
				    if((wmFieldID / 16) == 15)
				    {
					     int Top = 0;
					     int Left = 0;
					     int Bottom = 0; 
					     int Right = 0;
					     StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                         long picID = 0;
					     wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					     WSRect rect = new WSRect();
					     rect.left = Left;
					     rect.right = Right;
					     rect.top = Top;
					     rect.bottom = Bottom;
					     if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					     {
						    aCard.AddFieldFromV6(SBdata.ToString(), rect , WCFieldCateID.EL_Title, CARDSIDE.eCadrBack);
					     }
					     else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					     {
						     aCard.AddFieldFromV6(SBdata.ToString(), rect, WCFieldCateID.EL_Title ,CARDSIDE.eCadrFront);
					     }
                         else
                             aCard.AddFieldFromV6(SBdata.ToString(), rect, WCFieldCateID.EL_Title, CARDSIDE.eCardNA);
                    }
				    else if((wmFieldID / 16) == 18)
				    {
					    int Top = 0;
					    int Left = 0;
					    int Bottom = 0; 
					    int Right = 0;
					    StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                        long picID = 0;
					    wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					    WSRect rect = new WSRect();
					    rect.left = Left;
					    rect.right = Right;
					    rect.top = Top;
					    rect.bottom = Bottom;
					    if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					    {
						    aCard.AddFieldFromV6(SBdata.ToString(), rect , WCFieldCateID.EL_Organization ,CARDSIDE.eCadrBack);
					    }
					    else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					    {
						    aCard.AddFieldFromV6(SBdata.ToString(), rect , WCFieldCateID.EL_Organization, CARDSIDE.eCadrFront);
					    }
                        else
                            aCard.AddFieldFromV6(SBdata.ToString(), rect, WCFieldCateID.EL_Organization, CARDSIDE.eCardNA);
                    }
				    else if((wmFieldID / 16) == 13)
				    {
					    int Top = 0;
					    int Left = 0;
					    int Bottom = 0; 
					    int Right = 0;
					    StringBuilder SBdata = new StringBuilder("",(iSize + 1));
                        long picID = 0;
					    wcdb_GetOneFieldStringDataRect(pRecH, ref wmFieldID, iSize, SBdata, ref Left, ref Top, ref Right, ref Bottom, ref picID);
					    WSRect rect = new WSRect();
					    rect.left = Left;
					    rect.right = Right;
					    rect.top = Top;
					    rect.bottom = Bottom;
					    if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDBACK)
					    {
						    aCard.AddFieldFromV6(SBdata.ToString(), rect , WCFieldCateID.EL_FirstName ,CARDSIDE.eCadrBack);
					    }
					    else if(picID == CBaseDefine.G_pt_BPF_LOCATOR_CARDFRONT)
					    {
						    aCard.AddFieldFromV6(SBdata.ToString(), rect , WCFieldCateID.EL_FirstName, CARDSIDE.eCadrFront);
					    }
                        else
                            aCard.AddFieldFromV6(SBdata.ToString(), rect, WCFieldCateID.EL_FirstName, CARDSIDE.eCardNA);
                    }
					break;
			}
			// Second pass: it runs for every field, whatever the first switch did, and sets the
			// value this method returns.
			switch(fCateId)
			{
				// A status of 1 maps to Select and any other value, including 0, maps to Normal.
				// This case reports success even when the read fails.
				case WCFieldCateID.EL_CARD_STATUS:
					int statusValue = 0;
					bRet = wcdb_GetOneFieldValue(pRecH, ref wmFieldID, iSize, ref statusValue);
                    if(bRet)
                    {
                        if(statusValue == 1)
                        {
                            aCard.CardStauts = CARD_STATUS.Select;
                        }
                        else
                        {
                            aCard.CardStauts = CARD_STATUS.Normal;
                        }
                    }
                    bRet = true;
					break;
				// Every date and alarm category reads only year, month and day. A combination that
				// is not a real date, such as month 13 or February 30, makes the DateTime
				// constructor throw, and the exception leaves GetOneRecord unchanged.
				case WCFieldCateID.EL_Birthday:
				case WCFieldCateID.EL_Anniversary:
				case WCFieldCateID.EL_CreationDate:
				case WCFieldCateID.EL_StartDate:
				case WCFieldCateID.EL_EndDate:  
				case WCFieldCateID.EL_REPLY_BY1:
				case WCFieldCateID.EL_REPLY_BY2:
				case WCFieldCateID.EL_BirthdayAlarm:
				case WCFieldCateID.EL_AnniversaryAlarm:     
				case WCFieldCateID.EL_CreationAlarm:         
				case WCFieldCateID.EL_StartDateAlarm:   
				case WCFieldCateID.EL_EndDateAlarm:     
				case WCFieldCateID.EL_REPLY_BY1_Alarm:  
				case WCFieldCateID.EL_REPLY_BY2_Alarm:
				case WCFieldCateID.EL_MarriageDay:      
				{

					int year = 0;
					int month = 0;
					int day = 0;

					bRet = wcdb_GetElementDate(pRecH,ref wmFieldID, iSize, ref year ,ref month, ref day);
					WSField Wfield  = new WSField(fCateId,fFieldType, "");
					// A failed read or an empty date leaves year, month and day at 0, and the
					// field is then not stored on the card.
					if (bRet && year > 0 && month > 0 && day > 0)
					{
						Wfield.SetValue(new System.DateTime(year,month, day));
						aCard.SetField(ref Wfield);
					}
				}
					break;
				// The category id is added as a string with an empty name even if the read failed;
				// in that case the id added is 0.
				case WCFieldCateID.EL_CARD_CATEGORY:
					long ixCateID = 0;
					bRet = wcdb_GetOneFieldCateID(pRecH, ref wmFieldID, ref ixCateID);
					aCard.Category.AddCate(ixCateID.ToString(), "");
					break;
				// A charset value is tried as a UInt16 first, then by its low byte, and otherwise
				// falls back to CHARSET_EUROPEAN. For example, 258 fails as 258 and is then tried
				// as 258 % 256 = 2. Only the front and back charset ids are applied; any other id
				// in this category is read and dropped.
				case WCFieldCateID.EL_CARD_FRONT_RECOG_CHARSET:
					int profile = 0;
                    bRet = wcdb_GetOneFieldBinaryValue(pRecH, ref wmFieldID, iSize, ref profile);
					if( fID == WCFieldID.FRONT_RECOGNITION_CHARSET)
					{
                        if (Enum.IsDefined(typeof(WRECOG_CharSet),(UInt16)profile))
                        {
                            aCard.FrontRecogCharSet = (WRECOG_CharSet)(UInt16)profile;
                        }
                        else
                        {
                            UInt16 shortProfile = (UInt16)(profile % 256);
                            if (Enum.IsDefined(typeof(WRECOG_CharSet), shortProfile))
                            {
                                aCard.FrontRecogCharSet = (WRECOG_CharSet)shortProfile;
                            }
                            else
                            {
                                aCard.FrontRecogCharSet = WRECOG_CharSet.CHARSET_EUROPEAN;
                            }
                        }
                    }
                    else if(fID == WCFieldID.BACK_RECOGNITION_CHARSET)
                    {
                        if (Enum.IsDefined(typeof(WRECOG_CharSet), (UInt16)profile))
                        {
                            aCard.BackRecogCharSet = (WRECOG_CharSet)(UInt16)profile;
                        }
                        else
                        {
                            UInt16 shortProfile = (UInt16)(profile % 256);
                            if (Enum.IsDefined(typeof(WRECOG_CharSet), shortProfile))
                            {
                                aCard.BackRecogCharSet = (WRECOG_CharSet)shortProfile;
                            }
                            else
                            {
                                aCard.BackRecogCharSet = WRECOG_CharSet.CHARSET_EUROPEAN;
                            }
                        }
                    }
					break;
				// The text is stored on the card even when the read fails.
				case WCFieldCateID.EL_HomePhone:
				case WCFieldCateID.EL_CONTACT_GSM_CELL_INFO:
				case WCFieldCateID.EL_CONTACT_GPS_LOCATION_INFO:
				{
					StringBuilder SBdata = new StringBuilder("",(iSize + 1));
					bRet = wcdb_GetElementStringData(pRecH, ref wmFieldID, iSize, SBdata);
					WSField Wfield  = new WSField(fCateId,fFieldType, SBdata.ToString());
					aCard.SetField(ref Wfield);
				}
					break;
				// The array is sized from the field size, so a size of 0 stores an empty image.
				// Sequence 0 is the front small image, and any other sequence is the back.
				case WCFieldCateID.EL_CARD_SMALL_IMG:
					byte[] img = new byte[iSize];
					bRet = wcdb_GetOneFieldRawData(pRecH, ref wmFieldID, iSize, img);
					if( fFieldType == 0 )
						aCard.UpdateImage(img,WSCard.CardImageType.eCardFrontSmallImg);
					else
						aCard.UpdateImage(img,WSCard.CardImageType.eCardBackSmallImg);
					break;
				// Large images are always stored as the front large image, whatever the field
				// sequence.
				case WCFieldCateID.EL_CARD_BIG_IMG:
					byte [] bigImg = new byte[iSize];
					bRet = wcdb_GetOneFieldRawData(pRecH, ref wmFieldID, iSize, bigImg);
					aCard.UpdateImage(bigImg,WSCard.CardImageType.eCardFrontBigImg);
					break;
				// Rectangle and cross-reference fields are recognised and add nothing, leaving
				// bRet false.
				case WCFieldCateID.EL_CARD_BIG_IMG_RECT:
					break;
				case WCFieldCateID.EL_CARD_CROSS_REF_ID:
                    break;
				// The remaining categories are checked for spouse, children and four enumerated
				// extras. Anything else, including the text fields handled in the first switch,
				// leaves bRet false.
				default:
				{
					int dTemp = 0;
					StringBuilder SBData;
					switch(fCateId)
					{ 
						case WCFieldCateID.EL_Spouse:
						case WCFieldCateID.EL_Children:
							SBData = new StringBuilder("",(iSize + 1));
							// Spouse and children text is read without checking the result and
							// leaves bRet unchanged.
							wcdb_GetElementStringData(pRecH, ref wmFieldID, iSize, SBData);
				            if(fCateId == WCFieldCateID.EL_Spouse)
                                extraField.Spouse = SBData.ToString();
                            else
                                extraField.Child = SBData.ToString();
							break;
						case WCFieldCateID.EL_Gender:
					        // The raw integer is cast straight to the enum, so a value outside its
					        // defined members is stored as it is.
					        bRet = wcdb_GetOneFieldBinaryValue(pRecH, ref wmFieldID, iSize, ref dTemp);
                            extraField.Gender = (ExtraField.GenderType)dTemp;
							break;
						case WCFieldCateID.EL_Blood:
					        bRet = wcdb_GetOneFieldBinaryValue(pRecH, ref wmFieldID, iSize, ref dTemp);
                            extraField.Blood = (ExtraField.BloodType)dTemp;
							break;
						case WCFieldCateID.EL_Antronomy:
					        bRet = wcdb_GetOneFieldBinaryValue(pRecH, ref wmFieldID, iSize, ref dTemp);
                            extraField.Antronomy = (ExtraField.AntronomyType)dTemp;
							break;
						case WCFieldCateID.EL_EduBg:
					        bRet = wcdb_GetOneFieldBinaryValue(pRecH, ref wmFieldID, iSize, ref dTemp);
                            extraField.EduBg = (ExtraField.EduBgType)dTemp;
							break;
					}
				}
					break;
			}
			return bRet;
		}

    }
}
