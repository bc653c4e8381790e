/*
 * Holds process-wide settings and shared objects. One instance is registered through SetGlobalX
 * and read back with GetGlobalX, which returns null until registration. The constructor builds the
 * country-code table and the display card, and applies default display settings. When the
 * environment has a program path, it also loads a language table through the native
 * PPS2CountryID.dll, which GetCountryIDByLanguageTable then queries. The remaining members are
 * plain settings with no logic attached.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using WSBUtility;

namespace WSBKernel
{
	public class XGlobalStorage
	{
		public enum NAME_ARRAY
		{
			NA_FL = 1,
			NA_LF
		}

		public enum AddressSearchKernel
		{
			ASK_AUTO,
			ASK_Baidu,
			ASK_Google
		}

		/// <summary>
		/// Native entry points. Strings are marshalled as UTF-16 because of CharSet.Unicode.
		/// </summary>
		[DllImport("PPS2CountryID.dll", EntryPoint = "IDF", CharSet = CharSet.Unicode)]
		private static extern int InitDatFile(string fileName);

		[DllImport("PPS2CountryID.dll", EntryPoint = "GCID", CharSet = CharSet.Unicode)]
		private static extern int GetCountryID(string findStr, StringBuilder retCountryID, int retBufSize);

		private static XGlobalStorage m_GlobalStorage = null;

		private EnviObj m_Envirogj;

		private XCountryCode m_CountryCode;

		private WDisplayCard m_DisplayCard;

		private XAddress_Display m_addressDisplay;

		public UI_TREEMODE ProjectUITreeMode
		{
			get;
			set;
		}

		public List<CategoryX> vLocalCategoryX
		{
			get;
			set;
		}

		public NAME_ARRAY AsiaFullNameArray
		{
			get;
			set;
		}

		public NAME_ARRAY unAsiaFullNameArray
		{
			get;
			set;
		}

		public bool IsDisplayIndependZipCode
		{
			get;
			set;
		}

		public bool IsUsingGoogleTranslate
        {
            get;
            set;
        }
		public bool IsUsingBaiduTranslate
		{
			get;
			set;
		}
		public AddressSearchKernel CurrentAddressSearchKernel
		{
			get;
			set;
		}
		public XAddress_Display AddressDisplay
		{
			get
			{
				return m_addressDisplay;
			}
			set
			{
				m_addressDisplay = value;
			}
		}

		public WCUI_CharSet ProductUICharSet
		{
			get;
			set;
		}

		/// <summary>
		/// Names are ordered last-first for Asian entries and first-last for others. AddressDisplay
		/// is replaced with a fresh default, so any object assigned earlier is dropped. Other
		/// settings, such as the translate flags, are left as they are.
		/// </summary>
		public void InitSettingValue()
		{
			AsiaFullNameArray = NAME_ARRAY.NA_LF;
			unAsiaFullNameArray = NAME_ARRAY.NA_FL;
			m_addressDisplay = new XAddress_Display();
			IsDisplayIndependZipCode = false;
			CurrentAddressSearchKernel = AddressSearchKernel.ASK_AUTO;
		}

		public XGlobalStorage(EnviObj env)
		{
			m_Envirogj = env;
			m_CountryCode = new XCountryCode();
			if (m_DisplayCard == null)
			{
				m_DisplayCard = new WDisplayCard();
			}
			InitSettingValue();
			// The file name is appended directly, so ProgramPath must end with a directory
			// separator for the file to resolve inside that folder.
			if (!string.IsNullOrEmpty(env.ProgramPath))
			{
				InitDatFile(env.ProgramPath + "langcode.txt");
			}
			vLocalCategoryX = new List<CategoryX>();
		}

		public WDisplayCard DisplayCard => m_DisplayCard;

		public XCountryCode CountryCode => m_CountryCode;

		/// <summary>
		/// Passes a 512-character buffer together with its capacity. A native return of 1 means the
		/// buffer holds the country ID; any other result gives null.
		/// </summary>
		public string GetCountryIDByLanguageTable(string findStr)
		{
			int num = 512;
			StringBuilder stringBuilder = new StringBuilder("", num);
			if (GetCountryID(findStr, stringBuilder, num) == 1)
			{
				return stringBuilder.ToString();
			}
			return null;
		}

		/// <summary>
		/// Replaces any previously registered instance. There is no locking, so registration should
		/// happen before other threads read GetGlobalX.
		/// </summary>
		public static void SetGlobalX(XGlobalStorage xgs)
		{
			m_GlobalStorage = xgs;
		}

		public bool IsDisplayMiddleName
		{
			get;
			set;
		}

		public bool IsDislpayCorpateNum
		{
			get;
			set;
		}

		public uint LogoMaxLength
		{
			get;
			set;
		}

		public bool IsDisplayJapanPhonetic
		{
			get;
			set;
		}

		public bool IsDisplayKoreanPhonetic
		{
			get;
			set;
		}

		public bool IsAsia
		{
			get;
			set;
		}

		public static XGlobalStorage GetGlobalX()
		{
			return m_GlobalStorage;
		}

		public WCFieldID SortField
		{
			get;
			set;
		}

		public EnviObj EnvirObj => m_Envirogj;

		public bool IsWsortAsV
		{
			get;
			set;
		}
	}
}
