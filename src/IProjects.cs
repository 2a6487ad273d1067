/*
 * Declares nine POST operations for projects and billing ratios. All use the same raw shape of
 * Stream in and Stream out, so each implementation parses its own body and writes its own reply.
 * Routes are the template names appended to the endpoint address, with no path or query variables.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Web;
using System.IO;
using log4net;
using Newtonsoft.Json;

namespace GalvaTia
{
    [ServiceContract]
    public interface IProjects
    {
        #region IO Methods
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProjects", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProjects(Stream id);

        /// <summary>
        /// Despite ByUserID in the name, the user identifier cannot come from the URL. It has to be
        /// in the posted body, read from the stream named id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProjectsByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProjectsByUserID(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProjectListForTSBookingByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProjectListForTSBookingByUserID(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetCustomerListForTSBookingByUserID", ResponseFormat = WebMessageFormat.Json)]
        Stream GetCustomerListForTSBookingByUserID(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveProject", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveProject(Stream ProjectData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteProject", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteProject(Stream ProjectIDData);



        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProjectBillingRatios", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProjectBillingRatios(Stream ProjectIDData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveBillingRatios", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveBillingRatios(Stream BRData);

        /// <summary>
        /// The template DeleteBR is the literal path clients post to. Renaming any template here
        /// changes the URL every caller must use.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteBR", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteBR(Stream BRData);

        #endregion
    

    }
}
