using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using System.IO.Ports;
using CommonLib;
using Web.Lib;
