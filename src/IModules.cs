/*
 * Declares a three-operation POST contract for modules. Each operation takes the raw request body
 * as a Stream, returns a Stream, and is routed by the template named after it.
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
    public interface IModules
    {
        #region IO Methods
        /// <summary>
        /// GetModules names its stream id, but the whole body still arrives there unparsed.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetModules", ResponseFormat = WebMessageFormat.Json)]
        Stream GetModules(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveModule", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveModule(Stream ModuleData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteModule", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteModule(Stream ModuleIDData);
        #endregion
    }
}
