using System;
using System.Xml.Serialization;

namespace UI.Model
{
    public class TerminalSettings
    {
        public enum ModeEnum
        {
            Normal,
            Training,
            Certification
        }

        public int SiteId { get; set; }

        public string Mode { get; set; }

        public string StoreName { get; set; }

        public string ReceiptHeader { get; set; }

        public string ReceiptTrailer { get; set; }

        public string ReceiptTrainingHeader { get; set; }

        public string ReceiptTrainingTrailer { get; set; }

        public string ReceiptCertificatonHeader { get; set; }

        public string ReceiptCertificatonTrailer { get; set; }

        public string SiteAddressLine1 { get; set; }

        public string SiteAddressLine2 { get; set; }

        public string SiteCity { get; set; }

        public string SiteState { get; set; }

        public string TerminalId { get; set; }

        public bool TestKeys { get; set; }

        public decimal Surcharge { get; set; }

        public DateTime? LastSynchronizationTime { get; set; }

        [XmlIgnore]
        public bool IsEmpty
        {
            get { return string.IsNullOrEmpty(this.TerminalId); }
        }

        /// <summary>
        /// The mode the server sends: training, certification, else normal.
        /// </summary>
        public ModeEnum GetMode()
        {
            if ("TRAINING".Equals(this.Mode, StringComparison.OrdinalIgnoreCase))
            {
                return ModeEnum.Training;
            }
            if ("CERTIFICATION".Equals(this.Mode, StringComparison.OrdinalIgnoreCase))
            {
                return ModeEnum.Certification;
            }
            return ModeEnum.Normal;
        }

        public string GetCurrentHeader()
        {
            switch (this.GetMode())
            {
                case ModeEnum.Training:
                    return this.ReceiptTrainingHeader;
                case ModeEnum.Certification:
                    return this.ReceiptCertificatonHeader;
                default:
                    return this.ReceiptHeader;
            }
        }

        public string GetCurrentTrailer()
        {
            switch (this.GetMode())
            {
                case ModeEnum.Training:
                    return this.ReceiptTrainingTrailer;
                case ModeEnum.Certification:
                    return this.ReceiptCertificatonTrailer;
                default:
                    return this.ReceiptTrailer;
            }
        }
    }
}
