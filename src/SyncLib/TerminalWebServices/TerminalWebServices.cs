namespace SyncLib.TerminalWebServices {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="BasicHttpBinding_ITerminalServices", Namespace="http://tempuri.org/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseRequest))]
    public partial class TerminalServices : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <remarks/>
        public TerminalServices() {
            this.Url = "https://localhost/TerminalSyncServices.TerminalServices.svc";
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/SendTransactions", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BaseResponse SendTransactions([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] SendTransactionRequest request) {
            object[] results = this.Invoke("SendTransactions", new object[] {
                        request});
            return ((BaseResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/GetTerminalSettings", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public TerminalSettingsResponse GetTerminalSettings([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] BaseRequest request) {
            object[] results = this.Invoke("GetTerminalSettings", new object[] {
                        request});
            return ((TerminalSettingsResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/GetTerminalMessages", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public TerminalMessagesResponse GetTerminalMessages([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] BaseRequest request) {
            object[] results = this.Invoke("GetTerminalMessages", new object[] {
                        request});
            return ((TerminalMessagesResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/GetItems", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ItemsResponse GetItems([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] ItemsRequest request) {
            object[] results = this.Invoke("GetItems", new object[] {
                        request});
            return ((ItemsResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/GetAPL", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public APLResponse GetAPL([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] APLRequest request) {
            object[] results = this.Invoke("GetAPL", new object[] {
                        request});
            return ((APLResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/GetHCL", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public HCLResponse GetHCL([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] HCLRequest request) {
            object[] results = this.Invoke("GetHCL", new object[] {
                        request});
            return ((HCLResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ITerminalServices/SetSynchronized", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public BaseResponse SetSynchronized([System.Xml.Serialization.XmlElementAttribute(IsNullable=true)] BaseRequest request) {
            object[] results = this.Invoke("SetSynchronized", new object[] {
                        request});
            return ((BaseResponse)(results[0]));
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class TerminalSettingsResponse : BaseResponse {
        
        private CashierData[] cashiersField;
        
        private string kEncKeyField;
        
        private string kMacKeyField;
        
        private int maxPINRetriesField;
        
        private bool maxPINRetriesFieldSpecified;
        
        private string modeField;
        
        private string pINField;
        
        private string receiptCertificatonHeaderField;
        
        private string receiptCertificatonTrailerField;
        
        private string receiptHeaderField;
        
        private string receiptTrailerField;
        
        private string receiptTrainingHeaderField;
        
        private string receiptTrainingTrailerField;
        
        private string siteAddressLine1Field;
        
        private string siteAddressLine2Field;
        
        private string siteCityField;
        
        private int siteIdField;
        
        private bool siteIdFieldSpecified;
        
        private string siteStateField;
        
        private string storeNameField;
        
        private decimal surchargeField;
        
        private bool surchargeFieldSpecified;
        
        private string terminalIdField;
        
        private int terminalTimeoutField;
        
        private bool terminalTimeoutFieldSpecified;
        
        private string testKeysField;
        
        private WICAuthorityData[] wICAuthoritiesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public CashierData[] Cashiers {
            get {
                return this.cashiersField;
            }
            set {
                this.cashiersField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string KEncKey {
            get {
                return this.kEncKeyField;
            }
            set {
                this.kEncKeyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string KMacKey {
            get {
                return this.kMacKeyField;
            }
            set {
                this.kMacKeyField = value;
            }
        }
        
        /// <remarks/>
        public int MaxPINRetries {
            get {
                return this.maxPINRetriesField;
            }
            set {
                this.maxPINRetriesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxPINRetriesSpecified {
            get {
                return this.maxPINRetriesFieldSpecified;
            }
            set {
                this.maxPINRetriesFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Mode {
            get {
                return this.modeField;
            }
            set {
                this.modeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PIN {
            get {
                return this.pINField;
            }
            set {
                this.pINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptCertificatonHeader {
            get {
                return this.receiptCertificatonHeaderField;
            }
            set {
                this.receiptCertificatonHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptCertificatonTrailer {
            get {
                return this.receiptCertificatonTrailerField;
            }
            set {
                this.receiptCertificatonTrailerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptHeader {
            get {
                return this.receiptHeaderField;
            }
            set {
                this.receiptHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptTrailer {
            get {
                return this.receiptTrailerField;
            }
            set {
                this.receiptTrailerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptTrainingHeader {
            get {
                return this.receiptTrainingHeaderField;
            }
            set {
                this.receiptTrainingHeaderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ReceiptTrainingTrailer {
            get {
                return this.receiptTrainingTrailerField;
            }
            set {
                this.receiptTrainingTrailerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteAddressLine1 {
            get {
                return this.siteAddressLine1Field;
            }
            set {
                this.siteAddressLine1Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteAddressLine2 {
            get {
                return this.siteAddressLine2Field;
            }
            set {
                this.siteAddressLine2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteCity {
            get {
                return this.siteCityField;
            }
            set {
                this.siteCityField = value;
            }
        }
        
        /// <remarks/>
        public int SiteId {
            get {
                return this.siteIdField;
            }
            set {
                this.siteIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SiteIdSpecified {
            get {
                return this.siteIdFieldSpecified;
            }
            set {
                this.siteIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SiteState {
            get {
                return this.siteStateField;
            }
            set {
                this.siteStateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string StoreName {
            get {
                return this.storeNameField;
            }
            set {
                this.storeNameField = value;
            }
        }
        
        /// <remarks/>
        public decimal Surcharge {
            get {
                return this.surchargeField;
            }
            set {
                this.surchargeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SurchargeSpecified {
            get {
                return this.surchargeFieldSpecified;
            }
            set {
                this.surchargeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string TerminalId {
            get {
                return this.terminalIdField;
            }
            set {
                this.terminalIdField = value;
            }
        }
        
        /// <remarks/>
        public int TerminalTimeout {
            get {
                return this.terminalTimeoutField;
            }
            set {
                this.terminalTimeoutField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TerminalTimeoutSpecified {
            get {
                return this.terminalTimeoutFieldSpecified;
            }
            set {
                this.terminalTimeoutFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string TestKeys {
            get {
                return this.testKeysField;
            }
            set {
                this.testKeysField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public WICAuthorityData[] WICAuthorities {
            get {
                return this.wICAuthoritiesField;
            }
            set {
                this.wICAuthoritiesField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class TransactionDetailData {
        
        private string categoryCodeField;
        
        private string categoryDescriptionField;
        
        private string itemDescriptionField;
        
        private decimal itemNumberField;
        
        private bool itemNumberFieldSpecified;
        
        private decimal priceField;
        
        private bool priceFieldSpecified;
        
        private decimal purchaseQuantityField;
        
        private bool purchaseQuantityFieldSpecified;
        
        private decimal purchasedUnitsField;
        
        private bool purchasedUnitsFieldSpecified;
        
        private string subcategoryCodeField;
        
        private string subcategoryDescriptionField;
        
        private decimal uPCPLUField;
        
        private bool uPCPLUFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CategoryCode {
            get {
                return this.categoryCodeField;
            }
            set {
                this.categoryCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CategoryDescription {
            get {
                return this.categoryDescriptionField;
            }
            set {
                this.categoryDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ItemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public decimal ItemNumber {
            get {
                return this.itemNumberField;
            }
            set {
                this.itemNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ItemNumberSpecified {
            get {
                return this.itemNumberFieldSpecified;
            }
            set {
                this.itemNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PriceSpecified {
            get {
                return this.priceFieldSpecified;
            }
            set {
                this.priceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PurchaseQuantity {
            get {
                return this.purchaseQuantityField;
            }
            set {
                this.purchaseQuantityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchaseQuantitySpecified {
            get {
                return this.purchaseQuantityFieldSpecified;
            }
            set {
                this.purchaseQuantityFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal PurchasedUnits {
            get {
                return this.purchasedUnitsField;
            }
            set {
                this.purchasedUnitsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PurchasedUnitsSpecified {
            get {
                return this.purchasedUnitsFieldSpecified;
            }
            set {
                this.purchasedUnitsFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SubcategoryCode {
            get {
                return this.subcategoryCodeField;
            }
            set {
                this.subcategoryCodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SubcategoryDescription {
            get {
                return this.subcategoryDescriptionField;
            }
            set {
                this.subcategoryDescriptionField = value;
            }
        }
        
        /// <remarks/>
        public decimal UPCPLU {
            get {
                return this.uPCPLUField;
            }
            set {
                this.uPCPLUField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool UPCPLUSpecified {
            get {
                return this.uPCPLUFieldSpecified;
            }
            set {
                this.uPCPLUFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class TransactionData {
        
        private System.Nullable<decimal> bIEField;
        
        private bool bIEFieldSpecified;
        
        private string bINField;
        
        private string cashierNumberField;
        
        private System.Nullable<System.DateTime> firstDateToSpendField;
        
        private bool firstDateToSpendFieldSpecified;
        
        private string iCCField;
        
        private System.Nullable<System.DateTime> issuingDateField;
        
        private bool issuingDateFieldSpecified;
        
        private string pANField;
        
        private int traceAuditNumberField;
        
        private bool traceAuditNumberFieldSpecified;
        
        private System.Nullable<decimal> transactionAmountField;
        
        private bool transactionAmountFieldSpecified;
        
        private System.DateTime transactionDateField;
        
        private bool transactionDateFieldSpecified;
        
        private TransactionDetailData[] transactionDetailsField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> BIE {
            get {
                return this.bIEField;
            }
            set {
                this.bIEField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BIESpecified {
            get {
                return this.bIEFieldSpecified;
            }
            set {
                this.bIEFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string CashierNumber {
            get {
                return this.cashierNumberField;
            }
            set {
                this.cashierNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> FirstDateToSpend {
            get {
                return this.firstDateToSpendField;
            }
            set {
                this.firstDateToSpendField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool FirstDateToSpendSpecified {
            get {
                return this.firstDateToSpendFieldSpecified;
            }
            set {
                this.firstDateToSpendFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ICC {
            get {
                return this.iCCField;
            }
            set {
                this.iCCField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<System.DateTime> IssuingDate {
            get {
                return this.issuingDateField;
            }
            set {
                this.issuingDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool IssuingDateSpecified {
            get {
                return this.issuingDateFieldSpecified;
            }
            set {
                this.issuingDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string PAN {
            get {
                return this.pANField;
            }
            set {
                this.pANField = value;
            }
        }
        
        /// <remarks/>
        public int TraceAuditNumber {
            get {
                return this.traceAuditNumberField;
            }
            set {
                this.traceAuditNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TraceAuditNumberSpecified {
            get {
                return this.traceAuditNumberFieldSpecified;
            }
            set {
                this.traceAuditNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<decimal> TransactionAmount {
            get {
                return this.transactionAmountField;
            }
            set {
                this.transactionAmountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionAmountSpecified {
            get {
                return this.transactionAmountFieldSpecified;
            }
            set {
                this.transactionAmountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public System.DateTime TransactionDate {
            get {
                return this.transactionDateField;
            }
            set {
                this.transactionDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TransactionDateSpecified {
            get {
                return this.transactionDateFieldSpecified;
            }
            set {
                this.transactionDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TransactionDetailData[] TransactionDetails {
            get {
                return this.transactionDetailsField;
            }
            set {
                this.transactionDetailsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class ItemsData {
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;
        
        private int pageSizeField;
        
        private bool pageSizeFieldSpecified;
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageSize {
            get {
                return this.pageSizeField;
            }
            set {
                this.pageSizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageSizeSpecified {
            get {
                return this.pageSizeFieldSpecified;
            }
            set {
                this.pageSizeFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class HCLData {
        
        private decimal bINField;
        
        private bool bINFieldSpecified;
        
        private int maxArraySizeField;
        
        private bool maxArraySizeFieldSpecified;
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;

        /// <remarks/>
        public decimal BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BINSpecified {
            get {
                return this.bINFieldSpecified;
            }
            set {
                this.bINFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MaxArraySize {
            get {
                return this.maxArraySizeField;
            }
            set {
                this.maxArraySizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxArraySizeSpecified {
            get {
                return this.maxArraySizeFieldSpecified;
            }
            set {
                this.maxArraySizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class APLData {
        
        private decimal bINField;
        
        private bool bINFieldSpecified;
        
        private int maxArraySizeField;
        
        private bool maxArraySizeFieldSpecified;
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;

        /// <remarks/>
        public decimal BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool BINSpecified {
            get {
                return this.bINFieldSpecified;
            }
            set {
                this.bINFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int MaxArraySize {
            get {
                return this.maxArraySizeField;
            }
            set {
                this.maxArraySizeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MaxArraySizeSpecified {
            get {
                return this.maxArraySizeFieldSpecified;
            }
            set {
                this.maxArraySizeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class TerminalData {
        
        private string serialNumberField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SerialNumber {
            get {
                return this.serialNumberField;
            }
            set {
                this.serialNumberField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class SendTransactionRequest : BaseRequest {
        
        private int siteIdField;
        
        private bool siteIdFieldSpecified;
        
        private TransactionData[] transactionsField;
        
        /// <remarks/>
        public int SiteId {
            get {
                return this.siteIdField;
            }
            set {
                this.siteIdField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SiteIdSpecified {
            get {
                return this.siteIdFieldSpecified;
            }
            set {
                this.siteIdFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TransactionData[] Transactions {
            get {
                return this.transactionsField;
            }
            set {
                this.transactionsField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class ItemsRequest : BaseRequest {
        
        private ItemsData itemsDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ItemsData ItemsData {
            get {
                return this.itemsDataField;
            }
            set {
                this.itemsDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class HCLRequest : BaseRequest {
        
        private HCLData hCLDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public HCLData HCLData {
            get {
                return this.hCLDataField;
            }
            set {
                this.hCLDataField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class APLRequest : BaseRequest {
        
        private APLData aPLDataField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public APLData APLData {
            get {
                return this.aPLDataField;
            }
            set {
                this.aPLDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(APLRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HCLRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemsRequest))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SendTransactionRequest))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class BaseRequest {
        
        private AuthenticationData authenticationDataField;
        
        private TerminalData terminalDataField;
        
        private string versionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public AuthenticationData AuthenticationData {
            get {
                return this.authenticationDataField;
            }
            set {
                this.authenticationDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public TerminalData TerminalData {
            get {
                return this.terminalDataField;
            }
            set {
                this.terminalDataField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Request")]
    public partial class AuthenticationData {
        
        private string passwordField;
        
        private string userField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HCLResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(APLResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ItemsResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TerminalMessagesResponse))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TerminalSettingsResponse))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class BaseResponse {
        
        private ResultData authenticationResultField;
        
        private ResultData serviceResultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResultData AuthenticationResult {
            get {
                return this.authenticationResultField;
            }
            set {
                this.authenticationResultField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ResultData ServiceResult {
            get {
                return this.serviceResultField;
            }
            set {
                this.serviceResultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ResultData {
        
        private string errorDescriptionField;
        
        private string errorMessageField;
        
        private string resultField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ErrorDescription {
            get {
                return this.errorDescriptionField;
            }
            set {
                this.errorDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ErrorMessage {
            get {
                return this.errorMessageField;
            }
            set {
                this.errorMessageField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Result {
            get {
                return this.resultField;
            }
            set {
                this.resultField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class CashierData {
        
        private string numberField;
        
        private string passwordField;
        
        private string userField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string User {
            get {
                return this.userField;
            }
            set {
                this.userField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class WICAuthorityData {
        
        private string aPLFileNameField;
        
        private string bINField;
        
        private string hCLFileNameField;
        
        private string iRNField;
        
        private int majorCardVersionField;
        
        private bool majorCardVersionFieldSpecified;
        
        private string merchantIDField;
        
        private int minorCardVersionField;
        
        private bool minorCardVersionFieldSpecified;
        
        private string nameField;
        
        private int productionKeyVersionField;
        
        private bool productionKeyVersionFieldSpecified;
        
        private int sAMSlotField;
        
        private bool sAMSlotFieldSpecified;
        
        private int testKeyVersionField;
        
        private bool testKeyVersionFieldSpecified;
        
        private int trainingCardPositionField;
        
        private bool trainingCardPositionFieldSpecified;
        
        private int trainingCardValueField;
        
        private bool trainingCardValueFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string APLFileName {
            get {
                return this.aPLFileNameField;
            }
            set {
                this.aPLFileNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string BIN {
            get {
                return this.bINField;
            }
            set {
                this.bINField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string HCLFileName {
            get {
                return this.hCLFileNameField;
            }
            set {
                this.hCLFileNameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string IRN {
            get {
                return this.iRNField;
            }
            set {
                this.iRNField = value;
            }
        }
        
        /// <remarks/>
        public int MajorCardVersion {
            get {
                return this.majorCardVersionField;
            }
            set {
                this.majorCardVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MajorCardVersionSpecified {
            get {
                return this.majorCardVersionFieldSpecified;
            }
            set {
                this.majorCardVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string MerchantID {
            get {
                return this.merchantIDField;
            }
            set {
                this.merchantIDField = value;
            }
        }
        
        /// <remarks/>
        public int MinorCardVersion {
            get {
                return this.minorCardVersionField;
            }
            set {
                this.minorCardVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MinorCardVersionSpecified {
            get {
                return this.minorCardVersionFieldSpecified;
            }
            set {
                this.minorCardVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        public int ProductionKeyVersion {
            get {
                return this.productionKeyVersionField;
            }
            set {
                this.productionKeyVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ProductionKeyVersionSpecified {
            get {
                return this.productionKeyVersionFieldSpecified;
            }
            set {
                this.productionKeyVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int SAMSlot {
            get {
                return this.sAMSlotField;
            }
            set {
                this.sAMSlotField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SAMSlotSpecified {
            get {
                return this.sAMSlotFieldSpecified;
            }
            set {
                this.sAMSlotFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TestKeyVersion {
            get {
                return this.testKeyVersionField;
            }
            set {
                this.testKeyVersionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TestKeyVersionSpecified {
            get {
                return this.testKeyVersionFieldSpecified;
            }
            set {
                this.testKeyVersionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TrainingCardPosition {
            get {
                return this.trainingCardPositionField;
            }
            set {
                this.trainingCardPositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TrainingCardPositionSpecified {
            get {
                return this.trainingCardPositionFieldSpecified;
            }
            set {
                this.trainingCardPositionFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int TrainingCardValue {
            get {
                return this.trainingCardValueField;
            }
            set {
                this.trainingCardValueField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool TrainingCardValueSpecified {
            get {
                return this.trainingCardValueFieldSpecified;
            }
            set {
                this.trainingCardValueFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class FileData {
        
        private byte[] dataField;
        
        private int pageCountField;
        
        private bool pageCountFieldSpecified;
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", IsNullable=true)]
        public byte[] Data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
        /// <remarks/>
        public int PageCount {
            get {
                return this.pageCountField;
            }
            set {
                this.pageCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageCountSpecified {
            get {
                return this.pageCountFieldSpecified;
            }
            set {
                this.pageCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class APLResponse : BaseResponse {
        
        private FileData aPLFileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public FileData APLFile {
            get {
                return this.aPLFileField;
            }
            set {
                this.aPLFileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class HCLResponse : BaseResponse {
        
        private FileData hCLFileField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public FileData HCLFile {
            get {
                return this.hCLFileField;
            }
            set {
                this.hCLFileField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ItemsResponse : BaseResponse {
        
        private ItemData[] itemsField;
        
        private int pageCountField;
        
        private bool pageCountFieldSpecified;
        
        private int pageNumberField;
        
        private bool pageNumberFieldSpecified;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public ItemData[] Items {
            get {
                return this.itemsField;
            }
            set {
                this.itemsField = value;
            }
        }
        
        /// <remarks/>
        public int PageCount {
            get {
                return this.pageCountField;
            }
            set {
                this.pageCountField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageCountSpecified {
            get {
                return this.pageCountFieldSpecified;
            }
            set {
                this.pageCountFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public int PageNumber {
            get {
                return this.pageNumberField;
            }
            set {
                this.pageNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PageNumberSpecified {
            get {
                return this.pageNumberFieldSpecified;
            }
            set {
                this.pageNumberFieldSpecified = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class ItemData {
        
        private string descriptionField;
        
        private decimal numberField;
        
        private bool numberFieldSpecified;
        
        private decimal priceField;
        
        private bool priceFieldSpecified;
        
        private string requirePriceEntryField;
        
        private string scaleMerchandiseField;
        
        private string secondDescriptionField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public decimal Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool NumberSpecified {
            get {
                return this.numberFieldSpecified;
            }
            set {
                this.numberFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public decimal Price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool PriceSpecified {
            get {
                return this.priceFieldSpecified;
            }
            set {
                this.priceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string RequirePriceEntry {
            get {
                return this.requirePriceEntryField;
            }
            set {
                this.requirePriceEntryField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string ScaleMerchandise {
            get {
                return this.scaleMerchandiseField;
            }
            set {
                this.scaleMerchandiseField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string SecondDescription {
            get {
                return this.secondDescriptionField;
            }
            set {
                this.secondDescriptionField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class TerminalMessagesResponse : BaseResponse {
        
        private TerminalMessageData[] terminalMessagesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        public TerminalMessageData[] TerminalMessages {
            get {
                return this.terminalMessagesField;
            }
            set {
                this.terminalMessagesField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.datacontract.org/2004/07/TerminalSyncServices.Response")]
    public partial class TerminalMessageData {
        
        private string codeField;
        
        private string numberField;
        
        private string textField;
        
        private string typeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Code {
            get {
                return this.codeField;
            }
            set {
                this.codeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Number {
            get {
                return this.numberField;
            }
            set {
                this.numberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
    }
}
