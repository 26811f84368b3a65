/*
 * Holds one tender item as twelve string properties. Numeric-looking values such as id, catid and
 * brandid are text and are not validated here.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;

public class tenderitemmodel
{
    public string id { get; set; }
    public string catid { get; set; }
    public string name { get; set; }
    public string description { get; set; }
    public string brandid { get; set; }
    public string units { get; set; }
    public string technicalspecs { get; set; }
    public string remarks { get; set; }
    public string code { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string userid { get; set; }
}
