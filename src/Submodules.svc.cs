/*
 * Provides read, save and delete operations for submodules: each service method reads a JSON body
 * from a stream, takes integer IDs or a name from a deserialized SubModule, and runs one stored
 * procedure through the instance's DBHelper. Get and save build the response with GetReturnObject,
 * while delete writes the first result table's JSON into Data itself with Status 0. Every method
 * catches its own exceptions and still returns a serialized ReturnObject, marked with Status -1
 * and the exception message on failure.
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
    public class Submodules : CSPAPIBaseClass, ISubmodules
    {
        /// <summary>
        /// Created once per instance in the constructor and used by every operation.
        /// </summary>
        private DBHelper _DBHelper = null;
        public Submodules()
        {
            // Sets the base-class logger so entries are tagged with this type.
            objLogger = log4net.LogManager.GetLogger(typeof(Submodules));
            // Needs a "sqlCon" connection string in configuration; the provider name selects SQL
            // Server.
            _DBHelper = new DBHelper(System.Configuration.ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        public Stream GetSubModules(Stream id)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int SubModuleID = 0;

                string jsondetails = GetStringFromStream(id);
                // An empty body becomes "{}" so it still parses as an object and the procedure
                // runs.
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                SubModule objSubModule = Newtonsoft.Json.JsonConvert.DeserializeObject<SubModule>(jsondetails);
                if (objSubModule != null)
                {
                    SubModuleID = objSubModule.SubModuleID;
                }


                DataSet ds = new DataSet();

                DBParameter pID = new DBParameter("@SubModID", SubModuleID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pID);

                ds = _DBHelper.ExecuteDataSet("GetSubModules", insparas,
                      CommandType.StoredProcedure);

                // GetReturnObject builds the response from the returned DataSet.
                objReturn = GetReturnObject(ds);

                objLogger.Info("GetSubModules executed.");
            }
            catch (Exception ex)
            {
                // Any failure ends here; the response still goes out, with empty Data, Status -1
                // and the exception message.
                objLogger.Error("GetSubModules Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        /// <summary>
        /// Sends the submodule ID, its name and the parent module ID to SaveSubModule; the
        /// procedure decides how the ID is used.
        /// </summary>
        public Stream SaveSubModule(Stream SubModuleData)
        {
            string returnData = "";
            // Declared outside the try so the catch block can log the name.
            string SubModuleName = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                int SubModuleID = 0;
                int ModuleID = 0;

                string jsondetails = GetStringFromStream(SubModuleData);
                // An empty body stays empty here instead of becoming "{}".
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                SubModule objSubModule = Newtonsoft.Json.JsonConvert.DeserializeObject<SubModule>(jsondetails);
                // With no deserialized object, the call goes out with 0, an empty name and 0.
                if (objSubModule != null)
                {
                    SubModuleID = objSubModule.SubModuleID;
                    SubModuleName = objSubModule.SubModuleName;
                    ModuleID = objSubModule.ModuleID;
                }


                DataSet ds = new DataSet();

                DBParameter pSubModuleID = new DBParameter("@SubModID", SubModuleID);
                DBParameter pSubModuleName = new DBParameter("@SubModName", SubModuleName);
                DBParameter pModuleID = new DBParameter("@ModID", ModuleID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pSubModuleID);
                insparas.Add(pSubModuleName);
                insparas.Add(pModuleID);

                ds = _DBHelper.ExecuteDataSet("SaveSubModule", insparas,
                      CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);
                objLogger.Info("SaveSubModule executed for: " + SubModuleName);

            }
            catch (Exception ex)
            {
                objLogger.Error("SaveSubModule Error for:" + SubModuleName, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }
            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);

        }

        /// <summary>
        /// Deletes by submodule ID and returns the first result table as JSON text in Data, with
        /// Status 0.
        /// </summary>
        public Stream DeleteSubModule(Stream SubModuleIDData)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();
            // Declared before the try so the error log can name the ID.
            int SubModuleID = 0;
            try
            {

                string jsondetails = GetStringFromStream(SubModuleIDData);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                SubModule objSubModule = Newtonsoft.Json.JsonConvert.DeserializeObject<SubModule>(jsondetails);
                if (objSubModule != null)
                {
                    SubModuleID = objSubModule.SubModuleID;
                }


                DataSet ds = new DataSet();


                DBParameter pSubModuleID = new DBParameter("@SubModID", SubModuleID);



                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pSubModuleID);

                ds = _DBHelper.ExecuteDataSet("DeleteSubModule", insparas,
                      CommandType.StoredProcedure);
                // A null DataSet or one with no tables leaves Data empty while Status is still 0.
                if (ds != null && ds.Tables.Count > 0)
                    returnData = DataTableToJSONWithJSONNet(ds.Tables[0]);
                objReturn.Data = returnData;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";
                objLogger.Info("DeleteSubModule executed for ID: " + SubModuleID.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteSubModule Error for ID: " + SubModuleID.ToString(), ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // Serialized outside the try so success and failure share one response path.
            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

    }
}
