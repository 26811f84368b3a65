/*
 * Plain data-carrier classes for finance reports and purchase-service entries, with every field
 * held as a string, including amounts, dates and flags. A trial object nests a list of trialdetail
 * rows and one sumdrcrtrial totals object. The other classes stand alone, and none holds logic or
 * shared state.
 */
using System.Collections.Generic;

namespace GalsaTo.Controllers.FA
{
    /// <summary>
    /// One cash book line with its debit and credit amounts in separate fields. Because rowtotal
    /// and rowno are strings, any sum or numeric ordering needs parsing first; a text sort would
    /// put "10" before "9".
    /// </summary>
    public class cashbookdetail
    {
        public string ID { get; set; }
        public string vno { get; set; }
        public string vdate { get; set; }
        public string accountid { get; set; }
        public string accounthead { get; set; }
        public string narration { get; set; }
        public string dramount { get; set; }
        public string cramount { get; set; }
        public string rowtotal { get; set; }
        public string rowno { get; set; }
    }

    public class trial
    {
        public string id { get; set; }
        public string name { get; set; }
        public string parentgroupid { get; set; }
        /// <summary>
        /// Has no initializer, so it stays null until assigned; code that adds rows must create the
        /// list first.
        /// </summary>
        public List<trialdetail> detail { get; set; }
        /// <summary>
        /// Also null until assigned, so readers of the totals should expect it to be missing.
        /// </summary>
        public sumdrcrtrial sumdrcrtrial { get; set; }
    }

    public class sumdrcrtrial
    {
        public string sumdebit { get; set; }
        public string sumcredit { get; set; }
    }

    public class trialdetail
    {
        public string accounthead { get; set; }
        public string groupid { get; set; }
        public string bal { get; set; }
        public string accountid { get; set; }
        public string debit { get; set; }
        public string credit { get; set; }
    }

    public class reportname
    {
        public string companyname { get; set; }
        public string unitname { get; set; }
        public string unitadd { get; set; }
        public string reportdata { get; set; }
    }

    /// <summary>
    /// Header-level amounts for a purchase-service entry (basic, discount, tax, round-off, TDS and
    /// total), all as text. The matching per-line amounts sit in purchaseservicedetail.
    /// </summary>
    public class purchaseserviceheader
    {
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string id { get; set; }
        public string spvno { get; set; }
        public string spvdate { get; set; }
        public string partyid { get; set; }
        public string partybillno { get; set; }
        public string partybilldate { get; set; }
        public string remarks { get; set; }
        public string isunderrcm { get; set; }
        public string tdsid { get; set; }
        public string tdsamount { get; set; }
        public string basicamount { get; set; }
        public string disamount { get; set; }
        public string igstamount { get; set; }
        public string cgstamount { get; set; }
        public string sgstamountt { get; set; }
        public string roundoffamount { get; set; }
        public string taxableamount { get; set; }
        public string totalamount { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string tdspercent { get; set; }
        public string subtrntypeid { get; set; }
        public string reversecharges { get; set; }
    }

    /// <summary>
    /// Each row carries both its tax amounts and its tax rates as separate strings, so nothing in
    /// this class keeps them consistent with each other.
    /// </summary>
    public class purchaseservicedetail
    {
        public string id { get; set; }
        public string spvid { get; set; }
        public string accountheadid { get; set; }
        public string accounthead { get; set; }
        public string basicamt { get; set; }
        public string disamt { get; set; }
        public string igstamt { get; set; }
        public string cgstamt { get; set; }
        public string sgstamt { get; set; }
        public string taxableamt { get; set; }
        public string totalamt { get; set; }
        public string isitcallowed { get; set; }
        public string hsncode { get; set; }
        public string gstid { get; set; }
        public string igstrate { get; set; }
        public string cgstrate { get; set; }
        public string sgstrate { get; set; }
    }
}
