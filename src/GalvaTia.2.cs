using System;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.ServiceModel;
using System.IO;
using CSP.API.DAL;
using Newtonsoft.Json;
using log4net;
using System.ServiceModel.Channels;
using System.Web;

namespace GalvaTia
{
    /// <summary>
    /// Contract for tickets, dashboards and reports. Every operation is a POST whose UriTemplate
    /// equals the method name, so renaming either one changes the public path and breaks callers.
    /// </summary>
    [ServiceContract]
    public interface ITickets
    {

        #region TICKETS

        /// <summary>
        /// Operations here take the request body as a raw Stream and return a Stream. WCF writes a
        /// returned Stream out as-is rather than serializing it, so ResponseFormat does not produce
        /// the JSON; the implementation must write the JSON bytes and set the content type itself.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTickets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTickets(Stream ticData);

        /// <summary>
        /// The parameter name is only a label. The JSON inside the stream decides which user is
        /// read, so callers and the implementation must agree on its field names.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketsByUserID(Stream ticData);

        /// <summary>
        /// Feeds the ticket picker on the timesheet booking screen, so its output must stay in step
        /// with BookTimesheets in ITimesheets.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketListForTSBookingByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketListForTSBookingByUserID(Stream ticData);


        /// <summary>
        /// New, open, resolved and closed lists are separate operations rather than one call with a
        /// status filter. Adding a status means adding a new operation and UriTemplate.
        /// </summary>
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

        /// <summary>
        /// The same body stream carries the ticket fields. Whether this creates or updates is
        /// decided by the implementation, not by the contract.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveTicket", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveTicket(Stream ticData);

        /// <summary>
        /// Close, reopen and resolve are separate endpoints, so a status change on a ticket is one
        /// POST per transition.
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
        /// File content travels inside the JSON body or response stream, because the contract has
        /// no multipart or binary operation.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTicketFile", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTicketFile(Stream ticFileData);

        /// <summary>
        /// An upload arrives as one request body stream, so its size is bounded by the binding's
        /// message and stream limits in configuration.
        /// </summary>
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

        /// <summary>
        /// This is a delete sent over POST, because every operation in these contracts accepts POST
        /// only.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteTicketAssignment", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteTicketAssignment(Stream ticData);

        /// <summary>
        /// The dashboard operations below each take the user stream and return one widget's data,
        /// so a dashboard issues one request per widget.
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
        /// The "All" variant returns timesheet status beyond the single user of
        /// GetDBTimesheetStatusData. Any restriction on who may call it has to be enforced in the
        /// implementation, since the contract carries none.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetDBTimesheetStatusDataAll", ResponseFormat = WebMessageFormat.Json)]
        Stream GetDBTimesheetStatusDataAll(Stream userData);

        #endregion [TICKETS]

        #region REPORTS

        /// <summary>
        /// Report operations follow the same raw-stream pattern. Filters such as dates or projects
        /// are read from the JSON body, because UriTemplate has no query parameters.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportMgrTickets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportMgrTickets(Stream ticData);

        /// <summary>
        /// The UriTemplate must match the method name exactly, like the others.
        /// </summary>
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

        /// <summary>
        /// Parameter naming differs from the neighbouring reports, but only the JSON body content
        /// matters to the binding.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAssignedBookedTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAssignedBookedTimesheets(Stream ticData);      

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetReportAMCDetails", ResponseFormat = WebMessageFormat.Json)]
        Stream GetReportAMCDetails(Stream repData);

        /// <summary>
        /// The chart operations return data for charts drawn by the client, not rendered images.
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
    /// Contract for timesheets, holidays, attendance and outdoor entries. Its UriTemplates must not
    /// collide with ITickets if both are exposed on the same base address.
    /// </summary>
    [ServiceContract]
    public interface ITimesheets
    {

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTimesheetsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTimesheetsByUserID(Stream tsData);

        /// <summary>
        /// The parameter is a stream named id, but it is still the raw request body and not a URI
        /// segment.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetTSInternalStatus", ResponseFormat = WebMessageFormat.Json)]
        Stream GetTSInternalStatus(Stream id);

        /// <summary>
        /// Accepts one or more timesheet entries in a single body, so the implementation decides
        /// whether a partial failure rejects the whole batch.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "BookTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream BookTimesheets(Stream tsData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteTS", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteTS(Stream tsIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAssignedHoursForTSBookingByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAssignedHoursForTSBookingByUserID(Stream ticData);

        /**********Generate And Book Timesheets************/
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetSavedTimesheets", ResponseFormat = WebMessageFormat.Json)]
        Stream GetSavedTimesheets(Stream genTSData);

        /// <summary>
        /// The TS, Fixed and NB hours calls each supply one category of hours used when generating
        /// timesheets. Callers combine them, so all three must use the same period and selection in
        /// the body.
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
        /// Save, submit, pending-save and approve are separate steps of the generated-timesheet
        /// workflow. Each is its own POST, and their order is enforced by the implementation, not
        /// here.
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

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetActiveAMCByCustomerID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetActiveAMCByCustomerID(Stream custData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetActiveAMCByProjectID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetActiveAMCByProjectID(Stream projData);

        /// <summary>
        /// Stores an invoice number against approved generated timesheets, so it is expected to
        /// follow ApproveGenTimesheets.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveAppTSInvoiceNo", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveAppTSInvoiceNo(Stream genTSData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetHolidays", ResponseFormat = WebMessageFormat.Json)]
        Stream GetHolidays(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveHoliday", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveHoliday(Stream dayData);

        /// <summary>
        /// One operation removes both holidays and working-day overrides, so the body must identify
        /// which kind of entry is meant.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteHolidayWorkingDay", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteHolidayWorkingDay(Stream dayData);

        /// <summary>
        /// The only operation with no parameter: the request body is ignored and the same full list
        /// is returned for every caller.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetAllHolidays", ResponseFormat = WebMessageFormat.Json)]
        Stream GetAllHolidays();

        /// <summary>
        /// The DB prefix marks dashboard variants. GetAllMyAttendance returns the complete list
        /// rather than the dashboard subset.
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
        /// Deletion again goes over POST, with the entry identified inside the JSON body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteOutdoorEntry", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteOutdoorEntry(Stream ODData);
    }
}
