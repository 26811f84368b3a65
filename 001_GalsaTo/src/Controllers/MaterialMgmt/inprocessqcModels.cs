/*
 * Declares a string-only data shape for an in-process quality check record, used for JSON exchange
 * in material management.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Every field, dates and quantities included, is a string, so no format or range is checked at
    /// this level.
    /// </summary>
    public class inprocessqcmodel
    {
        public string qcid { get; set; }
        public string arnumber { get; set; }
        public string expirydate { get; set; }
        public string mfgdate { get; set; }
        public string qcdate { get; set; }
        public string qcby { get; set; }
        public string nextqcdate { get; set; }
        public string assay { get; set; }
        public string lod { get; set; }
        public string releasedate { get; set; }
        public string quantityapproved { get; set; }
        public string quantityrejected { get; set; }
        public string rejectionreasonid { get; set; }
        public string releaseorderno { get; set; }
    }
}
