using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using System.IO.Ports;
using ExPubLib;
using CommonLib;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using ExPubLib.OpenApi;
using Web.OrderControl;




namespace Web.OpenAPI { }
