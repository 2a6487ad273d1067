/*
 * Handles department records through three service methods. Each method reads a JSON Department
 * from the request stream and passes its ID (and, for a save, its name) to a stored procedure. It
 * then returns a serialized ReturnObject as a stream. Lookup and save take Status and ErrMsg from
 * the procedure's second result table through GetReturnObject, while delete reports Status 0 on
 * any call that does not throw. Every exception, including malformed JSON, is caught and returned
 * as Status -1 with its message.
 */
using LFSDAL4NET;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Web;

namespace GalvaTia
{
    public class Departments : CSPAPIBaseClass,IDepartments
    {
        /// <summary>
        /// Created per instance in the constructor from the "sqlCon" connection string and used by
        /// every method.
        /// </summary>
        DBHelper _DBHelper = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="Departments"/> class.
        /// </summary>
        public Departments()
        {
             // The base constructor has already set the appender thresholds before this logger is
             // fetched.
             objLogger = log4net.LogManager.GetLogger(typeof(Departments));
            _DBHelper = new DBHelper(ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        /// <summary>
        /// Gets the deparments.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns></returns>
        public System.IO.Stream GetDepartments(System.IO.Stream id)
        {

            string JSON="";
            ReturnObject obj = new ReturnObject();
            try
            {
                int departmentID = 0;

                string msg = GetStringFromStream(id);
                
                if (String.IsNullOrEmpty(msg))
                {
                    // An empty body becomes "{}", so the lookup still runs, with DepartmentID at
                    // whatever value a new Department carries.
                    msg = "{}";
                }

                Department department = JsonConvert.DeserializeObject<Department>(msg);

                if (department != null)
                {
                    departmentID = department.DepartmentID;
                }
               
                DataSet ds = new DataSet();

                // The lookup procedure takes "@id", while the save and delete procedures take
                // "@DepID"; each name must match its own procedure.
                DBParameter DepartmentIDPara = new DBParameter("@id", departmentID);
               
                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(DepartmentIDPara);

                ds = _DBHelper.ExecuteDataSet("GetDepartments", paraColl, CommandType.StoredProcedure);

                // GetDepartments must return its rows first and a Status/ErrMsg row second, or the
                // client receives Status -111.
                obj=GetReturnObject(ds);
                
                objLogger.Info("GetDepartments executed.");
            }
            catch (Exception ex)
            {

                objLogger.Error("GetDepartments Error", ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }

            // The table JSON in Data is serialized again as a string, so the client parses the
            // response twice to reach the rows.
            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }

        /// <summary>
        /// Saves the department.
        /// </summary>
        /// <param name="departmentData">The department data.</param>
        public System.IO.Stream SaveDepartment(System.IO.Stream departmentData)
        {
            string JSON = "";
            ReturnObject obj = new ReturnObject();

            try
            {
                int id = 0;
                string name = "";

                string msg = GetStringFromStream(departmentData);

                if (String.IsNullOrEmpty(msg))
                {
                    // Unlike GetDepartments, an empty body stays empty here. If deserialization
                    // then yields no object, the ID 0 and empty name declared above are sent.
                    msg = "";
                }

                Department department = JsonConvert.DeserializeObject<Department>(msg);

                if (department != null)
                {
                    id = department.DepartmentID;
                    name = department.DepartmentName;
                }

                DataSet ds = new DataSet();

                DBParameter DepartmentIDPara = new DBParameter("@DepID", id);
                DBParameter DepartmentNamePara = new DBParameter("@DepName", name);

                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(DepartmentIDPara);
                paraColl.Add(DepartmentNamePara);

                ds = _DBHelper.ExecuteDataSet("SaveDepartment", paraColl, CommandType.StoredProcedure);
                // The save result goes through the same status-table rules as the lookup.
                obj = GetReturnObject(ds);
                
                objLogger.Info("SaveDepartment executed.");
            }
            catch (Exception ex)
            {
                // The error log has no department ID or name, because those variables are declared
                // inside the try block.
                objLogger.Error("SaveDepartment Error", ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }
            
            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }
        

        /// <summary>
        /// Deletes the department.
        /// </summary>
        /// <param name="DepartmentIDData">The department identifier data.</param>
        public System.IO.Stream DeleteDepartment(System.IO.Stream DepartmentIDData)
        {
            string JSON = "";
            ReturnObject obj = new ReturnObject();

            try
            {
                int id = 0;

                string msg = GetStringFromStream(DepartmentIDData);

                if (String.IsNullOrEmpty(msg))
                {
                    msg = "";
                }

                Department department = JsonConvert.DeserializeObject<Department>(msg);

                if (department != null)
                {
                    id = department.DepartmentID;
                }

                DataSet ds = new DataSet();

                DBParameter DepartmentIDPara = new DBParameter("@DepID", id);
                
                DBParameterCollection paraColl = new DBParameterCollection();
                paraColl.Add(DepartmentIDPara);

                ds = _DBHelper.ExecuteDataSet("DeleteDepartment", paraColl, CommandType.StoredProcedure);

                // Only the first result table is kept as Data; no status table is read.
                if (ds != null && ds.Tables.Count > 0)
                    JSON = DataTableToJSONWithJSONNet(ds.Tables[0]);

                obj.Data = JSON;
                // Success is set here rather than read from the procedure, so any call that does
                // not throw counts as a successful delete.
                obj.Status=0;
                obj.ErrMsg="";
                
                // The ID is logged even when it stayed at the default 0 because the body carried
                // no department.
                objLogger.Info("DeleteDepartment executed for ID: " + id.ToString());
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteDepartment Error", ex);
                obj.Data = "";
                obj.Status = -1;
                obj.ErrMsg = ex.Message;
            }
            
            JSON = JsonConvert.SerializeObject(obj);
            return GetStreamFromString(JSON);
        }    
    }
}
