/*
 * Handles three module operations: listing, saving and deleting. Each reads a JSON request body
 * from a stream and deserializes it into a Module. It passes the module ID, and for saving also
 * the name, as parameters to a stored procedure of the same name through the shared DBHelper. It
 * then writes a JSON-serialized ReturnObject back as a stream. The logger and DBHelper are created
 * once per instance in the constructor and reused by every call. Exceptions raised while parsing
 * or querying are caught, logged and turned into a ReturnObject with Status -1, so callers get an
 * error envelope instead of an exception.
 */
using System;
using System.Configuration;
using LFSDAL4NET;
using System.Data;
using Newtonsoft.Json;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.ServiceModel.Activation;
using System.Net.Mail;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;

namespace GalvaTia
{
    /// <summary>
    /// The logger field and the stream, JSON and result helpers called below come from
    /// CSPAPIBaseClass, since this class declares none of them. Each public method answers one
    /// IModules operation with the same read, call procedure, wrap, serialize sequence.
    /// </summary>
    public class Modules : CSPAPIBaseClass, IModules
    {

        #region Constructor Functions

        /// <summary>
        /// Built once in the constructor and shared by all three operations. Every query in this
        /// class goes through it as a stored procedure call.
        /// </summary>
        private LFSDAL4NET.DBHelper _DBHelper = null;

        public Modules()
        {
            // Assigns the inherited logger so entries written by these operations are tagged with
            // this class.
            objLogger = log4net.LogManager.GetLogger(typeof(Modules));
            // Requires a connection string named sqlCon in the application config. If that entry
            // is absent the indexer returns null, and reading ConnectionString throws, so the
            // instance is never built. The provider name selects the SQL Server client.
            _DBHelper = new LFSDAL4NET.DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        #endregion

        /// <summary>
        /// Sends the request's ModuleID to the GetModules procedure and returns whatever result
        /// GetReturnObject builds from it, wrapped in the JSON envelope.
        /// </summary>
        public Stream GetModules(Stream id)
        {
            string outStr = "";
            ReturnObject ret = new ReturnObject();

            try
            {
                // Stays 0 when deserialization yields null, as for a literal null body, so the
                // procedure still receives a value.
                int ModID = 0;
                string ModStr = GetStringFromStream(id);
                // Replacing an empty body with {} makes it deserialize to a Module rather than
                // null, so an empty request sends that Module's default ModuleID.
                if (string.IsNullOrEmpty(ModStr))
                    ModStr = "{}";

                Module md = JsonConvert.DeserializeObject<Module>(ModStr);
                if (md != null)
                {
                    ModID = md.ModuleID;
                }

                //Create parameteres and call stored procedure.
                DataSet ds = new DataSet();

                DBParameter ModIDParam = new DBParameter("@ModID", ModID);
                DBParameterCollection ParamCol = new DBParameterCollection();

                ParamCol.Add(ModIDParam);
                // Runs as a stored procedure, so the name must match a procedure in the sqlCon
                // database that takes @ModID.
                ds = _DBHelper.ExecuteDataSet("GetModules", ParamCol, CommandType.StoredProcedure);

                // Replaces the empty ReturnObject made at the top with the envelope built from the
                // returned tables.
                ret = GetReturnObject(ds);

                objLogger.Info("GetModules executed.");
            }
            catch (Exception ex)
            {
                // Only the message reaches the caller in ErrMsg; the full exception goes to the
                // log.
                objLogger.Error("GetModules Error", ex);
                ret.Data = "";
                ret.Status = -1;
                ret.ErrMsg = ex.Message;
            }
            // Sits outside the try, so success and failure both end here with one serialized
            // envelope.
            outStr = JsonConvert.SerializeObject(ret);
            return GetStreamFromString(outStr);
        }

        /// <summary>
        /// Sends ModuleID and ModuleName from the request to the SaveModule procedure and returns
        /// its result in the same envelope shape as GetModules.
        /// </summary>
        public Stream SaveModule(Stream ModuleData)
        {
            string outStr = "";
            ReturnObject ret = new ReturnObject();
            // Declared before the try so the error log can report it; it is still 0 if the failure
            // happened before the body was parsed.
            int ModuleID = 0;
            try
            {
                string ModuleName = "";

                string ModuleStr = GetStringFromStream(ModuleData);
                // Turns a null read into an empty string, which Json.NET deserializes to null
                // instead of throwing on a null argument. Unlike GetModules, the empty body is not
                // replaced by {}.
                if (string.IsNullOrEmpty(ModuleStr))
                    ModuleStr = "";

                Module module = JsonConvert.DeserializeObject<Module>(ModuleStr);

                // With a null Module both parameters keep their defaults: ID 0 and an empty name.
                if (module != null)
                {
                    ModuleID = module.ModuleID;
                    ModuleName = module.ModuleName;
                }

                //Create parameteres and call stored procedure.
                DataSet ds = new DataSet();

                DBParameter ModIDParam = new DBParameter("@ModID", ModuleID);
                DBParameter ModuleNameParam = new DBParameter("@ModName", ModuleName);

                DBParameterCollection ParamCol = new DBParameterCollection();
                ParamCol.Add(ModIDParam);
                ParamCol.Add(ModuleNameParam);

                ds = _DBHelper.ExecuteDataSet("SaveModule", ParamCol, CommandType.StoredProcedure);

                ret = GetReturnObject(ds);

                // The logged ID is the one taken from the request body.
                objLogger.Info("SaveModule executed for ID: " + ModuleID.ToString()); 
            }
            catch (Exception ex)
            {
                objLogger.Error("SaveModule Error for ID: " + ModuleID.ToString(), ex);
                ret.Data = "";
                ret.Status = -1;
                ret.ErrMsg = ex.Message;
            }

            outStr = JsonConvert.SerializeObject(ret);
            return GetStreamFromString(outStr);
        }

        /// <summary>
        /// Sends the request's ModuleID to the DeleteModule procedure. Unlike the other two
        /// operations it builds the envelope itself instead of calling GetReturnObject.
        /// </summary>
        public Stream DeleteModule(Stream ModuleIDData)
        {
            string outStr = "";
            ReturnObject ret = new ReturnObject();
            int ModuleID = 0;
            try
            {
                string ModuleIdStr = GetStringFromStream(ModuleIDData);
                // Same null-to-empty guard as SaveModule, so an absent body yields a null Module
                // and ID 0.
                if (string.IsNullOrEmpty(ModuleIdStr))
                    ModuleIdStr = "";

                Module module = JsonConvert.DeserializeObject<Module>(ModuleIdStr);
                if (module != null)
                {
                    ModuleID = module.ModuleID;
                }

                //Create parameteres and call stored procedure.
                DataSet ds = new DataSet();

                DBParameter ModIDParam = new DBParameter("@ModID", ModuleID);
                DBParameterCollection ParamCol = new DBParameterCollection();

                ParamCol.Add(ModIDParam);
                ds = _DBHelper.ExecuteDataSet("DeleteModule", ParamCol, CommandType.StoredProcedure);

                // Only the first table is converted. With no tables outStr keeps its empty start
                // value, so Data is an empty string while Status is still 0.
                if (ds != null && ds.Tables.Count > 0)
                    outStr = DataTableToJSONWithJSONNet(ds.Tables[0]);

                ret.Data = outStr;
                // Set to 0 for every run that gets past the procedure call, whatever rows it
                // returned.
                ret.Status = 0;
                ret.ErrMsg = "";

                objLogger.Info("DeleteModule executed for ID: " + ModuleID.ToString()); 
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteModule Error for ID:" + ModuleID.ToString(), ex);
                ret.Data = "";
                ret.Status = -1;
                ret.ErrMsg = ex.Message;
            }

            // Reuses outStr: the table JSON already sits inside ret.Data, so overwriting the
            // variable with the envelope loses nothing.
            outStr = JsonConvert.SerializeObject(ret);
            return GetStreamFromString(outStr);
        }
    }
}
