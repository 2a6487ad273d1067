/*
 * Serves the currency master through three stream-in, stream-out methods. Each method reads a JSON
 * Currency from the request body and copies the fields it needs into named parameters. It then
 * runs one stored procedure through the shared DBHelper and wraps the resulting DataSet in a
 * ReturnObject. That object is serialized and returned as a UTF-8 stream on success and on failure
 * alike, so an error reaches the client as Status -1 with the exception message rather than as a
 * thrown fault. Lookup and save take their status from the procedure's result, while delete sets
 * success itself.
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
    public class Currencies : CSPAPIBaseClass, ICurrencies
    {
        /// <summary>
        /// Built once per service instance from the "sqlCon" connection string; if that entry is
        /// missing, constructing the service throws.
        /// </summary>
        DBHelper _DBHelper = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="Currencies"/> class.
        /// </summary>
        public Currencies()
        {
            // By the time this logger is fetched, the base constructor has already loaded the
            // log4net settings and set the appender thresholds.
            objLogger = log4net.LogManager.GetLogger(typeof(Currencies));
            _DBHelper = new DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        /// <summary>
        /// Gets the currencies.
        /// </summary>
        /// <param name="CurrData">The curr data.</param>
        /// <returns></returns>
        public System.IO.Stream GetCurrencies(System.IO.Stream CurrData)
        {
            string JSON = "";
            ReturnObject obj = new ReturnObject();
            string LoggedInUserID = "";
            string CurrencyCode = "";

            try
            {
                string msg = GetStringFromStream(CurrData);

                // Replacing an empty body with "{}" makes deserialization produce a Currency
                // object rather than nothing, so the lookup still runs with whatever code that
                // object holds.
                if (String.IsNullOrEmpty(msg))
                {
                    msg = "{}";
                }

                Currency currDetails = JsonConvert.DeserializeObject<Currency>(msg);

                if (currDetails != null)
                {
                    CurrencyCode = currDetails.CurrencyCode;
                }
                
                DataSet ds = new DataSet();

                DBParameter CurrencyCodePara = new DBParameter("@CurrencyCode", CurrencyCode);

                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(CurrencyCodePara);

                // The procedure must return its data first and a Status/ErrMsg row second, because
                // GetReturnObject reads the result in that order.
                ds = _DBHelper.ExecuteDataSet("GetCurrencyMaster", paraColl, CommandType.StoredProcedure);

                obj = GetReturnObject(ds);

                
                objLogger.Info("GetCurrencyMaster executed - " + LoggedInUserID);
            }
            catch (Exception ex)
            {

                objLogger.Error("GetCurrencyMaster Error - " + LoggedInUserID, ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }

            // Data already holds a JSON string, so it is serialized again as a quoted string
            // inside the outer object. Clients must parse it a second time to reach the rows.
            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }

        /// <summary>
        /// Saves the currency.
        /// </summary>
        /// <param name="CurrData">The curr data.</param>
        /// <returns></returns>
        public System.IO.Stream SaveCurrency(System.IO.Stream CurrData)
        {
            string JSON = "";
            // Code, UserID and RecMode are declared before the try block so the catch handler can
            // put the code and user into its error log.
            string UserID = "";
            string Code = "";
            string RecMode = "";

            ReturnObject obj = new ReturnObject();

            try
            {
                string Desc = "";
                int ApproxPayInDays = 0;
                decimal RatePerKM = 0, RatePerKMBike = 0, LunchPerPerson = 0, SnacksPerPerson = 0, DinnerPerPerson = 0;
                decimal MinAmtForOtherRemarksReqd = 0;
                
                string msg = GetStringFromStream(CurrData);

                if (String.IsNullOrEmpty(msg))
                {
                    msg = "";
                }

                // Malformed JSON throws here and ends in the catch block with Status -1. If the
                // body yields no object, every field below keeps the default declared above.
                Currency currDetails = JsonConvert.DeserializeObject<Currency>(msg);

                if (currDetails != null)
                {
                    RecMode = currDetails.RecMode;
                    Code = currDetails.CurrencyCode;
                    Desc = currDetails.CurrencyDesc;
                    ApproxPayInDays = currDetails.ApproxPayInDays;
                    RatePerKM = currDetails.RatePerKM;
                    RatePerKMBike = currDetails.RatePerKMBike;
                    LunchPerPerson = currDetails.LunchPerPerson;
                    SnacksPerPerson = currDetails.SnacksPerPerson;
                    DinnerPerPerson = currDetails.DinnerPerPerson;
                    UserID = currDetails.LoggedInUserID;
                    MinAmtForOtherRemarksReqd = currDetails.MinAmtForOtherRemarksReqd;
                }
                
                DataSet ds = new DataSet();
                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(new DBParameter("@RecMode", RecMode));
                paraColl.Add(new DBParameter("@CurrencyCode", Code));
                paraColl.Add(new DBParameter("@CurrencyDesc", Desc));
                // The procedure parameter is named ApproxPaymentInDays even though the request
                // property is ApproxPayInDays. The name here has to match the procedure's
                // declaration, not the JSON.
                paraColl.Add(new DBParameter("@ApproxPaymentInDays", ApproxPayInDays));
                paraColl.Add(new DBParameter("@RatePerKM", RatePerKM,DbType.Decimal));
                paraColl.Add(new DBParameter("@RatePerKMBike", RatePerKMBike, DbType.Decimal));
                paraColl.Add(new DBParameter("@LunchPerPerson", LunchPerPerson, DbType.Decimal));
                paraColl.Add(new DBParameter("@SnacksPerPerson", SnacksPerPerson, DbType.Decimal));
                paraColl.Add(new DBParameter("@DinnerPerPerson", DinnerPerPerson, DbType.Decimal));
                paraColl.Add(new DBParameter("@LoggedInUserID", UserID));
                paraColl.Add(new DBParameter("@MinAmtForOtherRemarksReqd", MinAmtForOtherRemarksReqd));

                // SaveCurrency goes through GetReturnObject, so it must return its status row as a
                // second table; otherwise the client sees Status -111.
                ds = _DBHelper.ExecuteDataSet("SaveCurrency", paraColl, CommandType.StoredProcedure);
                obj = GetReturnObject(ds);
                

                // The log entry names the code and the user taken from the request body.
                objLogger.Info("SaveCurrency executed for: " + Code + " by: " + UserID);
            }
            catch (Exception ex)
            {

                objLogger.Error("SaveCurrency Error for: " + Code + " by:" + UserID, ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }
            
            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }
        

        /// <summary>
        /// Deletes the currency.
        /// </summary>
        /// <param name="CurrData">The curr data.</param>
        /// <returns></returns>
        public System.IO.Stream DeleteCurrency(System.IO.Stream CurrData)
        {
            string JSON = "";
            ReturnObject obj = new ReturnObject();
            string CurrencyCode = "";
            string LoggedInUserID = "";

            try
            {
                string msg = GetStringFromStream(CurrData);

                if (String.IsNullOrEmpty(msg))
                {
                    msg = "";
                }

                // An empty body stays empty here, unlike in GetCurrencies. If no object results,
                // an empty code is sent to the procedure.
                Currency currdetails = JsonConvert.DeserializeObject<Currency>(msg);

                if (currdetails != null)
                {
                    CurrencyCode = currdetails.CurrencyCode;
                }

                DataSet ds = new DataSet();

                DBParameter CurrencyCodePara = new DBParameter("@CurrencyCode", CurrencyCode);

                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(CurrencyCodePara);

                ds = _DBHelper.ExecuteDataSet("DeleteCurrency", paraColl, CommandType.StoredProcedure);

                // Only the first result table is kept as Data; no status table is read.
                if (ds != null && ds.Tables.Count > 0)
                    JSON = DataTableToJSONWithJSONNet(ds.Tables[0]);

                obj.Data = JSON;
                // Success is reported whenever the procedure call does not throw, whatever rows it
                // returns.
                obj.Status = 0;
                obj.ErrMsg = "";

                objLogger.Info("DeleteCurrency executed for Code:  " + CurrencyCode + " by: " + LoggedInUserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteCurrency Error for Code: " + CurrencyCode + " by: " + LoggedInUserID, ex);
                obj.Data = "";
                // Status -1 distinguishes exceptions raised in this method from the -111 that
                // GetReturnObject uses when the status table is missing.
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }

            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }

       
    }
}
