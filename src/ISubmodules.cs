/*
 * Declares three POST operations for submodules. Each takes the raw request body as a Stream and
 * returns a Stream built by the implementation.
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
    public interface ISubmodules
    {
        #region IO Methods
        /// <summary>
        /// GetSubModules takes its input only from the posted body, here through a stream named id.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetSubModules", ResponseFormat = WebMessageFormat.Json)]
        Stream GetSubModules(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveSubModule", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveSubModule(Stream SubModuleData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteSubModule", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteSubModule(Stream SubModuleIDData);
        #endregion
    }
}
