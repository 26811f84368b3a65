/*
 * Holds one bank account record as six string properties and does not validate or convert any
 * value.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;

public class bankmodel
{
    public string id { get; set; }
    public string bankname { get; set; }
    public string bankacno { get; set; }
    public string branch { get; set; }
    public string ifsc { get; set; }
    public string isactive { get; set; }

}
