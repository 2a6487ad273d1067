/*
 * Declares the WCF REST contracts for six endpoints: currencies, departments, expense types, HR,
 * tickets and timesheets. Every operation is bound to an HTTP POST at a fixed path given by its
 * UriTemplate and returns a Stream. Every operation except one also takes the raw request body as
 * a Stream. So no argument binding or object serialization happens at the contract level; each
 * implementation parses the body and writes its response bytes itself. The interfaces share no
 * state, and the contract fixes no call order between operations, only the paths, verb and stream
 * shapes clients depend on.
 */
using System;
using System.Web;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using GalvaTia;
using log4net;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;

namespace GalvaTia
{
    /// <summary>
    /// Paths here are relative to the base address of whatever endpoint hosts this contract. For
    /// example, with a base address ending in /currencies, the read call is posted to
    /// /currencies/GetCurrencies.
    /// </summary>
    [ServiceContract]
    public interface ICurrencies
    {
        /// <summary>
        /// Reads use POST rather than GET, so any filter travels in the body stream instead of the
        /// query string. The template has no variables, so nothing is bound from the URL.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetCurrencies")]
        Stream GetCurrencies(Stream CurrData);

        /// <summary>
        /// A bare Stream parameter's name never appears on the wire, so it can be renamed without
        /// affecting clients. Changing the UriTemplate string, by contrast, moves the path clients
        /// call.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveCurrency")]
        Stream SaveCurrency(Stream CurrData);

        /// <summary>
        /// All three currency operations take one Stream named CurrData and return one Stream, so
        /// only the path tells them apart.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteCurrency")]
        Stream DeleteCurrency(Stream CurrData);
    }

    /// <summary>
    /// Same shape as the currency contract: three POST paths, raw stream in and stream out.
    /// </summary>
    [ServiceContract]
    public interface IDepartments
    {
        /// <summary>
        /// The parameter is named id, but it is still the entire request body, not a single bound
        /// value. Any identifier it carries has to be read out of the stream by the implementation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GetDepartments")]
        Stream GetDepartments(Stream id);
        /// <summary>
        /// JSON is declared as the response format, but because the return type is Stream, WCF
        /// sends the bytes the implementation writes as they are rather than serializing an object.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveDepartment")]
        Stream SaveDepartment(Stream departmentData); 
        /// <summary>
        /// As with the other deletes in this file, the URL has no segment for a key, so the record
        /// to delete must be named inside the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "DeleteDepartment")]
        Stream DeleteDepartment(Stream departmentIDData);
    }

    /// <summary>
    /// This contract's read path is GetExpenseTypeMaster, which is a different operation from
    /// GetExpenseTypes on the HR contract. They are separate paths on separate contracts, not
    /// aliases.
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
    /// The largest contract, holding approval config, travel, AdvExpTrans, expense, CompOff, leave
    /// and leave report operations under one endpoint. Adding or renaming an operation here changes
    /// the service description every client of that endpoint sees.
    /// </summary>
    [ServiceContract]
    public interface IHR
    {
        /// <summary>
        /// Read and write share the parameter name AppConfigData, but the contract declares no body
        /// shape for either. Any agreement on the JSON they carry lives only in client and
        /// implementation.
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
        /// <summary>
        /// The travel request group has six separate paths: Get, Save, GetForApproval, Submit,
        /// Cancel and ApproveReject. The contract enforces no order among them, so any rule about
        /// which step may follow which is left to the implementation.
        /// </summary>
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
        /// <summary>
        /// The ForApproval reads for travel, expense, CompOff and leave are separate paths from the
        /// plain Get reads. Which records each returns is decided by the implementation, not by the
        /// contract.
        /// </summary>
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
        /// One path covers both approve and reject, so the decision cannot come from the URL and
        /// has to be carried in the body.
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
        /// <summary>
        /// SaveExpenseRequest and SaveERLine are separate calls on separate paths. Nothing in the
        /// contract (no transaction flow attribute) ties them into one unit of work.
        /// </summary>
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
        /// This validation check returns its result as an ordinary response stream like any data
        /// read. No operation in this file declares a FaultContract, so error details reach clients
        /// only through whatever the implementation writes or the host's default fault handling.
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
        /// <summary>
        /// The CompOff group mirrors the travel group one for one: Get, Save, GetForApproval,
        /// Submit, Cancel and ApproveReject, each its own POST path.
        /// </summary>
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
        /// <summary>
        /// GetLeaveTrans, SaveLeaveTrans and DeleteLeaveTrans form a get/save/delete trio on their
        /// own paths, separate from the leave request operations below.
        /// </summary>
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
        /// <summary>
        /// SaveLeaveRequest and SaveLeaveRequestNew are two distinct, independently callable paths.
        /// Clients choose between them only by the path they post to, and removing either breaks
        /// the callers of that path.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "SaveLeaveRequest")]
        Stream SaveLeaveRequest(Stream LRData);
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
        /// For leave requests the approve/reject operation exists only under this New name. No path
        /// named ApproveRejectLeaveRequest is declared on this contract, so posts to that path
        /// reach no operation.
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
        /// <summary>
        /// GetLRLines, SaveLRLine and DeleteLRLine follow the same per-line get/save/delete pattern
        /// as the ERLine operations above.
        /// </summary>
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
        /// GenerateLeaves takes a parameter named LCTransData, like SaveLeaveTrans, but it is a
        /// different path. The shared name does not make the two operations interchangeable.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        UriTemplate = "GenerateLeaves")]
        Stream GenerateLeaves(Stream LCTransData);
        /// <summary>
        /// The three leave report reads are POST like everything else, so report filters go in the
        /// body, and the report comes back as whatever stream the implementation builds.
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

    /// <summary>
    /// Ticket handling, dashboard reads and reports all sit in this one contract. The region blocks
    /// only group source lines and do not split the endpoint, so report paths are served wherever
    /// ticket paths are.
    /// </summary>
    [ServiceContract]
    public interface ITickets
    {

        #region TICKETS

        /// <summary>
        /// These attributes list UriTemplate before ResponseFormat. Named-argument order in an
        /// attribute has no effect, so they bind the same way as the operations above.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTickets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTickets(Stream ticData);

        /// <summary>
        /// Each ByUserID read is its own path, and all take a body named ticData. Because no
        /// template has variables, the user and any status split come from the chosen path and the
        /// body content, never from URL segments.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketsByUserID(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketListForTSBookingByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketListForTSBookingByUserID(Stream ticData);


        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetNewTicketsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetNewTicketsByUserID(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetOpenTicketsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetOpenTicketsByUserID(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetResolvedTicketsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetResolvedTicketsByUserID(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetClosedTicketsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetClosedTicketsByUserID(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketFilesByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketFilesByUserID(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTicket", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveTicket(Stream ticData);

        /// <summary>
        /// CloseTicket, ReopenTicket and ResolveTicket are distinct POST paths. The contract places
        /// no constraint on which may follow which.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "CloseTicket", ResponseFormat = WebMessageFormat.Json)]
        Stream CloseTicket(Stream ticIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ReopenTicket", ResponseFormat = WebMessageFormat.Json)]
        Stream ReopenTicket(Stream ticIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ResolveTicket", ResponseFormat = WebMessageFormat.Json)]
        Stream ResolveTicket(Stream ticResData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketResolutions", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketResolutions(Stream ticResData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketTypes", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketTypes(Stream ticTypeIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetRelevantTicketStatus", ResponseFormat = WebMessageFormat.Json)]
        Stream GetRelevantTicketStatus(Stream ticStatusIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetPriorities", ResponseFormat = WebMessageFormat.Json)]
        Stream GetPriorities(Stream priorIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustContactsByProject", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustContactsByProject(Stream projIDData);

        /// <summary>
        /// GetTicketFile and SaveTicketFile move file data through the same Stream-in, Stream-out
        /// shape. The contract sets no size limit, so the largest accepted body depends on the
        /// hosting endpoint's binding quotas.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketFile", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketFile(Stream ticFileData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTicketFile", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveTicketFile(Stream ticFileData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketAssignment", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketAssignment(Stream ticAssignData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketUpdates", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketUpdates(Stream ticUpdateData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTicketAssignment", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveTicketAssignment(Stream ticAssignData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProjectEmails", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProjectEmails(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "PostResolutionComments", ResponseFormat = WebMessageFormat.Json)]
        Stream PostResolutionComments(Stream ticIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetResolveTicketEmails", ResponseFormat = WebMessageFormat.Json)]
        Stream GetResolveTicketEmails(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteTicketAssignment", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteTicketAssignment(Stream ticData);

        /// <summary>
        /// The dashboard reads from here to the end of the region sit under TICKETS but include
        /// timesheet, project and alert data. All of them take a body named userData and live on
        /// this ticket contract's endpoint.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDashboardWidgetData", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDashboardWidgetData(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBTicketSummaryData", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBTicketSummaryData(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBTimesheetStatusData", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBTimesheetStatusData(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBProjectwiseTimesheetData", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBProjectwiseTimesheetData(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBProjectwisePerformanceData", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBProjectwisePerformanceData(Stream userData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBAlertsData", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBAlertsData(Stream userData);

        /// <summary>
        /// GetDBTimesheetStatusDataAll is a separate path from GetDBTimesheetStatusData, even
        /// though both take the same body parameter name.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBTimesheetStatusDataAll", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBTimesheetStatusDataAll(Stream userData);

        #endregion [TICKETS]

        #region REPORTS

        /// <summary>
        /// Report operations from here to the end of the region use the same POST and raw-stream
        /// shape as the ticket calls. Some take ticData and others repData, which has no effect on
        /// the wire.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportMgrTickets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportMgrTickets(Stream ticData);

        [OperationContract]  
        [WebInvoke(Method = "POST", UriTemplate = "GetReportMgrTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportMgrTimesheets(Stream ticData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAttendance", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAttendance(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAMCSummary", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAMCSummary(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportMonthwiseTimesheet", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportMonthwiseTimesheet(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerAMCMonthlySummary", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerAMCMonthlySummary(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAttendanceWeekly", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAttendanceWeekly(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportOutdoorEntries", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportOutdoorEntries(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAssignedBookedTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAssignedBookedTimesheets(Stream ticData);      

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAMCDetails", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAMCDetails(Stream repData);

        /// <summary>
        /// The three chart reads return streams exactly like the reports. The contract draws no
        /// distinction between chart data and report data.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetChartMonthwiseProjectwiseTimesheet", ResponseFormat = WebMessageFormat.Json)]
        Stream GetChartMonthwiseProjectwiseTimesheet(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetChartMonthwiseTimesheet", ResponseFormat = WebMessageFormat.Json)]
        Stream GetChartMonthwiseTimesheet(Stream repData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetChartEmpwiseProjectTimesheet", ResponseFormat = WebMessageFormat.Json)]
        Stream GetChartEmpwiseProjectTimesheet(Stream repData);

        #endregion [REPORTS]
    }

    /// <summary>
    /// Timesheet booking, generated timesheets, AMC lookups, holidays, attendance, birthdays and
    /// outdoor entries are all grouped under this one contract and endpoint.
    /// </summary>
    [ServiceContract]
    public interface ITimesheets
    {

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTimesheetsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTimesheetsByUserID(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTSInternalStatus", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTSInternalStatus(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BookTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream BookTimesheets(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteTS", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteTS(Stream tsIDData);

        /// <summary>
        /// This operation takes a parameter named ticData even though it is on the timesheet
        /// contract. The name is local to the method and carries no meaning for clients.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAssignedHoursForTSBookingByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAssignedHoursForTSBookingByUserID(Stream ticData);

        /**********Generate And Book Timesheets************/
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetSavedTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetSavedTimesheets(Stream genTSData);

        /// <summary>
        /// The three hour reads used for generated timesheets are independent paths. The contract
        /// does not require calling them together or in any order.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTSHoursForGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTSHoursForGenTimesheets(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetFixedHoursForGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetFixedHoursForGenTimesheets(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetNBHoursForGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetNBHoursForGenTimesheets(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAMCSummary", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAMCSummary(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetGenTSDataByID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetGenTSDataByID(Stream tsData);

        /// <summary>
        /// SaveGenTimesheets, SubmitGenTimesheets, SavePendingTimesheets, ApproveGenTimesheets and
        /// SaveAppTSInvoiceNo all take a genTSData body. The shared name implies no shared schema
        /// or required sequence, and neither is enforced here.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveGenTimesheets(Stream genTSData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SubmitGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream SubmitGenTimesheets(Stream genTSData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SavePendingTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream SavePendingTimesheets(Stream genTSData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "ApproveGenTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream ApproveGenTimesheets(Stream genTSData);

        /// <summary>
        /// Active AMC lookup is exposed twice, once under a customer path and once under a project
        /// path. Each is a separate operation with its own body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetActiveAMCByCustomerID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetActiveAMCByCustomerID(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetActiveAMCByProjectID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetActiveAMCByProjectID(Stream projData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveAppTSInvoiceNo", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveAppTSInvoiceNo(Stream genTSData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHolidays", ResponseFormat = WebMessageFormat.Json)]
        Stream GetHolidays(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveHoliday", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveHoliday(Stream dayData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteHolidayWorkingDay", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteHolidayWorkingDay(Stream dayData);

        /// <summary>
        /// This is the only operation with no parameter, so no request body is bound to it. Clients
        /// still have to POST, because a GET to this path is not dispatched to the operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAllHolidays", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAllHolidays();

        /// <summary>
        /// GetDBMyAttendance and GetAllMyAttendance are separate paths that each take a body named
        /// id, which is still the whole request body rather than a bound key.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBMyAttendance", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBMyAttendance(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAllMyAttendance", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAllMyAttendance(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBBirthdays", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBBirthdays(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetOutdoorEntries", ResponseFormat = WebMessageFormat.Json)]
        Stream GetOutdoorEntries(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveOutdoorEntry", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveOutdoorEntry(Stream ODData);

        /// <summary>
        /// The outdoor entry group ends the contract with the usual get/save/delete trio. Save and
        /// delete share the ODData body name but are dispatched only by their paths.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOutdoorEntry", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteOutdoorEntry(Stream ODData);
    }
}
