namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// One payment term row keyed by orderid, like podetailmodel, deliveryschedulemodel and
    /// termsandconditionsmodel. The audit fields are strings as well.
    /// </summary>
    public class paymenttermmodel
    {
        public string id { set; get; }
        public string orderid { set; get; }
        public string paymenttermid { set; get; }
        public string coid { set; get; }
        public string boid { set; get; }
        public string isactive { set; get; }
        public string createdby { set; get; }
        public string createdon { set; get; }
        public string modifiedby { set; get; }
        public string modifiedon { set; get; }
        public string deactivatedby { set; get; }
        public string deactivatedon { set; get; }
        public string paymentterm {  set; get; }
    }
}
