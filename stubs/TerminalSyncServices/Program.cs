// Stand-in for the terminal's sync server (TerminalSyncServices), which can't be had: answers the
// terminal's SOAP 1.1 calls over HTTPS from the files of a data folder. Its certificate for localhost
// is made once by certificate.sh beside this file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

using SyncLib.TerminalWebServices;

namespace TerminalSyncServices
{
    public class Program
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNamespace = "http://tempuri.org/";
        private const string ServicePath = "/TerminalSyncServices.TerminalServices.svc";

        private readonly Operations operations;
        private readonly Dictionary<string, XmlSerializer> requestSerializers = new Dictionary<string, XmlSerializer>();
        private readonly Dictionary<string, XmlSerializer> resultSerializers = new Dictionary<string, XmlSerializer>();
        private readonly Dictionary<string, Type> resultTypes = new Dictionary<string, Type>();

        public Program(string dataFolder)
        {
            this.operations = new Operations(dataFolder);
            this.AddOperation("SendTransactions", typeof(SendTransactionRequest), typeof(BaseResponse));
            this.AddOperation("GetTerminalSettings", typeof(BaseRequest), typeof(TerminalSettingsResponse));
            this.AddOperation("GetTerminalMessages", typeof(BaseRequest), typeof(TerminalMessagesResponse));
            this.AddOperation("GetItems", typeof(ItemsRequest), typeof(ItemsResponse));
            this.AddOperation("GetAPL", typeof(APLRequest), typeof(APLResponse));
            this.AddOperation("GetHCL", typeof(HCLRequest), typeof(HCLResponse));
            this.AddOperation("SetSynchronized", typeof(BaseRequest), typeof(BaseResponse));
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: mono TerminalSyncServices.exe <port> [dataFolder]");
                return 1;
            }
            string dataFolder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            new Program(dataFolder).Run(int.Parse(args[0]));
            return 0;
        }

        private void AddOperation(string name, Type requestType, Type resultType)
        {
            this.requestSerializers[name] = new XmlSerializer(requestType, new XmlRootAttribute("request") { Namespace = ServiceNamespace, IsNullable = true });
            this.resultSerializers[name] = new XmlSerializer(resultType, new XmlRootAttribute(name + "Result") { Namespace = ServiceNamespace, IsNullable = true });
            this.resultTypes[name] = resultType;
        }

        private void Run(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("https://127.0.0.1:{0}/", port));
            listener.Prefixes.Add(string.Format("https://localhost:{0}/", port));
            // Mono's listener takes the certificate of the port it starts on from this folder.
            string certificates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            string[] extensions = { ".cer", ".pvk" };
            foreach (string extension in extensions)
            {
                File.Copy(Path.Combine(certificates, "localhost" + extension), Path.Combine(certificates, port + extension), true);
            }
            listener.Start();
            foreach (string extension in extensions)
            {
                File.Delete(Path.Combine(certificates, port + extension));
            }
            Console.WriteLine("TerminalSyncServices listening on https://localhost:{0}{1}", port, ServicePath);
            while (true)
            {
                this.Handle(listener.GetContext());
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string operation = "-";
            string outcome;
            int status = 200;
            byte[] body;
            try
            {
                if (context.Request.HttpMethod != "POST" || !string.Equals(context.Request.Url.AbsolutePath, ServicePath, StringComparison.OrdinalIgnoreCase))
                {
                    context.Response.StatusCode = 404;
                    context.Response.Close();
                    Console.WriteLine("{0:HH:mm:ss} {1} {2} -> 404", DateTime.Now, context.Request.HttpMethod, context.Request.Url.AbsolutePath);
                    return;
                }
                var document = new XmlDocument();
                document.Load(context.Request.InputStream);
                var names = new XmlNamespaceManager(document.NameTable);
                names.AddNamespace("soap", SoapNamespace);
                names.AddNamespace("t", ServiceNamespace);
                var wrapper = (XmlElement)document.SelectSingleNode("/soap:Envelope/soap:Body/*", names);
                operation = OperationName(context.Request.Headers["SOAPAction"], wrapper);
                if (!this.requestSerializers.ContainsKey(operation))
                {
                    throw new InvalidOperationException("Unknown operation " + operation);
                }
                var request = (BaseRequest)this.requestSerializers[operation].Deserialize(new XmlNodeReader(wrapper.SelectSingleNode("t:request", names)));
                BaseResponse response = this.operations.Invoke(operation, request, this.resultTypes[operation]);
                body = this.Envelope(operation, response);
                outcome = string.Format("user={0} auth={1} service={2} {3}",
                    request.AuthenticationData == null ? null : request.AuthenticationData.User,
                    response.AuthenticationResult.Result, response.ServiceResult.Result, response.ServiceResult.ErrorMessage);
            }
            catch (Exception exc)
            {
                status = 500;
                body = Fault(exc.Message);
                outcome = "fault " + exc.Message;
            }
            bool deflate = Send(context, status, body);
            Console.WriteLine("{0:HH:mm:ss} {1} -> {2} {3}{4}", DateTime.Now, operation, status, outcome.Trim(), deflate ? " (deflate)" : string.Empty);
        }

        private static string OperationName(string soapAction, XmlElement wrapper)
        {
            if (!string.IsNullOrEmpty(soapAction) && soapAction.Trim('"').Length > 0)
            {
                string action = soapAction.Trim('"');
                return action.Substring(action.LastIndexOf('/') + 1);
            }
            return wrapper.LocalName;
        }

        private byte[] Envelope(string operation, BaseResponse response)
        {
            using (var stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                    writer.WriteAttributeString("xmlns", "xsi", null, XmlSchema.InstanceNamespace);
                    writer.WriteAttributeString("xmlns", "xsd", null, XmlSchema.Namespace);
                    writer.WriteStartElement("soap", "Body", SoapNamespace);
                    writer.WriteStartElement(operation + "Response", ServiceNamespace);
                    this.resultSerializers[operation].Serialize(writer, response);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                return stream.ToArray();
            }
        }

        private static byte[] Fault(string message)
        {
            using (var stream = new MemoryStream())
            {
                using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    writer.WriteStartDocument();
                    writer.WriteStartElement("soap", "Envelope", SoapNamespace);
                    writer.WriteStartElement("soap", "Body", SoapNamespace);
                    writer.WriteStartElement("soap", "Fault", SoapNamespace);
                    writer.WriteElementString("faultcode", "soap:Server");
                    writer.WriteElementString("faultstring", message);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                return stream.ToArray();
            }
        }

        private static bool Send(HttpListenerContext context, int status, byte[] body)
        {
            string acceptEncoding = context.Request.Headers["Accept-Encoding"];
            bool deflate = acceptEncoding != null && acceptEncoding.Contains("deflate");
            if (deflate)
            {
                using (var packed = new MemoryStream())
                {
                    using (var zlib = new DeflaterOutputStream(packed))
                    {
                        zlib.Write(body, 0, body.Length);
                    }
                    body = packed.ToArray();
                }
                context.Response.AddHeader("Content-Encoding", "deflate");
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            // Each connection closes after its reply: idle TLS connections tie up Mono's pool
            // threads, and a process that runs several servers (the tests) then stalls for seconds.
            context.Response.KeepAlive = false;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
            return deflate;
        }
    }
}
