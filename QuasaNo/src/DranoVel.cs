/*
 * Wraps a MicrosoftGraphRestAPI object in a stateful session that holds the OAuth credentials and
 * tokens, and offers contact, contact-folder, extension and OneDrive file operations. Most public
 * methods report results as a DranoVel_Error instead of throwing. The call order is fixed: Init
 * creates the REST object and starts a five-minute token-refresh timer, StartGetUserAccess shows a
 * dialog that yields an authorization code, and GetAccessToken exchanges that code for tokens.
 * Only after that do the data methods pass their access-token and initialization checks. Folder
 * and contact listing loop over pages, uploads send fixed-size chunks, and downloads request byte
 * ranges until the stream reaches the file size. The complete-card methods combine a contact, its
 * photo, two image files in OneDrive and a "Sollano_Extension" JSON extension that records the
 * image IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Runtime.InteropServices;
using System.Net;
using System.IO;
using System.Diagnostics;
using System.Web;
using System.Windows.Documents;
using System.Linq;

namespace QuasaNo
{
    /// <summary>
    /// Holds one signed-in session. The fields below are shared by every method, so calls on one
    /// instance act on one user's tokens and on one REST object at a time.
    /// </summary>
    public class DranoVel
    {
        //Private Parameter
        MicrosoftGraphRestAPI RestApiObject = null;

        /// <summary>
        /// Client key passed to the authorization window and to the token requests.
        /// StartGetUserAccess refuses to run while it is null or empty.
        /// </summary>
        string APIKey;
        /// <summary>
        /// Sent together with the code or refresh token in GetAccessToken and RefreshAccessToken.
        /// </summary>
        string APISecret;
        /// <summary>
        /// Needed by the authorization window and by both token requests. StartGetUserAccess treats
        /// null or empty as InvalidParameter.
        /// </summary>
        string Redirect_uri;

        /// <summary>
        /// Set only when the authorization dialog closes with true. GetAccessToken exchanges it, so
        /// that call must follow a successful StartGetUserAccess.
        /// </summary>
        string Office365AuthorizationCode;
        /// <summary>
        /// Bearer token for every data call. Each data method returns InvalidToken while it is null
        /// or empty. It is filled by GetAccessToken and RefreshAccessToken and reset to empty by
        /// StartGetUserAccess and Logout.
        /// </summary>
        string Office365AccessToken;
        /// <summary>
        /// Seeded from Init so a saved session can refresh without the dialog. The timer refreshes
        /// only while it is non-empty, and each successful refresh replaces it.
        /// </summary>
        string Office365RefreshToken;

        /// <summary>
        /// Carries key, secret and redirect URI so Logout can build the login URL it passes to the
        /// REST logout call.
        /// </summary>
        LoginInfo loginInfo = new LoginInfo();

        /// <summary>
        /// Created once per instance and reused across Init calls. UnInit stops it and sets it to
        /// null.
        /// </summary>
        DispatcherTimer RefreshTokenTimer = null;

        /// <summary>
        /// Whole deserialized token response handed out by GetTokenInfo. It stays null until
        /// StartGetUserAccess, GetAccessToken or RefreshAccessToken assigns it.
        /// </summary>
        Office365OAuthToken m_Office365OAuthToken;

        /// <summary>
        /// OneDrive folder that AddCompleteCard and UpdateCompleteCard upload the front and back
        /// images into. The image file names are built from the card ID.
        /// </summary>
        string FolderName;

        //For GetAllContactFolder
        bool AllContactsFolderIsBusy = false;

        //For GetAllContact
        bool AllContactsIsBusy = false;

        //UpLoadFile
        bool UpLoadFileIsBusy = false;

        //DownLoadFile
        bool DownLoadFileIsBusy = false;

        /// <summary>
        /// Stores the credentials, creates a new REST object and starts the refresh timer, and
        /// always returns true. Calling it again replaces the REST object and restarts the same
        /// timer, without attaching a second handler.
        /// </summary>
        public bool Init(string apiKey, string apiSecret, string redirect_uri, string LastRefreshToken, string strFolderName)
        {
            //初始化Rest API物件
            RestApiObject = new MicrosoftGraphRestAPI();

            //紀錄基本參數
            APIKey = apiKey;
            APISecret = apiSecret;
            Redirect_uri = redirect_uri;

            // On a fresh instance, passing a saved refresh token lets the first timer tick (five
            // minutes later) obtain an access token with no dialog. Until then
            // Office365AccessToken is unset and data methods return InvalidToken.
            Office365RefreshToken = LastRefreshToken;

            // Used only as the upload folder for card images.
            FolderName = strFolderName;

            // The null check keeps the Tick handler from being attached twice on repeated Init
            // calls, which would run two refreshes per tick.
            if (RefreshTokenTimer == null)
            {
                RefreshTokenTimer = new DispatcherTimer();
                RefreshTokenTimer.Tick += RefreshTokenTimer_Tick;
                // Hours 0, minutes 5, seconds 0: the handler runs every five minutes while the
                // timer is started.
                RefreshTokenTimer.Interval = new TimeSpan(0, 5, 0);
            }

            // A DispatcherTimer raises Tick on the Dispatcher of the thread that created it, so
            // the refresh runs on that thread and needs its dispatcher to be running.
            RefreshTokenTimer.Start();

            #region 初始化AccessToken連線參數
            // LoginInfo gets its own copy of the three values for GetLoginUrl, which Logout uses.
            loginInfo.apikey = apiKey;
            loginInfo.apiSecret = apiSecret;
            loginInfo.redirect_uri = redirect_uri;
            #endregion

            return true;
        }

        /// <summary>
        /// Runs on every timer tick and refreshes only while a refresh token is present. The
        /// DranoVel_Error result is discarded, so a failed refresh leaves the old tokens in place
        /// until the next tick.
        /// </summary>
        private void RefreshTokenTimer_Tick(object sender, EventArgs e)
        {
            if (Office365RefreshToken != null && Office365RefreshToken.Length > 0)
            {
                // Local used only to satisfy the ref parameter. The new token is already stored in
                // the fields by RefreshAccessToken.
                string RefreshToken = "";
                RefreshAccessToken(ref RefreshToken);
            }
        }

        #region UnInit
        /// <summary>
        /// Aborts pending REST work and drops the REST object and the timer, and always returns
        /// true. Afterwards every method that checks RestApiObject returns NoInitialization until
        /// Init is called again. The token fields are kept.
        /// </summary>
        public bool UnInit()
        {
            //終止執行緒
            if (RestApiObject != null)
            {
                // Abort is called before the reference is cleared, so a request in progress on the
                // REST object is stopped rather than left running.
                RestApiObject.Abort();
                RestApiObject = null;
            }

            // Stopping the timer keeps later ticks from calling RefreshAccessToken, which would
            // now only return NoInitialization.
            if (RefreshTokenTimer != null)
            {
                RefreshTokenTimer.Stop();
                RefreshTokenTimer = null;
            }

            return true;
        }
        #endregion

        /// <summary>
        /// Cancels the current REST request but keeps the object, so later calls still work. During
        /// an upload, a cancel shows up as RequestCanceled, which the upload loops answer by
        /// aborting the upload session.
        /// </summary>
        public void AbortRest()
        {
            // Nothing to cancel before Init or after UnInit.
            if (RestApiObject == null)
                return;

            RestApiObject.Abort();
        }
        #region StartGetUserAccess

        /// <summary>
        /// Option number that Logout passes to InternetSetOption.
        /// </summary>
        const int INTERNET_OPTION_SUPPRESS_BEHAVIOR = 81;
        /// <summary>
        /// Value written into the 4-byte buffer that Logout hands to InternetSetOption together
        /// with the option above.
        /// </summary>
        const int INTERNET_SUPPRESS_COOKIE_PERSIST = 3;

        /// <summary>
        /// Native WinINet setter. Logout calls it with a zero handle, which applies the option to
        /// the whole process rather than to one connection.
        /// </summary>
        [DllImport("wininet.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool InternetSetOption(IntPtr hInternet, int dwOption, IntPtr lpBuffer, int dwBufferLength);

        /// <summary>
        /// 開啟網頁要求使用者授扙並取得AuthorizationCode
        /// </summary>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error StartGetUserAccess(int WndWidth, int WndHeight)
        {
            // Starts as success and is returned unchanged when the dialog yields a code.
            DranoVel_Error ppo_Error = new DranoVel_Error("", ErrorType.Success);

            //有無先執行Init
            if (RestApiObject == null)
            {
                // Initialization is checked before the parameters, so a call before Init always
                // reports NoInitialization.
                ppo_Error.UpdateInfo("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);
                return ppo_Error;
            }

            //參數檢查
            if (APIKey == null || APIKey.Length == 0 || Redirect_uri == null || Redirect_uri.Length == 0)
            {
                ppo_Error.UpdateInfo("Invalid Parameter", ErrorType.SollanoException, (int)PPErrorCode.InvalidParameter);
                return ppo_Error;
            }

            //初始化紀錄參數
            m_Office365OAuthToken = new Office365OAuthToken();
            // Old tokens are cleared before the dialog opens. After a cancel, data methods return
            // InvalidToken and the timer stops refreshing, because the refresh token is now empty.
            Office365AccessToken = "";
            Office365RefreshToken = "";

            // The window gets the key and redirect URI it needs to start the sign-in, plus the
            // requested size.
            OfficeAuthWindow wndOA = new OfficeAuthWindow(APIKey, Redirect_uri, WndWidth, WndHeight);
            // Topmost keeps the sign-in window above the caller's windows while it is modal.
            wndOA.Topmost = true;
            // ShowDialog returns a nullable bool. Only true counts as success; false and null both
            // take the else branch.
            if (wndOA.ShowDialog() == true)
            {
                // Only stores the code. Tokens are fetched by a separate GetAccessToken call.
                Office365AuthorizationCode = wndOA.AuthorizationCode;
            }
            else
            {
                // The window's own error wins. When the window reports none, a "Cancel" error with
                // code 0 is returned instead.
                ppo_Error = wndOA.LastError;
                if (ppo_Error == null)
                    ppo_Error = new DranoVel_Error("Cancel", ErrorType.SollanoException, 0);
            }

            return ppo_Error;
        }

        #endregion

        #region GetTokenInfo
        /// <summary>
        /// Hands out the stored token object itself (the same reference), not a copy. Before any
        /// authorization or token call it is null.
        /// </summary>
        public DranoVel_Error GetTokenInfo(out Office365OAuthToken office365OAuthToken)
        {
            DranoVel_Error ppo_Error = new DranoVel_Error("", ErrorType.Success);
            // Overwritten by the assignment below, so the caller sees the stored object, or null.
            office365OAuthToken = new Office365OAuthToken();
            try
            {
                office365OAuthToken = m_Office365OAuthToken;
            }
            catch (Exception ex)
            {
                // The code is taken from a Win32Exception that is either the caught exception or
                // its direct inner exception. Otherwise it is -1.
                int errCode = -1;
                Win32Exception even = ex as Win32Exception;
                if (even == null)
                    even = ex.InnerException as Win32Exception;
                if (even != null)
                {
                    int code = even.ErrorCode;
                    errCode = code;
                }
                else
                {
                    errCode = -1;
                }

                ppo_Error.UpdateInfo(ex.Message, ErrorType.Exception, errCode);
            }

            return ppo_Error;
        }

        #endregion

        #region Logout
        /// <summary>
        /// Calls the REST logout, then clears the tokens locally and sets a WinINet option. Any
        /// exception is turned into an error result. If the logout call throws, the clearing steps
        /// do not run and the tokens stay in place.
        /// </summary>
        public DranoVel_Error Logout()
        {
            DranoVel_Error ppo_Error = new DranoVel_Error("", ErrorType.Success);
            //有無先執行Init
            if (RestApiObject == null)
            {
                ppo_Error.UpdateInfo("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);
                return ppo_Error;
            }

            try
            {
                // Runs first, so a failing logout request skips the local clearing below.
                RestApiObject.logout(loginInfo.GetLoginUrl());

                //程式端清掉相關參數
                m_Office365OAuthToken = new Office365OAuthToken();
                // With both tokens empty, data methods return InvalidToken and the timer stops
                // refreshing.
                Office365AccessToken = "";
                Office365RefreshToken = "";

                // Buffer for one 32-bit value. It is allocated for the native call and freed right
                // after it, and nothing keeps the pointer.
                IntPtr point = Marshal.AllocHGlobal(4);
                Marshal.WriteInt32(point, INTERNET_SUPPRESS_COOKIE_PERSIST);
                // The zero handle makes this a process-wide setting in WinINet rather than a
                // setting on one session handle.
                InternetSetOption(IntPtr.Zero, INTERNET_OPTION_SUPPRESS_BEHAVIOR, point, 4);
                Marshal.FreeHGlobal(point);
            }
            catch (WebException we)
            {
                // Stays 0 unless the failure is a protocol error that came with an
                // HttpWebResponse.
                int httpStatus = 0;
                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse httpResp = we.Response as HttpWebResponse;
                    if (httpResp != null)
                    {
                        // For example, a 401 reply gives httpStatus 401 next to
                        // WebExceptionStatus.ProtocolError.
                        httpStatus = (int)httpResp.StatusCode;
                    }
                }

                // The fourth argument carries the HTTP status separately from the
                // WebExceptionStatus code, 0 when no response was available.
                ppo_Error.UpdateInfo(we.Message, ErrorType.WebException, (int)we.Status, httpStatus);
            }
            catch (Exception ex)
            {
                int errCode = -1;
                Win32Exception even = ex as Win32Exception;
                if (even == null)
                    even = ex.InnerException as Win32Exception;
                if (even != null)
                {
                    int code = even.ErrorCode;
                    errCode = code;
                }
                else
                {
                    errCode = -1;
                }

                ppo_Error.UpdateInfo(ex.Message, ErrorType.Exception, errCode);
            }

            return ppo_Error;
        }
        #endregion

        #region GetAccessToken
        /// <summary>
        /// 透過Code取得AccessToken
        /// </summary>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error GetAccessToken(ref string RefreshTokenNow)
        {
            // Starts as success; either catch replaces it.
            DranoVel_Error ppo_Error = new DranoVel_Error("", ErrorType.Success);

            //有無先執行Init
            if (RestApiObject == null)
            {
                // Returns before any use of the stored authorization code.
                ppo_Error.UpdateInfo("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);
                return ppo_Error;
            }

            try
            {
                //Using HTTP POST Request to Get AccessToken
                string jsonResult = RestApiObject.GetAccessToken(Office365AuthorizationCode, APIKey, APISecret, Redirect_uri);

                //轉換為JSON物件取得AccessToken and Expire時間
                Office365OAuthToken tmp_Office365OAuthToken = JsonConvert.DeserializeObject<Office365OAuthToken>(jsonResult);
                // The whole response is kept for GetTokenInfo, then the access and refresh tokens
                // are copied into the fields the data methods and timer read.
                m_Office365OAuthToken = tmp_Office365OAuthToken;
                Office365AccessToken = tmp_Office365OAuthToken.AccessToken;
                Office365RefreshToken = tmp_Office365OAuthToken.RefreshAccessToken;
                // Returned so the caller can persist it and pass it back as LastRefreshToken to a
                // later Init.
                RefreshTokenNow = Office365RefreshToken;
            }
            catch (WebException we)
            {
                int httpStatus = 0;
                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse httpResp = we.Response as HttpWebResponse;
                    if (httpResp != null)
                    {
                        httpStatus = (int)httpResp.StatusCode;
                    }
                }

                // The early returns here give the same value as the final return, so both catch
                // branches end the method with the filled error.
                ppo_Error.UpdateInfo(we.Message, ErrorType.WebException, (int)we.Status, httpStatus);
                return ppo_Error;
            }
            catch (Exception ex)
            {
                int errCode = -1;
                Win32Exception even = ex as Win32Exception;
                if (even == null)
                    even = ex.InnerException as Win32Exception;
                if (even != null)
                {
                    int code = even.ErrorCode;
                    errCode = code;
                }
                else
                {
                    errCode = -1;
                }

                ppo_Error.UpdateInfo(ex.Message, ErrorType.Exception, errCode);
                return ppo_Error;
            }

            return ppo_Error;
        }
        #endregion

        #region RefreshAccessToken
        /// <summary>
        /// 透過RefreshToken重新取得AccessToken
        /// </summary>
        /// <returns></returns>
        public DranoVel_Error RefreshAccessToken(ref string RefreshTokenNow)
        {
            // Exchanges the current refresh token for new tokens. On failure the fields keep their
            // old values, so the timer tries again on its next tick.
            DranoVel_Error ppo_Error = new DranoVel_Error("", ErrorType.Success);

            //有無先執行Init
            if (RestApiObject == null)
            {
                ppo_Error.UpdateInfo("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);
                return ppo_Error;
            }

            try
            {
                // Uses the refresh token field as it stands, whether it came from Init or from the
                // last exchange.
                string jsonResult = RestApiObject.RefreshAccessToken(Office365RefreshToken, APIKey, APISecret, Redirect_uri);

                //轉換為JSON物件取得AccessToken and Expire時間
                Office365OAuthToken tmp_Office365OAuthToken = JsonConvert.DeserializeObject<Office365OAuthToken>(jsonResult);

                ////程式端紀錄參數
                Office365AccessToken = tmp_Office365OAuthToken.AccessToken;
                // The server's new refresh token replaces the old one. The timer discards
                // RefreshTokenNow, so a caller that persists tokens needs this value from its own
                // call.
                Office365RefreshToken = tmp_Office365OAuthToken.RefreshAccessToken;
                m_Office365OAuthToken = tmp_Office365OAuthToken;
                // Set only on success. On failure the caller's variable is left as it was.
                RefreshTokenNow = Office365RefreshToken;
            }
            catch (WebException we)
            {
                int httpStatus = 0;
                if (we.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse httpResp = we.Response as HttpWebResponse;
                    if (httpResp != null)
                    {
                        httpStatus = (int)httpResp.StatusCode;
                    }
                }

                // Same mapping as in GetAccessToken: the WebExceptionStatus goes in as the code
                // and the HTTP status, or 0, goes in as the fourth argument.
                ppo_Error.UpdateInfo(we.Message, ErrorType.WebException, (int)we.Status, httpStatus);
            }
            catch (Exception ex)
            {
                int errCode = -1;
                Win32Exception even = ex as Win32Exception;
                if (even == null)
                    even = ex.InnerException as Win32Exception;
                if (even != null)
                {
                    int code = even.ErrorCode;
                    errCode = code;
                }
                else
                {
                    errCode = -1;
                }

                ppo_Error.UpdateInfo(ex.Message, ErrorType.Exception, errCode);
            }

            return ppo_Error;
        }
        #endregion



        #region GetUserInformation
        /// <summary>
        /// 取得Access Token所屬的User相關資訊
        /// </summary>
        /// <param name="UserInfo"></param>
        /// <returns></returns>
        public DranoVel_Error GetUserInformation(ref UserInformation UserInfo)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The guard order here repeats across the wrappers below: token first, then
            // initialization, then RestApiObject.IsBusy. Only after all three pass is the REST
            // call made, and its result is returned as is.
            DranoVel_Error ppo_Error = RestApiObject.GetLoginUserInformation(Office365AccessToken, ref UserInfo);
            return ppo_Error;
        }
        #endregion

        #region GetUserPhoto
        /// <summary>
        /// 取得該使用者照片
        /// </summary>
        /// <param name="DownloadFileStream"></param>
        /// <returns></returns>
        public DranoVel_Error GetUserPhoto(ref MemoryStream DownloadFileStream)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The REST call fills the caller's stream through the ref parameter. This method adds
            // nothing beyond the guards.
            DranoVel_Error ppo_Error = RestApiObject.GetUserPhoto(Office365AccessToken, ref DownloadFileStream);
            return ppo_Error;
        }
        #endregion

        #region GetContactsFolder
        /// <summary>
        /// 取得指定ContactsFolder
        /// </summary>
        /// <param name="FolderID"></param>
        /// <param name="FolderList"></param>
        /// <returns></returns>
        public DranoVel_Error GetContactsFolder(string FolderID, ref List<ContactsFolder> FolderList)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Fetches one folder by ID into the caller's list.
            DranoVel_Error ppo_Error = RestApiObject.GetOneFolder(Office365AccessToken, FolderID, ref FolderList);
            return ppo_Error;
        }
        #endregion

        #region GetAllContactsFolder
        /// <summary>
        /// 取得該帳號下所有資料夾
        /// </summary>
        /// <param name="OrderBy">排序(default,displayName,createdDateTime)</param>
        /// <param name="FolderList">回傳取得所有的Folder資料夾</param>
        /// <returns></returns>
        public DranoVel_Error GetAllContactsFolder(string OrderBy, GetAllCallback callback, ref List<ContactsFolder> FolderList)
        {

            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // Uses a per-operation flag instead of RestApiObject.IsBusy, so this paging loop
            // refuses to start a second time while it is running. Page calls inside the loop do
            // not check IsBusy.
            if (AllContactsFolderIsBusy == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Set before the loop and cleared after it.
            AllContactsFolderIsBusy = true;

            // An empty link asks for the first page. GetFolderList overwrites it with the next
            // page link, and the loop ends when that comes back null or empty.
            string NextPageLink = "";
            // Pages collect here first and reach the caller's list only after the loop.
            List<ContactsFolder> FolderListTmp = new List<ContactsFolder>();

            // The do-while always runs at least once, so this placeholder is always overwritten by
            // the first page's result.
            DranoVel_Error ppo_Error = new DranoVel_Error("Invliad Parameter", ErrorType.SollanoException, (int)PPErrorCode.InvalidParameter);

            do
            {
                // Reports the running count before each page. With pages of 10 folders and 25 in
                // all, the callback sees 0, 10, 20, then 25 after the loop.
                if (callback != null) callback(FolderListTmp.Count);

                // Each call appends a page to FolderListTmp and updates NextPageLink. Paging also
                // stops on the first non-success result.
                ppo_Error = RestApiObject.GetFolderList(Office365AccessToken, OrderBy, ref FolderListTmp, ref NextPageLink);
            }
            while (NextPageLink != null && NextPageLink.Length > 0 && ppo_Error.Type == ErrorType.Success);

            // The final call reports the complete count, including the last page.
            if (callback != null) callback(FolderListTmp.Count);

            //Contats排序可由Web Api直接排
            FolderList.AddRange(FolderListTmp);

            // Cleared only on this path, after the pages are merged.
            AllContactsFolderIsBusy = false;

            // When a page fails partway, the pages already read have still been added to
            // FolderList. The returned error tells the caller the list may be incomplete.
            return ppo_Error;
        }
        #endregion

        #region GetContactPolicy
        /// <summary>
        /// 取得是否是存在contactPolicy資料夾
        /// </summary>
        /// <param name="IsContactPolicy"></param>
        /// <returns></returns>
        public DranoVel_Error GetContactPolicy(out bool IsContactPolicy)
        {
            // An out parameter must be assigned before the early returns below, so it reads false
            // on every guard failure.
            IsContactPolicy = false;
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The REST object sets the flag.
            DranoVel_Error ppo_Error = RestApiObject.GetContactPolicy(Office365AccessToken, out IsContactPolicy);
            return ppo_Error;
        }
        #endregion

        #region GetOneContact
        /// <summary>
        /// 取得指定一筆Contact
        /// </summary>
        /// <param name="FolderID"></param>
        /// <param name="ContactID"></param>
        /// <param name="PartialData"></param>
        /// <param name="ContactList"></param>
        /// <returns></returns>
        public DranoVel_Error GetOneContact(string FolderID, string ContactID, List<string> PartialData, ref List<Contact> ContactList)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Null FolderID and null PartialData are passed straight through. The complete-card
            // readers call it that way.
            DranoVel_Error ppo_Error = RestApiObject.GetOneContact(Office365AccessToken, FolderID, ContactID, PartialData, ref ContactList);
            return ppo_Error;
        }
        #endregion

        #region GetAllContact
        /// <summary>
        /// 取得指定資料夾所有的聯絡人相關資料
        /// </summary>
        /// <param name="FolderID"></param>
        /// <param name="OrderBy"></param>
        /// <param name="PartialData"></param>
        /// <param name="callback"></param>
        /// <param name="ContactList"></param>
        /// <returns></returns>
        public DranoVel_Error GetAllContact(string FolderID, string OrderBy, List<string> PartialData, GetAllCallback callback, ref List<Contact> ContactList)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // A separate flag from the folder loop, so listing folders and listing contacts do not
            // block each other.
            if (AllContactsIsBusy)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            AllContactsIsBusy = true;

            // Empty means start at the first page. GetContactList replaces it with the next page
            // link after each page.
            string NextPageLink = "";
            List<Contact> ContactListTmp = new List<Contact>();

            // Placeholder that the first loop pass always replaces.
            DranoVel_Error ppo_Error = new DranoVel_Error("Invliad Parameter", ErrorType.SollanoException, (int)PPErrorCode.InvalidParameter);

            do
            {
                // Progress before each page, using the number of contacts gathered so far.
                if (callback != null) callback(ContactListTmp.Count);

                // Appends one page of contacts, limited to PartialData fields and ordered by
                // OrderBy, and advances NextPageLink.
                ppo_Error = RestApiObject.GetContactList(Office365AccessToken, FolderID, OrderBy, PartialData, ref ContactListTmp, ref NextPageLink);
            }
            while (NextPageLink != null && NextPageLink.Length > 0 && ppo_Error.Type == ErrorType.Success);

            // Last report with the full count.
            if (callback != null) callback(ContactListTmp.Count);

            //Contats排序可由Web Api直接排
            ContactList.AddRange(ContactListTmp);

            // Not reached if the REST call throws, because there is no finally here.
            AllContactsIsBusy = false;

            // On a mid-run failure, ContactList already holds the pages fetched before it.
            return ppo_Error;
        }
        #endregion

        #region AddFolder
        /// <summary>
        /// 新增Folder
        /// </summary>
        /// <param name="ParentFolderID">新增的Parent ID</param>
        /// <param name="FolderName">Folder Name</param>
        /// <param name="AddedFolder">回傳新增過的Folder</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error AddFolder(string ParentFolderID, string FolderName, ref ContactsFolder AddedFolder)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Creates the folder under ParentFolderID and returns the created folder through
            // AddedFolder.
            DranoVel_Error ppo_Error = RestApiObject.AddFolder(Office365AccessToken, ParentFolderID, FolderName, ref AddedFolder);
            return ppo_Error;
        }

        #endregion

        #region GetFolderList
        /// <summary>
        /// 取得Folder List
        /// </summary>
        /// <param name="OrderBy">排序(default,displayName,createdDateTime)</param>
        /// <param name="FolderList">回傳取得的Folder List</param>
        /// <param name="NextLink">回傳下一筆查詢的Link</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error GetFolderList(string OrderBy, ref List<ContactsFolder> FolderList, ref string NextLink)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Fetches a single page. The caller feeds NextLink back in to page through the list,
            // as GetAllContactsFolder does internally.
            DranoVel_Error ppo_Error = RestApiObject.GetFolderList(Office365AccessToken, OrderBy, ref FolderList, ref NextLink);
            return ppo_Error;
        }

        #endregion

        #region UpdateFolder
        /// <summary>
        /// 更新Folder
        /// </summary>
        /// <param name="UpdatedFolderID">指定要更新的Folder ID </param>
        /// <param name="NewParentFolderID">新的父層Folder ID(可不填,即不異動此部分)</param>
        /// <param name="NewFolderName">新的Folder Name</param>
        /// <param name="UpdatedFolder">回傳已被更新的Folder</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error UpdateFolder(string UpdatedFolderID, string NewParentFolderID, string NewFolderName, ref ContactsFolder UpdatedFolder)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Passes the new parent and name through. Whether an empty parent leaves the parent
            // unchanged is up to the REST layer.
            DranoVel_Error ppo_Error = RestApiObject.UpdateFolder(Office365AccessToken, UpdatedFolderID, NewParentFolderID, NewFolderName, ref UpdatedFolder);
            return ppo_Error;
        }
        #endregion

        #region DeleteFolder
        /// <summary>
        /// 刪除Folder(Folder底下所有資料會一併刪除)
        /// </summary>
        /// <param name="DeletedFolderID">Folder ID</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error DeleteFolder(string DeletedFolderID)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Deletes a whole folder through the REST layer.
            DranoVel_Error ppo_Error = RestApiObject.DeleteFolder(Office365AccessToken, DeletedFolderID);
            return ppo_Error;
        }

        #endregion

        #region AddContact
        /// <summary>
        /// 新增指定ParentFolder底下的Contact
        /// </summary>
        /// <param name="ParentFolderID">指定的ParentFolder,如沒有指定該值(內容會寫入Contact)</param>
        /// <param name="AddedContact">要新增的Contact</param>
        /// <param name="ResponsedContact">回傳新增成功後的Contact</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error AddContact(string ParentFolderID, Contact AddedContact, ref Contact ResponsedContact)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // AddCompleteCard passes the same variable as both input and output, so the response
            // replaces the local contact and carries the server-assigned id.
            DranoVel_Error ppo_Error = RestApiObject.AddContact(Office365AccessToken, ParentFolderID, AddedContact, ref ResponsedContact);
            return ppo_Error;
        }
        #endregion

        #region SetContactPhoto
        /// <summary>
        /// 設定聯絡人照片
        /// </summary>
        /// <param name="ContactID">指定的联絡人ID</param>
        /// <param name="phototype"></param>
        /// <param name="PhotoStream">照片所在路徑</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error SetContactPhoto(string ContactID, PhotoType phototype, FileStream PhotoStream)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The photo stream is read by the REST layer from its current position. The card
            // methods rewind it to 0 first.
            DranoVel_Error ppo_Error = RestApiObject.SetContactPhoto(Office365AccessToken, ContactID, phototype, PhotoStream);
            return ppo_Error;
        }

        #endregion

        #region GetContactPhoto
        /// <summary>
        /// 取得聯絡人照片
        /// </summary>
        /// <param name="ContactID">指定的联絡人ID</param>
        /// <param name="PhotoMemoryStream">回傳照片的MemoryStream格式</param>
        /// <returns></returns>
        public DranoVel_Error GetContactPhoto(string ContactID, ref MemoryStream PhotoMemoryStream)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // A contact without a photo comes back as a WebException. The complete-card readers
            // treat an HTTP 404 here as no photo.
            DranoVel_Error ppo_Error = RestApiObject.GetContactPhoto(Office365AccessToken, ContactID, ref PhotoMemoryStream);
            return ppo_Error;
        }

        #endregion

        #region UpdateContact
        /// <summary>
        /// 更新聯絡人資料
        /// </summary>
        /// <param name="UpdatedContact">要更新的聯絡人內容</param>
        /// <param name="ResponsedContact">回傳更新後的聯絡人資料</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error UpdateContact(Contact UpdatedContact, ref Contact ResponsedContact)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The contact to update is identified by the ID inside UpdatedContact. No separate ID
            // parameter exists.
            DranoVel_Error ppo_Error = RestApiObject.UpdateContact(Office365AccessToken, UpdatedContact, ref ResponsedContact);
            return ppo_Error;
        }

        #endregion

        #region DeleteContact
        /// <summary>
        /// 刪除聯絡人
        /// </summary>
        /// <param name="ContactID">聯絡人ID</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error DeleteContact(string ContactID)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // DeleteCompleteCard calls this last, after the extension is removed.
            DranoVel_Error ppo_Error = RestApiObject.DeleteContact(Office365AccessToken, ContactID);
            return ppo_Error;
        }

        #endregion

        #region NewOrUpdateContactExtension
        /// <summary>
        /// 新增或更新聯絡人Extension
        /// </summary>
        /// <param name="ContactID">聯絡人ID</param>
        /// <param name="Ext">新或更新Extension</param>
        /// <param name="ResponseExt">回傳新增或更新後的Extension</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error NewOrUpdateContactExtension(string ContactID, Extension Ext, ref Extension ResponseExt)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Creates or replaces the named extension on the contact. The card methods store their
            // JSON under "Sollano_Extension".
            DranoVel_Error ppo_Error = RestApiObject.NewOrUpdateContactExtension(Office365AccessToken, ContactID, Ext, ref ResponseExt);
            return ppo_Error;
        }
        #endregion

        #region GetContactExtension
        /// <summary>
        /// 取得聯絡人擴充欄位
        /// </summary>
        /// <param name="ContactID">指定聯絡人</param>
        /// <param name="ExtName">指定的Extension名稱</param>
        /// <param name="ResponseExt">回傳指定的Extension</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error GetContactExtension(string ContactID, string ExtName, ref Extension ResponseExt)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // A missing extension comes back as a WebException with HTTP 404. The card readers
            // treat it as no stored card data.
            DranoVel_Error ppo_Error = RestApiObject.GetContactExtension(Office365AccessToken, ContactID, ExtName, ref ResponseExt);
            return ppo_Error;
        }
        #endregion

        #region DeleteContactExtension
        /// <summary>
        /// 刪除聯絡人擴充欄位
        /// </summary>
        /// <param name="ContactID">指定聯絡人</param>
        /// <param name="ExtName">指定的Extension名稱</param>
        /// <returns>DranoVel_Error</returns>
        public DranoVel_Error DeleteContactExtension(string ContactID, string ExtName)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // DeleteCompleteCard tolerates a 404 here when the extension is already gone.
            DranoVel_Error ppo_Error = RestApiObject.DeleteContactExtension(Office365AccessToken, ContactID, ExtName);
            return ppo_Error;
        }
        #endregion

        #region UpLoadFile

        #region UploadFile Handle
        /// <summary>
        /// Receives the number of bytes uploaded so far: 0 before the first chunk, then the running
        /// total after each successful chunk.
        /// </summary>
        public delegate void UploadCallback(int Process);
        #endregion

        #region UpLoadFile(For Local File Path)
        /// <summary>
        /// Creates an upload session, then sends the local file in chunks of at most
        /// OneRequestMaxSizeInBytes, each with an inclusive byte range and the total size. The
        /// returned error is that of the last step run.
        /// </summary>
        public DranoVel_Error UpLoadFile(string FilePathInWeb, string FileNameInWeb, string UploadFilePathInLocal, int OneRequestMaxSizeInBytes, ref OneDriveFileInfo UploadedFileInfo, UploadCallback UploadHandle)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // The chunk size sizes the buffer and the reads, so zero or a negative value is
            // refused before the busy flag is taken.
            if (OneRequestMaxSizeInBytes <= 0)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.InvalidParameter);

            //是否忙碌中
            if (UpLoadFileIsBusy == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);


            // One flag guards both UpLoadFile overloads, so a path upload and a stream upload on
            // the same instance cannot overlap. The card methods upload through the stream
            // overload and get ObjectIsBusing while it is set.
            UpLoadFileIsBusy = true;
            // Filled by the Create call with the session URL that every chunk is sent to.
            string UploadUrl = "";
            // Stays Success if Create succeeds and the file is empty, since the loop then never
            // runs.
            DranoVel_Error ppo_Error = new DranoVel_Error("", ErrorType.Success);

            try
            {
                // A non-success result skips the whole chunk loop and is returned as it is.
                ppo_Error = RestApiObject.UpLoadFileToOneDrive_Create(Office365AccessToken, FilePathInWeb, FileNameInWeb, ref UploadUrl);
                if (ppo_Error.Type == ErrorType.Success)
                {
                    #region 資料上傳
                    //取得檔案Bytes
                    FileStream fs = new FileStream(UploadFilePathInLocal, FileMode.Open);
                    // The total goes with every chunk. For a 12000000-byte file and 5242880-byte
                    // chunks, the reads are 5242880, 5242880 and 1514240 bytes, sent as ranges
                    // 0-5242879, 5242880-10485759 and 10485760-11999999.
                    long fileSize = fs.Length;

                    //切割檔案Bytes
                    byte[] bytes = new byte[OneRequestMaxSizeInBytes];

                    //每次上傳開始的Byte
                    int offset = 0;

                    //每次要上傳的Byte大小
                    int readByte = 0;

                    //是否有呼叫上傳進度API,不為null就呼叫
                    if (UploadHandle != null)
                        UploadHandle(offset);

                    //每次上傳固定塊
                    while ((readByte = fs.Read(bytes, 0, OneRequestMaxSizeInBytes)) > 0)
                    {
                        //上傳
                        ppo_Error = RestApiObject.UpLoadFileToOneDrive_Upload(Office365AccessToken, UploadUrl, bytes, offset, offset + readByte - 1, fileSize, ref UploadedFileInfo);

                        #region  上傳中途斷掉,當機處理
                        //上傳"當機"處理,Abort
                        if (ppo_Error.Type == ErrorType.WebException && ppo_Error.Code == (int)System.Net.WebExceptionStatus.RequestCanceled)
                        {
                            // RequestCanceled is what AbortRest produces. The upload session is
                            // aborted on the server before leaving the loop, and the cancel error
                            // is returned.
                            RestApiObject.UpLoadFileToOneDrive_Abort(Office365AccessToken, UploadUrl);
                            // Break keeps ppo_Error as the canceled result, so the caller sees
                            // WebException with RequestCanceled.
                            break;
                        }
                        #endregion

                        #region 錯誤處理
                        // Any other failure stops the upload without aborting the session. The
                        // offset is not advanced, so progress never counts the failed chunk.
                        if (ppo_Error.Type != ErrorType.Success)
                            break;
                        #endregion

                        //表示目前已上傳Byte數量
                        offset += readByte;

                        //是否有呼叫上傳進度API
                        if (UploadHandle != null)
                            UploadHandle(offset);
                    }

                    // The file is closed after the loop on both the finished and the broken-off
                    // paths.
                    fs.Close();
                    fs.Dispose();
                    #endregion
                }
            }
            catch (Exception ex)
            {
                int errCode = -1;
                Win32Exception even = ex as Win32Exception;
                if (even == null)
                    even = ex.InnerException as Win32Exception;
                if (even != null)
                {
                    int code = even.ErrorCode;
                    errCode = code;
                }
                else
                {
                    errCode = -1;
                }

                // ppo_Error holds the last result (Success if Create itself threw), and the exception overwrites it
                // as ErrorType.Exception.
                ppo_Error.UpdateInfo(ex.Message, ErrorType.Exception, errCode);
            }

            // Cleared after both the normal path and the catch path.
            UpLoadFileIsBusy = false;

            // On success this is the last chunk's result, which also filled UploadedFileInfo.
            return ppo_Error;
        }
        #endregion

        #region UpLoadFile(For FileStream)
        /// <summary>
        /// Same chunked upload for a caller-owned stream, which is left open. It reads from the
        /// stream's current position but reports Length as the total, so callers rewind to 0 first,
        /// as the card methods do.
        /// </summary>
        public DranoVel_Error UpLoadFile(string FilePathInWeb, string FileNameInWeb, FileStream UploadFileStream, int OneRequestMaxSizeInBytes, ref OneDriveFileInfo UploadedFileInfo, UploadCallback UploadHandle)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // Refused before the busy flag is set, so the flag is not left taken by a bad
            // argument.
            if (OneRequestMaxSizeInBytes <= 0)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.InvalidParameter);

            //是否忙碌中
            if (UpLoadFileIsBusy == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);


            // The finally below clears the flag on every exit, including returns and exceptions.
            UpLoadFileIsBusy = true;
            try
            {
            string UploadUrl = "";
            // Create runs outside any catch here, so an exception from it propagates to the caller.
            DranoVel_Error ppo_Error = RestApiObject.UpLoadFileToOneDrive_Create(Office365AccessToken, FilePathInWeb, FileNameInWeb, ref UploadUrl);

            // A failed Create skips the loop and is returned directly.
            if (ppo_Error.Type == ErrorType.Success)
            {
                #region 資料上傳
                //取得檔案Bytes
                long fileSize = UploadFileStream.Length;

                //切割檔案Bytes
                byte[] bytes = new byte[OneRequestMaxSizeInBytes];

                //每次上傳開始的Byte
                int offset = 0;

                //每次要上傳的Byte大小
                int readByte = 0;

                //是否有呼叫上傳進度API,不為null就呼叫
                if (UploadHandle != null)
                    UploadHandle(offset);

                //每次上傳固定塊
                while ((readByte = UploadFileStream.Read(bytes, 0, OneRequestMaxSizeInBytes)) > 0)
                {
                    //上傳
                    ppo_Error = RestApiObject.UpLoadFileToOneDrive_Upload(Office365AccessToken, UploadUrl, bytes, offset, offset + readByte - 1, fileSize, ref UploadedFileInfo);

                    #region  上傳中途斷掉,當機處理
                    //上傳"當機"處理,Abort
                    if (ppo_Error.Type == ErrorType.WebException && ppo_Error.Code == (int)System.Net.WebExceptionStatus.RequestCanceled)
                    {
                        // Same cancel handling as the path overload: abort the upload session,
                        // then stop with the cancel error.
                        RestApiObject.UpLoadFileToOneDrive_Abort(Office365AccessToken, UploadUrl);
                        break;
                    }
                    #endregion

                    #region 錯誤處理
                    // Stops at the first failed chunk. Chunks already sent stay on the server.
                    if (ppo_Error.Type != ErrorType.Success)
                        break;
                    #endregion

                    //表示目前已上傳Byte數量
                    offset += readByte;

                    //是否有呼叫上傳進度API
                    if (UploadHandle != null)
                        UploadHandle(offset);
                }
                #endregion
            }

            // The finally still runs after this return, so the flag is cleared before the caller
            // sees the result.
            return ppo_Error;
            }
            finally
            {
                // Shared with the path overload through the same field.
                UpLoadFileIsBusy = false;
            }
        }
        #endregion
        #endregion

        #region GetFileList
        /// <summary>
        /// Lists files in the named OneDrive folder. Unlike most wrappers, it does not check
        /// RestApiObject.IsBusy.
        /// </summary>
        public DranoVel_Error GetFileList(string FolderName, ref FileListInfo aFileList)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // The caller's object is replaced with a fresh one before the call, so nothing it held
            // before carries over.
            aFileList = new FileListInfo();
            DranoVel_Error ppo_Error = RestApiObject.GetFileList(Office365AccessToken, FolderName, ref aFileList);
            return ppo_Error;
        }
        #endregion

        #region GetRootInfo
        /// <summary>
        /// Same guards as GetFileList, token and initialization only.
        /// </summary>
        public DranoVel_Error GetRootInfo(ref RootInfo aRootInfo)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // Replaced with a new instance each call, then filled by the REST layer.
            aRootInfo = new RootInfo();
            DranoVel_Error ppo_Error = RestApiObject.GetRootInfo(Office365AccessToken, ref aRootInfo);
            return ppo_Error;
        }
        #endregion

        #region GetUserInfo
        /// <summary>
        /// Returns OneDrive user data into a newly created object.
        /// </summary>
        public DranoVel_Error GetUserInfo(ref OneDriverUserInfo aUserInfo)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // A fresh object each time, as in GetRootInfo.
            aUserInfo = new OneDriverUserInfo();
            DranoVel_Error ppo_Error = RestApiObject.GetUserInfo(Office365AccessToken, ref aUserInfo);
            return ppo_Error;
        }
        #endregion

        #region DownLoadFile
        #region DownloadFile Handle
        /// <summary>
        /// Receives the file's metadata and the stream length so far, once before the first range
        /// and once after each range.
        /// </summary>
        public delegate void DownloadCallback(OneDriveFileInfo OneDriveFileInfo, long DownloadedSizeInByte);
        #endregion

        #region DownLoadFile
        /// <summary>
        /// Reads the file's metadata, then requests 5242880-byte ranges from its download URL into
        /// the caller's MemoryStream until the stream length reaches the reported size or a request
        /// fails. The stream must not be null, because its Length is read.
        /// </summary>
        public DranoVel_Error DownLoadFile(string DownLoadFileID, ref OneDriveFileInfo FileInfo, ref MemoryStream FileStream, DownloadCallback DownloadHandle)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // A separate flag from the upload flag, so a download can run while an upload holds
            // its own flag.
            if (DownLoadFileIsBusy == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The finally below clears it whichever way the method exits.
            DownLoadFileIsBusy = true;
            try
            {

            // Fills FileInfo, which supplies DownloadUrl and size for the range loop.
            DranoVel_Error ppo_Error = RestApiObject.GetFileInfoFromOneDrive(Office365AccessToken, DownLoadFileID, ref FileInfo);
            if (ppo_Error.Type != ErrorType.Success)
            {
                // The finally also clears the flag. Clearing it here first does no harm.
                DownLoadFileIsBusy = false;
                return ppo_Error;
            }

            // The first report carries the stream's length before any range is written.
            if (DownloadHandle != null)
                DownloadHandle(FileInfo, FileStream.Length);

            //備註:經實測,若是跨本機程式執行寫入MemoryStream可能會導致下載檔案Block時間太長,需要分段下載,故使用迴圈方式
            //OpneDrive Web Api內設最大長度為5242880,故我們自行設為每次讀取5242880
            FileStream.Position = 0;
            // Ranges are requested from the metadata's download URL, not by file ID.
            string DownloadUrl = FileInfo.DownloadUrl;
            long DownloadSize = FileInfo.size;
            // 5242880 = 5 × 1024 × 1024 bytes per request.
            int BytesOnce = 5242880;

            // Worked case for a 12000000-byte file: ranges 0-5242879, 5242880-10485759 and
            // 10485760-15728639. The third range asks past the end, and the loop stops once the
            // stream length is no longer below 12000000.
            int i = 0;
            do
            {
                // The range runs from i to i + BytesOnce - 1 (both ends included), and i moves
                // one past its end. The loop ends on the stream length reaching FileInfo.size, not
                // on i, so DownLoadFileFromOneDrive must append to FileStream.
                int i_Tmp = i + BytesOnce;
                // The range end is i_Tmp - 1, so consecutive ranges neither overlap nor leave a
                // gap.
                ppo_Error = RestApiObject.DownLoadFileFromOneDrive(Office365AccessToken, DownloadUrl, i, i_Tmp - 1, ref FileStream);
                i = i_Tmp;
                
                // Progress after each range, with the running stream length.
                if (DownloadHandle != null)
                    DownloadHandle(FileInfo, FileStream.Length);

            }
            while (FileStream.Length < DownloadSize && ppo_Error.Type == ErrorType.Success);
            // Rewound so the caller can read the file from its first byte.
            FileStream.Position = 0;

            // The finally runs after this, clearing the busy flag.
            return ppo_Error;
            }
            finally
            {
                // Runs on every exit, including exceptions from the REST calls.
                DownLoadFileIsBusy = false;
            }
        }
        #endregion
        #endregion

        #region DeleteFile

        /// <summary>
        /// An ID check comes before the busy check. The card methods call this to drop old images
        /// and accept a 404 reply as already deleted.
        /// </summary>
        public DranoVel_Error DeleteFile(string DeletedFileID)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            // Null or empty IDs are refused here instead of being sent.
            if (DeletedFileID == null || DeletedFileID.Length == 0)
                return new DranoVel_Error("Invalid Parameter - Deleted File ID", ErrorType.SollanoException, (int)PPErrorCode.InvalidParameter);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The REST layer reports a missing file as a WebException, with the HTTP status kept
            // apart from the code.
            DranoVel_Error ppo_Error = RestApiObject.DeleteFileOnOneDrive(Office365AccessToken, DeletedFileID);
            return ppo_Error;
        }

        #endregion

        #region UpLoadFileToOneDrive_Create
        /// <summary>
        /// Public wrapper that only opens an upload session and returns its URL. It checks
        /// RestApiObject.IsBusy, not the upload flag that UpLoadFile uses.
        /// </summary>
        public DranoVel_Error UpLoadFileToOneDrive_Create(string FilePathInWeb, string FileNameInWeb, ref string UpLoadUrl)
        {

            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // The URL comes back through UpLoadUrl for callers that send chunks themselves.
            DranoVel_Error ppo_Error = RestApiObject.UpLoadFileToOneDrive_Create(Office365AccessToken, FilePathInWeb, FileNameInWeb, ref UpLoadUrl);
            return ppo_Error;
        }
        #endregion


        ////以下是Composite介面
        #region InitContact
        Contact InitContact()
        {
            // Gives every field a non-null empty value, so any field the card conversion leaves
            // unset stays empty instead of null when the contact is sent.
            Contact newContact = new Contact();
            newContact.assistantName = "";
            newContact.birthday = "";
            newContact.businessAddress = new Address();
            newContact.businessHomePage = "";
            newContact.businessPhones = new List<string>();
            newContact.categories = new List<string>();
            newContact.changeKey = "";
            newContact.children = new List<string>();
            newContact.companyName = "";
            newContact.createdDateTime = "";
            newContact.department = "";
            newContact.displayName = "";
            newContact.emailAddresses = new List<EmailAddress>();
            newContact.extensions = new List<Extension>();
            newContact.fileAs = "";
            newContact.generation = "";
            newContact.givenName = "";
            newContact.homeAddress = new Address();
            newContact.homePhones = new List<string>();
            newContact.id = "";
            newContact.imAddresses = new List<string>();
            newContact.initials = "";
            newContact.jobTitle = "";
            newContact.lastModifiedDateTime = "";
            newContact.manager = "";
            newContact.middleName = "";
            newContact.mobilePhone = "";
            newContact.nickName = "";
            newContact.officeLocation = "";
            newContact.otherAddress = new Address();
            newContact.parentFolderId = "";
            newContact.personalNotes = "";
            newContact.profession = "";
            newContact.spouseName = "";
            newContact.surname = "";
            newContact.title = "";
            newContact.yomiCompanyName = "";
            newContact.yomiGivenName = "";
            newContact.yomiSurname = "";
            // Each call returns new lists and addresses, so no two contacts share a collection.
            return newContact;
        }
        #endregion
        #region AddCompleteCard(For Composite)
        /// <summary>
        /// WCContactData overload: fills a blank contact from the card, adds it under
        /// ParentFolderID, and sets its photo when one is given. It returns AddContact's result. A
        /// photo failure does not change the returned value.
        /// </summary>
        public DranoVel_Error AddCompleteCard(string ParentFolderID, WCContactData AddedCard, PhotoType PhotoImgType, FileStream PhotoImg, PhotoType FrontImgType, FileStream FrontImg, PhotoType BackImgType, FileStream BackImg, ref WCContactData ResponsedCard)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            Contact newContact = new Contact();
            // This replaces the contact created on the previous line with the blank template.
            newContact = InitContact();
            // A card without a guid gets a new one before conversion, so the converted contact
            // carries an identifier.
            if (AddedCard.data.guid == null || AddedCard.data.guid.Length == 0)
                AddedCard.data.guid = Guid.NewGuid().ToString();

            CompleteCard CompCardTmp = new CompleteCard();
            // Copies the card's data into the blank contact through the ref parameters.
            CompCardTmp.ConvertToOfficeType(ref newContact, ref AddedCard);

            // The same variable is the input and the ref output, so after success newContact holds
            // the server's copy with its id.
            DranoVel_Error ppo_Error = AddContact(ParentFolderID, newContact, ref newContact);
            // Returns before any photo work when the contact could not be created.
            if (ppo_Error.Type != ErrorType.Success)
                return ppo_Error;

            // A photo is set only when a stream is given, it is non-empty, and its type is not
            // NONE.
            if (PhotoImg != null && PhotoImg.Length > 0 && PhotoImgType != PhotoType.NONE)
            {
                // Rewound because SetContactPhoto reads from the stream's current position.
                PhotoImg.Position = 0;
                // Uses the server-assigned id from the AddContact response. The result is not
                // checked.
                SetContactPhoto(newContact.id, PhotoImgType, PhotoImg);
            }

            //把WCOfficeConvert類別轉成JSON格式String
            string jsonStr = JsonConvert.SerializeObject(AddedCard);

            // This is still AddContact's result.
            return ppo_Error;
        }
        #endregion
        #region AddCompleteCard(For Contact)
        /// <summary>
        /// CompleteCard overload, which runs in order: create the contact, set its photo, upload
        /// the front and back images, write the "Sollano_Extension" JSON, then build ResponsedCard
        /// from the server's reply. A failure at any later step returns early, and what earlier
        /// steps created on the server stays there.
        /// </summary>
        public DranoVel_Error AddCompleteCard(string ParentFolderID, CompleteCard AddedCard, PhotoType PhotoImgType, FileStream PhotoImg, PhotoType FrontImgType, FileStream FrontImg, PhotoType BackImgType, FileStream BackImg, ref CompleteCard ResponsedCard)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Blank template filled by the conversion below. newExt starts empty and gains image
            // IDs as uploads succeed.
            Contact newContact = InitContact();
            OfficeExtension newExt = new OfficeExtension();
            // Card_ID names the image files, so one is created when missing. For example, a JPG
            // front image becomes "<Card_ID>_f.jpg".
            if (AddedCard.Card_ID == null || AddedCard.Card_ID.Length == 0)
                AddedCard.Card_ID = Guid.NewGuid().ToString();

            // Splits the card into the contact fields and the extension data that goes into the
            // JSON.
            AddedCard.ConvertToOfficeType(ref newContact, ref newExt);

            // The response replaces newContact, giving it the id used by the photo and the
            // extension calls.
            DranoVel_Error ppo_Error = AddContact(ParentFolderID, newContact, ref newContact);
            // Nothing has been uploaded yet when this returns.
            if (ppo_Error.Type != ErrorType.Success)
                return ppo_Error;

            // Same photo rule as the other overload. The photo result is ignored here too.
            if (PhotoImg != null && PhotoImg.Length > 0 && PhotoImgType != PhotoType.NONE)
            {
                PhotoImg.Position = 0;
                SetContactPhoto(newContact.id, PhotoImgType, PhotoImg);
            }

            // The front image is uploaded only when the stream is present and non-empty and its
            // type is not NONE.
            if (FrontImg != null && FrontImg.Length > 0 && FrontImgType != PhotoType.NONE)
            {
                //2017/11/20 修改為圖片送進來時需是固定型態,故以下圖片型態在外部修改為固定。
                string FrontFileType = ".dat";
                // Picks the file extension from the type. Any type without a case keeps ".dat".
                switch (FrontImgType)
                {
                    case PhotoType.BMP:
                        FrontFileType = ".bmp";
                        break;
                    case PhotoType.GIF:
                        FrontFileType = ".gif";
                        break;
                    case PhotoType.JPG:
                        FrontFileType = ".jpg";
                        break;
                    case PhotoType.PNG:
                        FrontFileType = ".png";
                        break;
                }

                // Rewound because the stream upload reads from the current position while it sends
                // Length as the total.
                FrontImg.Position = 0;
                // Filled by the upload with the new file's id and modification time.
                OneDriveFileInfo FileInfoTmp = new OneDriveFileInfo();
                // A failed upload stops here, so default file info is never written into the
                // extension.
                ppo_Error = UpLoadFile(FolderName, AddedCard.Card_ID + "_f" + FrontFileType, FrontImg, 5242880, ref FileInfoTmp, null);
                // A failed upload ends the method here. The contact and photo already exist on the
                // server.
                if (ppo_Error.Type != ErrorType.Success)
                    return ppo_Error;
                // Stored in the extension so the card readers can later download the front image
                // by this ID.
                newExt.PicField.OneDrive_Front_Pic_ID = FileInfoTmp.id;
                newExt.PicField.OneDrive_Front_Pic_Mdy_Time = FileInfoTmp.lastModifiedDateTime;
            }

            // The back image follows the same rules as the front, with "_b" in the file name.
            if (BackImg != null && BackImg.Length > 0 && BackImgType != PhotoType.NONE)
            {
                //2017/11/20 修改為圖片送進來時需是固定型態,故以下圖片型態在外部修改為固定。
                string BackFileType = ".dat";
                // BMP, GIF, JPG and PNG map to their extensions. Anything else uploads as ".dat".
                switch (BackImgType)
                {
                    case PhotoType.BMP:
                        BackFileType = ".bmp";
                        break;
                    case PhotoType.GIF:
                        BackFileType = ".gif";
                        break;
                    case PhotoType.JPG:
                        BackFileType = ".jpg";
                        break;
                    case PhotoType.PNG:
                        BackFileType = ".png";
                        break;
                }
                // Rewound for the same reason as the front image.
                BackImg.Position = 0;
                // Receives the back image's OneDrive id and modification time from the upload.
                OneDriveFileInfo FileInfoTmp = new OneDriveFileInfo();
                // Uses the same fixed chunk size and no progress callback.
                ppo_Error = UpLoadFile(FolderName, AddedCard.Card_ID + "_b" + BackFileType, BackImg, 5242880, ref FileInfoTmp, null);
                // On failure, the front image, if any, stays uploaded and the extension is not
                // written.
                if (ppo_Error.Type != ErrorType.Success)
                    return ppo_Error;
                // Recorded in the extension for later download and deletion.
                newExt.PicField.OneDrive_Back_Pic_ID = FileInfoTmp.id;
                newExt.PicField.OneDrive_Back_Pic_Mdy_Time = FileInfoTmp.lastModifiedDateTime;
            }


            //3.把WCOfficeConvert類別轉成JSON格式String
            string jsonStr = JsonConvert.SerializeObject(newExt);
            // "Sollano_Extension" must match the name used by GetCompleteCard and
            // DeleteCompleteCard, or they will not find this data.
            Extension tmpExtension = new Extension("Sollano_Extension", jsonStr);

            //4.呼叫通用Extension儲存API
            Extension responseExtension = new Extension();
            // Written under the contact's server id so GetCompleteCard and DeleteCompleteCard can
            // find it through that contact.
            ppo_Error = NewOrUpdateContactExtension(newContact.id, tmpExtension, ref responseExtension);
            // A failure here leaves the contact and images in place without the extension that
            // points to the images.
            if (ppo_Error.Type != ErrorType.Success)
                return ppo_Error;

            //5.轉化Server新增的檔案
            newExt = JsonConvert.DeserializeObject<OfficeExtension>(responseExtension.extensionValue);
            // ResponsedCard is built from the JSON the server sent back, not from the local
            // newExt. A null ResponsedCard is replaced with a new one.
            if (ResponsedCard == null) ResponsedCard = new CompleteCard();
            // Combines the server's contact and the server's extension data into one card.
            ResponsedCard.MergeToCardType(newContact, newExt);
            // The times come from the extension response.
            ResponsedCard.Crt_Time = responseExtension.CreatedTime;
            ResponsedCard.Mdy_Time = responseExtension.LastModifyTime;

            // This is the result of the extension write, the last server call.
            return ppo_Error;
        }
        #endregion

        #region UpdateCompleteCard
        /// <summary>
        /// Updates the contact, then the photo, then each image. An old image is deleted when a new
        /// one is given or its delete flag is set, and the new image is uploaded. Last, the
        /// extension is rewritten with the original created time and the current time as modified
        /// time. Exceptions after the contact update are caught and reported with code -1.
        /// </summary>
        public DranoVel_Error UpdateCompleteCard(CompleteCard UpdatedCard, PhotoType PhotoImgType, FileStream PhotoImg, PhotoType FrontImgType, FileStream FrontImg, bool DeleteFrontImg, PhotoType BackImgType, FileStream BackImg, bool DeleteBackImg, ref CompleteCard ResponsedCard)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            // Blank template plus an empty extension object, filled by the card conversion below.
            Contact newContact = InitContact();
            OfficeExtension newExt = new OfficeExtension();
            // A card without an ID gets a new one, which also gives its images new file names.
            if (UpdatedCard.Card_ID == null || UpdatedCard.Card_ID.Length == 0)
                UpdatedCard.Card_ID = Guid.NewGuid().ToString();

            // The contact's ID comes from this conversion, since UpdateContact has no separate ID
            // parameter.
            UpdatedCard.ConvertToOfficeType(ref newContact, ref newExt);

            // The contact update runs outside the try, so an exception from it reaches the caller.
            DranoVel_Error ppo_Error = UpdateContact(newContact, ref newContact);
            if (ppo_Error.Type != ErrorType.Success)
                return ppo_Error;
            // Everything after the contact update is inside this try and ends in the catch below.
            try
            {
                #region 照片PART
                // The photo is replaced only when a usable stream is given, and its result is not
                // checked.
                if (PhotoImg != null && PhotoImg.Length > 0 && PhotoImgType != PhotoType.NONE)
                {
                    PhotoImg.Position = 0;
                    SetContactPhoto(newContact.id, PhotoImgType, PhotoImg);
                }
                #endregion 

                //20171101 - 修改內容需判斷是否有舊的正面檔案存在,有舊的刪除舊得OneDrive圖檔再新增新的OneDrive圖檔
                if ((FrontImg != null && FrontImg.Length > 0 && FrontImgType != PhotoType.NONE) || DeleteFrontImg)
                {
                    // The old ID is read from the caller's card, not from newExt, because that
                    // card holds what is currently stored.
                    string frontImageID = UpdatedCard.PicField.OneDrive_Front_Pic_ID;
                    if (frontImageID != null && frontImageID.Length > 0)
                    {
                        // Deleting first means a failed upload below leaves the card with no front
                        // image rather than the old one.
                        DranoVel_Error rDranoVel_Error = DeleteFile(frontImageID);
                        if (rDranoVel_Error.Type != ErrorType.Success)
                        {
                            // A protocol error with HTTP 404 means the old front image no longer
                            // exists in OneDrive. That is treated as already deleted, and the update
                            // goes on.
                            if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                            {
                                //OneDriver ID不存在,不處理
                            }
                            else
                            {
                                // Any failure other than a 404 stops the update before the
                                // extension is rewritten.
                                return rDranoVel_Error;
                            }
                        }

                        //刪除該檔案的ID
                        newExt.PicField.OneDrive_Front_Pic_ID = "";
                        // Clears the ID and stamps the local current time. If a new front image
                        // follows, its upload overwrites both values.
                        newExt.PicField.OneDrive_Front_Pic_Mdy_Time = DateTime.Now.ToString();
                    }
                }

                // Runs independently of the delete branch, so the delete flag with no new stream
                // only removes the image.
                if (FrontImg != null && FrontImg.Length > 0 && FrontImgType != PhotoType.NONE)
                {
                    //2017/11/20 修改為圖片送進來時需是固定型態,故以下圖片型態在外部修改為固定。
                    string FrontFileType = ".dat";
                    switch (FrontImgType)
                    {
                        case PhotoType.BMP:
                            FrontFileType = ".bmp";
                            break;
                        case PhotoType.GIF:
                            FrontFileType = ".gif";
                            break;
                        case PhotoType.JPG:
                            FrontFileType = ".jpg";
                            break;
                        case PhotoType.PNG:
                            FrontFileType = ".png";
                            break;
                    }

                    // Rewound before the stream upload, which reads from the current position.
                    FrontImg.Position = 0;
                    OneDriveFileInfo FileInfoTmp = new OneDriveFileInfo();
                    // The name is derived from Card_ID, so a replacement image gets the same name
                    // as the one just deleted.
                    ppo_Error = UpLoadFile(FolderName, UpdatedCard.Card_ID + "_f" + FrontFileType, FrontImg, 5242880, ref FileInfoTmp, null);
                    if (ppo_Error.Type != ErrorType.Success)
                        return ppo_Error;
                    // The new ID and time replace whatever the delete step wrote.
                    newExt.PicField.OneDrive_Front_Pic_ID = FileInfoTmp.id;
                    newExt.PicField.OneDrive_Front_Pic_Mdy_Time = FileInfoTmp.lastModifiedDateTime;
                }

                //20171101 - 修改內容需判斷是否有舊的Back檔案存在,有舊的刪除舊得OneDrive圖檔再新增新的OneDrive圖檔
                if ((BackImg != null && BackImg.Length > 0 && BackImgType != PhotoType.NONE) || DeleteBackImg)
                {
                    // Same replace-or-delete rule for the back image, using the caller's stored
                    // ID.
                    string BackImageID = UpdatedCard.PicField.OneDrive_Back_Pic_ID;
                    if (BackImageID != null && BackImageID.Length > 0)
                    {
                        // DeleteFile refuses an empty ID, which is why the check above comes
                        // first.
                        DranoVel_Error rDranoVel_Error = DeleteFile(BackImageID);
                        if (rDranoVel_Error.Type != ErrorType.Success)
                        {
                            // A protocol error with HTTP 404 here means the old back image is already
                            // missing. The update carries on as if the delete had worked.
                            if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                            {
                                //OneDriver ID不存在,不處理
                            }
                            else
                            {
                                // Stops before the new upload and before the extension write.
                                return rDranoVel_Error;
                            }
                        }

                        //刪除該檔案的ID
                        newExt.PicField.OneDrive_Back_Pic_ID = "";
                        // Cleared and stamped. A following back upload sets both again.
                        newExt.PicField.OneDrive_Back_Pic_Mdy_Time = DateTime.Now.ToString();
                    }
                }

                // Uploads the new back image under "<Card_ID>_b" plus the type's extension.
                if (BackImg != null && BackImg.Length > 0 && BackImgType != PhotoType.NONE)
                {
                    //2017/11/20 修改為圖片送進來時需是固定型態,故以下圖片型態在外部修改為固定。
                    string BackFileType = ".dat";
                    switch (BackImgType)
                    {
                        case PhotoType.BMP:
                            BackFileType = ".bmp";
                            break;
                        case PhotoType.GIF:
                            BackFileType = ".gif";
                            break;
                        case PhotoType.JPG:
                            BackFileType = ".jpg";
                            break;
                        case PhotoType.PNG:
                            BackFileType = ".png";
                            break;
                    }
                    // Rewound before the upload.
                    BackImg.Position = 0;
                    OneDriveFileInfo FileInfoTmp = new OneDriveFileInfo();
                    // A failure returns here. The old back image may already be gone.
                    ppo_Error = UpLoadFile(FolderName, UpdatedCard.Card_ID + "_b" + BackFileType, BackImg, 5242880, ref FileInfoTmp, null);
                    if (ppo_Error.Type != ErrorType.Success)
                        return ppo_Error;
                    // The upload response provides the stored ID and modification time.
                    newExt.PicField.OneDrive_Back_Pic_ID = FileInfoTmp.id;
                    newExt.PicField.OneDrive_Back_Pic_Mdy_Time = FileInfoTmp.lastModifiedDateTime;
                }


                //3.把WCOfficeConvert類別轉成JSON格式String
                string jsonStr = JsonConvert.SerializeObject(newExt);
                // Makes sure the extension value is never null.
                if (jsonStr == null) jsonStr = "";
                Extension tmpExtension = new Extension("Sollano_Extension", jsonStr);
                // The created time is carried over from the card so the rewrite keeps it. Null
                // becomes empty.
                tmpExtension.CreatedTime = UpdatedCard.Crt_Time;
                if (tmpExtension.CreatedTime == null) tmpExtension.CreatedTime = "";
                // The modification time is the local current time in the current culture's format.
                tmpExtension.LastModifyTime = DateTime.Now.ToString();

                //4.呼叫通用Extension儲存API
                Extension responseExtension = new Extension();
                // Rewrites the whole extension under the contact's ID.
                ppo_Error = NewOrUpdateContactExtension(newContact.id, tmpExtension, ref responseExtension);
                if (ppo_Error.Type != ErrorType.Success)
                    return ppo_Error;

                //5.轉化Server新增的檔案
                newExt = JsonConvert.DeserializeObject<OfficeExtension>(responseExtension.extensionValue);
                // A null ResponsedCard is replaced with a new one before merging.
                if (ResponsedCard == null) ResponsedCard = new CompleteCard();
                // Combines the updated contact and the extension data from the reply.
                ResponsedCard.MergeToCardType(newContact, newExt);
                ResponsedCard.Crt_Time = responseExtension.CreatedTime;
                ResponsedCard.Mdy_Time = responseExtension.LastModifyTime;
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the code is always -1 here.
                ppo_Error = new DranoVel_Error(ex.Message, ErrorType.Exception, -1);
            }

            // On success this is the extension write's result.
            return ppo_Error;
        }
        #endregion

        #region GetCompleteCard
        /// <summary>
        /// WCContactData overload that reads one contact by ID, then its extension, photo and front
        /// and back images. A 404 for the extension, photo or an image is treated as absent. All of
        /// it runs inside a try that turns exceptions into an error result.
        /// </summary>
        public DranoVel_Error GetCompleteCard(string Office365ID, ref WCContactData ResponsedCard, ref MemoryStream PhotoImg, ref OneDriveFileInfo FrontImgInfo, ref MemoryStream FrontImg, ref OneDriveFileInfo BackImgInfo, ref MemoryStream BackImg)
        {
            // Default error object. It is replaced by the contact fetch's result before anything
            // else can succeed.
            DranoVel_Error ppo_Error = new DranoVel_Error();
            // The guards are inside the try, so they return their own errors as in the other
            // methods.
            try
            {
                //參數檢查
                if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                    return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

                //有無先執行Init
                if (RestApiObject == null)
                    return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

                //是否忙碌中
                if (RestApiObject.IsBusy() == true)
                    return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

                List<Contact> lisContact = new List<Contact>();
                // Null folder and null field list are passed through, and the contact is found by
                // its ID alone.
                ppo_Error = GetOneContact(null, Office365ID, null, ref lisContact);
                if (ppo_Error.Type != ErrorType.Success)
                {
                    return ppo_Error;
                }
                // Takes the first contact returned. If a successful fetch returned an empty list,
                // this index throws and the catch reports it.
                Contact rContact = lisContact[0];

                //取得聯絡人EXT欄位
                Extension rExt = new Extension();
                // After a 404, rExt stays an empty Extension, and its empty value leads to a
                // default card below.
                DranoVel_Error rDranoVel_Error = GetContactExtension(rContact.id, "Sollano_Extension", ref rExt);
                if (rDranoVel_Error.Type != ErrorType.Success)
                {
                    // Only a protocol error with HTTP 404 is tolerated here. Any other failure is
                    // returned.
                    if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                    {
                        //如果找不到該Extension,表示FillA Mobile未同步,不更動。
                    }
                    else
                    {
                        return rDranoVel_Error;
                    }
                }

                //把回傳的Extension版本與PhoneAppContact版本轉換
                if (ResponsedCard == null) ResponsedCard = new WCContactData();
                // Empty or null when no extension exists.
                string strExt = rExt.extensionValue;
                // Default card used when there is no stored JSON.
                WCContactData rCard = new WCContactData();
                if (strExt != null && strExt.Length > 0)
                {
                    // The stored JSON becomes the card's base data.
                    rCard = JsonConvert.DeserializeObject<WCContactData>(strExt);
                }
                // Newtonsoft returns null for JSON "null". In that case the existing ResponsedCard
                // is kept.
                if (rCard != null) ResponsedCard = rCard;

                // Folds the contact's fields into the card, with rCard passed by reference.
                ResponsedCard.MergeToCardType(rContact, ref rCard);
                // The times come from the extension and are empty when none was found.
                ResponsedCard.data.createTime = rExt.CreatedTime;
                ResponsedCard.data.modifyTime = rExt.LastModifyTime;

                //取得聯絡人照片
                rDranoVel_Error = GetContactPhoto(rContact.id, ref PhotoImg);
                // A 404 means the contact has no photo, and reading continues without one.
                if (rDranoVel_Error.Type != ErrorType.Success)
                {
                    if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                    {
                        //如果找不到該Extension,表示Photo未同步,不更動。
                    }
                    else
                    {
                        return rDranoVel_Error;
                    }
                }

                //取得Front，Back圖片
                if (ResponsedCard.data.OnedriverImages != null)
                {
                    // The image IDs come from the stored card data and are read only when that
                    // section exists.
                    string frontPicID = ResponsedCard.data.OnedriverImages.OneDrive_Front_Pic_ID;
                    string backPicID = ResponsedCard.data.OnedriverImages.OneDrive_Back_Pic_ID;

                    // No download is tried for an empty ID.
                    if (frontPicID != null && frontPicID.Length > 0)
                    {
                        // DownLoadFile reads the stream's Length, so FrontImg must be a non-null
                        // MemoryStream when a front ID exists.
                        rDranoVel_Error = DownLoadFile(frontPicID, ref FrontImgInfo, ref FrontImg, null);
                        if (rDranoVel_Error.Type != ErrorType.Success)
                        {
                            if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                            {
                                //OneDriver ID不存在,不處理
                            }
                            else
                            {
                                return rDranoVel_Error;
                            }
                        }
                    }
                    // The back image follows the same rule and also needs a non-null BackImg
                    // stream.
                    if (backPicID != null && backPicID.Length > 0)
                    {
                        rDranoVel_Error = DownLoadFile(backPicID, ref BackImgInfo, ref BackImg, null);
                        if (rDranoVel_Error.Type != ErrorType.Success)
                        {
                            if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                            {
                                //OneDriver ID不存在,不處理
                            }
                            else
                            {
                                return rDranoVel_Error;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Same Win32Exception mapping as elsewhere, with -1 when none is found.
                int errCode = -1;
                Win32Exception even = ex as Win32Exception;
                if (even == null)
                    even = ex.InnerException as Win32Exception;
                if (even != null)
                {
                    int code = even.ErrorCode;
                    errCode = code;
                }
                else
                {
                    errCode = -1;
                }

                ppo_Error.UpdateInfo(ex.Message, ErrorType.Exception, errCode);
            }

            // On success this is the contact fetch's result. Tolerated 404s from later steps do
            // not change it.
            return ppo_Error;
        }
        /// <summary>
        /// CompleteCard overload with the same steps but no try, so exceptions such as an empty
        /// contact list reach the caller.
        /// </summary>
        public DranoVel_Error GetCompleteCard(string Office365ID, ref CompleteCard ResponsedCard, ref MemoryStream PhotoImg, ref OneDriveFileInfo FrontImgInfo, ref MemoryStream FrontImg, ref OneDriveFileInfo BackImgInfo, ref MemoryStream BackImg)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            List<Contact> lisContact = new List<Contact>();
            // Looks up the contact by ID alone, with no folder and no field list.
            DranoVel_Error ppo_Error = GetOneContact(null, Office365ID, null, ref lisContact);
            if (ppo_Error.Type != ErrorType.Success)
            {
                return ppo_Error;
            }
            // An empty list on a successful fetch throws here, and nothing catches it.
            Contact rContact = lisContact[0];

            //取得聯絡人EXT欄位
            Extension rExt = new Extension();
            // A 404 means the card has no stored extension data. The default rCard is used then.
            DranoVel_Error rDranoVel_Error = GetContactExtension(rContact.id, "Sollano_Extension", ref rExt);
            if (rDranoVel_Error.Type != ErrorType.Success)
            {
                if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                {
                    //如果找不到該Extension,表示FillA Mobile未同步,不更動。
                }
                else
                {
                    return rDranoVel_Error;
                }
            }

            //把回傳的Extension版本與PhoneAppContact版本轉換
            if (ResponsedCard == null) ResponsedCard = new CompleteCard();
            // Empty or null when no extension exists.
            string strExt = rExt.extensionValue;
            // Default extension data, used when the extension is missing or its value is empty.
            OfficeExtension rCard = new OfficeExtension();
            if (strExt != null && strExt.Length > 0)
            {
                // The stored JSON is read as OfficeExtension, the same type the add and update
                // methods serialize.
                rCard = JsonConvert.DeserializeObject<OfficeExtension>(strExt);
            }
            // Combines the contact and the extension data, so PicField gets the stored image IDs.
            ResponsedCard.MergeToCardType(rContact, rCard);
            // The times come from the extension and are empty when none was found.
            ResponsedCard.Crt_Time = rExt.CreatedTime;
            ResponsedCard.Mdy_Time = rExt.LastModifyTime;

            //取得聯絡人照片
            rDranoVel_Error = GetContactPhoto(rContact.id, ref PhotoImg);
            // A 404 here means no photo. Other failures stop before the image downloads.
            if (rDranoVel_Error.Type != ErrorType.Success)
            {
                if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                {
                    //如果找不到該Extension,表示Photo未同步,不更動。
                }
                else
                {
                    return rDranoVel_Error;
                }
            }

            //取得Front，Back圖片
            string frontPicID = ResponsedCard.PicField.OneDrive_Front_Pic_ID;
            string backPicID = ResponsedCard.PicField.OneDrive_Back_Pic_ID;

            // Empty IDs are skipped. A non-empty ID needs a non-null FrontImg stream for
            // DownLoadFile.
            if (frontPicID != null && frontPicID.Length > 0)
            {
                // A 404 means the image was removed from OneDrive. The card is still returned
                // without it.
                rDranoVel_Error = DownLoadFile(frontPicID, ref FrontImgInfo, ref FrontImg, null);
                if (rDranoVel_Error.Type != ErrorType.Success)
                {
                    if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                    {
                        //OneDriver ID不存在,不處理
                    }
                    else
                    {
                        return rDranoVel_Error;
                    }
                }
            }
            // The back image is handled the same way with BackImg.
            if (backPicID != null && backPicID.Length > 0)
            {
                // A 404 is tolerated here as for the front image. Other failures return at once.
                rDranoVel_Error = DownLoadFile(backPicID, ref BackImgInfo, ref BackImg, null);
                if (rDranoVel_Error.Type != ErrorType.Success)
                {
                    if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                    {
                        //OneDriver ID不存在,不處理
                    }
                    else
                    {
                        return rDranoVel_Error;
                    }
                }
            }

            // This is the contact fetch's result once every later step has succeeded or hit a
            // tolerated 404.
            return ppo_Error;
        }
        #endregion

        #region DeleteCompleteCard
        /// <summary>
        /// Deletes the card's front and back images, then its extension, then the contact, and
        /// stops at the first failure other than a 404. Because each step accepts 404 as already
        /// done, running it again after a partial failure can finish the job.
        /// </summary>
        public DranoVel_Error DeleteCompleteCard(CompleteCard DeletedCard)
        {
            //參數檢查
            if (Office365AccessToken == null || Office365AccessToken.Length == 0)
                return new DranoVel_Error("Invalid AccessToken", ErrorType.SollanoException, (int)PPErrorCode.InvalidToken);

            //有無先執行Init
            if (RestApiObject == null)
                return new DranoVel_Error("No Initialization", ErrorType.SollanoException, (int)PPErrorCode.NoInitialization);

            //是否忙碌中
            if (RestApiObject.IsBusy() == true)
                return new DranoVel_Error("Object Is Busying", ErrorType.SollanoException, (int)PPErrorCode.ObjectIsBusing);

            #region 刪除驗證條件
            // The image IDs are read from the caller's card, not from the server.
            string OneDriverIDTmp = DeletedCard.PicField.OneDrive_Front_Pic_ID;

            // A card without a front image skips straight to the back image.
            if (OneDriverIDTmp != null && OneDriverIDTmp.Length > 0)
            {
                // DeleteFile refuses empty IDs, so only stored IDs reach the server.
                DranoVel_Error ppoErr = DeleteFile(OneDriverIDTmp);
                if (ppoErr.Type != ErrorType.Success)
                {
                    if (ppoErr.Type == ErrorType.WebException && ppoErr.Code == (int)System.Net.WebExceptionStatus.ProtocolError && ppoErr.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                    {
                        //本圖片(Front)已從OneDriver中刪除不處理,不影響後續動作
                    }
                    else
                    {
                        return ppoErr;
                    }
                }

                // Clears the ID on the caller's card, so a later attempt skips this image.
                DeletedCard.PicField.OneDrive_Front_Pic_ID = "";
                // Marks the change with the local current time.
                DeletedCard.PicField.OneDrive_Front_Pic_Mdy_Time = DateTime.Now.ToString();
            }

            // The variable is reused for the back image ID.
            OneDriverIDTmp = DeletedCard.PicField.OneDrive_Back_Pic_ID;

            // Empty or null means no back image to delete.
            if (OneDriverIDTmp != null && OneDriverIDTmp.Length > 0)
            {
                // The same rule as the front image: only a protocol error with HTTP 404 is
                // ignored.
                DranoVel_Error ppoErr = DeleteFile(OneDriverIDTmp);
                if (ppoErr.Type != ErrorType.Success)
                {
                    if (ppoErr.Type == ErrorType.WebException && ppoErr.Code == (int)System.Net.WebExceptionStatus.ProtocolError && ppoErr.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                    {
                        //本圖片(Back)已從OneDriver中刪除不處理,不影響後續動作
                    }
                    else
                    {
                        return ppoErr;
                    }
                }

                // Cleared on the caller's card after the back image is deleted or found missing.
                DeletedCard.PicField.OneDrive_Back_Pic_ID = "";
                DeletedCard.PicField.OneDrive_Back_Pic_Mdy_Time = DateTime.Now.ToString();
            }

            #endregion

            //刪除聯絡人額外欄位
            DranoVel_Error rDranoVel_Error = DeleteContactExtension(DeletedCard.Office365ContactID, "Sollano_Extension");
            // DeleteContactExtension addresses the extension through the contact ID, so this step
            // has to run while the contact still exists.
            if (rDranoVel_Error.Type != ErrorType.Success)
            {
                if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                {
                    //本聯絡人額外欄位已不存在不處理,不影響後續動作
                }
                else
                {
                    return rDranoVel_Error;
                }
            }

            //刪除聯絡人(需擺最後一個刪除API)
            rDranoVel_Error = DeleteContact(DeletedCard.Office365ContactID);
            // A 404 here means the contact is already gone, which still counts as deleted.
            if (rDranoVel_Error.Type != ErrorType.Success)
            {
                if (rDranoVel_Error.Type == ErrorType.WebException && rDranoVel_Error.Code == (int)System.Net.WebExceptionStatus.ProtocolError && rDranoVel_Error.StatusCode_ForWebException == (int)HttpStatusCode.NotFound)
                {
                    //本聯絡人已從OneDriver中刪除不處理,不影響後續動作
                }
                else
                {
                    return rDranoVel_Error;
                }
            }
            // A fresh success is returned instead of the last call's result, so tolerated 404s end
            // as success.
            return new DranoVel_Error("", ErrorType.Success);
        }
        #endregion
    }
}
