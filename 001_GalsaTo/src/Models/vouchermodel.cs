/*
 * Holds one voucher row with string properties only, so amounts, dates and flags such as ISCONFIRM
 * arrive as text and are not parsed or checked here.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;

public class vouchermodeldata
{
    public string id { get; set; }
    public string COID { get; set; }
    public string BOID { get; set; }
    public string FYID { get; set; }
    public string USERID { get; set; }
    public string VOUCHERNO { get; set; }
    public string ROWNO { get; set; }
    public string VOUCHERDATE { get; set; }
    public string VOUCHERAMOUNT { get; set; }
    public string VOUCHERTYPE { get; set; }
    public string VOUCHERCATEGORY { get; set; }
    public string ACCOUNTID { get; set; }
    /// <summary>
    /// DRCR is free text, and this class does not fix which values mark each side.
    /// </summary>
    public string DRCR { get; set; }
    public string NARRATION { get; set; }
    public string REFID { get; set; }
    public string ISCONFIRM { get; set; }
    public string TRNTYPE { get; set; }
    public string CASHBANKID { get; set; }
    public string TOTALAMOUNT { get; set; }
    public string SUBTRNTYPEID { get; set; }
    public string instno { get; set; }
    public string remarks { get; set; }
    public string instdate { get; set; }
}
