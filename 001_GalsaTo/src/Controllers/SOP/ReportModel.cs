/*
 * Plain data shapes for export carriage, payment terms, transport dispatch, packing lists and
 * debit/credit notes, made only of public auto-properties with no logic. Most fields are strings,
 * so quantities, weights, dates and amounts pass through unparsed and unvalidated until whatever
 * consumes them converts them. Only expcarriage uses long ids, and the two note models use int and
 * decimal. Nothing here ties one class to another, so any link such as invid or noteid is kept by
 * the caller.
 */
namespace GalsaTo.Controllers.SOP
{
    public class expcarriage
    {
        /// <summary>
        /// id and invid are long here, while paymentterms and SOPtransportmodel keep same-named ids
        /// as strings, so values copied between them need conversion.
        /// </summary>
        public long id { get; set; }
        public long invid { get; set; }
        public string precarriageby { get; set; }
        public string placeofreceiptbyprecarriage { get; set; }
        public string vesselflightno { get; set; }
        public string portofloading { get; set; }
        public string portofdischarge { get; set; }
        public string postcarriageby { get; set; }
        public string placeofreceiptbypostcarriage { get; set; }
        public string finaldestination { get; set; }

        /// <summary>
        /// The empty constructor keeps a public parameterless constructor available for JSON or
        /// reflection-based creation.
        /// </summary>
        public expcarriage()
        {

        }
    }
    public class paymentterms
    {
        public string id { get; set; }
        public string invid { get; set; }
        public string srno { get; set; }
        public string paymentterm { get; set; }
        /// <summary>
        /// percent and amount are strings, so text such as "12.5" or an empty value is accepted as
        /// is; nothing here checks the terms of one invoice against each other.
        /// </summary>
        public string percent { get; set; }
        public string amount { get; set; }
        public paymentterms()
        {

        }
    }
    public class SOPtransportmodel
    {
        public string id { get; set; }
        public string invid { get; set; }
        public string transportid { get; set; }
        public string transportname { get; set; }
        public string dispatchqty { get; set; }
        public string dispatchdate { get; set; }
        public string expecteddeliverydate { get; set; }
        public string glrno { get; set; }
        public string glrdate { get; set; }
        public string vehicleno { get; set; }
        public string weight { get; set; }

        public SOPtransportmodel()
        {

        }
    }
    public class SOPpackinglistmodel
    {
        public string id { get; set; }
        public string catno { get; set; }
        public string couriertype { get; set; }
        public string description { get; set; }
        public string qty { get; set; }
        public string unit { get; set; }
        /// <summary>
        /// The weights and the three dimensions are separate free-text fields; nothing derives
        /// totalweight from them, so keeping them consistent is up to the sender.
        /// </summary>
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
        public SOPpackinglistmodel()
        {

        }
    }
    public class SOPDrCrNoteHeaderModel
    {
        public int id { get; set; }
        public int noteno { get; set; }
        public string notedate { get; set; }
        public int partyid { get; set; }
        public string name { get; set; }
        public string address { get; set; }
        public string city { get; set; }
        public string state { get; set; }
        public string country { get; set; }
        public string gstin { get; set; }
        public string drcr { get; set; }
        public int invid { get; set; }
        public int reasonid { get; set; }
        /// <summary>
        /// Amounts are decimal, so currency values avoid binary rounding; totalamt is not computed
        /// here, so a consistent total such as 1000 + 0 + 90 + 90 = 1180 depends on the sender.
        /// </summary>
        public decimal taxableamt { get; set; }
        public decimal igstamt { get; set; }
        public decimal sgstamt { get; set; }
        public decimal cgstamt { get; set; }
        public decimal totalamt { get; set; }
    }
    public class SOPDrCrNoteDetailModel
    {
        public int id { get; set; }
        public int noteid { get; set; }
        public int itemid { get; set; }
        public decimal billedqty { get; set; }
        public decimal noteqty { get; set; }
        public decimal rate { get; set; }
        public decimal taxableamt { get; set; }
        public int gstid { get; set; }
        /// <summary>
        /// The unsuffixed tax fields sit beside their amt counterparts and nothing here relates
        /// them; any calculation between them happens outside these classes.
        /// </summary>
        public decimal igst { get; set; }
        public decimal sgst { get; set; }
        public decimal cgst { get; set; }
        public decimal igstamt { get; set; }
        public decimal sgstamt { get; set; }
        public decimal cgstamt { get; set; }
        public decimal totalamt { get; set; }

        /// <summary>
        /// notetypeid is a non-nullable int, so a JSON payload that omits it deserializes to 0.
        /// </summary>
        public int notetypeid { get; set; }
    }
}
