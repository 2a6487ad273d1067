/*
 * Maintains expense types through three stream-based service methods: lookup, save and delete.
 * Each method turns the request body into an ExpenseType, copies its fields into named
 * stored-procedure parameters and runs the procedure through DBHelper. It then serializes a
 * ReturnObject back to the caller as a UTF-8 stream. Lookup and save rely on GetReturnObject,
 * which reads Status and ErrMsg from a second result table. Delete reports Status 0 whenever the
 * call does not throw. Any exception, from parsing or from the database, is caught and returned as
 * Status -1 with the exception message.
 */
using log4net.Repository.Hierarchy;
using LFSDAL4NET;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;

namespace GalvaTia
{
    public class ExpenseTypes : CSPAPIBaseClass, IExpenseTypes
    {
        /// <summary>
        /// Built per instance in the constructor; a missing "sqlCon" connection string makes
        /// construction throw.
        /// </summary>
        DBHelper _DBHelper = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExpenseTypes"/> class.
        /// </summary>
        public ExpenseTypes()
        {
            // The logger is fetched after the base constructor has set the file and database
            // appender thresholds.
            objLogger = log4net.LogManager.GetLogger(typeof(ExpenseTypes));
            _DBHelper = new DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        /// <summary>
        /// Gets the expense type master.
        /// </summary>
        /// <param name="ETData">The et data.</param>
        /// <returns></returns>
        public System.IO.Stream GetExpenseTypeMaster(System.IO.Stream ETData)
        {
            string JSON = "";
            ReturnObject obj = new ReturnObject();
            string LoggedInUserID = "";
            string ExpenseTypeCode = "";

            try
            {
                string msg = GetStringFromStream(ETData);

                if (String.IsNullOrEmpty(msg))
                {
                    // Substituting "{}" for an empty body yields an ExpenseType object, so the
                    // lookup runs with that object's code.
                    msg = "{}";
                }

                ExpenseType ETDetails = JsonConvert.DeserializeObject<ExpenseType>(msg);

                if (ETDetails != null)
                {
                    ExpenseTypeCode = ETDetails.ExpenseTypeCode;
                }
                
                DataSet ds = new DataSet();

                DBParameter ExpenseTypeCodePara = new DBParameter("@ExpenseTypeCode", ExpenseTypeCode);

                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(ExpenseTypeCodePara);

                // GetExpenseTypeMaster must return its rows first and a Status/ErrMsg row second;
                // otherwise the client receives Status -111.
                ds = _DBHelper.ExecuteDataSet("GetExpenseTypeMaster", paraColl, CommandType.StoredProcedure);
                obj = GetReturnObject(ds);
                

                objLogger.Info("GetExpenseTypeMaster executed - " + LoggedInUserID);
            }
            catch (Exception ex)
            {

                objLogger.Error("GetExpenseTypeMaster Error - " + LoggedInUserID, ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }

            // Data already holds table JSON, which is serialized again as a string, so the client
            // parses it a second time.
            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }

        /// <summary>
        /// Saves the type of the expense.
        /// </summary>
        /// <param name="ETData">The et data.</param>
        /// <returns></returns>
        public System.IO.Stream SaveExpenseType(System.IO.Stream ETData)
        {
            string JSON = "";
            // UserID, Code and RecMode are declared outside the try block so the catch handler can
            // log which code and user failed.
            string UserID = "";
            string Code = "";
            string RecMode = "";
            ReturnObject obj = new ReturnObject();

            try
            {
                string Desc = "";
                string Category = "";
                int sortOrder = 0;

                string msg = GetStringFromStream(ETData);

                if (String.IsNullOrEmpty(msg))
                {
                    // Unlike the lookup, an empty body stays empty here. If no object results, the
                    // empty strings and sort order 0 declared above are sent.
                    msg = "";
                }

                ExpenseType ExpTypeDetails = JsonConvert.DeserializeObject<ExpenseType>(msg);

                if (ExpTypeDetails != null)
                {
                    RecMode = ExpTypeDetails.RecMode;
                    Code = ExpTypeDetails.ExpenseTypeCode;
                    Desc = ExpTypeDetails.ExpenseTypeDesc;
                    Category = ExpTypeDetails.ExpenseTypeCategory;
                    UserID = ExpTypeDetails.LoggedInUserID;
                    sortOrder = ExpTypeDetails.SortOrder;
                }
                
                DataSet ds = new DataSet();
                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(new DBParameter("@RecMode", RecMode));
                paraColl.Add(new DBParameter("@ExpenseTypeCode", Code));
                paraColl.Add(new DBParameter("@ExpenseTypeDesc", Desc));
                paraColl.Add(new DBParameter("@ExpenseTypeCategory", Category));
                paraColl.Add(new DBParameter("@LoggedInUserID", UserID));
                // SortOrder is passed with an explicit Int32 type, unlike the string parameters
                // above it.
                paraColl.Add(new DBParameter("@SortOrder", sortOrder,DbType.Int32));

                ds = _DBHelper.ExecuteDataSet("SaveExpenseType", paraColl, CommandType.StoredProcedure);
                // The save result follows the same status-table rules as the lookup, so the
                // procedure must also return a status row as its second table.
                obj = GetReturnObject(ds);

                objLogger.Info("SaveExpenseType executed for: " + Code + " by: " + UserID);
            }
            catch (Exception ex)
            {
               objLogger.Error("SaveExpenseType Error for: " + Code + " by:" + UserID, ex);
               obj.Data = "";
               obj.Status = -1;
               obj.ErrMsg = ex.Message;
            }

            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }
        
        /// <summary>
        /// Deletes the type of the expense.
        /// </summary>
        /// <param name="ETData">The et data.</param>
        /// <returns></returns>
        public System.IO.Stream DeleteExpenseType(System.IO.Stream ETData)
        {
            string JSON = "";
            ReturnObject obj = new ReturnObject();
            string ExpenseTypeCode = "";
            string LoggedInUserID = "";

            try
            {
                string msg = GetStringFromStream(ETData);

                if (String.IsNullOrEmpty(msg))
                {
                    msg = "";
                }

                ExpenseType ETDetails = JsonConvert.DeserializeObject<ExpenseType>(msg);

                if (ETDetails != null)
                {
                    ExpenseTypeCode = ETDetails.ExpenseTypeCode;
                    // Unlike the currency and department deletes, this delete reads the user ID
                    // too. The procedure receives the requesting user, and the log lines name
                    // them.
                    LoggedInUserID = ETDetails.LoggedInUserID;
                }

                DataSet ds = new DataSet();

                DBParameter ExpenseTypeCodePara = new DBParameter("@ExpenseTypeCode", ExpenseTypeCode);
                DBParameter UserIDPara = new DBParameter("@LoggedInUserID", LoggedInUserID);

                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(ExpenseTypeCodePara);
                paraColl.Add(UserIDPara);

                ds = _DBHelper.ExecuteDataSet("DeleteExpenseType", paraColl, CommandType.StoredProcedure);

                // Only the first result table becomes Data; no status table is read for deletes.
                if (ds != null && ds.Tables.Count > 0)
                    JSON = DataTableToJSONWithJSONNet(ds.Tables[0]);

                obj.Data = JSON;
                // Success is set here rather than taken from the procedure, so any delete that
                // does not throw reports Status 0.
                obj.Status = 0;
                obj.ErrMsg = "";

                objLogger.Info("DeleteExpenseType executed for Code:  " + ExpenseTypeCode + " by: " + LoggedInUserID);
            }
            catch (Exception ex)
            {
                // The code and user are logged as far as they were read before the failure; both
                // stay empty if deserialization itself threw.
                objLogger.Error("DeleteExpenseType Error for Code: " + ExpenseTypeCode + " by: " + LoggedInUserID, ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }

            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }
    }
}
