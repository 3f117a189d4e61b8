/*
 * Sends synchronous POST requests with form parameters to a server API and turns the JSON reply
 * into a dictionary, list or DataTable. Each public Request method resolves the address with
 * GetAPIPath, adds every parameter with nulls sent as empty strings, executes the call and, except
 * RequestDictNoCheck, passes the response through CheckAuth before deserializing. An
 * authentication failure returns null; any other exception is logged through Manager.ErrorLog and
 * also returns null. CheckAuth closes secondary windows and shows the login page when the reply
 * carries result FAIL.
 */
using MELBELIO.DataContainer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;

namespace MELBELIO.Library.RESTAPI
{
    public class APIBuilder
    {
        /// <summary>
        /// Reads the body as a flat string map and, on result == "FAIL", redirects to login and
        /// throws. Any other failure is swallowed, so array bodies, bodies with nested objects and
        /// empty or null bodies skip the FAIL check.
        /// </summary>
        private static void CheckAuth(RestResponse response)
        {
            try
            {
                Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
                if (dictionary.ContainsKey("result") && dictionary["result"] == "FAIL")
                {
                    GoLogin();
                    throw new UnauthorizedAccessException("인증 실패: 로그인 페이지로 이동");
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // Without this clause the general catch below would swallow the exception, and
                // callers would carry on as if authenticated.
                throw new UnauthorizedAccessException("인증 실패: 로그인 페이지로 이동");
            }
            catch (Exception e)
            {
                
            }
        }

        /// <summary>
        /// Closes every window except the main one, then passes a new LoginPage to the main
        /// window's MovePage.
        /// </summary>
        private static void GoLogin()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window != Application.Current.MainWindow)
                {
                    window.Close();
                }
            }

            cyvania.MainWindow.MovePage(new cyvania.Project.Pages.LoginPage());
        }

        /// <summary>
        /// Parameters added to a POST request without a body are sent by RestSharp as form data.
        /// </summary>
        public static Dictionary<string, string> RequestDict(string APIName, params (string key, string value)[] parameters)
        {
            string API_URL = GetAPIPath(APIName);
            // Both the client's MaxTimeout and the request's Timeout are timeOut, 30000 ms.
            var options = new RestClientOptions(API_URL) { MaxTimeout = timeOut };
            var client = new RestClient(options);
            var request = new RestRequest() { Method = Method.Post, Timeout = timeOut };

            foreach (var parameter in parameters)
            {
                request.AddParameter(parameter.key, parameter.value ?? "");
            }

            // By default Execute does not throw on HTTP or network errors; a failed call leaves
            // Content null or non-JSON, which fails deserialization and ends in the logged null
            // return.
            RestResponse response = client.Execute(request);
            try
            {
                CheckAuth(response);
                Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
                return dictionary;
            }
            catch (UnauthorizedAccessException e)
            {
                // Returns null without logging, since GoLogin has already run.
                return null;
            }
            catch (Exception e)
            {
                string message = e.ToString();
                Manager.ErrorLog(APIName, "API오류로그", message, APIName);
                return null;
            }
        }

        /// <summary>
        /// Same flow as RequestDict, but values keep their JSON types, so numbers, arrays and
        /// nested objects arrive as Newtonsoft values instead of strings.
        /// </summary>
        public static Dictionary<string, object> RequestDictObject(string APIName, params (string key, string value)[] parameters)
        {
            string API_URL = GetAPIPath(APIName);
            var options = new RestClientOptions(API_URL) { MaxTimeout = timeOut };
            var client = new RestClient(options);
            var request = new RestRequest() { Method = Method.Post, Timeout = timeOut };

            foreach (var parameter in parameters)
            {
                request.AddParameter(parameter.key, parameter.value ?? "");
            }

            RestResponse response = client.Execute(request);
            try
            {
                CheckAuth(response);
                Dictionary<string, object> dictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(response.Content);
                return dictionary;
            }
            catch (UnauthorizedAccessException e)
            {
                return null;
            }
            catch (Exception e)
            {
                string message = e.ToString();
                Manager.ErrorLog(APIName, "API오류로그", message, APIName);
                return null;
            }
        }

        public static List<Dictionary<string, object>> RequestJsonObject(string APIName, params (string key, string value)[] parameters)
        {
            string API_URL = GetAPIPath(APIName);
            var options = new RestClientOptions(API_URL) { MaxTimeout = timeOut };
            var client = new RestClient(options);
            var request = new RestRequest() { Method = Method.Post, Timeout = timeOut };

            foreach (var parameter in parameters)
            {
                request.AddParameter(parameter.key, parameter.value ?? "");
            }

            RestResponse response = client.Execute(request);
            try
            {
                CheckAuth(response);
                // The body must be a JSON array of objects; a single object throws here, is logged
                // and gives null. An array cannot pass CheckAuth's parse, so the FAIL check only
                // fires for object replies.
                JArray array = JArray.Parse(response.Content);
                List<Dictionary<string, object>> jsonObject = array.ToObject<List<Dictionary<string, object>>>();
                return jsonObject;
            }
            catch (UnauthorizedAccessException e)
            {
                return null;
            }
            catch (Exception e)
            {
                string message = e.ToString();
                Manager.ErrorLog(APIName, "API오류로그", message, APIName);
                return null;
            }
        }

        /// <summary>
        /// Deserializes a JSON array of row objects into a DataTable whose columns come from the
        /// row properties.
        /// </summary>
        public static DataTable RequestDataTable(string APIName, params (string key, string value)[] parameters)
        {
            string API_URL = GetAPIPath(APIName);
            // Repeated parameter names are all sent rather than collapsed, and the client allows
            // ten times timeOut, 300000 ms, while the request keeps timeOut.
            var options = new RestClientOptions(API_URL) { MaxTimeout = timeOut * 10, AllowMultipleDefaultParametersWithSameName = true };
            var client = new RestClient(options);
            var request = new RestRequest() { Method = Method.Post, Timeout = timeOut };

            foreach (var parameter in parameters)
            {
                request.AddParameter(parameter.key, parameter.value ?? "");
            }

            RestResponse response = client.Execute(request);
            try
            {
                CheckAuth(response);
                DataTable dataTable = JsonConvert.DeserializeObject<DataTable>(response.Content);
                return dataTable;
            }
            catch (UnauthorizedAccessException e)
            {
                return null;
            }
            catch (Exception e)
            {
                string message = e.ToString();
                Manager.ErrorLog(APIName, "API오류로그", message, APIName);
                return null;
            }
        }

        /// <summary>
        /// Expects a JSON array of strings; elements that cannot convert throw and lead to a logged
        /// null.
        /// </summary>
        public static List<string> RequestList(string APIName, params (string key, string value)[] parameters)
        {
            string API_URL = GetAPIPath(APIName);
            var options = new RestClientOptions(API_URL) { MaxTimeout = timeOut };
            var client = new RestClient(options);
            var request = new RestRequest() { Method = Method.Post, Timeout = timeOut };

            foreach (var parameter in parameters)
            {
                request.AddParameter(parameter.key, parameter.value ?? "");
            }

            RestResponse response = client.Execute(request);
            try
            {
                CheckAuth(response);
                List<string> list = JsonConvert.DeserializeObject<List<string>>(response.Content);
                return list;
            }
            catch (UnauthorizedAccessException e)
            {
                return null;
            }
            catch (Exception e)
            {
                string message = e.ToString();
                Manager.ErrorLog(APIName, "API오류로그", message, APIName);
                return null;
            }
        }

        /// <summary>
        /// Skips CheckAuth, so a reply with result FAIL comes back as an ordinary dictionary and no
        /// login redirect happens.
        /// </summary>
        public static Dictionary<string, string> RequestDictNoCheck(string APIName, params (string key, string value)[] parameters)
        {
            string API_URL = GetAPIPath(APIName);
            var options = new RestClientOptions(API_URL) { MaxTimeout = timeOut };
            var client = new RestClient(options);
            var request = new RestRequest() { Method = Method.Post, Timeout = timeOut };

            foreach (var parameter in parameters)
            {
                request.AddParameter(parameter.key, parameter.value ?? "");
            }

            RestResponse response = client.Execute(request);
            try
            {
                Dictionary<string, string> dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Content);
                return dictionary;
            }
            catch (UnauthorizedAccessException e)
            {
                return null;
            }
            catch (Exception e)
            {
                string message = e.ToString();
                Manager.ErrorLog(APIName, "API오류로그", message, APIName);
                return null;
            }
        }

        /// <summary>
        /// Read by GetAPIPath as the leading part of the host; while unset it is null and adds
        /// nothing to the address.
        /// </summary>
        public static string CompanyCode { get; private set; }
        public static void SetCompanyCode(string companyCode) => CompanyCode = companyCode;
        private static string GetAPIPath(string api)
        {
            string serviceUrl = Environment.GetEnvironmentVariable("LABELSERVICE_URL");
            if (!string.IsNullOrEmpty(serviceUrl))
            {
                return serviceUrl.TrimEnd('/') + "/" + api;
            }
            // Writes the resolved address to the console on every call that does not use the
            // environment variable.
            Console.WriteLine("http://" + CompanyCode + apiPath + "/" + api);
            return "http://" + CompanyCode + apiPath + "/" + api;
        }
        static readonly string apiPath = ".api.labelservice.example";
        /// <summary>
        /// Milliseconds, the unit RestSharp timeouts use, so 30000 is 30 seconds.
        /// </summary>
        static readonly int timeOut = 30000;
    }
}
