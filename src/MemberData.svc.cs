namespace GalvaTia
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.ServiceModel;
    using System.Text;
    using LFSDAL4NET;
    using Newtonsoft.Json;

    /// <summary>
    /// Implements IMemberData on top of CSPAPIBaseClass, and uses members it does not declare
    /// itself: the objLogger field and the helpers GetStringFromStream, GetStreamFromString,
    /// GetReturnObject and DataTableToJSONWithJSONNet. Each instance holds its own DBHelper, so all
    /// calls on one instance use the same connection string and provider.
    /// </summary>
    public class MemberData : CSPAPIBaseClass, IMemberData
    {
        #region Private Member Variables

        /// <summary>
        /// Created once in the constructor and never reassigned, so every public method on an
        /// instance runs its stored procedure through this one helper built from the sqlCon
        /// connection string.
        /// </summary>
        private DBHelper _DBHelper = null;

        #endregion

        #region Public Constructors

        public MemberData()
        {
            // Assigns the inherited logger under this class's type, so every Info and Error entry
            // written below is recorded under MemberData.
            this.objLogger = log4net.LogManager.GetLogger(typeof(MemberData));
            // Reads the sqlCon entry from the application's connectionStrings section and pairs it
            // with the SqlClient provider name. If that entry is absent, the indexer returns null
            // and reading ConnectionString throws a NullReferenceException, so the service object
            // cannot be constructed at all.
            _DBHelper = new DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Method to generate random string
        /// </summary>
        /// <param name="length">length of the string to generate</param>
        /// <returns>generated string</returns>
        private string GenerateRandomPassword(int length)
        {
            // Builds a string of the requested length from a 36-character alphabet made of 26
            // letters, each in one fixed case, followed by the ten digits, drawing every character
            // from the platform's cryptographic random generator, which is disposed once the
            // string is built. A length of zero yields an empty string, and a negative length
            // makes Enumerable.Repeat throw ArgumentOutOfRangeException, which this method does
            // not catch.
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                // One four-byte buffer is reused for every character; it is refilled before each
                // use, so no bytes from one character carry over into the next.
                byte[] randomBytes = new byte[4];
                // Enumerable.Repeat yields the whole alphabet string once per output character,
                // and the Select turns each copy into a single chosen character, so the array
                // handed to the String constructor has exactly length entries.
                string Output = new String(Enumerable.Repeat("AbCdEfGhIjKlMnOpQrStUvWxYz0123456789", length).Select(s =>
                {
                    random.GetBytes(randomBytes);
                    // The four random bytes are read as an unsigned 32-bit integer and reduced
                    // modulo the alphabet length. For example, bytes reading as 100 give 100 % 36
                    // = 28; indexes 0 to 25 are the letters and 26 to 35 the digits 0 to 9, so
                    // index 28 picks the digit 2.
                    return s[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)s.Length)];
                }).ToArray());
                return Output;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// method to DoLogin
        /// </summary>
        /// <param name="LoginData">LoginData</param>
        /// <returns>true / false based on login</returns>
        public Stream DoLogin(Stream LoginData)
        {
            // Checks a user ID and password by running the MemberLogin procedure. The JSON body
            // supplies UserID and UserPwd, and both are forced to empty strings when missing, so
            // the procedure always receives the two parameters as non-null text. strUserID is
            // declared outside the try so the catch block can log which user the failed call was
            // for.
            string strReturnJSON = "";
            string strUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strPwd = "";
                string strName = "";
                string strJSONString = GetStringFromStream(LoginData);

                // An empty or null body is replaced with an empty JSON object, so deserialization
                // produces a Member with its default property values rather than failing on
                // missing input.
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                // The null check covers a body that is the JSON literal null, for which Json.NET
                // returns no object; the locals then keep their empty defaults.
                if (objMember != null)
                {
                    strUserID = objMember.UserID;
                    strPwd = objMember.UserPwd;
                }

                DataSet dsGetUsers = new DataSet();

                // If the model leaves UserID or UserPwd null, these checks turn it into an empty
                // string, so a request without credentials still reaches the procedure with two
                // blank parameters rather than null ones.
                if (string.IsNullOrEmpty(strUserID))
                    strUserID = "";

                if (string.IsNullOrEmpty(strPwd))
                    strPwd = "";

                if (string.IsNullOrEmpty(strName))
                    strName = "";

                // The login procedure takes its inputs under the names @id and @pwd, while the
                // other procedures in this class use @UserID, so these names cannot be swapped for
                // the ones used elsewhere.
                DBParameter objParam1 = new DBParameter("@id", strUserID);
                DBParameter objParam2 = new DBParameter("@pwd", strPwd);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);

                // Runs MemberLogin as a stored procedure with the values bound as parameters
                // rather than built into SQL text.
                dsGetUsers = _DBHelper.ExecuteDataSet("MemberLogin", objParamCollection, CommandType.StoredProcedure);

                // Replaces the empty ReturnObject with the one GetReturnObject builds from the
                // procedure's data set; this method makes no decision about the login itself, the
                // caller reads the outcome from that object.
                objReturn = GetReturnObject(dsGetUsers);
                objLogger.Info("DoLogin executed: " + objMember.UserID);
            }
            catch (Exception ex)
            {
                // Every failure inside the try, whether unreadable JSON, a database error or
                // anything else, lands here: the error is logged with the user ID captured so far,
                // and the reply is marked with Status -1, empty Data and the exception message.
                objLogger.Error("DoLogin Error: " + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // Serialization happens outside the try, so both the success and the failure paths
            // produce the same JSON shape before it is wrapped into the response stream.
            strReturnJSON = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strReturnJSON);
        }

        /// <summary>
        /// method to GenerateForgotPassword
        /// </summary>
        /// <param name="LoginData">LoginData</param>
        /// <returns>result in JSON format</returns>
        public Stream GenerateForgotPassword(Stream LoginData)
        {
            // Starts a password reset for one user by passing only the UserID from the body to the
            // GenerateForgotPwdUID procedure; any other properties in the body are ignored, and
            // the procedure's data set goes to GetReturnObject without inspection here.
            string strReturnJSON = "";
            string strUserID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(LoginData);

                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strUserID = objMember.UserID;
                }

                DataSet dsGetUsers = new DataSet();

                if (string.IsNullOrEmpty(strUserID))
                    strUserID = "";

                // A missing UserID has been turned into an empty string above, so @UserID is never
                // null when it is bound.
                DBParameter objParam1 = new DBParameter("@UserID", strUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetUsers = _DBHelper.ExecuteDataSet("GenerateForgotPwdUID", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetUsers);
                objLogger.Info("GenerateForgotPwdUID executed: " + objMember.UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GenerateForgotPwdUID Error: " + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strReturnJSON = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strReturnJSON);
        }

        /// <summary>
        /// method to CheckAllowResetLink
        /// </summary>
        /// <param name="LoginData">LoginData</param>
        /// <returns>result in JSON format</returns>
        public Stream CheckAllowResetLink(Stream LoginData)
        {
            // Asks CheckAllowResetPwd whether a reset link may be used, sending the UserID
            // together with the ResetPwdUID value from the body. Only UserID is replaced with an
            // empty string when missing; ResetPwdUID is passed as read, so a body without it gives
            // the @UID parameter whatever value the model left there.
            string strReturnJSON = "";
            string strUserID = "";
            string strUID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {

                string strJSONString = GetStringFromStream(LoginData);

                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strUserID = objMember.UserID;
                    strUID = objMember.ResetPwdUID;
                }

                DataSet dsGetUsers = new DataSet();

                if (string.IsNullOrEmpty(strUserID))
                    strUserID = "";

                DBParameter objParam1 = new DBParameter("@UserID", strUserID);
                DBParameter objParam2 = new DBParameter("@UID", strUID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);

                dsGetUsers = _DBHelper.ExecuteDataSet("CheckAllowResetPwd", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetUsers);
                objLogger.Info("CheckAllowResetPwd executed: " + objMember.UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("CheckAllowResetPwd Error: " + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strReturnJSON = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strReturnJSON);
        }

        /// <summary>
        /// method to ChangePassword
        /// </summary>
        /// <param name="LoginData">LoginData</param>
        /// <returns>result in JSON format</returns>
        public Stream ChangePassword(Stream LoginData)
        {
            // Sends UserID, ResetPwdUID and the new UserPwd to the ChangePassword procedure in one
            // call, so the same ResetPwdUID field that CheckAllowResetLink sends travels here
            // together with the password. As in CheckAllowResetLink, only UserID is replaced with
            // an empty string when missing; the UID and the password go through as read.
            string strReturnJSON = "";
            string strUserID = "";
            string strUID = "";
            string strPwd = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(LoginData);

                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strUserID = objMember.UserID;
                    strUID = objMember.ResetPwdUID;
                    strPwd = objMember.UserPwd;
                }

                DataSet dsGetUsers = new DataSet();

                if (string.IsNullOrEmpty(strUserID))
                    strUserID = "";

                DBParameter objParam1 = new DBParameter("@UserID", strUserID);
                DBParameter objParam2 = new DBParameter("@UID", strUID);
                DBParameter objParam3 = new DBParameter("@UserPwd", strPwd);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);

                dsGetUsers = _DBHelper.ExecuteDataSet("ChangePassword", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetUsers);
                objLogger.Info("ChangePassword executed: " + objMember.UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("ChangePassword Error: " + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strReturnJSON = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strReturnJSON);
        }

        /// <summary>
        /// method to GetUsers
        /// </summary>
        /// <param name="userData">LoggedInUser</param>
        /// <returns>user list</returns>
        public Stream GetUsers(Stream userData)
        {
            // Lists users through the GetUsers procedure, filtered by the UserID in the body.
            // Unlike the login and reset methods, UserID is not replaced with an empty string when
            // missing, so the parameter carries whatever the model left there; how blank or null
            // filters are treated is decided inside the procedure.
            string sJSONString = "";
            string strUserID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(userData);

                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strUserID = objMember.UserID;
                }

                DataSet dsGetUsers = new DataSet();
                DBParameter objParam1 = new DBParameter("@UserID", strUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetUsers = _DBHelper.ExecuteDataSet("GetUsers", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetUsers);
                objLogger.Info("GetUsers executed - " + strUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetUsers Error - " + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveUser
        /// </summary>
        /// <param name="userData">LoggedInUser</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveUser(Stream userData)
        {
            // Saves a user record through the SaveUser procedure, with the RecMode value from the
            // body passed through unchanged as @RecMode. strLoggedInUserID and strRecMode live
            // outside the try so the error log can still name the acting user when the save fails.
            string sJSONString = "";
            string strLoggedInUserID = "";
            string strRecMode = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                int nRoleID = 0;
                int nUserStatus = 0;
                int? nCustomerContactID = 0;
                string strUserID = "";
                string strUserPwd = "";
                string strUserName = "";
                string strEmpID = "";

                string strJSONString = GetStringFromStream(userData);
                // Unlike the read methods, an empty body stays an empty string instead of becoming
                // {}; Json.NET yields no object for empty text, so the null check below leaves
                // every local at its starting value.
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strRecMode = objMember.RecMode;
                    strUserID = objMember.UserID;
                    strUserPwd = objMember.UserPwd;
                    nRoleID = objMember.RoleID;
                    nUserStatus = objMember.IsActive;
                    strUserName = objMember.UserName;
                    strLoggedInUserID = objMember.LoggedInUserID;
                    // EmpDetails and CustomerDetails are nested objects in the body, and the
                    // employee ID and customer contact ID are read from them rather than from
                    // top-level properties.
                    strEmpID = objMember.EmpDetails.EmployeeID;
                    nCustomerContactID = objMember.CustomerDetails.CustomerContactID;
                }

                DataSet dsSaveUser = new DataSet();

                // CustomerContactID is a nullable int; when the nested value is null it is
                // replaced with 0 before binding, so @CustomerContactID always carries a number.
                if (!nCustomerContactID.HasValue)
                    nCustomerContactID = 0;

                DBParameter objParam3 = new DBParameter("@RecMode", strRecMode);
                DBParameter objParam8 = new DBParameter("@UserID", strUserID);
                DBParameter objParam9 = new DBParameter("@UserPwd", strUserPwd);
                DBParameter objParam11 = new DBParameter("@RoleID", nRoleID);
                
                DBParameter objParam13 = new DBParameter("@EmployeeID", strEmpID);
                DBParameter objParam14 = new DBParameter("@CustomerContactID", nCustomerContactID);
                // IsActive arrives as an int, and Convert.ToBoolean maps 0 to false and any other
                // value to true, so 1, 2 or -1 all send true as @UserStatus.
                DBParameter objParam15 = new DBParameter("@UserStatus", Convert.ToBoolean(nUserStatus));
                DBParameter objParam16 = new DBParameter("@LoggedInUserID", strLoggedInUserID);

                // The variable numbering has gaps, but only the eight parameters added here are
                // sent: RecMode, UserID, UserPwd, RoleID, EmployeeID, CustomerContactID,
                // UserStatus and LoggedInUserID.
                DBParameterCollection objParamCollection = new DBParameterCollection();

                objParamCollection.Add(objParam3);
                objParamCollection.Add(objParam8);
                objParamCollection.Add(objParam9);
                objParamCollection.Add(objParam11);
                objParamCollection.Add(objParam13);
                objParamCollection.Add(objParam14);
                objParamCollection.Add(objParam15);
                objParamCollection.Add(objParam16);

                dsSaveUser = _DBHelper.ExecuteDataSet("SaveUser", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsSaveUser);

                objLogger.Info("SaveUser executed by - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveUser Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteUser
        /// </summary>
        /// <param name="UserIDData">UserID</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteUser(Stream UserIDData)
        {
            // Removes a user through the DeleteUser procedure, keyed only by UserID. Unlike the
            // save and read methods, it does not call GetReturnObject but builds the reply itself
            // from the first table of the result.
            string sJSONString = "";
            string strUserID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(UserIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strUserID = objMember.UserID;
                }

                DataSet dsDeleteUser = new DataSet();

                DBParameter objParam1 = new DBParameter("@UserID", strUserID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteUser = _DBHelper.ExecuteDataSet("DeleteUser", objParamCollection, CommandType.StoredProcedure);

                // When the procedure returns at least one table, that table is converted to a JSON
                // string and placed in Data; when it returns none, Data stays the empty string set
                // at the start. Status is set to 0 in both cases, so a successful call that
                // returns no table still reports success.
                if (dsDeleteUser != null && dsDeleteUser.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteUser.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteUser executed for ID: " + strUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteUser Error for ID: " + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetRoles
        /// </summary>
        /// <param name="roleData">RoleID</param>
        /// <returns>role list</returns>
        public Stream GetRoles(Stream roleData)
        {
            // Reads roles through GetRoles, filtered by the RoleID in the body. An empty body
            // becomes {} and yields the model's default RoleID, while a null body leaves the local
            // at 0; what a given value selects is decided by the procedure.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nRoleID = 0;

                string strJSONString = GetStringFromStream(roleData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Role objRole = JsonConvert.DeserializeObject<Role>(strJSONString);
                if (objRole != null)
                {
                    nRoleID = objRole.RoleID;
                }

                DataSet dsGetRoles = new DataSet();
                DBParameter objParam1 = new DBParameter("@RoleID", nRoleID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetRoles = _DBHelper.ExecuteDataSet("GetRoles", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetRoles);

                objLogger.Info("GetRoles executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetRoles Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetUserProfile
        /// </summary>
        /// <param name="userData">LoggedInUser</param>
        /// <returns>user profile</returns>
        public Stream GetUserProfile(Stream userData)
        {
            // Returns the calling user's own record by running the same GetUsers procedure as
            // GetUsers, but filling @UserID from LoggedInUserID instead of UserID. Its log lines
            // therefore carry the GetUsers label even though they come from this method.
            string sJSONString = "";
            string strLoggedInUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(userData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Member objMember = JsonConvert.DeserializeObject<Member>(strJSONString);
                if (objMember != null)
                {
                    strLoggedInUserID = objMember.LoggedInUserID;
                }

                DataSet dsGetUsers = new DataSet();
                DBParameter objParam1 = new DBParameter("@UserID", strLoggedInUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetUsers = _DBHelper.ExecuteDataSet("GetUsers", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetUsers);
                objLogger.Info("GetUsers executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetUsers Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetStates
        /// </summary>
        /// <param name="stateData">StateID</param>
        /// <returns>state list</returns>
        public Stream GetStates(Stream stateData)
        {
            // Reads states through GetStates with the StateID from the body; when the body yields
            // no object the local stays 0, and that is sent as the filter value.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nStateID = 0;
                string strJSONString = GetStringFromStream(stateData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                State objState = JsonConvert.DeserializeObject<State>(strJSONString);
                if (objState != null)
                {
                    nStateID = objState.StateID;
                }

                DataSet dsGetStates = new DataSet();
                DBParameter objParam1 = new DBParameter("@StateID", nStateID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetStates = _DBHelper.ExecuteDataSet("GetStates", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetStates);

                objLogger.Info("GetStates executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetStates Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        public Stream GetCountries(Stream countryData)
        {
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nCountryID = 0;
                string strJSONString = GetStringFromStream(countryData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                // The body is deserialized as a State and its StateID property is read as the
                // country ID, so callers send the country filter under the StateID name; it is
                // then bound as @CountryID for the GetCountries procedure.
                State objState = JsonConvert.DeserializeObject<State>(strJSONString);
                if (objState != null)
                {
                    nCountryID = objState.StateID;
                }

                DataSet dsGetCountries = new DataSet();
                DBParameter objParam1 = new DBParameter("@CountryID", nCountryID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCountries = _DBHelper.ExecuteDataSet("GetCountries", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCountries);

                objLogger.Info("GetCountries executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCountries Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomers
        /// </summary>
        /// <param name="custData">CustomerID</param>
        /// <returns>customer list</returns>
        public Stream GetCustomers(Stream custData)
        {
            // Reads customers through GetCustomers with the CustomerID string from the body as the
            // filter; an empty body becomes {} and therefore behaves the same as a body that omits
            // CustomerID.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strCustID = "";
                string strJSONString = GetStringFromStream(custData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerDetails objCustomerDetails = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCustomerDetails != null)
                {
                    strCustID = objCustomerDetails.CustomerID;
                }

                DataSet dsGetCustomers = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustomerID", strCustID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCustomers = _DBHelper.ExecuteDataSet("GetCustomers", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomers);

                objLogger.Info("GetCustomers executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomers Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveCustomer
        /// </summary>
        /// <param name="custData">CustomerDetails</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveCustomer(Stream custData)
        {
            // Saves a customer and its address in one call to the SaveCustomer procedure. Company
            // name, ID, GST and PAN numbers, status and the ageing email switch come from the top
            // level of the body, while address, city, PIN, state, country name, region and phone
            // numbers come from the nested Address object, and all 17 values reach the procedure
            // together.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            string strRecMode = "";
            try
            {
                int nAddressID = 0;
                int nStateID = 0;
                int nStatus = 0;
                int nSendTicketAgeingEmail = 0;
                string strCompName = "";
                string strCustID = "";
                string strAddress = "";
                string strCity = "";
                string strPIN = "";
                string strLandline = "";
                string strMobile = "";
                string strMobile2 = "";
                string strPANNo = "";
                string strGSTNo = "";
                string strCountryName = "";
                string strRegion = "";


                string strJSONString = GetStringFromStream(custData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerDetails objCust = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCust != null)
                {
                    strRecMode = objCust.RecMode;
                    strCustID = objCust.CustomerID;
                    strCompName = objCust.CompanyName;
                    nAddressID = objCust.Address.AddressID;
                    strGSTNo = objCust.GSTNumber;
                    strPANNo = objCust.PANNumber;
                    strAddress = objCust.Address.Address;
                    strCity = objCust.Address.City;
                    strPIN = objCust.Address.PIN;
                    nStateID = objCust.Address.StateID;
                    strCountryName = objCust.Address.CountryName;                    
                    strRegion = objCust.Address.Region;
                    strLandline = objCust.Address.LandlineNo;
                    strMobile = objCust.Address.MobileNo1;
                    strMobile2 = objCust.Address.MobileNo2;
                    nStatus = objCust.IsActive;
                    nSendTicketAgeingEmail = objCust.SendTicketAgeingEmail;
                }

                DataSet dsSaveCustomer = new DataSet();

                DBParameter objParam1 = new DBParameter("@RecMode", strRecMode);
                DBParameter objParam2 = new DBParameter("@CustomerID", strCustID);
                DBParameter objParam3 = new DBParameter("@CompanyName", strCompName);
                DBParameter objParam4 = new DBParameter("@GSTNumber", strGSTNo);
                DBParameter objParam5 = new DBParameter("@PANNumber", strPANNo);
                DBParameter objParam6 = new DBParameter("@AddressID", nAddressID);
                DBParameter objParam7 = new DBParameter("@Address", strAddress);
                DBParameter objParam8 = new DBParameter("@City", strCity);
                DBParameter objParam9 = new DBParameter("@Pin", strPIN);
                DBParameter objParam10 = new DBParameter("@StateID", nStateID);
                DBParameter objParam11 = new DBParameter("@LandlineNo", strLandline);
                DBParameter objParam12 = new DBParameter("@MobileNo1", strMobile);
                DBParameter objParam13 = new DBParameter("@MobileNo2", strMobile2);
                // IsActive and SendTicketAgeingEmail arrive as ints and are sent as booleans; any
                // nonzero value becomes true, so 0 is the only way to send false.
                DBParameter objParam14 = new DBParameter("@IsActive", Convert.ToBoolean(nStatus));
                DBParameter objParam15 = new DBParameter("@CountryName", strCountryName);
                DBParameter objParam16 = new DBParameter("@Region", strRegion);
                DBParameter objParam17 = new DBParameter("@SendTicketAgeingEmail", Convert.ToBoolean(nSendTicketAgeingEmail));

                DBParameterCollection objParamCollection = new DBParameterCollection();

                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);
                objParamCollection.Add(objParam4);
                objParamCollection.Add(objParam5);
                objParamCollection.Add(objParam6);
                objParamCollection.Add(objParam7);
                objParamCollection.Add(objParam8);
                objParamCollection.Add(objParam9);
                objParamCollection.Add(objParam10);
                objParamCollection.Add(objParam11);
                objParamCollection.Add(objParam12);
                objParamCollection.Add(objParam13);
                objParamCollection.Add(objParam14);
                objParamCollection.Add(objParam15);
                objParamCollection.Add(objParam16);
                objParamCollection.Add(objParam17);

                dsSaveCustomer = _DBHelper.ExecuteDataSet("SaveCustomer", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsSaveCustomer);

                objLogger.Info("SaveCustomer executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveCustomer Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }
        /// <summary>
        /// method to DeleteCustomer
        /// </summary>
        /// <param name="custIDData">CustomerID</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteCustomer(Stream custIDData)
        {
            // Deletes a customer by CustomerID through DeleteCustomer and, as in DeleteUser, fills
            // Data from the first result table and sets Status 0 itself without calling
            // GetReturnObject.
            string sJSONString = "";
            string strCustID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(custIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerDetails objCust = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCust != null)
                {
                    strCustID = objCust.CustomerID;
                }

                DataSet dsDeleteCustomer = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerID", strCustID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteCustomer = _DBHelper.ExecuteDataSet("DeleteCustomer", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteCustomer != null && dsDeleteCustomer.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteCustomer.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteCustomer executed for ID: " + strCustID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteCustomer Error for ID:" + strCustID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomerContacts
        /// </summary>
        /// <param name="custData">CustomerID</param>
        /// <returns>customer contact list</returns>
        public Stream GetCustomerContacts(Stream custData)
        {
            // Lists the contacts of one customer through GetCustomerContacts, keyed by the
            // CustomerID string in the body; the customer ID is written into both the success and
            // the error log line so entries can be matched to a customer.
            string sJSONString = "";
            string strCustID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(custData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerDetails objCustomerDetails = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCustomerDetails != null)
                {
                    strCustID = objCustomerDetails.CustomerID;
                }

                DataSet dsGetCustomerContacts = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustomerID", strCustID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCustomerContacts = _DBHelper.ExecuteDataSet("GetCustomerContacts", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomerContacts);

                objLogger.Info("GetCustomerContacts executed for CustID:" + strCustID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomerContacts Error for CustID:" + strCustID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetUnMappedCustomerContacts
        /// </summary>
        /// <param name="custData">CustomerID</param>
        /// <returns>customer contact list</returns>
        public Stream GetUnMappedCustomerContacts(Stream custData)
        {
            // Runs GetUnMappedCustomerContacts with the same single @CustomerID parameter as
            // GetCustomerContacts, only the procedure differs. Its log lines reuse the
            // GetCustomerContacts label and are told apart only by the dash before CustID.
            string sJSONString = "";
            string strCustID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(custData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerDetails objCustomerDetails = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCustomerDetails != null)
                {
                    strCustID = objCustomerDetails.CustomerID;
                }

                DataSet dsGetCustomerContacts = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustomerID", strCustID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCustomerContacts = _DBHelper.ExecuteDataSet("GetUnMappedCustomerContacts", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomerContacts);

                objLogger.Info("GetCustomerContacts executed - CustID:" + strCustID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomerContacts Error - CustID:" + strCustID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveCustomerContact
        /// </summary>
        /// <param name="custContactData">CustomerContact</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveCustomerContact(Stream custContactData)
        {
            // Saves one contact of a customer through SaveCustomerContact, sending RecMode, the
            // owning CustomerID, the CustomerContactID and the name and gender fields. strCustID
            // is declared before the try so failures are logged against the customer; an empty
            // body stays empty, giving no object and leaving every local at its starting value.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            string strCustID = "";

            try
            {
                int nConID = 0;
                string strFName = "";
                string strMName = "";
                string strLName = "";
                string strGender = "";
                string strRecMode = "";

                string strJSONString = GetStringFromStream(custContactData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerContact objCust = JsonConvert.DeserializeObject<CustomerContact>(strJSONString);
                if (objCust != null)
                {
                    strRecMode = objCust.RecMode;                
                    nConID = objCust.CustomerContactID;
                    strCustID = objCust.CustomerID;
                    strFName = objCust.FirstName;
                    strMName = objCust.MiddleName;
                    strLName = objCust.LastName;
                    strGender = objCust.Gender;
                }

                DataSet dsSaveCustomerContact = new DataSet();

                DBParameter objParam1 = new DBParameter("@RecMode", strRecMode);
                DBParameter objParam4 = new DBParameter("@CustomerID", strCustID);
                DBParameter objParam5 = new DBParameter("@CustomerContactID", nConID);
                DBParameter objParam6 = new DBParameter("@FirstName", strFName);
                DBParameter objParam7 = new DBParameter("@MiddleName", strMName);
                DBParameter objParam8 = new DBParameter("@LastName", strLName);
                DBParameter objParam9 = new DBParameter("@Gender", strGender);

                DBParameterCollection objParamCollection = new DBParameterCollection();

                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam4);
                objParamCollection.Add(objParam5);
                objParamCollection.Add(objParam6);
                objParamCollection.Add(objParam7);
                objParamCollection.Add(objParam8);
                objParamCollection.Add(objParam9);

                dsSaveCustomerContact = _DBHelper.ExecuteDataSet("SaveCustomerContact", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsSaveCustomerContact);

                objLogger.Info("SaveCustomerContact executed for CustID:" + strCustID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveCustomerContact Error for CustID:" + strCustID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomerList
        /// </summary>
        /// <param name="custData">CustomerID</param>
        /// <returns>customer list</returns>
        public Stream GetCustomerList(Stream custData)
        {
            // Reads customers through GetCustomerList. The ID comes from CustomerID in the body
            // but is bound as @CustID, the name this procedure takes, unlike the @CustomerID used
            // by GetCustomers.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strCustID = "";
                string strJSONString = GetStringFromStream(custData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerDetails objCustomerDetails = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCustomerDetails != null)
                {
                    strCustID = objCustomerDetails.CustomerID;
                }

                DataSet dsGetCustomers = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustID", strCustID);
                
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCustomers = _DBHelper.ExecuteDataSet("GetCustomerList", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomers);

                objLogger.Info("GetCustomerList executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomerList Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomerListForGenTimesheets
        /// </summary>
        /// <param name="custData">CustomerID</param>
        /// <returns>customer list</returns>
        public Stream GetCustomerListForGenTimesheets(Stream custData)
        {
            // Follows the same flow as GetCustomerList with the same @CustID parameter, but runs
            // the GetCustomerListForGenTS procedure instead.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strCustID = "";
                string strJSONString = GetStringFromStream(custData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerDetails objCustomerDetails = JsonConvert.DeserializeObject<CustomerDetails>(strJSONString);
                if (objCustomerDetails != null)
                {
                    strCustID = objCustomerDetails.CustomerID;
                }

                DataSet dsGetCustomers = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustID", strCustID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCustomers = _DBHelper.ExecuteDataSet("GetCustomerListForGenTS", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomers);

                objLogger.Info("GetCustomerListForGenTS executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomerListForGenTS Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }


        /// <summary>
        /// method to GetProjectListForGenTimesheets
        /// </summary>
        /// <param name="projData">ProjectID and CustomerID</param>
        /// <returns>project list</returns>
        public Stream GetProjectListForGenTimesheets(Stream projData)
        {
            // Reads projects through GetProjectListForGenTS, filtered by both a project ID and a
            // customer ID taken from a Project body and bound as @ProjID and @CustID. Either value
            // may be absent; each is sent as the model leaves it, and the procedure decides how
            // the two filters combine.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strProjID = "";
                string strCustID = "";
                string strJSONString = GetStringFromStream(projData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Project objProjectDetails = JsonConvert.DeserializeObject<Project>(strJSONString);
                if (objProjectDetails != null)
                {
                    strProjID = objProjectDetails.ProjectID;
                    strCustID = objProjectDetails.CustomerID;
                }

                DataSet dsGetProjects = new DataSet();
                DBParameter objParam1 = new DBParameter("@ProjID", strProjID);
                DBParameter objParam2 = new DBParameter("@CustID", strCustID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);

                dsGetProjects = _DBHelper.ExecuteDataSet("GetProjectListForGenTS", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetProjects);

                objLogger.Info("GetProjectListForGenTS executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetProjectListForGenTS Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteCustomerContact
        /// </summary>
        /// <param name="custContactIDData">CustomerContactID</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteCustomerContact(Stream custContactIDData)
        {
            // Deletes one contact by its integer CustomerContactID through DeleteCustomerContact.
            // nConID lives outside the try so the error log can print the ID; it stays 0 when the
            // body yields no object, and 0 is then what the procedure receives.
            string sJSONString = "";
            int nConID = 0;

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(custContactIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerContact objCust = JsonConvert.DeserializeObject<CustomerContact>(strJSONString);
                if (objCust != null)
                {
                    nConID = objCust.CustomerContactID;
                }

                DataSet dsDeleteCustomerContact = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerContactID", nConID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteCustomerContact = _DBHelper.ExecuteDataSet("DeleteCustomerContact", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteCustomerContact != null && dsDeleteCustomerContact.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteCustomerContact.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteCustomerContact executed for ID: " + nConID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteCustomerContact Error for ID:" + nConID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetEmployees
        /// </summary>
        /// <param name="empData">EmployeeID</param>
        /// <returns>employee list</returns>
        public Stream GetEmployees(Stream empData)
        {
            // Reads employees through GetEmployees with the EmployeeID from the body as the only
            // filter, and builds the reply through GetReturnObject as the other read methods do.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strEmpID = "";
                string strJSONString = GetStringFromStream(empData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                EmployeeDetails objEmpDetails = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmpDetails != null)
                {
                    strEmpID = objEmpDetails.EmployeeID;
                }
                DataSet dsGetEmployees = new DataSet();
                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetEmployees = _DBHelper.ExecuteDataSet("GetEmployees", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetEmployees);

                objLogger.Info("GetEmployees executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetEmployees Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveEmployee
        /// </summary>
        /// <param name="empData">EmployeeDetails</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveEmployee(Stream empData)
        {
            // Saves a full employee record through one call to SaveEmployee: personal data, dates,
            // education, previous employer, bank details, document flags, role flags, and both a
            // current and a permanent address. Each value is copied from the body into a local
            // whose starting value stands when the body yields no object, then bound under its own
            // parameter name. strFName sits outside the try because it is the value both log lines
            // use to identify the employee.
            string sJSONString = "";
            string strFName = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nPAddressID = 0;
                int nCAddressID = 0;
                int nCStateID = 0;
                int nPStateID = 0;
                int nDepartmentID = 0;
                int nIsActive = 0;

                string strRecMode = "";
                string strEmpID = "";
                string strMName = "";
                string strLName = "";
                string strGender = "";
                string strMarStatus = "";
                string strDesignation = "";
                string strPersEmail = "";
                string strCAddress = "";
                string strCity = "";
                string strPIN = "";
                string strAadhaar = "";
                string strPanCard = "";
                string strLandline = "";
                string strMobile1 = "";
                string strMobile2 = "";
                string strPAddress = "";
                string strPCity = "";
                string strPPIN = "";
                string strCPLandline = "";
                string strCPMobile1 = "";
                string strCPMobile2 = "";
                
                string strHighestEdu = "";
                string strMSCertName = "";
                string strMSCertID = "";
                string strSoftSkills = "";
                string strOtherSkills = "";
                string strPrevCompName = "";
                string strPrevLocation = "";
                string strPrevDesignation = "";
                string strPrevReportingMgr = "";
                string strReasonForLeaving = "";
                string strBankName = "";
                string strBankAccno = "";
                string strIFSCCode = "";
                string strBankBranch = "";
                string strBankCity = "";
                string strPassportNo = "";
                string strCContactName = "";
                string strPContactName = "";
                string strEContactName = "";
                string strEContactNo = "";
                string strMachineId = "";
                string strNAVEmpDimCode = "";
                string strNAVVendorNo = "";
                int nEduDocRecd = 0;
                int nMSCertDocRecd = 0;
                int nCommAddDocRecd = 0;
                int nPermAddDocRecd = 0;
                int nAadhaarDocRecd = 0;
                int nPanCardRecd = 0;
                int nPassportRecd = 0;
                int nIsAppUser = 0;
                int nIsProjMgr = 0;
                int nIsHR = 0;
                int nYearOfPassing = 0;
                // These two counts are nullable, so an absent certificate year or previous tenure
                // can be passed as null rather than 0, while nYearOfPassing is a plain int and
                // always carries a number.
                int? nMSCertYOfPas = null;
                int? nPrevMonthsWorked = null;

                // All six dates are nullable; below, BirthDate, JoinDate and ConfirmationDate are
                // bound even when null, while the anniversary, leave and passport expiry dates are
                // bound only when they have a value.
                DateTime? dtLeaveDate = null;
                DateTime? dtBirthDate = null;
                DateTime? dtAnnDate = null;
                DateTime? dtJoinDate = null;
                DateTime? dtConfDate = null;
                DateTime? dtPassExpDate = null;

                string strJSONString = GetStringFromStream(empData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                // Dates in the body are parsed day-first with the dd/MM/yyyy pattern under the
                // invariant culture, so a value beginning 05/03 is read as the fifth day of the
                // third month, whatever the server's regional settings are.
                EmployeeDetails objEmp = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });
                if (objEmp != null)
                {
                    strRecMode = objEmp.RecMode;
                    strEmpID = objEmp.EmployeeID;
                    strNAVEmpDimCode = objEmp.NAVEmpDimCode;
                    strNAVVendorNo = objEmp.NAVVendorNo;
                    strFName = objEmp.FirstName;
                    strMName = objEmp.MiddleName;
                    strLName = objEmp.LastName;
                    strGender = objEmp.Gender;
                    strMarStatus = objEmp.MaritalStatus;
                    strDesignation = objEmp.Designation;
                    nDepartmentID = objEmp.DepartmentID;
                    strPersEmail = objEmp.PersonalEmailID;
                    strPassportNo = objEmp.PassportNo;
                    strAadhaar = objEmp.AadhaarNo;
                    strPanCard = objEmp.PANNo;
                    strMachineId = objEmp.MachineId;
                    dtBirthDate = objEmp.BirthDate;
                    dtAnnDate = objEmp.AnniversaryDate;
                    dtJoinDate = objEmp.JoinDate;
                    dtLeaveDate = objEmp.LeaveDate;
                    dtPassExpDate = objEmp.PassportExpDate;
                    dtConfDate = objEmp.ConfirmationDate;

                    strHighestEdu = objEmp.HighestEducation;
                    strMSCertName = objEmp.MSCertName;
                    strMSCertID = objEmp.MSCertID;
                    strSoftSkills = objEmp.SoftwareSkills;
                    strOtherSkills = objEmp.OtherSkills;
                    strPrevCompName = objEmp.PrevCompName;
                    strPrevLocation = objEmp.PrevLocation;
                    strPrevDesignation = objEmp.PrevDesignation;
                    strPrevReportingMgr = objEmp.PrevReportingMgr;
                    strReasonForLeaving = objEmp.ResonForLeaving;
                    strBankName = objEmp.BankName;
                    strBankAccno = objEmp.BankAccNo;
                    strIFSCCode = objEmp.IFSCCode;
                    strBankBranch = objEmp.BankBranch;
                    strBankCity = objEmp.BankCity;

                    strCContactName = objEmp.CContactName;
                    strPContactName = objEmp.PContactName;
                    strEContactName = objEmp.EContactName;
                    strEContactNo = objEmp.EContactNo;

                    //current address
                    nCAddressID = objEmp.AddressID;
                    // The current address fields come from the nested CAddress object, while its
                    // ID comes from the top-level AddressID property.
                    strCAddress = objEmp.CAddress.Address;
                    strCity = objEmp.CAddress.City;
                    strPIN = objEmp.CAddress.PIN;
                    nCStateID = objEmp.CAddress.StateID;
                    strLandline = objEmp.CAddress.LandlineNo;
                    strMobile1 = objEmp.CAddress.MobileNo1;
                    strMobile2 = objEmp.CAddress.MobileNo2;

                    // permanent Address
                    nPAddressID = objEmp.PAddressID;
                    // The permanent address fields come from the nested PAddress object, with its
                    // ID from the top-level PAddressID property; below they are bound under names
                    // prefixed with P, while the current address keeps the unprefixed names.
                    strPAddress = objEmp.PAddress.Address;
                    strPCity = objEmp.PAddress.City;
                    strPPIN = objEmp.PAddress.PIN;
                    nPStateID = objEmp.PAddress.StateID;
                    strCPLandline = objEmp.PAddress.LandlineNo;
                    strCPMobile1 = objEmp.PAddress.MobileNo1;
                    strCPMobile2 = objEmp.PAddress.MobileNo2;
                    
                    //document details
                    nYearOfPassing = objEmp.YearOfPassing;
                    nMSCertYOfPas = objEmp.MSCertYearOfPassing;
                    nPrevMonthsWorked = objEmp.PrevMonthsWorked;
                    nEduDocRecd = objEmp.EduDocRecd;
                    nMSCertDocRecd = objEmp.MSCertDocRecd;
                    nCommAddDocRecd = objEmp.CommAddDocRecd;
                    nPermAddDocRecd = objEmp.PermAddDocRecd;
                    nAadhaarDocRecd = objEmp.AadhaarDocRecd;
                    nPanCardRecd = objEmp.PanCardRecd;
                    nPassportRecd = objEmp.PassportRecd;
                    nIsAppUser = objEmp.IsApprovalUser;
                    nIsProjMgr = objEmp.IsProjectManager;
                    nIsActive = objEmp.IsActive;
                    nIsHR = objEmp.IsHR;
                }

                DataSet dsSaveEmp = new DataSet();
                // Parameters are added directly rather than through numbered variables, and
                // because several are conditional, the set the procedure receives varies from call
                // to call; a stored procedure parameter left out of the call must have a default
                // declared in the procedure.
                DBParameterCollection objParamCollection = new DBParameterCollection();

                objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                objParamCollection.Add(new DBParameter("@EmployeeID", strEmpID));
                objParamCollection.Add(new DBParameter("@FirstName", strFName));
                objParamCollection.Add(new DBParameter("@MiddleName", strMName));
                objParamCollection.Add(new DBParameter("@LastName", strLName));
                objParamCollection.Add(new DBParameter("@Gender", strGender));
                objParamCollection.Add(new DBParameter("@MaritalStatus", strMarStatus));
                // BirthDate is bound with DbType.DateTime even when it has no value, unlike the
                // anniversary date next, which is left out of the call entirely when empty.
                objParamCollection.Add(new DBParameter("@BirthDate", dtBirthDate, DbType.DateTime));
                if (dtAnnDate.HasValue)
                    objParamCollection.Add(new DBParameter("@AnniDate", dtAnnDate, DbType.DateTime));
                objParamCollection.Add(new DBParameter("@Designation", strDesignation));
                objParamCollection.Add(new DBParameter("@DepartmentID", nDepartmentID));
                objParamCollection.Add(new DBParameter("@JoinDate", dtJoinDate, DbType.DateTime));
                objParamCollection.Add(new DBParameter("@ConfirmationDate", dtConfDate, DbType.DateTime));
                if (dtLeaveDate.HasValue)
                    objParamCollection.Add(new DBParameter("@LeaveDate", dtLeaveDate, DbType.DateTime));
                objParamCollection.Add(new DBParameter("@EmergencyContactName", strEContactName));
                objParamCollection.Add(new DBParameter("@EmergencyContactNo", strEContactNo));
                objParamCollection.Add(new DBParameter("@PersonalEmailID", strPersEmail));
                objParamCollection.Add(new DBParameter("@PassportNo", strPassportNo));

                if (dtPassExpDate.HasValue)
                    objParamCollection.Add(new DBParameter("@PassportExpDate", dtPassExpDate, DbType.DateTime));

                objParamCollection.Add(new DBParameter("@AadhaarNo", strAadhaar));

                objParamCollection.Add(new DBParameter("@PANNo", strPanCard));

                // IsActive is bound as the raw int here, unlike the save methods that convert it
                // with Convert.ToBoolean, so the procedure receives whatever number the client
                // sent.
                objParamCollection.Add(new DBParameter("@IsActive", nIsActive));

                objParamCollection.Add(new DBParameter("@HighestEdu", strHighestEdu));
                objParamCollection.Add(new DBParameter("@YearOfPassing", nYearOfPassing));
                objParamCollection.Add(new DBParameter("@MSCertName", strMSCertName));
                objParamCollection.Add(new DBParameter("@MSCertID", strMSCertID));
                objParamCollection.Add(new DBParameter("@MSCertYearOfPassing", nMSCertYOfPas));

                objParamCollection.Add(new DBParameter("@SoftwareSkills", strSoftSkills));
                objParamCollection.Add(new DBParameter("@OtherSkills", strOtherSkills));

                objParamCollection.Add(new DBParameter("@PrevCompName", strPrevCompName));
                objParamCollection.Add(new DBParameter("@PrevLocation", strPrevLocation));
                objParamCollection.Add(new DBParameter("@PrevDesignation", strPrevDesignation));
                objParamCollection.Add(new DBParameter("@PrevReportingMgr", strPrevReportingMgr));
                objParamCollection.Add(new DBParameter("@PrevMonthsWorked", nPrevMonthsWorked));
                objParamCollection.Add(new DBParameter("@ReasonForLeaving", strReasonForLeaving));

                objParamCollection.Add(new DBParameter("@BankName", strBankName));
                objParamCollection.Add(new DBParameter("@BankAccNo", strBankAccno));
                objParamCollection.Add(new DBParameter("@IFSCCode", strIFSCCode));
                objParamCollection.Add(new DBParameter("@BankBranch", strBankBranch));
                objParamCollection.Add(new DBParameter("@BankCity", strBankCity));

                //document details
                objParamCollection.Add(new DBParameter("@EduDocRecd", nEduDocRecd));
                // The document-received flags and the approval, project manager and HR flags are
                // bound as plain ints, like IsActive, without conversion to booleans.
                objParamCollection.Add(new DBParameter("@MSCertRecd", nMSCertDocRecd));
                objParamCollection.Add(new DBParameter("@CommAddrRecd", nCommAddDocRecd));
                objParamCollection.Add(new DBParameter("@PermAddrRecd", nPermAddDocRecd));
                objParamCollection.Add(new DBParameter("@AadhaarRecd", nAadhaarDocRecd));
                objParamCollection.Add(new DBParameter("@PanCardRecd", nPanCardRecd));
                objParamCollection.Add(new DBParameter("@PassportRecd", nPassportRecd));
                objParamCollection.Add(new DBParameter("@IsApprovalUser", nIsAppUser));
                objParamCollection.Add(new DBParameter("@IsProjectManager", nIsProjMgr));
                objParamCollection.Add(new DBParameter("@IsHR", nIsHR));

                objParamCollection.Add(new DBParameter("@CommContactName", strCContactName));
                
                objParamCollection.Add(new DBParameter("@AddressID", nCAddressID));
                objParamCollection.Add(new DBParameter("@Address", strCAddress));
                objParamCollection.Add(new DBParameter("@City", strCity));
                objParamCollection.Add(new DBParameter("@PIN", strPIN));
                objParamCollection.Add(new DBParameter("@StateID", nCStateID));
                objParamCollection.Add(new DBParameter("@LandlineNo", strLandline));
                objParamCollection.Add(new DBParameter("@MobileNo1", strMobile1));
                objParamCollection.Add(new DBParameter("@MobileNo2", strMobile2));

                objParamCollection.Add(new DBParameter("@PermanentContactName", strPContactName));

                objParamCollection.Add(new DBParameter("@PAddressID", nPAddressID));
                objParamCollection.Add(new DBParameter("@PAddress", strPAddress));
                objParamCollection.Add(new DBParameter("@PCity", strPCity));
                objParamCollection.Add(new DBParameter("@PPIN", strPPIN));
                objParamCollection.Add(new DBParameter("@PStateID", nPStateID));
                objParamCollection.Add(new DBParameter("@PLandlineNo", strCPLandline));
                objParamCollection.Add(new DBParameter("@PMobileNo1", strCPMobile1));
                objParamCollection.Add(new DBParameter("@PMobileNo2", strCPMobile2));
                objParamCollection.Add(new DBParameter("@MachineId", strMachineId));

                objParamCollection.Add(new DBParameter("@NAVEmpDimCode", strNAVEmpDimCode));
                objParamCollection.Add(new DBParameter("@NAVVendorNo", strNAVVendorNo));
                
                // This is the only database call in the method, so on this side there is no
                // partial save: either the procedure returns a data set that becomes the reply, or
                // the exception path reports Status -1.
                dsSaveEmp = _DBHelper.ExecuteDataSet("SaveEmployee", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsSaveEmp);

                objLogger.Info("SaveEmployee executed - FirstName" + strFName );
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveEmployee Error - FirstName" + strFName, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }
        /// <summary>
        /// method to DeleteEmployee
        /// </summary>
        /// <param name="empIDData">EmpID</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteEmployee(Stream empIDData)
        {
            // Deletes an employee by EmployeeID through DeleteEmployee and builds the reply from
            // the first result table with Status 0, as the other delete methods do.
            string sJSONString = "";
            string strEmpID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(empIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                EmployeeDetails objEmp = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmp != null)
                {
                    strEmpID = objEmp.EmployeeID;
                }

                DataSet dsDeleteEmployee = new DataSet();

                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteEmployee = _DBHelper.ExecuteDataSet("DeleteEmployee", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteEmployee != null && dsDeleteEmployee.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteEmployee.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteEmployee executed for ID: " + strEmpID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteEmployee Error for ID: " + strEmpID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }
        /// <summary>
        /// method to GetUnMappedEmployees
        /// </summary>
        /// <param name="empData">EmployeeID</param>
        /// <returns>employee list</returns>
        public Stream GetUnMappedEmployees(Stream empData)
        {
            // Runs GetUnMappedEmployees with the same single @EmployeeID filter as GetEmployees;
            // only the procedure differs.
            string sJSONString = "";
            string strEmpID = "";

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(empData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                EmployeeDetails objEmpDetails = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmpDetails != null)
                {
                    strEmpID = objEmpDetails.EmployeeID;
                }

                DataSet dsGetEmployees = new DataSet();
                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetEmployees = _DBHelper.ExecuteDataSet("GetUnMappedEmployees", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetEmployees);

                objLogger.Info("GetUnMappedEmployees executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetUnMappedEmployees Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveEmpPhoto
        /// </summary>
        /// <param name="empFileData">EmployeeDetails details in JSON format</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveEmpPhoto(Stream empFileData)
        {
            // Stores an employee photo: the body carries the file name and the image as base64
            // text, the content type is derived from the file extension, and the decoded bytes go
            // to SaveEmpPhoto as a binary parameter together with RecMode, employee ID and file
            // name.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strRecMode = "I";
                string strFileName = "";
                string strEmpID = "";
                string strBase64File = "";

                string strJSONString = GetStringFromStream(empFileData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                EmployeeDetails objEmp = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmp != null)
                {
                    strRecMode = objEmp.RecMode;
                    strEmpID = objEmp.EmployeeID;
                    strFileName = objEmp.PhotoFileName;
                    strBase64File = objEmp.Photo;
                }

                string strFileExtension = "";
                string strFileContentType = "";
                byte[] bFileData;

                // The extension is everything from the last dot onward, so photo.v1.JPG gives
                // .JPG, and a name without a dot gives an empty extension. A null PhotoFileName
                // makes LastIndexOf throw, which ends in the Status -1 reply.
                int extensionIndex = strFileName.LastIndexOf(".");
                strFileExtension = extensionIndex >= 0 ? strFileName.Substring(extensionIndex) : "";

                // The comparison uses the lowercased extension, so .JPG, .Jpeg and .jpeg all map
                // to image/jpeg and .PNG to image/png; any other extension, including none, leaves
                // the content type empty while the bytes are still sent.
                switch (strFileExtension.ToLower())
                {
                    case ".jpg":
                    case ".jpeg":
                        strFileContentType = "image/jpeg";
                        break;
                    case ".png":
                        strFileContentType = "image/png";
                        break;
                    default:
                        strFileContentType = "";
                        break;
                }

                // Convert.FromBase64String throws a FormatException for text that is not valid
                // base64 and an ArgumentNullException for null; both happen before the database
                // call and are caught below.
                bFileData = Convert.FromBase64String(strBase64File);

                DataSet dsSaveFile = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                objParamCollection.Add(new DBParameter("@EmployeeID", strEmpID));
                // The decoded bytes are bound with DbType.Binary so they travel as raw binary data
                // rather than text.
                objParamCollection.Add(new DBParameter("@File", bFileData, DbType.Binary));
                objParamCollection.Add(new DBParameter("@FileContentType", strFileContentType));
                objParamCollection.Add(new DBParameter("@FileName", strFileName));

                dsSaveFile = _DBHelper.ExecuteDataSet("SaveEmpPhoto", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsSaveFile);

                objLogger.Info("SaveEmpPhoto executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveEmpPhoto Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetEmpPhoto
        /// </summary>
        /// <param name="empFileData">empFileData details in JSON format</param>
        /// <returns>file details</returns>
        public Stream GetEmpPhoto(Stream empFileData)
        {
            // Fetches the stored photo for the EmployeeID in the body through GetEmpPhoto; this
            // method does no conversion of its own, so the form of the returned data is whatever
            // GetReturnObject produces from the data set.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strEmpID = "";
                string strJSONString = GetStringFromStream(empFileData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                EmployeeDetails objEmp = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmp != null)
                {
                    strEmpID = objEmp.EmployeeID;
                }

                DataSet dsGetEmp = new DataSet();
                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetEmp = _DBHelper.ExecuteDataSet("GetEmpPhoto", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetEmp);

                objLogger.Info("GetEmpPhoto executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetEmpPhoto Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetEmployees No Filter -Ticket assignment
        /// </summary>
        /// <param name="empData">EmployeeID and TicketID</param>
        /// <returns>employee list</returns>
        public Stream GetEmployeesForTicketAssign(Stream empData)
        {
            // Lists employees for assigning a ticket: the EmployeeID and a 64-bit TicketID are
            // read from the same EmployeeDetails body and sent to GetEmployeesForTicketAssignment.
            // A body that yields no object leaves the ticket ID at 0.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strEmpID = "";
                long nTicketID = 0;
                string strJSONString = GetStringFromStream(empData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                EmployeeDetails objEmpDetails = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmpDetails != null)
                {
                    strEmpID = objEmpDetails.EmployeeID;
                    nTicketID = objEmpDetails.TicketID;
                }
                DataSet dsGetEmployees = new DataSet();
                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);
                DBParameter objParam2 = new DBParameter("@TicketID", nTicketID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);

                dsGetEmployees = _DBHelper.ExecuteDataSet("GetEmployeesForTicketAssignment", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetEmployees);

                objLogger.Info("GetEmployeesForTicketAssignment executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetEmployeesForTicketAssignment Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetEmployees for Exp approvals configuration master. 
        /// </summary>
        /// <param name="empData">EmployeeID</param>
        /// <returns>employee list</returns>
        public Stream GetEmployeesForExpApprovalConfig(Stream empData)
        {
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strEmpID = "";
                string strJSONString = GetStringFromStream(empData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                EmployeeDetails objEmpDetails = JsonConvert.DeserializeObject<EmployeeDetails>(strJSONString);
                if (objEmpDetails != null)
                {
                    strEmpID = objEmpDetails.EmployeeID;
                }
                DataSet dsGetEmployees = new DataSet();
                // The EmployeeID from the body is bound under the name @EmpUserID, which is the
                // parameter name this procedure takes, unlike the @EmployeeID used by the other
                // employee reads.
                DBParameter objParam1 = new DBParameter("@EmpUserID", strEmpID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetEmployees = _DBHelper.ExecuteDataSet("GetEmployeesForExpApprovalConfig", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetEmployees);

                objLogger.Info("GetEmployeesForExpApprovalConfig executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetEmployeesForExpApprovalConfig Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomerAMC
        /// </summary>
        /// <param name="custAMCData">CustomerAMCDetails</param>
        /// <returns>customer AMC details</returns>
        public Stream GetCustomerAMC(Stream custAMCData)
        {
            // Reads AMC records through GetCustomersAMCDetails with three filters from the body:
            // the AMC ID, the customer ID and the logged-in user ID. With no object, the ID stays
            // 0 and both strings stay empty.
            string sJSONString = "";
            string strLoggedInUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nCustAMCID = 0;
                string strCustID = "";
                string strJSONString = GetStringFromStream(custAMCData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerAMCDetails objCustAMCDet = JsonConvert.DeserializeObject<CustomerAMCDetails>(strJSONString);
                if (objCustAMCDet != null)
                {
                    nCustAMCID = objCustAMCDet.CustAMCID;
                    strCustID = objCustAMCDet.CustomerID;
                    strLoggedInUserID = objCustAMCDet.LoggedInUserID;
                }

                DataSet dsGetCustomersAMC = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);
                DBParameter objParam2 = new DBParameter("@CustomerID", strCustID);
                DBParameter objParam3 = new DBParameter("@LoggedInUserID", strLoggedInUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);
                
                dsGetCustomersAMC = _DBHelper.ExecuteDataSet("GetCustomersAMCDetails", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomersAMC);

                objLogger.Info("GetCustomersAMCDetails executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomersAMCDetails Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveCustomerAMC
        /// </summary>
        /// <param name="custAMCData">CustomerAMCDetails</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveCustomerAMC(Stream custAMCData)
        {
            // Saves one AMC record through SaveCustomerAMC, carrying the customer and project it
            // covers, its start and end dates, working hours per day, type and active flag. The
            // acting user is taken from the body's CreatedBy property, bound as @LoggedInUser and
            // used to identify the caller in both log lines.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            try
            {
                int nCustAMCID = 0;
                int nWorkingHours = 0;
                int nIsActive = 0;
                int nAMCType = 0;
                string strRecMode = "";
                string strCustID = "";
                string strProjID = "";
                DateTime? dtAMCStart = null;
                DateTime? dtAMCEnd = null;


                string strJSONString = GetStringFromStream(custAMCData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                // Dates are parsed day-first with dd/MM/yyyy under the invariant culture, so the
                // first two digits are the day and the next two the month.
                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });
                if (objCustAMC != null)
                {
                    strRecMode = objCustAMC.RecMode;
                    nCustAMCID = objCustAMC.CustAMCID;
                    strCustID = objCustAMC.CustomerID;
                    strProjID = objCustAMC.ProjectID;
                    dtAMCStart = objCustAMC.AMCStartDate;
                    dtAMCEnd = objCustAMC.AMCEndDate;
                    nWorkingHours = objCustAMC.WorkingHoursPerDay;
                    strLoggedInUserID = objCustAMC.CreatedBy;
                    nIsActive = objCustAMC.IsActive;
                    nAMCType = objCustAMC.AMCType;
                }

                DataSet dsGetCustomersAMC = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                objParamCollection.Add(new DBParameter("@CustAMCID", nCustAMCID));
                objParamCollection.Add(new DBParameter("@CustomerID", strCustID));
                objParamCollection.Add(new DBParameter("@ProjectID", strProjID));
                // Start and end dates are bound only when present, so a record saved without one
                // of them leaves that parameter to the procedure's own default.
                if (dtAMCStart.HasValue)
                    objParamCollection.Add(new DBParameter("@StartDate", dtAMCStart, DbType.DateTime));
                if (dtAMCEnd.HasValue)
                    objParamCollection.Add(new DBParameter("@EndDate", dtAMCEnd, DbType.DateTime));
                objParamCollection.Add(new DBParameter("@WorkingHoursPerDay", nWorkingHours));
                objParamCollection.Add(new DBParameter("@LoggedInUser", strLoggedInUserID));
                // IsActive is converted so that 0 sends false and any other int sends true, while
                // AMCType stays an int and is bound as @CustAMCType.
                objParamCollection.Add(new DBParameter("@IsActive", Convert.ToBoolean(nIsActive)));
                objParamCollection.Add(new DBParameter("@CustAMCType", nAMCType));
                
                dsGetCustomersAMC = _DBHelper.ExecuteDataSet("SaveCustomerAMC", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomersAMC);

                objLogger.Info("SaveCustomerAMC executed by - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveCustomerAMC Error by - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteCustomerAMC
        /// </summary>
        /// <param name="custAMCIDData">CustAMCID</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteCustomerAMC(Stream custAMCIDData)
        {
            // Deletes an AMC record by its integer ID through DeleteCustomerAMC, building Data
            // from the first result table and setting Status 0 itself. The ID is held outside the
            // try so the error log can report it; with no object in the body it stays 0.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            int nCustAMCID = 0;
            try
            {
                string strJSONString = GetStringFromStream(custAMCIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(strJSONString);
                if (objCustAMC != null)
                {
                    nCustAMCID = objCustAMC.CustAMCID;
                }

                DataSet dsDeleteCustomerAMC = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteCustomerAMC = _DBHelper.ExecuteDataSet("DeleteCustomerAMC", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteCustomerAMC != null && dsDeleteCustomerAMC.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteCustomerAMC.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteCustomerAMC executed for ID: " + nCustAMCID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteCustomerAMC Error for ID: " + nCustAMCID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to CalculateAMCHours
        /// </summary>
        /// <param name="custAMCIDData">CustAMCID</param>
        /// <returns>result in JSON format</returns>
        public Stream CalculateAMCHours(Stream custAMCIDData)
        {
            // Asks CalculateAMCHours to compute hours for one AMC record, sending the AMC ID, the
            // customer ID and the acting user taken from CreatedBy. No calculation happens in this
            // method; it forwards the values and wraps the result, and the ID and user are kept
            // outside the try so both log lines can name them.
            string sJSONString = "";
            string strUserID = "";
            ReturnObject objReturn = new ReturnObject();
            int nCustAMCID = 0;
            try
            {
                string strJSONString = GetStringFromStream(custAMCIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                string strCustID = "";

                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(strJSONString);
                if (objCustAMC != null)
                {
                    nCustAMCID = objCustAMC.CustAMCID;
                    strCustID = objCustAMC.CustomerID;
                    strUserID = objCustAMC.CreatedBy;
                }

                DataSet dsCalcAMCHours = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);
                DBParameter objParam2 = new DBParameter("@CustomerID", strCustID);
                DBParameter objParam3 = new DBParameter("@LoggedInUser", strUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);

                dsCalcAMCHours = _DBHelper.ExecuteDataSet("CalculateAMCHours", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsCalcAMCHours);

                objLogger.Info("CalculateAMCHours executed for ID: " + nCustAMCID.ToString() + " by:" + strUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("CalculateAMCHours Error for ID: " + nCustAMCID.ToString() + " by:" + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetAMCMonthlySummary
        /// </summary>
        /// <param name="custAMCIDData">CustAMCID</param>
        /// <returns>AMC monthly summary</returns>
        public Stream GetAMCMonthlySummary(Stream custAMCIDData)
        {
            // Takes the same three inputs as CalculateAMCHours, the AMC ID, the customer ID and
            // CreatedBy as @LoggedInUser, and sends them to GetCustomerAMCMonthlySummary, so the
            // monthly figures come entirely from that procedure.
            string sJSONString = "";
            string strUserID = "";
            ReturnObject objReturn = new ReturnObject();
            int nCustAMCID = 0;
            try
            {
                string strJSONString = GetStringFromStream(custAMCIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                string strCustID = "";

                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(strJSONString);
                if (objCustAMC != null)
                {
                    nCustAMCID = objCustAMC.CustAMCID;
                    strCustID = objCustAMC.CustomerID;
                    strUserID = objCustAMC.CreatedBy;
                }

                DataSet dsGetAMCSummary = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);
                DBParameter objParam2 = new DBParameter("@CustomerID", strCustID);
                DBParameter objParam3 = new DBParameter("@LoggedInUser", strUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);

                dsGetAMCSummary = _DBHelper.ExecuteDataSet("GetCustomerAMCMonthlySummary", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetAMCSummary);

                objLogger.Info("GetCustomerAMCMonthlySummary executed for ID: " + nCustAMCID.ToString() + " by:" + strUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomerAMCMonthlySummary Error for ID: " + nCustAMCID.ToString() + " by:" + strUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomerAMCLines
        /// </summary>
        /// <param name="custAMCData">CustAMCID</param>
        /// <returns>AMC line list</returns>
        public Stream GetCustomerAMCLines(Stream custAMCData)
        {
            // Lists the lines of one AMC record through GetCustomersAMCLines; only CustAMCID is
            // read from the CustomerAMCLines body, and with no object it is sent as 0.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nCustAMCID = 0;
                string strJSONString = GetStringFromStream(custAMCData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerAMCLines objCustALines = JsonConvert.DeserializeObject<CustomerAMCLines>(strJSONString);
                if (objCustALines != null)
                {
                    nCustAMCID = objCustALines.CustAMCID;
                }

                DataSet dsGetCustAMC = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetCustAMC = _DBHelper.ExecuteDataSet("GetCustomersAMCLines", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustAMC);

                objLogger.Info("GetCustomersAMCLines executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomersAMCLines Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveAMCLine
        /// </summary>
        /// <param name="custAMCLineData">list of CustomerAMCLines</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveAMCLine(Stream custAMCLineData)
        {
            // Saves a list of AMC lines, calling SaveAMCLine once per item, and folds the Count
            // values those calls return into one comma-separated string that goes back in the
            // final reply. The reply comes from the last item processed, and an empty list or no
            // object leaves objReturn as freshly constructed. nCustAMCID sits outside the try so a
            // failure is logged with the AMC ID of the item being processed.
            string sJSONString = "";
            int nCustAMCID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strJSONString = GetStringFromStream(custAMCLineData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                // The body is a JSON array rather than a single object, and each element's dates
                // are parsed day-first with dd/MM/yyyy under the invariant culture.
                List<CustomerAMCLines> objCustAMCLines = JsonConvert.DeserializeObject<List<CustomerAMCLines>>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });

                string strRecMode = "";
                string strUserID = "";
                string strInvoiceNo = "";
                string strRemarks = "";

                DateTime? dtPaid = null;
                DateTime? dtInvDate = null;
                // AMCLineDate is the only non-nullable date, so it is always bound, while the
                // invoice and paid dates are bound only when present.
                DateTime dtAMCLineDate;
                decimal nPurDays = 0;
                decimal nPurHours = 0;
                decimal nPerDayRate = 0;
                decimal nAmount = 0;

                string strReturnData = "";
                // nCntr counts the items processed so far; it equals the list's Count only on the
                // last item, which is the only place the trailing comma is trimmed.
                int nCntr = 0;
                if (objCustAMCLines != null)
                {
                    foreach (CustomerAMCLines objAMCLine in objCustAMCLines)
                    {
                        nCntr++;
                        dtInvDate = null;

                        strRecMode = objAMCLine.RecMode;
                        nCustAMCID = objAMCLine.CustAMCID;
                        dtAMCLineDate = objAMCLine.AMCLineDate;
                        nPurDays = objAMCLine.PurDays;
                        nPurHours = objAMCLine.PurHours;
                        nPerDayRate = objAMCLine.PerDayRate;
                        nAmount = objAMCLine.Amount;
                        strInvoiceNo = objAMCLine.InvoiceNo;
                        dtInvDate = objAMCLine.InvoiceDate;
                        dtPaid = objAMCLine.PaidDate;
                        strRemarks = objAMCLine.AMCLineRemarks;
                        strUserID = objAMCLine.LoggedInUserID;

                        // A new parameter collection is built for every item, so parameters bound
                        // for one line, including its optional dates, never carry into the next
                        // call.
                        DataSet dsSaveAMCLine = new DataSet();

                        DBParameterCollection objParamCollection = new DBParameterCollection();
                        objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                        objParamCollection.Add(new DBParameter("@CustAMCID", nCustAMCID));
                        objParamCollection.Add(new DBParameter("@AMCLineDate", dtAMCLineDate, DbType.DateTime));
                        objParamCollection.Add(new DBParameter("@PurDays", nPurDays, DbType.Decimal));
                        objParamCollection.Add(new DBParameter("@PurHours", nPurHours, DbType.Decimal));
                        objParamCollection.Add(new DBParameter("@PerDayRate", nPerDayRate, DbType.Decimal));
                        objParamCollection.Add(new DBParameter("@Amount", nAmount, DbType.Decimal));
                        objParamCollection.Add(new DBParameter("@InvoiceNo", strInvoiceNo));
                        if (dtInvDate.HasValue)
                            objParamCollection.Add(new DBParameter("@InvoiceDate", dtInvDate, DbType.DateTime));
                        if (dtPaid.HasValue)
                            objParamCollection.Add(new DBParameter("@PaidDate", dtPaid, DbType.DateTime));
                        objParamCollection.Add(new DBParameter("@AMCLineRemarks", strRemarks));
                        objParamCollection.Add(new DBParameter("@ModifiedBy", strUserID));

                        dsSaveAMCLine = _DBHelper.ExecuteDataSet("SaveAMCLine", objParamCollection, CommandType.StoredProcedure);
                        // The Count column is read only when the call returned a table with at
                        // least one row; items whose result has no row add nothing to the running
                        // string.
                        if (dsSaveAMCLine != null && dsSaveAMCLine.Tables.Count > 0 && dsSaveAMCLine.Tables[0].Rows.Count > 0)
                        {
                            // The first row's Count value is appended with a comma. For three
                            // items returning 1, 1 and 0, the string grows to '1,' then '1,1,'
                            // then '1,1,0,', and on the third item the trailing comma is removed,
                            // leaving '1,1,0'.
                            strReturnData = strReturnData + dsSaveAMCLine.Tables[0].Rows[0]["Count"].ToString() + ",";
                            if (nCntr == objCustAMCLines.Count)
                            {
                                if (strReturnData != "")
                                    strReturnData = strReturnData.Remove(strReturnData.Length - 1);
                            }
                            // The accumulated text is written back into this item's Count cell, so
                            // the data set handed to GetReturnObject carries the running list
                            // instead of only this item's value; after the last item it holds the
                            // full list.
                            dsSaveAMCLine.Tables[0].Rows[0]["Count"] = strReturnData;

                        }



                        // objReturn is replaced on every pass, so only the reply built from the
                        // last item's data set is serialized; earlier replies are dropped, and
                        // their Count values survive only through the running string.
                        objReturn = GetReturnObject(dsSaveAMCLine);

                        objLogger.Info("SaveAMCLine executed for AMCID: " + objAMCLine.CustAMCID.ToString() + " AMCLineDate: " + objAMCLine.AMCLineDate.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure on any item ends the loop; the items before it have already been sent
                // to SaveAMCLine, and the reply carries only the error, not their counts.
                objLogger.Error("SaveAMCLine Error for AMCID:" + nCustAMCID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteAMCLine
        /// </summary>
        /// <param name="custAMCLineData">CustomerAMCLines</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteAMCLine(Stream custAMCLineData)
        {
            // Deletes one AMC line identified by the AMC ID and the line date, and passes the
            // acting user as @LoggedInUserID. The ID and the date sit outside the try because the
            // error log prints them.
            string sJSONString = "";
            int nCustAMCID = 0;
            DateTime? dtLineDate = null;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strLoggedInUserID = "";
                string strJSONString = GetStringFromStream(custAMCLineData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerAMCLines objAMCLines = JsonConvert.DeserializeObject<CustomerAMCLines>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });
                if (objAMCLines != null)
                {
                    nCustAMCID = objAMCLines.CustAMCID;
                    dtLineDate = objAMCLines.AMCLineDate;
                    strLoggedInUserID = objAMCLines.LoggedInUserID;
                }

                DataSet dsDeleteAMCLine = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);
                // The line date is bound even when it is null, so the procedure always receives
                // both the AMC ID and the date that name the line.
                DBParameter objParam2 = new DBParameter("@AMCLineDate", dtLineDate, DbType.DateTime);
                DBParameter objParam3 = new DBParameter("@LoggedInUserID", strLoggedInUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);

                dsDeleteAMCLine = _DBHelper.ExecuteDataSet("DeleteCustomerAMCLine", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteAMCLine != null && dsDeleteAMCLine.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteAMCLine.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                // On a nullable date, ToString gives an empty string when there is no value, so
                // the log line simply ends after its label instead of throwing.
                objLogger.Info("DeleteCustomerAMCLine executed for CustAMCID: " + nCustAMCID.ToString() + " - AMCLineDate: " + dtLineDate.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteCustomerAMCLine Error for CustAMCID:" + nCustAMCID.ToString() + " - AMCLineDate: " + dtLineDate.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to ActivateCustomerAMC
        /// </summary>
        /// <param name="custAMCIDData">CustAMCID</param>
        /// <returns>result in JSON format</returns>
        public Stream ActivateCustomerAMC(Stream custAMCIDData)
        {
            // Activates one AMC record by ID through ActivateCustomerAMC; like the delete methods,
            // it builds Data from the first result table and sets Status 0 itself instead of
            // calling GetReturnObject.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            int nCustAMCID = 0;
            try
            {
                string strJSONString = GetStringFromStream(custAMCIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(strJSONString);
                if (objCustAMC != null)
                {
                    nCustAMCID = objCustAMC.CustAMCID;
                }

                DataSet dsActivateCustomerAMC = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerAMCID", nCustAMCID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsActivateCustomerAMC = _DBHelper.ExecuteDataSet("ActivateCustomerAMC", objParamCollection, CommandType.StoredProcedure);

                if (dsActivateCustomerAMC != null && dsActivateCustomerAMC.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsActivateCustomerAMC.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("ActivateCustomerAMC executed for ID: " + nCustAMCID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("ActivateCustomerAMC Error for ID: " + nCustAMCID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetCustomerBREP
        /// </summary>
        /// <param name="custBREPData">CustomerBREPDetails</param>
        /// <returns>customer BREP details</returns>
        public Stream GetCustomerBREP(Stream custBREPData)
        {
            // Reads BREP records through GetCustomersBREPDetails, filtered by the BREP ID and the
            // customer ID from the body; with no object they stay at their starting values, 0 and
            // an empty string.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nCustBRPID = 0;
                string strCustID = "";
                string strJSONString = GetStringFromStream(custBREPData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                CustomerBREPDetails objCustBREP = JsonConvert.DeserializeObject<CustomerBREPDetails>(strJSONString);
                if (objCustBREP != null)
                {
                    nCustBRPID = objCustBREP.CustBREPID;
                    strCustID = objCustBREP.CustomerID;
                }

                DataSet dsGetCustomerBREP = new DataSet();
                DBParameter objParam1 = new DBParameter("@CustomerBREPID", nCustBRPID);
                DBParameter objParam2 = new DBParameter("@CustomerID", strCustID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);

                dsGetCustomerBREP = _DBHelper.ExecuteDataSet("GetCustomersBREPDetails", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetCustomerBREP);

                objLogger.Info("GetCustomersBREPDetails executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomersBREPDetails Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveCustomerBREP
        /// </summary>
        /// <param name="custBREPData">CustomerBREPDetails</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveCustomerBREP(Stream custBREPData)
        {
            // Saves one BREP record for a customer and product, with its date, due date, paid date
            // and amount. The acting user comes from CreatedBy, is bound as @LoggedInUser and is
            // held outside the try for the error log, and dates are parsed day-first as in the
            // other save methods.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            string strCreatedBy = "";
            try
            {
                int nCustBRPID = 0;
                int nProductID = 0;
                string strRecMode = "";
                string strCustID = "";

                DateTime? dtBREPDate = null;
                DateTime? dtBREPDueDate = null;
                DateTime? dtBREPPaidDate = null;
                decimal nBREPAmt = 0;

                string strJSONString = GetStringFromStream(custBREPData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerBREPDetails objCustBREP = JsonConvert.DeserializeObject<CustomerBREPDetails>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });
                if (objCustBREP != null)
                {
                    strRecMode = objCustBREP.RecMode;
                    nCustBRPID = objCustBREP.CustBREPID;
                    strCustID = objCustBREP.CustomerID;
                    nProductID = objCustBREP.ProductID;
                    dtBREPDate = objCustBREP.BREPDate;
                    dtBREPDueDate = objCustBREP.BREPDueDate;
                    dtBREPPaidDate = objCustBREP.BREPPaidDate;
                    nBREPAmt = objCustBREP.BREPAmount;
                    strCreatedBy = objCustBREP.CreatedBy;
                }

                DataSet dsSaveCustomerBREP = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                objParamCollection.Add(new DBParameter("@CustomerBREPID", nCustBRPID));
                objParamCollection.Add(new DBParameter("@CustomerID", strCustID));
                objParamCollection.Add(new DBParameter("@ProductID", nProductID));
                // Each of the three dates is bound only when it has a value, so a record without a
                // paid date leaves @BREPPaidDate out of the call entirely.
                if (dtBREPDate.HasValue)
                    objParamCollection.Add(new DBParameter("@BREPDate", dtBREPDate, DbType.DateTime));
                if (dtBREPDueDate.HasValue)
                    objParamCollection.Add(new DBParameter("@BREPDueDate", dtBREPDueDate, DbType.DateTime));
                if (dtBREPPaidDate.HasValue)
                    objParamCollection.Add(new DBParameter("@BREPPaidDate", dtBREPPaidDate, DbType.DateTime));
                // The amount is a decimal bound without an explicit DbType, unlike the AMC line
                // amounts, which name DbType.Decimal.
                objParamCollection.Add(new DBParameter("@BREPAmount", nBREPAmt));
                objParamCollection.Add(new DBParameter("@LoggedInUser", strCreatedBy));

                dsSaveCustomerBREP = _DBHelper.ExecuteDataSet("SaveCustomerBREP", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsSaveCustomerBREP);

                objLogger.Info("SaveCustomerBREP executed by: " + strCreatedBy);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveCustomerBREP Error by: " + strCreatedBy, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteCustomerBREP
        /// </summary>
        /// <param name="custBREPIDData">CustomerBREP</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteCustomerBREP(Stream custBREPIDData)
        {
            // Deletes one BREP record by ID through DeleteCustomerBREP, with the reply built from
            // the first result table and Status 0 as in the other delete methods.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            int nCustBRPID = 0;
            try
            {
                string strJSONString = GetStringFromStream(custBREPIDData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                CustomerBREPDetails objCustBREP = JsonConvert.DeserializeObject<CustomerBREPDetails>(strJSONString);
                if (objCustBREP != null)
                {
                    nCustBRPID = objCustBREP.CustBREPID;
                }

                DataSet dsDeleteCustomerBREP = new DataSet();

                DBParameter objParam1 = new DBParameter("@CustomerBREPID", nCustBRPID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteCustomerBREP = _DBHelper.ExecuteDataSet("DeleteCustomerBREP", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteCustomerBREP != null && dsDeleteCustomerBREP.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteCustomerBREP.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteCustomerBREP executed for ID: " + nCustBRPID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteCustomerBREP Error for ID:" + nCustBRPID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetSettings
        /// </summary>
        /// <param name="userData">LoggedInUserID</param>
        /// <returns>application settings</returns>
        public Stream GetSettings(Stream userData)
        {
            // Reads application settings through GetAppSettings; the only input is LoggedInUserID
            // from a Settings body, which also names the caller in both log lines.
            string sJSONString = "";
            string strLoggedInUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(userData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Settings objSettings = JsonConvert.DeserializeObject<Settings>(strJSONString);
                if (objSettings != null)
                {
                    strLoggedInUserID = objSettings.LoggedInUserID;
                }

                DataSet dsGetSetting = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@LoggedInUserID", strLoggedInUserID));

                dsGetSetting = _DBHelper.ExecuteDataSet("GetAppSettings", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetSetting);

                objLogger.Info("GetAppSettings executed by:" + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetAppSettings Error by:" + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveSettings
        /// </summary>
        /// <param name="settingsData">Settings</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveSettings(Stream settingsData)
        {
            // Saves the mail server settings and the company's own details in one call to
            // SaveConfigSettings, with LoggedInUserID bound as @UserID. Every value, the mail
            // password included, is copied from the body and bound unchanged; nothing is
            // transformed in this method.
            string sJSONString = "";
            string strLoggedInUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nEnableSSL = 0;
                int nStateID = 0;
                string strAuthUser = "";
                string strAuthPass = "";
                string strMailServer = "";
                string strPort = "";
                string strCompName = "";
                string strAddress = "";
                string strCity = "";
                string strPIN = "";
                string strLandline = "";
                string strMobile = "";
                string strMobile2 = "";
                string strSupportEmail = "";
                string strWebsite = "";

                string strJSONString = GetStringFromStream(settingsData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                Settings objSettings = JsonConvert.DeserializeObject<Settings>(strJSONString);
                if (objSettings != null)
                {
                    strAuthUser = objSettings.MailAuthUser;
                    strAuthPass = objSettings.MailAuthPass;
                    strMailServer = objSettings.MailServer;
                    strPort = objSettings.MailPort;
                    nEnableSSL = objSettings.MailEnableSSL;
                    strLoggedInUserID = objSettings.LoggedInUserID;

                    strCompName = objSettings.CompanyName;
                    strAddress = objSettings.Address;
                    strCity = objSettings.City;
                    strPIN = objSettings.Pin;
                    nStateID = objSettings.StateID;
                    strLandline = objSettings.LandlineNo;
                    strMobile = objSettings.Mobile1;
                    strMobile2 = objSettings.Mobile2;
                    strSupportEmail = objSettings.SupportEmail;
                    strWebsite = objSettings.Website;
                }

                DataSet dsGetSetting = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@MailAuthUser", strAuthUser));
                objParamCollection.Add(new DBParameter("@MailAuthPass", strAuthPass));
                objParamCollection.Add(new DBParameter("@MailServer", strMailServer));
                objParamCollection.Add(new DBParameter("@MailPort", strPort));
                // The SSL switch arrives as an int; 0 sends false and any other value sends true.
                objParamCollection.Add(new DBParameter("@IsEnableSSL", Convert.ToBoolean(nEnableSSL)));
                objParamCollection.Add(new DBParameter("@UserID", strLoggedInUserID));

                objParamCollection.Add(new DBParameter("@CompanyName", strCompName));
                objParamCollection.Add(new DBParameter("@Address", strAddress));
                objParamCollection.Add(new DBParameter("@City", strCity));
                objParamCollection.Add(new DBParameter("@Pin", strPIN));
                objParamCollection.Add(new DBParameter("@StateID", nStateID));
                objParamCollection.Add(new DBParameter("@LandlineNo", strLandline));
                objParamCollection.Add(new DBParameter("@MobileNo1", strMobile));
                objParamCollection.Add(new DBParameter("@MobileNo2", strMobile2));
                objParamCollection.Add(new DBParameter("@SupportEmailID", strSupportEmail));
                objParamCollection.Add(new DBParameter("@Website", strWebsite));

                dsGetSetting = _DBHelper.ExecuteDataSet("SaveConfigSettings", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetSetting);

                objLogger.Info("SaveConfigSettings executed by: " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveConfigSettings Error by: " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveApplicationSettings
        /// </summary>
        /// <param name="settingsData">Settings</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveApplicationSettings(Stream settingsData)
        {
            // Saves the ticket, timesheet, alert, leave and comp-off settings through
            // SaveAppSettings. Day and hour values are bound as ints, while the monthly CL and SL
            // allowances are decimals bound with DbType.Decimal, so values such as 1.5 keep their
            // fraction.
            string sJSONString = "";
            string strLoggedInUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nAllowTicReopenAfterDays = 0;
                int nMinTSChars = 0;
                int nPermanentClosedAfterDays = 0;
                int nWorkingHoursPerDay = 0;
                int nBREPAlertBeforeDays = 0;
                int nAMCAlertBeforeDays = 0;
                int nHrsForHalfCompOff = 0;
                int nHrsForFullCompOff = 0;
                string strAllow20TicketIDs = "";
                decimal nCLPerMonth = 0;
                decimal nSLPerMonth = 0;
                string strJSONString = GetStringFromStream(settingsData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                Settings objSettings = JsonConvert.DeserializeObject<Settings>(strJSONString);
                if (objSettings != null)
                {
                    nAllowTicReopenAfterDays = objSettings.AllowTicketReopenAfterDays;
                    nMinTSChars = objSettings.MinTSCommentsChars;
                    // The value is read from the model property PermamentClosedTicketAfterDays and
                    // bound as @PermanentClosedAfterDays; the JSON body has to use the model's
                    // property name for the value to arrive.
                    nPermanentClosedAfterDays = objSettings.PermamentClosedTicketAfterDays;
                    nWorkingHoursPerDay = objSettings.WorkingHoursPerDay;
                    nBREPAlertBeforeDays = objSettings.BREPDays;
                    nAMCAlertBeforeDays = objSettings.AMCDays;
                    strLoggedInUserID = objSettings.LoggedInUserID;
                    strAllow20TicketIDs = objSettings.Allow20TicketIDs;
                    nCLPerMonth = objSettings.CLPerMonth;
                    nSLPerMonth = objSettings.SLPerMonth;
                    nHrsForHalfCompOff= objSettings.MinHoursForHalfCompOff;
                    nHrsForFullCompOff = objSettings.MinHoursForFullCompOff;
                }

                DataSet dsGetSetting = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@AllowTicReopenAfterDays", nAllowTicReopenAfterDays));
                objParamCollection.Add(new DBParameter("@MinTSChars", nMinTSChars));
                objParamCollection.Add(new DBParameter("@PermanentClosedAfterDays", nPermanentClosedAfterDays));
                objParamCollection.Add(new DBParameter("@WorkingHoursPerDay", nWorkingHoursPerDay));
                objParamCollection.Add(new DBParameter("@BREPAlertBeforeDays", nBREPAlertBeforeDays));
                objParamCollection.Add(new DBParameter("@AMCAlertBeforeDays", nAMCAlertBeforeDays));
                objParamCollection.Add(new DBParameter("@UserID", strLoggedInUserID));
                objParamCollection.Add(new DBParameter("@Allow20TicketIDs", strAllow20TicketIDs));
                objParamCollection.Add(new DBParameter("@CLPerMonth", nCLPerMonth, DbType.Decimal));
                objParamCollection.Add(new DBParameter("@SLPerMonth", nSLPerMonth, DbType.Decimal));
                objParamCollection.Add(new DBParameter("@MinHoursForHalfCompOff", nHrsForHalfCompOff));
                objParamCollection.Add(new DBParameter("@MinHoursForFullCompOff", nHrsForFullCompOff));

                dsGetSetting = _DBHelper.ExecuteDataSet("SaveAppSettings", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetSetting);

                objLogger.Info("SaveAppSettings executed by: " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveAppSettings Error by: " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SavePeriodLockSettings
        /// </summary>
        /// <param name="settingsData">Settings</param>
        /// <returns>result in JSON format</returns>
        public Stream SavePeriodLockSettings(Stream settingsData)
        {
            // Saves the timesheet, OD and leave request day limits together with the period lock
            // date through SavePeriodLockSettings, with LoggedInUserID bound as @UserID.
            string sJSONString = "";
            string strLoggedInUserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nAllowTimesheetForLastDays = 0;
                int nAllowODForDays = 0;
                int nAllowLeaveReqForNextDays = 0;
                DateTime ?  dtPeriodLockDate = null;
                
                string strJSONString = GetStringFromStream(settingsData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                // Unlike the other save methods, this one parses dates year-first with the
                // yyyy-MM-dd pattern, so the lock date is expected as a four-digit year, month and
                // day separated by dashes.
                Settings objSettings = JsonConvert.DeserializeObject<Settings>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd", Culture = CultureInfo.InvariantCulture } } });
                if (objSettings != null)
                {
                    strLoggedInUserID = objSettings.LoggedInUserID;
                    nAllowTimesheetForLastDays = objSettings.AllowTimesheetForDays;
                    nAllowODForDays = objSettings.AllowODForDays;
                    nAllowLeaveReqForNextDays = objSettings.AllowLeaveRequestForDays;
                    dtPeriodLockDate = objSettings.PeriodLockDate;
                }

                DataSet dsGetSetting = new DataSet();

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(new DBParameter("@UserID", strLoggedInUserID));
                objParamCollection.Add(new DBParameter("@AllowTimesheetForDays", nAllowTimesheetForLastDays));
                objParamCollection.Add(new DBParameter("@AllowODForDays", nAllowODForDays));
                objParamCollection.Add(new DBParameter("@AllowLeaveRequestForDays", nAllowLeaveReqForNextDays));
                // The lock date is bound only when present, so a request without one leaves
                // @PeriodLockDate to the procedure's default.
                if (dtPeriodLockDate.HasValue)
                    objParamCollection.Add(new DBParameter("@PeriodLockDate", dtPeriodLockDate, DbType.DateTime));


                dsGetSetting = _DBHelper.ExecuteDataSet("SavePeriodLockSettings", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetSetting);

                objLogger.Info("SavePeriodLockSettings executed by: " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SavePeriodLockSettings Error by: " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to GetGrades
        /// </summary>
        /// <param name="gradeData">GradeID</param>
        /// <returns>Grades</returns>
        public Stream GetGrades(Stream gradeData)
        {
            // Reads grades through GetGrades, filtered by the GradeID from the body; with no
            // object the filter sent is 0.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int nGradeID = 0;
                string strJSONString = GetStringFromStream(gradeData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                Grades objGrade = JsonConvert.DeserializeObject<Grades>(strJSONString);
                if (objGrade != null)
                {
                    nGradeID = objGrade.GradeID;
                }

                DataSet dsGetGrades = new DataSet();

                DBParameter objParam1 = new DBParameter("@GradeID", nGradeID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetGrades = _DBHelper.ExecuteDataSet("GetGrades", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetGrades);

                objLogger.Info("GetGrades executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetGrades Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveGrades
        /// </summary>
        /// <param name="GradeData">Grades</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveGrades(Stream GradeData)
        {
            // Saves a list of grades, calling SaveGrade once per item with its RecMode, ID, name,
            // description and the implementation and support increment percentages. Unlike
            // SaveAMCLine and SaveEmpGrading, no results are accumulated: the reply is whatever
            // GetReturnObject built for the last grade.
            string sJSONString = "";
            int nGradeID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                decimal nImpIncPerc = 0;
                decimal nSupIncPerc = 0;
                string strGrade = "";
                string strDesc = "";
                string strRecMode = "";

                string strJSONString = GetStringFromStream(GradeData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                // The body is a JSON array of grades; no dates are involved, so no custom date
                // converter is supplied.
                List<Grades> objGrade = JsonConvert.DeserializeObject<List<Grades>>(strJSONString);

                if (objGrade != null)
                {
                    foreach (Grades gr in objGrade)
                    {
                        strRecMode = gr.RecMode;
                        // nGradeID is set before each call, so if SaveGrade fails the error log
                        // names the grade that failed, and the grades earlier in the list have
                        // already been sent.
                        nGradeID = gr.GradeID;
                        strGrade = gr.Grade;
                        strDesc = gr.Description;
                        nImpIncPerc = gr.ImplementationIncPerc;
                        nSupIncPerc = gr.SupportIncPerc;

                        DataSet dsSaveGrades = new DataSet();

                        DBParameterCollection objParamCollection = new DBParameterCollection();
                        objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                        objParamCollection.Add(new DBParameter("@GradeID", nGradeID));
                        objParamCollection.Add(new DBParameter("@Grade", strGrade));
                        objParamCollection.Add(new DBParameter("@Description", strDesc));
                        // Both percentages are decimals bound with DbType.Decimal, keeping
                        // fractional increments such as 7.5 intact.
                        objParamCollection.Add(new DBParameter("@ImpIncPerc", nImpIncPerc, DbType.Decimal));
                        objParamCollection.Add(new DBParameter("@SupIncPerc", nSupIncPerc, DbType.Decimal));

                        dsSaveGrades = _DBHelper.ExecuteDataSet("SaveGrade", objParamCollection, CommandType.StoredProcedure);

                        objReturn = GetReturnObject(dsSaveGrades);

                        objLogger.Info("SaveGrade executed for ID: " + gr.GradeID.ToString() + " Grade: " + gr.Grade);
                    }
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveGrade Error for GradeID:" + nGradeID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteGrade
        /// </summary>
        /// <param name="GradeData">Grades</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteGrade(Stream GradeData)
        {
            // Deletes one grade by ID through DeleteGrade, building the reply from the first
            // result table with Status 0 as the other delete methods do.
            string sJSONString = "";
            int nGradeID = 0;

            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strJSONString = GetStringFromStream(GradeData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                Grades objGrade = JsonConvert.DeserializeObject<Grades>(strJSONString);
                if (objGrade != null)
                {
                    nGradeID = objGrade.GradeID;
                }

                DataSet dsDeleteGrade = new DataSet();

                DBParameter objParam1 = new DBParameter("@GradeID", nGradeID);
                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsDeleteGrade = _DBHelper.ExecuteDataSet("DeleteGrade", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteGrade != null && dsDeleteGrade.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteGrade.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteGrade executed for GradeID: " + nGradeID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteGrade Error for GradeID:" + nGradeID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }


        /// <summary>
        /// method to GetEmpGrading
        /// </summary>
        /// <param name="id">EmployeeID</param>
        /// <returns>employee grading</returns>
        public Stream GetEmpGrading(Stream id)
        {
            // Reads the grade history of one employee through GetEmpGrading, with the EmployeeID
            // taken from an EmployeeGrading body.
            string sJSONString = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strEmpID = "";
                string strJSONString = GetStringFromStream(id);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "{}";

                EmployeeGrading objEmpGrade = JsonConvert.DeserializeObject<EmployeeGrading>(strJSONString);
                if (objEmpGrade != null)
                {
                    strEmpID = objEmpGrade.EmployeeID;
                }

                DataSet dsGetGrades = new DataSet();

                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);

                dsGetGrades = _DBHelper.ExecuteDataSet("GetEmpGrading", objParamCollection, CommandType.StoredProcedure);

                objReturn = GetReturnObject(dsGetGrades);

                objLogger.Info("GetEmpGrading executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetEmpGrading Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to SaveEmpGrading
        /// </summary>
        /// <param name="EmpGradeData">list of EmployeeGrading</param>
        /// <returns>result in JSON format</returns>
        public Stream SaveEmpGrading(Stream EmpGradeData)
        {
            // Saves a list of employee grade assignments, calling SaveEmpGrading once per item,
            // and gathers the Count values into one comma-separated string in the same way as
            // SaveAMCLine, returning the reply built from the last item. strEmpID lives outside
            // the try so a failure is logged against the employee being processed.
            string sJSONString = "";
            string strEmpID = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                int nGradeID = 0;
                DateTime? dtStartDate = null;
                DateTime? dtEndDate = null;
                DateTime? dtOldStartDate = null;
                string strRecMode = "";

                string strJSONString = GetStringFromStream(EmpGradeData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                // Start, end and old start dates are parsed day-first with dd/MM/yyyy under the
                // invariant culture, and the body is an array of assignments.
                List<EmployeeGrading> objEmpGrade = JsonConvert.DeserializeObject<List<EmployeeGrading>>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });
                string strLoggedInUserID = "";

                string strResultData = "";
                int nCntr = 0;

                if (objEmpGrade != null)
                {
                    foreach (EmployeeGrading emp in objEmpGrade)
                    {
                        nCntr++;
                        dtStartDate = null;
                        strRecMode = emp.RecMode;
                        strEmpID = emp.EmployeeID;
                        nGradeID = emp.GradeID;
                        dtStartDate = emp.StartDate;
                        dtEndDate = emp.EndDate;
                        dtOldStartDate = emp.OldStartDate;
                        strLoggedInUserID = emp.LoggedInUserID;

                        DataSet dsSaveEmpGrading = new DataSet();
                        DBParameterCollection objParamCollection = new DBParameterCollection();
                        objParamCollection.Add(new DBParameter("@RecMode", strRecMode));
                        objParamCollection.Add(new DBParameter("@EmployeeID", strEmpID));
                        objParamCollection.Add(new DBParameter("@GradeID", nGradeID));
                        // StartDate and EndDate are bound even when null, while OldStartDate is
                        // left out of the call when it has no value.
                        objParamCollection.Add(new DBParameter("@StartDate", dtStartDate, DbType.DateTime));
                        objParamCollection.Add(new DBParameter("@EndDate", dtEndDate, DbType.DateTime));
                        objParamCollection.Add(new DBParameter("@ModifiedBy", strLoggedInUserID));
                        if (dtOldStartDate.HasValue)
                            objParamCollection.Add(new DBParameter("@OldStartDate", dtOldStartDate, DbType.DateTime));

                        dsSaveEmpGrading = _DBHelper.ExecuteDataSet("SaveEmpGrading", objParamCollection, CommandType.StoredProcedure);
                        // As in SaveAMCLine, the first row's Count is appended with a comma, the
                        // trailing comma is trimmed only on the last item, and the running string
                        // is written back into the row; for two items each returning 1, the final
                        // cell holds '1,1'.
                        if (dsSaveEmpGrading != null && dsSaveEmpGrading.Tables.Count > 0 && dsSaveEmpGrading.Tables[0].Rows.Count > 0)
                        {
                            strResultData = strResultData + dsSaveEmpGrading.Tables[0].Rows[0]["Count"].ToString() + ",";
                            if (nCntr == objEmpGrade.Count)
                            {
                                if (strResultData != "")
                                    strResultData = strResultData.Remove(strResultData.Length - 1);
                            }
                            dsSaveEmpGrading.Tables[0].Rows[0]["Count"] = strResultData;

                        }

                        // Only the reply from the last item is kept; a failure partway ends the
                        // loop after the earlier items have already been sent to the procedure.
                        objReturn = GetReturnObject(dsSaveEmpGrading);

                        objLogger.Info("SaveEmpGrading executed for GradeID: " + emp.GradeID.ToString() + " EMPID: " + emp.EmployeeID);
                    }
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveEmpGrading Error for EmpID:" + strEmpID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        /// <summary>
        /// method to DeleteEmpGrading
        /// </summary>
        /// <param name="EmpGradeData">EmployeeGrading</param>
        /// <returns>result in JSON format</returns>
        public Stream DeleteEmpGrading(Stream EmpGradeData)
        {
            // Removes one grade assignment identified by employee ID and start date, passing the
            // acting user as @LoggedInUserID, and builds the reply from the first result table
            // with Status 0.
            string sJSONString = "";
            string strEmpID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strLoggedInUserID = "";
                DateTime? dtStartDate = null;
                string strJSONString = GetStringFromStream(EmpGradeData);
                if (string.IsNullOrEmpty(strJSONString))
                    strJSONString = "";

                EmployeeGrading objEmpGrade = JsonConvert.DeserializeObject<EmployeeGrading>(strJSONString, new JsonSerializerSettings { Converters = { new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture } } });
                if (objEmpGrade != null)
                {
                    strEmpID = objEmpGrade.EmployeeID;
                    dtStartDate = objEmpGrade.StartDate;
                    strLoggedInUserID = objEmpGrade.LoggedInUserID;
                }

                DataSet dsDeleteGrade = new DataSet();

                DBParameter objParam1 = new DBParameter("@EmployeeID", strEmpID);
                // The start date is bound even when null, so the procedure always receives both
                // values that name the assignment; it is parsed day-first like the dates in
                // SaveEmpGrading.
                DBParameter objParam2 = new DBParameter("@StartDate", dtStartDate, DbType.DateTime);
                DBParameter objParam3 = new DBParameter("@LoggedInUserID", strLoggedInUserID);

                DBParameterCollection objParamCollection = new DBParameterCollection();
                objParamCollection.Add(objParam1);
                objParamCollection.Add(objParam2);
                objParamCollection.Add(objParam3);

                dsDeleteGrade = _DBHelper.ExecuteDataSet("DeleteEmpGrading", objParamCollection, CommandType.StoredProcedure);

                if (dsDeleteGrade != null && dsDeleteGrade.Tables.Count > 0)
                    sJSONString = DataTableToJSONWithJSONNet(dsDeleteGrade.Tables[0]);

                objReturn.Data = sJSONString;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteEmpGrading executed for EmpID: " + strEmpID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteEmpGrading Error for EmpID:" + strEmpID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            sJSONString = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(sJSONString);
        }

        #endregion

    }
}
