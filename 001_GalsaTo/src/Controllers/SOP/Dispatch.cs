/*
 * Plain data-carrier classes with no behaviour of their own. Every property is a public string, so
 * dates, quantities, weights and amounts are held as text, and any parsing or checking is left to
 * whatever code reads or writes them. The first ten classes all carry a daid property, the one
 * field they share. The two classes keyed by cwoid and the ledger class have no daid, and nothing
 * here links any class to another.
 */
namespace GalsaTo.Controllers.SOP
{
    /// <summary>
    /// One terms-and-conditions row under a daid, holding both termsandconditionsid and the text
    /// itself. srno is a string, so sorting by it compares text: "10" sorts before "2".
    /// </summary>
    public class Dispatchtermsandconditionmodel
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string srno { get; set; }
        public string termsandconditionsid { get; set; }
        public string termsandcondition { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Delivery-schedule row for one itemid under a daid. It keeps qtytobedispatch and dispatchqty
    /// side by side with three separate date strings, and none of them is compared or validated
    /// here.
    /// </summary>
    public class Dispatchdeliveryschedule
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string itemid { get; set; }
        public string remarks { get; set; }
        public string deliverydate { get; set; }
        public string qtytobedispatch { get; set; }
        public string dispatchqty { get; set; }
        public string dispatchon { get; set; }
        public string deliverydatebyproduction { get; set; }
    }
    /// <summary>
    /// Required-document row: documentid beside its free-text documentinfo, plus srno and audit
    /// fields, all as strings.
    /// </summary>
    public class Dispatchdocumentsrequiredmodel
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string srno { get; set; }
        public string documentid { get; set; }
        public string documentinfo { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Packing-list line whose qty, weights, dimensions, totalweight and amount are all strings, so
    /// arithmetic needs parsing first. Without parsing, "2" + "3" concatenates to "23" instead of
    /// adding to 5.
    /// </summary>
    public class Dispatchpackinglistmodel
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string catno { get; set; }
        public string couriertype { get; set; }
        public string description { get; set; }
        public string qty { get; set; }
        public string unit { get; set; }
        public string netweight { get; set; }
        public string grossweight { get; set; }
        public string length { get; set; }
        public string breadth { get; set; }
        public string height { get; set; }
        public string totalweight { get; set; }
        public string amount { get; set; }
        public string packingtypeid { get; set; }
        public string packingmaterialid { get; set; }
        public string shiptypeid { get; set; }
        public string machineref { get; set; }
        public string partref { get; set; }
    }
    /// <summary>
    /// Packing-instruction row shaped like the terms and document rows: srno, an id, its text and
    /// audit fields.
    /// </summary>
    public class DispatchpackingInstruction
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string srno { get; set; }
        public string packinginstructionid { get; set; }
        public string packinginstruction { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Payment-term row that, unlike the other daid rows, also carries coid and boid plus both
    /// percent and amount. The class does not tie percent and amount together, so any amount
    /// derived from a percent is computed elsewhere.
    /// </summary>
    public class Dispatchpaymenttermmodel
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string srno { get; set; }
        public string paymenttermid { get; set; }
        public string paymentterm { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string percent { get; set; }
        public string amount { get; set; }
    }
    /// <summary>
    /// Transport record under a daid. It holds transportid alongside transportname, and the class
    /// keeps no rule that the two agree.
    /// </summary>
    public class Dispatchtransport
    {
        public string id { get; set; }
        public string daid { get; set; }
        public string dispatchqty { get; set; }
        public string dispatchdate { get; set; }
        public string expecteddeliverydate { get; set; }
        public string glrno { get; set; }
        public string glrdate { get; set; }
        public string transportid { get; set; }
        public string transportname { get; set; }
        public string vehicleno { get; set; }
        public string weight { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// The smallest daid-keyed shape: a daid and nothing else.
    /// </summary>
    public class confirmdamodel
    {
        public string daid { get; set; }
    }
    /// <summary>
    /// A daid with two independent remark strings; either can be left null when the object is
    /// bound.
    /// </summary>
    public class acceptdamodel
    {
        public string daid { get; set; }
        public string dispatchremarks { get; set; }
        public string cancelledreason { get; set; }
    }
    /// <summary>
    /// The same daid key with separate checked and approved remark strings.
    /// </summary>
    public class checkapproveamodel
    {
        public string daid { get; set; }
        public string checkedremarks { get; set; }
        public string approvedremarks { get; set; }
    }
    /// <summary>
    /// Keyed by cwoid instead of daid, with three remark strings. A JSON key has to use the exact
    /// spelling acceptedbyreamrks to bind to the third one.
    /// </summary>
    public class acceptcustomizedprojectmodel
    {
        public string cwoid { get; set; }
        public string checkedbyremarks { get; set; }
        public string approvedbyremarks { get; set; }
        public string acceptedbyreamrks { get; set; }
    }
    /// <summary>
    /// Also keyed by cwoid, but holding only the checked and approved remarks, without the third
    /// remark of the class above.
    /// </summary>
    public class confirmirdmodel
    {
        public string cwoid { get; set; }
        public string checkedbyremarks { get; set; }
        public string approvedbyremarks { get; set; }
    }
    /// <summary>
    /// Ledger entry with no daid. It carries company, branch, year, customer and oaid ids with
    /// vtype, refid and refno, and amount and both dates are strings like every other field here.
    /// </summary>
    public class custledger
    {
        public string id { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string userid { get; set; }
        public string customerid { get; set; }
        public string oaid { get; set; }
        public string accountid { get; set; }
        public string vtype { get; set; }
        public string refid { get; set; }
        public string refno { get; set; }
        public string dated { get; set; }
        public string amount { get; set; }
        public string pytmode { get; set; }
        public string instrument_no { get; set; }
        public string instrument_date { get; set; }
        public string remarks { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
}
