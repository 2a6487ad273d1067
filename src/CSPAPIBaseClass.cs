/*
 * Provides the shared plumbing for the service classes. Its constructor loads log4net settings and
 * uses the LogMethod setting to switch the rolling-file and ADO.NET appenders on or off. Its
 * helpers turn request streams into strings, DataTables into JSON and JSON strings back into
 * response streams. The two ReturnObject builders expect a result DataSet with the data tables
 * first and a status table last, so every stored procedure read through them must return that
 * layout. Derived classes set objLogger in their own constructors, after this constructor has run.
 */
using System;
using System.Linq;
using System.Web;
using System.IO;
using System.Data;
using System.Configuration;
using System.Text;
using Newtonsoft.Json;
using log4net;
using log4net.Appender;

namespace GalvaTia
{
    public class CSPAPIBaseClass
    {
        /// <summary>
        /// Not set here; each derived constructor fills it with a logger for its own type.
        /// </summary>
        internal ILog objLogger;

        public CSPAPIBaseClass()
        {
            log4net.Config.XmlConfigurator.Configure();
            // A missing setting becomes an empty string, which matches neither "F" nor "D" and so
            // turns both appenders off.
            string LogMethod = ConfigurationManager.AppSettings["LogMethod"] ?? "";
            foreach (IAppender appender in log4net.LogManager.GetRepository().GetAppenders())
            {
                AppenderSkeleton appenderSkeleton = (AppenderSkeleton)appender;
                // This is an exact type comparison, so an appender that subclasses
                // RollingFileAppender or AdoNetAppender matches neither branch and keeps its
                // configured threshold.
                if (appenderSkeleton.GetType() == typeof(log4net.Appender.RollingFileAppender))
                {
                    if (LogMethod == "F")
                    {
                        ((FileAppender)appenderSkeleton).File = @"Logs\";
                        appenderSkeleton.Threshold = log4net.Core.Level.Debug;
                    }
                    else  //LogMethod off
                        appenderSkeleton.Threshold = log4net.Core.Level.Off;

                    // Changes to Threshold and File take effect only after the appender
                    // re-activates its options.
                    appenderSkeleton.ActivateOptions();
                }
                else if (appenderSkeleton.GetType() == typeof(log4net.Appender.AdoNetAppender))
                {
                    if (LogMethod == "D")
                    {
                        appenderSkeleton.Threshold = log4net.Core.Level.Debug;
                    }
                    else //LogMethod off
                        appenderSkeleton.Threshold = log4net.Core.Level.Off;

                    appenderSkeleton.ActivateOptions();
                }
            }
        }

        /// <summary>
        /// Datas the table to json with json net.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns></returns>
        protected string DataTableToJSONWithJSONNet(DataTable table)
        {
            // Dates come out as day-month-year with 24-hour time rather than in ISO form, so
            // clients must parse that pattern.
            return JsonConvert.SerializeObject(table,new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd-MM-yyyy HH:mm:ss" });
        }

        /// <summary>
        /// Gets the string from stream.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        protected string GetStringFromStream(Stream input)
        {
            StreamReader reader = new StreamReader(input);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// Gets the stream from string.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        protected Stream GetStreamFromString(string input)
        {
            byte[] byteArray = Encoding.UTF8.GetBytes(input);
            // The new MemoryStream starts at position 0, so it can be returned as a response
            // without rewinding.
            return new MemoryStream(byteArray);
        }

        /// <summary>
        /// Gets the return object.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <returns></returns>
        protected ReturnObject GetReturnObject(DataSet ds)
        {
            ReturnObject obj = new ReturnObject();
            string JSON = "";

            // Only the first table becomes Data; any table after the second is ignored.
            if (ds != null && ds.Tables.Count>0)
                JSON = DataTableToJSONWithJSONNet(ds.Tables[0]);
            obj.Data = JSON;
            if (ds != null && ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
            {
                obj.Status = Convert.ToInt32(ds.Tables[1].Rows[0]["Status"]);
                // A DBNull ErrMsg becomes an empty string through ToString; the null-coalescing
                // only covers a null value.
                obj.ErrMsg = ds.Tables[1].Rows[0]["ErrMsg"]?.ToString() ?? "";
            }
            else
            {
                // For example, a DataSet with only one table still puts its rows in Data but
                // reports Status -111, because no status table came back.
                obj.Status = -111;
                obj.ErrMsg = "Database error occurred.";
            }

            return obj;
        }

        /// <summary>
        /// Gets the 2 dataset return objects.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <returns></returns>
        protected ReturnObject Get2ReturnObjects(DataSet ds)
        {
            ReturnObject obj = new ReturnObject();
            string JSONTables = "";string JSONTable = "";
            if (ds != null && ds.Tables.Count > 0)
            {
                // The loop stops one short of the last table, which is kept for the status row.
                // With three tables, Data becomes {"Table1":[...],"Table2":[...]} and the third
                // table supplies Status and ErrMsg. With a single table, Data is "{}" and that
                // table is read only as status.
                for (int i = 0; i < ds.Tables.Count - 1; i++)
                {
                    JSONTable = DataTableToJSONWithJSONNet(ds.Tables[i]);
                    if (JSONTables != "")
                        JSONTables = JSONTables + ",";

                    JSONTables = JSONTables + "\"Table" + (i + 1).ToString() + "\":" + JSONTable;
                }
            }
            // The braces are added even when no tables came back, so Data is at least "{}".
            obj.Data = "{" + JSONTables + "}";
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[ds.Tables.Count-1].Rows.Count > 0)
            {
                obj.Status = Convert.ToInt32(ds.Tables[ds.Tables.Count - 1].Rows[0]["Status"]);
                obj.ErrMsg = ds.Tables[ds.Tables.Count - 1].Rows[0]["ErrMsg"]?.ToString() ?? "";
            }
            else
            {
                obj.Status = -111;
                obj.ErrMsg = "Database error occurred.";
            }

            return obj;
        }
    }
}
