namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Order header with every field typed as string. Numeric totals such as poamount, potaxamount
    /// and roundoff arrive as text and need parsing before any arithmetic.
    /// </summary>
    public class poheadermodel
    {
        public string orderid { get; set; }
        public string orderdate {  get; set; }
        public string ordernumber { get; set; } 
        public string ordertypeid { get; set; }
        public string suplid { get; set; }
        public string suplname { get; set; }
        public string supladdress1 { get; set; }
        public string supladdress2 { get; set; }
        public string suplcity { get; set; }
        public string suplstate { get; set; }
        public string suplpincode { get; set; }
        public string suplphoneNo { get; set; }
        public string suplcontactperson { get; set; }
        public string supltaxregistrationnumber { get; set; }
        public string billingaddress { get; set; }
        public string billingcity { get; set; }
        public string billingstate { get; set; }
        public string billingpincode { get; set; }
        public string billinggstin { get; set; }
        public string shippingaddress { get; set; }
        public string shippingcity { get; set; }
        public string shippingstate { get; set; }
        public string shippingpincode { get; set; }
        public string shippinggstin { get; set; }
        public string quotationid { get; set; }
        public string poamount { get; set; }
        public string potaxamount { get; set; }
        public string podiscount { get; set; }
        /// <summary>
        /// The JSON key has to use this exact spelling, pofrieghtamount, and the same goes for
        /// frieghttype. Newtonsoft relaxes only letter case.
        /// </summary>
        public string pofrieghtamount { get; set; }
        public string amendmentnumber { get; set; }
        public string frieghttype { get; set; }
        public string customduty { get; set; }
        public string clgfwdcharges { get; set; }
        public string taxonclgfwdcharges { get; set; }
        public string currency { get; set; }
        public string currencyrate { get; set; }
        public string roundoff { get; set; }
        public string postatus { get; set; }
        
        public string boid { get; set; }
        public string coid { get; set; }
        public string remarks { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
        /// <summary>
        /// shiptoid and billtoid are held next to the free-text billing and shipping fields, so the
        /// same address can arrive both ways.
        /// </summary>
        public string shiptoid { get; set; }
        public string billtoid { get; set; }
        public string shiptocusttype {  get; set; }
        public string fyid { get; set; }
        public string quotationref { get; set; }
        public string costcentreid { get; set; }
        public string isjobwork { get; set; }
        public string levyamount { get; set; }

    }
}
