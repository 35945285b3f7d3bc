/*
 * Holds, in settable properties only, the data of one card interaction: the card's PAN and BIN
 * with its WIC authority, the sale's date and reference numbers, the card's issuing and spending
 * dates, its benefit balance lines and any next-month benefits.
 */
using System;
using System.Collections.Generic;

using SoliSYSTEMS.WSPI;

using UI.Model;

namespace POS
{
    /// <summary>
    /// The card read for the interaction in progress, and the sale's numbers.
    /// </summary>
    public class CurrentTransaction
    {
        public string PAN { get; set; }

        public string BIN { get; set; }

        public WICAuthority WICAuthority { get; set; }

        public DateTime TransactionDate { get; set; }

        public int TransactionNumber { get; set; }

        public int TraceAuditNumber { get; set; }

        public int TrxReference { get; set; }

        public string IssuingEntity { get; set; }

        public DateTime IssuingDate { get; set; }

        /// <summary>
        /// Nullable, unlike the other dates, so it can be left unset. The other dates default to
        /// DateTime.MinValue instead.
        /// </summary>
        public DateTime? FirstDateToSpend { get; set; }

        public DateTime ExpirationDate { get; set; }

        /// <summary>
        /// Null until a caller assigns a list, because nothing here creates one.
        /// </summary>
        public List<WICItemStructure> Items { get; set; }

        public NextMonthBenefits NextMonthBenefits { get; set; }
    }
}
