/*
 * Exposes product read, save and delete operations as service methods that each take a JSON
 * request body as a stream, pull the needed fields from a deserialized Product, and run one SQL
 * Server stored procedure through a DBHelper built per instance from the "sqlCon" connection
 * string. Each method wraps its work in a try block. On success or failure alike, it serializes a
 * ReturnObject to JSON and returns it as a stream. A failure is marked with Status -1 and the
 * exception message in ErrMsg.
 */
using System;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.IO;
using LFSDAL4NET;

namespace GalvaTia
{
    /// <summary>
    /// Required compatibility means the host must run with ASP.NET compatibility enabled, or the
    /// service will not activate.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Required)]
    public class Products : CSPAPIBaseClass, IProducts
    {
        /// <summary>
        /// Created once per service instance in the constructor and shared by every operation to
        /// run stored procedures.
        /// </summary>
        private DBHelper _DBHelper = null;
        public Products()
        {
            // The logger field lives in the base class; it is set here so log entries carry this
            // type's name.
            objLogger = log4net.LogManager.GetLogger(typeof(Products));
            // Needs a "sqlCon" entry among the configured connection strings; the provider name
            // makes DBHelper talk to SQL Server.
            _DBHelper = new DBHelper(System.Configuration.ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        public Stream GetProducts(Stream id)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                // Stays 0 only when deserialization yields no object.
                int ProductID = 0;

                string jsondetails = GetStringFromStream(id);
                // An empty body becomes "{}", so it parses as an object with no fields set from
                // JSON and the procedure still runs.
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                Product objProd = Newtonsoft.Json.JsonConvert.DeserializeObject<Product>(jsondetails);
                if (objProd != null)
                {
                    ProductID = objProd.ProductID;
                }


                DataSet ds = new DataSet();

                DBParameter pID = new DBParameter("@ProdID", ProductID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pID);

                ds = _DBHelper.ExecuteDataSet("GetProducts", insparas,
                      CommandType.StoredProcedure);

                // GetReturnObject builds the response from the whole DataSet the procedure
                // returned.
                objReturn = GetReturnObject(ds);

                objLogger.Info("GetProducts executed.");
            }
            catch (Exception ex)
            {
                // Any failure in reading, parsing or the database call ends here; the response
                // still goes out, with empty Data, Status -1 and the exception message.
                objLogger.Error("GetProducts Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // Serialization sits outside the try, so the success and failure paths produce the
            // same JSON shape.
            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        /// <summary>
        /// Sends ID, name and dimension code to SaveProduct; the ID is passed as given, so whether
        /// a row is added or changed is up to the procedure.
        /// </summary>
        public Stream SaveProduct(Stream ProductData)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();

            // Declared outside the try so the catch block can include the name in its log entry.
            string ProductName = "";
            string NAVProductDimCode = "";
            try
            {
                int ProductID = 0;

                string jsondetails = GetStringFromStream(ProductData);
                // Unlike GetProducts, an empty body stays empty here instead of becoming "{}".
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                Product objProduct = Newtonsoft.Json.JsonConvert.DeserializeObject<Product>(jsondetails);
                // With no deserialized object, the parameters go out as 0 and empty strings.
                if (objProduct != null)
                {
                    ProductID = objProduct.ProductID;
                    ProductName = objProduct.ProductName;
                    NAVProductDimCode = objProduct.NAVProductDimCode;
                }


                DataSet ds = new DataSet();

                DBParameter pProdID = new DBParameter("@ProdID", ProductID);
                DBParameter pName = new DBParameter("@ProdName", ProductName);
                DBParameter pNAVProdDimCode = new DBParameter("@NAVProdDimCode", NAVProductDimCode);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pProdID);
                insparas.Add(pName);
                insparas.Add(pNAVProdDimCode);

                ds = _DBHelper.ExecuteDataSet("SaveProduct", insparas,
                      CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);
                objLogger.Info("SaveProduct executed for: " + ProductName);

            }
            catch (Exception ex)
            {
                objLogger.Error("SaveProduct Error for:" + ProductName, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);

        }

        /// <summary>
        /// Returns the first result table of DeleteProduct as JSON text in Data, setting Status
        /// itself instead of going through GetReturnObject.
        /// </summary>
        public Stream DeleteProduct(Stream ProductIDData)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();
            // Declared before the try so the error log can name the ID.
            int ProductID = 0;
            try
            {

                string jsondetails = GetStringFromStream(ProductIDData);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                Product objProduct = Newtonsoft.Json.JsonConvert.DeserializeObject<Product>(jsondetails);
                if (objProduct != null)
                {
                    ProductID = objProduct.ProductID;
                }


                DataSet ds = new DataSet();


                DBParameter pProdID = new DBParameter("@ProdID", ProductID);



                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pProdID);

                ds = _DBHelper.ExecuteDataSet("DeleteProduct", insparas,
                      CommandType.StoredProcedure);
                // A null DataSet or one with no tables leaves Data as an empty string while Status
                // is still 0.
                if (ds != null && ds.Tables.Count > 0)
                    returnData = DataTableToJSONWithJSONNet(ds.Tables[0]);
                objReturn.Data = returnData;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";
                objLogger.Info("DeleteProduct executed for ID: " + ProductID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteProduct Error for ID:" + ProductID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

    }
}
