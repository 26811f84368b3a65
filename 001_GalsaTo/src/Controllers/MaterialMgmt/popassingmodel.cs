namespace GalsaTo.Controllers.MaterialMgmt
{
    /// <summary>
    /// COID and BOID are upper case. Newtonsoft's case-insensitive property match still fills them
    /// from coid and boid.
    /// </summary>
    public class popassingmodel
    {
        public string COID { set; get; }
        public string BOID { set; get; }
        public string userid {  set; get; }
        public string orderid { set; get; }
    }
}
