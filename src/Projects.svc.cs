/*
 * Serves project and billing-ratio data through stream-in, stream-out service methods: each parses
 * a JSON request into a Project or BillingRatios object, maps its fields to named parameters and
 * runs a stored procedure through the instance's DBHelper. SaveBillingRatios is the one method
 * that runs one call per list item; the rest make a single call. Read and save methods build the
 * response with GetReturnObject, while DeleteProject and DeleteBR place the first result table's
 * JSON in Data themselves and set Status to 0. Failures are caught per method, logged with the ID
 * or user at hand, and reported as Status -1 with the exception text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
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
    public class Projects : CSPAPIBaseClass, IProjects
    {
        /// <summary>
        /// Created once per service instance and shared by every operation below.
        /// </summary>
        private DBHelper _DBHelper = null;
        public Projects()
        {
            // Sets the base-class logger so entries are tagged with this type.
            objLogger = log4net.LogManager.GetLogger(typeof(Projects));
            // Needs a "sqlCon" connection string in configuration; the provider name selects SQL
            // Server.
            _DBHelper = new DBHelper(System.Configuration.ConfigurationManager.ConnectionStrings["sqlCon"].ConnectionString, "System.Data.SqlClient");
        }

        public Stream GetProjects(Stream id)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string ProjectID = "";

                string jsondetails = GetStringFromStream(id);
                // An empty body becomes "{}" so it still parses as an object and the procedure
                // runs.
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                Project objProject = Newtonsoft.Json.JsonConvert.DeserializeObject<Project>(jsondetails);
                if (objProject != null)
                {
                    ProjectID = objProject.ProjectID;
                }


                DataSet ds = new DataSet();

                DBParameter pID = new DBParameter("@ProjID", ProjectID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pID);

                ds = _DBHelper.ExecuteDataSet("GetProjects", insparas,
                      CommandType.StoredProcedure);

                // GetReturnObject turns the procedure's DataSet into the response object.
                objReturn = GetReturnObject(ds);

                objLogger.Info("GetProjects executed.");
            }
            catch (Exception ex)
            {
                // Any failure lands here; the response is still sent, with empty Data, Status -1
                // and the exception message.
                objLogger.Error("GetProjects Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // Serialized outside the try so both outcomes reach the caller in the same JSON form.
            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        /// <summary>
        /// Passes project, user and optional customer IDs to GetProjectsByUserID and returns its
        /// results through GetReturnObject.
        /// </summary>
        public Stream GetProjectsByUserID(Stream id)
        {
            string returnData = "";
            // Held outside the try so both the success and the error log lines can say which user
            // made the call.
            string UserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string ProjectID = "";
                string CustomerID = "";

                string jsondetails = GetStringFromStream(id);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                Project objProject = Newtonsoft.Json.JsonConvert.DeserializeObject<Project>(jsondetails);
                if (objProject != null)
                {
                    ProjectID = objProject.ProjectID;
                    UserID = objProject.LoggedInUserID;
                    CustomerID = objProject.CustomerID;
                }


                DataSet ds = new DataSet();

                DBParameter pID = new DBParameter("@ProjID", ProjectID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);
                // CustomerID starts as "" but becomes null when the parsed object's CustomerID is
                // null; only then is @CustID left out. Example: a CustomerID of "" sends @CustID
                // with an empty value, while a null one sends no @CustID at all.
                DBParameter pCustID = null;
                if (CustomerID != null)
                {
                    pCustID = new DBParameter("@CustID", CustomerID);
                }
                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pID);
                insparas.Add(pUserID);
                // The same null test as above decides whether the parameter is added, keeping
                // creation and use in step.
                if (CustomerID != null)
                    insparas.Add(pCustID);

                ds = _DBHelper.ExecuteDataSet("GetProjectsByUserID", insparas,
                      CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetProjectsByUserID executed by:" + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetProjectsByUserID Error by:" + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        /// <summary>
        /// Passes project ID and logged-in user ID to the procedure of the same name; both
        /// parameters are added unconditionally.
        /// </summary>
        public Stream GetProjectListForTSBookingByUserID(Stream id)
        {
            string returnData = "";
             // Outside the try so the catch block can log the user.
             string UserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string ProjectID = "";

                string jsondetails = GetStringFromStream(id);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                Project objProject = Newtonsoft.Json.JsonConvert.DeserializeObject<Project>(jsondetails);
                if (objProject != null)
                {
                    ProjectID = objProject.ProjectID;
                    UserID = objProject.LoggedInUserID;
                }


                DataSet ds = new DataSet();

                DBParameter pProjID = new DBParameter("@ProjID", ProjectID);
                 DBParameter pUserID = new DBParameter("@UserID", UserID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pProjID);
                
                insparas.Add(pUserID);

                ds = _DBHelper.ExecuteDataSet("GetProjectListForTSBookingByUserID", insparas,
                      CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetProjectListForTSBookingByUserID executed by:" + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetProjectListForTSBookingByUserID Error by:" + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        public Stream GetCustomerListForTSBookingByUserID(Stream id)
        {
            string returnData = "";
             // Outside the try so the catch block can log the user.
             string UserID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string CustomerID = "";

                string jsondetails = GetStringFromStream(id);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                Project objProject = Newtonsoft.Json.JsonConvert.DeserializeObject<Project>(jsondetails);
                if (objProject != null)
                {
                    CustomerID = objProject.CustomerID;
                    UserID = objProject.LoggedInUserID;
                  
                }


                DataSet ds = new DataSet();

                DBParameter pCustID = new DBParameter("@CustID", CustomerID);
                DBParameter pUserID = new DBParameter("@UserID", UserID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pCustID);
                insparas.Add(pUserID);

                ds = _DBHelper.ExecuteDataSet("GetCustomerListForTSBookingByUserID", insparas,
                      CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetCustomerListForTSBookingByUserID executed by:" + UserID);
            }
            catch (Exception ex)
            {
                objLogger.Error("GetCustomerListForTSBookingByUserID Error by:" + UserID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }


        /// <summary>
        /// Copies every field of the Project into a local, then into one parameter each, and runs
        /// SaveProject; RecMode is forwarded as-is, so the kind of write is decided by the
        /// procedure.
        /// </summary>
        public Stream SaveProject(Stream ProjectData)
        {
            string returnData = "";
            // Declared outside the try so the catch can log which project failed.
            string ProjectID = "";
            ReturnObject objReturn = new ReturnObject();

            try
            {
                // These starting values are what gets sent when the body yields no object: zeros,
                // empty strings and nulls.
                int ProductID = 0;
                int IsActive = 0;
                int IsDefault = 0;
                int SendEmailToReportedBy = 0;
                int TravelType = 0;
                
                string ProjectName = "";
                string Description = "";
                string CustomerID = "";
                string ContactPerson = "";
                string BillingType = "";
                string ProjectEmailsTO = "";
                string ProjectEmailsCC = "";
                string RecMode = "";
                string NAVProjectDimCode = "";
                // Dates stay null unless supplied, which later keeps their parameters out of the
                // call entirely.
                DateTime? StartDate = null;
                DateTime? EndDate = null;
                // The amounts are nullable and, unlike the dates, are passed even when null, typed
                // as Decimal.
                decimal? EstimatedManDays = null;
                decimal? ProjectValue = null;
                decimal? TDSPerc = null;
                decimal? AddManDays = null;
                decimal? AddProjectValue = null;

                string jsondetails = GetStringFromStream(ProjectData);
                // An empty body stays empty here instead of becoming "{}".
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                // The converter reads dates exactly as day, month, then four-digit year under the
                // invariant culture, so the server's regional settings do not change the result; a
                // date in another layout fails to parse and the request ends in the catch block.
                Project objProject = Newtonsoft.Json.JsonConvert.DeserializeObject<Project>(jsondetails, new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture });

                if (objProject != null)
                {
                    RecMode = objProject.RecMode;
                    ProjectID = objProject.ProjectID;
                    ProductID = objProject.ProductID;
                    ProjectName = objProject.ProjectName;
                    Description = objProject.Description;
                    CustomerID = objProject.CustomerID;
                    ContactPerson = objProject.ContactPerson;
                    StartDate = objProject.StartDate;
                    EndDate = objProject.EndDate;
                    BillingType = objProject.BillingType;
                    IsActive = objProject.IsActive;
                    ProjectEmailsTO = objProject.ProjectEmailsTO;
                    ProjectEmailsCC = objProject.ProjectEmailsCC;
                    IsDefault = objProject.IsDefault;
                    EstimatedManDays = objProject.EstimatedManDays;
                    ProjectValue = objProject.ProjectValue;
                    TDSPerc = objProject.TDSPerc;
                    AddManDays = objProject.AddManDays;
                    AddProjectValue = objProject.AddProjectValue;
                    SendEmailToReportedBy = objProject.SendEmailToReportedBy;
                    TravelType = objProject.TravelType;
                    NAVProjectDimCode = objProject.NAVProjectDimCode;

                }


                DataSet ds = new DataSet();

                // Both stay null unless the matching date has a value.
                DBParameter pStartdate = null;
                DBParameter pEnd = null;
                DBParameter pRecMode = new DBParameter("@RecMode", RecMode);
                DBParameter pProjID = new DBParameter("@ProjID", ProjectID);
                DBParameter pProdID = new DBParameter("@ProductID", ProductID);
                DBParameter pProjName = new DBParameter("@ProjName", ProjectName);
                DBParameter pDescription = new DBParameter("@Description", Description);
                DBParameter pCustomerID = new DBParameter("@CustomerID", CustomerID);
                DBParameter pContactPerson = new DBParameter("@ContactPerson", ContactPerson);
                DBParameter pBilling = new DBParameter("@BillingType", BillingType);
                if (StartDate.HasValue)
                {
                  pStartdate = new DBParameter("@StartDate", StartDate, System.Data.DbType.DateTime);
                }
                if (EndDate.HasValue)
                {
                  pEnd = new DBParameter("@EndDate", EndDate, System.Data.DbType.DateTime);
                }
                // The integer flags become booleans: 0 gives false, and any other value, such as 1
                // or 2, gives true.
                DBParameter pIsActive = new DBParameter("@IsActive", Convert.ToBoolean(IsActive));
                DBParameter pProjectEmailsTO = new DBParameter("@ProjectEmailsTO", ProjectEmailsTO);
                DBParameter pProjectEmailsCC = new DBParameter("@ProjectEmailsCC", ProjectEmailsCC);
                DBParameter pIsDefault = new DBParameter("@IsDefault", Convert.ToBoolean(IsDefault));
                DBParameter pEstimatedManDays = new DBParameter("@EstimatedManDays", EstimatedManDays, System.Data.DbType.Decimal);
                DBParameter pProjectValue = new DBParameter("@ProjectValue", ProjectValue, System.Data.DbType.Decimal);
                DBParameter pTDSPerc = new DBParameter("@TDSPerc", TDSPerc, System.Data.DbType.Decimal);
                DBParameter pAddManDays = new DBParameter("@AddManDays", AddManDays, System.Data.DbType.Decimal);
                DBParameter pAddProjectValue = new DBParameter("@AddProjectValue", AddProjectValue, System.Data.DbType.Decimal);
               // Same integer-to-boolean rule for the email flag.
               DBParameter pSendEmail = new DBParameter("@SendEmailToReportedBy", Convert.ToBoolean(SendEmailToReportedBy));
                DBParameter pTravelType = new DBParameter("@TravelType", TravelType);
                DBParameter pNAVProjectDimCode = new DBParameter("@NAVProjectDimCode", NAVProjectDimCode);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pRecMode);
                insparas.Add(pProjID);
                insparas.Add(pProdID);
               insparas.Add(pProjName);
                insparas.Add(pDescription);
                insparas.Add(pCustomerID);
                insparas.Add(pContactPerson);
               insparas.Add(pBilling);
                // Each date parameter is added only when its value exists, so a missing date means
                // the procedure receives no such parameter rather than a null.
                if (StartDate.HasValue)
                insparas.Add(pStartdate);
                if (EndDate.HasValue)
                insparas.Add(pEnd);
                insparas.Add(pIsActive);
              insparas.Add(pProjectEmailsTO);
                insparas.Add(pProjectEmailsCC);
                insparas.Add(pIsDefault);

                insparas.Add(pEstimatedManDays);
                insparas.Add(pProjectValue);
                insparas.Add(pTDSPerc);
                insparas.Add(pAddManDays);
                insparas.Add(pAddProjectValue);
                insparas.Add(pSendEmail);
                insparas.Add(pTravelType);
                insparas.Add(pNAVProjectDimCode);
             

               ds = _DBHelper.ExecuteDataSet("SaveProject", insparas,
                     CommandType.StoredProcedure);

               // GetReturnObject builds the response from whatever the procedure returned.
               objReturn = GetReturnObject(ds);
               objLogger.Info("SaveProject executed for ProjID:" + ProjectID);

           }
           catch (Exception ex)
           {
               // Logs the project ID copied from the request, or the empty starting value if
               // parsing failed first.
               objLogger.Error("SaveProject Error for ProjID:" + ProjectID, ex);
               objReturn.Data = "";
               objReturn.Status = -1;
               objReturn.ErrMsg = ex.Message;
           }
            
          // Serialization happens outside the try so success and failure share one response path.
          returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);

        }

        /// <summary>
        /// Deletes by string project ID and returns the first result table as JSON text in Data,
        /// with Status 0.
        /// </summary>
        public Stream DeleteProject(Stream ProjectIDData)
        {
            string returnData = "";
             // Outside the try so the error log can name the project.
             string ProjectID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {

                string jsondetails = GetStringFromStream(ProjectIDData);
                // An empty body stays empty here instead of becoming "{}".
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                Project objProject = Newtonsoft.Json.JsonConvert.DeserializeObject<Project>(jsondetails);
                if (objProject != null)
                {
                    ProjectID = objProject.ProjectID;
                }


                DataSet ds = new DataSet();


                DBParameter pProjID = new DBParameter("@ProjID", ProjectID);



                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pProjID);

                ds = _DBHelper.ExecuteDataSet("DeleteProject", insparas,
                      CommandType.StoredProcedure);
                // A null DataSet or one with no tables leaves Data empty while Status is still 0.
                if (ds != null && ds.Tables.Count > 0)
                    returnData = DataTableToJSONWithJSONNet(ds.Tables[0]);
                objReturn.Data = returnData;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";
                objLogger.Info("DeleteProject executed for ID: " + ProjectID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteProject Error for ID: " + ProjectID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        public Stream GetProjectBillingRatios(Stream id)
        {
            string returnData = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
                string ProjectID = "";

                string jsondetails = GetStringFromStream(id);
                // An empty body becomes "{}" so the procedure still runs with an empty project ID.
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "{}";

                BillingRatios objBR = Newtonsoft.Json.JsonConvert.DeserializeObject<BillingRatios>(jsondetails);
                if (objBR != null)
                {
                    ProjectID = objBR.ProjectID;
                }


                DataSet ds = new DataSet();

                DBParameter pID = new DBParameter("@ProjID", ProjectID);

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pID);

                ds = _DBHelper.ExecuteDataSet("GetBillingHourRatios", insparas,
                      CommandType.StoredProcedure);

                objReturn = GetReturnObject(ds);

                objLogger.Info("GetProjectBillingRatios executed.");
            }
            catch (Exception ex)
            {
                objLogger.Error("GetProjectBillingRatios Error", ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }

        /// <summary>
        /// Accepts a JSON array of ratio rows and calls SaveBillingHourRatio once per row. The
        /// response object is replaced on every pass, so only the last row's result is returned.
        /// Example: three rows give three calls and the response from the third. An empty array
        /// makes no call and returns the ReturnObject as first constructed.
        /// </summary>
        public Stream SaveBillingRatios(Stream BRData)
        {
            string returnData = "";
            // Kept outside the try so that, when a row fails, the catch logs the project ID of
            // that row.
            string RecMode = "";
            string ProjectID = "";
            string EmployeeID = "";
           
            ReturnObject objReturn = new ReturnObject();
            try
            {
                decimal OnSite = 0;
                decimal OffSite = 0;
                
                DateTime? StartDate = null;

                string jsondetails = GetStringFromStream(BRData);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                // The body must be a JSON array; dates in each element are read day first, as in
                // SaveProject.
                List<BillingRatios> objBRS= Newtonsoft.Json.JsonConvert.DeserializeObject<List<BillingRatios>>(jsondetails, new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture });
                if (objBRS != null)
                {
                    foreach (BillingRatios objBR in objBRS)
                    {
                        StartDate = null;
                        RecMode = objBR.RecMode;
                        ProjectID = objBR.ProjectID;
                        EmployeeID = objBR.EmployeeID;
                        StartDate = objBR.StartDate;
                        OnSite = objBR.OnSiteRatio;
                        OffSite = objBR.OffSiteRatio;

                        // A fresh collection per row keeps one row's parameters from carrying over
                        // into the next call.
                        DBParameterCollection insparas = new DBParameterCollection();
                        insparas.Add(new DBParameter("@RecMode", RecMode));
                        insparas.Add(new DBParameter("@ProjID", ProjectID));
                        insparas.Add(new DBParameter("@EmpID", EmployeeID));
                        insparas.Add(new DBParameter("@OnsiteRatio", OnSite, System.Data.DbType.Decimal));
                        insparas.Add(new DBParameter("@OffsiteRatio", OffSite, System.Data.DbType.Decimal));
                        // A row without a start date sends no @StartDate at all.
                        if (StartDate.HasValue)
                            insparas.Add(new DBParameter("@StartDate", StartDate, System.Data.DbType.DateTime));

                        DataSet ds = _DBHelper.ExecuteDataSet("SaveBillingHourRatio", insparas,
                              CommandType.StoredProcedure);

                        // Overwrites the result of the previous row.
                        objReturn = GetReturnObject(ds);
                        objLogger.Info("SaveBillingHourRatio executed for ID: " + objBR.ProjectID + " EMPID: " + objBR.EmployeeID);
                    }
                }


            }
            catch (Exception ex)
            {
                // An exception on any row stops the loop; rows before it have already gone to the
                // database as separate calls, and the response reports only the error.
                objLogger.Error("SaveBillingHourRatio Error for ProjID:" + ProjectID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            // Serialized outside the try so every outcome reaches the caller the same way.
            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);

        }

        /// <summary>
        /// Deletes a billing ratio keyed by project, employee and, when given, start date; without
        /// a date the procedure receives only the two IDs.
        /// </summary>
        public Stream DeleteBR(Stream BRData)
        {
            string returnData = "";
             // Outside the try so the error log can name the project.
             string ProjectID = "";
            ReturnObject objReturn = new ReturnObject();
            try
            {
               string EmployeeID = "";
               
                DateTime? StartDate = null;
                string jsondetails = GetStringFromStream(BRData);
                if (String.IsNullOrEmpty(jsondetails)) jsondetails = "";

                // Dates are parsed day first under the invariant culture, matching the save
                // methods.
                BillingRatios objBR = Newtonsoft.Json.JsonConvert.DeserializeObject<BillingRatios>(jsondetails, new Newtonsoft.Json.Converters.IsoDateTimeConverter { DateTimeFormat = "dd/MM/yyyy", Culture = System.Globalization.CultureInfo.InvariantCulture });
                if (objBR != null)
                {
                    ProjectID = objBR.ProjectID;
                    EmployeeID = objBR.EmployeeID;
                    StartDate = objBR.StartDate;
                }


                DataSet ds = new DataSet();


                DBParameter pProjID = new DBParameter("@ProjID", ProjectID);
                DBParameter pEmpID = new DBParameter("@EmpID", EmployeeID);
                DBParameter pStartdate = null;
                // The date parameter is built and added only when a date was supplied.
                if (StartDate.HasValue)
                {
                    pStartdate = new DBParameter("@StartDate", StartDate, System.Data.DbType.DateTime);
                }

                DBParameterCollection insparas = new DBParameterCollection();
                insparas.Add(pProjID);
                insparas.Add(pEmpID);
                if (StartDate.HasValue)
                {
                    insparas.Add(pStartdate);
                }

                ds = _DBHelper.ExecuteDataSet("DeleteBillingHourRatio", insparas,
                      CommandType.StoredProcedure);
                // A null DataSet or one with no tables leaves Data empty while Status is still 0.
                if (ds != null && ds.Tables.Count > 0)
                    returnData = DataTableToJSONWithJSONNet(ds.Tables[0]);
                objReturn.Data = returnData;
                objReturn.Status = 0;
                objReturn.ErrMsg = "";
                objLogger.Info("DeleteBillingHourRatio executed for ProjID: " + ProjectID);
            }
            catch (Exception ex)
            {
                objLogger.Error("DeleteBillingHourRatio Error for ProjID:" + ProjectID, ex);
                objReturn.Data = "";
                objReturn.Status = -1;
                objReturn.ErrMsg = ex.Message;
            }

            returnData = Newtonsoft.Json.JsonConvert.SerializeObject(objReturn);

            return GetStreamFromString(returnData);
        }



    }



}
