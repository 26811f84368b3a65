/*
 * Plain data carriers with no behavior: licensemodel and companymodel expose only auto-properties,
 * each a string that starts as null, so an unset field stays distinct from an empty one.
 */
namespace GalsaTo.Controllers.masters
{
    /// <summary>
    /// validtill and isactive are held as text, not as a date or a bool, so any date comparison or
    /// flag test must parse them first.
    /// </summary>
    public class licensemodel
    {
        /// <summary>
        /// The explicit null initializer equals the default for a string property and changes
        /// nothing at run time.
        /// </summary>
        public string id { get; set; } = null;
        public string licensetype { get; set; } = null;
        public string licenseno { get; set; } = null;
        public string validtill { get; set; } = null;
        public string authentication { get; set; } = null;
        public string isactive { get; set; } = null;
    }
    /// <summary>
    /// All fields are strings, so values such as tds_rate, credit_limit, openingbal and credit_days
    /// must be parsed before arithmetic; "12.5" stays text until then.
    /// </summary>
    public class companymodel
    {
        public string id { get; set; } = null;
        public string coid { get; set; } = null;
        public string boid { get; set; } = null;
        public string title { get; set; } = null;
        public string vendorcode { get; set; } = null;
        public string name { get; set; } = null;
        public string categoryid { get; set; } = null;
        public string segmentid { get; set; } = null;
        public string gsTin { get; set; } = null;
        public string pan { get; set; } = null;
        public string address1 { get; set; } = null;
        public string address2 { get; set; } = null;
        public string zone { get; set; } = null;
        public string area { get; set; } = null;
        public string region { get; set; } = null;
        public string city { get; set; } = null;
        public string state { get; set; } = null;
        public string country { get; set; } = null;
        /// <summary>
        /// newCity, newCountry and newState sit beside city, country and state with nothing in this
        /// class linking them, so setting one set leaves the other untouched.
        /// </summary>
        public string newCity { get; set; } = null;
        public string newCountry { get; set; } = null;
        public string newState { get; set; } = null;
        public string pin { get; set; } = null;
        public string mobile_number { get; set; } = null;
        public string phone_number { get; set; } = null;
        public string fax { get; set; } = null;
        public string email { get; set; } = null;
        public string website { get; set; } = null;
        public string tds_applicable { get; set; } = null;
        public string tds_rate { get; set; } = null;
        public string tcs_applicable { get; set; } = null;
        public string tcs_rate { get; set; } = null;
        public string vat_number { get; set; } = null;
        public string vat_date { get; set; } = null;
        public string excise_regn_number { get; set; } = null;
        public string excise_commissionerate { get; set; } = null;
        public string excise_division { get; set; } = null;
        public string excise_range { get; set; } = null;
        public string isactive { get; set; } = null;
        /// <summary>
        /// Creation, modification and deactivation are each stored as a by and on pair, and nothing
        /// here keeps a pair consistent, so both halves must be set together.
        /// </summary>
        public string createdby { get; set; } = null;
        public string createdon { get; set; } = null;
        public string modifiedby { get; set; } = null;
        public string modifiedon { get; set; } = null;
        public string deactivatedby { get; set; } = null;
        public string deactivatedon { get; set; } = null;
        public string credit_days { get; set; } = null;
        public string credit_limit { get; set; } = null;
        public string currency_preference { get; set; } = null;
        public string openingbal { get; set; } = null;
        public string eximcode { get; set; } = null;
        public string iecno { get; set; } = null;
        /// <summary>
        /// Isdealer alone starts with a capital letter, and case-sensitive binding matches that
        /// exact spelling.
        /// </summary>
        public string Isdealer { get; set; } = null;
        public string associateacid { get; set; } = null;
        public string parentid { get; set; } = null;
        public string paymenttermid { get; set; } = null;
        public string mktguserid { get; set; } = null;
        public string territoryid { get; set; } = null;
    }
}
