using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// One item with the indents that ask for it and the supplier purchases on record for it. Each
    /// child row in indents and suppliers carries its own itemid, which should equal this one.
    /// </summary>
    public class indentitems
    {
        public int itemid {  get; set; }
        public string itemname {  get; set; }
        public string itemcode {  get; set; }

        public string oldcode {  get; set; }
        public int gstid { get; set; }
        public string gstname { get; set;}
        public string hsncode { get; set; }
        public decimal quantityrequired {  get; set; }
        public decimal quantityapproved { get; set; }
        /// <summary>
        /// If the JSON has no key for indents or suppliers, Newtonsoft leaves the list null rather
        /// than empty, so readers must check for null.
        /// </summary>
        public List<itemindents> indents { get; set; }

        public List<itemsuppliers> suppliers { get; set; }

    }
    public class itemindents
    {
        public int itemid { get; set; }
        public long indentid { get; set; }
        public long indentnumber { get; set; }
        public string batchno { get; set; }
        public string jobno { get; set; }
        /// <summary>
        /// The date is kept as a string, so it is passed on in whatever text format the sender used
        /// and nothing here parses or checks it.
        /// </summary>
        public string indentdate { get; set; }
        public decimal quantityrequired { get; set; }
        public decimal quantityapproved { get; set; }

    }
    public class itemsuppliers
    {
        public int itemid { get; set; }
        /// <summary>
        /// grnid is a string here, while the other ids in these models are int or long.
        /// </summary>
        public string grnid {  get; set; }
        public string purchasedate { get; set; }
        public decimal purchaserate { get; set; }
        public int supplierid { get; set; }
        public string supplier { get; set; }

        public string gsTin { get; set; }
        public decimal quantityreceived { get; set; }
        public decimal quantityrejected {  get; set; }

    }

    /// <summary>
    /// Header of a list. The listdetailmodel rows point back to it through their own listid.
    /// </summary>
    public class listheadermodel
    {
        public long listid { get; set; }
        public long listno { get; set; }
        public string listdate { get; set; }
        public int userid {  get; set; }
        public decimal valuecustorder { get; set; }
        public decimal  valuestkorder { get; set; }
        public string remarks { get; set; }
        public int coid { get; set; }
        public int boid { get; set; }
        public bool isactive { get; set; }

    }
    /// <summary>
    /// The quantity and rate fields are non-nullable decimals, so a row without a value for them
    /// deserializes as 0 rather than as missing.
    /// </summary>
    public class listdetailmodel
    {

        public int id {  get; set; }
        public int listid { get; set; }
        public int indentid { get; set; }
        public int itemid {  get; set; }
        public int suplid { get; set; }
        public string quoteno { get; set; }
        public string quotedate { get; set; }
        public decimal quoterate { get; set; }
        public decimal itemquantity { get; set; }
        public decimal itemrate { get; set; }
        public decimal laborrate { get; set; }
        public int poid { get; set; }
        public int brandid { get; set; }
        public decimal qtyapproved {  get; set; }
        public string remarks { get; set; }

    }
    public class VendorApprovalItemList
    {
        public int id { get; set; }
        public int approvalid { get; set; }
        public int listid { get; set; }
        public int itemid { get; set; }
        public decimal qtyapproved {  get; set; }
        public decimal approvedrate {  get; set; }
        public decimal qtyrejected {  get; set; }
        public string remarksforappvl { get; set; }

    }
    public class pofollowupmodel
    {
        public int id {  get; set; }
        public int orderid { get; set; }
        public string date { get; set; }
        public string contactperson { get; set; }
        public string contactphone { get; set; }
        public string remarks { get; set; }
        public string settled {  get; set; }
    }
    public class poleviesmodel
    {
        public long id {  get; set; }
        public long orderid { get; set; }
        public int levyid { get; set; }
        public decimal quantity { get; set; }
        public decimal rate { get; set; }
        public string uom { get; set; }
        public int uomid { get; set; }
        public decimal amount { get; set; }
        public string hsncode { get; set; }
        public int gstid { get; set; }
        public decimal igstamt { get; set; }
        public decimal cgstamt { get; set; }
        public decimal sgstamt {  get; set; }
        public decimal igstrate { get; set; }
        public decimal cgstrate { get; set; }
        public decimal sgstrate { get; set; }
    }
    /// <summary>
    /// amount is a string, not a decimal, so its number format is left to whatever code reads it.
    /// </summary>
    public class purchaseEdit
    {
        public int id { get; set; }
        public int accountid { get; set; }
        public string amount { get; set; }
        public string narration { get; set; }
    }
    public class indentsdetailmodel
    {
        public int indentid {  get; set; }
        public int itemid { get; set; }
        public string toorder { get; set; }
        public string brandid { get; set; }
    }
    /// <summary>
    /// Every field is a string, including the ids, priority and rate. Any numeric comparison or
    /// ordering needs a parse first.
    /// </summary>
    public class vendorpriority
    {
        public string supplierid { get; set; }
        public string itemid {  get; set; }
        public string priority {  get; set; }
        public string itemrate {  get; set; }
    }
}
