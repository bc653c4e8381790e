/*
 * Stores localized country names grouped by UI character set, and converts between country enum
 * IDs, short keys and display strings. XCountryCode keeps one XCountryCodeUI bucket per character
 * set, created by the first Add for that set. Each bucket keeps its XCountryCodeCell entries in
 * insertion order. Lookups first pick the bucket for the requested character set, then scan its
 * cells linearly. A missing bucket yields "" or null, depending on the method. The static helpers
 * turn enum names of the form "cc_xx" into keys "xx" and back, without using the stored table.
 * XAddress_Display pairs an address display rule with a country ID.
 */
using System.Collections.Generic;
using WSBUtility;

namespace WSBKernel
{
	/// <summary>
	/// One table entry: the localized country name, its short key and its enum ID. ToString returns
	/// Country, so list controls show the name.
	/// </summary>
	public class XCountryCodeCell
	{
		public string Country
		{
			get;
			set;
		}

		public string Key
		{
			get;
			set;
		}

		public MLG_COUNTRYCODE.strID ID
		{
			get;
			set;
		}

		public override string ToString()
		{
			return Country;
		}
	}

	public class XCountryCodeUI
	{
		/// <summary>
		/// XCountryCode picks a bucket by comparing against this field, which is also exposed
		/// read-only through UICharset.
		/// </summary>
		public WCUI_CharSet uiCharSet;

		private List<XCountryCodeCell> m_rList = new List<XCountryCodeCell>();

		public WCUI_CharSet UICharset => uiCharSet;

		public XCountryCodeUI(WCUI_CharSet ui)
		{
			uiCharSet = ui;
		}

		/// <summary>
		/// Returns the first cell whose ID matches, or null if there is none.
		/// </summary>
		public XCountryCodeCell GetCellByID(MLG_COUNTRYCODE.strID ID)
		{
			foreach (XCountryCodeCell mRList in m_rList)
			{
				if (mRList.ID == ID)
				{
					return mRList;
				}
			}
			return null;
		}

		/// <summary>
		/// The index counts in insertion order. An index outside the list throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public XCountryCodeCell GetCellByIdx(int nIdx)
		{
			return m_rList[nIdx];
		}

		/// <summary>
		/// Appends without checking for duplicates, so later lookups return the first matching
		/// cell.
		/// </summary>
		public void Add(MLG_COUNTRYCODE.strID nID, string strKey, string strValue)
		{
			XCountryCodeCell xCountryCodeCell = new XCountryCodeCell();
			xCountryCodeCell.Key = strKey;
			xCountryCodeCell.Country = strValue;
			xCountryCodeCell.ID = nID;
			m_rList.Add(xCountryCodeCell);
		}

		/// <summary>
		/// This is a prefix match, because IndexOf returning 0 means Country starts with
		/// strCountry. For example, "Ger" returns the key of the first cell whose name begins with
		/// "Ger". An empty string matches the first cell. If no cell matches, the result is null.
		/// </summary>
		public string FindKey(string strCountry)
		{
			foreach (XCountryCodeCell mRList in m_rList)
			{
				if (mRList.Country.IndexOf(strCountry) == 0)
				{
					return mRList.Key;
				}
			}
			return null;
		}

		/// <summary>
		/// A null or empty key returns "" without scanning. Otherwise both sides are lowercased, so
		/// "DE" and "de" find the same cell.
		/// </summary>
		public string GetString(string strKey)
		{
			if (strKey == null || strKey.Length == 0)
			{
				return "";
			}
			foreach (XCountryCodeCell mRList in m_rList)
			{
				if (mRList.Key.ToLower() == strKey.ToLower())
				{
					return mRList.Country;
				}
			}
			return "";
		}
	}

	public class XCountryCode : MLG_COUNTRYCODE
	{
		/// <summary>
		/// Holds one bucket per character set, in the order of each set's first Add.
		/// </summary>
		private List<XCountryCodeUI> m_rList = new List<XCountryCodeUI>();

		/// <summary>
		/// Any character set not listed here, including ENGLISH, falls to the default cc_us.
		/// Placing default mid-switch does not change which case matches.
		/// </summary>
		public static strID GetDefaultCountryCodeByUI(WCUI_CharSet charset)
		{
			switch (charset)
			{
			case WCUI_CharSet.ARABIC:
				return strID.cc_sa;
			case WCUI_CharSet.CHINESE_SC:
				return strID.cc_cn;
			case WCUI_CharSet.CHINESE_TC:
				return strID.cc_tw;
			case WCUI_CharSet.CROATIAN:
				return strID.cc_hr;
			case WCUI_CharSet.CZECH:
				return strID.cc_cz;
			case WCUI_CharSet.DANISH:
				return strID.cc_dk;
			case WCUI_CharSet.DUTCH:
				return strID.cc_nl;
			default:
				return strID.cc_us;
			case WCUI_CharSet.FINNISH:
				return strID.cc_fi;
			case WCUI_CharSet.FRENCH:
				return strID.cc_fr;
			case WCUI_CharSet.GERMAN:
				return strID.cc_de;
			case WCUI_CharSet.GREECE:
				return strID.cc_gr;
			case WCUI_CharSet.HUNGARIAN:
				return strID.cc_hu;
			case WCUI_CharSet.INDONESIAN:
				return strID.cc_id;
			case WCUI_CharSet.ITALIAN:
				return strID.cc_it;
			case WCUI_CharSet.JAPANESE:
				return strID.cc_jp;
			case WCUI_CharSet.KOREAN:
				return strID.cc_kr;
			case WCUI_CharSet.NORWEGIAN:
				return strID.cc_no;
			case WCUI_CharSet.POLISH:
				return strID.cc_pl;
			case WCUI_CharSet.PORTUGUESE:
				return strID.cc_pt;
			case WCUI_CharSet.PORTUGUESE_BZ:
				return strID.cc_br;
			case WCUI_CharSet.ROMANIAN:
				return strID.cc_ro;
			case WCUI_CharSet.RUSSIAN:
				return strID.cc_ru;
			case WCUI_CharSet.SLOVAK:
				return strID.cc_sk;
			case WCUI_CharSet.SPANISH:
				return strID.cc_es;
			case WCUI_CharSet.SWEDISH:
				return strID.cc_se;
			case WCUI_CharSet.THAI:
				return strID.cc_th;
			case WCUI_CharSet.TURKISH:
				return strID.cc_tr;
			case WCUI_CharSet.UKRAINIAN:
				return strID.cc_ua;
			}
		}

		/// <summary>
		/// Counts the members of the enum, not the entries loaded into the table.
		/// </summary>
		public int CountryCount => System.Enum.GetValues(typeof(strID)).Length;

		public int UICount => System.Enum.GetValues(typeof(WCUI_CharSet)).Length;

		/// <summary>
		/// Enum.GetValues returns members sorted by their underlying value, so nIdx is a position
		/// in that sorted order.
		/// </summary>
		public WCUI_CharSet GetUIByIdx(int nIdx)
		{
			return (WCUI_CharSet)System.Enum.GetValues(typeof(WCUI_CharSet)).GetValue(nIdx);
		}

		/// <summary>
		/// Adds to the first bucket for uiCharset. If there is none, it creates a bucket, fills it,
		/// and appends it.
		/// </summary>
		public void Add(WCUI_CharSet uiCharset, strID ID, string strKey, string strCountry)
		{
			bool flag = false;
			foreach (XCountryCodeUI mRList in m_rList)
			{
				if (mRList.uiCharSet == uiCharset)
				{
					mRList.Add(ID, strKey, strCountry);
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				XCountryCodeUI xCountryCodeUI = new XCountryCodeUI(uiCharset);
				xCountryCodeUI.Add(ID, strKey, strCountry);
				m_rList.Add(xCountryCodeUI);
			}
		}

		public strID GetID(int nIdx)
		{
			return (strID)System.Enum.GetValues(typeof(strID)).GetValue(nIdx);
		}

		/// <summary>
		/// Example: if index nIdx names cc_de, the result is "de".
		/// </summary>
		public string GetKey(int nIdx)
		{
			return GetKeyByID(GetID(nIdx));
		}

		/// <summary>
		/// Example: "DE" becomes "cc_de" and is parsed against the enum member names. An empty or
		/// unknown key returns the member with value 0, which cannot be told apart from a real
		/// match on that member.
		/// </summary>
		public static strID GetIDbyKey(string strKey)
		{
			if (string.IsNullOrEmpty(strKey))
			{
				return (strID)0;
			}
			strID result;
			string value = "cc_" + strKey.ToLower();
			try
			{
				result = (strID)System.Enum.Parse(typeof(strID), value);
				return result;
			}
			catch (System.Exception)
			{
				return (strID)0;
			}
		}

		/// <summary>
		/// Strips the three-character "cc_" prefix, so cc_fr gives "fr". Any name without that
		/// prefix, such as an undefined value that prints as digits, gives null.
		/// </summary>
		public static string GetKeyByID(strID ID)
		{
			string result = ID.ToString();
			if (result.IndexOf("cc_") == 0)
			{
				result = result.Substring(3, result.Length - 3);
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Only the first bucket for wUICharSet is consulted. If no bucket exists, the result is
		/// "".
		/// </summary>
		public string GetStringByKey(string strKey, WCUI_CharSet wUICharSet)
		{
			foreach (XCountryCodeUI mRList in m_rList)
			{
				if (wUICharSet == mRList.uiCharSet)
				{
					return mRList.GetString(strKey);
				}
			}
			return "";
		}

		/// <summary>
		/// Returns null when there is no bucket for the character set, or when no name in it starts
		/// with strCountry.
		/// </summary>
		public string GetKeyByCountryStringinRegion(string strCountry, WCUI_CharSet wUICharSet)
		{
			foreach (XCountryCodeUI mRList in m_rList)
			{
				if (wUICharSet == mRList.uiCharSet)
				{
					return mRList.FindKey(strCountry);
				}
			}
			return null;
		}

		public XCountryCodeCell GetCellByID(strID ID, WCUI_CharSet wUICharSet)
		{
			foreach (XCountryCodeUI mRList in m_rList)
			{
				if (wUICharSet == mRList.UICharset)
				{
					return mRList.GetCellByID(ID);
				}
			}
			return null;
		}

		/// <summary>
		/// nIdx is checked only by the bucket's list, so an out-of-range index throws rather than
		/// returning null.
		/// </summary>
		public XCountryCodeCell GetCellByIdx(int nIdx, WCUI_CharSet wUICharSet)
		{
			foreach (XCountryCodeUI mRList in m_rList)
			{
				if (wUICharSet == mRList.UICharset)
				{
					return mRList.GetCellByIdx(nIdx);
				}
			}
			return null;
		}

		/// <summary>
		/// Tries each UI character set in enum order and compares the localized name for strKey
		/// with strCountry, ignoring case. The first hit is converted through
		/// WSKernel.UICharsetToRegCharset. Character sets without a bucket or without the key yield
		/// "", so an empty strCountry matches the first of those. PP_NULL means no character set
		/// matched.
		/// </summary>
		public WRECOG_CharSet GetCharsetByCountryStrAKey(string strKey, string strCountry)
		{
			int length = System.Enum.GetValues(typeof(WCUI_CharSet)).Length;
			for (int i = 0; i < length; i++)
			{
				WCUI_CharSet wCUI_CharSet = (WCUI_CharSet)System.Enum.GetValues(typeof(WCUI_CharSet)).GetValue(i);
				string stringByKey = GetStringByKey(strKey, wCUI_CharSet);
				string text = stringByKey.ToLower();
				if (text == strCountry.ToLower())
				{
					return WSKernel.UICharsetToRegCharset(wCUI_CharSet);
				}
			}
			return WRECOG_CharSet.PP_NULL;
		}

		public string GetStringByKeyInRecogCharset(string strKey, WRECOG_CharSet rCharset)
		{
			int length = System.Enum.GetValues(typeof(WCUI_CharSet)).Length;
			// Both values are cast to ushort, so only their low 16 bits are compared.
			int num = (ushort)rCharset;
			WCUI_CharSet country = WCUI_CharSet.ENGLISH;
			bool flag = false;
			for (int i = 0; i < length; i++)
			{
				int num2 = (ushort)(WCUI_CharSet)System.Enum.GetValues(typeof(WCUI_CharSet)).GetValue(i);
				if (num == num2)
				{
					country = (WCUI_CharSet)num2;
					flag = true;
					break;
				}
			}
			// Fallback match on the low byte alone. Example: a value of 0x0203 with no exact UI
			// match would pick a UI value such as 0x0103, since both give 3 modulo 256. If neither
			// pass matches, ENGLISH is used.
			if (!flag)
			{
				for (int j = 0; j < length; j++)
				{
					int num3 = (ushort)(WCUI_CharSet)System.Enum.GetValues(typeof(WCUI_CharSet)).GetValue(j);
					if (num % 256 == num3 % 256)
					{
						country = (WCUI_CharSet)num3;
						flag = true;
						break;
					}
				}
			}
			return GetStringByKey(strKey, country);
		}
	}

	/// <summary>
	/// Rule starts as CIAD_WITH_COUNTRY. CountryKey starts as the enum value 0 until it is set.
	/// </summary>
	public class XAddress_Display
	{
		private COUNTRY_IN_ADDRESS_DISPLAY m_DisplayRune;

		private MLG_COUNTRYCODE.strID m_NoCountryID;

		public COUNTRY_IN_ADDRESS_DISPLAY Rule
		{
			get
			{
				return m_DisplayRune;
			}
			set
			{
				m_DisplayRune = value;
			}
		}

		public MLG_COUNTRYCODE.strID CountryKey
		{
			get
			{
				return m_NoCountryID;
			}
			set
			{
				m_NoCountryID = value;
			}
		}

		public XAddress_Display()
		{
			m_DisplayRune = COUNTRY_IN_ADDRESS_DISPLAY.CIAD_WITH_COUNTRY;
		}
	}
}
