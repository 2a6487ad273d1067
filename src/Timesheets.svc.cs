/*
 * Runs timesheet, generated-timesheet, AMC, invoice-number, holiday, attendance, outdoor-entry and
 * birthday operations as stream-in, stream-out calls over a SQL Server database reached through
 * the SqlClient provider. Each method reads the request body as text and deserializes it with
 * Newtonsoft.Json into a request object. It copies that object's fields into locals that already
 * hold defaults, then passes them as named parameters to one or more stored procedures through the
 * DBHelper field shared by all methods. The resulting DataSet is wrapped in a ReturnObject
 * envelope (Data, Status, ErrMsg), serialized back to JSON and returned as a stream. Every method
 * catches any exception and answers with Status -1 and the exception message. The
 * generated-timesheet save methods must make their calls in order: header first, then deletion and
 * reinsertion of detail rows under the id the header call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Data;
using System.Configuration;
using GalvaTia;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Globalization;
using LFSDAL4NET;

namespace GalvaTia
{
    /// <summary>
    /// Implements ITimesheets on top of CSPAPIBaseClass, which supplies objLogger; the stream,
    /// envelope and table-to-JSON helpers are called on this. The only state the methods share is
    /// the DBHelper built once per instance in the constructor; every other value lives in locals
    /// of a single call.
    /// </summary>
    public class Timesheets : CSPAPIBaseClass, ITimesheets
    {
        #region Classlevel Declarations
        /// <summary>
        /// Created in the constructor and reused by every method. It is assigned nowhere else, so
        /// all calls on one instance run against the connection string read at construction time.
        /// </summary>
        private DBHelper _DBHelper = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Class Constructor
        /// </summary>
        public Timesheets()
        {
            // The logger is named after this type so its entries can be filtered by class. It must
            // be set before any method runs, because every success and error path writes to it.
            this.objLogger = log4net.LogManager.GetLogger(typeof(Timesheets));
            // Reads the connection string named sqlCon from configuration and pairs it with the
            // SqlClient provider name. ConfigurationManager returns null for a missing entry, so
            // without a sqlCon key the .ConnectionString access throws here and the instance is
            // never built.
            _DBHelper = new DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }
        #endregion

        #region Timesheets

        /// <summary>
        /// Returns timesheet rows from the GetTimesheetsByUserID procedure, filtered by timesheet
        /// id, project, ticket, user, an optional date range and a filter type, all taken from one
        /// Timesheet object in the body.
        /// </summary>
        public Stream GetTimesheetsByUserID(Stream tsData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            // Declared outside the try so the catch can put the user id in its error log. It is
            // still empty if the failure happens before the request has been deserialized.
            string strLoggedInUserID = "";

            try
            {
                // These defaults reach the procedure whenever the body is empty or a JSON null:
                // ids 0, strings empty, dates null and therefore omitted.
                Int64 intTSID = 0;
                Int64 intTicketID = 0;
                string strProjectID = "";
                string strFilterType = "";
                DateTime? dStartDate = null;
                DateTime? dEndDate = null;

                string inputString = this.GetStringFromStream(tsData);
                // An empty body becomes an empty JSON object, so deserialization produces a
                // Timesheet with default property values rather than nothing.
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Dates in the body must follow dd/MM/yyyy, read under the invariant culture so
                // parsing does not depend on the server's regional settings. A date in any other
                // layout makes deserialization throw, and the catch reports it as Status -1.
                Timesheet objTS = JsonConvert.DeserializeObject<Timesheet>(inputString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                // A body that is the literal JSON null deserializes to null; the defaults declared
                // above are then sent unchanged.
                if (objTS != null)
                {
                    //Pass values from object to method param
                    intTSID = objTS.TimesheetID;
                    // Each field overwrites its default, including with null when the JSON omits a
                    // string property, so a string parameter here may carry null rather than an
                    // empty string.
                    strProjectID = objTS.ProjectID;
                    intTicketID = objTS.TicketID;
                    strLoggedInUserID = objTS.LoggedInUserID;
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strFilterType = objTS.FilterType;
                }

                DataSet ds = new DataSet();
                DBParameter dbStartDateParam = null, dbEndDateParam = null;

                // The scalar filters are always added, even at their default 0 or empty string, so
                // the procedure always receives these four values.
                DBParameter dbTSIDParam = new DBParameter("@TimesheetID", intTSID);
                DBParameter dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                DBParameter dbTicketIDParam = new DBParameter("@TicketID", intTicketID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);

                // The date parameters are created only when a date was supplied. The matching
                // HasValue checks further down decide whether they are added, so an absent date is
                // left out of the call rather than sent as a null value.
                if (dStartDate.HasValue)
                {
                    dbStartDateParam = new DBParameter("@StartDate", dStartDate, DbType.DateTime);
                }
                if (dEndDate.HasValue)
                {
                    dbEndDateParam = new DBParameter("@EndDate", dEndDate, DbType.DateTime);
                }

                // The filter type is passed through as the raw string from the request; this
                // method applies no mapping or validation to it.
                DBParameter dbTSFilterType = new DBParameter("@TimesheetFilterType", strFilterType);

                // Parameters are added in the same sequence every call: ids and user, then
                // whichever dates exist, then the filter type.
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbTSIDParam);
                dbParams.Add(dbProjectIDParam);
                dbParams.Add(dbTicketIDParam);
                dbParams.Add(dbUserIDParam);
                if (dStartDate.HasValue)
                    dbParams.Add(dbStartDateParam);

                if (dEndDate.HasValue)
                    dbParams.Add(dbEndDateParam);

                dbParams.Add(dbTSFilterType);

                // Executes the stored procedure with the collected parameters. GetReturnObject
                // then turns the resulting DataSet into the envelope that is serialized at the
                // end.
                ds = _DBHelper.ExecuteDataSet("GetTimesheetsByUserID", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                // Logged only after the envelope has been built, so a success entry means both the
                // procedure call and the envelope conversion completed.
                objLogger.Info("GetTimesheetsByUserID executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                // Any failure lands here, whether it is malformed JSON, a badly formatted date, a
                // database error or an error while building the envelope. The response then
                // carries empty Data, Status -1 and the exception's message.
                objLogger.Error("GetTimesheetsByUserID Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            // Serialization happens after the try/catch, so success and error envelopes take the
            // same path. An exception thrown here is not caught by this method.
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Looks up internal timesheet statuses through GetTSinternalstatus using a single id; an
        /// empty body sends id 0.
        /// </summary>
        public Stream GetTSInternalStatus(Stream id)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int intID = 0;

                string inputString = this.GetStringFromStream(id);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // No date converter is passed, because this request carries only an integer id.
                TSInternalStatus objStatus = JsonConvert.DeserializeObject<TSInternalStatus>(inputString);

                if (objStatus != null)
                {
                    intID = objStatus.TSInternalStatusID;
                }

                DataSet ds = new DataSet();

                // The id is the only parameter, so the procedure receives 0 whenever the body
                // omitted it.
                DBParameter dbTSIDParam = new DBParameter("@TSInternalStatusID", intID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbTSIDParam);

                ds = _DBHelper.ExecuteDataSet("GetTSinternalstatus", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);
                objLogger.Info("GetTSinternalstatus executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetTSinternalstatus Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Saves a batch of timesheet entries with one SaveTimesheet call per entry, in list order.
        /// The response is the envelope built from the last entry's result, with the Count and Msg
        /// values of all entries joined into its Flag and Msg columns.
        /// </summary>
        public Stream BookTimesheets(Stream tsData)
        {
            string strData = "";

            // Kept outside the try so the catch can log which user and ticket were being saved.
            // After a failure partway through the list, they hold the failing entry's values, and
            // the entries before it have already completed their SaveTimesheet calls.
            string loggedInUserID = "";
            string strEmployeeID = "";
            string customerID = "";
            Int64 intTicketID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strDataString = this.GetStringFromStream(tsData);

                // Unlike the read methods, an empty body is left as an empty string rather than
                // "{}". If deserialization yields no list, the loop is skipped and the envelope
                // serialized is the one created at the top of the method.
                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // The body must be a JSON array of Timesheet objects, with dates in dd/MM/yyyy
                // under the invariant culture.
                List<Timesheet> objTSs = JsonConvert.DeserializeObject<List<Timesheet>>(strDataString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                Int64 intTimesheetID = 0;
                decimal decHours = 0;
                string strRecMode = "";
                string strDesc = "";
                DateTime dDate;
                int intLoca = 0;
                int? intTSInternalStatusID = 0;

                // flag and message collect one comma-terminated value per saved entry across all
                // iterations. listCount counts entries processed so far, which lets the last entry
                // be recognised.
                string flag = "";
                string message = "";
                int listCount = 0;

                if (objTSs != null)
                {
                    //Pass values from object to method param
                    foreach (Timesheet objTS in objTSs)
                    {
                        // Incremented before the save, so listCount is 1 on the first entry and
                        // equals objTSs.Count on the last one.
                        listCount++;

                        // Each field overwrites the previous entry's value in these shared locals.
                        // This keeps the success and error logs tied to the entry currently being
                        // saved.
                        strRecMode = objTS.RecMode;
                        intTimesheetID = objTS.TimesheetID;
                        customerID = objTS.CustomerID;
                        intTicketID = objTS.TicketID;
                        dDate = objTS.Date;
                        decHours = objTS.Hours;
                        strDesc = objTS.Description;
                        intLoca = objTS.Location;
                        intTSInternalStatusID = objTS.TSInternalStatusID;
                        loggedInUserID = objTS.LoggedInUserID;
                        strEmployeeID = objTS.EmployeeID;

                        //Save TS

                        DBParameterCollection dbParameters = new DBParameterCollection();
                        // A new collection is built for every entry, so no parameter value from
                        // one entry carries over into the next call.
                        dbParameters.Add(new DBParameter("@RecMode", strRecMode));
                        dbParameters.Add(new DBParameter("@TimesheetID", intTimesheetID));
                        dbParameters.Add(new DBParameter("@CustomerID", customerID));
                        dbParameters.Add(new DBParameter("@TicketID", intTicketID));
                        // Date and Hours are given explicit DbTypes, so they are declared as
                        // DateTime and Decimal rather than typed from the boxed value.
                        dbParameters.Add(new DBParameter("@Date", dDate, DbType.DateTime));
                        dbParameters.Add(new DBParameter("@Hours", decHours, DbType.Decimal));
                        dbParameters.Add(new DBParameter("@Description", strDesc));
                        dbParameters.Add(new DBParameter("@Location", intLoca));
                        // The internal status is taken from the entry as it arrived and is sent
                        // whether or not it holds a value.
                        dbParameters.Add(new DBParameter("@TSInternalStatusID", intTSInternalStatusID));
                        dbParameters.Add(new DBParameter("@LoggedInUser", loggedInUserID));

                        // EmployeeID is added only when the JSON carried a non-null value. An
                        // empty string is still sent.
                        if (strEmployeeID != null)
                            dbParameters.Add(new DBParameter("@EmployeeID", strEmployeeID));

                        // One procedure call per entry. Nothing in this loop groups the calls into
                        // a single unit, so each entry's save completes on its own.
                        DataSet ds = _DBHelper.ExecuteDataSet("SaveTimesheet", dbParameters, CommandType.StoredProcedure);

                        // Only a result with at least one row contributes to flag and message. The
                        // first row's Count and Msg are read, and a database null concatenates as
                        // empty text.
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            // Example with three entries whose Count values are 1, 1 and 0: flag
                            // grows to "1,", then "1,1,", then "1,1,0,", and the final comma is
                            // removed on the last entry, giving "1,1,0".
                            flag = flag + ds.Tables[0].Rows[0]["Count"] + ",";
                            message = message + ds.Tables[0].Rows[0]["Msg"] + ",";

                            // Trimming happens only while processing the last entry, and only if
                            // that entry's own result had rows. If the last result was empty, this
                            // block is skipped along with the Flag and Msg writes below.
                            if (listCount == objTSs.Count)
                            {
                                if (flag != "")
                                    flag = flag.Remove(flag.Length - 1);

                                // message is left untrimmed when it is exactly ",". That is the
                                // case of a single entry whose Msg came back empty, so the lone
                                // comma is returned as Msg.
                                if (message != "" && message != ",")
                                    message = message.Remove(message.Length - 1);
                            }

                            // Overwrites the current result row's Flag and Msg with the running
                            // lists. The first result table must therefore contain a Flag column;
                            // otherwise this assignment throws and the whole call reports Status
                            // -1.
                            ds.Tables[0].Rows[0]["Flag"] = flag;
                            ds.Tables[0].Rows[0]["Msg"] = message;
                        }

                        // objReturn is replaced on every iteration, so the response reflects only
                        // the last entry's DataSet, which carries the accumulated Flag and Msg of
                        // all entries.
                        objReturn = this.GetReturnObject(ds);

                        objLogger.Info("SaveTimesheet executed for UserID: " + loggedInUserID + " TicketID: " + intTicketID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Both logged values belong to the entry being processed when the exception
                // occurred, or are empty and 0 if deserialization itself failed.
                objLogger.Error("SaveTimesheet Error for UserID: " + loggedInUserID + " TicketID: " + intTicketID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Deletes one timesheet through DeleteTimesheet. It builds the envelope by hand from the
        /// first result table instead of calling GetReturnObject.
        /// </summary>
        public Stream DeleteTS(Stream tsIDData)
        {
            string strData = "";
            string loggedInUserID = "";
            Int64 intTSID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                // An empty body stays an empty string here rather than "{}".
                string strInput = this.GetStringFromStream(tsIDData);
                if (string.IsNullOrEmpty(strInput))
                    strInput = "";

                // No date converter is used, because only TimesheetID and LoggedInUserID are read
                // from the request.
                Timesheet objTS = JsonConvert.DeserializeObject<Timesheet>(strInput);

                if (objTS != null)
                {
                    intTSID = objTS.TimesheetID;
                    loggedInUserID = objTS.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                // The timesheet id goes to the procedure under the name @TSID, not @TimesheetID as
                // in the other timesheet calls.
                DBParameter dbTSIDParam = new DBParameter("@TSID", intTSID);
                DBParameter dbLoginUserParam = new DBParameter("@LoggedInUser", loggedInUserID);

                DBParameterCollection dbParameters = new DBParameterCollection();
                dbParameters.Add(dbTSIDParam);
                dbParameters.Add(dbLoginUserParam);

                ds = _DBHelper.ExecuteDataSet("DeleteTimesheet", dbParameters, CommandType.StoredProcedure);

                // When the procedure returns no table, Data stays the empty string strData started
                // with, while Status is still set to 0.
                if (ds != null && ds.Tables.Count > 0)
                    strData = DataTableToJSONWithJSONNet(ds.Tables[0]);

                // strData first holds the table JSON placed into Data. It is reused at the end for
                // the serialized envelope.
                objReturn.Data = strData;
                // Status 0 with an empty ErrMsg marks success; only the catch sets -1.
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteTimesheet executed for ID: " + intTSID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteTimesheet Error for ID: " + intTSID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads the hours assigned for timesheet booking on one ticket for one user through
        /// GetAssignedHoursForTSBookingByUserID.
        /// </summary>
        public Stream GetAssignedHoursForTSBookingByUserID(Stream ticData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            try
            {
                Int64 intTicketID = 0;

                string inputString = this.GetStringFromStream(ticData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // The request is a Ticket object, and only its TicketID and LoggedInUserID are
                // used; an empty body sends ticket 0 and an empty user.
                Ticket objTIC = JsonConvert.DeserializeObject<Ticket>(inputString);

                if (objTIC != null)
                {
                    //Pass values from object to method param
                    intTicketID = objTIC.TicketID;
                    strLoggedInUserID = objTIC.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter dbParam = new DBParameter("@TicketID", intTicketID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbParam);
                dbParams.Add(dbUserIDParam);

                ds = _DBHelper.ExecuteDataSet("GetAssignedHoursForTSBookingByUserID", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetAssignedHoursForTSBookingByUserID executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetAssignedHoursForTSBookingByUserID Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Lists generated timesheets filtered by generated-timesheet id, project, user and status
        /// through the GetSavedTimesheets procedure.
        /// </summary>
        public Stream GetSavedTimesheets(Stream genTSData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            try
            {
                Int64 intGenTSID = 0;
                string strProjectID = "";
                int intGenTSStatus = 0;

                string inputString = this.GetStringFromStream(genTSData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Deserialized as a GenTimesheet, so the field names the client sends differ from
                // those used by the Timesheet-based queries above.
                GenTimesheet objGenTS = JsonConvert.DeserializeObject<GenTimesheet>(inputString);

                if (objGenTS != null)
                {
                    //Pass values from object to method param
                    intGenTSID = objGenTS.GenTSID;
                    strProjectID = objGenTS.ProjectID;
                    // The user filter is read from GeneratedBy, not from a LoggedInUserID field.
                    // Callers must fill GeneratedBy for both the @UserID filter and the log line.
                    strLoggedInUserID = objGenTS.GeneratedBy;
                    intGenTSStatus = objGenTS.GenTSStatus;
                }

                DataSet ds = new DataSet();

                DBParameter dbGenTSID = new DBParameter("@GenTSID", intGenTSID);
                DBParameter dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);

                // The integer GenTSStatus is sent under the name @TimesheetFilterType, the same
                // name the timesheet queries use for their string filter.
                DBParameter dbGenTSStatus = new DBParameter("@TimesheetFilterType", intGenTSStatus);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbGenTSID);
                dbParams.Add(dbProjectIDParam);
                dbParams.Add(dbUserIDParam);

                dbParams.Add(dbGenTSStatus);

                // Four parameters, all always present; there are no optional dates in this query.
                ds = _DBHelper.ExecuteDataSet("GetSavedTimesheets", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetSavedTimesheets executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetSavedTimesheets Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Handles the request exactly like GetTimesheetsByUserID and adds a CustomerID filter. It
        /// calls the procedure named GetTSHoursForGenTimesheetsNew, whose name differs from this
        /// method's.
        /// </summary>
        public Stream GetTSHoursForGenTimesheets(Stream tsData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            try
            {
                Int64 intTSID = 0;
                Int64 intTicketID = 0;
                string strProjectID = "";
                string strFilterType = "";
                DateTime? dStartDate = null;
                DateTime? dEndDate = null;
                string strCustomerID = "";

                string inputString = this.GetStringFromStream(tsData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Same dd/MM/yyyy invariant-culture date parsing as the other Timesheet requests.
                Timesheet objTS = JsonConvert.DeserializeObject<Timesheet>(inputString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                if (objTS != null)
                {
                    //Pass values from object to method param
                    intTSID = objTS.TimesheetID;
                    strProjectID = objTS.ProjectID;
                    intTicketID = objTS.TicketID;
                    strLoggedInUserID = objTS.LoggedInUserID;
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strFilterType = objTS.FilterType;
                    strCustomerID = objTS.CustomerID;
                }

                DataSet ds = new DataSet();
                DBParameter dbStartDateParam = null, dbEndDateParam = null;

                DBParameter dbTSIDParam = new DBParameter("@TimesheetID", intTSID);
                DBParameter dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                DBParameter dbTicketIDParam = new DBParameter("@TicketID", intTicketID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);
                // The start and end checks are independent, so a request may supply just one bound
                // of the date range and only that parameter is sent.
                if (dStartDate.HasValue)
                {
                    dbStartDateParam = new DBParameter("@StartDate", dStartDate, DbType.DateTime);
                }
                if (dEndDate.HasValue)
                {
                    dbEndDateParam = new DBParameter("@EndDate", dEndDate, DbType.DateTime);
                }

                DBParameter dbTSFilterType = new DBParameter("@TimesheetFilterType", strFilterType);
                // CustomerID is always sent: as whatever string the request held, as null when the
                // JSON property was null, or as an empty string when the body was a JSON null.
                DBParameter dbCustomerID = new DBParameter("@CustomerID", strCustomerID);


                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbTSIDParam);
                dbParams.Add(dbProjectIDParam);
                dbParams.Add(dbTicketIDParam);
                dbParams.Add(dbUserIDParam);
                if (dStartDate.HasValue)
                    dbParams.Add(dbStartDateParam);

                if (dEndDate.HasValue)
                    dbParams.Add(dbEndDateParam);

                dbParams.Add(dbTSFilterType);
                dbParams.Add(dbCustomerID);

                // The parameter sequence matches GetTimesheetsByUserID, with @CustomerID appended
                // last.
                ds = _DBHelper.ExecuteDataSet("GetTSHoursForGenTimesheetsNew", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetTSHoursForGenTimesheets executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetTSHoursForGenTimesheets Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads fixed-hour data for generated timesheets through GetFixedHoursForGenTimesheets. It
        /// uses the same Timesheet request shape and filters as GetTSHoursForGenTimesheets, but
        /// adds the parameters in a different sequence.
        /// </summary>
        public Stream GetFixedHoursForGenTimesheets(Stream tsData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            try
            {
                Int64 intTSID = 0;
                Int64 intTicketID = 0;
                string strProjectID = "";
                string strFilterType = "";
                DateTime? dStartDate = null;
                DateTime? dEndDate = null;
                string strCustomerID = "";

                string inputString = this.GetStringFromStream(tsData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                Timesheet objTS = JsonConvert.DeserializeObject<Timesheet>(inputString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                if (objTS != null)
                {
                    //Pass values from object to method param
                    intTSID = objTS.TimesheetID;
                    strProjectID = objTS.ProjectID;
                    intTicketID = objTS.TicketID;
                    strLoggedInUserID = objTS.LoggedInUserID;
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strFilterType = objTS.FilterType;
                    strCustomerID = objTS.CustomerID;
                }

                DataSet ds = new DataSet();
                DBParameter dbStartDateParam = null, dbEndDateParam = null;

                // Project, ticket and user are built first here; the timesheet id is created last,
                // as dbGenTSID.
                DBParameter dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                DBParameter dbTicketIDParam = new DBParameter("@TicketID", intTicketID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);
                if (dStartDate.HasValue)
                {
                    dbStartDateParam = new DBParameter("@StartDate", dStartDate, DbType.DateTime);
                }
                if (dEndDate.HasValue)
                {
                    dbEndDateParam = new DBParameter("@EndDate", dEndDate, DbType.DateTime);
                }
                DBParameter dbCustomerID = new DBParameter("@CustomerID", strCustomerID);

                DBParameter dbTSFilterType = new DBParameter("@TimesheetFilterType", strFilterType);

                // This sends the request's TimesheetID under @TimesheetID; the variable name
                // dbGenTSID does not change which value is passed.
                DBParameter dbGenTSID = new DBParameter("@TimesheetID", intTSID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbProjectIDParam);
                dbParams.Add(dbTicketIDParam);
                dbParams.Add(dbUserIDParam);
                if (dStartDate.HasValue)
                    dbParams.Add(dbStartDateParam);

                if (dEndDate.HasValue)
                    dbParams.Add(dbEndDateParam);
                // CustomerID is added after the optional dates and before the filter type and
                // timesheet id.
                dbParams.Add(dbCustomerID);

                dbParams.Add(dbTSFilterType);
                dbParams.Add(dbGenTSID);

                // Seven parameters at most: three fixed, up to two dates, then customer, filter
                // type and timesheet id.
                ds = _DBHelper.ExecuteDataSet("GetFixedHoursForGenTimesheets", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetFixedHoursForGenTimesheets executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetFixedHoursForGenTimesheets Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads NB hours for generated timesheets through GetNBHoursForGenTimesheets. The call
        /// carries project, ticket, user, the optional dates and the customer.
        /// </summary>
        public Stream GetNBHoursForGenTimesheets(Stream tsData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            try
            {
                Int64 intTSID = 0;
                Int64 intTicketID = 0;
                string strProjectID = "";
                string strFilterType = "";
                DateTime? dStartDate = null;
                DateTime? dEndDate = null;
                string strCustomerID = "";

                string inputString = this.GetStringFromStream(tsData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Same Timesheet request parsing, with dd/MM/yyyy dates, as the sibling hour
                // queries.
                Timesheet objTS = JsonConvert.DeserializeObject<Timesheet>(inputString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                if (objTS != null)
                {
                    //Pass values from object to method param
                    intTSID = objTS.TimesheetID;
                    strProjectID = objTS.ProjectID;
                    intTicketID = objTS.TicketID;
                    strLoggedInUserID = objTS.LoggedInUserID;
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strFilterType = objTS.FilterType;
                    strCustomerID = objTS.CustomerID;
                }

                DataSet ds = new DataSet();
                DBParameter dbStartDateParam = null, dbEndDateParam = null;

                DBParameter dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                DBParameter dbTicketIDParam = new DBParameter("@TicketID", intTicketID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);
                if (dStartDate.HasValue)
                {
                    dbStartDateParam = new DBParameter("@StartDate", dStartDate, DbType.DateTime);
                }
                if (dEndDate.HasValue)
                {
                    dbEndDateParam = new DBParameter("@EndDate", dEndDate, DbType.DateTime);
                }
                DBParameter dbCustomerID = new DBParameter("@CustomerID", strCustomerID);


                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbProjectIDParam);
                dbParams.Add(dbTicketIDParam);
                dbParams.Add(dbUserIDParam);
                if (dStartDate.HasValue)
                    dbParams.Add(dbStartDateParam);

                if (dEndDate.HasValue)
                    dbParams.Add(dbEndDateParam);

                // CustomerID is the last parameter; there is no filter-type or timesheet-id
                // parameter in this call.
                dbParams.Add(dbCustomerID);

                ds = _DBHelper.ExecuteDataSet("GetNBHoursForGenTimesheets", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetNBHoursForGenTimesheets executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetNBHoursForGenTimesheets Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Builds an AMC summary for a customer through GetAMCSummary. Besides the two dates,
        /// ProjectID and GenTSID are optional too and are sent only when they differ from the
        /// values that mean "none given".
        /// </summary>
        public Stream GetAMCSummary(Stream tsData)
        {
            // customerID, user and project are declared outside the try so the catch can log the
            // customer and user.
            string strData = "", customerID = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            string strProjectID = "";

            try
            {
                DateTime? dStartDate = null;
                DateTime? dEndDate = null;
                int intGenTSID = 0;

                string inputString = this.GetStringFromStream(tsData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                Timesheet objTS = JsonConvert.DeserializeObject<Timesheet>(inputString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                if (objTS != null)
                {
                    //Pass values from object to method param
                    customerID = objTS.CustomerID;
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strLoggedInUserID = objTS.LoggedInUserID;
                    strProjectID = objTS.ProjectID;
                    // GenTSID is read from the Timesheet request here, not from a GenTimesheet.
                    intGenTSID = objTS.GenTSID;
                }

                DataSet ds = new DataSet();
                // Four parameter slots stay null unless their condition below holds, and each is
                // added only under that same condition.
                DBParameter dbStartDateParam = null, dbEndDateParam = null, dbProjectIDParam = null, dbGenTSIDParam = null;

                DBParameter dbCustomerIDParam = new DBParameter("@CustomerID", customerID);
                DBParameter dbUserIDParam = new DBParameter("@UserID", strLoggedInUserID);
                if (dStartDate.HasValue)
                {
                    dbStartDateParam = new DBParameter("@StartDate", dStartDate, DbType.DateTime);
                }
                if (dEndDate.HasValue)
                {
                    dbEndDateParam = new DBParameter("@EndDate", dEndDate, DbType.DateTime);
                }
                // Only the exact empty string suppresses @ProjectID. A null ProjectID is not equal
                // to "" and is still added, with a null value.
                if (strProjectID != "")
                    dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                // A GenTSID of 0 is treated as "not given", so @GenTSID is left out of the call
                // entirely.
                if(intGenTSID != 0)
                    dbGenTSIDParam = new DBParameter("@GenTSID", intGenTSID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbCustomerIDParam);
                dbParams.Add(dbUserIDParam);
                if (dStartDate.HasValue)
                    dbParams.Add(dbStartDateParam);

                if (dEndDate.HasValue)
                    dbParams.Add(dbEndDateParam);

                if (strProjectID != "")
                    dbParams.Add(dbProjectIDParam);

                if (intGenTSID != 0)
                    dbParams.Add(dbGenTSIDParam);

                // Customer and user are always sent; dates, project and generated-timesheet id
                // appear only when supplied.
                ds = _DBHelper.ExecuteDataSet("GetAMCSummary", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetAMCSummary executed for CustomerID: " + customerID + " by:" + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetAMCSummary Error for CustomerID: " + customerID + " by:" + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }
        /// <summary>
        /// Fetches a generated timesheet by id through GetGenTSDataByID. Unlike the other methods,
        /// a successful call returns the raw DataSet serialized as JSON rather than an envelope.
        /// </summary>
        public Stream GetGenTSDataByID(Stream tsData)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";
            // Declared outside the try so the serialization after the catch can reach the DataSet
            // directly.
            DataSet ds = new DataSet();
            try
            {
                int intGenTSID = 0;

                string inputString = this.GetStringFromStream(tsData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Only GenTSID is read; an empty body sends id 0.
                GenTimesheet objTS = JsonConvert.DeserializeObject<GenTimesheet>(inputString);

                if (objTS != null)
                {
                    //Pass values from object to method param
                    intGenTSID = objTS.GenTSID;
                }

                DBParameter dbGenTSIDParam = new DBParameter("@GenTSID", intGenTSID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbGenTSIDParam);

                // The result is not passed through GetReturnObject; the DataSet itself becomes the
                // response below.
                ds = _DBHelper.ExecuteDataSet("GetGenTSDataByID", dbParams, CommandType.StoredProcedure);

                objLogger.Info("GetGenTSDataByID executed - " + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetGenTSDataByID Error - " + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            // With Status 0 the DataSet itself is serialized, and Newtonsoft writes it as an
            // object of named table arrays. The catch sets Status to -1, so after a failure the
            // error envelope is sent instead.
            strData = objReturn.Status == 0 ? JsonConvert.SerializeObject(ds) : JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Saves a generated-timesheet header, then replaces its details. SaveGenTimesheets returns
        /// Count and NewGenTSID; when Count is positive, the hour details and the fixed-hour
        /// details are deleted and reinserted under NewGenTSID with one procedure call per row.
        /// </summary>
        public Stream SaveGenTimesheets(Stream genTSData)
        {
            string strData = "";

            string strLoggedInUserID = "";
            string strProjectID = "";
            string customerID = "";
            Int64 intGenTSID = 0;
            // Holds the id returned by the header save. Every detail delete and insert uses this
            // id rather than the GenTSID sent in the request, so details attach to whatever id the
            // header call reports.
            Int64 NewGenTSID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strDataString = this.GetStringFromStream(genTSData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // The body is one GenTimesheet object with dd/MM/yyyy dates; an empty body stays
                // an empty string.
                GenTimesheet objTS = JsonConvert.DeserializeObject<GenTimesheet>(strDataString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                string strRecMode = "";
                // Both dates are non-nullable here and are always sent, so a request without dates
                // passes DateTime's default value.
                DateTime dStartDate, dEndDate;
                int? custAMCID = 0;

                // strSSR and strSSM collect the Count and Msg of each hour-detail save; strFSR and
                // strFSM collect those of each fixed-hour save. Each forms a comma-separated list.
                string strSSR = "";
                string strSSM = "";
                string strFSR = "";
                string strFSM = "";
                // Nothing is saved when the body does not deserialize to an object; the initial
                // envelope is returned.
                if (objTS != null)
                {
                    //Pass values from object to method param
                    strRecMode = objTS.RecMode;
                    intGenTSID = objTS.GenTSID;
                    customerID = objTS.CustomerID;
                    strProjectID = objTS.ProjectID;
                    // The acting user for this save is GeneratedBy.
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strLoggedInUserID = objTS.GeneratedBy;
                    custAMCID = objTS.CustomerAMCID;
                    //Save GenTS

                    DBParameterCollection dbParameters = new DBParameterCollection();
                    // The header parameters are RecMode, ids, project, both dates and the user,
                    // plus the AMC id when present.
                    dbParameters.Add(new DBParameter("@RecMode", strRecMode));
                    dbParameters.Add(new DBParameter("@GenTSID", intGenTSID));
                    dbParameters.Add(new DBParameter("@CustomerID", customerID));
                    dbParameters.Add(new DBParameter("@ProjectID", strProjectID));
                    dbParameters.Add(new DBParameter("@StartDate", dStartDate, DbType.DateTime));
                    dbParameters.Add(new DBParameter("@EndDate", dEndDate, DbType.DateTime));
                    dbParameters.Add(new DBParameter("@LoggedInUser", strLoggedInUserID));

                    // @CustomerAMCID is added only when the request's value is non-null.
                    if (custAMCID.HasValue)
                        dbParameters.Add(new DBParameter("@CustomerAMCID", custAMCID));

                    DataSet ds = _DBHelper.ExecuteDataSet("SaveGenTimesheets", dbParameters, CommandType.StoredProcedure);
                    int count = 0;
                    // Detail work depends on the header result. No table, no row, or a Count that
                    // is not above zero leaves the details untouched, and the header result is
                    // returned as it is.
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        // Count is read as text and then parsed. A database null becomes empty
                        // text, which makes Convert.ToInt32 throw a FormatException that the catch
                        // reports.
                        count = Convert.ToInt32(ds.Tables[0].Rows[0]["Count"].ToString());

                        //If save Gents is success then proceed with Gents details save
                        if (count > 0)
                        {
                            // Parsed with Convert.ToInt32, so the value must fit in 32 bits even
                            // though it is stored in an Int64; a larger value throws
                            // OverflowException.
                            NewGenTSID = Convert.ToInt32(ds.Tables[0].Rows[0]["NewGenTSID"].ToString());
                            // With an empty GenTimesheetDetails list, the existing hour details
                            // are neither deleted nor replaced. A null list makes .Count throw, so
                            // the call fails with Status -1 after the header has already been
                            // saved.
                            if (objTS.GenTimesheetDetails.Count > 0)
                            {
                                DBParameterCollection delDetailParams = new DBParameterCollection();
                                delDetailParams.Add(new DBParameter("@GenTSID", NewGenTSID));

                                // Existing hour details for the id are removed first, so the loop
                                // below leaves exactly the rows sent in this request. Reversing
                                // these two steps would delete the rows just inserted.
                                DataSet dsDelGenTSHourDetails = _DBHelper.ExecuteDataSet("DeleteGenTSHourDetails", delDetailParams, CommandType.StoredProcedure);

                                //Save GenTSDetails
                                foreach (GenTimesheetDetails genTSDet in objTS.GenTimesheetDetails)
                                {
                                    DBParameterCollection dbParametersDet = new DBParameterCollection();

                                    // Each detail row ties one timesheet to the generated
                                    // timesheet, with its billable hours and description.
                                    dbParametersDet.Add(new DBParameter("@GenTSID", NewGenTSID));
                                    dbParametersDet.Add(new DBParameter("@TimesheetID", genTSDet.TimesheetID));
                                    dbParametersDet.Add(new DBParameter("@BillableHours", genTSDet.BillableHours));
                                    dbParametersDet.Add(new DBParameter("@Desc", genTSDet.Desc));

                                    // One SaveGenTimesheetDetails call per detail, in list order.
                                    DataSet dsDet = _DBHelper.ExecuteDataSet("SaveGenTimesheetDetails", dbParametersDet, CommandType.StoredProcedure);

                                    if (dsDet != null && dsDet.Tables.Count > 0 && dsDet.Tables[0].Rows.Count > 0)
                                    {
                                        // A comma is added only before the second and later
                                        // values, so Counts 1, 1 and 0 give "1,1,0" with no
                                        // trailing comma.
                                        if (strSSR != "")
                                            strSSR = strSSR + ",";
                                        if (strSSM != "")
                                            strSSM = strSSM + ",";

                                        strSSR = strSSR + dsDet.Tables[0].Rows[0]["Count"].ToString();
                                        strSSM = strSSM + dsDet.Tables[0].Rows[0]["Msg"].ToString();
                                        // Writes the running lists into this detail call's own
                                        // result row, which requires a Flag column in that table.
                                        dsDet.Tables[0].Rows[0]["Flag"] = strSSR;
                                        dsDet.Tables[0].Rows[0]["Msg"] = strSSM;
                                    }
                                }
                            }
                            // Fixed-hour details are handled differently from hour details: with
                            // an empty list, the else branch still deletes the existing fixed-hour
                            // rows, so sending an empty list clears them.
                            if (objTS.GenFixedHourDetails.Count > 0)
                            {
                                DBParameterCollection delDetailParamsF = new DBParameterCollection();
                                delDetailParamsF.Add(new DBParameter("@GenTSID", NewGenTSID));

                                // The delete must run before the inserts for the same reason as
                                // the hour details.
                                DataSet dsDelFixedHourDetails = _DBHelper.ExecuteDataSet("DeleteGenFixedHourDetails", delDetailParamsF, CommandType.StoredProcedure);

                                //Save GenFixedHoursDetails
                                foreach (GenFixedHoursDetails genTSDet in objTS.GenFixedHourDetails)
                                {
                                    DBParameterCollection dbParametersDet = new DBParameterCollection();

                                    dbParametersDet.Add(new DBParameter("@GenTSID", NewGenTSID));
                                    dbParametersDet.Add(new DBParameter("@TicketID", genTSDet.TicketID));
                                    dbParametersDet.Add(new DBParameter("@BillableHours", genTSDet.BillableHours));

                                    // One SaveGenFixedHoursDetails call per ticket, with its
                                    // billable hours, in list order.
                                    DataSet dsDet = _DBHelper.ExecuteDataSet("SaveGenFixedHoursDetails", dbParametersDet, CommandType.StoredProcedure);

                                    if (dsDet != null && dsDet.Tables.Count > 0 && dsDet.Tables[0].Rows.Count > 0)
                                    {
                                        if (strFSR != "")
                                            strFSR = strFSR + ",";
                                        if (strFSM != "")
                                            strFSM = strFSM + ",";

                                        strFSR = strFSR + dsDet.Tables[0].Rows[0]["Count"].ToString();
                                        strFSM = strFSM + dsDet.Tables[0].Rows[0]["Msg"].ToString();
                                        dsDet.Tables[0].Rows[0]["Flag"] = strFSR;
                                        dsDet.Tables[0].Rows[0]["Msg"] = strFSM;
                                    }
                                }
                            }
                            else
                            {
                                DBParameterCollection delDetailParamsF = new DBParameterCollection();
                                delDetailParamsF.Add(new DBParameter("@GenTSID", NewGenTSID));

                                DataSet dsDelFixedHourDetails = _DBHelper.ExecuteDataSet("DeleteGenFixedHourDetails", delDetailParamsF, CommandType.StoredProcedure);
                            }
                        }
                    }

                    // The envelope is built from the header call's DataSet, so the response
                    // reports the header save's result.
                    objReturn = this.GetReturnObject(ds);

                    objLogger.Info("SaveGenTimesheets executed by UserID: " + strLoggedInUserID + " ProjectID: " + strProjectID);
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveGenTimesheets Error by UserID: " + strLoggedInUserID + " ProjectID: " + strProjectID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strData = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Submits a generated timesheet in a single procedure call. The timesheet ids and
        /// fixed-hour ticket ids from its two detail lists are passed as comma-separated strings.
        /// </summary>
        public Stream SubmitGenTimesheets(Stream genTSData)
        {
            string strData = "";

            string strLoggedInUserID = "";
            string customerID = "";
            Int64 intGenTSID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strDataString = this.GetStringFromStream(genTSData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // No date converter is used, since no dates are read from this request.
                GenTimesheet objTS = JsonConvert.DeserializeObject<GenTimesheet>(strDataString);

                string strRecMode = "";
                string tsIDs = "";
                string fixedTSIDs = "";

                if (objTS != null)
                {
                    //Pass values from object to method param
                    strRecMode = objTS.RecMode;
                    intGenTSID = objTS.GenTSID;
                    customerID = objTS.CustomerID;
                    // The acting user is taken from GeneratedBy.
                    strLoggedInUserID = objTS.GeneratedBy;

                    //Submit GenTS
                    
                    DBParameterCollection dbParameters = new DBParameterCollection();
                    dbParameters.Add(new DBParameter("@RecMode", strRecMode));
                    dbParameters.Add(new DBParameter("@GenTSID", intGenTSID));
                    dbParameters.Add(new DBParameter("@CustomerID", customerID));
                    dbParameters.Add(new DBParameter("@LoggedInUser", strLoggedInUserID));
                    // Each id is prefixed with a comma and the leading one is cut afterwards: ids
                    // 5 and 9 build ",5,9", which Substring(1) turns into "5,9". An empty list
                    // leaves "" untouched, and a null list makes the foreach throw, which is
                    // reported as Status -1.
                    foreach (GenTimesheetDetails genTSDet in objTS.GenTimesheetDetails)
                        tsIDs = tsIDs + "," + genTSDet.TimesheetID.ToString();
                    if(tsIDs != "")
                        tsIDs = tsIDs.Substring(1);
                    // Fixed-hour entries contribute their TicketID, not a timesheet id, and are
                    // joined the same way.
                    foreach (GenFixedHoursDetails genFixedTSDet in objTS.GenFixedHourDetails)
                        fixedTSIDs = fixedTSIDs + "," + genFixedTSDet.TicketID.ToString();
                    if (fixedTSIDs != "")
                        fixedTSIDs = fixedTSIDs.Substring(1);
                    // Both lists are always sent, as empty strings when there are no details.
                    dbParameters.Add(new DBParameter("@GenTimesheetIDs", tsIDs));
                    dbParameters.Add(new DBParameter("@GenFixedHourTicketIDs", fixedTSIDs));

                    // The whole submission is one call; no detail rows are written individually
                    // here.
                    DataSet ds = _DBHelper.ExecuteDataSet("SubmitGenTimesheets", dbParameters, CommandType.StoredProcedure);

                    objReturn = this.GetReturnObject(ds);

                    objLogger.Info("SubmitGenTimesheets executed by UserID: " + strLoggedInUserID + " CustomerID: " + customerID);
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SubmitGenTimesheets Error by UserID: " + strLoggedInUserID + " CustomerID: " + customerID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strData = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Follows the same header-then-details sequence as SaveGenTimesheets, using
        /// SavePendingTimesheets, SavePendingTimesheetDetails and SavePendingFixedHoursDetails.
        /// Each detail also carries approved hours; there is no CustomerAMCID or description.
        /// </summary>
        public Stream SavePendingTimesheets(Stream genTSData)
        {
            string strData = "";

            string strLoggedInUserID = "";
            string strProjectID = "";
            string customerID = "";
            Int64 intGenTSID = 0;
            Int64 NewGenTSID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strDataString = this.GetStringFromStream(genTSData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // The same dd/MM/yyyy invariant-culture date parsing as SaveGenTimesheets.
                GenTimesheet objTS = JsonConvert.DeserializeObject<GenTimesheet>(strDataString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                string strRecMode = "";
                DateTime dStartDate, dEndDate;

                string strSSR = "";
                string strSSM = "";
                string strFSR = "";
                string strFSM = "";
                if (objTS != null)
                {
                    //Pass values from object to method param
                    strRecMode = objTS.RecMode;
                    intGenTSID = objTS.GenTSID;
                    customerID = objTS.CustomerID;
                    strProjectID = objTS.ProjectID;
                    dStartDate = objTS.StartDate;
                    dEndDate = objTS.EndDate;
                    strLoggedInUserID = objTS.GeneratedBy;
                    //Save GenTS

                    DBParameterCollection dbParameters = new DBParameterCollection();
                    dbParameters.Add(new DBParameter("@RecMode", strRecMode));
                    dbParameters.Add(new DBParameter("@GenTSID", intGenTSID));
                    dbParameters.Add(new DBParameter("@CustomerID", customerID));
                    dbParameters.Add(new DBParameter("@ProjectID", strProjectID));
                    dbParameters.Add(new DBParameter("@StartDate", dStartDate, DbType.DateTime));
                    dbParameters.Add(new DBParameter("@EndDate", dEndDate, DbType.DateTime));
                    dbParameters.Add(new DBParameter("@LoggedInUser", strLoggedInUserID));

                    // The header call must return Count and NewGenTSID in the first row of its
                    // first table for the detail steps to run.
                    DataSet ds = _DBHelper.ExecuteDataSet("SavePendingTimesheets", dbParameters, CommandType.StoredProcedure);
                    int count = 0;
                    if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                    {
                        count = Convert.ToInt32(ds.Tables[0].Rows[0]["Count"].ToString());

                        //If save Gents is success then proceed with Gents details save
                        if (count > 0)
                        {
                            // Parsed as a 32-bit integer, as in SaveGenTimesheets, before being
                            // stored in the Int64 field.
                            NewGenTSID = Convert.ToInt32(ds.Tables[0].Rows[0]["NewGenTSID"].ToString());
                            if (objTS.GenTimesheetDetails.Count > 0)
                            {
                                DBParameterCollection delDetailParams = new DBParameterCollection();
                                delDetailParams.Add(new DBParameter("@GenTSID", NewGenTSID));

                                // Uses the same delete procedures as SaveGenTimesheets, so both
                                // save paths clear the same detail rows for an id before
                                // inserting.
                                DataSet dsDelGenTSHourDetails = _DBHelper.ExecuteDataSet("DeleteGenTSHourDetails", delDetailParams, CommandType.StoredProcedure);

                                //Save GenTSDetails
                                foreach (GenTimesheetDetails genTSDet in objTS.GenTimesheetDetails)
                                {
                                    DBParameterCollection dbParametersDet = new DBParameterCollection();

                                    dbParametersDet.Add(new DBParameter("@GenTSID", NewGenTSID));
                                    dbParametersDet.Add(new DBParameter("@TimesheetID", genTSDet.TimesheetID));
                                    dbParametersDet.Add(new DBParameter("@BillableHours", genTSDet.BillableHours));
                                    // ApprovedHours is sent alongside BillableHours for each
                                    // timesheet detail.
                                    dbParametersDet.Add(new DBParameter("@ApprovedHours", genTSDet.ApprovedHours));

                                    DataSet dsDet = _DBHelper.ExecuteDataSet("SavePendingTimesheetDetails", dbParametersDet, CommandType.StoredProcedure);

                                    if (dsDet != null && dsDet.Tables.Count > 0 && dsDet.Tables[0].Rows.Count > 0)
                                    {
                                        if (strSSR != "")
                                            strSSR = strSSR + ",";
                                        if (strSSM != "")
                                            strSSM = strSSM + ",";

                                        strSSR = strSSR + dsDet.Tables[0].Rows[0]["Count"].ToString();
                                        strSSM = strSSM + dsDet.Tables[0].Rows[0]["Msg"].ToString();
                                        dsDet.Tables[0].Rows[0]["Flag"] = strSSR;
                                        dsDet.Tables[0].Rows[0]["Msg"] = strSSM;
                                    }
                                }
                            }
                            // The empty-list rule matches SaveGenTimesheets: an empty fixed-hour
                            // list still triggers the fixed-hour delete below, while an empty hour
                            // list leaves the hour rows alone.
                            if (objTS.GenFixedHourDetails.Count > 0)
                            {
                                DBParameterCollection delDetailParamsF = new DBParameterCollection();
                                delDetailParamsF.Add(new DBParameter("@GenTSID", NewGenTSID));

                                DataSet dsDelFixedHourDetails = _DBHelper.ExecuteDataSet("DeleteGenFixedHourDetails", delDetailParamsF, CommandType.StoredProcedure);

                                //Save GenFixedHoursDetails
                                foreach (GenFixedHoursDetails genTSDet in objTS.GenFixedHourDetails)
                                {
                                    DBParameterCollection dbParametersDet = new DBParameterCollection();

                                    dbParametersDet.Add(new DBParameter("@GenTSID", NewGenTSID));
                                    dbParametersDet.Add(new DBParameter("@TicketID", genTSDet.TicketID));
                                    dbParametersDet.Add(new DBParameter("@BillableHours", genTSDet.BillableHours));
                                    // For fixed hours, the approved value comes from
                                    // ClientApprovedHours rather than ApprovedHours.
                                    dbParametersDet.Add(new DBParameter("@ClientApprovedHours", genTSDet.ClientApprovedHours));

                                    DataSet dsDet = _DBHelper.ExecuteDataSet("SavePendingFixedHoursDetails", dbParametersDet, CommandType.StoredProcedure);

                                    if (dsDet != null && dsDet.Tables.Count > 0 && dsDet.Tables[0].Rows.Count > 0)
                                    {
                                        if (strFSR != "")
                                            strFSR = strFSR + ",";
                                        if (strFSM != "")
                                            strFSM = strFSM + ",";

                                        strFSR = strFSR + dsDet.Tables[0].Rows[0]["Count"].ToString();
                                        strFSM = strFSM + dsDet.Tables[0].Rows[0]["Msg"].ToString();
                                        dsDet.Tables[0].Rows[0]["Flag"] = strFSR;
                                        dsDet.Tables[0].Rows[0]["Msg"] = strFSM;
                                    }
                                }
                            }
                            else
                            {
                                DBParameterCollection delDetailParamsF = new DBParameterCollection();
                                delDetailParamsF.Add(new DBParameter("@GenTSID", NewGenTSID));

                                DataSet dsDelFixedHourDetails = _DBHelper.ExecuteDataSet("DeleteGenFixedHourDetails", delDetailParamsF, CommandType.StoredProcedure);
                            }
                        }
                    }

                    // As in SaveGenTimesheets, the response reflects the header call's DataSet.
                    objReturn = this.GetReturnObject(ds);

                    objLogger.Info("SavePendingTimesheets,Details,FixedHoursDetails executed by UserID: " + strLoggedInUserID + " ProjectID: " + strProjectID);
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SavePendingTimesheets,Details,FixedHoursDetails Error by UserID: " + strLoggedInUserID + " ProjectID: " + strProjectID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strData = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Approves a generated timesheet using the same id-list building as SubmitGenTimesheets.
        /// The acting user is ApprovedBy, and the request is parsed with the dd/MM/yyyy date
        /// converter.
        /// </summary>
        public Stream ApproveGenTimesheets(Stream genTSData)
        {
            string strData = "";

            string strLoggedInUserID = "";
            string customerID = "";
            Int64 intGenTSID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strDataString = this.GetStringFromStream(genTSData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // The date converter is applied even though no date field is read here, so a badly
                // formatted date anywhere in the body still makes the call fail.
                GenTimesheet objTS = JsonConvert.DeserializeObject<GenTimesheet>(strDataString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });


                string strRecMode = "";
                string tsIDs = "";
                string fixedTSIDs = "";

                if (objTS != null)
                {
                    //Pass values from object to method param
                    strRecMode = objTS.RecMode;
                    intGenTSID = objTS.GenTSID;
                    customerID = objTS.CustomerID;
                    strLoggedInUserID = objTS.ApprovedBy;

                    //Approve GenTS

                    DBParameterCollection dbParameters = new DBParameterCollection();
                    dbParameters.Add(new DBParameter("@RecMode", strRecMode));
                    dbParameters.Add(new DBParameter("@GenTSID", intGenTSID));
                    dbParameters.Add(new DBParameter("@CustomerID", customerID));
                    dbParameters.Add(new DBParameter("@LoggedInUser", strLoggedInUserID));
                    // Timesheet ids are joined as in SubmitGenTimesheets: ",5,9" becomes "5,9",
                    // and an empty list gives "".
                    foreach (GenTimesheetDetails genTSDet in objTS.GenTimesheetDetails)
                        tsIDs = tsIDs + "," + genTSDet.TimesheetID.ToString();
                    if (tsIDs != "")
                        tsIDs = tsIDs.Substring(1);
                    foreach (GenFixedHoursDetails genFixedTSDet in objTS.GenFixedHourDetails)
                        fixedTSIDs = fixedTSIDs + "," + genFixedTSDet.TicketID.ToString();
                    if (fixedTSIDs != "")
                        fixedTSIDs = fixedTSIDs.Substring(1);
                    dbParameters.Add(new DBParameter("@GenTimesheetIDs", tsIDs));
                    dbParameters.Add(new DBParameter("@GenFixedHourTicketIDs", fixedTSIDs));

                    // One call carries both id lists, RecMode, the generated-timesheet id, the
                    // customer and the approver.
                    DataSet ds = _DBHelper.ExecuteDataSet("ApproveGenTimesheets", dbParameters, CommandType.StoredProcedure);

                    objReturn = this.GetReturnObject(ds);

                    objLogger.Info("ApproveGenTimesheets executed by UserID: " + strLoggedInUserID + " CustomerID: " + customerID);
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("ApproveGenTimesheets Error by UserID: " + strLoggedInUserID + " CustomerID: " + customerID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            strData = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads active AMC records for a customer through GetActiveAMCByCustomerID, passing the
        /// AMC id, the customer id and the requesting user.
        /// </summary>
        public Stream GetActiveAMCByCustomerID(Stream custData)
        {
            string strData = "", customerID = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";

            try
            {
                int custAMCID = 0;

                string inputString = this.GetStringFromStream(custData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // The request is a CustomerAMCDetails object; an empty body sends AMC id 0 with an
                // empty customer and user.
                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(inputString);

                if (objCustAMC != null)
                {
                    //Pass values from object to method param
                    customerID = objCustAMC.CustomerID;
                    custAMCID = objCustAMC.CustAMCID;
                    strLoggedInUserID = objCustAMC.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                // The request's CustAMCID is sent under the name @CustomerAMCID.
                DBParameter dbCustAMCIDParam = new DBParameter("@CustomerAMCID", custAMCID);
                DBParameter dbCustomerIDParam = new DBParameter("@CustomerID", customerID);
                DBParameter dbLoggedInUserIDParam = new DBParameter("@LoggedInUserID", strLoggedInUserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbCustAMCIDParam);
                dbParams.Add(dbCustomerIDParam);
                dbParams.Add(dbLoggedInUserIDParam);

                ds = _DBHelper.ExecuteDataSet("GetActiveAMCByCustomerID", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetActiveAMCByCustomerID executed for CustomerID: " + customerID + " by:" + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetActiveAMCByCustomerID Error for CustomerID: " + customerID + " by:" + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads active AMC records through GetActiveAMCByProjectID, using the same
        /// CustomerAMCDetails request shape and the same three parameters as the customer lookup.
        /// </summary>
        public Stream GetActiveAMCByProjectID(Stream projData)
        {
            string strData = "", customerID = "";
            ReturnObject objReturn = new ReturnObject();
            string strLoggedInUserID = "";

            try
            {
                int custAMCID = 0;

                string inputString = this.GetStringFromStream(projData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Only CustomerID, CustAMCID and LoggedInUserID are read from the request.
                CustomerAMCDetails objCustAMC = JsonConvert.DeserializeObject<CustomerAMCDetails>(inputString);

                if (objCustAMC != null)
                {
                    //Pass values from object to method param
                    customerID = objCustAMC.CustomerID;
                    custAMCID = objCustAMC.CustAMCID;
                    strLoggedInUserID = objCustAMC.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter dbCustAMCIDParam = new DBParameter("@CustomerAMCID", custAMCID);
                DBParameter dbCustomerIDParam = new DBParameter("@ProjectID", customerID);
                DBParameter dbLoggedInUserIDParam = new DBParameter("@LoggedInUserID", strLoggedInUserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbCustAMCIDParam);
                dbParams.Add(dbCustomerIDParam);
                dbParams.Add(dbLoggedInUserIDParam);

                ds = _DBHelper.ExecuteDataSet("GetActiveAMCByProjectID", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetActiveAMCByProjectID executed for ProjectID: " + customerID + " by:" + strLoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetActiveAMCByProjectID Error for ProjectID: " + customerID + " by:" + strLoggedInUserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }
        #endregion

        #region save Invoice no
        /// <summary>
        /// Stores an invoice number against a generated timesheet through SaveAppTSInvoiceNo. The
        /// id, invoice number and user also appear in the success and error logs.
        /// </summary>
        public Stream SaveAppTSInvoiceNo(Stream genTSData)
        {
            string strData = "";
            string loggedInUserID = "";
            string strInvoiceNo = "";
            Int64 intGenTSId = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string strDataString = this.GetStringFromStream(genTSData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // No date converter is used; the body stays an empty string when empty.
                GenTimesheet objTS = JsonConvert.DeserializeObject<GenTimesheet>(strDataString);

                if (objTS != null)
                {
                    //Pass values from object to method param
                    strInvoiceNo = objTS.InvoiceNo;
                    intGenTSId = objTS.GenTSID;
                    // Here the user comes from LoggedInUserID, not from GeneratedBy or ApprovedBy
                    // as in the other GenTimesheet methods.
                    loggedInUserID = objTS.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameterCollection dbParameters = new DBParameterCollection();
                dbParameters.Add(new DBParameter("@GenTSID", intGenTSId));
                dbParameters.Add(new DBParameter("@InvoiceNo", strInvoiceNo));
                dbParameters.Add(new DBParameter("@LoggedInUserID", loggedInUserID));

                // Three parameters, all always sent, even when the invoice number is empty or
                // null.
                ds = _DBHelper.ExecuteDataSet("SaveAppTSInvoiceNo", dbParameters, CommandType.StoredProcedure);

                objReturn = this.GetReturnObject(ds);

                objLogger.Info("SaveAppTSInvoiceNo executed for: " + intGenTSId + " by: " + loggedInUserID + " InvoiceNo=" + strInvoiceNo);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveAppTSInvoiceNo Error for: " + intGenTSId + " by: " + loggedInUserID + " InvoiceNo=" + strInvoiceNo, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }
        #endregion

        #region Holidays

        /// <summary>
        /// Lists holidays filtered by day id and year through GetHolidays; an empty body sends 0
        /// for both.
        /// </summary>
        public Stream GetHolidays(Stream id)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int intDayID = 0;
                int intYear = 0;


                string inputString = this.GetStringFromStream(id);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Deserialized without a converter, since only the integer DayID and Year are
                // read.
                Holiday objDay = JsonConvert.DeserializeObject<Holiday>(inputString);

                if (objDay != null)
                {
                    intDayID = objDay.DayID;
                    intYear = objDay.Year;
                }

                DataSet ds = new DataSet();

                DBParameter dbDayIDParam = new DBParameter("@DayID", intDayID);
                DBParameter dbYearParam = new DBParameter("@Year", intYear);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbDayIDParam);
                dbParams.Add(dbYearParam);

                ds = _DBHelper.ExecuteDataSet("GetHolidays", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);
                objLogger.Info("GetHolidays executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetHolidays Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        public Stream SaveHoliday(Stream dayData)
        {
            string strData = "";
            // Declared outside the try so the error log can name the day being saved.
            int intDayID = 0;
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int intDayType = 0;
                int intWorkHrs = 0;
                string strRecMode = "";
                string strDayComment = "";
                DateTime? dHolOrWeekendDate = null;

                string inputString = this.GetStringFromStream(dayData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "";

                // The holiday or weekend date must use dd/MM/yyyy under the invariant culture.
                Holiday objDay = JsonConvert.DeserializeObject<Holiday>(inputString, new IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = CultureInfo.InvariantCulture });

                if (objDay != null)
                {
                    //Pass values from object to method param
                    strRecMode = objDay.RecMode;
                    intDayID = objDay.DayID;
                    dHolOrWeekendDate = objDay.HolidayWeekendDate;
                    intDayType = objDay.DayType;
                    strDayComment = objDay.DayComment;
                    intWorkHrs = objDay.WorkingHours;
                }

                DataSet ds = new DataSet();
                // The date parameter is created only when a date was supplied and otherwise stays
                // null.
                DBParameter dbHoliDateParam = null;

                DBParameter dbActionParam = new DBParameter("@RecMode", strRecMode);
                DBParameter dbIDParam = new DBParameter("@DayID", intDayID);
                if (dHolOrWeekendDate.HasValue)
                {
                    dbHoliDateParam = new DBParameter("@HolidayWeekendDate", dHolOrWeekendDate, DbType.DateTime);
                }
                DBParameter dbCommentParam = new DBParameter("@DayComment", strDayComment);
                DBParameter dbWorkHrsParam = new DBParameter("@WorkingHours", intWorkHrs);
                // DayType is converted from int to bool: 0 becomes false, and any other value, for
                // example 2, becomes true.
                DBParameter dbDayTypeParam = new DBParameter("@DayType", Convert.ToBoolean(intDayType));

                DBParameterCollection dbParameters = new DBParameterCollection();
                dbParameters.Add(dbActionParam);
                dbParameters.Add(dbIDParam);
                dbParameters.Add(dbHoliDateParam);
                dbParameters.Add(dbCommentParam);
                dbParameters.Add(dbWorkHrsParam);
                dbParameters.Add(dbDayTypeParam);

                // Six parameters in the sequence: mode, id, date, comment, working hours, day
                // type.
                ds = _DBHelper.ExecuteDataSet("SaveHoliday", dbParameters, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("SaveHoliday executed for DayID:" + intDayID);

            }
            catch (Exception ex)
            {
                objLogger.Error("SaveHoliday Error for DayID:" + intDayID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Deletes a day entry by DayID through DeleteHoliday. Like DeleteTS, it builds the
        /// envelope by hand from the first result table.
        /// </summary>
        public Stream DeleteHolidayWorkingDay(Stream dayData)
        {
            string strData = "";
            int intDayID = 0;
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string inputString = this.GetStringFromStream(dayData);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "";

                // Only DayID is read; an empty body stays an empty string.
                Holiday objDay = JsonConvert.DeserializeObject<Holiday>(inputString);

                if (objDay != null)
                {
                    intDayID = objDay.DayID;
                }

                DataSet ds = new DataSet();

                DBParameter dbIDParam = new DBParameter("@DayID", intDayID);

                DBParameterCollection dbParameters = new DBParameterCollection();
                dbParameters.Add(dbIDParam);

                ds = _DBHelper.ExecuteDataSet("DeleteHoliday", dbParameters, CommandType.StoredProcedure);

                // Data stays empty when no table comes back, while Status is still 0.
                if (ds != null && ds.Tables.Count > 0)
                    strData = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = strData;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteHoliday executed for DayID:" + intDayID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteHoliday Error for DayID:" + intDayID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        #endregion

        #region Attendance

        /// <summary>
        /// Returns the result of the GetAllHolidays procedure. The method takes no request body, so
        /// the ExecuteDataSet overload without parameters is used.
        /// </summary>
        public Stream GetAllHolidays()
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                DataSet ds = new DataSet();
                ds = _DBHelper.ExecuteDataSet("GetAllHolidays", CommandType.StoredProcedure);

                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetAllHolidays executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetAllHolidays Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads attendance for one user through GetDBMyAttendance. Its log entries use the name
        /// GetDBAttendance, which matters when searching the logs.
        /// </summary>
        public Stream GetDBMyAttendance(Stream id)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string userID = "";
                string inputString = this.GetStringFromStream(id);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Only UserID is read; an empty body sends an empty user id.
                Attendance objR = JsonConvert.DeserializeObject<Attendance>(inputString);

                if (objR != null)
                {
                    userID = objR.UserID;
                }

                DataSet ds = new DataSet();

                DBParameter dbUserIDParam = new DBParameter("@UserID", userID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbUserIDParam);

                ds = _DBHelper.ExecuteDataSet("GetDBMyAttendance", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);
                objLogger.Info("GetDBAttendance executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetDBAttendance Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Same request shape as GetDBMyAttendance, but it calls the GetAllMyAttendance procedure.
        /// </summary>
        public Stream GetAllMyAttendance(Stream id)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string userID = "";
                string inputString = this.GetStringFromStream(id);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                Attendance objR = JsonConvert.DeserializeObject<Attendance>(inputString);

                if (objR != null)
                {
                    userID = objR.UserID;
                }

                DataSet ds = new DataSet();

                DBParameter dbUserIDParam = new DBParameter("@UserID", userID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbUserIDParam);

                ds = _DBHelper.ExecuteDataSet("GetAllMyAttendance", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetAllMyAttendance executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetAllMyAttendance Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Reads outdoor entries for one employee through the GetMyOutdoorEntries procedure.
        /// </summary>
        public Stream GetOutdoorEntries(Stream id)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string empID = "";
                string inputString = this.GetStringFromStream(id);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                // Only EmployeeID is read from the OutdoorEntry request.
                OutdoorEntry objOD = JsonConvert.DeserializeObject<OutdoorEntry>(inputString);

                if (objOD != null)
                {
                    empID = objOD.EmployeeID;
                }

                DataSet ds = new DataSet();

                DBParameter dbUserIDParam = new DBParameter("@EmployeeID", empID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbUserIDParam);

                ds = _DBHelper.ExecuteDataSet("GetMyOutdoorEntries", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("GetMyOutdoorEntries executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetMyOutdoorEntries Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Saves an outdoor entry through SaveOutdoorEntry. Unlike the timesheet methods, dates and
        /// times in the body use the yyyy-MM-dd HH:mm:ss pattern.
        /// </summary>
        public Stream SaveOutdoorEntry(Stream ODData)
        {
            string strData = "";
            
            // Declared outside the try so the success and error logs can show the employee, date
            // and in-time; a null date prints as empty text.
            string strEmpID = "", strProjectID = "", strRemarks = "", strLoginUserID = "";
            DateTime? dOutTime = null, dInTime = null;
            DateTime? dODDate = null;
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strDataString = this.GetStringFromStream(ODData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                string strMode = "";
                // Both the date and the in and out times are parsed with yyyy-MM-dd HH:mm:ss under
                // the invariant culture; any other layout fails the call.
                OutdoorEntry objOD = JsonConvert.DeserializeObject<OutdoorEntry>(strDataString, new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss", Culture = CultureInfo.InvariantCulture });

                if (objOD != null)
                {
                    //Pass values from object to method param
                    strMode = objOD.RecMode;
                    strEmpID = objOD.EmployeeID;
                    dODDate = objOD.ODDate;
                    dInTime = objOD.InTime;
                    dOutTime = objOD.OutTime;
                    strProjectID = objOD.ProjectID;
                    strRemarks = objOD.Remarks;
                    strLoginUserID = objOD.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter dbODDateParam = null, dbInTimeParam = null, dbOutTimeParam = null;

                DBParameter dbModeParam = new DBParameter("@RecMode", strMode);
                DBParameter dbEmpIDParam = new DBParameter("@EmployeeID", strEmpID);
                // Each of the three time values gets a parameter object only when present;
                // otherwise its slot stays null.
                if (dODDate.HasValue)
                {
                    dbODDateParam = new DBParameter("@ODDate", dODDate, DbType.DateTime);
                }
                if (dInTime.HasValue)
                {
                    dbInTimeParam = new DBParameter("@InTime", dInTime, DbType.DateTime);
                }
                if (dOutTime.HasValue)
                {
                    dbOutTimeParam = new DBParameter("@OutTime", dOutTime, DbType.DateTime);
                }
                DBParameter dbProjectIDParam = new DBParameter("@ProjectID", strProjectID);
                DBParameter dbRemarksParam = new DBParameter("@Remarks", strRemarks);
                DBParameter dbLoginUserIDParam = new DBParameter("@LoggedInUserID", strLoginUserID);

                DBParameterCollection dbParameters = new DBParameterCollection();
                dbParameters.Add(dbModeParam);
                dbParameters.Add(dbEmpIDParam);
                dbParameters.Add(dbODDateParam);
                dbParameters.Add(dbInTimeParam);
                dbParameters.Add(dbOutTimeParam);
                dbParameters.Add(dbProjectIDParam);
                dbParameters.Add(dbRemarksParam);
                dbParameters.Add(dbLoginUserIDParam);

                // The envelope comes from GetReturnObject, as in the other save methods, not from
                // a hand-built result.
                ds = _DBHelper.ExecuteDataSet("SaveOutdoorEntry", dbParameters, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);

                objLogger.Info("SaveOutdoorEntry executed for EmpID:" + strEmpID + " OD-Date:" + dODDate + " In-Time:" + dInTime);

            }
            catch (Exception ex)
            {
                // This error message begins with the same words as the success log, so the Error
                // level and the attached exception are what mark a failure.
                objLogger.Error("SaveOutdoorEntry executed for EmpID:" + strEmpID + " OD-Date:" + dODDate + " In-Time:" + dInTime, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        /// <summary>
        /// Deletes an outdoor entry identified by employee, date and in-time through
        /// DeleteOutdoorEntry. It uses the same date pattern as SaveOutdoorEntry and builds the
        /// envelope by hand like DeleteTS.
        /// </summary>
        public Stream DeleteOutdoorEntry(Stream ODData)
        {
            string strData = "";
            string strEmpID = "";
            DateTime? dInTime = null;
            DateTime? dODDate = null;
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string strDataString = this.GetStringFromStream(ODData);

                if (string.IsNullOrEmpty(strDataString))
                    strDataString = "";

                // The out-time, project and remarks in the body are not used for deletion.
                OutdoorEntry objOD = JsonConvert.DeserializeObject<OutdoorEntry>(strDataString, new IsoDateTimeConverter { DateTimeFormat = "yyyy-MM-dd HH:mm:ss", Culture = CultureInfo.InvariantCulture });

                if (objOD != null)
                {
                    //Pass values from object to method param
                    strEmpID = objOD.EmployeeID;
                    dODDate = objOD.ODDate;
                    dInTime = objOD.InTime;
                }

                DataSet ds = new DataSet();
                DBParameter dbODDateParam = null, dbInTimeParam = null;

                DBParameter dbEmpIDParam = new DBParameter("@EmployeeID", strEmpID);
                
                
                if (dODDate.HasValue)
                {
                    dbODDateParam = new DBParameter("@ODDate", dODDate, DbType.DateTime);
                }
                if (dInTime.HasValue)
                {
                    dbInTimeParam = new DBParameter("@InTime", dInTime, DbType.DateTime);
                }

                DBParameterCollection dbParameters = new DBParameterCollection();
                dbParameters.Add(dbEmpIDParam);
                dbParameters.Add(dbODDateParam);
                dbParameters.Add(dbInTimeParam);

                // The three parameters together identify the entry to remove.
                ds = _DBHelper.ExecuteDataSet("DeleteOutdoorEntry", dbParameters, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    strData = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = strData;
                objReturn.Status = 0;
                // Success is reported with Status 0 even when Data is empty because no table came
                // back.
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteOutdoorEntry executed for EmpID:" + strEmpID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteOutdoorEntry Error for EmpID:" + strEmpID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        #endregion

        #region Birthdays

        /// <summary>
        /// Lists birthdays for a month through the GetBirthdays procedure; an empty body sends
        /// month 0.
        /// </summary>
        public Stream GetDBBirthdays(Stream id)
        {
            string strData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int iMonth = 0;

                string inputString = this.GetStringFromStream(id);
                if (string.IsNullOrEmpty(inputString))
                    inputString = "{}";

                Birthday objBD = JsonConvert.DeserializeObject<Birthday>(inputString);

                if (objBD != null)
                {
                    iMonth = objBD.Month;
                }

                DataSet ds = new DataSet();

                // The month is passed as the request's integer; this method does not check its
                // range.
                DBParameter dbMonth = new DBParameter("@Month", iMonth);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(dbMonth);

                ds = _DBHelper.ExecuteDataSet("GetBirthdays", dbParams, CommandType.StoredProcedure);
                objReturn = this.GetReturnObject(ds);
                objLogger.Info("GetBirthdays executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetBirthdays Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            strData = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(strData);
        }

        #endregion
    }
}
