/*
 * Declares a web contract of 51 POST operations that all have the same shape: the request body
 * arrives as one raw Stream, and the reply is one Stream that the implementing class produces. No
 * UriTemplate has a path or query variable, so every input must travel in the body. The contract
 * fixes no field names or encoding, so the client and the implementation have to agree on the body
 * format between them. Each route is the method's template appended to the endpoint address. None
 * of these operations refers to another, and the contract imposes no call order.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.IO;
using log4net;
using Newtonsoft.Json;

namespace GalvaTia
{
    /// <summary>
    /// Only members that carry OperationContract become callable endpoints. A method added here
    /// without that attribute is part of the interface, but the service host does not expose it.
    /// </summary>
    [ServiceContract]
    public interface IMemberData
    {
        #region IO Methods
        /// <summary>
        /// With an endpoint whose address ends in /api, this operation answers POST /api/GetStates.
        /// A GET to the same path does not match, because WebInvoke restricts the operation to the
        /// POST method.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetStates", ResponseFormat = WebMessageFormat.Json)]
        Stream GetStates(Stream stateData);

        /// <summary>
        /// The template string sets the route, not the method name. Renaming only the method keeps
        /// the path GetCountries, while renaming the template changes the path clients must call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCountries", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCountries(Stream countryData); 

        /// <summary>
        /// A lone Stream parameter makes WCF hand over the request body without deserializing it.
        /// The login payload is therefore read and parsed entirely inside the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DoLogin", ResponseFormat = WebMessageFormat.Json)]
        Stream DoLogin(Stream loginData);

        /// <summary>
        /// Takes a parameter named loginData, as DoLogin does. Parameter names play no part in
        /// binding a raw body, so each of these operations may expect a different body shape.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GenerateForgotPassword", ResponseFormat = WebMessageFormat.Json)]
        Stream GenerateForgotPassword(Stream loginData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CheckAllowResetLink", ResponseFormat = WebMessageFormat.Json)]
        Stream CheckAllowResetLink(Stream loginData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ChangePassword", ResponseFormat = WebMessageFormat.Json)]
        Stream ChangePassword(Stream loginData);


        /// <summary>
        /// Templates in one contract must stay distinct for each HTTP method. Adding a second POST
        /// operation with the template GetUsers would stop the service host from opening.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetUsers", ResponseFormat = WebMessageFormat.Json)]
        Stream GetUsers(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveUser", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveUser(Stream userData);

        /// <summary>
        /// The capitalised parameter name UserIDData has no effect on clients, since the single
        /// Stream receives the whole body whatever it is called.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteUser", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteUser(Stream UserIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetRoles", ResponseFormat = WebMessageFormat.Json)]
        Stream GetRoles(Stream roleData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetUserProfile", ResponseFormat = WebMessageFormat.Json)]
        Stream GetUserProfile(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomers", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomers(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveCustomer", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveCustomer(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteCustomer", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteCustomer(Stream custIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerContacts", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerContacts(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetUnMappedCustomerContacts", ResponseFormat = WebMessageFormat.Json)]
        Stream GetUnMappedCustomerContacts(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveCustomerContact", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveCustomerContact(Stream custContactData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteCustomerContact", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteCustomerContact(Stream custContactIDData);

        /// <summary>
        /// GetCustomerList, GetCustomerListForGenTimesheets and GetProjectListForGenTimesheets all
        /// take a stream named custData. The shared name does not mean they share a body format;
        /// only the implementation fixes that.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerList", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerList(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerListForGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerListForGenTimesheets(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProjectListForGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProjectListForGenTimesheets(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerAMC", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerAMC(Stream custAMCData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveCustomerAMC", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveCustomerAMC(Stream custAMCData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteCustomerAMC", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteCustomerAMC(Stream custAMCIDData);

        /// <summary>
        /// ActivateCustomerAMC, CalculateAMCHours and GetAMCMonthlySummary receive their input only
        /// from the body. Any identifier they need has to be inside the body rather than in the
        /// URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ActivateCustomerAMC", ResponseFormat = WebMessageFormat.Json)]
        Stream ActivateCustomerAMC(Stream custAMCIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CalculateAMCHours", ResponseFormat = WebMessageFormat.Json)]
        Stream CalculateAMCHours(Stream custAMCIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAMCMonthlySummary", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAMCMonthlySummary(Stream custAMCIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerBREP", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerBREP(Stream custBREPData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveCustomerBREP", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveCustomerBREP(Stream custBREPData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteCustomerBREP", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteCustomerBREP(Stream custBREPIDData);


        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerAMCLines", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerAMCLines(Stream custAMCData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveAMCLine", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveAMCLine(Stream custAMCLineData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteAMCLine", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteAMCLine(Stream custAMCLineData);


        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEmployees", ResponseFormat = WebMessageFormat.Json)]
        Stream GetEmployees(Stream empData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveEmployee", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveEmployee(Stream empData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteEmployee", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteEmployee(Stream empIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetUnMappedEmployees", ResponseFormat = WebMessageFormat.Json)]
        Stream GetUnMappedEmployees(Stream empData);

        /// <summary>
        /// The body is not deserialized, so binary content can be posted here as it is, with no
        /// need to wrap it in JSON.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveEmpPhoto", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveEmpPhoto(Stream empFileData);

        /// <summary>
        /// ResponseFormat Json governs serialized results. A returned Stream is written to the
        /// response as the implementation supplies it, so the bytes sent back are whatever that
        /// Stream holds.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEmpPhoto", ResponseFormat = WebMessageFormat.Json)]
        Stream GetEmpPhoto(Stream empFileData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEmployeesForTicketAssign", ResponseFormat = WebMessageFormat.Json)]
        Stream GetEmployeesForTicketAssign(Stream empData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEmployeesForExpApprovalConfig", ResponseFormat = WebMessageFormat.Json)]
        Stream GetEmployeesForExpApprovalConfig(Stream empData);

        /// <summary>
        /// GetSettings reads its input from a stream named userData, the name several user
        /// operations also use, while the three save operations that follow take settingsData.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetSettings", ResponseFormat = WebMessageFormat.Json)]
        Stream GetSettings(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveSettings", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveSettings(Stream settingsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveApplicationSettings", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveApplicationSettings(Stream settingsData);


        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SavePeriodLockSettings", ResponseFormat = WebMessageFormat.Json)]
        Stream SavePeriodLockSettings(Stream settingsData);

        #region settings
        /// <summary>
        /// The settings region groups the grade operations. Regions only fold code in editors and
        /// do not affect routing or the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetGrades", ResponseFormat = WebMessageFormat.Json)]
        Stream GetGrades(Stream gradeData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveGrades", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveGrades(Stream gradeData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteGrade", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteGrade(Stream gradeData);

        /// <summary>
        /// The stream is named id, yet it still carries the full request body, not a single value
        /// taken from the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetEmpGrading", ResponseFormat = WebMessageFormat.Json)]
        Stream GetEmpGrading(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveEmpGrading", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveEmpGrading(Stream EmpGradeData);

        /// <summary>
        /// Save and delete for employee grading share the parameter name EmpGradeData and follow
        /// the same POST-only, body-only calling pattern as every other operation here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteEmpGrading", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteEmpGrading(Stream EmpGradeData); 

    
        #endregion

        #endregion


    }

}
