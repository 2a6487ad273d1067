using System;
using System.Web;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using GalvaTia;
using BOConnection;
using DBOperations;
using log4net;
using DAL;

namespace GalvaTia
{
    /// <summary>
    /// Contract for the currency master. Every operation here, as in the other contracts in this
    /// file, takes one Stream and returns one Stream. WCF then passes the request body through
    /// without binding it to typed parameters, so each implementation must read and parse the JSON
    /// itself.
    /// </summary>
    [ServiceContract]
    public interface ICurrencies
    {
        /// <summary>
        /// The operation returns a Stream, so WCF writes its bytes as they are and does not
        /// serialize them. ResponseFormat = Json does not produce JSON from a Stream result. The
        /// implementation must write JSON text and set the response content type itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetCurrencies")]
        Stream GetCurrencies(Stream CurrData);

        /// <summary>
        /// Insert and update of a currency share this one endpoint. Nothing in the contract tells
        /// them apart, so the payload must carry whatever the implementation uses to choose between
        /// them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveCurrency")]
        Stream SaveCurrency(Stream CurrData);

        /// <summary>
        /// A delete is sent as POST rather than DELETE. Callers must use POST, because WCF rejects
        /// other HTTP methods for this template.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteCurrency")]
        Stream DeleteCurrency(Stream CurrData);
    }

    /// <summary>
    /// Contract for the department master. Its UriTemplate values must stay distinct from those of
    /// the other contracts whenever they are exposed on the same base address. Otherwise WCF cannot
    /// dispatch the request to a single operation.
    /// </summary>
    [ServiceContract]
    public interface IDepartments
    {
        /// <summary>
        /// Although the parameter is named id, it is the raw request body like every other
        /// operation here. The contract puts no shape on it.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetDepartments")]
        Stream GetDepartments(Stream id);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveDepartment")]
        Stream SaveDepartment(Stream departmentData); 
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteDepartment")]
        Stream DeleteDepartment(Stream departmentIDData);
    }

    /// <summary>
    /// Contract for the expense-type master. It is separate from IHR.GetExpenseTypes, which has its
    /// own route. Renaming either UriTemplate breaks the clients bound to that path.
    /// </summary>
    [ServiceContract]
    public interface IExpenseTypes
    {
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetExpenseTypeMaster")]
        Stream GetExpenseTypeMaster(Stream ETData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveExpenseType")]
        Stream SaveExpenseType(Stream ETData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteExpenseType")]
        Stream DeleteExpenseType(Stream ETData);
    }

    /// <summary>
    /// Contract for request workflows, balances and reports. Each request kind follows the same set
    /// of routes: list, save, list for approval, submit, cancel and approve or reject. A new
    /// request kind should add the full set so that clients can drive the whole cycle.
    /// </summary>
    [ServiceContract]
    public interface IHR
    {
        /// <summary>
        /// Approval configuration is read and written through this pair of routes. The request
        /// workflows below depend on it only through the implementation, not through this contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetApprovalConfig")]
        Stream GetApprovalConfig(Stream AppConfigData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveApprovalConfig")]
        Stream SaveApprovalConfig(Stream AppConfigData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetTravelRequests")]
        Stream GetTravelRequests(Stream TRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveTravelRequest")]
        Stream SaveTravelRequest(Stream TRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetTravelRequestsForApproval")]
        Stream GetTravelRequestsForApproval(Stream TRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SubmitTravelRequest")]
        Stream SubmitTravelRequest(Stream TRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "CancelTravelRequest")]
        Stream CancelTravelRequest(Stream TRData);
        /// <summary>
        /// Approval and rejection share one route. The decision travels in the body, so the
        /// implementation must check it and not assume either outcome.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "ApproveRejectTravelRequest")]
        Stream ApproveRejectTravelRequest(Stream TRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetAdvExpTrans")]
        Stream GetAdvExpTrans(Stream AEData);
        /// <summary>
        /// The parameter name differs from the one used for reading, but both are raw bodies.
        /// Parameter names do not appear in the URL, because the templates have no placeholders.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveAdvExpTrans")]
        Stream SaveAdvExpTrans(Stream AETransData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetExpenseRequests")]
        Stream GetExpenseRequests(Stream TRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveExpenseRequest")]
        Stream SaveExpenseRequest(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLastExpenseReqInfo")]
        Stream GetLastExpenseReqInfo(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetExpenseTypes")]
        Stream GetExpenseTypes(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetERLines")]
        Stream GetERLines(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveERLine")]
        Stream SaveERLine(Stream ERLineData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteERLine")]
        Stream DeleteERLine(Stream ERLineData);
        /// <summary>
        /// This is a check that callers may make before adding an expense request. The contract
        /// does not enforce it, so the save and submit routes receive requests whether or not this
        /// was called.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "CheckAddExpReqValidation")]
        Stream CheckAddExpReqValidation(Stream EmpData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SubmitExpenseRequest")]
        Stream SubmitExpenseRequest(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetExpenseRequestsForApproval")]
        Stream GetExpenseRequestsForApproval(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "ApproveRejectExpenseRequest")]
        Stream ApproveRejectExpenseRequest(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "CancelExpenseRequest")]
        Stream CancelExpenseRequest(Stream ERData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetCompOffRequests")]
        Stream GetCompOffRequests(Stream COData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveCompOffRequest")]
        Stream SaveCompOffRequest(Stream COData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetCompOffRequestsForApproval")]
        Stream GetCompOffRequestsForApproval(Stream COData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SubmitCompOffRequest")]
        Stream SubmitCompOffRequest(Stream COData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "CancelCompOffRequest")]
        Stream CancelCompOffRequest(Stream COData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "ApproveRejectCompOffRequest")]
        Stream ApproveRejectCompOffRequest(Stream COData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLeaveTrans")]
        Stream GetLeaveTrans(Stream LCData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveLeaveTrans")]
        Stream SaveLeaveTrans(Stream LCTransData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteLeaveTrans")]
        Stream DeleteLeaveTrans(Stream LTData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLeaveRequests")]
        Stream GetLeaveRequests(Stream LRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveLeaveRequest")]
        Stream SaveLeaveRequest(Stream LRData);
        /// <summary>
        /// SaveLeaveRequest and SaveLeaveRequestNew are separate routes with separate templates.
        /// Clients choose between them by path, so both names must be kept while any caller uses
        /// them.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveLeaveRequestNew")]
        Stream SaveLeaveRequestNew(Stream LRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLeaveRequestsForApproval")]
        Stream GetLeaveRequestsForApproval(Stream LRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SubmitLeaveRequest")]
        Stream SubmitLeaveRequest(Stream LRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "CancelLeaveRequest")]
        Stream CancelLeaveRequest(Stream LRData);
        /// <summary>
        /// Only the New variant of leave approval is exposed in this contract. The path has to
        /// match exactly, because WCF template matching compares literal segments.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "ApproveRejectLeaveRequestNew")]
        Stream ApproveRejectLeaveRequestNew(Stream LRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLeaveTypes")]
        Stream GetLeaveTypes(Stream LTypeData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLRLines")]
        Stream GetLRLines(Stream LRData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveLRLine")]
        Stream SaveLRLine(Stream LRLineData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteLRLine")]
        Stream DeleteLRLine(Stream LRLineData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetLeaveBalances")]
        Stream GetLeaveBalances(Stream userData);
        /// <summary>
        /// Leave generation is a POST with a body like every other route. WCF does not guard
        /// against repeated calls, so any protection against generating twice must live in the
        /// implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GenerateLeaves")]
        Stream GenerateLeaves(Stream LCTransData);
        /// <summary>
        /// The three report routes each return a Stream. The size and format of a report are set
        /// entirely by the implementation and any WCF message size limits in configuration.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetReportLeaveBalance")]
        Stream GetReportLeaveBalance(Stream repData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetReportLeaveReport")]
        Stream GetReportLeaveReport(Stream repData);
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetReportLeaveTransReport")]
        Stream GetReportLeaveTransReport(Stream repData);
    }
}
