/*
 * Holds one postal address: street, city, state, zip, a country name and key, a recognition
 * charset and an address format. Setters cap field lengths, and country text is resolved to a key
 * through the global country table, trying the current charset, then English, then a language
 * table. FromKernelString and FromDBString fill the fields from newline-separated text, after
 * which CheckAddrFmt and CheckAddressFmtByKernel settle the format. Output goes through
 * KernelAddressPhone for display text, following the global country display rule, and through
 * percent-encoded UTF-8 for map-service URLs.
 */
using System;
using WSBUtility;
using System.Collections.Generic;
using System.Text;
 namespace WSBKernel
{
	public class WXAddressObject
	{
		#region IWXAddressObject 成员
		string _street;
		public virtual string Street
		{
			get { return _street; }
			// Capped at 256 characters; null stays null.
			set { _street = trimField(value, 256); }
		}

		string _city;
		public virtual string city
		{
			get { return _city; }
			// City, state and zip below are each capped at 64 characters.
			set { _city = trimField(value, 64); }
		}
		string _state;
		public virtual string state
		{
			get { return _state; }
			set { _state = trimField(value, 64); }
		}
		string _zip;
		public virtual string zip
		{
			get { return _zip; }
			set { _zip = trimField(value, 64); }
		}
		  
		/// <summary>
		/// The setter first tries to resolve the text as a country name, which also sets the key.
		/// If nothing matches it stores the raw text and leaves any earlier strCountryCode in
		/// place.
		/// </summary>
		public virtual string country
		{

			get { return strCountry; }
			set

			{
				if( !SetCountryString(value) )
				{
					strCountry = value ;
				}
			}

		}
		/// <summary>
		/// Same cut as WSField's length lambda: first iLength characters, null unchanged.
		/// </summary>
		private string trimField(string fieldString, int iLength)
		{
			if (fieldString != null && fieldString.Length > iLength)
			{
				return fieldString.Substring(0, iLength);
			}
			else
			{
				return fieldString;
			}
		}

		public virtual ADDR_FMT Fmt { get; set; }
		#endregion

		/// <summary>
		/// Builds a shorter street for map search in three passes. First it cuts after the last
		/// inner space, then after the last house-number character if present. Finally, if the last
		/// hyphen has digits on both sides, it cuts after the digit run that follows. E.g. "12-3B
		/// Road" becomes "12-3B ", then "12-3".
		/// </summary>
		public string GetGoogleStreet()
		{
			string strGS = this.Street ;
			if (Street != null && Street.Length > 0)
			{
				///从头到尾保留
				int lastindex = Street.LastIndexOf(" ");
				if (lastindex > 0 && lastindex < (Street.Length - 1))
				{
					strGS = Street.Substring(0, lastindex + 1);
				}

				///5樓之6號 保留5樓之6號
				char cHao = '号';
				lastindex = strGS.LastIndexOf('號');
				if (lastindex < 0) lastindex = Street.LastIndexOf(cHao);
				if (lastindex > 0 && lastindex < (Street.Length - 1))
				{
					strGS = Street.Substring(0, lastindex + 1);
				}

				///5-1  5-1號  保留5-1
				lastindex = strGS.LastIndexOf("-");
				if (lastindex > 0 && lastindex < (strGS.Length - 1))
				{
					int iStart = -1;
					for (int i = lastindex - 1; i >= 0; i--)
					{
						Char cIn = strGS[i];
						if (Char.IsDigit(cIn))
						{
							iStart = i;
						}
						else
						{
							break;
						}
					}

					int iEnd = -1;
					for (int i = lastindex + 1; i < strGS.Length; i++)
					{
						Char cIn = strGS[i];
						if (Char.IsDigit(cIn))
						{
							iEnd = i;
						}
						else
						{
							break;
						}
					}

					if (iStart >= 0 && iEnd > 0)
					{
						strGS = strGS.Substring(0, iEnd + 1);
					}
				}
			}

			return strGS;
		}

		/// <summary>
		/// Public field; assigning it directly skips the country-name refresh the RegCharSet setter
		/// does.
		/// </summary>
		public WRECOG_CharSet m_RegCharset;

		public WRECOG_CharSet RegCharSet
		{
			set {
				m_RegCharset = value;
				// Changing the charset re-localizes strCountry from the stored key, so the
				// displayed country name follows the charset.
				strCountry = XGlobalStorage.GetGlobalX().CountryCode.GetStringByKeyInRecogCharset(strCountryCode, m_RegCharset);				
			}
			get
			{
				return m_RegCharset;
			}

		}

		/// <summary>
		/// Display name of the country in the current charset; strCountryCode below holds the key
		/// it was looked up from.
		/// </summary>
		public string strCountry;
		public string strCountryCode;

		public void SetCountryCode(string regionCode)
		{
			// Key to ID and back, so the stored key takes the table's canonical form.
			MLG_COUNTRYCODE.strID strID = XCountryCode.GetIDbyKey(regionCode);
			SetCountryCode(strID);
		}
		public void SetCountryCode(MLG_COUNTRYCODE.strID strID)
		{
			strCountryCode = XCountryCode.GetKeyByID(strID);
			// Uses the RegCharSet getter, so the name is localized in whichever charset is
			// current.
			strCountry = XGlobalStorage.GetGlobalX().CountryCode.GetStringByKeyInRecogCharset(strCountryCode, RegCharSet);
		}
		public int CountryCodeCount
		{
			get
			{
				return XGlobalStorage.GetGlobalX().CountryCode.CountryCount;
			}
		}
		public XCountryCodeCell GetCountryKeyCell(int nIdx)
		{
			// Index into the global country list, localized for the UI charset matching the
			// recognition charset.
			WCUI_CharSet c = WSKernel.RegCharsetToUICharset(RegCharSet);
			return GetCC().GetCellByIdx(nIdx, c);
		}

		private XCountryCode GetCC()
		{
			return XGlobalStorage.GetGlobalX().CountryCode;
		}
		public void SetCountryKey(string strKey)
		{
			// Null or empty keys are ignored, leaving the previous country in place.
			if (!string.IsNullOrEmpty(strKey))
			{
				MLG_COUNTRYCODE.strID id = XCountryCode.GetIDbyKey(strKey);
				SetCountryCode(id);
			}
		}

		public bool SetCountryStringbyCharset(string strCountry,WRECOG_CharSet regFindCharset)
		{
			// On a match the charset is set before the key, so SetCountryKey localizes the new
			// name in that charset.
			if( regFindCharset != WRECOG_CharSet.PP_NULL && !string.IsNullOrEmpty(strCountry) )
			{
				WCUI_CharSet uicharset = WSKernel.RegCharsetToUICharset(regFindCharset);
				string key = XGlobalStorage.GetGlobalX().CountryCode.GetKeyByCountryStringinRegion(strCountry, uicharset );
				if (!string.IsNullOrEmpty(key))
				{
					RegCharSet = regFindCharset;
					SetCountryKey(key);
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Returns false for empty input, when no charset can be found or when no country matched.
		/// </summary>
		public bool SetCountryString(string strCountry)
		{
			if (string.IsNullOrEmpty(strCountry)) return false;
			
			// Without a charset the product UI charset is mapped to one; if that mapping also
			// gives PP_NULL the call returns false.
			if (RegCharSet == WRECOG_CharSet.PP_NULL)
			{
				RegCharSet = WSKernel.UICharsetToRegCharset(XGlobalStorage.GetGlobalX().ProductUICharSet);
			}

			if (RegCharSet != WRECOG_CharSet.PP_NULL)
			{
				WCUI_CharSet uicharset = WSKernel.RegCharsetToUICharset(RegCharSet);
				string key = XGlobalStorage.GetGlobalX().CountryCode.GetKeyByCountryStringinRegion(strCountry, uicharset);
				// A miss in the local charset retries against English names, and a hit switches
				// the address to the English charset and AF_USA format.
				if( string.IsNullOrEmpty(key) )
				{
					//如果不行，则再次尝试用英文的再老找一边
					key = XGlobalStorage.GetGlobalX().CountryCode.GetKeyByCountryStringinRegion(strCountry, WCUI_CharSet.ENGLISH);
					if (key != null)
					{
						RegCharSet = WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO;
						Fmt = ADDR_FMT.AF_USA;
					}
				}

				if (!string.IsNullOrEmpty(key))
				{
					SetCountryKey(key);
				}
				else
				{
					//如果还不行，则再次从language.xml中再次查询
					string strID = XGlobalStorage.GetGlobalX().GetCountryIDByLanguageTable(strCountry);																						 
					if (!string.IsNullOrEmpty(strID))
					{
						SetCountryKey(strID);
						key = strID;
					}	
				}				
				// The format is recomputed whether or not a country was found.
				CheckAddressFmtByKernel();
				// Text that names no country goes back to the caller, which keeps it as it is.
				if (string.IsNullOrEmpty(key))
					return false;
			}
			else
			{
				return false;
			}
			

			return true;
		}

		private void CheckAddressFmtByKernel()
		{
			// The result also depends on the thread culture, since its LCID picks the system
			// language passed to KernelAddressPhone.
			WSCard.KernelLangID nID = WSCard.GetKernelLangIDbyRecogID(RegCharSet);
			int nOSID = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
			WCSystem_CharSet nSYSID = KernelAddressPhone.GetSystemLangIDByOSLangID(nOSID);
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(strCountryCode);
			this.Fmt = KernelAddressPhone.GetAddressFormatID(Street, city, state, zip, country, Fmt, cID, nID, nSYSID);
			
		}

		public WXAddressObject()
		{
			// Starts with no format; FromKernelString or CheckAddrFmt assign one.
			Fmt = ADDR_FMT.AF_NONE;
		}

		public List<ADDR_FMT> GetAllAddrFmt()
		{
			List<ADDR_FMT> allFmt = new List<ADDR_FMT>();
			// Enum.GetValues order, so the list is sorted by value with AF_NONE left out.
			int iCount = Enum.GetValues(typeof(ADDR_FMT)).Length;
			for (int i = 0; i < iCount; i++)
			{
				ADDR_FMT a = (ADDR_FMT)Enum.GetValues(typeof(ADDR_FMT)).GetValue(i);
				if (a != ADDR_FMT.AF_NONE)
				{
					allFmt.Add(a);
				}
			}

			return allFmt;
		}

		/// <summary>
		/// Chinese variants map to AF_TAIWAN, Japanese and Korean to their own formats, English to
		/// AF_USA, and every other charset, unlisted ones included, to AF_EUROPE.
		/// </summary>
		public static ADDR_FMT GetAddrFmtByCharSet(WRECOG_CharSet wCharSet)
		{
			ADDR_FMT af = ADDR_FMT.AF_USA;
			switch (wCharSet)
			{
				case WRECOG_CharSet.PP_CHARSET_CHINESE_AUTO:
				case WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN:
					af = ADDR_FMT.AF_TAIWAN;
					break;
				case WRECOG_CharSet.PP_CHARSET_CHINESE_PRC:
				case WRECOG_CharSet.PP_CHARSET_CHINESE_HK:
					af = ADDR_FMT.AF_TAIWAN;
					break;
				case WRECOG_CharSet.PP_CHARSET_DANISH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_GERMAN_AUTO:
				case WRECOG_CharSet.PP_CHARSET_SPANISH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_FINNISH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_FRENCH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_HUNGARIAN_AUTO:
				case WRECOG_CharSet.PP_CHARSET_ITALIAN_AUTO:
				case WRECOG_CharSet.PP_CHARSET_DUTCH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_NORWEGIAN_AUTO:
				case WRECOG_CharSet.PP_CHARSET_POLISH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_AUTO:
				case WRECOG_CharSet.PP_CHARSET_SWEDISH_AUTO:
				case WRECOG_CharSet.PP_CHARSET_CZECH:
				case WRECOG_CharSet.PP_CHARSET_HEBREW:
				case WRECOG_CharSet.PP_CHARSET_ARABIC:
				case WRECOG_CharSet.PP_CHARSET_GREEK:					
					af = ADDR_FMT.AF_EUROPE;
					break;
				case WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO:
					af = ADDR_FMT.AF_USA;
					break;
				case WRECOG_CharSet.PP_CHARSET_JAPANESE:
					af = ADDR_FMT.AF_JAPAN;
					break;
				case WRECOG_CharSet.PP_CHARSET_KOREAN:
					af = ADDR_FMT.AF_KOREA;
					break;
				case WRECOG_CharSet.PP_CHARSET_PORTUGUESE_BRAZIL:
				case WRECOG_CharSet.PP_CHARSET_RUSSIAN_AUTO:
				case WRECOG_CharSet.PP_CHARSET_ROMANIAN:
				default:
					af = ADDR_FMT.AF_EUROPE;
					break;
			}

			return af;
		}

		#region kernel
		public void FromKernelString(string strKernelString, WRECOG_CharSet rChar, bool bEnglish,WRECOG_CharSet rChineseOutput)
		{
			// Null or empty input returns before anything changes, format and charset included.
			if (strKernelString == null) return;
			if (strKernelString.Length == 0) return;
			if (bEnglish == false)
			{
				Fmt = GetAddrFmtByCharSet(rChar);
				RegCharSet = rChar;
				if ((RegCharSet == WRECOG_CharSet.PP_CHARSET_CHINESE_AUTO) || (RegCharSet == WRECOG_CharSet.PP_CHARSET_CHINESE_HK) || (RegCharSet == WRECOG_CharSet.PP_CHARSET_CHINESE_PRC) || RegCharSet == WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN)
				{
					// For Chinese input a Taiwan or PRC output choice replaces the charset; any
					// other choice keeps rChar.
					switch (rChineseOutput)
					{
						case WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN:
							RegCharSet = WRECOG_CharSet.PP_CHARSET_CHINESE_TAIWAN;
							break;
						case WRECOG_CharSet.PP_CHARSET_CHINESE_PRC:
							RegCharSet = WRECOG_CharSet.PP_CHARSET_CHINESE_PRC;
							break;
						
					}
					
				}
			}
			else
			{
				Fmt = ADDR_FMT.AF_USA;
				this.RegCharSet = WRECOG_CharSet.PP_CHARSET_ENGLISH_AUTO;
			}
			string[] seps = { "\n" };
			// Lines fill street, city, state, zip and country key in that order. Extra lines are
			// ignored, and missing ones leave earlier values untouched.
			string[] sa = strKernelString.Split(seps, StringSplitOptions.None);
			int i = 0;
			foreach (string s in sa)
			{
				switch (i)  
				{
					case 0:
						this.Street = s;
						break;
					case 1:
						this.city = s;
						break;
					case 2:
						this.state = s;
						break;
					case 3:
						this.zip = s;
						break;
					case 4:
						this.SetCountryKey(s);
						break;
				}
				i++;
			}
			CheckAddrFmt();
		}

		#endregion
		/// <summary>
		/// Asian formats survive only if WSUtility.IsBelongAsia finds Asian script in some field;
		/// otherwise the format drops to AF_USA. E.g. AF_JAPAN with all-Latin fields becomes AF_USA
		/// before the kernel pass.
		/// </summary>
		public void CheckAddrFmt()
		{
			bool bTaiwan = false;
			switch (Fmt)
			{
				case ADDR_FMT.AF_TAIWAN:
				case ADDR_FMT.AF_JAPAN:
				case ADDR_FMT.AF_KOREA:
					if (WSUtility.IsBelongAsia(Street))
					{
						bTaiwan = true;						
					}
					else if (WSUtility.IsBelongAsia(city))
					{						
						bTaiwan = true;						
					}
					else if (WSUtility.IsBelongAsia(state))
					{						
						bTaiwan = true;						
					}
					else if (WSUtility.IsBelongAsia(zip))
					{						
						bTaiwan = true;						
					}
					else if (WSUtility.IsBelongAsia(country))
					{
						bTaiwan = true;						
					}
					break;
				default:
					bTaiwan = true;
					break;
			 }
			if (bTaiwan == false)
			{
				Fmt = ADDR_FMT.AF_USA;
			}

			CheckAddressFmtByKernel();						
		}

		

		/// <summary>
		/// Newline-separated, five fields, with a trailing newline; the country is written as its
		/// key, which FromDBString reads back. Nulls come out as empty lines.
		/// </summary>
		public string ToSyncString()
		{
			// Writes five lines and no format line, so FromDBString's sixth field keeps whatever
			// Fmt already holds.
			string ret = Street + "\n" + city + "\n" + state + "\n" + zip + "\n" + strCountryCode + "\n";
			return ret;
		}
		public string ToDBString()
		{
			// Same text as ToString, so it follows the global country display rule in force at the
			// time.
			return ToString();
		}
		public bool IsValidate()
		{
			// False only when street, city, state, zip and country are all null; empty strings
			// count as present.
			if (!(Street == null && city == null && state == null && zip == null) || country != null) return true;
			return false;
		}

		public string ToDetailString()
		{
			return "s=" + Street + " c=" + city + " s=" + state + " z=" + zip + " c=" + country + " FMT=" + Fmt.ToString() + " CCCode=" + strCountryCode + "regcharset=" + m_RegCharset.ToString();
			
		}

		/// <summary>
		/// 得到一个没有邮编和国家的地址，采用了缺省的格式。
		/// </summary>
		/// <returns></returns>
		public string GetAddrStrNoZipNoCountry()
		{
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(this.strCountryCode);
			string strT = "";

			return GetAddrStrNoCountryByFmt(Fmt,false);
		}
		 
		 
		public string GetAddrStrNoZip()
		{
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(this.strCountryCode);
			string strT = "";
			// The global rule picks whether the country appears; the zip is always left out here.
			switch (XGlobalStorage.GetGlobalX().AddressDisplay.Rule)
			{
				case COUNTRY_IN_ADDRESS_DISPLAY.CIAD_NOCOUNTRY:
					return GetAddrStrNoCountryByFmt(Fmt, false);
				case COUNTRY_IN_ADDRESS_DISPLAY.CIAD_ONE_COUNTRY_NOT_DISPLAY:
					return GetAddrStrWithoutOneCountryByFmt(Fmt, XGlobalStorage.GetGlobalX().AddressDisplay.CountryKey, false);
				default:
					return GetAddrStrByFmt(Fmt, false);
			}
		}

		public string GetAddrStrNoCountryByFmt(ADDR_FMT af, bool bWithZip = true)
		{
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(this.strCountryCode);
			string strT = "";
			// The country slot is passed empty; bWithZip decides whether the zip is passed too.
			if (bWithZip)
				strT = KernelAddressPhone.GetFullAddress(this.Street, this.city, this.state, this.zip, "", af);
			else
				strT = KernelAddressPhone.GetFullAddress(this.Street, this.city, this.state, "", "", af);
			return strT;
			 
		}

		

		public string GetAddrStrWithoutOneCountryByFmt(ADDR_FMT af, MLG_COUNTRYCODE.strID ID, bool bWithZip = true)
		{
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(this.strCountryCode);
			
			string strCountryInRule = "";
			// The country is hidden only when this address's country ID equals the given one, e.g.
			// the rule's home country.
			if (cID == ID)
				strCountryInRule = "";
			else
				strCountryInRule = country;
			string strT = "";
			if (bWithZip)
				strT = KernelAddressPhone.GetFullAddress(this.Street, this.city, this.state, this.zip, strCountryInRule, af);
			else
				strT = KernelAddressPhone.GetFullAddress(this.Street, this.city, this.state, "", strCountryInRule, af);
			return strT;
		}

		public string GetAddrStrByFmt(ADDR_FMT af, bool bWithZip = true)
		{
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(this.strCountryCode);
			string strT = "";
			// Full form: all five parts, with the zip optional.
			if (bWithZip)
				strT = KernelAddressPhone.GetFullAddress(this.Street, this.city, this.state, this.zip, this.country, af);
			else
				strT = KernelAddressPhone.GetFullAddress(this.Street, this.city, this.state, "", this.country, af);
			return strT;
		}

		private string GetUTF8(string strSource)
		{
			string strT = "";
			if (strSource != null)
			{
				// Every UTF-8 byte, ASCII letters included, becomes "%" and two uppercase hex
				// digits: "A b" gives "%41%20%62" and "é" gives "%C3%A9". Null input gives null,
				// which concatenates as empty text.
				byte[] strUTF8 = Encoding.UTF8.GetBytes(strSource);
				foreach (byte b in strUTF8)
				{
					string strEncruption = "%" + b.ToString("X").PadLeft(2, '0');
					strT += strEncruption;
				}
			}
			else
				return null;
			return strT;
		}
		/// <summary>
		/// NoZipNotCountry...
		/// </summary>
		/// <returns></returns>
		public string ToBaiduURL()
		{
			// The search text is the address without zip and country, in the current format.
			string strURl = "https://api.map.baidu.com/geocoder?address=" + GetUTF8(GetAddrStrNoZipNoCountry()) + "&output=html&src=ADDRMAP";
			return strURl;
		}
		public string ToGoogleURL()
		{
			string strURl = "http://maps.google.com/maps?q=";
			// The query is the map-search text from toGoogleAddress, percent-encoded.
			strURl += GetUTF8(toGoogleAddress());
			return strURl;
		}
		public string ToBingURL()
		{
			string strURL = "bingmaps:?q=";
			strURL += GetUTF8(toGoogleAddress());
			return strURL;
		}
		/// <summary>
		/// 本地化的，它可以自动寻找本地化的返回结果
		/// </summary>
		/// <returns></returns>
		public string GetGoogleMapAddressbyFmt(ADDR_FMT af)
		{
			MLG_COUNTRYCODE.strID cID = XCountryCode.GetIDbyKey(this.strCountryCode);
			// KernelAddressPhone builds the map-search text from all five parts and the stored
			// format.
			string s = KernelAddressPhone.GetGoogleMapAddress(this.Street, this.city, this.state, this.zip, this.country, this.Fmt);
			return s;
		}


		
		public override string ToString()
		{			
			// Same display rule switch as GetAddrStrNoZip, but with the zip included.
			switch(XGlobalStorage.GetGlobalX().AddressDisplay.Rule)
			{ 
				case COUNTRY_IN_ADDRESS_DISPLAY.CIAD_NOCOUNTRY:
					return GetAddrStrNoCountryByFmt(Fmt);
				case COUNTRY_IN_ADDRESS_DISPLAY.CIAD_ONE_COUNTRY_NOT_DISPLAY:
					return GetAddrStrWithoutOneCountryByFmt(Fmt, XGlobalStorage.GetGlobalX().AddressDisplay.CountryKey);
				default:
					return GetAddrStrByFmt(Fmt);
			}
		}
		public string toGoogleAddress()
		{

			return GetGoogleMapAddressbyFmt(Fmt);
		}
		public void FromDBString(string strDBString)
		{
			// Splits on newlines by hand. Each line advances the field index j, but empty lines
			// assign nothing, so the field keeps its earlier value. E.g. "Main\n\nTX\n" sets
			// Street "Main", leaves city as it was and sets state "TX". A sixth line is parsed as
			// an ADDR_FMT name with Enum.Parse, which throws on unknown names.
			if (strDBString == null) return;
			int i = 0;
			int j = 0;
			bool bRun = true;
			while (bRun)
			{
				bool bNotEmpty = false;
				int now = strDBString.IndexOf("\n", i);
				string s = "";
				if (now >= i)
				{
					if (now - i > 0)
					{
						s = strDBString.Substring(i, now - i);
						bNotEmpty = true;
					}
					i = now + 1;					
					// A trailing newline ends the loop here, so it does not create an extra empty
					// field.
					if (i >= strDBString.Length)
					{
						bRun = false;
					}
				}
				else
				{
					if (i < strDBString.Length)
					{
						// Text after the last newline, or a string with no newline at all, is
						// taken as the final field.
						s = strDBString.Substring(i, strDBString.Length - i);
						bNotEmpty = true;
					}
					bRun = false;
				}
				if (bNotEmpty)
				{
					switch (j)
					{
						case 0:
							this.Street = s;
							break;
						case 1:
							this.city = s;
							break;
						case 2:
							this.state = s;
							break;
						case 3:
							this.zip = s;
							break;
						case 4:
							this.SetCountryKey(s);
							break;
						case 5:
							this.Fmt = (ADDR_FMT)Enum.Parse(typeof(ADDR_FMT), s);
							break;

					}
				}

				j++;

			}
		}
	}
}
