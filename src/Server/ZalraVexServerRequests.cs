/*
 * Static entry points for each server call. Each one builds a full URL by appending an endpoint
 * name to AppConfig.BASE_API_URL, puts the arguments into a JSON object or a query string, and
 * hands the request to the shared ServerRequestsManager. Results come back as ServerResponse
 * envelopes, so failures are reported through risultato rather than thrown.
 */
using Newtonsoft.Json.Linq;
using ZalraVex.Preferences;

namespace ZalraVex.Server
{
    public static class ZalraVexServerRequests
    {
        /// <summary>
        /// Endpoint names are appended straight to the base URL with no separator in between, so
        /// any separator must already end the base.
        /// </summary>
        private static string URL_LOGIN = "loginApi";
        private static string URL_GUEST_LOGIN = "loginGuest";
        private static string URL_REGISTER = "registrazioneApi";
        private static string URL_GET_COUPONS = "promozioni";
        private static string URL_RECOVER_CODE = "sendCodeResetPsw";
        private static string URL_RESET_PASSWORD = "resetPsw";

        public async static Task<ServerResponse<LoginResponseModel>> Login(string email, string password)
        {
            string fullUrl = AppConfig.BASE_API_URL + URL_LOGIN;
            JObject jsonParameters = new JObject();
            jsonParameters["email"] = email;
            jsonParameters["password"] = password;
            jsonParameters["add_eventi_standalone"] = AppConfig.StandaloneEventsEnabled;

            var response = await ServerRequestsManager.Instance.Post<LoginResponseModel>(fullUrl, jsonParameters);
            
            return response;
        }
        
        public async static Task<ServerResponse<LoginResponseModel>> LoginGuest()
        {
            string fullUrl = AppConfig.BASE_API_URL + URL_GUEST_LOGIN;
            
            if (AppConfig.StandaloneEventsEnabled)
            {
                // Added only when the setting is enabled, giving for example base +
                // loginGuest?add_eventi_standalone=true; when it is disabled the parameter is left
                // out rather than sent as false.
                fullUrl += "?add_eventi_standalone=true";
            }

            // Guest login is a GET with the ARCOKEY header, because false is passed.
            var response = await ServerRequestsManager.Instance.Get<LoginResponseModel>(fullUrl, false);
            
            return response;
        }
        
        public async static Task<ServerResponse<RegistrationResponseModel>> Register(string cardNumber, string email, DateTime birthdate, string password)
        {
            string fullUrl = AppConfig.BASE_API_URL + URL_REGISTER;
            JObject jsonParameters = new JObject();
            jsonParameters["tessera"] = cardNumber;
            jsonParameters["email"] = email;
            // Date only, in year-month-day form: 5 March 1990 becomes 1990-03-05.
            jsonParameters["data_nascita"] = birthdate.ToString("yyyy-MM-dd");
            jsonParameters["password"] = password;

            var response = await ServerRequestsManager.Instance.Post<RegistrationResponseModel>(fullUrl, jsonParameters);

            return response;
        }
        
        public async static Task<ServerResponse<List<CouponModel>>> GetCoupons()
        {
            string fullUrl = AppConfig.BASE_API_URL + URL_GET_COUPONS;
            JObject jsonParameters = new JObject();
            // Sends the email and password saved in preferences as this request's credentials, so
            // the caller needs stored login data.
            var login = PreferencesManager.Instance.GetLoginData();
            jsonParameters["email"] = login.Value.Item1;
            jsonParameters["password"] = login.Value.Item2;

            var response = await ServerRequestsManager.Instance.Post<List<CouponModel>>(fullUrl, jsonParameters);

            return response;
        }

        /// <summary>
        /// The payload is typed object because the reply's data is not modelled; callers use
        /// risultato and messaggio.
        /// </summary>
        public async static Task<ServerResponse<object>> SendRecoverCode(string email)
        {
            string fullUrl = AppConfig.BASE_API_URL + URL_RECOVER_CODE;
            JObject jsonParameters = new JObject();
            jsonParameters["email"] = email;

            var response = await ServerRequestsManager.Instance.Post<object>(fullUrl, jsonParameters);

            return response;
        }
        
        /// <summary>
        /// The argument order is newPassword, code, email, which differs from Login and
        /// SendRecoverCode, where email comes first.
        /// </summary>
        public async static Task<ServerResponse<object>> ResetPassword(string newPassword, string code, string email)
        {
            string fullUrl = AppConfig.BASE_API_URL + URL_RESET_PASSWORD;
            JObject jsonParameters = new JObject();
            jsonParameters["email"] = email;
            jsonParameters["new_psw"] = newPassword;
            jsonParameters["code"] = code;

            var response = await ServerRequestsManager.Instance.Post<object>(fullUrl, jsonParameters);

            return response;
        }

    }
}
