/*
 * Exchanges and refreshes OAuth tokens at the sign-in service, then calls Microsoft Graph over
 * synchronous HttpWebRequest to read the signed-in user, manage contact folders, contacts, contact
 * photos and open extensions, and move files to and from OneDrive. Each Graph method builds an
 * address from GraphRoot, adds the caller's bearer token, sends, accepts one expected status code
 * and deserializes the JSON reply into the model object handed back through a ref or out
 * parameter. Failures inside a Graph call are folded into a returned DranoVel_Error: a
 * WebException gives its WebExceptionStatus and, for HTTP errors, the status code, and any other
 * exception gives a Win32 error code or -1. Listings are paged by passing the returned next link
 * back into the same method. A large upload is a session-creation call, then one PUT per chunk, or
 * a DELETE to cancel the session. While a call runs, its request sits in an instance field so that
 * Abort on another thread can cancel it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows;

using System.Web;                    //HttpUtility
using System.ComponentModel;         //Win32Exception
using System.Security.Cryptography.X509Certificates;
using System.Configuration;

namespace QuasaNo
{
    /// <summary>
    /// Wraps Graph and sign-in endpoints with HttpWebRequest. Every public call except logout and
    /// the two token calls returns a DranoVel_Error record instead of throwing. One instance keeps
    /// five request fields so that Abort can cancel whatever is in flight. Each call sets one of
    /// these fields before it sends and sets it back to null when it finishes. Calls that share a
    /// field should therefore not overlap on one instance, because the second call would overwrite
    /// the first call's handle.
    /// </summary>
    class MicrosoftGraphRestAPI
    {
        // =========================================================================================
        // Private Members
        // =========================================================================================
        #region Private Members
        private HttpWebRequest Request = null;
        /// <summary>
        /// Holds the request of GetContactList only, so a contact page fetch can be cancelled by
        /// Abort and cannot overwrite, or be overwritten by, a single-item call that uses the
        /// general Request field.
        /// </summary>
        private HttpWebRequest AllContactRequest = null;
        /// <summary>
        /// Holds the request of GetFolderList only. Like the other request fields it is set just
        /// before sending and cleared to null after the method has recorded its result.
        /// </summary>
        private HttpWebRequest AllFolderRequest = null;
        /// <summary>
        /// Shared by UpLoadFileToOneDrive_Create and UpLoadFileToOneDrive_Upload. A session can be
        /// created and its chunks sent one after another, but those two calls must not run at the
        /// same time on one instance.
        /// </summary>
        private HttpWebRequest UploadLargeFileRequest = null;
        /// <summary>
        /// Shared by GetFileList, GetFileInfoFromOneDrive and DownLoadFileFromOneDrive, so Abort on
        /// this field cancels whichever of them set it last.
        /// </summary>
        private HttpWebRequest DownloadFileRequest = null;

        // The address roots of the sign-in service and of Graph. The program's configuration
        // (appSettings "LoginRoot" and "GraphRoot") can point them at another machine.
        internal static readonly string LoginRoot = ConfigurationManager.AppSettings["LoginRoot"] ?? "https://login.microsoftonline.com";
        internal static readonly string GraphRoot = ConfigurationManager.AppSettings["GraphRoot"] ?? "https://graph.microsoft.com";
        #endregion

        // =========================================================================================
        // Public Members
        // =========================================================================================
        #region Public Members
        public bool IsBusy()
        {
            // Only the general Request field is checked. A call that is busy on AllContactRequest,
            // AllFolderRequest, UploadLargeFileRequest or DownloadFileRequest still gives false
            // here. Request is non-null from just before a call sends until that call's cleanup
            // after its catch blocks.
            if (Request != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Cancels every field that is non-null when the call is made. A thread blocked in
        /// GetResponse or in a body read on that request then gets a WebException with status
        /// RequestCanceled, which its method records in the returned DranoVel_Error before clearing
        /// its own field; Abort itself clears nothing. The token and logout calls,
        /// UpLoadFileToOneDrive_Abort and the two test calls use local requests, so Abort cannot
        /// reach them.
        /// </summary>
        public void Abort()
        {
            if (Request != null)
            {
                Request.Abort();
            }

            if (AllFolderRequest != null)
            {
                AllFolderRequest.Abort();
            }

            if (AllContactRequest != null)
            {
                AllContactRequest.Abort();
            }

            if (UploadLargeFileRequest != null)
            {
                UploadLargeFileRequest.Abort();
            }

            if (DownloadFileRequest != null)
            {
                DownloadFileRequest.Abort();
            }
        }

        /// <summary>
        /// Unlike the Graph calls, this call and the two token calls let exceptions escape. Callers
        /// must catch WebException themselves and will get no DranoVel_Error from them.
        /// </summary>
        public string logout(string redirect_uri)
        {
            // Stays empty only if the reply body is empty; on any failure nothing is returned
            // because the exception propagates.
            string ResponseBody = "";
            HttpWebRequest NewRequest = null;
            try
            {
                string url = LoginRoot + "/common/oauth2/v2.0/logoutsession";
                NewRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                NewRequest.Method = "GET";
                NewRequest.ContentType = "application/x-www-form-urlencoded";
                // Timeout bounds the wait for the response and ReadWriteTimeout bounds each read
                // or write on the streams, both 30000 ms, which is 30 seconds.
                NewRequest.Timeout = 30000;
                NewRequest.ReadWriteTimeout = 30000;

                // Any 4xx or 5xx reply makes GetResponse throw a WebException with status
                // ProtocolError and the response attached, so the caller can read the HTTP status
                // from e.Response after the rethrow below.
                HttpWebResponse response = (HttpWebResponse)NewRequest.GetResponse();
                // Because HTTP errors have already thrown, this check only turns other non-200
                // replies that got this far, such as 204, into an exception.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                ResponseBody = serverResponse;
                response.Close();
            }
            catch (WebException e)
            {
                // Both catch blocks hand the same exception object on to the caller, so callers
                // see the types the request produced, not a wrapper.
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Runs on success and failure alike; NewRequest is null here only when Create
                // itself threw.
                if (NewRequest != null)
                {
                    NewRequest.KeepAlive = false;
                }
            }

            return ResponseBody;
        }


        #region GetAccessToken
        /// <summary>
        /// Exchanges an authorization code for tokens at the token endpoint and returns the JSON
        /// reply as text, so reading the access and refresh tokens out of it is left to the caller.
        /// Failures throw instead of returning a record.
        /// </summary>
        public string GetAccessToken(string AuthCode, string apiKey, string apiSecret, string redirect_uri)
        {
            string ResponseBody = "";
            HttpWebRequest NewRequest = null;
            try
            {
                string url = LoginRoot + "/common/oauth2/v2.0/token";
                NewRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                NewRequest.Method = "POST";
                NewRequest.ContentType = "application/x-www-form-urlencoded";
                NewRequest.Timeout = 30000;
                NewRequest.ReadWriteTimeout = 30000;
                string formData = 
                        "client_id=" + apiKey 
                        + "&scope=openid offline_access Contacts.ReadWrite User.ReadWrite Files.ReadWrite.All&code=" + AuthCode 
                        + "&redirect_uri="+ HttpUtility.UrlEncode(redirect_uri)
                        + "&grant_type=authorization_code&client_secret=" + apiSecret;
           
                // ContentLength must be the UTF-8 byte count, not the string length, and must be
                // set before GetRequestStream, because a non-ASCII character takes more than one
                // byte.
                byte[] ByteArray = Encoding.UTF8.GetBytes(formData);
                NewRequest.ContentLength = ByteArray.Length;
                Stream requestStream = NewRequest.GetRequestStream();
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                // The request stream has to be closed after the full body is written before
                // GetResponse can complete the request.
                HttpWebResponse response = (HttpWebResponse)NewRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                ResponseBody = serverResponse;
                response.Close();
            }
            catch (WebException e)
            {
                throw e;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (NewRequest != null)
                {
                    NewRequest.KeepAlive = false;
                }
            }

            return ResponseBody;
        }
        #endregion

        #region RefreshAccessToken
        /// <summary>
        /// Trades a stored refresh token for a new token set at the same endpoint as
        /// GetAccessToken. The request differs only in grant_type and in sending refresh_token in
        /// place of code; the reply JSON is returned as text and failures throw.
        /// </summary>
        public string RefreshAccessToken(string NeedRefreshAccessToken, string apiKey, string apiSecret, string redirect_uri)
        {
            string ResponseBody = "";
            HttpWebRequest NewRequest = null;
            try
            {
                string url = LoginRoot + "/common/oauth2/v2.0/token";
                NewRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                NewRequest.Method = "POST";
                NewRequest.ContentType = "application/x-www-form-urlencoded";
                NewRequest.Timeout = 30000;
                NewRequest.ReadWriteTimeout = 30000;
                // Same form layout as in GetAccessToken with the refresh token in place of the
                // code; the same scope list is requested again, and only redirect_uri is
                // URL-encoded.
                string formData =
                        "client_id=" + apiKey
                        + "&scope=openid offline_access Contacts.ReadWrite User.ReadWrite Files.ReadWrite.All&refresh_token=" + NeedRefreshAccessToken
                        + "&redirect_uri=" + HttpUtility.UrlEncode(redirect_uri)
                        + "&grant_type=refresh_token&client_secret=" + apiSecret;

                byte[] ByteArray = Encoding.UTF8.GetBytes(formData);
                NewRequest.ContentLength = ByteArray.Length;
                Stream requestStream = NewRequest.GetRequestStream();
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                // An HTTP error from the token endpoint surfaces here as a WebException that the
                // catch below passes on unchanged.
                HttpWebResponse response = (HttpWebResponse)NewRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                ResponseBody = serverResponse;
                response.Close();
            }
            catch (WebException e)
            {
                throw e;
            }catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (NewRequest != null)
                {
                    NewRequest.KeepAlive = false;
                }
            }

            return ResponseBody;
        }
        #endregion

        #region GetUserPhoto
        /// <summary>
        /// Streams the signed-in user's photo from the beta endpoint into DownloadFileStream. The
        /// caller must create the stream, because a null one makes the first Write throw, which
        /// lands in the general catch. Bytes are written at the stream's current position and the
        /// position is left at the end, so the caller has to rewind before reading; GetContactPhoto
        /// handles both of these differently.
        /// </summary>
        public DranoVel_Error GetUserPhoto(string AccessToken, ref MemoryStream DownloadFileStream)
        {
            // Starts as a success record and is changed only in the catch blocks, so a call that
            // gets through the try unchanged reports success.
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/beta/me/photo/$value";

                // Stored in the shared Request field, so IsBusy reports true and Abort can cancel
                // it until the cleanup after the catch blocks. WebRequest.Create returns an
                // HttpWebRequest for http and https addresses only; a root configured with another
                // scheme would fail this cast, and the general catch would record that failure.
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);
                Request.ContentType = "image/jpg";

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();

                // Copies in 1024-byte blocks until Read returns 0 at the end of the body. A
                // 3000-byte photo takes three reads of 1024, 1024 and 952 bytes.
                int Length = 1024;
                byte[] buffer = new byte[Length];

                int bytesRead = 0;


                while ((bytesRead = responseStream.Read(buffer, 0, Length)) > 0)
                    DownloadFileStream.Write(buffer, 0, bytesRead);

                responseStream.Close();
                response.Close();
            }
            catch (WebException e)
            {
                // ErrorCode stays 0 unless the server replied with an HTTP error. In that case the
                // response is attached and its status, such as 401 or 404, is kept as the HTTP
                // code.
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                // The record receives the message, the WebExceptionStatus as an int and the HTTP
                // status. A request cancelled by Abort arrives here with status RequestCanceled
                // and no response. The exception thrown by this method's own status check carries
                // status UnknownError and HTTP code 0.
                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                // Any other exception, for example from JSON parsing or a stream, is recorded with
                // code -1 unless it or its direct inner exception is a Win32Exception.
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    // ErrorCode here is the HRESULT inherited from ExternalException, not
                    // NativeErrorCode.
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            // Reached after success and after either catch, because neither catch rethrows.
            // Clearing the field makes IsBusy false again and keeps a later Abort from touching a
            // finished request.
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion

        #region GetUserInformation
        /// <summary>
        /// Reads the signed-in user's profile from /v1.0/me and deserializes it into UserInfo. It
        /// fetches the same address as GetUserInfo but fills a different model, sets an explicit
        /// Timeout and also writes failure messages to the console.
        /// </summary>
        public DranoVel_Error GetLoginUserInformation(string AccessToken, ref UserInformation UserInfo)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me";
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                // 100000 ms is 100 seconds to wait for the response, the same as HttpWebRequest's
                // default.
                Request.Timeout = 100000;
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                // JSON properties that UserInformation lacks are skipped, and missing ones keep
                // their defaults. UserInfo is replaced only after the whole body has been read.
                UserInfo = JsonConvert.DeserializeObject<UserInformation>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;
                
                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }
                // Writes only the message, not the HTTP status; the status reaches the caller
                // through the returned record.
                Console.WriteLine(e.Message);

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
                Console.WriteLine(e.Message);

            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region GetFolderList  //get folder list by orderby
        /// <summary>
        /// Fetches one page of the user's contact folders and appends it to FolderList. NextLink
        /// works in both directions: pass an empty or null value for the first page, or the link
        /// returned by the previous call for the next page. The method then sets NextLink to the
        /// link that the reply carries.
        /// </summary>
        public DranoVel_Error GetFolderList(string AccessToken, string OrderBy, ref List<ContactsFolder> FolderList, ref string NextLink)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            // The incoming link is saved and the out value is reset before anything can fail. A
            // call that fails before the reply is read therefore hands back an empty NextLink, and
            // a paging loop that runs while NextLink is non-empty stops.
            string NeedRequestNextLink = NextLink;
            NextLink = "";

            try
            {
                string url = GraphRoot + "/v1.0/me/contactFolders";
                
                // A next link is a complete address with its own query, so OrderBy is ignored on
                // later pages. A first page with OrderBy "displayName" gives GraphRoot +
                // "/v1.0/me/contactFolders?$orderby=displayName", with OrderBy inserted unencoded.
                if (NeedRequestNextLink != null && NeedRequestNextLink.Length > 0)
                {
                    url = NeedRequestNextLink;
                }
                else
                {
                    if(OrderBy!=null && OrderBy.Length > 0)
                    {
                        url += "?$orderby=" + OrderBy;
                    }
                }

                // Uses AllFolderRequest rather than Request, so a folder listing can run beside a
                // single-item call and still be cancelled by Abort.
                AllFolderRequest = (HttpWebRequest)WebRequest.Create(url);
                AllFolderRequest.Method = "GET";
                AllFolderRequest.PreAuthenticate = true;
                AllFolderRequest.Accept = "application/json";
                AllFolderRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)AllFolderRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                OfficeContactsFolder ret = JsonConvert.DeserializeObject<OfficeContactsFolder>(serverResponse);

                // Appended, not replaced, so the list grows page by page across calls. A reply
                // without a folder array makes AddRange throw ArgumentNullException, which the
                // general catch records.
                FolderList.AddRange(ret.folderList);
                // Holds whatever next link the reply carried. When the reply has none, the
                // property keeps the model's default value and the caller takes that as the end of
                // the listing.
                NextLink = ret.NextLink;

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                // A failed page leaves FolderList holding whatever earlier pages added, so the
                // caller decides whether to keep or drop that partial result.
                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }

            if (AllFolderRequest != null)
            {
                AllFolderRequest.KeepAlive = false;
                AllFolderRequest = null;
            }
            return errorInfo;
        }

        #endregion

        #region GetOneFolder
        /// <summary>
        /// Fetches one contact folder by id and appends it to FolderList. An empty or null FolderID
        /// is refused before any request with ErrorType.SollanoException and code 1.
        /// </summary>
        public DranoVel_Error GetOneFolder(string AccessToken, string FolderID, ref List<ContactsFolder> FolderList)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            if (FolderID == null || FolderID.Length == 0)
            {
                // No request is made and no field is touched on this path, so IsBusy and Abort are
                // unaffected.
                errorInfo.UpdateInfo("Invalid Parameter", ErrorType.SollanoException, 1);
                return errorInfo;
            }

            try
            {
                string url = GraphRoot + "/v1.0/me/contactFolders";
                if (FolderID != null && FolderID.Length > 0)
                {
                    // With FolderID "F1" the address is GraphRoot + "/v1.0/me/contactFolders/F1".
                    // The id is inserted without URL encoding, so it must already be a path-safe
                    // value.
                    url += "/"+ FolderID;
                }

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.PreAuthenticate = true;
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                if (FolderID != null && FolderID.Length > 0)
                {
                    // The reply is a single folder object, so it is added as one element.
                    ContactsFolder retContactsFolder = JsonConvert.DeserializeObject<ContactsFolder>(serverResponse);
                    FolderList.Add(retContactsFolder);
                }
                else
                {
                    OfficeContactsFolder ret = JsonConvert.DeserializeObject<OfficeContactsFolder>(serverResponse);
                    FolderList.AddRange(ret.folderList);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region GetContactList   //get contact list by folderId query filter
        /// <summary>
        /// Fetches one page of contacts, either from the default collection or from one folder,
        /// optionally sorted and limited to chosen properties, and appends it to contactList.
        /// NextLink is saved, reset and returned exactly as in GetFolderList, and a next link
        /// overrides FolderID, OrderBy and PartialData.
        /// </summary>
        public DranoVel_Error GetContactList(string AccessToken, string FolderID, string OrderBy, List<string> PartialData, ref List<Contact> contactList, ref string NextLink)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            // Saved and cleared first, so a failed page hands back an empty NextLink and a paging
            // loop stops.
            string NeedRequestNextLink = NextLink;
            NextLink = "";

            try
            {
                string url = GraphRoot + "/v1.0/me/contacts";
                if (NeedRequestNextLink != null && NeedRequestNextLink.Length > 0)
                {
                    url = NeedRequestNextLink;
                }
                else
                {
                    // A folder id switches the address to that folder's own contacts collection,
                    // written here with the lowercase path segment "contactfolders".
                    if (FolderID != null && FolderID.Length > 0)
                    {
                        url = GraphRoot + "/v1.0/me/contactfolders/" + FolderID + "/contacts";
                    }

                    // OrderBy opens the query with '?', and the $select part then joins it with
                    // '&' or opens the query itself. FolderID "F1", OrderBy "displayName" and
                    // PartialData ["givenName","surname"] give GraphRoot +
                    // "/v1.0/me/contactfolders/F1/contacts?$orderby=displayName&$select=givenName,surname".
                    // Without OrderBy the address ends in "/contacts?$select=givenName,surname".
                    if (OrderBy != null && OrderBy.Length > 0)
                    {
                        url += "?$orderby=" +OrderBy;
                    }

                    if (PartialData != null && PartialData.Count > 0)
                    {
                        if (OrderBy != null && OrderBy.Length > 0)
                            url += "&$select=";
                        else
                            url += "?$select=";

                        // Joins the names with commas and no trailing comma: for three names a
                        // comma follows indexes 0 and 1 only, and a single name gets none.
                        for (int i = 0; i < PartialData.Count; i++)
                        {
                            url += PartialData[i];
                            if (i < PartialData.Count - 1)
                            {
                                url += ",";
                            }
                        }
                    }
                }

                // Uses AllContactRequest, so a contact page can be in flight while Request serves
                // another call on the same instance.
                AllContactRequest = (HttpWebRequest)WebRequest.Create(url);
                AllContactRequest.Method = "GET";
                AllContactRequest.PreAuthenticate = true;
                AllContactRequest.Accept = "application/json";
                AllContactRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)AllContactRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                OfficeContacts ret = JsonConvert.DeserializeObject<OfficeContacts>(serverResponse);

                // Contacts from every page collect in the caller's list, because the method never
                // clears it. A reply without a contact array throws here and is recorded by the
                // general catch.
                contactList.AddRange(ret.contactList);
                NextLink = ret.NextLink;

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                // A failed page leaves the contacts from earlier pages in contactList and NextLink
                // empty.
                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (AllContactRequest != null)
            {
                AllContactRequest.KeepAlive = false;
                AllContactRequest = null;
            }

            return errorInfo;
        }
        #endregion

        #region GetOneContact   //get One Contact by contact id
        /// <summary>
        /// Fetches one contact by id, from the default collection or through a folder, and appends
        /// it to contactList. An empty or null ContactID is refused with SollanoException code 1
        /// before any request is made.
        /// </summary>
        public DranoVel_Error GetOneContact(string AccessToken, string FolderID, string ContactID, List<string> PartialData, ref List<Contact> contactList)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            if (ContactID == null || ContactID.Length == 0)
            {
                errorInfo.UpdateInfo("Invalid Parameter", ErrorType.SollanoException, 1);
                return errorInfo;
            }

            try
            {
                string url = GraphRoot + "/v1.0/me/contacts";
                if (FolderID != null && FolderID.Length > 0)
                {
                    url = GraphRoot + "/v1.0/me/contactfolders/" + FolderID + "/contacts";
                }

                if (ContactID != null && ContactID.Length > 0)
                {
                    url += "/" + ContactID;
                }

                // Here $select follows a "/" after the id. ContactID "C1" with PartialData
                // ["givenName","mobilePhone"] gives GraphRoot +
                // "/v1.0/me/contacts/C1/?$select=givenName,mobilePhone".
                if (PartialData != null && PartialData.Count > 0)
                {
                    url += "/?$select=";
                    for (int i = 0; i < PartialData.Count; i++)
                    {
                        url += PartialData[i];
                        if (i < PartialData.Count - 1)
                        {
                            url += ",";
                        }
                    }
                }

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.PreAuthenticate = true;
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                if (ContactID != null && ContactID.Length > 0)
                {
                    // The reply is one contact object, added as a single element.
                    Contact retContact = JsonConvert.DeserializeObject<Contact>(serverResponse);
                    contactList.Add(retContact);
                }
                else
                {
                    OfficeContacts ret = JsonConvert.DeserializeObject<OfficeContacts>(serverResponse);
                    contactList.AddRange(ret.contactList);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion

        #region GetContactPolicy
        /// <summary>
        /// Probes whether the contacts collection can be read by asking for at most one contact.
        /// IsContactPolicy is true only when the probe gets a 200 reply; the returned record tells
        /// an HTTP refusal apart from a network or other failure.
        /// </summary>
        public DranoVel_Error GetContactPolicy(string AccessToken, out bool IsContactPolicy)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            // Assigned before the try because an out parameter must be set on every path,
            // including both catches.
            IsContactPolicy = false;

            try
            {
                // $top=1 keeps the reply small. The body is never read, because only the status
                // decides the result.
                string url = GraphRoot + "/v1.0/me/contacts?$top=1";
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.PreAuthenticate = true;
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                // Unlike the other calls, a non-200 success reply is not thrown here. It only
                // leaves IsContactPolicy false, while the record still reports success.
                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    IsContactPolicy = false;
                }
                else
                {
                    IsContactPolicy = true;
                }
                
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                // An HTTP error such as 401 or 403 ends up here with IsContactPolicy still false
                // and the HTTP status in the record, so the caller can tell a refusal from a
                // connection failure by ErrorType and code.
                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion

        #region AddFolder
        /// <summary>
        /// Creates a contact folder, either at top level or under ParentFolderID, and returns the
        /// created folder through AddedFolder. Only 201 Created counts as success.
        /// </summary>
        public DranoVel_Error AddFolder(string AccessToken, string ParentFolderID, string FolderName, ref ContactsFolder AddedFolder)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/contactFolders";
                // A non-empty ParentFolderID "P1" posts to GraphRoot +
                // "/v1.0/me/contactFolders/P1/childFolders"; otherwise the folder is created in
                // the top-level collection.
                if (ParentFolderID != null && ParentFolderID.Length > 0)
                {
                    url += "/" + ParentFolderID + "/childFolders";
                }
                //設定request
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "POST";
                Request.ContentType = "application/json";                                  
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                // Building the body as a JObject and serializing it escapes FolderName, so a name
                // containing quotes or backslashes still gives valid JSON. With "P1" the body is
                // {"displayName":"Name","parentFolderId":"P1"}.
                JObject json = new JObject();               
                
                json.Add("displayName", FolderName);        
                if (ParentFolderID != null)
                {                    
                    json.Add("parentFolderId", ParentFolderID);             
                }
         
                string dataS = JsonConvert.SerializeObject(json);       //{"displayName":"777788"}

                byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(dataS);       //轉成UFT8 bytes
                // Must be set before GetRequestStream, because HttpWebRequest refuses
                // ContentLength changes once the request has started.
                Request.ContentLength = ByteArray.Length;                                             //設定傳送Parameter長度
       
                Stream requestStream = Request.GetRequestStream();                                  //負責將資訊寫入request stream中，回給receiver
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                // Creation answers 201, so even a 200 reply is recorded as a failure with HTTP
                // code 0.
                if (response.StatusCode != HttpStatusCode.Created)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();               //回應的信息,必須讀回以完成交易
                StreamReader readStream = new StreamReader(responseStream);         //讀取器
                String serverResponse = readStream.ReadToEnd();                     //讀取到stream未端
                responseStream.Close();

                // AddedFolder is replaced by the folder object the server returned; on failure the
                // caller's value is left as it was.
                AddedFolder = JsonConvert.DeserializeObject<ContactsFolder>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region UpdateFolder
        /// <summary>
        /// Renames or moves a contact folder with PATCH and returns the folder as the server now
        /// holds it. UpdatedFolderID goes into the path unencoded and unchecked, and only 200
        /// counts as success.
        /// </summary>
        public DranoVel_Error UpdateFolder(string AccessToken, string UpdatedFolderID, string NewParentFolderID, string NewFolderName, ref ContactsFolder UpdatedFolder)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            try
            {
                string url = GraphRoot + "/v1.0/me/contactFolders/" + UpdatedFolderID;
                //設定request
                Request = (HttpWebRequest)WebRequest.Create(url);
                // HttpWebRequest accepts PATCH as a method string. The body always carries
                // displayName and carries parentFolderId only when one is given.
                Request.Method = "PATCH";
                Request.ContentType = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                JObject json = new JObject();

                json.Add("displayName", NewFolderName);
                // A null NewParentFolderID leaves parentFolderId out of the PATCH body.
                if (NewParentFolderID != null)
                {
                    json.Add("parentFolderId", NewParentFolderID);
                }

                string dataS = JsonConvert.SerializeObject(json);       //{"displayName":"777788"}

                byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(dataS);       //轉成UFT8 bytes
                Request.ContentLength = ByteArray.Length;                                             //設定傳送Parameter長度

                Stream requestStream = Request.GetRequestStream();                                  //負責將資訊寫入request stream中，回給receiver
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                // An HTTP error such as 404 for an unknown folder id has already thrown inside
                // GetResponse and is recorded with its status by the WebException catch.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();               //回應的信息,必須讀回以完成交易
                StreamReader readStream = new StreamReader(responseStream);         //讀取器
                String serverResponse = readStream.ReadToEnd();                     //讀取到stream未端
                responseStream.Close();

                UpdatedFolder = JsonConvert.DeserializeObject<ContactsFolder>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region DeleteFolder
        /// <summary>
        /// Deletes a contact folder by id. 204 No Content is the only accepted status, and no body
        /// is read.
        /// </summary>
        public DranoVel_Error DeleteFolder(string AccessToken, string DeletedFolderID)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            try
            {
                string url = GraphRoot + "/v1.0/me/contactFolders/" + DeletedFolderID;
                //設定request
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "DELETE";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);


                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                // A 200 reply would still be recorded as a failure here, because only NoContent
                // passes.
                if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region AddContact
        /// <summary>
        /// Creates a contact in the default collection or in FolderID and returns the contact
        /// object the server sends back through ResponsedContact. Only 201 counts as success.
        /// </summary>
        public DranoVel_Error AddContact(string AccessToken, string FolderID, Contact AddedContact, ref Contact ResponsedContact)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/contacts";
                if (FolderID != null && FolderID.Length > 0)
                {
                    url = GraphRoot + "/v1.0/me/contactfolders/" + FolderID + "/contacts";
                }
                //設定request
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "POST";
                Request.ContentType = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                // The body is the JSON of a WritableContact built from AddedContact, not of the
                // Contact itself, so the fields sent are whatever that type serializes.
                WritableContact writeableContact = new WritableContact(AddedContact);
                string dataS = JsonConvert.SerializeObject(writeableContact);       //{"displayName":"777788"}

                byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(dataS);       //轉成UFT8 bytes
                Request.ContentLength = ByteArray.Length;                                             //設定傳送Parameter長度

                Stream requestStream = Request.GetRequestStream();                                  //負責將資訊寫入request stream中，回給receiver
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.Created)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();               //回應的信息,必須讀回以完成交易
                StreamReader readStream = new StreamReader(responseStream);         //讀取器
                String serverResponse = readStream.ReadToEnd();                     //讀取到stream未端
                responseStream.Close();
                
                // ResponsedContact is replaced only on success; on failure the caller's value is
                // left untouched.
                ResponsedContact = JsonConvert.DeserializeObject<Contact>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region SetContactPhote
        /// <summary>
        /// Uploads PhotoStream as the photo of one contact with PUT; only 200 counts as success.
        /// </summary>
        public DranoVel_Error SetContactPhoto(string AccessToken, string ContactID, PhotoType phototype, FileStream PhotoStream)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + ContactID + "/photo/$value";

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "PUT";
                // The content type follows phototype, and any other value leaves ContentType unset
                // so the bytes are sent without one.
                switch (phototype)
                {
                    case PhotoType.JPG:
                        Request.ContentType = "image/jpg";
                        break;
                    case PhotoType.PNG:
                        Request.ContentType = "image/png";
                        break;
                    case PhotoType.GIF:
                        Request.ContentType = "image/gif";
                        break;
                    case PhotoType.BMP:
                        Request.ContentType = "image/bmp";
                        break;
                    default:
                        break;
                }
               
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);
                
                // No ContentLength is set, so HttpWebRequest buffers the whole body (write-stream
                // buffering is on by default) and sends its length once GetResponse is called.
                Stream requestStream = Request.GetRequestStream();

                byte[] buffer = new Byte[1024];
                int bytesRead = 0;
                // Copies from PhotoStream's current position in 1024-byte blocks, so a stream
                // already read to its end sends an empty body. The stream is neither rewound nor
                // closed here, so disposing it stays with the caller.
                while ((bytesRead = PhotoStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    requestStream.Write(buffer, 0, bytesRead);
                }


                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                // A reply other than 200 that did not already throw is recorded with status
                // UnknownError and HTTP code 0.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion

        #region GetContactPhoto
        /// <summary>
        /// Downloads a contact's photo into PhotoMemoryStream and creates the stream when the
        /// caller passes null, which is why the parameter is ref. The stream comes back rewound to
        /// position 0.
        /// </summary>
        public DranoVel_Error GetContactPhoto(string AccessToken, string ContactID, ref MemoryStream PhotoMemoryStream)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + ContactID + "/photo/$value"; 
           
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
             
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);
               

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                byte[] buffer = new Byte[1024];
                // Lets a caller pass null and receive a new stream through the ref parameter.
                if (PhotoMemoryStream == null)
                    PhotoMemoryStream = new MemoryStream();

                int bytesRead = 0;
                while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    PhotoMemoryStream.Write(buffer, 0, bytesRead);
                }
                   
                // Rewinding lets the caller read or display the photo at once. A passed-in stream
                // that already held data gets the new bytes written at its old position, and the
                // rewind then exposes the earlier content too, so pass null or an empty stream.
                PhotoMemoryStream.Position = 0;     //最後再將MemoryStream的position設回至0 
                
                responseStream.Close();

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion


        #region UpdateContact
        /// <summary>
        /// Sends the writable fields of UpdatedContact as a PATCH to the contact named by its id
        /// and returns the server's copy through ResponsedContact. Only 200 counts as success.
        /// </summary>
        public DranoVel_Error UpdateContact(string AccessToken, Contact UpdatedContact, ref Contact ResponsedContact)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            // Both checks run before any request and before Request is set, so a refused call
            // returns SollanoException code 1 with IsBusy unaffected.
            if (UpdatedContact == null)
            {
                errorInfo.UpdateInfo("Invalid Parameter", ErrorType.SollanoException, 1);
                return errorInfo;
            }
            if (UpdatedContact.id == null)
            {
                errorInfo.UpdateInfo("Invalid Parameter", ErrorType.SollanoException, 1);
                return errorInfo;
            }

            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + UpdatedContact.id;

                //設定request
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "PATCH";
                Request.ContentType = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                // Serializing the WritableContact wrapper, not the Contact, means the PATCH body
                // holds only what that type serializes.
                WritableContact writeableContact = new WritableContact(UpdatedContact);
               
                string dataS = JsonConvert.SerializeObject(writeableContact);     
                byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(dataS);       //轉成UFT8 bytes
                Request.ContentLength = ByteArray.Length; 
                           //設定傳送Parameter長度

                Stream requestStream = Request.GetRequestStream();                                  //負責將資訊寫入request stream中，回給receiver
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();               //回應的信息,必須讀回以完成交易
                StreamReader readStream = new StreamReader(responseStream);         //讀取器
                String serverResponse = readStream.ReadToEnd();                     //讀取到stream未端
                responseStream.Close();

                ResponsedContact = JsonConvert.DeserializeObject<Contact>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region DeleteContact
        /// <summary>
        /// Deletes one contact by id; 204 is the only success status, and no body is read.
        /// </summary>
        public DranoVel_Error DeleteContact(string AccessToken, string ContactID)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + ContactID;
               
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "DELETE";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #region NewOrUpdateContactExtension
        /// <summary>
        /// POSTs ext as JSON to the contact's extensions collection and returns the stored
        /// extension through ResponseExt. Only 201 Created counts as success; any other reply that
        /// did not already throw as an HTTP error becomes a WebException record with HTTP code 0.
        /// </summary>
        public DranoVel_Error NewOrUpdateContactExtension(string AccessToken, string ContactID, Extension ext, ref Extension ResponseExt)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + ContactID + "/extensions";

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "POST";
                Request.ContentType = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);
                     

                // The Extension object is serialized as it is, so its own property names decide
                // the JSON that is sent.
                string dataS = JsonConvert.SerializeObject(ext);

                byte[] ByteArray = System.Text.Encoding.UTF8.GetBytes(dataS);       //轉成UFT8 bytes
                Request.ContentLength = ByteArray.Length;                                             //設定傳送Parameter長度

                Stream requestStream = Request.GetRequestStream();                                  //負責將資訊寫入request stream中，回給receiver
                requestStream.Write(ByteArray, 0, ByteArray.Length);
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.Created)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();               //回應的信息,必須讀回以完成交易
                StreamReader readStream = new StreamReader(responseStream);         //讀取器
                String serverResponse = readStream.ReadToEnd();                     //讀取到stream未端
                responseStream.Close();

                // ResponseExt is replaced by the extension the server returned and is left as
                // passed in on failure.
                ResponseExt = JsonConvert.DeserializeObject<Extension>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion

        #region GetContactExtension
        /// <summary>
        /// Reads one extension of a contact by name into ResponseExt. ContactID "C1" and ExtName
        /// "E1" give GraphRoot + "/v1.0/me/contacts/C1/extensions/E1", with both values inserted
        /// unencoded.
        /// </summary>
        public DranoVel_Error GetContactExtension(string AccessToken, string ContactID, string ExtName, ref Extension ResponseExt)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + ContactID + "/extensions/" + ExtName;

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                ResponseExt = JsonConvert.DeserializeObject<Extension>(serverResponse);
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion
        #region DeleteContactExtension
        /// <summary>
        /// Removes one extension from a contact by name, built into the address the same way as in
        /// GetContactExtension; only 204 counts as success.
        /// </summary>
        public DranoVel_Error DeleteContactExtension(string AccessToken, string ContactID, string ExtName)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            try
            {
                string url = GraphRoot + "/v1.0/me/contacts/" + ContactID + "/extensions/" + ExtName;

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "DELETE";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion
        #region GetRootInfo
        /// <summary>
        /// Reads the user's drive resource from /v1.0/me/drive and deserializes the whole reply
        /// into a RootInfo, returned through the ref parameter.
        /// </summary>
        public DranoVel_Error GetRootInfo(string AccessToken, ref RootInfo ResponseExt)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/drive";

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                ResponseExt = JsonConvert.DeserializeObject<RootInfo>(serverResponse);
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion


        #region GetUserInfo
        /// <summary>
        /// Reads /v1.0/me, the same resource as GetLoginUserInformation, but into a
        /// OneDriverUserInfo, with the default timeout and without console output.
        /// </summary>
        public DranoVel_Error GetUserInfo(string AccessToken, ref OneDriverUserInfo ResponseExt)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me";

                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "GET";
                Request.Accept = "application/json";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                ResponseExt = JsonConvert.DeserializeObject<OneDriverUserInfo>(serverResponse);
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }
        #endregion

        #region UpLoadFileToOneDrive_Create
        /// <summary>
        /// First step of a chunked upload: asks Graph to open an upload session for a file path and
        /// returns the session's address in UploadUrl. That address is then passed as RequestUrl to
        /// UpLoadFileToOneDrive_Upload for every chunk, or to UpLoadFileToOneDrive_Abort to cancel
        /// the session.
        /// </summary>
        public DranoVel_Error UpLoadFileToOneDrive_Create(string AccessToken, string FilePathInWeb, string FileNameInWeb, ref string UploadUrl)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                // FilePathInWeb "Backup" and FileNameInWeb "a.zip" give GraphRoot +
                // "/v1.0/me/drive/root:/Backup/a.zip:/createUploadSession", with both parts
                // inserted unencoded.
                string url = GraphRoot + "/v1.0/me/drive/root:/" + FilePathInWeb + "/"+ FileNameInWeb + ":/createUploadSession";

                UploadLargeFileRequest = (HttpWebRequest)WebRequest.Create(url);
                UploadLargeFileRequest.Method = "POST";
                // The POST carries no body, so the length is declared as zero and GetRequestStream
                // is never called.
                UploadLargeFileRequest.ContentLength = 0;
                UploadLargeFileRequest.Accept = "application/json";
                UploadLargeFileRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)UploadLargeFileRequest.GetResponse();
                // Session creation is accepted only as 200; any other reply that got this far is
                // recorded with HTTP code 0.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }
                
                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();

                // Only the upload address is taken from the session reply. UploadUrl is left as
                // passed in when the call fails.
                OneDriveUploadSession json = JsonConvert.DeserializeObject<OneDriveUploadSession>(serverResponse);
                UploadUrl = json.UploadUrl;
               
                responseStream.Close();
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (UploadLargeFileRequest != null)
            {
                UploadLargeFileRequest.KeepAlive = false;
                UploadLargeFileRequest = null;
            }
            return errorInfo;
        }
        #endregion

        #region UpLoadFileToOneDrive_Upload
        /// <summary>
        /// Sends one chunk of an open upload session with PUT. CurrentBytes holds just this chunk,
        /// starting at index 0, and StartIndex and EndIndex are the inclusive offsets of that chunk
        /// within the whole file of TotoalSize bytes.
        /// </summary>
        public DranoVel_Error UpLoadFileToOneDrive_Upload(string AccessToken, string RequestUrl, byte[] CurrentBytes, int StartIndex, int EndIndex, long TotoalSize, ref OneDriveFileInfo UploadedFileInfo)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                // RequestUrl is the session address from UpLoadFileToOneDrive_Create, used as it
                // is, with no root prepended.
                UploadLargeFileRequest = (HttpWebRequest)WebRequest.Create(RequestUrl);
                UploadLargeFileRequest.Method = "PUT";
                UploadLargeFileRequest.Headers.Add("Authorization", "Bearer " + AccessToken);
                // For StartIndex 0, EndIndex 327679 and TotoalSize 1000000 the header is "bytes
                // 0-327679/1000000" and the body is 327680 bytes; the next chunk then starts at
                // 327680. The offsets are int, so they cannot go past int.MaxValue even though the
                // total is a long.
                UploadLargeFileRequest.Headers.Add("Content-Range", "bytes " + StartIndex.ToString() + "-" + EndIndex.ToString() + "/" + TotoalSize.ToString());

                // The +1 is needed because both ends are inclusive. CurrentBytes must hold at
                // least that many bytes, or Write throws and the general catch records the
                // failure.
                UploadLargeFileRequest.ContentLength = EndIndex - StartIndex +1;
                
                Stream requestStream = UploadLargeFileRequest.GetRequestStream();
                requestStream.Write(CurrentBytes, 0, EndIndex - StartIndex + 1);
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)UploadLargeFileRequest.GetResponse();
                // Records the HTTP status before it is checked, so the caller can tell the cases
                // apart through the returned record. 202 means more chunks are expected, 201 means
                // the file is complete. Both cases are reported as Success with the status in
                // StatusCode_ForWebException.
                errorInfo.UpdateInfo("", ErrorType.Success, 0, (int)response.StatusCode);

                // Any other code that got this far is thrown, and the catch records it through
                // UpdateInfo again with ErrorType.WebException and HTTP code 0.
                if (response.StatusCode != HttpStatusCode.Accepted && response.StatusCode != HttpStatusCode.Created)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }
        
                //Created : File已上傳成功並發現該檔案已經加入了該驅動器。 回應包含此項目的準確OneDrive項目資源。
                if (response.StatusCode == HttpStatusCode.Created)
                {
                    // Only the 201 reply to the final chunk carries the finished item's resource;
                    // after a 202, UploadedFileInfo is left as passed in.
                    Stream responseStream = response.GetResponseStream();
                    StreamReader readStream = new StreamReader(responseStream);
                    String serverResponse = readStream.ReadToEnd();
                    responseStream.Close();

                    UploadedFileInfo = JsonConvert.DeserializeObject<OneDriveFileInfo>(serverResponse);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                // An HTTP error on a chunk, for example one whose range the session does not
                // expect, arrives here with its status from the attached response.
                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (UploadLargeFileRequest != null)
            {
                UploadLargeFileRequest.KeepAlive = false;
                UploadLargeFileRequest = null;
            }
            return errorInfo;
        }
        #endregion

        #region UpLoadFileToOneDrive_Abort
        /// <summary>
        /// Cancels an upload session by sending DELETE to its address; only 204 counts as success.
        /// A local request is used instead of UploadLargeFileRequest, so this call can be sent
        /// while a chunk upload holds that field without overwriting it, and Abort cannot cancel
        /// it.
        /// </summary>
        public DranoVel_Error UpLoadFileToOneDrive_Abort(string AccessToken, string RequestUrl)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            HttpWebRequest LocalRequest = null;
            try
            {
                LocalRequest = (HttpWebRequest)WebRequest.Create(RequestUrl);
                LocalRequest.Method = "DELETE";
                LocalRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)LocalRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (LocalRequest != null)
            {
                LocalRequest.KeepAlive = false;
                LocalRequest = null;
            }
            return errorInfo;
        }

        #endregion

        #region GetFileList
        /// <summary>
        /// Lists the children of a drive folder, given by path, into aFileInfo. It uses the
        /// DownloadFileRequest field, so it must not overlap a file-info fetch or a download on the
        /// same instance.
        /// </summary>
        public DranoVel_Error GetFileList(string AccessToken, string FolderName, ref FileListInfo aFileInfo)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                // FolderName "Backup" gives GraphRoot + "/v1.0/me/drive/root:/Backup:/children",
                // with the path inserted unencoded.
                string url = string.Format(GraphRoot + "/v1.0/me/drive/root:/{0}:/children", FolderName);

                DownloadFileRequest = (HttpWebRequest)WebRequest.Create(url);
                DownloadFileRequest.Method = "GET";
                DownloadFileRequest.Accept = "application/json";
                DownloadFileRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)DownloadFileRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();

                // The whole reply becomes one FileListInfo; this method neither reads nor follows
                // a next link.
                aFileInfo = JsonConvert.DeserializeObject<FileListInfo>(serverResponse);
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }

            return errorInfo;
        }


        #endregion

        #region GetFileInfoFromOneDrive
        /// <summary>
        /// Reads the metadata of one drive item by id into FileInfo. ID "I1" gives GraphRoot +
        /// "/v1.0/me/drive/items/I1", and only 200 counts as success.
        /// </summary>
        public DranoVel_Error GetFileInfoFromOneDrive(string AccessToken, string DownLoadFileID, ref OneDriveFileInfo FileInfo)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = GraphRoot + "/v1.0/me/drive/items/" + DownLoadFileID;

                DownloadFileRequest = (HttpWebRequest)WebRequest.Create(url);
                DownloadFileRequest.Method = "GET";
                DownloadFileRequest.Accept = "application/json";
                DownloadFileRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)DownloadFileRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                String serverResponse = readStream.ReadToEnd();
                responseStream.Close();
        
                FileInfo = JsonConvert.DeserializeObject<OneDriveFileInfo>(serverResponse);

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (DownloadFileRequest != null)
            {
                DownloadFileRequest.KeepAlive = false;
                DownloadFileRequest = null;
            }
            return errorInfo;
        }

        #endregion

        #region DownLoadFileFromOneDrive
        /// <summary>
        /// Downloads the inclusive byte range StartIndex to EndIndex of DownloadUrl and appends it
        /// to DownloadFileStream, which must be non-null and is neither rewound nor closed. Calls
        /// with consecutive ranges, such as 0 to 1023 and then 1024 to 2047, build the whole file
        /// in one stream.
        /// </summary>
        public DranoVel_Error DownLoadFileFromOneDrive(string AccessToken, string DownloadUrl, int StartIndex, int EndIndex, ref MemoryStream DownloadFileStream)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            try
            {
                string url = DownloadUrl;

                // DownloadUrl must be an absolute http or https address; anything else fails in
                // Create or in the cast and is recorded by the general catch.
                DownloadFileRequest = (HttpWebRequest)WebRequest.Create(url);
                DownloadFileRequest.Method = "GET";
                DownloadFileRequest.Headers.Add("Authorization", "Bearer " + AccessToken);
                // AddRange(0, 1023) sets the header "Range: bytes=0-1023", asking for 1024 bytes.
                // A negative StartIndex, or one greater than EndIndex, makes AddRange throw
                // ArgumentOutOfRangeException, which the general catch records with code -1.
                DownloadFileRequest.AddRange(StartIndex, EndIndex);
                HttpWebResponse response = (HttpWebResponse)DownloadFileRequest.GetResponse();
                // 206 is the normal answer to a range request. 200 is also accepted for a server
                // that ignores the range and sends the whole body, and in that case all of it is
                // appended.
                if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.PartialContent)
                {
                    
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
              
                byte[] buffer = new Byte[1024];
                int bytesRead = 0;

                // Copies in 1024-byte blocks at the stream's current position until Read returns
                // 0.
                while ((bytesRead = responseStream.Read(buffer, 0, 1024)) > 0)
                     DownloadFileStream.Write(buffer, 0, bytesRead);

                responseStream.Close();
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (DownloadFileRequest != null)
            {
                DownloadFileRequest.KeepAlive = false;
                DownloadFileRequest = null;
            }
            return errorInfo;
        }
        #endregion

        #region DeleteFileOnOneDrive
        /// <summary>
        /// Deletes a drive item by id through the shared Request field; only 204 counts as success,
        /// and no body is read.
        /// </summary>
        public DranoVel_Error DeleteFileOnOneDrive(string AccessToken, string FileID)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);

            try
            {
                string url = GraphRoot + "/v1.0/me/drive/items/" + FileID;
                //設定request
                Request = (HttpWebRequest)WebRequest.Create(url);
                Request.Method = "DELETE";
                Request.Headers.Add("Authorization", "Bearer " + AccessToken);


                HttpWebResponse response = (HttpWebResponse)Request.GetResponse();
                if (response.StatusCode != HttpStatusCode.NoContent)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (Request != null)
            {
                Request.KeepAlive = false;
                Request = null;
            }
            return errorInfo;
        }

        #endregion

        #endregion

        // =========================================================================================
        // Test Function
        // =========================================================================================
        #region 測試用Function
       
        #region TestAPI
        public DranoVel_Error TestAPI(string AccessToken, string FilePathInWeb, string FileNameInWeb, string FilePath)
        {
            // PUTs the local file at FilePath as text/plain to the createUploadSession address of
            // FilePathInWeb and FileNameInWeb. Only 201 counts as success, and the reply body is
            // read and then dropped. It uses a local request, so Abort and IsBusy do not see it.
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            HttpWebRequest LocalRequest = null;
            try
            {
                string url = GraphRoot + "/v1.0/me/drive/root:/" + FilePathInWeb + "/" + FileNameInWeb + ":/createUploadSession";

                LocalRequest = (HttpWebRequest)WebRequest.Create(url);
                LocalRequest.Method = "PUT";
                LocalRequest.ContentType = "text/plain";
                LocalRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                Stream requestStream = LocalRequest.GetRequestStream();
                byte[] buffer = new Byte[1024];
                int bytesRead = 0;

                // FileMode.Open requires the file to exist. A missing file throws
                // FileNotFoundException, which the general catch records with code -1.
                FileStream fs = new FileStream(FilePath, System.IO.FileMode.Open);
                while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                {
                    requestStream.Write(buffer, 0, bytesRead);
                }

                fs.Close();
                fs.Dispose();
                requestStream.Close();

                HttpWebResponse response = (HttpWebResponse)LocalRequest.GetResponse();
                // Only 201 is accepted. The reply is read to its end only to finish the exchange,
                // and nothing from it is returned.
                if (response.StatusCode != HttpStatusCode.Created)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();               //回應的信息,必須讀回以完成交易
                StreamReader readStream = new StreamReader(responseStream);         //讀取器
                String serverResponse = readStream.ReadToEnd();                     //讀取到stream未端
                responseStream.Close();

                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (LocalRequest != null)
            {
                LocalRequest.KeepAlive = false;
                LocalRequest = null;
            }
            return errorInfo;
        }

        #endregion

        #region TestAPI
        /// <summary>
        /// Downloads the content of one fixed drive item and writes it to a file in the current
        /// working directory. It uses a local request, so Abort and IsBusy do not see it; only 200
        /// counts as success.
        /// </summary>
        public DranoVel_Error TestAPI2(string AccessToken)
        {
            DranoVel_Error errorInfo = new DranoVel_Error("", ErrorType.Success, 0);
            HttpWebRequest LocalRequest = null;
            try
            {
                string url = GraphRoot + "/v1.0/me/drive/items/E913FAAF9D05852A!462/content";

                LocalRequest = (HttpWebRequest)WebRequest.Create(url);
                LocalRequest.Method = "GET";
                LocalRequest.Headers.Add("Authorization", "Bearer " + AccessToken);

                HttpWebResponse response = (HttpWebResponse)LocalRequest.GetResponse();
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException("Office Service Not Return Success : " + response.StatusCode);
                }

                Stream responseStream = response.GetResponseStream();
                // FileMode.Create overwrites any existing file of that name, and the relative path
                // resolves against the process's current directory.
                FileStream fs = new FileStream("test.exe", System.IO.FileMode.Create);
                byte[] buffer = new Byte[1024];
                int bytesRead = 0;

                while ((bytesRead = responseStream.Read(buffer, 0, 1024)) > 0)
                    fs.Write(buffer, 0, bytesRead);

                fs.Close();
                fs.Dispose();
                responseStream.Close();
                response.Close();
            }
            catch (WebException e)
            {
                int ErrorCode = 0;

                if (e.Status == WebExceptionStatus.ProtocolError)
                {
                    var response = e.Response as HttpWebResponse;
                    if (response != null)
                    {
                        ErrorCode = (int)response.StatusCode;
                    }
                }

                errorInfo.UpdateInfo(e.Message, ErrorType.WebException, (int)e.Status, ErrorCode);
            }
            catch (Exception e)
            {
                int iWinErrCode = -1;
                var win32Exception = e as Win32Exception ?? e.InnerException as Win32Exception;
                if (win32Exception != null)
                {
                    iWinErrCode = win32Exception.ErrorCode;
                }
                else
                {
                    iWinErrCode = -1;
                }
                errorInfo.UpdateInfo(e.Message, ErrorType.Exception, iWinErrCode);
            }
            if (LocalRequest != null)
            {
                LocalRequest.KeepAlive = false;
                LocalRequest = null;
            }
            return errorInfo;
        }
        #endregion


        #endregion
    }
}
