/*
 * Runs the sign-in step of an OAuth 2.0 authorization-code flow inside an embedded WPF WebBrowser,
 * and also holds a contact record model with a merge from a Contact. Window_Loaded builds the
 * authorize URL, stores it and navigates to it. webbrowser_LoadCompleted then checks every
 * completed page: it restarts sign-in on a login error page, and when the browser reaches the
 * redirect URI carrying a code, it stores AuthorizationCode and ends the dialog with DialogResult
 * true. logout sends its own GET to the logout endpoint and records HTTP failures in LastError.
 * WCContactData mirrors a contact record with its response envelope, and MergeToCardType copies a
 * Contact into it, using RemoveFirst to replace earlier entries of the same kind.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Web;
using System.Net;
using System.Net.Cache;
using System.IO;


namespace QuasaNo
{
    /// <summary>
    /// OfficeAuthWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class OfficeAuthWindow : System.Windows.Window
    {
		/// <summary>
		/// Client ID sent as client_id in the authorize URL; set once by the constructor.
		/// </summary>
		private string apiKey = null;
		/// <summary>
		/// URL-encoded into the authorize request, and also the prefix webbrowser_LoadCompleted
		/// matches to recognise the return carrying the code.
		/// </summary>
		private string redirect_uri = null;
		/// <summary>
		/// Set by webbrowser_LoadCompleted just before DialogResult becomes true; it stays null if
		/// the window closes any other way, so read it only after ShowDialog returns true.
		/// </summary>
		public string AuthorizationCode = null;

        /// <summary>
        /// Set a cookie to the Cookie
        /// </summary>
        /// <param name="UrlName">Url you like to put</param>
        /// <param name="CookieName">Name of cookie</param>
        /// <param name="CookieData">Actual cookie</param>
        /// <returns>
        /// true if success
        /// </returns>
        [DllImport("wininet.dll", CharSet=CharSet.Auto, SetLastError = true)]
        private static extern bool InternetSetCookie(string UrlName, string CookieName, string CookieData);

        /// <summary>
        /// Imported with SetLastError, so after a false return the failure code can be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("wininet.dll",  CharSet=CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetOption(System.IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

		/// <summary>
		/// Only logout writes to LastError; sign-in failures are not recorded here, so it stays
		/// null for a cancelled sign-in.
		/// </summary>
		public DranoVel_Error LastError = null;
		/// <summary>
		/// The full authorize URL, set in Window_Loaded; webbrowser_LoadCompleted navigates back to
		/// it when an error page appears.
		/// </summary>
		private string m_requestURL = "";
		private string tempTokenUri = "";

		//構築時の処理。APIキーと遷移先URIをもらう。
		public OfficeAuthWindow(
			string APIKey,
			string RedirectUrl,
			int WndWidth,
			int WndHeight)
		{
			// Must run first: it creates the XAML-defined elements such as webbrowser, which the
			// handlers below use.
			InitializeComponent();
			this.apiKey = APIKey;
			this.redirect_uri = RedirectUrl;
			// WPF sizes are in device-independent units, not physical pixels.
			this.Width = WndWidth;
			this.Height = WndHeight;
		}

		private void RemoveAllCache()
		{
			CacheHelper.RemoveAllCache();
		}

		//ページ遷移が起こったとき。
		void webbrowser_LoadCompleted(object sender, NavigationEventArgs e)
		{
			// Runs after every completed navigation, including the authorize page itself and any
			// intermediate pages, so for those pages both checks below must fail and nothing
			// happens.
			string urlString = webbrowser.Source.AbsoluteUri;
System.Console.WriteLine(webbrowser.Source.GetLeftPart(UriPartial.Path)); // DEBUG
			string targetUri = redirect_uri;
			const string tokenHeader = "?code=";
			// An error page under the login root restarts sign-in by reloading m_requestURL rather
			// than closing the dialog, so AuthorizationCode stays unchanged and the user sees a
			// fresh login page.
			string logoHeader = MicrosoftGraphRestAPI.LoginRoot + "/?error";
			if (urlString.StartsWith(logoHeader) && urlString.IndexOf(logoHeader) != -1)
			{
				webbrowser.Navigate(m_requestURL);
				return;
			}
			// Requires the URL to start with redirect_uri exactly as passed to the constructor and
			// to contain the literal "?code=", so the code must be the first query parameter,
			// which response_mode=query in Window_Loaded produces.
			if (urlString.StartsWith(targetUri) && urlString.IndexOf(tokenHeader) != -1)
			{
				// Example: for redirect_uri + "?code=abc123&session_state=xyz", params2 is
				// "abc123&session_state=xyz", end is 6 and AuthorizationCode becomes "abc123";
				// with no ampersand the whole rest is taken. The value is not URL-decoded.
				int start = urlString.IndexOf(tokenHeader) + tokenHeader.Length;
				string params2 = urlString.Substring(start);
				int end = params2.IndexOf("&");
				if (end > 0)
				{
					AuthorizationCode = params2.Substring(0, end);
				}
				else
				{
					AuthorizationCode = params2.Substring(0);
				}
				// In WPF, setting DialogResult on a window opened with ShowDialog closes it and
				// makes ShowDialog return true; on a window opened with Show it throws
				// InvalidOperationException.
				this.DialogResult = true;
			}
		}

        /// <summary>
        /// Reads the private field _axIWebBrowser2 of the WPF WebBrowser, which holds the
        /// underlying ActiveX IWebBrowser2 object, and sets its Silent property so script error
        /// dialogs are not shown. Returns false when the running framework has no such field or the
        /// ActiveX object has not been created yet.
        /// </summary>
        bool TrySetSuppressScriptErrors(WebBrowser webBrowser, bool value)
        {
            FieldInfo fiComWebBrowser
= typeof(WebBrowser).GetField("_axIWebBrowser2", BindingFlags.Instance | BindingFlags.NonPublic);
            if (fiComWebBrowser == null)
                return false;
            object objComWebBrowser = fiComWebBrowser.GetValue(webBrowser);
            if (objComWebBrowser == null)
                return false;
            objComWebBrowser.GetType().InvokeMember("Silent", BindingFlags.SetProperty, null, objComWebBrowser, new object[] { value });
            return true;
        }

		//ウィンドウがロードされたらブラウザにリクエストURIを読み込ませる。
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Builds the v2.0 authorize request: prompt=login makes the user enter credentials
			// every time, response_mode=query returns the code in the query string that
			// webbrowser_LoadCompleted parses, and offline_access asks for a refresh token
			// alongside the Graph permissions. Only redirect_uri is URL-encoded.
			string tokenUri = MicrosoftGraphRestAPI.LoginRoot + "/common/oauth2/v2.0/authorize?";
			tokenUri += "client_id=" + this.apiKey + "&";
			tokenUri += "response_type=code&";

			tokenUri += "redirect_uri=" + HttpUtility.UrlEncode(this.redirect_uri) + "&";
			tokenUri += "prompt=login&"; // 本来はconsentのほうがいいが、アプリケーションは管理者承認が妥当
			tokenUri += "response_mode=query&";
			tokenUri += "scope=openid offline_access Contacts.ReadWrite User.ReadWrite Files.ReadWrite.All";

			this.tempTokenUri = tokenUri;

			// Runs before the first Navigate so script errors on the login pages stay silent; the
			// result is ignored, so if this fails, navigation still goes ahead with error dialogs
			// possible.
			TrySetSuppressScriptErrors(webbrowser, true);
			//遷移リンクをWebBrowserコントロールに設定
			m_requestURL = tokenUri;
			webbrowser.Navigate(tokenUri);
System.Console.WriteLine(tokenUri); // DEBUG
		}

        /// <summary>
        /// Sends a GET to the v2.0 logout endpoint outside the embedded browser and returns the
        /// response body. It returns an empty string after a WebException. redirect_uri goes into
        /// the query unencoded. LastError is replaced only on a WebException, so a successful call
        /// leaves any earlier LastError in place.
        /// </summary>
        public string logout(string redirect_uri)
        {
            System.Net.HttpWebRequest _httpWebRequest = null;
            string responseBody = "";
            //リクエストURIの作成
            string requestUri;
            try
            {
                //リクエストURIの作成
                requestUri = string.Format(MicrosoftGraphRestAPI.LoginRoot + "/common/oauth2/v2.0/logout?post_logout_redirect_uri={0}", redirect_uri);

                //HTTP Web 要求の作成
                _httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(requestUri);
                _httpWebRequest.Method = "GET";
                _httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                // Timeout covers getting the response and ReadWriteTimeout covers reading the
                // body, 30 seconds each.
                _httpWebRequest.Timeout = 30000;  //TimeOut 30sec
                _httpWebRequest.ReadWriteTimeout = 30000; //TimeOut 30sec

                //HTTP Web 応答の取得
                using (System.Net.HttpWebResponse res = (System.Net.HttpWebResponse)_httpWebRequest.GetResponse())
                {
                    // GetResponse itself throws a WebException carrying the response for error
                    // status codes, so this branch only sees other non-200 statuses. The
                    // WebException thrown here has no Response, so the catch below records this
                    // message with code 511.
                    if (res.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        throw new System.Net.WebException("Office Service Not Return Success : " + res.StatusCode);
                    }
                    else
                    {
                        //Dataの取得
                        using (Stream stream = res.GetResponseStream())
                        using (StreamReader sr = new StreamReader(stream))
                        {
                            responseBody = sr.ReadToEnd();
                            stream.Close();
                        }
                        res.Close();
                    }
                }
            }
            catch (System.Net.WebException webex)
            {
                //例外メッセージの処理結果（bodyデータ）がデータとして返ってくるので中身を見て判断
                this.LastError = new DranoVel_Error();
                // Response is set when the server replied with an error status, and null for
                // failures such as timeouts or name-resolution errors.
                using (WebResponse response = webex.Response)
                {
                    HttpWebResponse httpResponse = (HttpWebResponse)response;
                    
                    if (httpResponse != null)
                    {
						// Example: a 400 reply gives Code 400 and Message set to the body text;
						// with no response, Message is the exception text and Code is 511.
						this.LastError.Code = (int) httpResponse.StatusCode;

                        using (Stream data = response.GetResponseStream())
                        using (var reader = new StreamReader(data))
                        {
                           string text = reader.ReadToEnd();

 						   this.LastError.Message = text;
						   this.LastError.Code = (int)((HttpWebResponse)webex.Response == null ? System.Net.HttpStatusCode.NotImplemented :
							  ((HttpWebResponse)webex.Response).StatusCode);
                        }
                    }
                    else
                    {
 						this.LastError.Message = webex.Message;
						this.LastError.Code = 511;
                    }
                }
            }
            catch (System.Exception ex)
            {
                //上記以外はそのままスロー
                throw ex;
            }
            finally
            {
                // The request exists only if WebRequest.Create succeeded; KeepAlive is cleared
                // whether or not the call failed.
                if (_httpWebRequest != null)
                {
                    _httpWebRequest.KeepAlive = false;
                }
            }

            // An empty string means either a caught WebException or an empty reply body.
            return (responseBody);
        }

    }

	/// <summary>
	/// Holds login settings; GetLoginUrl builds an authorize URL from apikey and redirect_uri.
	/// </summary>
	public class LoginInfo
	{
		public string apikey { get; set; }
		public string apiSecret { get; set; }
		public string redirect_uri { get; set; }

		/// <summary>
		/// Same authorize URL as Window_Loaded but without prompt=login and response_mode=query.
		/// apiSecret is not part of it, and only redirect_uri is URL-encoded.
		/// </summary>
		public string GetLoginUrl()
		{
			string tokenUri = MicrosoftGraphRestAPI.LoginRoot + "/common/oauth2/v2.0/authorize?";
			tokenUri += "client_id=" + this.apikey + "&";
			tokenUri += "response_type=code&";
			tokenUri += "redirect_uri=" + System.Web.HttpUtility.UrlEncode(this.redirect_uri) + "&";
			tokenUri += "scope=openid offline_access Contacts.ReadWrite User.ReadWrite Files.ReadWrite.All";
			return tokenUri;
		}
	}

	/// <summary>
	/// Shape of a contact record response: data holds the contact, while errorCode,
	/// exceptionMessage and message describe the outcome. Each nested entry kind carries its own
	/// guid string, and most carry a type enum and recognizeSource.
	/// </summary>
	public class WCContactData
	{
		public class Address
		{
			public int addressFormat { get; set; }
			public string city { get; set; }
			public string countryCode { get; set; }
			public string countryName { get; set; }
			public string guid { get; set; }
			public string recognizeSource { get; set; }
			public string state { get; set; }
			public string street { get; set; }

			/// <summary>
			/// MergeToCardType decides which old entries to replace by this type.
			/// </summary>
			public ADDRESSTYPE type { get; set; }

			public string zip { get; set; }
		}

		public class BeSharedAccount
		{
			public string email { get; set; }
			public string guid { get; set; }
			public string name { get; set; }
			public string status { get; set; }
		}

		public class BelongCategory
		{
			public WACATEGORYTYPE categoryType { get; set; }
			public string guid { get; set; }
			public string name { get; set; }
			public string updateTime { get; set; }
		}

		public class CustomDataList
		{
			public string customfieldSettingGuid { get; set; }
			public string fieldType { get; set; }
			public string guid { get; set; }
			public string textValue { get; set; }
		}

		public class Date
		{
			public string guid { get; set; }

			public DATETYPE type { get; set; }

			public string value { get; set; }
		}

		public class Email
		{
			public string guid { get; set; }
			public string recognizeSource { get; set; }

			public ADDRESSTYPE type { get; set; }

			public string value { get; set; }
		}

		public class Image
		{
			public string guid { get; set; }

			public IMAGETYPE type { get; set; }
		}

		public class OnedriverImage
		{
			public string OneDrive_Front_Pic_ID { get; set; }
			public string OneDrive_Front_Pic_Mdy_Time { get; set; }
			public string OneDrive_Back_Pic_ID { get; set; }
			public string OneDrive_Back_Pic_Mdy_Time { get; set; }
		}

		public class Im
		{
			public string guid { get; set; }
			public string recognizeSource { get; set; }

			public IMTYPE type { get; set; }

			public string value { get; set; }
		}

		public class Jobinfo
		{
			public string companyName { get; set; }
			public string companyPronunce { get; set; }
			public string department { get; set; }
			public string guid { get; set; }
			public string jobTitle { get; set; }
			public string recognizeSource { get; set; }
		}

		public class Name
		{
			public string firstName { get; set; }
			public string firstNamePronunce { get; set; }
			public string guid { get; set; }
			public string lastName { get; set; }
			public string lastNamePronunce { get; set; }
			public string middleName { get; set; }
			public string prefix { get; set; }
			public string recognizeSource { get; set; }
			public string suffix { get; set; }
		}

		public class Phone
		{
			public string guid { get; set; }
			public string recognizeSource { get; set; }

			public PHONETYPE type { get; set; }

			public string value { get; set; }
		}

		public class Social
		{
			public string guid { get; set; }
			public string recognizeSource { get; set; }

			public SOCIALTYPE type { get; set; }

			public string value { get; set; }
		}

		public class Url
		{
			public string guid { get; set; }
			public string recognizeSource { get; set; }

			public URLTYPE type { get; set; }

			public string value { get; set; }
		}

		//筐体
		public class Data
		{
			/// <summary>
			/// Any list here may be null. MergeToCardType creates a missing list before filling it,
			/// and merges into an existing one even when it is empty, except names and jobinfos,
			/// whose empty lists are replaced.
			/// </summary>
			public List<Address> addresses { get; set; }
			public bool beCorrected { get; set; }
			public bool beFavorite { get; set; }
			public List<BeSharedAccount> beSharedAccounts { get; set; }
			public List<BelongCategory> belongCategories { get; set; }
			public string birthday { get; set; }
			public string createTime { get; set; }
			public string creatorGuid { get; set; }
			public string creatorName { get; set; }
			public List<CustomDataList> customDataList { get; set; }
			public List<Date> dates { get; set; }
			public string editorGuid { get; set; }
			public string editorName { get; set; }
			public List<Email> emails { get; set; }
			public string guid { get; set; }
			public List<Image> images { get; set; }
			public OnedriverImage OnedriverImages { get; set; }
			public List<Im> ims { get; set; }
			public List<Jobinfo> jobinfos { get; set; }
			public string modifyTime { get; set; }
			public string modifyTimeForDisplay { get; set; }
			public List<Name> names { get; set; }
			public string nickname { get; set; }

			public string note { get; set; }
			public string ownerGuid { get; set; }
			public string ownerName { get; set; }
			public List<Phone> phones { get; set; }
			public int recogLanguageBack { get; set; }
			public int recogLanguageFront { get; set; }
			public List<Social> socials { get; set; }
			public string uniformNumber { get; set; }
			public List<Url> urls { get; set; }
		}
		/// <summary>
		/// Null until set; MergeToCardType creates it when missing.
		/// </summary>
		public Data data { get; set; }
		public int errorCode { get; set; }
		public string exceptionMessage { get; set; }
		public string message { get; set; }


		/// <summary>
		/// The numbers are explicit, so a type stored or exchanged as a number keeps its meaning
		/// only while these values stay the same.
		/// </summary>
		public enum ADDRESSTYPE
		{
			HOME = 0,
			BUSINESS = 1,
			OTHER = 2
		}
		public enum DATETYPE
		{
			CELEBRATION = 0,
			OTHER = 1
		}
		public enum IMAGETYPE
		{
			FRONT = 0,
			REAR = 1,
			LOGO = 2
		}
		/// <summary>
		/// MergeToCardType stores every IM address as AIM, whatever its service.
		/// </summary>
		public enum IMTYPE
		{
			MSN = 0,
			SKYPE = 1,
			QQ = 2,
			ICQ = 3,
			YAHOO = 4,
			JABBER = 5,
			GOOGLE_TALK = 6,
			AIM = 7,
			GADU_GADU = 8,
			OTHER = 9
		}
		/// <summary>
		/// MergeToCardType writes only BUSINESS_TEL, HOME_TEL and CELL; other phone kinds in an
		/// existing list are left as they are.
		/// </summary>
		public enum PHONETYPE
		{
			HOME_TEL = 0,
			BUSINESS_TEL = 1,
			HOME_FAX = 2,
			BUSINESS_FAX = 3,
			OTHER_TEL = 4,
			OTHER_FAX = 5,
			CELL = 6,
			MAIN = 7,
			BBCALL = 8,
			GOOGLE_VOICE = 9,
			IPHONE = 10
		}
		public enum SOCIALTYPE
		{
			TWITTER = 0	,
			FACEBOOK = 1,
			FLICKER = 2,
			LINKEDIN = 3,
			MYSPACE = 4,
			WEIBO = 5,
			OTHER = 6
		}
		public enum URLTYPE
		{
			HOME = 0,
			BUSINESS = 1,
			OTHER = 2,
			BLOG = 3,
			MAIN = 4,
			PERSONAL	= 5	
		}
		public enum WACATEGORYTYPE
		{
			ALL = 0,
			FAVORITE = 1,
			NORMAL = 2,
			OTHER = 3	
		}


	
		/// <summary>
		/// Copies fields from ct into extension.data, which is passed by ref; the instance the
		/// method is called on is never used. Single-valued fields overwrite the first name and job
		/// entry. In an existing list the contact's entries take the places of the first entries of
		/// their kind, so a repeated merge gives the same lists.
		/// </summary>
		public void MergeToCardType(Contact ct, ref WCContactData extension)
		{
			// Any exception, such as from a null extension or ct, is caught at the end and
			// dropped, so the caller gets no signal and extension may be left partly merged.
			try
			{
				if ( extension.data == null )
				{
					extension.data = new Data();
				}
				// A contact without an address or without its e-mail or IM list gets an empty one,
				// so the merge reaches every field.
				if ( ct.homeAddress == null ) ct.homeAddress = new QuasaNo.Address();
				if ( ct.businessAddress == null ) ct.businessAddress = new QuasaNo.Address();
				if ( ct.otherAddress == null ) ct.otherAddress = new QuasaNo.Address();
				if ( ct.emailAddresses == null ) ct.emailAddresses = new List<EmailAddress>();
				if ( ct.imAddresses == null ) ct.imAddresses = new List<string>();

				// An existing first name entry is updated in place, keeping its guid, prefix,
				// suffix and recognizeSource; a null or empty list becomes a one-entry list.
				// nickname is set from ct in both branches.
				if ( extension.data.names != null  && extension.data.names.Count > 0 )
				{
					extension.data.names[0].firstName = ct.givenName;
					extension.data.names[0].lastName = ct.surname;
					extension.data.names[0].middleName = ct.middleName;
					extension.data.names[0].firstNamePronunce = ct.yomiGivenName;
					extension.data.names[0].lastNamePronunce = ct.yomiSurname;

					extension.data.nickname =  ct.nickName;
				}
				else
				{
					extension.data.names = new List<Name>(); 
					Name n = new Name();
					n.firstName = ct.givenName;
					n.lastName = ct.surname;
					n.middleName = ct.middleName;
					n.firstNamePronunce = ct.yomiGivenName;
					n.lastNamePronunce = ct.yomiSurname;
					extension.data.names.Add(n);

					extension.data.nickname = ct.nickName;
				}


				// As with names, only these four fields of the first job entry are overwritten;
				// its guid and recognizeSource are kept.
				if ( extension.data.jobinfos != null && extension.data.jobinfos.Count > 0 )
				{
					extension.data.jobinfos[0].companyName = ct.companyName;
					extension.data.jobinfos[0].companyPronunce = ct.yomiCompanyName;
					extension.data.jobinfos[0].department = ct.department;
					extension.data.jobinfos[0].jobTitle = ct.jobTitle;
				}
				else
				{
					extension.data.jobinfos = new List<Jobinfo>();
					Jobinfo ji = new Jobinfo();
					ji.companyName = ct.companyName;
					ji.companyPronunce = ct.yomiCompanyName;
					ji.department = ct.department;
					ji.jobTitle = ct.jobTitle;
					extension.data.jobinfos.Add(ji);
				}

				// An existing list keeps its other entries, and the new numbers go in front. Example
				// with [X], business B1,B2, home H1 and mobile M: first [B1,B2,X], then
				// [H1,B1,B2,X], then [M,H1,B1,B2,X].
				if ( extension.data.phones != null )
				{
					if ( ct.businessPhones != null )
					{
						// RemoveFirst drops only as many old BUSINESS_TEL entries as will be
						// inserted. For example, old [Bo1, Bo2] with one business number B1
						// becomes [Bo2], then [B1, Bo2].
						RemoveFirst(extension.data.phones, p => p.type == PHONETYPE.BUSINESS_TEL, Math.Min(2, ct.businessPhones.Count));
						int i = 0;
						foreach (string phonenumber in ct.businessPhones)
						{
							if ( i > 1 ) break;
							Phone phone = new Phone();
							phone.type = PHONETYPE.BUSINESS_TEL;
							phone.value = phonenumber;
							extension.data.phones.Insert(i,phone);
							i++;
						}
					}
					if ( ct.homePhones != null )
					{
						RemoveFirst(extension.data.phones, p => p.type == PHONETYPE.HOME_TEL, Math.Min(2, ct.homePhones.Count));
						int i = 0;
						foreach (string phonenumber in ct.homePhones)
						{
							if ( i > 1 ) break;
							Phone phone = new Phone();
							phone.type = PHONETYPE.HOME_TEL;
							phone.value = phonenumber;
							extension.data.phones.Insert(i,phone);
							i++;
						}
					}
					// The mobile number is written only when it is non-null, and it replaces the
					// first old CELL entry at the front of the list.
					if ( ct.mobilePhone != null )
					{
						RemoveFirst(extension.data.phones, p => p.type == PHONETYPE.CELL, 1);
						Phone phone = new Phone();
							phone.type = PHONETYPE.CELL;
							phone.value = ct.mobilePhone;
							extension.data.phones.Insert(0,phone);
					}
				}
				else
				{
					// A new list is built in the order business, home, mobile, which reverses the
					// grouping of the merge path. With the example above it gives [B1, B2, H1, M].
					extension.data.phones = new List<Phone>();
					if ( ct.businessPhones != null )
					{
						int i = 0;
						foreach (string phonenumber in ct.businessPhones)
						{
							if ( i > 1 ) break;
							Phone phone = new Phone();
							phone.type = PHONETYPE.BUSINESS_TEL;
							phone.value = phonenumber;
							extension.data.phones.Add(phone);
							i++;
						}
					}
					if ( ct.homePhones != null )
					{
						int i = 0;
						foreach (string phonenumber in ct.homePhones)
						{
							if ( i > 1 ) break;
							Phone phone = new Phone();
							phone.type = PHONETYPE.HOME_TEL;
							phone.value = phonenumber;
							extension.data.phones.Add(phone);
							i++;
						}
					}
					if ( ct.mobilePhone != null )
					{
						Phone phone = new Phone();
							phone.type = PHONETYPE.CELL;
							phone.value = ct.mobilePhone;
							extension.data.phones.Add(phone);
					}
				}

				// Three addresses are always written, even when ct had none and got empty Address
				// objects above. Each insert goes to index 0, so the merge path gives OTHER,
				// BUSINESS, HOME ahead of the remaining old entries, while a new list gets HOME,
				// BUSINESS, OTHER. countryCode and guid stay null.
				if ( extension.data.addresses != null )
				{
					RemoveFirst(extension.data.addresses, a => a.type == ADDRESSTYPE.HOME, 1);
					RemoveFirst(extension.data.addresses, a => a.type == ADDRESSTYPE.BUSINESS, 1);
					RemoveFirst(extension.data.addresses, a => a.type == ADDRESSTYPE.OTHER, 1);
					Address ad1 = new Address();

					ad1.city = ct.homeAddress.city;
					ad1.zip = ct.homeAddress.postalCode;
					ad1.countryName = ct.homeAddress.countryOrRegion;
					ad1.type = ADDRESSTYPE.HOME;
					ad1.state = ct.homeAddress.state;
					ad1.street = ct.homeAddress.street;
					extension.data.addresses.Insert(0, ad1);

					Address ad2 = new Address();
					ad2.city = ct.businessAddress.city;
					ad2.zip = ct.businessAddress.postalCode;
					ad2.countryName = ct.businessAddress.countryOrRegion;
					ad2.type = ADDRESSTYPE.BUSINESS;
					ad2.state = ct.businessAddress.state;
					ad2.street = ct.businessAddress.street;
					extension.data.addresses.Insert(0, ad2);

					Address ad3 = new Address();
					ad3.city = ct.otherAddress.city;
					ad3.zip = ct.otherAddress.postalCode;
					ad3.countryName = ct.otherAddress.countryOrRegion;
					ad3.type = ADDRESSTYPE.OTHER;
					ad3.state = ct.otherAddress.state;
					ad3.street = ct.otherAddress.street;
					extension.data.addresses.Insert(0, ad3);
				}
				else
				{
					extension.data.addresses = new List<Address>();

					Address ad1 = new Address();
					ad1.city = ct.homeAddress.city;
					ad1.zip = ct.homeAddress.postalCode;
					ad1.countryName = ct.homeAddress.countryOrRegion;
					ad1.type = ADDRESSTYPE.HOME;
					ad1.state = ct.homeAddress.state;
					ad1.street = ct.homeAddress.street;
					extension.data.addresses.Add(ad1);

					Address ad2 = new Address();
					ad2.city = ct.businessAddress.city;
					ad2.zip = ct.businessAddress.postalCode;
					ad2.countryName = ct.businessAddress.countryOrRegion;
					ad2.type = ADDRESSTYPE.BUSINESS;
					ad2.state = ct.businessAddress.state;
					ad2.street = ct.businessAddress.street;
					extension.data.addresses.Add(ad2);

					Address ad3 = new Address();
					ad3.city = ct.otherAddress.city;
					ad3.zip = ct.otherAddress.postalCode;
					ad3.countryName = ct.otherAddress.countryOrRegion;
					ad3.type = ADDRESSTYPE.OTHER;
					ad3.state = ct.otherAddress.state;
					ad3.street = ct.otherAddress.street;
					extension.data.addresses.Add(ad3);

				}


				// Up to three addresses are copied, typed by position: HOME, BUSINESS, OTHER. The
				// entry's name goes into guid.
				if ( extension.data.emails != null )
				{
					// The predicate matches any entry, so the first old emails are dropped
					// whatever their type, as many as ct supplies (at most three). Example: old
					// [E1, E2, E3, E4] and two contact addresses give [E3, E4], then [BUSINESS,
					// HOME, E3, E4].
					RemoveFirst(extension.data.emails, e => true, Math.Min(3, ct.emailAddresses.Count));
					Email em = null;
					if ( ct.emailAddresses.Count > 0 )
					{
						em = new Email();
						em.value = ct.emailAddresses[0].address;
						em.guid = ct.emailAddresses[0].name;
						em.type = ADDRESSTYPE.HOME;
						extension.data.emails.Insert(0,em);
					}
					if ( ct.emailAddresses.Count > 1 )
					{
						em = new Email();
						em.value = ct.emailAddresses[1].address;
						em.guid = ct.emailAddresses[1].name;
						em.type = ADDRESSTYPE.BUSINESS;
						extension.data.emails.Insert(0,em);
					}
					if ( ct.emailAddresses.Count > 2 )
					{
						em = new Email();
						em.value = ct.emailAddresses[2].address;
						em.guid = ct.emailAddresses[2].name;
						em.type = ADDRESSTYPE.OTHER;
						extension.data.emails.Insert(0,em);
					}
				}
				else
				{
					extension.data.emails = new List<Email>();
					Email em = null;
					if ( ct.emailAddresses.Count > 0 )
					{
						em = new Email();
						em.value = ct.emailAddresses[0].address;
						em.guid = ct.emailAddresses[0].name;
						em.type = ADDRESSTYPE.HOME;
						extension.data.emails.Add(em);
					}
					if ( ct.emailAddresses.Count > 1 )
					{
						em = new Email();
						em.value = ct.emailAddresses[1].address;
						em.guid = ct.emailAddresses[1].name;
						em.type = ADDRESSTYPE.BUSINESS;
						extension.data.emails.Add(em);
					}
					if ( ct.emailAddresses.Count > 2 )
					{
						em = new Email();
						em.value = ct.emailAddresses[2].address;
						em.guid = ct.emailAddresses[2].name;
						em.type = ADDRESSTYPE.OTHER;
						extension.data.emails.Add(em);
					}
				}

				// A BUSINESS url is always written, even when businessHomePage is null, and it
				// replaces only the first old BUSINESS entry.
				if ( extension.data.urls != null )
				{
					RemoveFirst(extension.data.urls, u => u.type == URLTYPE.BUSINESS, 1);
					Url ul = new Url();
					ul.type = URLTYPE.BUSINESS;
					ul.value = ct.businessHomePage;
					extension.data.urls.Insert(0,ul);
				}
				else
				{
					extension.data.urls = new List<Url>();
					Url ul = new Url();
					ul.type = URLTYPE.BUSINESS;
					 ul.value = ct.businessHomePage;
					extension.data.urls.Add(ul);
				}


				// Up to three IM addresses are copied, all with type AIM, and they go in front of
				// existing entries in reverse order.
				if ( extension.data.ims != null )
				{
					// Only old AIM entries are removed, at most as many as are inserted. Example:
					// imAddresses ["a", "b"] put "b" then "a" in front.
					RemoveFirst(extension.data.ims, m => m.type == IMTYPE.AIM, Math.Min(3, ct.imAddresses.Count));
					Im im = null;
					if ( ct.imAddresses.Count > 0 )
					{
						im = new Im();
						im.type = IMTYPE.AIM;
						im.value = ct.imAddresses[0];
						extension.data.ims.Insert(0,im);
					}
					if ( ct.imAddresses.Count > 1 )
					{
						im = new Im();
						im.type = IMTYPE.AIM;
						im.value = ct.imAddresses[1];
						extension.data.ims.Insert(0,im);
					}
					if ( ct.imAddresses.Count > 2 )
					{
						im = new Im();
						im.type = IMTYPE.AIM;
						im.value = ct.imAddresses[2];
						extension.data.ims.Insert(0,im);
					}
				}
				else
				{
					extension.data.ims = new List<Im>();
					Im im = null;
					if ( ct.imAddresses.Count > 0 )
					{
						im = new Im();
						im.type = IMTYPE.AIM;
						im.value = ct.imAddresses[0];
						extension.data.ims.Add(im);
					}
					if ( ct.imAddresses.Count > 1 )
					{
						im = new Im();
						im.type = IMTYPE.AIM;
						im.value = ct.imAddresses[1];
						extension.data.ims.Add(im);
					}
					if ( ct.imAddresses.Count > 2 )
					{
						im = new Im();
						im.type = IMTYPE.AIM;
						im.value = ct.imAddresses[2];
						extension.data.ims.Add(im);
					}
				}

				// Both are overwritten unconditionally, so a null in ct clears them.
				extension.data.birthday = ct.birthday;
				extension.data.note = ct.personalNotes;
			}
			catch (Exception ex )
			{
				string s = ex.Message;
			}
		}

		/// <summary>
		/// Drops the first n entries that match from a list, so that the contact's entries take
		/// their places instead of being added to them.
		/// </summary>
		static void RemoveFirst<T>(List<T> list, Predicate<T> match, int n)
		{
			// i advances only past a non-match, because RemoveAt shifts the next entry into place
			// i. Example: [A, B, A, C, A] with match A and n = 2 gives [B, C, A]. An n of zero or
			// less removes nothing, and fewer matches than n removes every match.
			for (int i = 0; i < list.Count && n > 0; )
			{
				if (match(list[i])) { list.RemoveAt(i); n--; }
				else i++;
			}
		}

	}



}
