namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Quantities, rates, discounts and GST amounts are strings. brandid and selectedbrandid are
    /// separate fields, and readers must parse them and handle empty text.
    /// </summary>
    public class podetailmodel
    {
        public string id { set; get; }    
        public string orderid { set; get; }
        public string itemid { set; get; }
        public string orderedquantity { set; get; }
        public string receivedquantity { set; get; }
        public string itemname { set; get; }
        public string itemrate { set; get; }
        public string itemuom { set; get; }
        public string itemdiscount { set; get; }
        public string itemtax { set; get; }
        public string netrate { set; get; }
        public string indentid {  set; get; }
        public string remarks {  set; get; }
        public string brandid {  set; get; }
        public string gstid { set; get; }
        public string igstamount { set; get; }
        public string cgstamount { set; get; }
        public string sgstamount { set; get; }
        public string selectedbrandid { set; get; }
        public string bomversion { set; get; }
        public string discpercent {  set; get; }
    }
}
