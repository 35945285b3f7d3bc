// Stand-in for the terminal's sync server (TerminalSyncServices), which can't be had: the seven
// operations, answered from the files of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;

using SyncLib.TerminalWebServices;

namespace TerminalSyncServices
{
    public class Operations
    {
        private const string OK = "OK";
        private const string ERROR = "ERROR";
        private const string ResponseNamespace = "http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response";

        private readonly string dataFolder;
        private readonly string transactionsFolder;
        private readonly Dictionary<Type, XmlSerializer> fileSerializers = new Dictionary<Type, XmlSerializer>();

        public Operations(string dataFolder)
        {
            this.dataFolder = Path.GetFullPath(dataFolder).TrimEnd(Path.DirectorySeparatorChar);
            this.transactionsFolder = Path.Combine(Path.GetDirectoryName(this.dataFolder), "Transactions");
        }

        public BaseResponse Invoke(string operation, BaseRequest request, Type resultType)
        {
            if (!this.IsValidAccount(request.AuthenticationData))
            {
                var denied = (BaseResponse)Activator.CreateInstance(resultType);
                denied.AuthenticationResult = Result(ERROR, "Invalid user or password");
                denied.ServiceResult = Result(OK, null);
                return denied;
            }
            BaseResponse response;
            switch (operation)
            {
                case "SendTransactions":
                    response = this.SendTransactions((SendTransactionRequest)request);
                    break;
                case "GetTerminalSettings":
                    response = this.Load<TerminalSettingsResponse>("TerminalSettings.xml");
                    break;
                case "GetTerminalMessages":
                    response = this.Load<TerminalMessagesResponse>("TerminalMessages.xml");
                    break;
                case "GetItems":
                    response = this.GetItems((ItemsRequest)request);
                    break;
                case "GetAPL":
                    response = this.GetAPL((APLRequest)request);
                    break;
                case "GetHCL":
                    response = this.GetHCL((HCLRequest)request);
                    break;
                default:
                    // SetSynchronized: nothing to keep.
                    response = new BaseResponse();
                    break;
            }
            response.AuthenticationResult = Result(OK, null);
            if (response.ServiceResult == null)
            {
                response.ServiceResult = Result(OK, null);
            }
            return response;
        }

        private static ResultData Result(string result, string errorMessage)
        {
            return new ResultData { Result = result, ErrorMessage = errorMessage };
        }

        private bool IsValidAccount(AuthenticationData authentication)
        {
            string[] account = File.ReadAllText(Path.Combine(this.dataFolder, "Account.txt")).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            return authentication != null && authentication.User == account[0] && authentication.Password == account[1];
        }

        private T Load<T>(string fileName)
        {
            if (!this.fileSerializers.ContainsKey(typeof(T)))
            {
                this.fileSerializers[typeof(T)] = new XmlSerializer(typeof(T), ResponseNamespace);
            }
            using (var stream = File.OpenRead(Path.Combine(this.dataFolder, fileName)))
            {
                return (T)this.fileSerializers[typeof(T)].Deserialize(stream);
            }
        }

        private BaseResponse SendTransactions(SendTransactionRequest request)
        {
            Directory.CreateDirectory(this.transactionsFolder);
            var serializer = new XmlSerializer(typeof(TransactionData));
            foreach (TransactionData transaction in request.Transactions ?? new TransactionData[0])
            {
                string fileName = string.Format("{0}_{1}_{2}.xml", transaction.PAN, transaction.TraceAuditNumber, DateTime.Now.Ticks);
                using (var stream = File.Create(Path.Combine(this.transactionsFolder, fileName)))
                {
                    serializer.Serialize(stream, transaction);
                }
            }
            return new BaseResponse();
        }

        private ItemsResponse GetItems(ItemsRequest request)
        {
            ItemData[] items = this.Load<ItemsResponse>("Items.xml").Items ?? new ItemData[0];
            int pageSize = request.ItemsData.PageSize > 0 ? request.ItemsData.PageSize : Math.Max(items.Length, 1);
            int pageNumber = request.ItemsData.PageNumber;
            return new ItemsResponse
            {
                PageCount = Math.Max(1, (items.Length + pageSize - 1) / pageSize),
                PageCountSpecified = true,
                PageNumber = pageNumber,
                PageNumberSpecified = true,
                Items = items.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToArray()
            };
        }

        private APLResponse GetAPL(APLRequest request)
        {
            var response = new APLResponse();
            response.APLFile = this.GetFilePage(request.APLData.BIN, request.APLData.PageNumber, request.APLData.MaxArraySize, true, response);
            return response;
        }

        private HCLResponse GetHCL(HCLRequest request)
        {
            var response = new HCLResponse();
            response.HCLFile = this.GetFilePage(request.HCLData.BIN, request.HCLData.PageNumber, request.HCLData.MaxArraySize, false, response);
            return response;
        }

        private FileData GetFilePage(decimal bin, int pageNumber, int pageSize, bool apl, BaseResponse response)
        {
            WICAuthorityData authority = (this.Load<TerminalSettingsResponse>("TerminalSettings.xml").WICAuthorities ?? new WICAuthorityData[0])
                .FirstOrDefault(a => decimal.Parse(a.BIN) == bin);
            if (authority == null)
            {
                response.ServiceResult = Result(ERROR, "Unknown BIN " + bin);
                return null;
            }
            byte[] packed;
            using (var stream = new MemoryStream())
            {
                using (var zip = new GZipStream(stream, CompressionMode.Compress))
                {
                    byte[] file = File.ReadAllBytes(Path.Combine(this.dataFolder, apl ? authority.APLFileName : authority.HCLFileName));
                    zip.Write(file, 0, file.Length);
                }
                packed = stream.ToArray();
            }
            if (pageSize <= 0)
            {
                pageSize = Math.Max(packed.Length, 1);
            }
            int pageCount = Math.Max(1, (packed.Length + pageSize - 1) / pageSize);
            if (pageNumber < 1 || pageNumber > pageCount)
            {
                response.ServiceResult = Result(ERROR, string.Format("Page {0} is not between 1 and {1}", pageNumber, pageCount));
                return null;
            }
            int offset = (pageNumber - 1) * pageSize;
            byte[] data = new byte[Math.Min(pageSize, packed.Length - offset)];
            Array.Copy(packed, offset, data, 0, data.Length);
            return new FileData
            {
                PageCount = pageCount,
                PageCountSpecified = true,
                PageNumber = pageNumber,
                PageNumberSpecified = true,
                Data = data
            };
        }
    }
}
