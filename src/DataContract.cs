/*
 * Defines the data contract classes that carry tickets, ticket updates, files, assignments,
 * resolutions, timesheets, generated timesheets, holidays, attendance and outdoor entries between
 * a service and its callers, plus report filters and small lookup records. Each class is marked
 * [DataContract] and each property [DataMember], so exactly those properties are serialized,
 * whatever their setter's accessibility. The records refer to each other only through ID fields
 * such as TicketID, TicketUpdateID, TimesheetID and GenTSID. GenTimesheet is the only class that
 * holds other contract objects, in its two detail lists. JsonContentTypeMapper decides which
 * incoming content types are read as raw bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel.Channels;
using System.Web;

namespace GalvaTia
{
    /// <summary>
    /// Carries one ticket in either direction. The nullable IDs and hours may be left out of a
    /// message. Non-nullable members such as TicketDate and TicketStatusID come through as
    /// DateTime.MinValue or 0 when absent, because data contract deserialization does not run
    /// constructors or initializers.
    /// </summary>
    [DataContract]
    public class Ticket
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertTicket : To Insert a new Ticket
        /// RecMode = UpdateTicket : To Update an existing Ticket
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }

        /// <summary>
        /// With a private setter, code outside the class cannot assign the ID. [DataMember] still
        /// lets a data contract serializer fill it from an incoming message and write it out.
        /// </summary>
        [DataMember]
        public long TicketID
        { get; private set; }

        [DataMember]
        public DateTime TicketDate
        { get; set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        [DataMember]
        public string CustomerID
        { get; set; }

        [DataMember]
        public int? TicketTypeID
        { get; set; }

        [DataMember]
        public int? PriorityID
        { get; set; }

        /// <summary>
        /// Unlike SubModuleID beside it, this setter is private, so a caller building a Ticket in
        /// code cannot set ModuleID. It gets a value only through deserialization.
        /// </summary>
        [DataMember]
        public int? ModuleID
        { get; private set; }

        [DataMember]
        public int? SubModuleID
        { get; set; }

        [DataMember]
        public string TicketSubType
        { get; set; }

        [DataMember]
        public string Description
        { get; set; }

        [DataMember]
        public string ShortTitle
        { get; set; }

        [DataMember]
        public string ReportedBy
        { get; set; }

        [DataMember]
        public string ApprovedBy
        { get; set; }

        [DataMember]
        public int? NoOfRelease
        { get; set; }

        [DataMember]
        public int? IsBillable
        { get; set; }

        [DataMember]
        public string BillingType
        { get; set; }

        [DataMember]
        public string BillingSubType
        { get; set; }

        [DataMember]
        public decimal? EstimatedHours
        { get; set; }

        [DataMember]
        public decimal? FixedHours
        { get; set; }

        [DataMember]
        public decimal? BookedHours
        { get; set; }

        [DataMember]
        public decimal? BillableHours
        { get; set; }

        [DataMember]
        public decimal? ClientApprovedHours
        { get; set; }

        [DataMember]
        public DateTime? TicketAssignDateTime
        { get; set; }

        [DataMember]
        public DateTime? TicketResolvedDateTime
        { get; set; }

        [DataMember]
        public DateTime? TicketClosedDateTime
        { get; set; }
        
        [DataMember]
        public string LoggedInUserID
        { get; set; }

        /// <summary>
        /// The file IDs travel as one string, not as a list of the Int64 TicketFile.TicketFileID
        /// values. Splitting or parsing it is left to whatever reads it.
        /// </summary>
        [DataMember]
        public string TicketFileIDs
        { get; set; }

        /// <summary>
        /// Not nullable, unlike TicketTypeID and PriorityID. A message without it yields 0 rather
        /// than null.
        /// </summary>
        [DataMember]
        public int TicketStatusID
        { get; set; }

        [DataMember]
        public int? ClosedForTS
        { get; set; }

        [DataMember]
        public int? ProductID
        { get; set; }
    }

    /// <summary>
    /// Records one status change or comment on a ticket. It links back through TicketID and has no
    /// RecMode member.
    /// </summary>
    [DataContract]
    public class TicketUpdate
    {
        [DataMember]
        public Int64 TicketUpdateID
        { get; set; }

        [DataMember]
        public Int64 TicketID
        { get; set; }

        [DataMember]
        public int TicketStatusID
        { get; set; }

        
        [DataMember]
        public string UpdatedByUserID
        { get; set; }

        [DataMember]
        public DateTime? UpdateDateTime
        { get; set; }

        [DataMember]
        public string ReasonForReopen
        { get; set; }

        [DataMember]
        public string AssignUserID
        { get; set; }


        [DataMember]
        public string Comments
        { get; set; }

        [DataMember]
        public string LoggedInUserID
        { get; set; }
    }

    /// <summary>
    /// The file body is a string, so binary content has to be text-encoded before it is put here.
    /// FileContentType and FileName travel alongside it. The record carries both TicketUpdateID and
    /// TicketID.
    /// </summary>
    [DataContract]
    public class TicketFile
    {

        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertTicketFile : To Insert a new Ticket file
        /// RecMode = UpdateTicketFile : To Update an existing Ticket file
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }
        
        [DataMember]
        public Int64 TicketFileID
        { get; set; }

        [DataMember]
        public Int64 TicketUpdateID
        { get; set; }

        [DataMember]
        public string File
        { get; set; }

        [DataMember]
        public string FileContentType
        { get; set; }

        [DataMember]
        public string FileName
        { get; set; }

        [DataMember]
        public string LoggedInUserID
        { get; set; }

        [DataMember]
        public Int64 TicketID
        { get; set; }
    }

    /// <summary>
    /// Lookup pair of a ticket type ID and its display text.
    /// </summary>
    [DataContract]
    public class TicketTypes
    {
        [DataMember]
        public int TicketTypeID
        { get; set; }

        [DataMember]
        public string TicketType
        { get; set; }
    }
    
    /// <summary>
    /// Lookup pair of status ID and name. Unlike the other lookups, it also carries LoggedInUserID.
    /// </summary>
    [DataContract]
    public class TicketStatus
    {
        [DataMember]
        public int TicketStatusID
        { get; set; }
        
        [DataMember]
        public string TicketStatusName
        { get; set; }

        [DataMember]
        public string LoggedInUserID
        { get; set; }
    }

    /// <summary>
    /// Lookup pair of a priority ID and its display text.
    /// </summary>
    [DataContract]
    public class Priorities
    {
        [DataMember]
        public int PriorityID
        { get; set; }

        [DataMember]
        public string Priority
        { get; set; }
    }

    /// <summary>
    /// Assigns hours on a ticket to one user. AssignedHours and AdditionalHours are non-nullable
    /// decimals, so leaving them out of a message gives 0, not null.
    /// </summary>
    [DataContract]
    public class TicketAssignment
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertTicketAssignment : To Insert a new Ticket Assignment
        /// RecMode = UpdateTicketAssignment : To Update an existing Ticket Assignment
        /// RecMode = Delete : To Delete an existing Ticket Assignment
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }

        [DataMember]
        public Int64 TicketID
        { get; set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        [DataMember]
        public string AssignedToUserID
        { get; set; }

        [DataMember]
        public decimal AssignedHours
        { get; set; }

        [DataMember]
        public decimal AdditionalHours
        { get; set; }

        [DataMember]
        public string ReasonForAdditionalHours
        { get; set; }

        [DataMember]
        public string LoggedInUserID
        { get; set; }

        /// <summary>
        /// Declared last, but declaration order does not set wire order here. Without an Order
        /// value, data contract serializers emit members alphabetically.
        /// </summary>
        [DataMember]
        public Int64 TicketAssignmentID
        { get; set; }
    }

    /// <summary>
    /// Holds a ticket's solution and deployment steps. Its TicketStatusID is int?, unlike the
    /// non-nullable one on Ticket, and TicketFileIDs uses the same single-string form as Ticket.
    /// </summary>
    [DataContract]
    public class TicketResolution
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertTicketResolution : To Insert Ticket Resolution
        /// RecMode = UpdateTicketResolution : To Update Ticket Resolution
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }

        [DataMember]
        public Int64 TicketResolutionID
        { get; set; }

        [DataMember]
        public Int64 TicketID
        { get; set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        [DataMember]
        public string CustomerID
        { get; set; }

        [DataMember]
        public string ResolvedBy
        { get; set; }

        [DataMember]
        public DateTime? ResolvedDate
        { get; set; }

        [DataMember]
        public string Solution
        { get; set; }

        [DataMember]
        public string RelDeploymentSteps
        { get; set; }
        
        [DataMember]
        public string LoggedInUserID
        { get; set; }

        [DataMember]
        public int? TicketStatusID
        { get; set; }

        [DataMember]
        public string TicketFileIDs
        { get; set; }
    }
    
    /// <summary>
    /// One shared filter object used for several reports, so most members may be null. The ints
    /// LeaveStatus, ShowODRemarks and CustomerAMCID default to 0 when not sent.
    /// </summary>
    [DataContract]
    public class ReportFilters
    {
        [DataMember]
        public DateTime? FromDt
        { get; set; }

        [DataMember]
        public DateTime? ToDt
        { get; set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        /// <summary>
        /// A string here, while Ticket and TicketStatus hold the status ID as an int, so the value
        /// arrives as text.
        /// </summary>
        [DataMember]
        public string TicketStatusID
        { get; set; }

        [DataMember]
        public string TicketTypeID
        { get; set; }

        [DataMember]
        public string LoggedInUserID
        { get; set; }

        [DataMember]
        public DateTime? AsOnDt
        { get; set; }

        [DataMember]
        public string ForMonth
        { get; set; }

        [DataMember]
        public int LeaveStatus
        { get; set; }

        [DataMember]
        public int ShowODRemarks
        { get; set; }

        [DataMember]
        public string AMCProjectID
        { get; set; }

        [DataMember]
        public int CustomerAMCID
        { get; set; }

        [DataMember]
        public DateTime? FromMonth
        { get; set; }

        [DataMember]
        public DateTime? ToMonth
        { get; set; }

        [DataMember]
        public string BillingType
        { get; set; }

        [DataMember]
        public string EmployeeID
        { get; set; }

        [DataMember]
        public string BillingSubType
        {get;set;}
    }

    /// <summary>
    /// Carries one timesheet entry. TimesheetID is read-only to outside code, like Ticket.TicketID.
    /// GenTSID links the entry to a GenTimesheet.
    /// </summary>
    [DataContract]
    public class Timesheet
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertHours : To Insert Timesheet Hours
        /// RecMode = UpdateHours : To Update Timesheet Hours
        /// RecMode = DeleteHour : To Delete Timesheet Hours
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }

        /// <summary>
        /// Private setter, so only deserialization or code inside the class can assign it.
        /// </summary>
        [DataMember]
        public Int64 TimesheetID
        { get; private set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        [DataMember]
        public Int64 TicketID
        { get; set; }

        [DataMember]
        public DateTime Date
        { get; set; }

        [DataMember]
        public string EmployeeID
        { get; set; }

        [DataMember]
        public string Description
        { get; set; }

        /// <summary>
        /// Required decimal that can hold fractions, for example 7.5. It becomes 0 when omitted,
        /// while BillableHours and ApprovedHours below become null.
        /// </summary>
        [DataMember]
        public decimal Hours
        { get; set; }

        [DataMember]
        public decimal? BillableHours
        { get; set; }

        [DataMember]
        public decimal? ApprovedHours
        { get; set; }

        [DataMember]
        public int HoursStatus
        { get; set; }

        [DataMember]
        public int Location
        { get; set; }

        [DataMember]
        public int TSStatusID
        { get; set; }

        [DataMember]
        public int? TSInternalStatusID
        { get; set; }
        
        [DataMember]
        public string LoggedInUserID
        { get; set; }


        /// <summary>
        /// StartDate and EndDate are nullable, unlike the non-nullable Date of the entry itself.
        /// </summary>
        [DataMember]
        public DateTime? StartDate
        { get; set; }

        [DataMember]
        public DateTime? EndDate
        { get; set; }
        
        //For timesheet activity list
        [DataMember]
        public string FilterType
        { get; set; }
       
        [DataMember]
        public string CustomerID
        { get; set; }

        /// <summary>
        /// Generated TimesheetID passed in the call back parameter
        /// </summary>
        [DataMember]
        public int GenTSID { get; set; }
    }
    /// <summary>
    /// Lookup pair matching the int? Timesheet.TSInternalStatusID.
    /// </summary>
    [DataContract]
    public class TSInternalStatus
    {
        [DataMember]
        public int TSInternalStatusID
        { get; set; }

        [DataMember]
        public string TSInternalStatusName
        { get; set; }

    }
    /// <summary>
    /// Header of a generated timesheet, with its detail rows. StartDate, EndDate, GeneratedDateTime
    /// and ApprovedDateTime are non-nullable, so an unset one arrives as DateTime.MinValue.
    /// </summary>
    [DataContract]
    public class GenTimesheet
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertTimesheet
        /// RecMode = UpdateTimesheet
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }

        [DataMember]
        public int GenTSID
        { get; set; }

        [DataMember]
        public string CustomerID
        { get; set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        [DataMember]
        public DateTime StartDate
        { get; set; }

        [DataMember]
        public DateTime EndDate
        { get; set; }

        [DataMember]
        public int GenTSStatus
        { get; set; }

        [DataMember]
        public string GeneratedBy
        { get; set; }

        [DataMember]
        public DateTime GeneratedDateTime
        { get; set; }

        [DataMember]
        public string ApprovedBy
        { get; set; }

        [DataMember]
        public DateTime ApprovedDateTime
        { get; set; }

        /// <summary>
        /// No initializer, so this list is null unless the caller or the message supplies it. Each
        /// row repeats GenTSID.
        /// </summary>
        [DataMember]
        public List<GenTimesheetDetails> GenTimesheetDetails
        { get; set; }

        /// <summary>
        /// On the wire this member is named after the property, GenFixedHourDetails, not after the
        /// element type GenFixedHoursDetails.
        /// </summary>
        [DataMember]
        public List<GenFixedHoursDetails> GenFixedHourDetails
        { get; set; }

        [DataMember]
        public int? CustomerAMCID 
        {get;set;}
        
        [DataMember]
        public string InvoiceNo
        { get; set; }

        [DataMember]
        public string LoggedInUserID
        { get; set; }
    }

    /// <summary>
    /// Detail row tying one TimesheetID to a GenTSID. Its BillableHours and ApprovedHours are
    /// non-nullable, whereas the matching Timesheet members are nullable, so a null there needs a
    /// value before it can be copied here.
    /// </summary>
    [DataContract]
    public class GenTimesheetDetails
    {
        [DataMember]
        public int GenTSID { get; set; }

        [DataMember]
        public Int64 TimesheetID
        { get; set; }

        [DataMember]
        public decimal BillableHours
        { get; set; }

        [DataMember]
        public string Desc
        { get; set; }

        [DataMember]
        public decimal ApprovedHours
        { get; set; }
    }

    /// <summary>
    /// Fixed-hours row keyed by TicketID. ClientApprovedHours is a plain decimal, while
    /// Ticket.ClientApprovedHours is decimal?.
    /// </summary>
    [DataContract]
    public class GenFixedHoursDetails
    {
        [DataMember]
        public int GenTSID { get; set; }

        [DataMember]
        public Int64 TicketID
        { get; set; }

        [DataMember]
        public decimal BillableHours
        { get; set; }

        [DataMember]
        public decimal ClientApprovedHours
        { get; set; }
    }

    /// <summary>
    /// Describes one holiday or weekend day, selected for insert, update or delete by RecMode.
    /// </summary>
    [DataContract]
    public class Holiday
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = InsertHoliday : To insert a new Holiday
        /// RecMode = UpdateHoliday : To update an existing Holiday
        /// RecMode = DeleteHoliday : To Delete a Holiday
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }

        [DataMember]
        public int DayID
        { get; set; }
      
        [DataMember]
        public DateTime HolidayWeekendDate
        { get; set; }

        [DataMember]
        public int DayType
        { get; set; }

        [DataMember]
        public string DayComment
        { get; set; }

        /// <summary>
        /// An int, so only whole hours fit: 4.5 cannot be stored, unlike the decimal hours in the
        /// timesheet classes.
        /// </summary>
        [DataMember]
        public int WorkingHours
        { get; set; }
      
        [DataMember]
        public string WeekDayName
        {get;set;}
        
        [DataMember]
        public string LoggedInUserID
        { get; set; }

        /// <summary>
        /// Year is carried separately, next to the full HolidayWeekendDate.
        /// </summary>
        [DataMember]
        public int Year
        { get; set; }
    }
    
    /// <summary>
    /// One attendance record per employee and date, with full DateTime in and out times and decimal
    /// WorkHours. It has no RecMode, and it carries both UserID and EmployeeID.
    /// </summary>
    [DataContract]
    public class Attendance
    {
        [DataMember]
        public string UserID //Maps to EmployeeID
        { get; set; }

        [DataMember]
        public string MachineID //This is the Card Number
        { get; set; }

        [DataMember]
        public DateTime AttendanceDate
        { get; set; }

        [DataMember]
        public DateTime InTime
        { get; set; }

        [DataMember]
        public DateTime OutTime
        { get; set; }

        [DataMember]
        public decimal WorkHours
        { get; set; }

        [DataMember]
        public string EmployeeID
        { get; set; }
    }

    /// <summary>
    /// This returns the employees whose birthdays falls in the month that was passed in the object
    /// </summary>
    [DataContract]
    public class Birthday
    {
        /// <summary>
        /// A plain int; nothing in this class checks that it lies between 1 and 12.
        /// </summary>
        [DataMember]
        public int Month
        { get; set; }
    }

    /// <summary>
    /// An outdoor entry for an employee on ODDate, with in and out times and an optional ProjectID.
    /// Its RecMode values are the bare words Insert, Update and Delete, without the type suffix
    /// used by the other classes.
    /// </summary>
    [DataContract]
    public class OutdoorEntry
    {
        /// <summary>
        /// For Internal Use Only
        /// ------------------------
        /// RecMode = Insert : To insert a new ODEntry
        /// RecMode = Update : To update an existing ODEntry
        /// RecMode = Delete : To Delete an ODEntry
        /// </summary>
        [DataMember]
        public string RecMode
        { get; set; }
        
        [DataMember]
        public DateTime ODDate
        { get; set; }

        [DataMember]
        public DateTime InTime
        { get; set; }

        [DataMember]
        public DateTime OutTime
        { get; set; }
        
        //TimeSheetManagementEntities EmployeeID maps to attendance UserID
        [DataMember]
        public string EmployeeID 
        { get; set; }

        [DataMember]
        public string ProjectID
        { get; set; }

        [DataMember]
        public string Remarks
        { get; set; }
        
        [DataMember]
        public string LoggedInUserID
        { get; set; }


    }

    /// <summary>
    /// A WCF web endpoint consults a WebContentTypeMapper to decide how to read a request body. Raw
    /// passes the body on as a byte stream instead of having WCF parse it as JSON or XML.
    /// </summary>
    public class JsonContentTypeMapper : WebContentTypeMapper
    {
        /// <summary>
        /// For example, "text/plain; charset=utf-8" gives Raw, "application/json; charset=utf-8"
        /// gives Raw, and "text/xml" gives Default.
        /// </summary>
        public override WebContentFormat GetMessageFormatForContentType(string contentType)
        {
            // An exact, case-sensitive comparison, so "text/plain" with no charset, or
            // "text/plain;charset=utf-8" with no space, fails it and falls through to the checks
            // below.
            if (contentType == "text/plain; charset=utf-8")
            
            {
                return WebContentFormat.Raw;
            }
            else if(contentType.Contains("application/json"))
            {
                // Contains is a case-sensitive substring test. Any value holding
                // "application/json", with or without parameters, is read raw, but
                // "Application/JSON" is not.
                return WebContentFormat.Raw;
            }
            else
            {
                // Default lets WCF choose the format by its usual content-type rules.
                return WebContentFormat.Default;
            }
        }
    }
}
