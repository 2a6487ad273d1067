/*
 * Turns HR workflows into stream-in, stream-out service methods: approval setup, travel, expense
 * and comp-off requests, advance expense and leave transactions, leave requests and their lines,
 * leave balances and three leave reports. Each method reads the request body as text, deserializes
 * it with Json.NET into a request model, and copies the fields it needs into locals. It passes
 * those locals as named parameters to one stored procedure through the shared _DBHelper, then
 * wraps the resulting DataSet in a ReturnObject that is serialized back as JSON. Exceptions are
 * caught inside each method, logged with whatever identifiers were already read, and reported as
 * Status -1 with the exception message. The batch line savers call a procedure once per array
 * element and merge the per-line results into the last result set; the report methods skip the
 * envelope and stream bare table JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using LFSDAL4NET;
using log4net;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace GalvaTia
{
    /// <summary>
    /// Service class behind IHR. Neither objLogger nor the stream, JSON and ReturnObject helpers
    /// are declared here, so they come from CSPAPIBaseClass. The class holds no per-request state:
    /// every method builds its own parameters and DataSet, and the only shared member is the data
    /// helper created in the constructor.
    /// </summary>
    public class HR : CSPAPIBaseClass, IHR
    {
        /// <summary>
        /// Created once per HR instance and reused by every endpoint. Each use passes a procedure
        /// name, a new DBParameterCollection and CommandType.StoredProcedure, so no parameters
        /// carry over between calls.
        /// </summary>
        LFSDAL4NET.DBHelper _DBHelper = null;

        /// <summary>
        /// Both members used by the endpoints are set here: the logger, keyed to the HR type, and
        /// the data helper.
        /// </summary>
        public HR()
        {
            objLogger = log4net.LogManager.GetLogger(typeof(HR));
            // The connection string is read from the sqlCon entry and paired with the SqlClient
            // provider name. If the configuration lacks that entry, the indexer yields null and
            // reading ConnectionString throws, so the service instance cannot be constructed at
            // all.
            _DBHelper = new LFSDAL4NET.DBHelper(System.Configuration.ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        #region Approval Configuration

        public System.IO.Stream GetApprovalConfig(System.IO.Stream id)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                // These defaults only survive when deserialization yields null, for example a body
                // that is the JSON literal null; otherwise the model's own values overwrite them.
                string UserID = "";
                int ApprovalProcessID = 0;                

                string reqData = GetStringFromStream(id);
                // Falling back to {} instead of an empty string makes Json.NET build an
                // ApprovalConfig with default members instead of returning null, so the query
                // still runs with those defaults.
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                // Malformed JSON throws here and is reported through the catch as Status -1 with
                // the parser's message; no database call is made in that case.
                ApprovalConfig req = JsonConvert.DeserializeObject<ApprovalConfig>(reqData);

                if (req != null)
                {
                    UserID = req.LoggedInUserID;
                    ApprovalProcessID = req.ApprovalProcessID;
                }
                
                DataSet ds = new DataSet();
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pApprovalProcessID = new DBParameter("@ApprovalProcessID", ApprovalProcessID);
                
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pUserID);
                dbParams.Add(pApprovalProcessID);
                
                // The procedure's DataSet goes straight to the inherited GetReturnObject. This
                // method inspects neither the table count nor the rows, so any shaping of Status,
                // Data and ErrMsg on success is left to that helper.
                ds = _DBHelper.ExecuteDataSet("GetApprovalConfiguration", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetApprovalConfiguration executed.");
            }
            catch (Exception ex)
            {
                // Every failure in the try, whether from reading the stream, parsing, or the
                // database, ends here. The envelope is reset to empty Data, Status -1 and the
                // exception text, so clients detect failure by the negative status rather than by
                // an HTTP error.
                objLogger.Error("GetApprovalConfiguration Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // Serialization sits after the try/catch so that the success envelope and the failure
            // envelope leave through the same path and the method always returns a stream.
            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        public System.IO.Stream SaveApprovalConfig(System.IO.Stream AppConfigData)
        {
            string data = "";
            // These are declared before the try because locals declared inside it are out of scope
            // in the catch, and the error log line needs the process ID and user.
            string UserID = "";
            string EmpUserID = "";
            int ApprovalProcessID = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string FirstApproval = "";
                string SecondApproval = "";               

                string AppConfigData_In = GetStringFromStream(AppConfigData);
                // Write methods keep an empty body empty instead of using {}. Json.NET then
                // returns null, the null check below is skipped, and every parameter goes out with
                // the defaults set above: 0 for the process ID and empty strings for the rest.
                if (string.IsNullOrEmpty(AppConfigData_In)) AppConfigData_In = "";

                ApprovalConfig obj = JsonConvert.DeserializeObject<ApprovalConfig>(AppConfigData_In);

                if (obj != null)
                {
                    ApprovalProcessID = obj.ApprovalProcessID;
                    FirstApproval = obj.FirstApproval;
                    SecondApproval = obj.SecondApproval;
                    UserID = obj.LoggedInUserID;
                    EmpUserID = obj.EmpUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pApprovalProcessID = new DBParameter("@ApprovalProcessID", ApprovalProcessID);
                DBParameter pFirstApprovers = new DBParameter("@FirstApprovers", FirstApproval);
                DBParameter pSecondApprovers = new DBParameter("@SecondApprovers", SecondApproval);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pEmpUserID = new DBParameter("@EmpUserID", EmpUserID);                
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pApprovalProcessID);
                dbParams.Add(pFirstApprovers);
                dbParams.Add(pSecondApprovers);
                dbParams.Add(pUserID);
                dbParams.Add(pEmpUserID);

                // EmpUserID and LoggedInUserID are two separate parameters, both taken from the
                // body as sent; this method does not compare them or check them against anything
                // else.
                ds = _DBHelper.ExecuteDataSet("SaveApprovalConfiguration", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("SaveApprovalConfiguration executed for ApprovalProcessID:" + ApprovalProcessID.ToString() + " by:" + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveApprovalConfiguration failed for ApprovalProcessID:" + ApprovalProcessID.ToString() + " OD-Date:" + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
        #endregion


        #region Travel Request
        public System.IO.Stream GetTravelRequests(System.IO.Stream TRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int TRID = 0;                
                string ProjectID = "";

                // Read methods substitute {} for an empty body, so an empty POST still queries
                // with the model's default ID, user and project instead of failing.
                string reqData = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                TravelRequest req = JsonConvert.DeserializeObject<TravelRequest>(reqData);

                if (req != null)
                {
                    TRID = req.TravelRequestID;
                    UserID = req.LoggedInUserID;
                    ProjectID = req.ProjectID;
                }

                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pProjectID = new DBParameter("@ProjectID", ProjectID);
               
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pUserID);
                dbParams.Add(pProjectID);
                
                // The same procedure name appears in the success and error logs of both this
                // method and GetApprovedTravelRequests, so log lines alone do not show which
                // endpoint was called.
                ds = _DBHelper.ExecuteDataSet("GetTravelRequestsByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetTravelRequestsByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetTravelRequestsByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
        
        public System.IO.Stream GetTravelRequestsForApproval(System.IO.Stream TRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
          
            try
            {
                int TRID = 0;
                int TRStatus = 0;

                string reqData = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                // The body uses the same TravelRequest model as the save path, but only three
                // members are read from it, so a client may send a partial object.
                TravelRequest req = JsonConvert.DeserializeObject<TravelRequest>(reqData);
                
                if (req != null)
                {
                    TRID = req.TravelRequestID;
                    UserID = req.LoggedInUserID;
                    TRStatus = req.TRStatus;
                }
                
                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pTRStatus = new DBParameter("@TRStatus", TRStatus);
                
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pUserID);
                dbParams.Add(pTRStatus);
                
                ds = _DBHelper.ExecuteDataSet("GetTravelRequestsForApprovalByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetTravelRequestsForApprovalByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetTravelRequestsForApprovalByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
       
        //get approved TR's only
        public System.IO.Stream GetApprovedTravelRequests(System.IO.Stream TRData)
        {
            // Returns travel requests through the same procedure as GetTravelRequests but adds the
            // fixed @TRFilterType value APPROVED. The body is read exactly as in
            // GetTravelRequests; only this extra parameter differs.
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int TRID = 0;                
                string ProjectID = "";

                string reqData = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                TravelRequest req = JsonConvert.DeserializeObject<TravelRequest>(reqData);

                if (req != null)
                {
                    TRID = req.TravelRequestID;
                    UserID = req.LoggedInUserID;
                    ProjectID = req.ProjectID;
                }

                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pProjectID = new DBParameter("@ProjectID", ProjectID);
                // The filter value is a literal, not read from the body, so a caller cannot
                // request any other filter through this endpoint.
                DBParameter pFilterType = new DBParameter("@TRFilterType", "APPROVED");
               
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pUserID);
                dbParams.Add(pProjectID);
                dbParams.Add(pFilterType);
                
                ds = _DBHelper.ExecuteDataSet("GetTravelRequestsByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetTravelRequestsByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetTravelRequestsByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Saves one travel request with its period, destination, purpose, project manager,
        /// currency and cost breakdown. All sixteen values come from a single TravelRequest body
        /// and are passed to SaveTravelRequest. The result set goes through GetReturnObject like
        /// the read methods.
        /// </summary>
        public System.IO.Stream SaveTravelRequest(System.IO.Stream TRData)
        {
            string data = "";
            string UserID = "";
            string EmpuserID = "";
            int TRID = 0;
            // TRID, TotalCost and ProjectID sit outside the try because both the success and the
            // error log lines report them.
            decimal TotalCost = 0;
            string ProjectID = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                DateTime? FromDate = null;
                DateTime? ToDate = null;
                string ClientContactNumber = "";
                string Destination = "";
                string Purpose = "";
                string ProjectMgrId = "";
                string CurrencyCode = "";
                decimal OutOfMumbaiTravelCost = 0;
                decimal LocalConveyanceCost = 0;
                decimal FoodCost = 0;
                decimal HotelAccommoCost = 0;

                string TRData_In = GetStringFromStream(TRData);
                // An empty body stays empty, so deserialization yields null and the procedure
                // receives zero IDs, zero amounts, empty strings and null dates.
                if (string.IsNullOrEmpty(TRData_In)) TRData_In = "";

                // The converter governs every DateTime member of TravelRequest during this call.
                // With a fixed dd/MM/yyyy pattern and InvariantCulture the day is read before the
                // month whatever the server's regional settings are, and a date string in any
                // other layout throws during parsing and ends in the catch as Status -1.
                TravelRequest obj = JsonConvert.DeserializeObject<TravelRequest>(TRData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    TRID = obj.TravelRequestID;
                    ProjectID = obj.ProjectID;
                    ClientContactNumber = obj.ClientContactNumber;
                    FromDate = obj.FromDate;
                    ToDate = obj.ToDate;
                    Destination = obj.Destination;
                    Purpose = obj.Purpose;
                    ProjectMgrId = obj.ProjectMgrEmployeeID;
                    OutOfMumbaiTravelCost = obj.OutOfMumbaiTravelCost;
                    LocalConveyanceCost = obj.LocalConveyanceCost;                    
                    FoodCost = obj.FoodCost;
                    HotelAccommoCost = obj.HotelAccommoCost;
                    // TotalCost is taken from the client as its own field and is not computed here
                    // from the four cost parts, so the stored and logged total is whatever the
                    // caller sent.
                    TotalCost = obj.TotalCost;
                    UserID = obj.LoggedInUserID;
                    EmpuserID = obj.EmpUserID;
                    CurrencyCode = obj.CurrencyCode;
                }

                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pProjectID = new DBParameter("@ProjectID", ProjectID);
                DBParameter pClientContactNumber = new DBParameter("@ClientContactNumber", ClientContactNumber);                             

                // The nullable dates are passed as they are, so a body without FromDate or ToDate
                // sends null values with DbType.DateTime.
                DBParameter pFromDate = new DBParameter("@FromDate", FromDate, DbType.DateTime);
                DBParameter pToDate = new DBParameter("@ToDate", ToDate, DbType.DateTime);
                DBParameter pDestination = new DBParameter("@Destination", Destination);
                DBParameter pPurpose = new DBParameter("@Purpose", Purpose);
                DBParameter pProjMgrID = new DBParameter("@ProjectMgrID", ProjectMgrId);

                DBParameter pOutOfMumbaiTravCost = new DBParameter("@OutOfMumbaiTravelCost", OutOfMumbaiTravelCost, DbType.Decimal);

                DBParameter pLocalConvCost = new DBParameter("@LocalConveyanceCost", LocalConveyanceCost, DbType.Decimal);

                DBParameter pFoodCost = new DBParameter("@FoodCost", FoodCost, DbType.Decimal);
                DBParameter pHotelCost = new DBParameter("@HotelAccommoCost", HotelAccommoCost, DbType.Decimal);
                DBParameter pTotal = new DBParameter("@TotalCost", TotalCost, DbType.Decimal);
                DBParameter pEmpUserID = new DBParameter("@EmpUserID", EmpuserID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pCurrencyCode = new DBParameter("@CurrencyCode", CurrencyCode);
               
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pProjectID);
                dbParams.Add(pClientContactNumber);               
                dbParams.Add(pFromDate);
                dbParams.Add(pToDate);
                dbParams.Add(pDestination);
                dbParams.Add(pPurpose);
                dbParams.Add(pProjMgrID);
                dbParams.Add(pOutOfMumbaiTravCost);
                dbParams.Add(pLocalConvCost);
                dbParams.Add(pFoodCost);
                dbParams.Add(pHotelCost);
                dbParams.Add(pTotal);
                dbParams.Add(pEmpUserID);
                dbParams.Add(pUserID);
                dbParams.Add(pCurrencyCode);
                
                // The sixteen parameters go out in a single call; this method neither validates
                // that ToDate follows FromDate nor checks amounts for sign.
                ds = _DBHelper.ExecuteDataSet("SaveTravelRequest", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("SaveTravelRequest executed by EmpID:"+UserID+ " TRID:" + TRID.ToString() + " ProjectID:" + ProjectID + " TotalCost:"+ TotalCost.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveTravelRequest error by EmpID:"+ UserID + " TRID:" + TRID.ToString() + " ProjectID:" + ProjectID + " TotalCost:" + TotalCost.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }
        
        /// <summary>
        /// Advances a saved travel request by ID through SubmitTravelRequest. Unlike the save and
        /// read methods, it does not use GetReturnObject. It turns the first returned table into
        /// JSON text and sets Status 0 whenever no exception occurs, so any refusal the procedure
        /// expresses must be read from that table's content.
        /// </summary>
        public System.IO.Stream SubmitTravelRequest(System.IO.Stream TRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            // Declared outside the try so a failure can still be logged with the request ID and
            // user read before it.
            long TRID = 0;

            try
            {
                string TRData_In = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(TRData_In)) TRData_In = "";

                // No date converter is passed here because only the ID and user are read; date
                // members in the body are parsed with Json.NET's default handling.
                TravelRequest obj = JsonConvert.DeserializeObject<TravelRequest>(TRData_In);
                if (obj != null)
                {
                    TRID = obj.TravelRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pUserID);

                ds = _DBHelper.ExecuteDataSet("SubmitTravelRequest", dbParams, CommandType.StoredProcedure);

                // If the procedure returns no table, data stays empty and the reply carries empty
                // Data with Status 0.
                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                // Data receives JSON text, so the final SerializeObject embeds the table as an
                // escaped string value inside the envelope, and a client must parse it a second
                // time.
                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("SubmitTravelRequest executed by - " + UserID + " for ID: " + TRID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SubmitTravelRequest error by - " + UserID + " for ID: " + TRID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // The variable data is reused: it held the table JSON above and now holds the whole
            // serialized envelope.
            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Cancels a travel request by ID. The request handling and reply shape are the same as in
        /// SubmitTravelRequest; only the procedure name and log text differ.
        /// </summary>
        public System.IO.Stream CancelTravelRequest(System.IO.Stream TRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long TRID = 0;

            try
            {
                string TRData_In = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(TRData_In)) TRData_In = "";

                TravelRequest obj = JsonConvert.DeserializeObject<TravelRequest>(TRData_In);
                if (obj != null)
                {
                    TRID = obj.TravelRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
              
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pUserID);
                
                ds = _DBHelper.ExecuteDataSet("CancelTravelRequest", dbParams, CommandType.StoredProcedure);

                // As with submit, success here means only that no exception was thrown; the
                // outcome itself is in the first table.
                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("CancelTravelRequest executed by - " + UserID + " for ID: " + TRID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("CancelTravelRequest error by - " + UserID + " for ID: " + TRID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        public System.IO.Stream ApproveRejectTravelRequest(System.IO.Stream TRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            // TRStatus joins the ID and user outside the try so both log lines can show which
            // decision was attempted.
            long TRID = 0;
            int TRStatus = 0;
            
            try
            {
                string RejRemarks = "";

                string TRData_In = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(TRData_In)) TRData_In = "";

                TravelRequest obj = JsonConvert.DeserializeObject<TravelRequest>(TRData_In);
                if (obj != null)
                {
                    TRID = obj.TravelRequestID;
                    UserID = obj.LoggedInUserID;
                    TRStatus = obj.TRStatus;
                    // Remarks are read only when TRStatus equals TravelRequestStatus.Rejected.
                    // With any other status, remarks in the body are ignored and @RejectionRemarks
                    // is sent as an empty string.
                    if (TRStatus == (int)TravelRequestStatus.Rejected) RejRemarks = obj.RejectionRemarks;
                }

                DataSet ds = new DataSet();
                DBParameter pTRID = new DBParameter("@TRID", TRID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pTRStatus = new DBParameter("@TRStatus", TRStatus);
                DBParameter pRemarks = new DBParameter("@RejectionRemarks", RejRemarks);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTRID);
                dbParams.Add(pUserID);
                dbParams.Add(pTRStatus);
                dbParams.Add(pRemarks);
                                
                // The four parameters are always sent, so the procedure receives @RejectionRemarks
                // even for approvals, holding the empty string in that case.
                ds = _DBHelper.ExecuteDataSet("ApproveRejectTravelRequest", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("ApproveRejectTravelRequest executed by - " + UserID + " for ID: " + TRID.ToString() + " Status:"+TRStatus.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("ApproveRejectTravelRequest error by - " + UserID + " for ID: " + TRID.ToString()+" Status:"+TRStatus.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }
        #endregion


        //Expense Request
        #region ER CRUD
        public System.IO.Stream GetExpenseRequests(System.IO.Stream TRData)
        {
            // Lists expense requests for a user via GetExpenseRequestsByUserID. The stream
            // parameter, named TRData, carries an ExpenseRequest body, of which only
            // ExpenseRequestID and LoggedInUserID are used.
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int ERID = 0;                

                string reqData = GetStringFromStream(TRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                ExpenseRequest req = JsonConvert.DeserializeObject<ExpenseRequest>(reqData);

                if (req != null)
                {
                    ERID = req.ExpenseRequestID;
                    UserID = req.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pERID = new DBParameter("@ERID", ERID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
               
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pERID);
                dbParams.Add(pUserID);
                
                // No status or project filter is sent here; @ERID and @UserID are the only inputs.
                ds = _DBHelper.ExecuteDataSet("GetExpenseRequestsByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetExpenseRequestsByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetExpenseRequestsByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Saves an expense request header: request date, employee, currency and the covered
        /// period. No amounts are sent from here; per-line values go through SaveERLine, which
        /// takes the request ID as its link.
        /// </summary>
        public System.IO.Stream SaveExpenseRequest(System.IO.Stream ERData)
        {
            string data = "";
            string UserID = "";
            int ERID = 0;            
            // ERDate is outside the try because both logs print it. Calling ToString on an empty
            // nullable date yields an empty string, so a missing date logs as a blank value rather
            // than throwing.
            DateTime? ERDate = null;

            ReturnObject objReturn = new ReturnObject();

            try
            {
                string EmpUserID = "";                
                string CurrencyCode = "";

                DateTime? FromDate = null;
                DateTime? ToDate = null;

                string ERData_In = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(ERData_In)) ERData_In = "";

                // Both ERDate and the period dates use the day-first dd/MM/yyyy converter with
                // InvariantCulture; a date in another layout fails the whole request.
                ExpenseRequest obj = JsonConvert.DeserializeObject<ExpenseRequest>(ERData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    ERID = obj.ExpenseRequestID;
                    ERDate = obj.ERDate;
                    EmpUserID = obj.EmpUserID;
                    FromDate = obj.FromDate;
                    ToDate = obj.ToDate;
                    CurrencyCode = obj.CurrencyCode;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(new DBParameter("@ERID", ERID));
                // The request date and both period dates are sent as DbType.DateTime; when absent
                // they remain null.
                dbParams.Add(new DBParameter("@ERDate", ERDate, DbType.DateTime));
                dbParams.Add(new DBParameter("@EmpUserID", EmpUserID));
                dbParams.Add(new DBParameter("@CurrencyCode", CurrencyCode));
                dbParams.Add(new DBParameter("@FromDate", FromDate, DbType.DateTime));
                dbParams.Add(new DBParameter("@ToDate", ToDate, DbType.DateTime));
                dbParams.Add(new DBParameter("@LoggedInUserID", UserID));

                ds = _DBHelper.ExecuteDataSet("SaveExpenseRequest", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("SaveExpenseRequest executed by EmpID:" + UserID + " ERID:" + ERID.ToString()+" ERate:"+ERDate.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveExpenseRequest error by EmpID:" + UserID + " ERID:" + ERID.ToString() + " ERDate:" + ERDate.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream GetExpenseRequestsForApproval(System.IO.Stream ERData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int ERID = 0;                
                int ERStatus = 0;

                string reqData = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                ExpenseRequest req = JsonConvert.DeserializeObject<ExpenseRequest>(reqData);

                if (req != null)
                {
                    ERID = req.ExpenseRequestID;
                    UserID = req.LoggedInUserID;
                    // ERStatus is an int, so a body that leaves it out sends whatever the model
                    // holds for it by default.
                    ERStatus = req.ERStatus;
                }

                DataSet ds = new DataSet();
                DBParameter pERID = new DBParameter("@ERID", ERID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pERStatus = new DBParameter("@ERStatus", ERStatus);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pERID);
                dbParams.Add(pUserID);
                dbParams.Add(pERStatus);

                ds = _DBHelper.ExecuteDataSet("GetExpenseRequestsForApprovalByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetExpenseRequestsForApprovalByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetExpenseRequestsForApprovalByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Calls GetLastExpenseRequestInfo with a currency code and the requesting user. No request
        /// ID is read; CurrencyCode and LoggedInUserID are the only inputs taken from the
        /// ExpenseRequest body.
        /// </summary>
        public System.IO.Stream GetLastExpenseReqInfo(System.IO.Stream ERData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
            string CurrencyCode = "";

            try
            {
                string reqData = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                ExpenseRequest req = JsonConvert.DeserializeObject<ExpenseRequest>(reqData);

                if (req != null)
                {                   
                    // CurrencyCode and UserID sit outside the try so the error log can still
                    // report both.
                    CurrencyCode = req.CurrencyCode;
                    UserID = req.LoggedInUserID;
                }

                DataSet ds = new DataSet();                
                DBParameter pCurrencyCode = new DBParameter("@CurrencyCode", CurrencyCode);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();                
                dbParams.Add(pCurrencyCode);
                dbParams.Add(pUserID);

                ds = _DBHelper.ExecuteDataSet("GetLastExpenseRequestInfo", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLastExpenseRequestInfo executed by - " + UserID + " for - " + CurrencyCode);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLastExpenseReqInfo Error by - " + UserID + " for - " + CurrencyCode, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Deserializes into ExpenseType rather than ExpenseRequest and forwards its
        /// ExpenseTypeCode, CurrencyCode and LoggedInUserID to GetExpenseTypes. An omitted code is
        /// sent as received, and how an empty code selects rows is left to the procedure.
        /// </summary>
        public System.IO.Stream GetExpenseTypes(System.IO.Stream ERData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
            string ExpenseTypeCode = "";
            string CurrencyCode = "";
            
            try
            {                
                string reqData = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                ExpenseType req = JsonConvert.DeserializeObject<ExpenseType>(reqData);

                if (req != null)
                {
                    ExpenseTypeCode = req.ExpenseTypeCode;
                    CurrencyCode = req.CurrencyCode;
                    UserID = req.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter pExpenseTypeCode = new DBParameter("@ExpenseTypeCode", ExpenseTypeCode);
                DBParameter pCurrencyCode = new DBParameter("@CurrencyCode", CurrencyCode);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pExpenseTypeCode);
                dbParams.Add(pCurrencyCode);
                dbParams.Add(pUserID);

                ds = _DBHelper.ExecuteDataSet("GetExpenseTypes", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetExpenseTypes executed by - " + UserID + " for - " + ExpenseTypeCode);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetExpenseTypes Error by - " + UserID + " for - " + ExpenseTypeCode, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream GetERLines(System.IO.Stream ERData)
        {
            string data = "";
            string UserID = "";

            ReturnObject objReturn = new ReturnObject();

            try
            {
                int ERID = 0;

                string reqData = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                ExpenseRequestLine req = JsonConvert.DeserializeObject<ExpenseRequestLine>(reqData);

                if (req != null)
                {
                    ERID = req.ExpenseRequestID;
                    UserID = req.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pERID = new DBParameter("@ERID", ERID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pERID);
                dbParams.Add(pUserID);

                ds = _DBHelper.ExecuteDataSet("GetExpenseRequestLines", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetExpenseRequestLines executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetExpenseRequestLines Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }
       
        /// <summary>
        /// Saves a batch of expense lines by calling SaveERLine once per array element, in array
        /// order. Each element carries its own RecMode, IDs and user, so one batch can contain
        /// lines from different requests. No transaction spans the loop here: if a later call
        /// throws, earlier lines are already stored, and the reply reports only the failure.
        /// </summary>
        public System.IO.Stream SaveERLine(System.IO.Stream ERLineData)
        {
            string data = "";
            // Declared outside the try so the catch can log the IDs of the line being processed
            // when the failure happened; if parsing fails first, both are logged as 0.
            long ERDetailsID=0;
            int ERID=0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string ERData_In = GetStringFromStream(ERLineData);
                if (string.IsNullOrEmpty(ERData_In)) ERData_In = "";

                // The body must be a JSON array. A single object, or an unparseable date, makes
                // Json.NET throw, and the request ends in the catch with Status -1 before any line
                // is saved.
                List<ExpenseRequestLine> objERLines = JsonConvert.DeserializeObject<List<ExpenseRequestLine>>(ERData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                string RecMode = "";
                string UserID = "";
                string ProjID = "";
                string Product = "";
                string ExpType = "";
                string ExpDetails = "";               
                string OtherRemarks = "";
                string CurrencyCode = "";

                int KMorPerson = 0;
                int Attachm = 0;
                int TravelType = 0;
                DateTime? Dt = null;
                decimal RatePerKM = 0;
                decimal Amount = 0;
                decimal EligAmt = 0;

                string ReturnErrors = "";
                // icount numbers the elements from 1 so the loop can tell when it is handling the
                // last one and trim the merged result string then.
                int icount = 0;

                // A null body or an empty array skips the loop entirely, so no procedure runs and
                // the default ReturnObject is serialized.
                if (objERLines != null)
                {
                    foreach (ExpenseRequestLine obj in objERLines)
                    {
                        icount++;
                        Dt = null;
                        RecMode = obj.RecMode;
                        ERDetailsID = obj.ERDetailsID;
                        ERID = obj.ExpenseRequestID;
                        Dt = obj.Date;
                        ProjID = obj.ProjectID;
                        Product = obj.Product;
                        ExpType = obj.ExpenseTypeCode;
                        ExpDetails = obj.ExpenseDetails;
                        KMorPerson = obj.KMorPersons;
                        RatePerKM = obj.RatePerKM;
                        Amount = obj.Amount;
                        EligAmt = obj.EligibleAmount;
                        Attachm = obj.Attachment;
                        OtherRemarks = obj.OtherRemarks;
                        TravelType = obj.TravelType;
                        CurrencyCode = obj.CurrencyCode;
                        UserID = obj.LoggedInUserID;
                        
                        DataSet ds = new DataSet();

                        DBParameterCollection dbParams = new DBParameterCollection();
                        // RecMode is forwarded per line so the procedure can handle each element
                        // according to its own mode; this method does not branch on it.
                        dbParams.Add(new DBParameter("@RecMode", RecMode));
                        dbParams.Add(new DBParameter("@ERDetailsID", ERDetailsID));
                        dbParams.Add(new DBParameter("@ERID", ERID));                        
                        dbParams.Add(new DBParameter("@Date", Dt, DbType.DateTime));
                        dbParams.Add(new DBParameter("@ProjectID", ProjID));
                        dbParams.Add(new DBParameter("@Product", Product));
                        dbParams.Add(new DBParameter("@ExpenseTypeCode", ExpType));
                        dbParams.Add(new DBParameter("@ExpenseDetails", ExpDetails));
                        dbParams.Add(new DBParameter("@KMorPersons", KMorPerson));
                        dbParams.Add(new DBParameter("@RatePerKM", RatePerKM, DbType.Decimal));
                        dbParams.Add(new DBParameter("@Amount", Amount, DbType.Decimal));
                        dbParams.Add(new DBParameter("@EligibleAmount", EligAmt));
                        // Attachment arrives as an int and is sent as a boolean: 0 becomes false,
                        // and any other value, such as 2 or -1, becomes true.
                        dbParams.Add(new DBParameter("@Attachment", Convert.ToBoolean(Attachm)));
                        dbParams.Add(new DBParameter("@OtherRemarks", OtherRemarks));
                        dbParams.Add(new DBParameter("@TravelType", TravelType));
                        // The element's LoggedInUserID is sent as @ModifiedBy, so the user can
                        // differ from one line to the next in the same batch.
                        dbParams.Add(new DBParameter("@ModifiedBy", UserID));

                        ds = _DBHelper.ExecuteDataSet("SaveERLine", dbParams, CommandType.StoredProcedure);

                        // Each call's first result row holds a Count value, appended with a comma
                        // into ReturnErrors. For three lines returning 1, 0 and 1, the string
                        // becomes 1, then 1,0, then 1,0,1, and the trailing comma is cut on the
                        // last line to give 1,0,1. A call whose result has no rows adds nothing to
                        // the list.
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            ReturnErrors = ReturnErrors + ds.Tables[0].Rows[0]["Count"].ToString() + ",";
                            if (icount == objERLines.Count)
                            {
                                if (ReturnErrors != "") ReturnErrors = ReturnErrors.Remove(ReturnErrors.Length - 1);
                            }
                            // The running string is written back into the current result's Count
                            // cell. Because objReturn is rebuilt from each line's DataSet, only
                            // the last line's result, which by then holds the complete list,
                            // reaches the client.
                            ds.Tables[0].Rows[0]["Count"] = ReturnErrors;
                        }

                        // GetReturnObject also runs when a line's result has no rows, so if the
                        // last line returns nothing the reply reflects that empty result and the
                        // merged Count list is lost.
                        objReturn = GetReturnObject(ds);

                        objLogger.Info("SaveERLine executed for ExpenseRequestID: " + ERID.ToString() + " ERDetailsID: " + ERDetailsID.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveERLine Error for ExpenseRequestID:" + ERID.ToString() + " ERDetailsID: " + ERDetailsID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
       
        /// <summary>
        /// Deletes one expense line identified by ERDetailsID within ERID. The reply is built like
        /// the submit methods: the first table is turned into JSON text and the status is 0
        /// whenever no exception occurs.
        /// </summary>
        public System.IO.Stream DeleteERLine(System.IO.Stream ERLineData)
        {
            string data = "";
            // ERStatus is read from the line body alongside the IDs and decides below whether the
            // status parameter is sent at all.
            long ERDetailsID = 0;
            int ERID = 0;            
            int ERStatus = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string UserID = "";

                string ERData_In = GetStringFromStream(ERLineData);
                if (string.IsNullOrEmpty(ERData_In)) ERData_In = "";

                // The date converter is applied although no date member is read here, so a
                // malformed date in the body still fails the delete.
                ExpenseRequestLine obj = JsonConvert.DeserializeObject<ExpenseRequestLine>(ERData_In,
                                         new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    ERDetailsID = obj.ERDetailsID;
                    ERID = obj.ExpenseRequestID;                    
                    UserID = obj.LoggedInUserID;
                    ERStatus = obj.ERStatus;
                }

                DataSet ds = new DataSet();

                DBParameter pERDetailsID = new DBParameter("@ERDetailsID", ERDetailsID);
                DBParameter pERID = new DBParameter("@ERID", ERID);                               
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pERStatus = new DBParameter("@ERStatus", ERStatus);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pERDetailsID);
                dbParams.Add(pERID);                               
                dbParams.Add(pUserID);
                // @ERStatus is sent only when the body carries a non-zero status. With 0, the
                // procedure is called with three parameters and its own handling of the absent one
                // applies.
                if (ERStatus != 0)
                    dbParams.Add(pERStatus);

                ds = _DBHelper.ExecuteDataSet("DeleteERLine", dbParams, CommandType.StoredProcedure);

                // If the procedure returns no table, Data stays empty with Status 0.
                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteERLine executed for ERID: " + ERID.ToString() + " - ERDetailsID: " + ERDetailsID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteERLine Error for ERID:" + ERID.ToString() + " - ERDetailsID: " + ERDetailsID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
        #endregion

        /// <summary>
        /// Runs CheckAddExpReqValidation for one user. The user is taken from
        /// EmployeeDetails.EmployeeID rather than from a LoggedInUserID member as in the other
        /// methods, so callers of this endpoint must fill EmployeeID.
        /// </summary>
        public System.IO.Stream CheckAddExpReqValidation(System.IO.Stream EmpData)
        {
            string data = "";
            string UserID = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string EmpuserData = GetStringFromStream(EmpData);
                if (string.IsNullOrEmpty(EmpuserData)) EmpuserData = "";

                // An empty body stays empty, deserializes to null, and the procedure is called
                // with an empty @UserID.
                EmployeeDetails obj = JsonConvert.DeserializeObject<EmployeeDetails>(EmpuserData);
                if (obj != null)
                {                    
                    UserID = obj.EmployeeID;
                }

                DataSet ds = new DataSet();
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(new DBParameter("@UserID", UserID));
                // The single parameter is added inline; the result set goes through
                // GetReturnObject unchanged.
                ds = _DBHelper.ExecuteDataSet("CheckAddExpReqValidation", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("CheckAddExpReqValidation executed by UserID:" + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("CheckAddExpReqValidation error by UserID:" + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Submits an expense request by ID, with the same reply shape as SubmitTravelRequest:
        /// first table as JSON text in Data and Status 0 when nothing throws.
        /// </summary>
        public System.IO.Stream SubmitExpenseRequest(System.IO.Stream ERData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long ERID = 0;            

            try
            {
                string ERData_In = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(ERData_In)) ERData_In = "";

                ExpenseRequest obj = JsonConvert.DeserializeObject<ExpenseRequest>(ERData_In);
                if (obj != null)
                {
                    ERID = obj.ExpenseRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pERID = new DBParameter("@ERID", ERID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pERID);
                dbParams.Add(pUserID);
                
                ds = _DBHelper.ExecuteDataSet("SubmitExpenseRequest", dbParams, CommandType.StoredProcedure);

                // Any further tables the procedure returns are dropped; only the first one is
                // turned into JSON.
                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("SubmitExpenseRequest executed by - " + UserID + " for ID: " + ERID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SubmitExpenseRequest error by - " + UserID + " for ID: " + ERID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream ApproveRejectExpenseRequest(System.IO.Stream ERData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            // These strings live outside the try with the ID and status, although the log lines
            // report only the user, ID and status.
            string ERDetailIDs = "";
            string ERtravelTypes = "";
            long ERID = 0;
            int ERStatus = 0;

            try
            {
                string RejRemarks = "";
                string ERData_In = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(ERData_In)) ERData_In = "";

                ExpenseRequest obj = JsonConvert.DeserializeObject<ExpenseRequest>(ERData_In);
                if (obj != null)
                {
                    ERID = obj.ExpenseRequestID;
                    UserID = obj.LoggedInUserID;
                    ERStatus = obj.ERStatus;
                    // The rule matches the travel flow, tested here against
                    // ExpenseRequestStatus.Rejected: remarks pass only with a rejection, and an
                    // empty string is sent otherwise.
                    if (ERStatus == (int)ExpenseRequestStatus.Rejected) RejRemarks = obj.RejectionRemarks;

                    // The line IDs and travel types are copied as sent, so their format is an
                    // agreement between the client and ApproveRejectExpenseRequest.
                    ERDetailIDs = obj.ERDetailIDs;
                    ERtravelTypes = obj.DetailsTravelTypes;
                }

                DataSet ds = new DataSet();

                DBParameter pERID = new DBParameter("@ERID", ERID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pERStatus = new DBParameter("@ERStatus", ERStatus);
                DBParameter pRemarks = new DBParameter("@RejectionRemarks", RejRemarks);
                DBParameter pERDetailsIDs = new DBParameter("@ERDetailsIDs", ERDetailIDs);
                DBParameter pERTravelTypes = new DBParameter("@ERTravelTypes", ERtravelTypes);

                DBParameterCollection dbParams = new DBParameterCollection();

                dbParams.Add(pERID);
                dbParams.Add(pUserID);
                dbParams.Add(pERStatus);
                dbParams.Add(pRemarks);
                dbParams.Add(pERDetailsIDs);
                dbParams.Add(pERTravelTypes);

                // Six parameters go out in one call; the outcome, including any per-line effect,
                // comes back only through the DataSet given to GetReturnObject.
                ds = _DBHelper.ExecuteDataSet("ApproveRejectExpenseRequest", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("ApproveRejectExpenseRequest executed by - " + UserID + " for ERID: " + ERID.ToString() + " Status:" + ERStatus.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("ApproveRejectExpenseRequest error by - " + UserID + " for ERID: " + ERID.ToString() + " Status:" + ERStatus.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }

        /// <summary>
        /// Cancels an expense request by ID; the handling matches CancelTravelRequest apart from
        /// the model, procedure and log text.
        /// </summary>
        public System.IO.Stream CancelExpenseRequest(System.IO.Stream ERData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
            long ERID = 0;

            try
            {
                string ERData_In = GetStringFromStream(ERData);
                if (string.IsNullOrEmpty(ERData_In)) ERData_In = "";

                ExpenseRequest obj = JsonConvert.DeserializeObject<ExpenseRequest>(ERData_In);

                if (obj != null)
                {
                    ERID = obj.ExpenseRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter pERID = new DBParameter("@ERID", ERID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);                               

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pERID);
                dbParams.Add(pUserID);                

                // The status stays 0 even when the procedure's table describes a refusal; a client
                // has to read the table content to find out.
                ds = _DBHelper.ExecuteDataSet("CancelExpenseRequest", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("CancelExpenseRequest executed by - " + UserID + " for ID: " + ERID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("CancelExpenseRequest error by - " + UserID + " for ID: " + ERID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        #region Advance Expense Transactions      
        public System.IO.Stream GetAdvExpTrans(System.IO.Stream AEData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
            string EmpID = "";
            try
            {
                int AETransID = 0;
                string Type = "";

                string reqData = GetStringFromStream(AEData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                AdvanceExpenseTransaction req = JsonConvert.DeserializeObject<AdvanceExpenseTransaction>(reqData);

                if (req != null)
                {
                    AETransID = req.AdvExpTransID;
                    UserID = req.LoggedInUserID;
                    Type = req.Type;
                    // EmpID sits outside the try with UserID, but only UserID appears in the log
                    // lines.
                    EmpID = req.EmpID;
                }

                DataSet ds = new DataSet();
                DBParameter pAETransID = new DBParameter("@AdvExpTransID", AETransID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pType = new DBParameter("@Type", Type);
                DBParameter pForEmpUserID = new DBParameter("@ForEmpUserID", EmpID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pAETransID);
                dbParams.Add(pUserID);
                dbParams.Add(pType);
                dbParams.Add(pForEmpUserID);

                // With an empty body every filter is the model's default, and the procedure
                // decides what those defaults return.
                ds = _DBHelper.ExecuteDataSet("GetAdvExpTransByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetAdvExpTransByUserID executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetAdvExpTransByUserID Error - " + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream SaveAdvExpTrans(System.IO.Stream AETransData)
        {
            string data = "";
            string UserID = "";
            string EmpUserID = "";
            int AETransID = 0;
            decimal Amount = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                DateTime? Date = null;
                string Desc = "";                
                string Type = "";
                string CurrencyCode = "";

                string TData_In = GetStringFromStream(AETransData);
                if (string.IsNullOrEmpty(TData_In)) TData_In = "";

                // The transaction date is parsed day first with the dd/MM/yyyy converter; any
                // other layout throws and is reported as Status -1.
                AdvanceExpenseTransaction obj = JsonConvert.DeserializeObject<AdvanceExpenseTransaction>(TData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    AETransID = obj.AdvExpTransID;
                    Amount = obj.Amount;
                    Desc = obj.Description;
                    // The model member EmpID maps to the parameter @EmpUserID here but to
                    // @ForEmpUserID in GetAdvExpTrans.
                    EmpUserID = obj.EmpID;
                    Date = obj.Date;
                    Type = obj.Type;
                    UserID = obj.LoggedInUserID;
                    CurrencyCode = obj.CurrencyCode;
                }

                DataSet ds = new DataSet();
                DBParameter pAETransID = new DBParameter("@AdvExpTransID", AETransID);
                DBParameter pDescription = new DBParameter("@Description", Desc);
                DBParameter pDate = new DBParameter("@Date", Date, DbType.DateTime);
                DBParameter pEmpUserID = new DBParameter("@EmpUserID", EmpUserID);
                DBParameter pType = new DBParameter("@Type", Type);
                DBParameter pAmount = new DBParameter("@Amount", Amount, DbType.Decimal);
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pCurrencyCode = new DBParameter("@CurrencyCode", CurrencyCode);

                DBParameterCollection dbParams = new DBParameterCollection();

                dbParams.Add(pAETransID);
                dbParams.Add(pDescription);
                dbParams.Add(pDate);
                dbParams.Add(pEmpUserID);
                dbParams.Add(pType);
                dbParams.Add(pAmount);
                dbParams.Add(pLoggedInUserID);
                dbParams.Add(pCurrencyCode);

                // The amount is sent as sent, with no sign or range check in this method, so
                // whether it may be negative is up to SaveAdvExpTrans.
                ds = _DBHelper.ExecuteDataSet("SaveAdvExpTrans", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("SaveAdvExpTrans executed by EmpID:" + UserID + " TransID:" + AETransID.ToString() + " EmpID:" + EmpUserID + " Amount:" + Amount.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveAdvExpTrans error by EmpID:" + UserID + " TransID:" + AETransID.ToString() + " EmpID:" + EmpUserID + " Amount:" + Amount.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        #endregion

        #region Comp Off Requests

        public System.IO.Stream GetCompOffRequests(System.IO.Stream COData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int COID = 0;

                string reqData = GetStringFromStream(COData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                CompOffRequest req = JsonConvert.DeserializeObject<CompOffRequest>(reqData);

                if (req != null)
                {
                    COID = req.CompOffRequestID;
                    UserID = req.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pCOID = new DBParameter("@COID", COID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pCOID);
                dbParams.Add(pUserID);

                // No status filter is sent here, in contrast to the approval list below.
                ds = _DBHelper.ExecuteDataSet("GetCompOffRequestsByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetCompOffRequestsByUserID executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCompOffRequestsByUserID Error - " + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream GetCompOffRequestsForApproval(System.IO.Stream COData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int COID = 0;
                int COStatus = 0;

                string reqData = GetStringFromStream(COData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                CompOffRequest req = JsonConvert.DeserializeObject<CompOffRequest>(reqData);

                if (req != null)
                {
                    COID = req.CompOffRequestID;
                    UserID = req.LoggedInUserID;
                    // COStatus is read as an int; how a status of 0 filters is left to the
                    // procedure.
                    COStatus = req.COStatus;
                }

                DataSet ds = new DataSet();
                DBParameter pCOID = new DBParameter("@COID", COID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pCOStatus = new DBParameter("@COStatus", COStatus);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pCOID);
                dbParams.Add(pUserID);
                dbParams.Add(pCOStatus);

                ds = _DBHelper.ExecuteDataSet("GetCompOffRequestsForApprovalByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetCompOffRequestsForApprovalByUserID executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCompOffRequestsForApprovalByUserID Error - " + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Saves one comp-off request: the worked date, remarks, hours worked, project manager and
        /// employee, plus the acting user, all sent to SaveCompOffRequest.
        /// </summary>
        public System.IO.Stream SaveCompOffRequest(System.IO.Stream COData)
        {
            string data = "";
            string UserID = "";
            int COID = 0;
            decimal HoursWorked = 0;
            // The date and hours sit outside the try so both log lines can show them; an absent
            // date prints as an empty value.
            DateTime? Date = null;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string Remarks = "";
                string ProjectMgrUserID = "";
                string EmpUserID = "";                                                             
                
                string COData_In = GetStringFromStream(COData);
                if (string.IsNullOrEmpty(COData_In)) COData_In = "";

                CompOffRequest obj = JsonConvert.DeserializeObject<CompOffRequest>(COData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    COID = obj.CompOffRequestID;
                    Date = obj.CODate;
                    Remarks = obj.Remarks;
                    // HoursWorked is a decimal, so fractional values such as 4.5 pass through
                    // unchanged and are sent with DbType.Decimal.
                    HoursWorked = obj.HoursWorked;
                    ProjectMgrUserID = obj.ProjectMgrEmployeeID;
                    UserID = obj.LoggedInUserID;
                    EmpUserID = obj.EmpUserID;
                }

                DataSet ds = new DataSet();

                DBParameter pCOID = new DBParameter("@COID", COID);
                DBParameter pCODate = new DBParameter("@CODate", Date, DbType.DateTime);
                DBParameter pRemarks = new DBParameter("@Remarks", Remarks);
                DBParameter pProjectMgrUserID = new DBParameter("@ProjectMgrID", ProjectMgrUserID);
                // ProjectMgrEmployeeID from the body is sent as @ProjectMgrID, as in
                // SaveTravelRequest.
                DBParameter pHoursWorked = new DBParameter("@HoursWorked", HoursWorked, DbType.Decimal);
                DBParameter pEmpUserID = new DBParameter("@EmpUserID", EmpUserID);
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();

                dbParams.Add(pCOID);
                dbParams.Add(pCODate);
                dbParams.Add(pRemarks);
                dbParams.Add(pProjectMgrUserID);
                dbParams.Add(pHoursWorked);
                dbParams.Add(pEmpUserID);
                dbParams.Add(pLoggedInUserID);

                // The result set goes through GetReturnObject, so unlike submit and cancel the
                // status reported on success comes from that helper.
                ds = _DBHelper.ExecuteDataSet("SaveCompOffRequest", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("SaveCompOffRequest executed by EmpID:" + UserID + " COID:" + COID.ToString() + " CODate:" + Date.ToString() + " HoursWorked:" + HoursWorked.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveCompOffRequest error by EmpID:" + UserID + " COID:" + COID.ToString() + " CODate:" + Date.ToString() + " HoursWorked:" + HoursWorked.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream SubmitCompOffRequest(System.IO.Stream COData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long COID = 0;

            try
            {
                string COData_In = GetStringFromStream(COData);
                if (string.IsNullOrEmpty(COData_In)) COData_In = "";

                CompOffRequest obj = JsonConvert.DeserializeObject<CompOffRequest>(COData_In);
                if (obj != null)
                {
                    COID = obj.CompOffRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pCOID = new DBParameter("@COID", COID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pCOID);
                dbParams.Add(pUserID);

                // Only the first returned table reaches the client, as JSON text inside Data.
                ds = _DBHelper.ExecuteDataSet("SubmitCompOffRequest", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("SubmitCompOffRequest executed by - " + UserID + " for ID: " + COID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SubmitCompOffRequest error by - " + UserID + " for ID: " + COID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Cancels a comp-off request by ID; Status 0 means only that no exception occurred.
        /// </summary>
        public System.IO.Stream CancelCompOffRequest(System.IO.Stream COData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long COID = 0;

            try
            {
                string COData_In = GetStringFromStream(COData);
                if (string.IsNullOrEmpty(COData_In)) COData_In = "";

                CompOffRequest obj = JsonConvert.DeserializeObject<CompOffRequest>(COData_In);
                if (obj != null)
                {
                    COID = obj.CompOffRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pCOID = new DBParameter("@COID", COID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pCOID);
                dbParams.Add(pUserID);

                // An empty body becomes null after deserialization, so the procedure is called
                // with COID 0 and an empty user.
                ds = _DBHelper.ExecuteDataSet("CancelCompOffRequest", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("CancelCompOffRequest executed by - " + UserID + " for ID: " + COID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("CancelCompOffRequest error by - " + UserID + " for ID: " + COID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }

        /// <summary>
        /// Records an approver's decision on a comp-off request, sending ID, user, status and
        /// rejection remarks to ApproveRejectCompOffRequest.
        /// </summary>
        public System.IO.Stream ApproveRejectCompOffRequest(System.IO.Stream COData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long COID = 0;
            int COStatus = 0;

            try
            {
                string RejRemarks = "";

                string COData_In = GetStringFromStream(COData);
                if (string.IsNullOrEmpty(COData_In)) COData_In = "";

                CompOffRequest obj = JsonConvert.DeserializeObject<CompOffRequest>(COData_In);
                if (obj != null)
                {
                    COID = obj.CompOffRequestID;
                    UserID = obj.LoggedInUserID;
                    COStatus = obj.COStatus;
                    // Remarks are taken only when COStatus equals CompOffRequestStatus.Rejected;
                    // for any other status an empty string is sent.
                    if (COStatus == (int)CompOffRequestStatus.Rejected) RejRemarks = obj.RejectionRemarks;
                }

                DataSet ds = new DataSet();
                DBParameter pCOID = new DBParameter("@COID", COID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pCOStatus = new DBParameter("@COStatus", COStatus);
                DBParameter pRemarks = new DBParameter("@RejectionRemarks", RejRemarks);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pCOID);
                dbParams.Add(pUserID);
                dbParams.Add(pCOStatus);
                dbParams.Add(pRemarks);

                // The result set goes through GetReturnObject, unlike the submit and cancel calls
                // on the same request.
                ds = _DBHelper.ExecuteDataSet("ApproveRejectCompOffRequest", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("ApproveRejectCompOffRequest executed by - " + UserID + " for ID: " + COID.ToString() + " Status:" + COStatus.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("ApproveRejectCompOffRequest error by - " + UserID + " for ID: " + COID.ToString() + " Status:" + COStatus.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
        #endregion

        #region Leave Management

        public System.IO.Stream GetLeaveTrans(System.IO.Stream LCData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
            string EmpID = "";

            try
            {
                int LeaveTransID = 0;
                string LeaveType = "";

                string reqData = GetStringFromStream(LCData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                LeaveTransaction req = JsonConvert.DeserializeObject<LeaveTransaction>(reqData);

                if (req != null)
                {
                    LeaveTransID = req.LeaveTransID;
                    UserID = req.LoggedInUserID;
                    // The leave type code is sent unchanged; an empty code is passed as it is to
                    // GetLeaveTransByUserID.
                    LeaveType = req.LeaveTypeCode;
                    EmpID = req.EmpID;
                }

                DataSet ds = new DataSet();
                DBParameter pLeaveTransID = new DBParameter("@LeaveTransID", LeaveTransID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pType = new DBParameter("@Type", LeaveType);
                DBParameter pForEmpUserID = new DBParameter("@ForEmpUserID", EmpID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLeaveTransID);
                dbParams.Add(pUserID);
                dbParams.Add(pType);
                dbParams.Add(pForEmpUserID);

                ds = _DBHelper.ExecuteDataSet("GetLeaveTransByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLeaveTransByUserID executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLeaveTransByUserID Error - " + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
               
        public System.IO.Stream SaveLeaveTrans(System.IO.Stream LCTransData)
        {
            string data = "";
            string UserID = "";
            string EmpUserID = "";
            int LeaveTransID = 0;
            decimal Days = 0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                DateTime? Date = null;
                string Desc = "";                
                string Type = "";
                // AdjustInSal is an int and, unlike Attachment in SaveERLine, is sent as an int
                // without conversion to a boolean.
                int AdjustInSal = 0;

                string TData_In = GetStringFromStream(LCTransData);
                if (string.IsNullOrEmpty(TData_In)) TData_In = "";

                LeaveTransaction obj = JsonConvert.DeserializeObject<LeaveTransaction>(TData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    LeaveTransID = obj.LeaveTransID;
                    Days = obj.Days;
                    Desc = obj.Description;
                    EmpUserID = obj.EmpID;
                    Date = obj.Date;
                    Type = obj.LeaveTypeCode;
                    UserID = obj.LoggedInUserID;
                    // Days is a decimal, so a half day such as 0.5 reaches the procedure exactly.
                    AdjustInSal = obj.AdjustInSalary;
                }

                DataSet ds = new DataSet();
                DBParameter pLTTransID = new DBParameter("@LeaveTransID", LeaveTransID);
                DBParameter pDescription = new DBParameter("@Description", Desc);
                DBParameter pDate = new DBParameter("@Date", Date, DbType.DateTime);
                DBParameter pEmpUserID = new DBParameter("@EmpUserID", EmpUserID);
                DBParameter pType = new DBParameter("@Type", Type);
                DBParameter pDays = new DBParameter("@Days", Days, DbType.Decimal);
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);
                // LeaveTypeCode goes out as @Type, the same name the read method uses for its
                // filter.
                DBParameter pAdjInSal = new DBParameter("@AdjustInSalary", AdjustInSal);

                DBParameterCollection dbParams = new DBParameterCollection();

                dbParams.Add(pLTTransID);
                dbParams.Add(pDescription);
                dbParams.Add(pDate);
                dbParams.Add(pEmpUserID);
                dbParams.Add(pType);
                dbParams.Add(pDays);
                dbParams.Add(pLoggedInUserID);
                dbParams.Add(pAdjInSal);

                // The result set goes through GetReturnObject; this method checks neither the days
                // against a balance nor the date.
                ds = _DBHelper.ExecuteDataSet("SaveLeaveTrans", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("SaveLeaveTrans executed by EmpID:" + UserID + " TransID:" + LeaveTransID.ToString() + " EmpID:" + EmpUserID + " Days:" + Days.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveLeaveTrans error by EmpID:" + UserID + " TransID:" + LeaveTransID.ToString() + " EmpID:" + EmpUserID + " Days:" + Days.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Creates leave entries for several employees over a period in one call. The period, leave
        /// type, description and the joined employee list are sent to GenerateLeaves, and its
        /// result goes through GetReturnObject.
        /// </summary>
        public System.IO.Stream GenerateLeaves(System.IO.Stream LCTransData)
        {
            string data = "";
            string UserID = "";

            // All inputs live outside the try so the error log can print the period, employee list
            // and type that were read before the failure.
            DateTime? FromDate = null;
            DateTime? ToDate = null;

            string Desc = "";
            string LeaveType = "";
            string EmpIDs = "";

            ReturnObject objReturn = new ReturnObject();

            try
            {
                string TData_In = GetStringFromStream(LCTransData);
                if (string.IsNullOrEmpty(TData_In)) TData_In = "";

                // Both period dates are parsed day first; a different layout fails the whole
                // generation before any database call.
                LeaveGeneration obj = JsonConvert.DeserializeObject<LeaveGeneration>(TData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    FromDate = obj.FromDate;
                    ToDate = obj.ToDate;
                    // EmpID is an array of strings in the body; an empty array joins to an empty
                    // string.
                    string[] EmpIds = obj.EmpID;
                    // The employee IDs are flattened with commas, so employees A and B arrive as
                    // the single string A,B, and splitting it is left to the procedure. If the
                    // body omits EmpID, String.Join receives a null array and throws, which ends
                    // in the catch as Status -1.
                    EmpIDs = String.Join(",", EmpIds);
                    LeaveType = obj.LeaveType;
                    Desc = obj.Description;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pFromDate = new DBParameter("@FromDate", FromDate, DbType.DateTime);
                DBParameter pToDate = new DBParameter("@ToDate", ToDate, DbType.DateTime);
                DBParameter pEmpID = new DBParameter("@EmpID", EmpIDs);
                DBParameter pType = new DBParameter("@Type", LeaveType);
                DBParameter pDescription = new DBParameter("@Description", Desc);
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pFromDate);
                dbParams.Add(pToDate);
                dbParams.Add(pEmpID);
                dbParams.Add(pType);
                dbParams.Add(pDescription);
                dbParams.Add(pLoggedInUserID);

                // One procedure call covers every listed employee, so the generation succeeds or
                // fails for the whole list at this level.
                ds = _DBHelper.ExecuteDataSet("GenerateLeaves", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GenerateLeaves executed by:" + UserID + " FromDate:" + FromDate.ToString() + " ToDate:" + ToDate.ToString() + " for EmpID:" + EmpIDs + " Type:" + LeaveType);
            }
            catch (Exception ex)
            {
                objLogger.Error("GenerateLeaves error by:" + UserID + " FromDate:" + FromDate.ToString() + " ToDate:" + ToDate.ToString() + " for EmpID:" + EmpIDs + " Type:" + LeaveType, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }

        /// <summary>
        /// Deletes one leave transaction by LeaveTransID. The reply follows the submit pattern:
        /// first table as JSON text and Status 0 when nothing throws.
        /// </summary>
        public System.IO.Stream DeleteLeaveTrans(System.IO.Stream LTData)
        {
            string data = "";
            string UserID = "";
            int LeaveTransID = 0;

            ReturnObject objReturn = new ReturnObject();

            try
            {
                string LTData_In = GetStringFromStream(LTData);
                if (string.IsNullOrEmpty(LTData_In)) LTData_In = "";

                LeaveTransaction obj = JsonConvert.DeserializeObject<LeaveTransaction>(LTData_In);
                if (obj != null)
                {
                    LeaveTransID = obj.LeaveTransID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pTTransID = new DBParameter("@LeaveTransID", LeaveTransID);
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pTTransID);
                dbParams.Add(pLoggedInUserID);

                // With no returned table, Data stays empty and the status is still 0.
                ds = _DBHelper.ExecuteDataSet("DeleteLeaveTrans", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteLeaveTrans executed by:" + UserID + " for TransID:" + LeaveTransID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteLeaveTrans Error by:" + UserID + " for TransID:" + LeaveTransID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream GetLeaveRequests(System.IO.Stream LRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int LRID = 0;

                string reqData = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                LeaveRequest req = JsonConvert.DeserializeObject<LeaveRequest>(reqData);

                if (req != null)
                {
                    LRID = req.LeaveRequestID;
                    UserID = req.LoggedInUserID;                   
                }

                DataSet ds = new DataSet();
                DBParameter pLRID = new DBParameter("@LRID", LRID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
               
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLRID);
                dbParams.Add(pUserID);
                
                // No status filter is sent here, in contrast to the approval list that follows.
                ds = _DBHelper.ExecuteDataSet("GetLeaveRequestsByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLeaveRequestsByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLeaveRequestsByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        public System.IO.Stream GetLeaveRequestsForApproval(System.IO.Stream LRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();
            string UserID = "";
          
            try
            {
                int LRID = 0;
                int LRStatus = 0;

                string reqData = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                LeaveRequest req = JsonConvert.DeserializeObject<LeaveRequest>(reqData);
                
                if (req != null)
                {
                    LRID = req.LeaveRequestID;
                    UserID = req.LoggedInUserID;
                    LRStatus = req.LRStatus;
                }
                
                DataSet ds = new DataSet();
                DBParameter pLRID = new DBParameter("@LRID", LRID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                DBParameter pLRStatus = new DBParameter("@LRStatus", LRStatus);
                
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLRID);
                dbParams.Add(pUserID);
                dbParams.Add(pLRStatus);
                
                // The procedure name in the log lines matches the call, so entries here can be
                // told apart from those of GetLeaveRequests.
                ds = _DBHelper.ExecuteDataSet("GetLeaveRequestsForApprovalByUserID", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLeaveRequestsForApprovalByUserID executed - "+ UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLeaveRequestsForApprovalByUserID Error - "+ UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Forwards the stream unchanged to SaveLeaveRequestNew, so both entry points take the same
        /// array body and give the same reply.
        /// </summary>
        public System.IO.Stream SaveLeaveRequest(System.IO.Stream LRData)
        {
            return SaveLeaveRequestNew(LRData);
        }

        /// <summary>
        /// Saves a leave request and its day lines from one JSON array in two phases. The first
        /// element doubles as the header, and its fields go to SaveLeaveRequestNew. Only if that
        /// call reports status 0 does the second phase call SaveLRLineNew once per element, the
        /// first included. Every line is saved under the header's request ID, which for a new
        /// request is the NewLRID the header call returned.
        /// </summary>
        public System.IO.Stream SaveLeaveRequestNew(System.IO.Stream LRData)
        {
            string data = "";
            string UserID = "";
            int LRID = 0;            
            DateTime? LRDate = null;

            ReturnObject objReturn = new ReturnObject();

            try
            {
                string LRData_In = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(LRData_In)) LRData_In = "";

                // The body must be an array of LeaveRequestWithLines; a single object or a date
                // not in dd/MM/yyyy layout throws and the request ends as Status -1 with nothing
                // saved.
                List<LeaveRequestWithLines> objLRlines = JsonConvert.DeserializeObject<List<LeaveRequestWithLines>>(LRData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                string RecMode = "";
                string ProjMngUserID = "";
                string EmpUserID = "";
                DateTime FromDate, ToDate;
                string Purpose = "";
                decimal NoOfDays = 0;

                // ReturnErrors collects each line's Msg and ReturnFlags each line's Count; both
                // are merged into the last line's result below.
                string ReturnErrors = "";
                string ReturnFlags = "";
                int icount = 0;
                // DoLines gates the second phase and is set only when the header call succeeds
                // with status 0.
                bool DoLines = false;

                // A null body skips both phases, and an empty array skips the header, so in either
                // case the default ReturnObject is serialized.
                if (objLRlines != null)
                {
                    //first entry holds the header
                    if (objLRlines.Count>0)
                    {
                        // Only element 0 is used as the header; the header fields of later
                        // elements are not sent to SaveLeaveRequestNew.
                        LeaveRequestWithLines objHdr = objLRlines[0];

                        RecMode = objHdr.RecMode;
                        LRID = objHdr.LeaveRequestID;
                        LRDate = objHdr.LRDate;
                        ProjMngUserID = objHdr.ProjectMgrUserID;
                        UserID = objHdr.LoggedInUserID;
                        EmpUserID = objHdr.EmpUserID;
                        FromDate = objHdr.FromDate;
                        ToDate = objHdr.ToDate;
                        Purpose = objHdr.Purpose;
                        NoOfDays = objHdr.NoOfDaysLeave;

                        DataSet ds = new DataSet();

                        DBParameterCollection dbParams = new DBParameterCollection();
                        dbParams.Add(new DBParameter("@LRID", LRID));
                        dbParams.Add(new DBParameter("@LRDate", LRDate, DbType.DateTime));
                        dbParams.Add(new DBParameter("@ProjectMgrID", ProjMngUserID));
                        dbParams.Add(new DBParameter("@EmpUserID", EmpUserID));
                        dbParams.Add(new DBParameter("@LoggedInUserID", UserID));
                        dbParams.Add(new DBParameter("@FromDate", FromDate, DbType.DateTime));
                        dbParams.Add(new DBParameter("@ToDate", ToDate, DbType.DateTime));
                        dbParams.Add(new DBParameter("@Purpose", Purpose));
                        dbParams.Add(new DBParameter("@NoOfDays", NoOfDays, DbType.Decimal));
                        
                        // The header call's tables decide everything that follows, so any change
                        // to its result shape affects this method directly.
                        ds = _DBHelper.ExecuteDataSet("SaveLeaveRequestNew", dbParams, CommandType.StoredProcedure);

                        // The header call must return at least two tables, with a row in the
                        // first. If there are fewer tables or the first is empty, neither branch
                        // runs, DoLines stays false, no lines are saved and the default
                        // ReturnObject is sent.
                        if (ds != null && ds.Tables.Count>1 && ds.Tables[0].Rows.Count>0)
                        {                            
                            // Status is compared as text. Any value other than 0, for example 1,
                            // passes the header result straight to GetReturnObject and stops the
                            // request before any line is saved.
                            if (ds.Tables[1].Rows[0]["Status"].ToString()!="0")
                            {
                                objReturn = GetReturnObject(ds);
                            }
                            else
                            {
                                // Only a request sent with LRID 0 takes the new ID; an existing
                                // request keeps the ID from the client.
                                if (LRID==0)
                                {
                                    // NewLRID is read from the first table's first row as text.
                                    // Convert.ToInt32 throws if it is not a whole number in int
                                    // range, which ends in the catch.
                                    LRID = Convert.ToInt32(ds.Tables[0].Rows[0]["NewLRID"].ToString());
                                }
                                DoLines = true;
                            }
                        }                        

                        objLogger.Info("SaveLeaveRequestNew executed for UserID: " + UserID + " LRID: " + LRID.ToString());
                    }

                    // These hold each line's leave split; they are refreshed from every element
                    // before its call.
                    decimal CL, SL, COFF, LOP, LeaveDays;
                    CL = 0;SL = 0;COFF = 0;LOP = 0; LeaveDays = 0;
                    DateTime LeaveDate;
                    decimal HalfOrFull;
                    
                    // Runs only after a header call that returned status 0, so lines are never
                    // saved under a request the header step refused.
                    if (DoLines)
                    {
                        //now lines
                        foreach (LeaveRequestWithLines obj in objLRlines)
                        {
                            // icount counts from 1 so the last element can be recognised and the
                            // merged strings trimmed then.
                            icount++;

                            RecMode = obj.RecMode;
                            LRDate = obj.LRDate;
                            ProjMngUserID = obj.ProjectMgrUserID;                            
                            UserID = obj.LoggedInUserID;
                            EmpUserID = obj.EmpUserID;
                            FromDate = obj.FromDate;
                            ToDate = obj.ToDate;
                            Purpose = obj.Purpose;
                            CL = obj.CL;
                            SL = obj.SL;
                            COFF = obj.COFF;
                            LOP = obj.LOP;
                            LeaveDays = obj.LineNoOfDays;
                            LeaveDate = obj.LineDate;
                            HalfOrFull = obj.HalfOrFullDay;

                            DataSet ds = new DataSet();

                            DBParameterCollection dbParams = new DBParameterCollection();
                            // Every line is tied to the header's LRID, including a newly assigned
                            // one, not to the element's own LeaveRequestID.
                            dbParams.Add(new DBParameter("@LRID", LRID));
                            dbParams.Add(new DBParameter("@ModifiedBy", UserID));
                            dbParams.Add(new DBParameter("@FromDate", FromDate, DbType.DateTime));
                            dbParams.Add(new DBParameter("@ToDate", ToDate, DbType.DateTime));
                            dbParams.Add(new DBParameter("@CL", CL, DbType.Decimal));
                            dbParams.Add(new DBParameter("@SL", SL, DbType.Decimal));
                            dbParams.Add(new DBParameter("@COFF", COFF, DbType.Decimal));
                            dbParams.Add(new DBParameter("@LOP", LOP, DbType.Decimal));
                            dbParams.Add(new DBParameter("@LineNoOfDays", LeaveDays, DbType.Decimal));
                            dbParams.Add(new DBParameter("@LineDate", LeaveDate, DbType.DateTime));
                            dbParams.Add(new DBParameter("@HalfOrFullDay", HalfOrFull, DbType.Decimal));

                            // One SaveLRLineNew call per element, with no transaction spanning
                            // them here; if a later call throws, the header and earlier lines
                            // remain saved and the reply shows only the failure.
                            ds = _DBHelper.ExecuteDataSet("SaveLRLineNew", dbParams, CommandType.StoredProcedure);

                            // A line whose result has no rows adds nothing to either merged string
                            // and leaves its own result unmodified.
                            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                            {
                                // Count goes into ReturnFlags and Msg into ReturnErrors, each
                                // followed by a comma. For two lines returning Count 1 and 0, with
                                // Msg empty and then x, the strings end as 1,0 and ,x once the
                                // last trailing comma is cut.
                                ReturnFlags = ReturnFlags + ds.Tables[0].Rows[0]["Count"].ToString() + ",";
                                ReturnErrors = ReturnErrors + ds.Tables[0].Rows[0]["Msg"].ToString() + ",";
                                
                                if (icount == objLRlines.Count)
                                {
                                    if (ReturnFlags != "") ReturnFlags = ReturnFlags.Remove(ReturnFlags.Length - 1);
                                    // A lone comma is left as it is, so a single line with an
                                    // empty Msg reports , in Msg rather than an empty string.
                                    if (ReturnErrors != "" && ReturnErrors!=",") ReturnErrors = ReturnErrors.Remove(ReturnErrors.Length - 1);
                                }
                                // The merged strings are written into the current result's Flag
                                // and Msg cells. Only the last line's DataSet, which by then holds
                                // the full lists, ends up in objReturn.
                                ds.Tables[0].Rows[0]["Flag"] = ReturnFlags;
                                ds.Tables[0].Rows[0]["Msg"] = ReturnErrors;
                            }
                            // objReturn is rebuilt for every line, so on success the reply is
                            // always based on the last element's result.
                            objReturn = GetReturnObject(ds);
                            objLogger.Info("SaveLeaveRequestNew & SaveLRLineNew executed for UserID: " + UserID + " LRID: " + LRID.ToString());
                        }
                    }
                    
                }
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveLeaveRequestNew & SaveLRLineNew Error for UserID: " + UserID + " TicketID: " + LRID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Builds an in-memory table with one row per element in eight typed columns, in the order
        /// LRID, FromDate, ToDate, NoOfDays, CL, SL, CompOff and LOP. NoOfDays is filled from
        /// NoOfDaysLeave and CompOff from COFF, so the column names differ from the model's. An
        /// empty list gives the columns with no rows.
        /// </summary>
        public DataTable GetLRLinesDT(List<LeaveRequestWithLines> objLRLines)
        {
            DataTable objLRLines_DT = new DataTable();
            objLRLines_DT.Columns.Add("LRID", typeof(int));
            objLRLines_DT.Columns.Add("FromDate", typeof(DateTime));
            objLRLines_DT.Columns.Add("ToDate", typeof(DateTime));
            objLRLines_DT.Columns.Add("NoOfDays", typeof(decimal));
            objLRLines_DT.Columns.Add("CL", typeof(decimal));
            objLRLines_DT.Columns.Add("SL", typeof(decimal));
            objLRLines_DT.Columns.Add("CompOff", typeof(decimal));
            objLRLines_DT.Columns.Add("LOP", typeof(decimal));

            // A null list throws at this foreach, since the method has no null check or try block
            // of its own.
            foreach (LeaveRequestWithLines objLine in objLRLines)
            {
                // Values are added by position, so the object array must stay in the same order as
                // the column definitions above or the typed columns will reject or misplace
                // values.
                objLRLines_DT.Rows.Add(new object[] {objLine.LeaveRequestID, objLine.FromDate, objLine.ToDate, objLine.NoOfDaysLeave,
                                                     objLine.CL, objLine.SL, objLine.COFF, objLine.LOP});
            }
            return objLRLines_DT;
        }

        /// <summary>
        /// Submits a leave request by ID. Like the other submit methods, it returns the first table
        /// as JSON text in Data and Status 0 when nothing throws.
        /// </summary>
        public System.IO.Stream SubmitLeaveRequest(System.IO.Stream LRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long LRID = 0;

            try
            {
                string LRData_In = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(LRData_In)) LRData_In = "";

                LeaveRequest obj = JsonConvert.DeserializeObject<LeaveRequest>(LRData_In);
                if (obj != null)
                {
                    LRID = obj.LeaveRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pLRID = new DBParameter("@LRID", LRID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLRID);
                dbParams.Add(pUserID);
                
                // The procedure gets only @LRID and @LoggedInUserID; any checks on balances or
                // lines happen inside it.
                ds = _DBHelper.ExecuteDataSet("SubmitLeaveRequest", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("SubmitLeaveRequest executed by - " + UserID + " for ID: " + LRID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("SubmitLeaveRequest error by - " + UserID + " for ID: " + LRID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Cancels a leave request by ID with the same reply shape as SubmitLeaveRequest.
        /// </summary>
        public System.IO.Stream CancelLeaveRequest(System.IO.Stream LRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long LRID = 0;

            try
            {
                string LRData_In = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(LRData_In)) LRData_In = "";

                LeaveRequest obj = JsonConvert.DeserializeObject<LeaveRequest>(LRData_In);
                if (obj != null)
                {
                    LRID = obj.LeaveRequestID;
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter pLRID = new DBParameter("@LRID", LRID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLRID);
                dbParams.Add(pUserID);

                // An empty body becomes null after deserialization, so the procedure is called
                // with LRID 0 and an empty user.
                ds = _DBHelper.ExecuteDataSet("CancelLeaveRequest", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("CancelLeaveRequest executed by - " + UserID + " for ID: " + LRID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("CancelLeaveRequest error by - " + UserID + " for ID: " + LRID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Records an approver's decision on a leave request, sending ID, user, status and remarks
        /// to ApproveRejectLeaveRequestNew.
        /// </summary>
        public System.IO.Stream ApproveRejectLeaveRequestNew(System.IO.Stream LRData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            string UserID = "";
            long LRID = 0;
            int LRStatus = 0;

            try
            {
                string RejRemarks = "";
                string LRData_In = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(LRData_In)) LRData_In = "";

                LeaveRequest obj = JsonConvert.DeserializeObject<LeaveRequest>(LRData_In);
                if (obj != null)
                {
                    LRID = obj.LeaveRequestID;
                    UserID = obj.LoggedInUserID;
                    LRStatus = obj.LRStatus;
                    // Remarks pass only when LRStatus equals LeaveRequestStatus.Rejected; for any
                    // other status an empty string is sent.
                    if (LRStatus == (int)LeaveRequestStatus.Rejected) RejRemarks = obj.RejectionRemarks;
                }

                DataSet ds = new DataSet();

                DBParameter pLRID = new DBParameter("@LRID", LRID);
                DBParameter pUserID = new DBParameter("@LoggedInUserID", UserID);
                DBParameter pLRStatus = new DBParameter("@LRStatus", LRStatus);
                DBParameter pRemarks = new DBParameter("@RejectionRemarks", RejRemarks);

                DBParameterCollection dbParams = new DBParameterCollection();

                dbParams.Add(pLRID);
                dbParams.Add(pUserID);
                dbParams.Add(pLRStatus);
                dbParams.Add(pRemarks);
                
                // The result set goes through GetReturnObject, so the reported status on success
                // comes from that helper rather than being fixed at 0.
                ds = _DBHelper.ExecuteDataSet("ApproveRejectLeaveRequestNew", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("ApproveRejectLeaveRequestNew executed by - " + UserID + " for LRID: " + LRID.ToString() + " Status:" + LRStatus.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("ApproveRejectLeaveRequestNew error by - " + UserID + " for LRID: " + LRID.ToString() + " Status:" + LRStatus.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }

        /// <summary>
        /// The one read method here that sends no user: LeaveTypeCode alone goes to GetLeaveTypes,
        /// and the log lines carry no identifiers.
        /// </summary>
        public System.IO.Stream GetLeaveTypes(System.IO.Stream LTypeData)
        {
            string data = "";

            ReturnObject objReturn = new ReturnObject();

            try
            {
                string LTypeCode = "";
                
                string LeaveData = GetStringFromStream(LTypeData);
                if (string.IsNullOrEmpty(LeaveData)) LeaveData = "{}";

                // An empty body becomes {}, so the query runs with the model's default code; how
                // an empty code selects types is left to the procedure.
                LeaveTypes ltypes = JsonConvert.DeserializeObject<LeaveTypes>(LeaveData);
                
                if (ltypes != null)
                {
                    LTypeCode = ltypes.LeaveTypeCode;
                }

                DataSet ds = new DataSet();
                DBParameter pLtypeCode = new DBParameter("@LeaveTypeCode", LTypeCode);
                
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLtypeCode);
                
                // The result set goes through GetReturnObject unchanged.
                ds = _DBHelper.ExecuteDataSet("GetLeaveTypes", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLeaveTypes executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLeaveTypes Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }

        /// <summary>
        /// Returns the lines of one leave request; only LeaveRequestID and LoggedInUserID are read
        /// from the LeaveRequestLine body.
        /// </summary>
        public System.IO.Stream GetLRLines(System.IO.Stream LRData)
        {
            string data = "";
            string UserID = "";

            ReturnObject objReturn = new ReturnObject();

            try
            {
                int LRID = 0;
                
                string reqData = GetStringFromStream(LRData);
                if (string.IsNullOrEmpty(reqData)) reqData = "{}";

                LeaveRequestLine req = JsonConvert.DeserializeObject<LeaveRequestLine>(reqData);

                if (req != null)
                {
                    LRID = req.LeaveRequestID;
                    UserID = req.LoggedInUserID;
                }

                DataSet ds = new DataSet();
                DBParameter pLRID = new DBParameter("@LRID", LRID);
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLRID);
                dbParams.Add(pLoggedInUserID);

                // The procedure receives the request ID and the acting user, so any restriction on
                // whose lines may be seen is up to GetLeaveRequestLines.
                ds = _DBHelper.ExecuteDataSet("GetLeaveRequestLines", dbParams, CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLeaveRequestLines executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLeaveRequestLines Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(data);
        }
       
        /// <summary>
        /// Saves a batch of leave lines by calling SaveLRLine once per element, the same way
        /// SaveERLine handles expense lines. Unlike SaveLeaveRequestNew, each element keeps its own
        /// LRID, so lines from several requests can be saved in one batch.
        /// </summary>
        public System.IO.Stream SaveLRLine(System.IO.Stream LRLineData)
        {
            string data = "";
            long LRDetailsID=0;
            int LeaveRequestID=0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string TData_In = GetStringFromStream(LRLineData);
                if (string.IsNullOrEmpty(TData_In)) TData_In = "";

                // The body must be a JSON array; both dates per element are parsed day first, and
                // any parse failure aborts the batch before the first call.
                List<LeaveRequestLine> objLRLines = JsonConvert.DeserializeObject<List<LeaveRequestLine>>(TData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                string RecMode = "";
                string UserID = "";                
                string LeaveType = "";
                string PurposeOfLeave = "";
                DateTime? FromDate = null;
                DateTime? ToDate = null;
                decimal NoOfDays=0;

                string ReturnErrors = "";
                int icount = 0;

                // A null body or an empty array makes no call and returns the default
                // ReturnObject.
                if (objLRLines != null)
                {
                    foreach (LeaveRequestLine obj in objLRLines)
                    {
                        icount++;
                        FromDate = null;
                        ToDate = null;
                        RecMode = obj.RecMode;
                        LRDetailsID = obj.LRDetailsID;
                        LeaveRequestID = obj.LeaveRequestID;
                        FromDate = obj.FromDate;
                        ToDate = obj.ToDate;
                        NoOfDays = obj.NoOfDays;
                        LeaveType = obj.LeaveTypeCode;
                        PurposeOfLeave = obj.PurposeOfLeave;                        
                        UserID = obj.LoggedInUserID;

                        DataSet ds = new DataSet();

                        DBParameterCollection dbParams = new DBParameterCollection();
                        dbParams.Add(new DBParameter("@RecMode", RecMode));
                        dbParams.Add(new DBParameter("@LRDetailsID", LRDetailsID));
                        // The element's own LeaveRequestID is sent as @LRID, which lets one batch
                        // mix requests.
                        dbParams.Add(new DBParameter("@LRID", LeaveRequestID));                        
                        dbParams.Add(new DBParameter("@FromDate", FromDate, DbType.DateTime));
                        dbParams.Add(new DBParameter("@ToDate", ToDate, DbType.DateTime));
                        dbParams.Add(new DBParameter("@NoOfDays", NoOfDays, DbType.Decimal));
                        dbParams.Add(new DBParameter("@LeaveTypeCode", LeaveType));
                        dbParams.Add(new DBParameter("@PurposeOfLeave", PurposeOfLeave));                        
                        dbParams.Add(new DBParameter("@ModifiedBy", UserID));

                        // No transaction spans the loop here; lines saved before a failing call
                        // stay saved.
                        ds = _DBHelper.ExecuteDataSet("SaveLRLine", dbParams, CommandType.StoredProcedure);

                        // Count values are merged exactly as in SaveERLine: for results 2 and 0
                        // the final string is 2,0, written into the last result's Count cell.
                        if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                        {
                            ReturnErrors = ReturnErrors + ds.Tables[0].Rows[0]["Count"].ToString() + ",";
                            if (icount == objLRLines.Count)
                            {
                                if (ReturnErrors != "") ReturnErrors = ReturnErrors.Remove(ReturnErrors.Length - 1);
                            }
                            ds.Tables[0].Rows[0]["Count"] = ReturnErrors;
                        }

                        // Only the last element's result survives in objReturn, and it carries the
                        // merged Count list when that result had a row.
                        objReturn = GetReturnObject(ds);

                        // This log reads from obj directly rather than from the locals, giving the
                        // same values since they were just copied.
                        objLogger.Info("SaveLRLine executed for RequestID: " + obj.LeaveRequestID.ToString() + " DetailsID: " + obj.LRDetailsID.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                // The error log reports only the last LeaveRequestID assigned, not the details ID
                // of the failing line.
                objLogger.Error("SaveLRLine Error for RequestID:" + LeaveRequestID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }
        
        /// <summary>
        /// Deletes one leave line identified by LRDetailsID within LRID. It returns the first table
        /// as JSON text with Status 0 when nothing throws, and no status parameter is involved,
        /// unlike DeleteERLine.
        /// </summary>
        public System.IO.Stream DeleteLRLine(System.IO.Stream LRLineData)
        {
            string data = "";
            long LRDetailsID=0;
            int LeaveRequestID=0;
            ReturnObject objReturn = new ReturnObject();

            try
            {
                string UserID = "";

                string TData_In = GetStringFromStream(LRLineData);
                if (string.IsNullOrEmpty(TData_In)) TData_In = "";

                LeaveRequestLine obj = JsonConvert.DeserializeObject<LeaveRequestLine>(TData_In,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (obj != null)
                {
                    LRDetailsID = obj.LRDetailsID;
                    LeaveRequestID = obj.LeaveRequestID;                    
                    UserID = obj.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter pLRDetailsID = new DBParameter("@LRDetailsID", LRDetailsID);
                DBParameter pLRID = new DBParameter("@LRID", LeaveRequestID);                
                DBParameter pLoggedInUserID = new DBParameter("@LoggedInUserID", UserID);

                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(pLRDetailsID);
                dbParams.Add(pLRID);                
                dbParams.Add(pLoggedInUserID);                

                // Three parameters are always sent; if the procedure returns no table, Data stays
                // empty.
                ds = _DBHelper.ExecuteDataSet("DeleteLRLine", dbParams, CommandType.StoredProcedure);

                if (ds != null && ds.Tables.Count > 0)
                    data = DataTableToJSONWithJSONNet(ds.Tables[0]);

                objReturn.Data = data;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";

                objLogger.Info("DeleteLRLine executed for LRID: " + LeaveRequestID.ToString() + " - LRDetailsID: " + LRDetailsID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteLRLine Error for LRID:" + LeaveRequestID.ToString() + " - LRDetailsID: " + LRDetailsID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Reads leave balances for EmpUserID as requested by LoggedInUserID, optionally as of a
        /// date. The date comes from the request's LRDate member and is parsed day first.
        /// </summary>
        public System.IO.Stream GetLeaveBalances(System.IO.Stream userData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();

            string LoggedInEmpUserID = "";
            string EmployeeID = "";
            
            try
            {
                DateTime? AsOnDt = null;

                string userDetails = GetStringFromStream(userData);
                if (string.IsNullOrEmpty(userDetails)) userDetails = "{}";

                // The date converter is needed here because LRDate doubles as the as-on date for
                // the balance.
                LeaveRequest req = JsonConvert.DeserializeObject<LeaveRequest>(userDetails,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                if (req != null)
                {
                    EmployeeID = req.EmpUserID;
                    LoggedInEmpUserID = req.LoggedInUserID;
                    AsOnDt = req.LRDate;
                }

                DataSet ds = new DataSet();
                DBParameterCollection dbParams = new DBParameterCollection();
                dbParams.Add(new DBParameter("@EmpUserID", EmployeeID));
                dbParams.Add(new DBParameter("@LoggedInUserID", LoggedInEmpUserID));
                // @AsOnDate is added only when a date was sent; with none, the call carries two
                // parameters and the reference date is chosen by GetLeaveBalances.
                if (AsOnDt.HasValue)
                    dbParams.Add(new DBParameter("@AsOnDate", AsOnDt, DbType.DateTime));

                ds = _DBHelper.ExecuteDataSet("GetLeaveBalances", dbParams, CommandType.StoredProcedure);
                objReturn = GetReturnObject(ds);

                objLogger.Info("GetLeaveBalances executed by " + LoggedInEmpUserID + " for " + EmployeeID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetLeaveBalances Error by " + LoggedInEmpUserID + " for " + EmployeeID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            data = JsonConvert.SerializeObject(objReturn);
            return GetStreamFromString(data);
        }

        #endregion

        #region Reports
        /// <summary>
        /// Leave balance report as of a date. Unlike the other endpoints, the reply is not a
        /// serialized ReturnObject: it is the first table's JSON, an empty body when no table comes
        /// back, or the exception text on failure.
        /// </summary>
        public System.IO.Stream GetReportLeaveBalance(System.IO.Stream repData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                DateTime? AsOnDate = null;

                string repDetails = GetStringFromStream(repData);
                if (string.IsNullOrEmpty(repDetails)) repDetails = "{}";

                ReportFilters req = JsonConvert.DeserializeObject<ReportFilters>(repDetails,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                DataSet ds = new DataSet();
                // Only a body that deserializes to null, such as the JSON literal null, skips the
                // query; an empty body becomes {} and still runs it with default filters.
                if (req != null)
                {
                    AsOnDate = req.AsOnDt;
                    UserID = req.LoggedInUserID;

                    DBParameterCollection dbParams = new DBParameterCollection();

                    // AsOnDt is parsed day first and sent as @AsOnDate; when absent it goes out as
                    // null.
                    dbParams.Add(new DBParameter("@AsOnDate", AsOnDate, DbType.DateTime));
                    dbParams.Add(new DBParameter("@UserID", UserID));
                    
                    ds = _DBHelper.ExecuteDataSet("RptLeaveBalance", dbParams, CommandType.StoredProcedure);

                    // Only the first table is returned; a DataSet with no tables leaves the
                    // response empty.
                    if (ds != null && ds.Tables.Count > 0)
                    {
                        data = DataTableToJSONWithJSONNet(ds.Tables[0]);
                    }
                }
                objLogger.Info("RptLeaveBalance executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("RptLeaveBalance Error - " + UserID, ex);
                // The raw exception message becomes the whole response, unwrapped, so a client
                // cannot tell it from report JSON by a status field and must handle non-JSON text.
                data = ex.Message;
            }
            // The response leaves without serialization because data already holds either table
            // JSON or plain text.
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Leave report filtered by a start date, a leave status and the user; the reply follows
        /// the same bare-JSON-or-error-text shape as GetReportLeaveBalance.
        /// </summary>
        public System.IO.Stream GetReportLeaveReport(System.IO.Stream repData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                int LRStatus = 0;
                DateTime? FromDate = null;

                string repDetails = GetStringFromStream(repData);
                if (string.IsNullOrEmpty(repDetails)) repDetails = "{}";

                ReportFilters req = JsonConvert.DeserializeObject<ReportFilters>(repDetails,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                DataSet ds = new DataSet();
                if (req != null)
                {
                    FromDate = req.FromDt;
                    // LeaveStatus from the filters is sent as @LeaveStatusID; only FromDt is read,
                    // and no end date is sent.
                    LRStatus = req.LeaveStatus;
                    UserID = req.LoggedInUserID;

                    DBParameterCollection dbParams = new DBParameterCollection();

                    // A missing FromDt goes out as null with DbType.DateTime, leaving the
                    // open-ended case to RptLeaveReport.
                    dbParams.Add(new DBParameter("@FromDate", FromDate, DbType.DateTime));
                    dbParams.Add(new DBParameter("@LeaveStatusID", LRStatus));
                    dbParams.Add(new DBParameter("@UserID", UserID));
                    
                    ds = _DBHelper.ExecuteDataSet("RptLeaveReport", dbParams, CommandType.StoredProcedure);

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        data = DataTableToJSONWithJSONNet(ds.Tables[0]);
                    }
                }
                objLogger.Info("RptLeaveReport executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("RptLeaveReport Error - " + UserID, ex);
                data = ex.Message;
            }
            return GetStreamFromString(data);
        }

        /// <summary>
        /// Leave transaction report over a period from FromDt to ToDt for the requesting user,
        /// returning the first table's JSON or the exception text like the other reports.
        /// </summary>
        public System.IO.Stream GetReportLeaveTransReport(System.IO.Stream repData)
        {
            string data = "";
            ReturnObject objReturn = new ReturnObject();
            string UserID = "";

            try
            {
                DateTime? FromDate = null;
                DateTime? ToDate = null;

                string repDetails = GetStringFromStream(repData);
                if (string.IsNullOrEmpty(repDetails)) repDetails = "{}";

                ReportFilters req = JsonConvert.DeserializeObject<ReportFilters>(repDetails,
                                new JsonConverter[] { new IsoDateTimeConverter() { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture } });

                DataSet ds = new DataSet();
                if (req != null)
                {
                    FromDate = req.FromDt;
                    ToDate = req.ToDt;
                    UserID = req.LoggedInUserID;

                    DBParameterCollection dbParams = new DBParameterCollection();

                    dbParams.Add(new DBParameter("@FromDate", FromDate, DbType.DateTime));
                    // Both ends of the period are parsed day first and sent as DbType.DateTime;
                    // the method does not check that ToDate is not before FromDate.
                    dbParams.Add(new DBParameter("@ToDate", ToDate, DbType.DateTime));
                    dbParams.Add(new DBParameter("@UserID", UserID));
                    
                    ds = _DBHelper.ExecuteDataSet("RptLeavetransactions", dbParams, CommandType.StoredProcedure);

                    if (ds != null && ds.Tables.Count > 0)
                    {
                        data = DataTableToJSONWithJSONNet(ds.Tables[0]);
                    }
                }
                objLogger.Info("RptLeavetransactions executed - " + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("RptLeavetransactions Error - " + UserID, ex);
                // On failure the response body is the exception message alone, with no status
                // marker to separate it from report data.
                data = ex.Message;
            }
            return GetStreamFromString(data);
        }
        #endregion
    }
}
