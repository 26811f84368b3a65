/*
 * Plain data holders for an image entry, a payment request, its confirmation and an issued cheque
 * or transfer record. The payment classes use int ids and decimal amounts, so a new instance
 * starts at 0, while dates, times and account numbers stay strings. imagesArraymodel keeps every
 * value as a string.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileSystemGlobbing.Internal;

public class imagesArraymodel
{
    public string id { get; set; }
    public string irdid { get; set; }
    public string itemid { get; set; }
    public string srno { get; set; }
    public string imageinfo { get; set; }
    public string isactive { get; set; }
    public string remarks { get; set; }
}

public class paymentreqModel
{
   public int id { get; set; }
   public int coid {get; set;}
   public int boid {get; set;}
   public int fyid {get; set;}
   public int userid {get; set;}
   public int reqno {get; set;}
   public string reqdate {get; set;}
   public int accountid {get; set;}
   /// <summary>
   /// currentbalance and amounttopay are independent decimals, and nothing here limits amounttopay
   /// to currentbalance.
   /// </summary>
   public decimal currentbalance {get; set;}
   public decimal amounttopay {get; set;}
   public string bankacno {get; set;}
   public string ifsc {get; set;}
   public int bankid {get; set;}
   public string remarks {get; set;}
   public string paymenttype {get; set;}
   public string poid {get; set;}
   public string reqtime {get; set;}
}

/// <summary>
/// passedamt is a separate decimal from the requested amount and is not checked against it here.
/// </summary>
public class paymentConfirmationModel
{
   public int id { get; set; }
   public int coid {get; set;}
   public int boid {get; set;}
   public int fyid {get; set;}
   public int userid {get; set;}
   public decimal passedamt {get; set;}
   public string managementnotes {get; set;}
}
/// <summary>
/// reqid is an int like paymentreqModel.id, but chequeneft is free text, so this class does not
/// restrict which kinds of transfer it accepts.
/// </summary>
public class chequeissueddetailModel
{
   public int id { get; set; }
   public int reqid {get; set;}
   public string chequeneft {get; set;}
   public decimal tranamt {get; set;}
   public string transdate {get; set;}
   public int bankacid {get; set;}
   public string chequeno {get; set;}
   public string nameoncheque {get; set;}
   public string bankacno {get; set;}
   public string ifsc {get; set;}
}
