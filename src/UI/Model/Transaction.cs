using System;
using System.Collections.Generic;

namespace UI.Model
{
    public class Transaction
    {
        public Transaction()
        {
            this.Details = new List<TransactionDetail>();
        }

        public decimal? BIE { get; set; }

        public DateTime IssuingDate { get; set; }

        public string BIN { get; set; }

        public string CashierNumber { get; set; }

        public DateTime? FirstDateToSpend { get; set; }

        public string PAN { get; set; }

        public string ICC { get; set; }

        public DateTime TransactionDate { get; set; }

        public int TraceAuditNumber { get; set; }

        public decimal? TransactionAmount { get; set; }

        public List<TransactionDetail> Details { get; set; }

        public void AddDetail(TransactionDetail detail)
        {
            this.Details.Add(detail);
        }
    }
}
