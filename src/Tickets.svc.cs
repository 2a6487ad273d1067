/*
 * Serves ticket, attachment, assignment, dashboard, report and chart requests. Each public method
 * reads a JSON body from a stream, copies a few fields into named parameters, runs one stored
 * procedure through _DBHelper and writes JSON back to a new stream. Most methods wrap the result
 * in a ReturnObject with Data, Status and ErrMsg, and turn any exception into Status -1 with its
 * message. The report and chart methods instead return the first table's JSON directly, or the
 * plain exception text. The methods share only the helper and the logger set in the constructor,
 * so they need no particular call order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.IO;
using log4net;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using Microsoft.SqlServer.Server;
using System.Globalization;
namespace GalvaTia
{
// NOTE: If you change the class name "Tickets" here, you must also update the reference to "Tickets" in Web.config.
public class Tickets : CSPAPIBaseClass, ITickets
{
    #region Declarations
    /// <summary>
    /// The one data-access helper every method goes through. It is built once per Tickets instance
    /// in the constructor. Each call hands it a freshly built DBParameterCollection, so no
    /// parameter set is shared or reused between requests.
    /// </summary>
    private LFSDAL4NET.DBHelper _DBHelper = null;
    #endregion
    /// <summary>
    /// Ver 1.0
    /// Tickets Constructor
    /// </summary>
    public Tickets()
    {
        // Sets the inherited objLogger to a logger keyed by this type, so every Info and Error
        // entry written below is attributed to Tickets.
        objLogger = log4net.LogManager.GetLogger(typeof(Tickets));
        // The connection string comes from the sqlCon entry in configuration, with the SQL Server
        // client provider named explicitly. If that entry is absent, the indexer yields null and
        // reading ConnectionString throws here. The service instance then cannot be constructed at
        // all, instead of failing request by request.
        _DBHelper = new LFSDAL4NET.DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString,
            "System.Data.SqlClient");
    }

    #region Tickets
    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetTickets(System.IO.Stream ticData)
    {
        // Reads an optional TicketID from the JSON body and runs GetTickets with it as the only
        // parameter. The reply envelope comes from GetReturnObject on the returned data set. On
        // any failure the catch fills the same envelope with an empty Data, Status -1 and the
        // exception message.
        string jsonFinalData = "";

        // Created before the try so the catch always has an object to fill; on success it is
        // replaced by the object GetReturnObject returns.
        ReturnObject objRet = new ReturnObject();
        try
        {
            long ticID=0;
            string srData = GetStringFromStream(ticData);
            // An empty or missing body is replaced with {}, so deserialization builds a Ticket
            // with default property values instead of yielding nothing, and ticID then takes that
            // default TicketID.
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            // Still needed after the {} substitution: a body that is the JSON literal null
            // deserializes to null, and then ticID simply stays 0.
            if (ticT != null)
            {
                ticID = ticT.TicketID;
            }
            

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            // The ID is passed as a named parameter, so the value from the body never becomes part
            // of the command text; a 0 from an empty request is sent as is and left for the
            // procedure to interpret.
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTickets", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTickets executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTickets Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        // Serialization sits after the try/catch so success and failure share one exit: both
        // produce a serialized ReturnObject. Exceptions raised inside the try reach the caller
        // only as an error message, never as a fault.
        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetTicketsByUserID(System.IO.Stream ticData)
    {
        // Same request handling as GetTickets, but it also forwards the caller's LoggedInUserID as
        // @UserID and the ProjectID as @ProjectID. No @TicketFilterType is sent here. The four
        // status-specific methods below call the same GetTicketsByUserID procedure and add one.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        // Declared outside the try so the catch can log whichever user ID had already been read
        // when the failure happened; if deserialization itself failed, it is still the empty
        // string.
        string LoggedInUserID = "";
        try
        {
            long ticID = 0;
            string ProjID = "";
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjID = ticT.ProjectID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            // The user and project values are copied straight from the body; a property that
            // arrives as null is passed on as null, not replaced with an empty string.
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);
            LFSDAL4NET.DBParameter dbProjID = new LFSDAL4NET.DBParameter("@ProjectID", ProjID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dbPC.Add(dbProjID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketsByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            // Success entries carry the user ID so a request can be matched to the caller in the
            // log.
            objLogger.Info("GetTicketsByUserID executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketsByUserID Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    public Stream GetTicketListForTSBookingByUserID(System.IO.Stream ticData)
    {
        // Mirrors GetTicketsByUserID, but the third parameter is the Ticket's CustomerID, sent as
        // @CustomerID, instead of ProjectID. The procedure called is
        // GetTicketListForTSBookingByUserID. The reply is built by GetReturnObject in the same
        // way.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        try
        {
            long ticID = 0;
            string CustID = "";
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                // CustomerID is read from the same Ticket type used by the other list methods;
                // ProjectID in the body is ignored here.
                CustID = ticT.CustomerID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);
            LFSDAL4NET.DBParameter dbCustID = new LFSDAL4NET.DBParameter("@CustomerID", CustID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dbPC.Add(dbCustID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketListForTSBookingByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketListForTSBookingByUserID executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketListForTSBookingByUserID Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetOpenTicketsByUserID(System.IO.Stream ticData)
    {
        // One of four wrappers (open, new, resolved, closed) around the GetTicketsByUserID
        // procedure. They differ only in the fixed string they send as @TicketFilterType. Ticket,
        // user and project are read from the body exactly as in GetTicketsByUserID.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        // ProjID is declared outside the try next to the user ID, although only the user ID
        // appears in the log lines.
        string ProjID = "";
        try
        {
            long ticID = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjID = ticT.ProjectID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);
            // The literal OPEN is what makes this variant. The procedure receives four parameters
            // here against three in GetTicketsByUserID, and the order they are added in is the
            // same in all four variants.
            LFSDAL4NET.DBParameter dbTicFilter = new LFSDAL4NET.DBParameter("@TicketFilterType", "OPEN");
            LFSDAL4NET.DBParameter dbProjID = new LFSDAL4NET.DBParameter("@ProjectID", ProjID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dbPC.Add(dbTicFilter);
            dbPC.Add(dbProjID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketsByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketsByUserID - OPEN executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketsByUserID - OPEN Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetNewTicketsByUserID(System.IO.Stream ticData)
    {
        // Identical request handling to GetOpenTicketsByUserID. Only the filter value differs,
        // with NEW in place of OPEN.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        string ProjID = "";
        try
        {
            long ticID = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjID = ticT.ProjectID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);
            // NEW is the only value that sets this method apart from the open-ticket call.
            LFSDAL4NET.DBParameter dbTicFilter = new LFSDAL4NET.DBParameter("@TicketFilterType", "NEW");
            LFSDAL4NET.DBParameter dbProjID = new LFSDAL4NET.DBParameter("@ProjectID", ProjID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dbPC.Add(dbTicFilter);
            dbPC.Add(dbProjID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketsByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketsByUserID - OPEN executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketsByUserID - OPEN Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetResolvedTicketsByUserID(System.IO.Stream ticData)
    {
        // Same request and reply as the other filtered variants, with RESOLVED as the filter
        // value; the log entries are tagged RESOLVED.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        string ProjID = "";
        try
        {
            long ticID = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjID = ticT.ProjectID;
            }


            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);
            // RESOLVED selects this variant; the other three parameters are built exactly as in
            // the open and new calls.
            LFSDAL4NET.DBParameter dbTicFilter = new LFSDAL4NET.DBParameter("@TicketFilterType", "RESOLVED");
            LFSDAL4NET.DBParameter dbProjID = new LFSDAL4NET.DBParameter("@ProjectID", ProjID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dbPC.Add(dbTicFilter);
            dbPC.Add(dbProjID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketsByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketsByUserID - RESOLVED executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketsByUserID - RESOLVED Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetClosedTicketsByUserID(System.IO.Stream ticData)
    {
        // Closed-ticket counterpart of the filtered list methods. CLOSED is passed as
        // @TicketFilterType, and the log entries are tagged CLOSED.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        string ProjID = "";
        try
        {
            long ticID = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjID = ticT.ProjectID;
            }


            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);
            // CLOSED is the only difference from the resolved variant above.
            LFSDAL4NET.DBParameter dbTicFilter = new LFSDAL4NET.DBParameter("@TicketFilterType", "CLOSED");
            LFSDAL4NET.DBParameter dbProjID = new LFSDAL4NET.DBParameter("@ProjectID", ProjID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dbPC.Add(dbTicFilter);
            dbPC.Add(dbProjID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketsByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("GetTicketsByUserID - CLOSED executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketsByUserID - CLOSED Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream SaveTicket(System.IO.Stream ticData)
    {
        // Creates or updates a ticket from a full Ticket body. Each field is copied into a local
        // and the whole set is passed to SaveTicket. The caller's RecMode goes through unchanged
        // as @RecMode, so the procedure decides between insert and update. Dates in the body must
        // follow dd/MM/yyyy. The reply comes from GetReturnObject on whatever the procedure
        // returns.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        try
        {
            // Every local starts with a default, so the procedure still receives a complete
            // parameter set when no Ticket is read. The defaults are empty strings, a zero ticket
            // ID, null for the optional numbers and the date, and status 1.
            string RecMode = "";
            long ticID = 0;
            string CustID = "";
            string ProjID = "";
            int? ticTypeID = null;
            string ticSType = "";
            int? priID = null;
            int? modID = null;
            int? subModID = null;
            string desc = "";
            string shortTitle = "";
            string ticReportedBy = "";
            string ticApprovedBy = "";
            DateTime? ticDate = null;
            string ticFileIDs = "";
            int? isBillable = null;
            string billingType = "";
            string billingSubType = "";
            decimal? esthours = null;
            decimal? fixedhours = null;
            // The starting value 1 survives only when no Ticket is read; otherwise the body's
            // TicketStatusID replaces it.
            int ticStatus = 1;
            int? closedForTs = null;

            int? ProductID = null;

            string srData = GetStringFromStream(ticData);
            // Unlike the read methods, an empty body stays empty instead of becoming {}. When
            // deserialization then returns no Ticket, the null check below keeps every local at
            // its default.
            if (string.IsNullOrEmpty(srData))
                srData = "";

            // The converter uses dd/MM/yyyy with the invariant culture, so the first number in a
            // date string is the day and the second the month; 03/04 at the start means day 3 of
            // month 4. A date written in any other layout fails to parse and sends the request to
            // the catch with Status -1.
            Ticket ticR = JsonConvert.DeserializeObject<Ticket>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });
            // Every field is copied as given, with no trimming or validation. Nulls in the body
            // replace the defaults set above.
            if (ticR != null)
            {
                RecMode = ticR.RecMode;
                ticID = ticR.TicketID;
                CustID = ticR.CustomerID;
                ProjID = ticR.ProjectID;
                ticTypeID = ticR.TicketTypeID;
                ticSType = ticR.TicketSubType;
                priID = ticR.PriorityID;
                modID = ticR.ModuleID;
                subModID = ticR.SubModuleID;
                desc = ticR.Description;
                shortTitle = ticR.ShortTitle;
                ticReportedBy = ticR.ReportedBy;
                ticApprovedBy = ticR.ApprovedBy;
                ticDate = ticR.TicketDate;
                LoggedInUserID = ticR.LoggedInUserID;
                ticFileIDs = ticR.TicketFileIDs;
                isBillable = ticR.IsBillable;
                billingType = ticR.BillingType;
                billingSubType = ticR.BillingSubType;
                esthours = ticR.EstimatedHours;
                fixedhours = ticR.FixedHours;
                ticStatus = ticR.TicketStatusID;
                closedForTs = ticR.ClosedForTS;

                ProductID = ticR.ProductID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(new LFSDAL4NET.DBParameter("@RecMode", RecMode));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketID", ticID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@CustomerID", CustID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjID));
            // ticTypeID is an int?, and a null compares unequal to 0, so a missing type is still
            // added, carrying a null value. Only an explicit 0 drops @TypeID from the collection
            // altogether.
            if (ticTypeID != 0)
                dbPC.Add(new LFSDAL4NET.DBParameter("@TypeID", ticTypeID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@SubType", ticSType));
            dbPC.Add(new LFSDAL4NET.DBParameter("@PriorityID", priID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ModuleID", modID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@SubModuleID", subModID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@Description", desc));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ShortTitle", shortTitle));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ReportedBy", ticReportedBy));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ApprovedBy", ticApprovedBy));
            // @TicketDate is added only when a date was supplied, and its DbType is given
            // explicitly. An absent date leaves the parameter out entirely instead of sending it
            // as null.
            if (ticDate.HasValue)
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketDate", ticDate, DbType.DateTime));
            dbPC.Add(new LFSDAL4NET.DBParameter("@LoggedInUser", LoggedInUserID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketFileIDs", ticFileIDs));
            dbPC.Add(new LFSDAL4NET.DBParameter("@IsBillable", isBillable));
            dbPC.Add(new LFSDAL4NET.DBParameter("@BillingType", billingType));
            dbPC.Add(new LFSDAL4NET.DBParameter("@BillingSubType", billingSubType));
            // The two hour values get DbType.Decimal explicitly, like the date. The other nullable
            // values (priority, module, submodule, billable, closed-for-TS) are passed without a
            // type.
            dbPC.Add(new LFSDAL4NET.DBParameter("@EstimatedHours", esthours, DbType.Decimal));
            dbPC.Add(new LFSDAL4NET.DBParameter("@FixedHours", fixedhours, DbType.Decimal));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketStatusID", ticStatus));
            dbPC.Add(new LFSDAL4NET.DBParameter("@IsClosedForTS", closedForTs));

            // Same rule as for @TypeID: a null ProductID is still added, and only an explicit 0
            // leaves @ProductID out.
            if (ProductID != 0)
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProductID", ProductID));

            // All parameters go in one call. The collection holds between 21 and 24 entries,
            // depending on which of TypeID, TicketDate and ProductID were added.
            dsTickets = _DBHelper.ExecuteDataSet("SaveTicket", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("SaveTicket executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("SaveTicket Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    public Stream CloseTicket(System.IO.Stream ticIDData)
    {
        // Closes one ticket by ID on behalf of LoggedInUserID. It builds the envelope itself
        // instead of using GetReturnObject. Data holds the first result table already serialized
        // to a JSON string, so the client receives JSON nested as a string inside the outer JSON.
        // Status is set to 0 whenever the try completes.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        // The ticket ID and user live outside the try so the success and error log lines can both
        // name them; after a parse failure they appear as 0 and empty.
        long ticID = 0;
        try
        {
            string srData = GetStringFromStream(ticIDData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTic = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID);
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();

            dbPC.Add(dbTic);
            dbPC.Add(dbUser);
            

            dsTickets = _DBHelper.ExecuteDataSet("CloseTicket", dbPC, CommandType.StoredProcedure);
            // When the procedure returns no table, jsonFinalData keeps its initial empty string
            // and that becomes Data, still with Status 0. Only an exception gives -1.
            if (dsTickets != null && dsTickets.Tables.Count > 0)
                jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);

            // Data, Status and ErrMsg are all set here, so nothing left over from the default
            // ReturnObject reaches the reply.
            objRet.Data = jsonFinalData;
            objRet.Status = 0;
            objRet.ErrMsg = "";
            
            objLogger.Info("CloseTicket executed by - " + LoggedInUserID + " for ID: " + ticID.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("CloseTicket error by - " + LoggedInUserID + " for ID: " + ticID.ToString(), ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        // jsonFinalData is reused: it held the table JSON, and is now overwritten with the
        // serialized envelope that wraps it.
        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    public Stream ReopenTicket(System.IO.Stream ticIDData)
    {
        // Reopens a ticket. It reads a TicketUpdate body rather than a Ticket so that
        // ReasonForReopen travels with the ticket ID and user. The envelope is filled by hand as
        // in CloseTicket, with the first table's JSON string as Data and Status 0.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        long ticID = 0;
        try
        {
            string reasonForReopen = "";
            string srData = GetStringFromStream(ticIDData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            // No default {} is substituted, so an empty body leaves the ID at 0 and the reason and
            // user empty when the procedure runs.
            TicketUpdate ticT = JsonConvert.DeserializeObject<TicketUpdate>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                reasonForReopen = ticT.ReasonForReopen;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTic = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbReasonForReopen = new LFSDAL4NET.DBParameter("@ReasonForReopen", reasonForReopen);
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID);
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();

            dbPC.Add(dbTic);
            dbPC.Add(dbReasonForReopen);
            dbPC.Add(dbUser);

            dsTickets = _DBHelper.ExecuteDataSet("ReopenTicket", dbPC, CommandType.StoredProcedure);
            // Only the first table is turned into JSON; any further tables the procedure returns
            // are dropped.
            if (dsTickets != null && dsTickets.Tables.Count > 0)
                jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);

            objRet.Data = jsonFinalData;
            objRet.Status = 0;
            objRet.ErrMsg = "";

            objLogger.Info("ReopenTicket executed by - " + LoggedInUserID + " for ID: " + ticID.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("ReopenTicket error by - " + LoggedInUserID + " for ID: " + ticID.ToString(), ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }
    
    public Stream ResolveTicket(System.IO.Stream ticResData)
    {
        // Records a resolution from a TicketResolution body. The body carries the solution text,
        // release deployment steps, attached file IDs and an optional resolved date in dd/MM/yyyy.
        // RecMode is forwarded unchanged, and the reply comes from GetReturnObject.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        // Both IDs are kept outside the try so the catch can write which ticket and which user the
        // failed resolution belonged to.
        long ticID = 0;
        string LoggedInUserID = "";
        try
        {
            string RecMode = "";
            string Solution = "";
            string RelDeploymentSteps = "";
            string TicketFileIDs = "";
            DateTime? ResolvedDate = null;
            string srData = GetStringFromStream(ticResData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            // The same day-first converter as SaveTicket, applied to ResolvedDate; a date in
            // another layout throws and the request ends in the catch.
            TicketResolution ticR = JsonConvert.DeserializeObject<TicketResolution>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });
                     
            if (ticR != null)
            {
                RecMode = ticR.RecMode;
                ticID = ticR.TicketID;
                Solution = ticR.Solution;
                RelDeploymentSteps = ticR.RelDeploymentSteps;
                LoggedInUserID = ticR.LoggedInUserID;
                TicketFileIDs = ticR.TicketFileIDs;
                ResolvedDate = ticR.ResolvedDate;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(new LFSDAL4NET.DBParameter("@RecMode", RecMode));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketID", ticID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@Solution", Solution));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ReleaseDeploymentSteps", RelDeploymentSteps));
            dbPC.Add(new LFSDAL4NET.DBParameter("@LoggedInUser", LoggedInUserID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketFileIDs", TicketFileIDs));
            // The resolved date is added only when present, with an explicit DateTime type.
            // Without one, ResolveTicket is called with six parameters instead of seven.
            if (ResolvedDate.HasValue)
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketResolvedDateTime", ResolvedDate, DbType.DateTime));

            // The procedure receives the file IDs as one string exactly as sent; nothing here
            // splits or checks them.
            dsTickets = _DBHelper.ExecuteDataSet("ResolveTicket", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("ResolveTicket executed for TICID:" + ticID.ToString() + " by " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("ResolveTicket Error for TICID:" + ticID.ToString() + " by " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    private bool UpdateTicketUpdateIDInTicketFiles(long TicketFileID, long TicketUpdateID, string UserID)
    {
        return true;
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetTicketFilesByUserID(System.IO.Stream ticData)
    {
        // Lists the files of one ticket for a user. TicketID and LoggedInUserID are read from a
        // TicketFile body and passed as @TicketID and @UserID. An empty body becomes {}, as in the
        // other read methods.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        try
        {
            long ticID = 0;            
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            // TicketFile is the same type that SaveTicketFile uses for uploads; only its ID and
            // user fields matter here.
            TicketFile ticT = JsonConvert.DeserializeObject<TicketFile>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICID = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICID);
            dbPC.Add(dbUserID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketFilesByUserID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketFile executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketFile Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticFileData"></param>
    /// <returns></returns>
    public Stream GetTicketFile(System.IO.Stream ticFileData)
    {
        // Fetches a single stored file by TicketFileID, the only field read from the body. The
        // reply is whatever GetReturnObject makes of the result; no file bytes are decoded or
        // re-encoded in this method.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        try
        {
            long ticFileID = 0;
            string srData = GetStringFromStream(ticFileData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            TicketFile ticT = JsonConvert.DeserializeObject<TicketFile>(srData);
            if (ticT != null)
            {
                // With an empty or {} body the ID falls back to the TicketFile default and is
                // still sent to the procedure.
                ticFileID = ticT.TicketFileID;
            }


            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTICFileID = new LFSDAL4NET.DBParameter("@TicketFileID", ticFileID);


            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTICFileID);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketFile", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketFile executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketFile Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticFileData"></param>
    /// <returns></returns>
    public Stream SaveTicketFile(System.IO.Stream ticFileData)
    {
        // Stores an uploaded attachment. The body carries the file name and its content as a
        // Base64 string. The content type is inferred from the name's extension. The decoded bytes
        // go to SaveTicketFile as a binary parameter, together with the ticket update ID the file
        // belongs to.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        try
        {
            string RecMode = "I";
            long ticFileID = 0;
            long ticUpdateID = 0;
            string fileName = "";
            string fileBase64Data = "";

            string srData = GetStringFromStream(ticFileData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            // An empty body stays empty here; if no TicketFile comes back, the name and content
            // stay empty and the defaults above are what reach the procedure.
            TicketFile ticT = JsonConvert.DeserializeObject<TicketFile>(srData);
            if (ticT != null)
            {
                RecMode = ticT.RecMode;
                ticFileID = ticT.TicketFileID;
                ticUpdateID = ticT.TicketUpdateID;
                fileName = ticT.FileName;
                fileBase64Data = ticT.File;
            }

            string ExtensionType = "";
            string FileContentType = "";
            // The extension is taken from the last dot, dot included: scan.v2.PDF gives .PDF,
            // which ToLower turns into .pdf and maps to application/pdf. A name without a dot
            // gives an empty extension. If FileName is null, this call throws and the catch
            // returns Status -1.
            int extensionIndex = fileName.LastIndexOf(".");
            ExtensionType = extensionIndex >= 0 ? fileName.Substring(extensionIndex) : "";
            // The match is case-insensitive only because of ToLower, so .JPG and .jpg both map to
            // image/jpeg; .jpg and .jpeg share one branch.
            switch (ExtensionType.ToLower())
	        {
		        case ".jpg":
                case ".jpeg":
                    FileContentType = "image/jpeg";
                    break;
                case ".doc":
                    FileContentType = "application/vnd.ms-word";
                    break;
                case ".docx":
                    FileContentType = "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                    break;
                case ".xls":                
                    FileContentType = "application/vnd.ms-excel";
                    break;
                case ".xlsx":
                    FileContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    break;
                case ".pdf":                
                    FileContentType = "application/pdf";
                    break;
                case ".txt":
                    FileContentType = "text/plain";
                    break;
                case ".zip":
                    FileContentType = "application/zip";
                    break;
                case ".rar":
                    FileContentType = "application/x-rar-compressed";
                    break;
		
		        // An unlisted extension, or none, sends an empty content type instead of failing,
		        // so the file is still saved.
		        default:
                    FileContentType = "";                
                    break;
	        }

            System.Data.DataSet dsTickets = new System.Data.DataSet();

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(new LFSDAL4NET.DBParameter("@RecMode", RecMode));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketUpdateID", ticUpdateID));
            // The Base64 text is decoded while the parameters are being built, so malformed input
            // throws a FormatException and the catch reports it before the procedure runs. An
            // empty string decodes to a zero-length array.
            dbPC.Add(new LFSDAL4NET.DBParameter("@File", Convert.FromBase64String(fileBase64Data), DbType.Binary));
            dbPC.Add(new LFSDAL4NET.DBParameter("@FileContentType", FileContentType));
            dbPC.Add(new LFSDAL4NET.DBParameter("@FileName", fileName));

            // Five parameters in all. The file name is sent separately from the content type
            // derived from it.
            dsTickets = _DBHelper.ExecuteDataSet("SaveTicketFile", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("SaveTicketFile executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("SaveTicket Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Stream GetTicketTypes(System.IO.Stream id)
    {
        // Returns ticket types, passing the requested TicketTypeID as the generic @id parameter.
        // An empty body becomes {}, so the ID takes the TicketTypes default.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        try
        {
            int ticTypeID = 0;
            string srData = GetStringFromStream(id);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            // The body is a TicketTypes object, not a Ticket; only its TicketTypeID is used.
            TicketTypes ticResp = JsonConvert.DeserializeObject<TicketTypes>(srData);
            if (ticResp != null)
            {
                ticTypeID = ticResp.TicketTypeID;
            }
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTicType = new LFSDAL4NET.DBParameter("@id", ticTypeID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTicType);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketTypes", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("GetTicketTypes executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketTypes Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticStatusIDData"></param>
    /// <returns></returns>
    public Stream GetRelevantTicketStatus(System.IO.Stream ticStatusIDData)
    {
        // Passes a TicketStatusID and the caller's user ID, both read from a TicketStatus body, to
        // GetRelevantTicketStatus. The reply is the GetReturnObject envelope.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        try
        {
            int ticStatusID = 0;
            string loggedInUserID = "";
            string srData = GetStringFromStream(ticStatusIDData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            // With an empty body the status ID falls back to 0 and the user to the empty string
            // before the call.
            TicketStatus ticStatus = JsonConvert.DeserializeObject<TicketStatus>(srData);
            if (ticStatus != null)
            {
                ticStatusID = ticStatus.TicketStatusID;
                loggedInUserID = ticStatus.LoggedInUserID;
            }
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTicStatus = new LFSDAL4NET.DBParameter("@TicketStatusID", ticStatusID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTicStatus);
            dbPC.Add(dbUserID);
            dsTickets = _DBHelper.ExecuteDataSet("GetRelevantTicketStatus", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("GetRelevantTicketStatus executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetRelevantTicketStatus Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Stream GetPriorities(System.IO.Stream id)
    {
        // Returns priorities, with the PriorityID from a Priorities body passed as @id. It follows
        // the same pattern as GetTicketTypes.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        try
        {
            int PriID = 0;
            string srData = GetStringFromStream(id);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Priorities ticPri = JsonConvert.DeserializeObject<Priorities>(srData);
            if (ticPri != null)
            {
                PriID = ticPri.PriorityID;
            }
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbPri = new LFSDAL4NET.DBParameter("@id", PriID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbPri);
            dsTickets = _DBHelper.ExecuteDataSet("GetPriorities", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("GetPriorities executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetPriorities Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public Stream GetCustContactsByProject(System.IO.Stream id)
    {
        // Returns a project's customer contacts by running GetCustomerContactsByProjectID with the
        // ProjectID and the caller's user ID from a Project body.
        string jsonFinalData = "";
        string LoggedInUserID = "";
        ReturnObject objRet = new ReturnObject();
        try
        {
            string ProjID = "";
            string srData = GetStringFromStream(id);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            Project ticPro = JsonConvert.DeserializeObject<Project>(srData);
            if (ticPro != null)
            {
                ProjID = ticPro.ProjectID;
                // Only a non-null LoggedInUserID replaces the empty default, so this method never
                // sends @LoggedInUserID as null. ProjID, by contrast, is copied as is.
                if (ticPro.LoggedInUserID != null)
                    LoggedInUserID = ticPro.LoggedInUserID;
            }
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbPro = new LFSDAL4NET.DBParameter("@ProjectID", ProjID);
            LFSDAL4NET.DBParameter dbUserID = new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbPro);
            dbPC.Add(dbUserID);
            dsTickets = _DBHelper.ExecuteDataSet("GetCustomerContactsByProjectID", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);
            objLogger.Info("GetCustomerContactsByProjectID executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetCustomerContactsByProjectID Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    #endregion
    #region TicketAssignment

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticAssignData"></param>
    /// <returns></returns>
    public Stream GetTicketAssignment(System.IO.Stream ticAssignData)
    {
        // Returns the assignments of one ticket. Only TicketID is read from the TicketAssignment
        // body and passed to GetTicketAssignment.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        try
        {
            long ticID = 0;
            string srData = GetStringFromStream(ticAssignData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            TicketAssignment ticT = JsonConvert.DeserializeObject<TicketAssignment>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;                
            }


            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTIC = new LFSDAL4NET.DBParameter("@TicketID", ticID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTIC);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketAssignment", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketAssignment executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketAssignment Error", ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticAssignData"></param>
    /// <returns></returns>
    public Stream SaveTicketAssignment(System.IO.Stream ticAssignData)
    {
        // Saves several assignments in one request. The body is a JSON array of TicketAssignment,
        // and each element gets its own SaveTicketAssignment call and parameter collection. The
        // first row of each result carries Count and AssignedToEmail. These are gathered across
        // calls into comma-separated strings and written back into the current row. The reply is
        // the envelope of the last call, so it carries the combined values.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        long ticID = 0;
        try
        {            
            string srData = GetStringFromStream(ticAssignData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            // The body must be an array, not a single object. An empty body stays empty, and when
            // no list is read the loop is skipped and the default ReturnObject is returned
            // unchanged.
            List<TicketAssignment> ticTeam = JsonConvert.DeserializeObject<List<TicketAssignment>>(srData);
            decimal AssignedHours = 0;
            decimal AdditionalHours = 0;
            string RecMode = "";
            
            string AssignedToUserID = "";
            string AddHoursReason = "";
            // count and Count are different variables. count is the growing comma-separated string
            // of Count column values. Count is the 1-based position of the current element, used
            // to spot the last one.
            string count = "";
            string AssignedToEmail = "";
            int Count = 0;
            System.Data.DataSet dsTickets;
            if (ticTeam != null)
            {
                foreach (TicketAssignment tAssign in ticTeam)
                {
                    // Incremented first, so on the final element Count equals ticTeam.Count; with
                    // three assignments it runs 1, 2, 3.
                    Count++;
                    RecMode = tAssign.RecMode;
                    ticID = tAssign.TicketID;
                    AssignedToUserID = tAssign.AssignedToUserID;
                    AssignedHours = tAssign.AssignedHours;
                    AdditionalHours = tAssign.AdditionalHours;
                    AddHoursReason = tAssign.ReasonForAdditionalHours;
                    LoggedInUserID = tAssign.LoggedInUserID;
                    // A new collection per element keeps one assignment's parameters from carrying
                    // over into the next call.
                    LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                    dbPC.Add(new LFSDAL4NET.DBParameter("@RecMode", RecMode));
                    dbPC.Add(new LFSDAL4NET.DBParameter("@TicketID", ticID));
                    dbPC.Add(new LFSDAL4NET.DBParameter("@AssignToUserID", AssignedToUserID));
                    // Both hour values are plain decimals with DbType.Decimal; a zero is sent as
                    // 0, never as null.
                    dbPC.Add(new LFSDAL4NET.DBParameter("@AssignedHours", AssignedHours, DbType.Decimal));
                    dbPC.Add(new LFSDAL4NET.DBParameter("@AddHours", AdditionalHours, DbType.Decimal));
                    dbPC.Add(new LFSDAL4NET.DBParameter("@AddHoursReason", AddHoursReason));                    
                    dbPC.Add(new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID));

                    dsTickets = _DBHelper.ExecuteDataSet("SaveTicketAssignment", dbPC, CommandType.StoredProcedure);
                    // This envelope is built from the result before its row is rewritten. It is
                    // replaced a few lines down, after the accumulated strings have been written
                    // in.
                    objRet = GetReturnObject(dsTickets);
                    // Only a result with at least one row contributes. A call that returns no rows
                    // appends nothing, and if that happens on the last element the trailing-comma
                    // trim below does not run.
                    if (dsTickets != null && dsTickets.Tables.Count > 0 && dsTickets.Tables[0].Rows.Count > 0)
                    {
                        // Each call appends its value plus a comma, so two assignments returning
                        // Count 3 and 5 build 3, and then 3,5, before trimming. A DBNull cell adds
                        // an empty entry, because its ToString is empty.
                        count = count + dsTickets.Tables[0].Rows[0]["Count"].ToString() + ",";
                        AssignedToEmail = AssignedToEmail + dsTickets.Tables[0].Rows[0]["AssignedToEmail"].ToString() + ",";

                        // The trailing comma is cut only on the last element, so 3,5, becomes 3,5.
                        // Intermediate rows keep their trailing comma, but those rows never reach
                        // the client.
                        if (Count == ticTeam.Count)
                        {
                            if (count != "")
                                count = count.Remove(count.Length - 1);
                            // The email list is trimmed the same way, except when the whole string
                            // is a lone comma; a single assignment that returned an empty email
                            // therefore leaves the value as a comma.
                            if (AssignedToEmail != "" && AssignedToEmail != ",")
                                AssignedToEmail = AssignedToEmail.Remove(AssignedToEmail.Length - 1);
                        }

                        // The running strings are written into the current result's row, so the
                        // last row holds the complete lists. That last row is what the final
                        // GetReturnObject call serializes.
                        dsTickets.Tables[0].Rows[0]["Count"] = count;
                        dsTickets.Tables[0].Rows[0]["AssignedToEmail"] = AssignedToEmail;
                    }
                    // objRet is overwritten on every pass, so only the last element's result
                    // reaches the client; earlier results survive only through the accumulated
                    // Count and AssignedToEmail values.
                    objRet = GetReturnObject(dsTickets);                    
                    objLogger.Info("SaveTicketAssignment executed - " + LoggedInUserID + " for TicID: " + tAssign.TicketID.ToString() +
                    " -AssignToEMPID: " + tAssign.AssignedToUserID);
                }
            }
        }
        catch (Exception ex)
        {
            // ticID and the user hold the values of the element being processed when the exception
            // occurred, so the log names that assignment. Procedure calls for earlier elements
            // have already run by then.
            objLogger.Error("SaveTicketAssignment Error - " + LoggedInUserID + " for TicID: " + ticID.ToString(), ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }



    #endregion TicketAssignment

    #region TicketUpdates

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticUpdateData"></param>
    /// <returns></returns>
    public Stream GetTicketUpdates(System.IO.Stream ticUpdateData)
    {
        // Returns the update history of one ticket. Only TicketID is read, and it is declared
        // outside the try so both log lines can include it.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
	    long ticID = 0;
        try
        {
            string srData = GetStringFromStream(ticUpdateData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            TicketUpdate ticT = JsonConvert.DeserializeObject<TicketUpdate>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;                
            }


            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTIC = new LFSDAL4NET.DBParameter("@TicketID", ticID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTIC);
            dsTickets = _DBHelper.ExecuteDataSet("GetTicketUpdates", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketUpdates executed for " + ticID.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketUpdates Error for " + ticID.ToString(), ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    public Stream GetTicketResolutions(System.IO.Stream ticResData)
    {
        // Returns the resolutions recorded for a ticket, passing @TicketID and @LoggedInUserID.
        // Only those two fields are taken from the TicketResolution body.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        long ticID = 0;
        string LoggedInUserID = "";
        try
        {
            string srData = GetStringFromStream(ticResData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            // No date converter is passed, unlike ResolveTicket; this method reads no date field.
            TicketResolution ticT = JsonConvert.DeserializeObject<TicketResolution>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
            }


            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTIC = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbLoggedInUserID = new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID);
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbTIC);
            dbPC.Add(dbLoggedInUserID);


            dsTickets = _DBHelper.ExecuteDataSet("GetTicketResolutions", dbPC, CommandType.StoredProcedure);
            objRet = GetReturnObject(dsTickets);

            objLogger.Info("GetTicketResolutions executed by " + LoggedInUserID + " for " + ticID.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("GetTicketUpdates Error by " + LoggedInUserID + " for " + ticID.ToString(), ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0 
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetProjectEmails(System.IO.Stream ticData)
    {
        // Fetches the email addresses linked to a ticket's project for the caller, through
        // GetProjectsEmailsByUserID. The project is sent as @ProjID, not as @ProjectID as in most
        // other methods.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string PID = "";
            long ticID = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "";

            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                PID = ticT.ProjectID;
                loggedInUserID = ticT.LoggedInUserID;
            }

            System.Data.DataSet dsData = new System.Data.DataSet();

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketID", ticID));
            // The parameter name differs from the list methods above, so a project value passed as
            // @ProjectID would not match this procedure's parameter.
            dbPC.Add(new LFSDAL4NET.DBParameter("@ProjID", PID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", loggedInUserID));

            dsData = _DBHelper.ExecuteDataSet("GetProjectsEmailsByUserID", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsData);
            objLogger.Info("GetProjectsEmailsByUserID executed - " + loggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetProjectsEmailsByUserID Error - " + loggedInUserID, ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;

        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticIDData"></param>
    /// <returns></returns>
    public Stream PostResolutionComments(System.IO.Stream ticIDData)
    {
        // Saves resolution comments for a ticket together with a TicketStatusID by calling
        // SaveResolutionComments. Like CloseTicket, it sets Data to the first table's JSON string
        // and Status 0 itself instead of going through GetReturnObject.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        long ticID = 0;
        try
        {
            string comments = "";
            int TicketStatusID = 0;
            string srData = GetStringFromStream(ticIDData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            TicketUpdate ticT = JsonConvert.DeserializeObject<TicketUpdate>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                LoggedInUserID = ticT.LoggedInUserID;
                comments = ticT.Comments;
                // TicketStatusID is sent exactly as given. The default 0 is used only when no
                // TicketUpdate is read.
                TicketStatusID = ticT.TicketStatusID;
            }

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbTic = new LFSDAL4NET.DBParameter("@TicketID", ticID);
            LFSDAL4NET.DBParameter dbComment = new LFSDAL4NET.DBParameter("@Comments", comments);
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID);
            LFSDAL4NET.DBParameter dbTicStatus = new LFSDAL4NET.DBParameter("@TicketStatusID", TicketStatusID);
            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();

            dbPC.Add(dbTic);
            dbPC.Add(dbComment);
            dbPC.Add(dbUser);
            dbPC.Add(dbTicStatus);            

            dsTickets = _DBHelper.ExecuteDataSet("SaveResolutionComments", dbPC, CommandType.StoredProcedure);
            // With no table returned, Data is the empty string and Status is still 0.
            if (dsTickets != null && dsTickets.Tables.Count > 0)
                jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);

            objRet.Data = jsonFinalData;
            objRet.Status = 0;
            objRet.ErrMsg = "";

            objLogger.Info("SaveResolutionComments executed by - " + LoggedInUserID + " for ID: " + ticID.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("SaveResolutionComments error by - " + LoggedInUserID + " for ID: " + ticID.ToString(), ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0 
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetResolveTicketEmails(System.IO.Stream ticData)
    {
        // Takes the same inputs and sends the same parameter names as GetProjectEmails, but runs
        // GetResolveTicketEmails. The two differ only in the procedure called and the log text.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string PID = "";
            long ticID = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "";

            Ticket ticT = JsonConvert.DeserializeObject<Ticket>(srData);
            if (ticT != null)
            {
                ticID = ticT.TicketID;
                PID = ticT.ProjectID;
                loggedInUserID = ticT.LoggedInUserID;
            }

            System.Data.DataSet dsData = new System.Data.DataSet();

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketID", ticID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@ProjID", PID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", loggedInUserID));

            dsData = _DBHelper.ExecuteDataSet("GetResolveTicketEmails", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsData);
            objLogger.Info("GetResolveTicketEmails executed - " + loggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetResolveTicketEmails Error - " + loggedInUserID, ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;

        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }


    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream DeleteTicketAssignment(System.IO.Stream ticData)
    {
        // Removes one assignment, identified by TicketAssignmentID, from a ticket. The ticket ID
        // and acting user are passed alongside it, and the reply comes from GetReturnObject.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();

        string LoggedInUserID = "";
        try
        {
            long TicID = 0;
            long TicAssignId = 0;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "";
            // The day-first converter is passed in, but only the three ID and user fields are
            // copied out of the result.
            TicketAssignment ticUpd = JsonConvert.DeserializeObject<TicketAssignment>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });
            if (ticUpd!= null)
            {
                TicID = ticUpd.TicketID;
                TicAssignId = ticUpd.TicketAssignmentID;
                LoggedInUserID = ticUpd.LoggedInUserID;
            }

            System.Data.DataSet dtTickets = new System.Data.DataSet();

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();

            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketID", TicID));
            dbPC.Add(new LFSDAL4NET.DBParameter("@TicketAssignmentID", TicAssignId));
            dbPC.Add(new LFSDAL4NET.DBParameter("@LoggedInUserID", LoggedInUserID));
            // All three parameters are sent even at their defaults, so an unreadable body calls
            // DeleteTicketAssignment with zeros and an empty user.
            dtTickets = _DBHelper.ExecuteDataSet("DeleteTicketAssignment", dbPC, CommandType.StoredProcedure);

            objRet = GetReturnObject(dtTickets);

            objLogger.Info("DeleteTicketAssignment executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("DeleteTicketAssignment Error - " + LoggedInUserID, ex);
            objRet.Data = "";
            objRet.Status = -1;
            objRet.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(objRet);
        return GetStreamFromString(jsonFinalData);
    }
#endregion TicketUpdates

    #region Dashboard

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDashboardWidgetData(System.IO.Stream userData)
    {
        // Returns the dashboard widgets for a user and role by calling GetDashboardWidgets with
        // @UserID and @RID.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            // RoleID starts at 4 and keeps that value only when no Member is read. Any Member that
            // is read supplies its own RoleID, whatever it deserializes to.
            int RoleID = 4;
            string sData = GetStringFromStream(userData);
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
                RoleID = objMember.RoleID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);
            LFSDAL4NET.DBParameter dbRole = new LFSDAL4NET.DBParameter("@RID", RoleID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dbPC.Add(dbRole);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDashboardWidgets", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDashboardWidgets executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDashboardWidgets Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDBTicketSummaryData(System.IO.Stream userData)
    {
        // Every dashboard method from here on has the same shape: a Member body of which only
        // LoggedInUserID is used, a single @UserID parameter, and a GetReturnObject reply. This
        // one calls GetDBTicketSummary.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string sData = GetStringFromStream(userData);
            // An empty body stays empty, so when no Member is read the procedure receives an empty
            // user ID instead of failing.
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDBTicketSummary", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDBTicketSummary executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDBTicketSummary Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDBTimesheetStatusData(System.IO.Stream userData)
    {
        // Runs GetDBTimesheetStatus for the user and returns its envelope.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string sData = GetStringFromStream(userData);
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDBTimesheetStatus", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDBTimesheetStatus executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDBTimesheetStatus Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDBTimesheetStatusDataAll(System.IO.Stream userData)
    {
        // Identical to GetDBTimesheetStatusData except that it runs GetDBTimesheetStatusEMP.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string sData = GetStringFromStream(userData);
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDBTimesheetStatusEMP", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDBTimesheetStatusEMP executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDBTimesheetStatusEMP Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDBProjectwiseTimesheetData(System.IO.Stream userData)
    {
        // Runs GetDBProjectWiseTimesheetStatus for the user with the same single-parameter request
        // as the other dashboard calls.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string sData = GetStringFromStream(userData);
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDBProjectWiseTimesheetStatus", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDBProjectWiseTimesheetStatus executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDBProjectWiseTimesheetStatus Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDBProjectwisePerformanceData(System.IO.Stream userData)
    {
        // Runs GetDBProjectWisePerformance for the user.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string sData = GetStringFromStream(userData);
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDBProjectWisePerformance", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDBProjectWisePerformance executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDBProjectWisePerformance Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="userData"></param>
    /// <returns></returns>
    public Stream GetDBAlertsData(System.IO.Stream userData)
    {
        // Runs GetDBAlerts for the user.
        string jsonFinalData = "";
        string loggedInUserID = "";
        ReturnObject jOut = new ReturnObject();
        try
        {
            string sData = GetStringFromStream(userData);
            if (string.IsNullOrEmpty(sData))
                sData = "";
            Member objMember = JsonConvert.DeserializeObject<Member>(sData);
            if (objMember != null)
            {
                loggedInUserID = objMember.LoggedInUserID;
            }

            System.Data.DataSet dsWidgets = new System.Data.DataSet();
            LFSDAL4NET.DBParameter dbUser = new LFSDAL4NET.DBParameter("@UserID", loggedInUserID);

            LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
            dbPC.Add(dbUser);
            dsWidgets = _DBHelper.ExecuteDataSet("GetDBAlerts", dbPC, CommandType.StoredProcedure);
            jOut = GetReturnObject(dsWidgets);
            objLogger.Info("GetDBAlerts executed.");
        }
        catch (Exception ex)
        {
            objLogger.Error("GetDBAlerts Error", ex);
            jOut.Data = "";
            jOut.Status = -1;
            jOut.ErrMsg = ex.Message;
        }

        jsonFinalData = JsonConvert.SerializeObject(jOut);
        return GetStreamFromString(jsonFinalData);
    }
    #endregion Dashboard

    #region Reports
    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetReportMgrTickets(System.IO.Stream ticData)
    {
        // Report and chart methods reply differently from the rest of the class: they return the
        // first result table as JSON directly, with no ReturnObject. The body is an empty string
        // when no filters are read or no table comes back, and the bare exception message when
        // anything fails, so a caller has to tell data from an error by the content. This one runs
        // RptMgrTickets with a date range, project, ticket type and status for the user.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";

        try
        {
            string sProjID = "";
            string sTicTypeID = "";
            string sTicStatusID = "";
            // Both dates are nullable and are sent with DbType.DateTime even when null, unlike
            // SaveTicket, which leaves an absent date out.
            DateTime? FromDt;
            DateTime? ToDt;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            // Dates are read day first; ProjectID, TicketTypeID and TicketStatusID are read as
            // strings and passed to the procedure unchanged.
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });                            
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            // The query runs only when a ReportFilters object is read. Since an empty body becomes
            // {}, that covers every body except one that deserializes to null.
            if (ticT != null)
            {
                FromDt = ticT.FromDt;
                ToDt = ticT.ToDt;
                sProjID = ticT.ProjectID;
                sTicTypeID = ticT.TicketTypeID;
                sTicStatusID = ticT.TicketStatusID;
                LoggedInUserID = ticT.LoggedInUserID;

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", FromDt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", ToDt,DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", sProjID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketTypeID", sTicTypeID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketStatusID", sTicStatusID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dsTickets = _DBHelper.ExecuteDataSet("RptMgrTickets", dbPC, CommandType.StoredProcedure);

                // Only the first table is returned; any further tables in the result are dropped.
                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("RptMgrTickets executed - " + LoggedInUserID);                           
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrTickets Error - " + LoggedInUserID, ex);
            // On failure the exception message itself becomes the response body instead of a JSON
            // document.
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetReportMgrTimesheets(System.IO.Stream ticData)
    {
        // Same filters and reply as GetReportMgrTickets, running RptMgrTimesheets.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";        
        try
        {
            string sProjID = "";
            string sTicTypeID = "";
            string sTicStatusID = "";
            DateTime? FromDt;
            DateTime? ToDt;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            }); 
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                FromDt = ticT.FromDt;
                ToDt = ticT.ToDt;
                sProjID = ticT.ProjectID;
                sTicTypeID = ticT.TicketTypeID;
                sTicStatusID = ticT.TicketStatusID;
                LoggedInUserID = ticT.LoggedInUserID;

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", FromDt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", ToDt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", sProjID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketTypeID", sTicTypeID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketStatusID", sTicStatusID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dsTickets = _DBHelper.ExecuteDataSet("RptMgrTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("RptMgrTimesheets executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrTimesheets Error - " + LoggedInUserID, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }
    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="repData"></param>
    /// <returns></returns>
    public Stream GetReportAttendance(System.IO.Stream repData)
    {
        // Builds the attendance-versus-timesheets report for one month. The month comes from
        // ForMonth in month/year form, together with the ShowODRemarks flag. The reply is the
        // first table's JSON or the exception text.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string sstrForMonth = "";
        try
        {
            // Month 1 of the current year is the fallback used when ForMonth is empty or missing.
            int iMonth = 1;
            int iYear = DateTime.Today.Year;
            int iShowODRemarks = 0;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                sstrForMonth = ticT.ForMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                iShowODRemarks = ticT.ShowODRemarks;
                if (!string.IsNullOrEmpty(sstrForMonth))
                {
                    // ForMonth is split on '/': 07/ followed by a year gives month 7 from the
                    // first part and the year from the second. A value without a slash has no
                    // second part, so indexing [1] throws. A non-numeric part, or one beyond the
                    // Int16 range, makes Convert.ToInt16 throw. Each of these ends in the catch,
                    // which returns the message text.
                    iMonth = Convert.ToInt16(sstrForMonth.Split('/')[0]);
                    iYear = Convert.ToInt16(sstrForMonth.Split('/')[1]);
                }
                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@month", iMonth));
                dbPC.Add(new LFSDAL4NET.DBParameter("@year", iYear));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                // ShowODRemarks arrives as an int. Convert.ToBoolean turns any non-zero value into
                // true and 0 into false, so the procedure receives a boolean.
                dbPC.Add(new LFSDAL4NET.DBParameter("@ShowODRemarks", Convert.ToBoolean(iShowODRemarks)));

                dsTickets = _DBHelper.ExecuteDataSet("RptMgrAttendanceVSTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            // sstrForMonth is declared outside the try so the raw month string appears in both log
            // lines, which matters when the split above is what failed.
            objLogger.Info("RptMgrAttendanceVSTimesheets executed - " + LoggedInUserID + " - ForMonth" + sstrForMonth);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrAttendanceVSTimesheets Error - " + LoggedInUserID + " - ForMonth" + sstrForMonth, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="repData"></param>
    /// <returns></returns>
    public Stream GetReportAMCSummary(System.IO.Stream repData)
    {
        // Summarises hours for one AMC over a day-first date range, for RptAMCHoursSummaryReport.
        // The project comes from AMCProjectID rather than ProjectID, and the dates are sent as
        // @StartDate and @EndDate.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";        
        try
        {
            string ProjId = "";
            DateTime? sdtFromDate;
            DateTime? sdtToDate;
            int custAMCID = 0;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });                            
            System.Data.DataSet dstblReport = new System.Data.DataSet();
            
            if (ticT != null)
            {
                sdtFromDate = ticT.FromDt;
                sdtToDate = ticT.ToDt;
                // AMCProjectID and CustomerAMCID are the selectors here; the ProjectID field of
                // the filters is not read.
                ProjId = ticT.AMCProjectID;
                custAMCID = ticT.CustomerAMCID;
                LoggedInUserID = ticT.LoggedInUserID;

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjId));
                dbPC.Add(new LFSDAL4NET.DBParameter("@CustomerAMCID", custAMCID));
                // Null dates are sent as null with their DateTime type, as in the ticket reports.
                dbPC.Add(new LFSDAL4NET.DBParameter("@StartDate", sdtFromDate, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@EndDate", sdtToDate, DbType.DateTime));

                dstblReport = _DBHelper.ExecuteDataSet("RptAMCHoursSummaryReport",
                    dbPC, CommandType.StoredProcedure);

                if (dstblReport != null && dstblReport.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dstblReport.Tables[0]);
                }
                
            }
            objLogger.Info("RptAMCHoursSummaryReport executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptAMCHoursSummaryReport Error - " + LoggedInUserID, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="repData"></param>
    /// <returns></returns>
    public Stream GetReportMonthwiseTimesheet(System.IO.Stream repData)
    {
        // Month-range timesheet report. The converter here uses MM/yyyy, so FromMonth and ToMonth
        // are given as a month and a four-digit year and parse to the first day of that month; 03
        // followed by a year means day 1 of month 3.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string ProjectID = "";
        string strBillingType = "";
        // The month bounds live outside the try so both log lines can print them; a null value
        // prints as an empty string.
        DateTime? tFromdt = null;
        DateTime? tTodt = null;
        try
        {
            int iYear = DateTime.Today.Year;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";

            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              // The MM/yyyy format applies to every date in the
                                              // body. A day-first date such as those the other
                                              // reports accept would fail to parse here.
                                              DateTimeFormat = "MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                tFromdt = ticT.FromMonth;
                tTodt = ticT.ToMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjectID = ticT.ProjectID;
                strBillingType = ticT.BillingType;
                               

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", tFromdt,DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", tTodt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjectID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@BillingType", strBillingType));

                dsTickets = _DBHelper.ExecuteDataSet("RptMgrMonthwiseTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            // Logs the parsed bounds, not the raw strings from the body.
            objLogger.Info("RptMgrMonthwiseTimesheets executed - " + LoggedInUserID + " - FromMonth" + 
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrMonthwiseTimesheets Error - " + LoggedInUserID + " - FromMonth" + 
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString(), ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="repData"></param>
    /// <returns></returns>
    public Stream GetCustomerAMCMonthlySummary(System.IO.Stream repData)
    {
        // Returns the month-by-month summary for one AMC, sending only the user, AMCProjectID and
        // CustomerAMCID.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        try
        {
            string ProjectID = "";
            int CustomerAMCID = 0;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";

            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              // The date converter is configured, but no date
                                              // field is copied out of the filters.
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });
            System.Data.DataSet dsTimesheet = new System.Data.DataSet();
            if (ticT != null)
            {                
                LoggedInUserID = ticT.LoggedInUserID;
                ProjectID = ticT.AMCProjectID;
                CustomerAMCID = ticT.CustomerAMCID;

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjectID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@CustomerAMCID", CustomerAMCID));

                dsTimesheet = _DBHelper.ExecuteDataSet("GetCustomerAMCMonthlySummary", dbPC, CommandType.StoredProcedure);

                if (dsTimesheet != null && dsTimesheet.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTimesheet.Tables[0]);
                }
            }
            objLogger.Info("GetCustomerAMCMonthlySummary executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("GetCustomerAMCMonthlySummary Error - " + LoggedInUserID, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Weekly form of GetReportAttendance. ForMonth and ShowODRemarks are parsed identically, but
    /// it runs RptMgrAttendanceVSTimesheetsWeekly.
    /// </summary>
    public Stream GetReportAttendanceWeekly(System.IO.Stream repData)
    {
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string sstrForMonth = "";
        try
        {
            int iMonth = 1;
            int iYear = DateTime.Today.Year;
            int iShowODRemarks = 0;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                sstrForMonth = ticT.ForMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                iShowODRemarks = ticT.ShowODRemarks;
                if (!string.IsNullOrEmpty(sstrForMonth))
                {
                    // Same split rules as the monthly attendance report: no slash or a non-numeric
                    // part throws, and the message is returned.
                    iMonth = Convert.ToInt16(sstrForMonth.Split('/')[0]);
                    iYear = Convert.ToInt16(sstrForMonth.Split('/')[1]);
                }
                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@month", iMonth));
                dbPC.Add(new LFSDAL4NET.DBParameter("@year", iYear));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ShowODRemarks", Convert.ToBoolean(iShowODRemarks)));

                dsTickets = _DBHelper.ExecuteDataSet("RptMgrAttendanceVSTimesheetsWeekly", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("RptMgrAttendanceVSTimesheets executed - " + LoggedInUserID + " - ForMonth" + sstrForMonth);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrAttendanceVSTimesheets Error - " + LoggedInUserID + " - ForMonth" + sstrForMonth, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="repData"></param>
    /// <returns></returns>
    public Stream GetReportOutdoorEntries(System.IO.Stream repData)
    {
        // Lists outdoor entries for a month. ForMonth is parsed the same way as in the attendance
        // reports but there is no remarks flag, and RptMgrOutdoorEntries is run with @month, @year
        // and @UserID.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string sstrForMonth = "";
        try
        {
            int iMonth = 1;
            int iYear = DateTime.Today.Year;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                sstrForMonth = ticT.ForMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                if (!string.IsNullOrEmpty(sstrForMonth))
                {
                    // A malformed ForMonth throws here, and the reply is the exception text
                    // instead of JSON.
                    iMonth = Convert.ToInt16(sstrForMonth.Split('/')[0]);
                    iYear = Convert.ToInt16(sstrForMonth.Split('/')[1]);
                }
                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@month", iMonth));
                dbPC.Add(new LFSDAL4NET.DBParameter("@year", iYear));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));

                dsTickets = _DBHelper.ExecuteDataSet("RptMgrOutdoorEntries", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("RptMgrOutdoorEntries executed - " + LoggedInUserID + " - ForMonth" + sstrForMonth);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrOutdoorEntries Error - " + LoggedInUserID + " - ForMonth" + sstrForMonth, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="ticData"></param>
    /// <returns></returns>
    public Stream GetReportAssignedBookedTimesheets(System.IO.Stream ticData)
    {
        // Assigned-versus-booked timesheet report with the same six parameters as
        // GetReportMgrTickets, running RptMgrAssignedBookedTimesheets.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        try
        {
            string sProjID = "";
            string sTicTypeID = "";
            string sTicStatusID = "";
            DateTime? FromDt;
            DateTime? ToDt;
            string srData = GetStringFromStream(ticData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            }); 
            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                FromDt = ticT.FromDt;
                ToDt = ticT.ToDt;
                sProjID = ticT.ProjectID;
                sTicTypeID = ticT.TicketTypeID;
                sTicStatusID = ticT.TicketStatusID;
                LoggedInUserID = ticT.LoggedInUserID;

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", FromDt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", ToDt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", sProjID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketTypeID", sTicTypeID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@TicketStatusID", sTicStatusID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));                
                dsTickets = _DBHelper.ExecuteDataSet("RptMgrAssignedBookedTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("RptMgrAssignedBookedTimesheets executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptMgrAssignedBookedTimesheets Error - " + LoggedInUserID, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }

    /// <summary>
    /// Ver 1.0
    /// </summary>
    /// <param name="repData"></param>
    /// <returns></returns>
    public Stream GetReportAMCDetails(System.IO.Stream repData)
    {
        // Lists AMC details for AMCProjectID and CustomerAMCID without any date range; unlike
        // GetReportAMCSummary, it sends no start or end date.
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        try
        {
            string ProjId = "";
            int custAMCID = 0;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";
            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "dd/MM/yyyy",Culture=CultureInfo.InvariantCulture}
            }); 
            System.Data.DataSet dstblReport = new System.Data.DataSet();

            if (ticT != null)
            {
                ProjId = ticT.AMCProjectID;
                custAMCID = ticT.CustomerAMCID;
                LoggedInUserID = ticT.LoggedInUserID;

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjId));
                dbPC.Add(new LFSDAL4NET.DBParameter("@CustomerAMCID", custAMCID));                

                // Three parameters only; any dates in the body are parsed but not sent.
                dstblReport = _DBHelper.ExecuteDataSet("RptAMCDetails",
                    dbPC, CommandType.StoredProcedure);

                if (dstblReport != null && dstblReport.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dstblReport.Tables[0]);
                }

            }
            objLogger.Info("RptAMCDetails executed - " + LoggedInUserID);
        }
        catch (Exception ex)
        {
            objLogger.Error("RptAMCDetails Error - " + LoggedInUserID, ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }
    #endregion Reports

    #region Charts
    /// <summary>
    /// Chart data for timesheets by month and project over an MM/yyyy range, filtered by project,
    /// billing type and billing subtype. The reply is the first table's JSON or the exception
    /// message, as in the reports.
    /// </summary>
    public Stream GetChartMonthwiseProjectwiseTimesheet(System.IO.Stream repData)
    {
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string ProjectID = "";
        string strBillingType = "";
        string strBillingSubType = "";
        // The month bounds are kept outside the try for the log lines; both stay null when no
        // filters are read.
        DateTime? tFromdt = null;
        DateTime? tTodt = null;
        try
        {
            int iYear = DateTime.Today.Year;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";

            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              // MM/yyyy here as in the monthwise report, so each
                                              // bound is day 1 of the given month.
                                              DateTimeFormat = "MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                tFromdt = ticT.FromMonth;
                tTodt = ticT.ToMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjectID = ticT.ProjectID;
                strBillingType = ticT.BillingType;
                strBillingSubType = ticT.BillingSubType;


                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", tFromdt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", tTodt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjectID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@BillingType", strBillingType));
                dbPC.Add(new LFSDAL4NET.DBParameter("@BillingSubType", strBillingSubType));
                
                dsTickets = _DBHelper.ExecuteDataSet("ChartMgrMonthwiseProjectwiseTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("ChartMgrMonthwiseProjectwiseTimesheets executed - " + LoggedInUserID + " - FromMonth" +
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("ChartMgrMonthwiseProjectwiseTimesheets Error - " + LoggedInUserID + " - FromMonth" +
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString(), ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }




    /// <summary>
    /// Monthly timesheet chart. It takes the same inputs as the project-wise chart minus the
    /// billing subtype, and runs ChartMgrMonthwiseTimesheets.
    /// </summary>
    public Stream GetChartMonthwiseTimesheet(System.IO.Stream repData)
    {
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string ProjectID = "";
        string strBillingType = "";
        
        DateTime? tFromdt = null;
        DateTime? tTodt = null;
        try
        {
            int iYear = DateTime.Today.Year;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";

            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                tFromdt = ticT.FromMonth;
                tTodt = ticT.ToMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                ProjectID = ticT.ProjectID;
                strBillingType = ticT.BillingType;
                

                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", tFromdt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", tTodt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ProjectID", ProjectID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@BillingType", strBillingType));

                dsTickets = _DBHelper.ExecuteDataSet("ChartMgrMonthwiseTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("ChartMgrMonthwiseTimesheets executed - " + LoggedInUserID + " - FromMonth" +
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("ChartMgrMonthwiseTimesheets Error - " + LoggedInUserID + " - FromMonth" +
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString(), ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }


    
    /// <summary>
    /// Per-employee chart across projects. EmployeeID replaces ProjectID as the filter, alongside
    /// the MM/yyyy range and billing type, for ChartMgrEmpwiseProjectTimesheets.
    /// </summary>
    public Stream GetChartEmpwiseProjectTimesheet(System.IO.Stream repData)
    {
        string jsonFinalData = "";

        ReturnObject objRet = new ReturnObject();
        string LoggedInUserID = "";
        string EMPID = "";
        string strBillingType = "";

        DateTime? tFromdt = null;
        DateTime? tTodt = null;
        try
        {
            int iYear = DateTime.Today.Year;
            string srData = GetStringFromStream(repData);
            if (string.IsNullOrEmpty(srData))
                srData = "{}";

            ReportFilters ticT = JsonConvert.DeserializeObject<ReportFilters>(srData,
                new JsonConverter[]{ new IsoDateTimeConverter {
                                              DateTimeFormat = "MM/yyyy",Culture=CultureInfo.InvariantCulture}
            });

            System.Data.DataSet dsTickets = new System.Data.DataSet();
            if (ticT != null)
            {
                tFromdt = ticT.FromMonth;
                tTodt = ticT.ToMonth;
                LoggedInUserID = ticT.LoggedInUserID;
                // EmployeeID is read as a string and passed as @EmployeeID unchanged.
                EMPID = ticT.EmployeeID;
                strBillingType = ticT.BillingType;


                LFSDAL4NET.DBParameterCollection dbPC = new LFSDAL4NET.DBParameterCollection();
                dbPC.Add(new LFSDAL4NET.DBParameter("@FromDate", tFromdt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@ToDate", tTodt, DbType.DateTime));
                dbPC.Add(new LFSDAL4NET.DBParameter("@UserID", LoggedInUserID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@EmployeeID", EMPID));
                dbPC.Add(new LFSDAL4NET.DBParameter("@BillingType", strBillingType));

                dsTickets = _DBHelper.ExecuteDataSet("ChartMgrEmpwiseProjectTimesheets", dbPC, CommandType.StoredProcedure);

                if (dsTickets != null && dsTickets.Tables.Count > 0)
                {
                    jsonFinalData = DataTableToJSONWithJSONNet(dsTickets.Tables[0]);
                }
            }
            objLogger.Info("ChartMgrEmpwiseProjectTimesheets executed - " + LoggedInUserID + " - FromMonth" +
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString());
        }
        catch (Exception ex)
        {
            objLogger.Error("ChartMgrEmpwiseProjectTimesheets Error - " + LoggedInUserID + " - FromMonth" +
                tFromdt.ToString() + "- ToMonth" + tTodt.ToString(), ex);
            jsonFinalData = ex.Message;
        }
        return GetStreamFromString(jsonFinalData);
    }
    #endregion Charts
}
}
