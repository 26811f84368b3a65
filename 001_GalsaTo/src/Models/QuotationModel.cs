/*
 * Data holders for a quotation. There is a header with customer, currency and summed amount
 * fields, item lines with rates, discounts and tax amounts, and separate numbered lists of payment
 * terms, images, terms and conditions, documents and installation notes. All seven classes carry a
 * property named quoteid (Quoteid in Quotepaymentterms), and every value is a string. No class
 * holds a reference to, or a collection of, another. Lines and lists are tied to a header only by
 * that value, and no amount is computed or checked here.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileSystemGlobbing.Internal;

/// <summary>
/// Has both id and quoteid as separate strings, and nothing here keeps them equal.
/// </summary>
public class Quotehdr
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string quoteno { get; set; }
    public string quotedate { get; set; }
    public string enqid { get; set; }
    public string marketexecutive { get; set; }
    public string custtype { get; set; }
    public string customerid { get; set; }
    public string customername { get; set; }
    public string customeraddr1 { get; set; }
    public string customeraddr2 { get; set; }
    public string city { get; set; }
    public string state { get; set; }
    public string pin { get; set; }
    public string customergstno { get; set; }
    public string customercontactpersonname { get; set; }
    public string customercontactpersonphone { get; set; }
    public string customercontactpersondesignation { get; set; }
    public string customercontactpersondepartment { get; set; }
    public string enqNo { get; set; }
    public string enqdate { get; set; }
    public string quotstage { get; set; }
    public string bsegment { get; set; }
    public string ourquoteno { get; set; }
    public string ourquotedate { get; set; }
    /// <summary>
    /// basicamt, discamt, netamt, the tax amounts, cessamt, roundoff and orderamt are independent
    /// strings. The header does not sum its lines or keep orderamt equal to netamt plus the taxes.
    /// </summary>
    public string basicamt { get; set; }
    public string discamt { get; set; }
    public string netamt { get; set; }
    public string igstamt { get; set; }
    public string cgstamt { get; set; }
    public string sgstamt { get; set; }
    public string orderamt { get; set; }
    public string cessamt { get; set; }
    public string roundoff { get; set; }
    public string userid { get; set; }
    public string orderstatus { get; set; }
    public string remarks { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string quoteratetype { get; set; }
    public string senderinfo { get; set; }
    public string country { get; set; }
    public string ordertype { get; set; }
    /// <summary>
    /// conversionrate and currency are plain text, and nothing here converts any amount between
    /// currencies.
    /// </summary>
    public string conversionrate { get; set; }
    public string currency { get; set; }
    public string iscustomermeetingdone { get; set; }
    public string issubmit { get; set; }


}

/// <summary>
/// Each line stores rates next to the amounts they could yield, such as igstrate beside igstamt,
/// and keeps rate, netrate and mrp side by side, all as text. Changing a rate does not update its
/// amount.
/// </summary>
public class Quotedtl
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string itemid { get; set; }
    public string billingdescription { get; set; }
    /// <summary>
    /// isfoc and focqty are separate strings that this class does not keep in step.
    /// </summary>
    public string isfoc { get; set; }
    public string issample { get; set; }
    public string specialcode { get; set; }
    public string packing { get; set; }
    public string uom { get; set; }
    public string gstid { get; set; }
    public string igstrate { get; set; }
    public string sgstrate { get; set; }
    public string cgstrate { get; set; }
    public string cessrate { get; set; }
    public string basicamount { get; set; }
    public string mrp { get; set; }
    public string rate { get; set; }
    public string netrate { get; set; }
    public string orderedquantity { get; set; }
    public string itemdiscpercent { get; set; }
    public string itemdiscamt { get; set; }
    public string netamt { get; set; }
    public string igstamt { get; set; }
    public string cgstamt { get; set; }
    public string sgstamt { get; set; }
    public string cessamt { get; set; }
    public string totalamt { get; set; }
    public string remarks { get; set; }
    /// <summary>
    /// qtyalreadydispatched and qtytodispatch are not derived from orderedquantity, and this class
    /// does not check that they stay within it.
    /// </summary>
    public string qtyalreadydispatched { get; set; }
    public string qtytodispatch { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }

    public string focqty { get; set; }
    public string itemtype { get; set; }
    public string hsnid { get; set; }
    public string rateinfc { get; set; }
}

/// <summary>
/// percent and amount are both stored as text, with no link between them, so setting one leaves the
/// other unchanged.
/// </summary>
public class Quotepaymentterms
{
    public string id { get; set; }
    public string Quoteid { get; set; }
    /// <summary>
    /// srno here and in the list classes below is plain text, so an ordinal sort on it puts "10"
    /// before "2".
    /// </summary>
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
/// Has isactive but no created or modified fields, unlike the other list classes in this group.
/// </summary>
public class quoteimages
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string srno { get; set; }
    public string imageinfo { get; set; }
    public string remarks { get; set; }
    public string isactive { get; set; }


}
/// <summary>
/// termsandconditions, quotedocumentinfo and quoteinstallation share one shape: a numbered entry
/// with a list id, its text, and created and modified fields. None of them has coid or boid.
/// </summary>
public class termsandconditions
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string srno { get; set; }
    public string termsandconditionsid { get; set; }
    public string termsandcondition { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
}
public class quotedocumentinfo
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string srno { get; set; }
    public string documentid { get; set; }
    public string documentinfo { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
}
public class quoteinstallation
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string srno { get; set; }
    public string installationid { get; set; }
    public string installationinfo { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
}
