namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// Every field is a string, so dates and quantities travel as text. An empty string is a value
    /// here, not zero.
    /// </summary>
    public class deliveryschedulemodel
    {
        public string id { set; get; }
        public string orderid { set; get; }
        public string itemid { set; get; }        
        public string remarks { set; get; }
        public string deliverydate {  set; get; }
        public string requiredqty {  set; get; }
        public string receivedqty {  set; get; }
        public string receivedon {  set; get; }
    }
}
