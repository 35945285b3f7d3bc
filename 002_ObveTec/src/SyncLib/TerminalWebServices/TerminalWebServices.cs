namespace SyncLib.TerminalWebServices {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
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
}
