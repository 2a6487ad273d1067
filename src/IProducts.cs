/*
 * Declares three POST operations for products. Each receives the unparsed request body as a Stream
 * and replies with a Stream, and its route is the method's template appended to the endpoint
 * address.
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
    public interface IProducts
    {
        #region IO Methods
        /// <summary>
        /// Nothing is taken from the URL, so the value named id must be sent inside the body.
        /// </summary>
        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "GetProducts", ResponseFormat = WebMessageFormat.Json)]
        Stream GetProducts(Stream id);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "SaveProduct", ResponseFormat = WebMessageFormat.Json)]
        Stream SaveProduct(Stream ProductData);

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "DeleteProduct", ResponseFormat = WebMessageFormat.Json)]
        Stream DeleteProduct(Stream ProductIDData);


        #endregion


    }
}
