/// <summary>
/// Plain property bags with no behaviour, so every rule about their values lives in the code that
/// fills or reads them. Most fields are strings, so amounts, rates, percentages, dates, flags and
/// ids arrive as text and must be parsed where used. itembatchdetailsmodel, levies_pi, levies, lc
/// and expcarriage use int, long or decimal fields instead. Many records carry a piid or invid
/// field. This first header shape holds bill-to and consignee address blocks, custPoNo, approval
/// user ids and invamt, none of which SOPINVOICEheadermodel has.
/// </summary>
public class SOPINVOICEheadermodelxxxxx
{
    public string id { get; set; }
    public string quoteid { get; set; }
    public string oaids { get; set; }
    public string pino { get; set; }
    public string pidate { get; set; }
    public string confirmed { get; set; }
    public string confirmedbyuserid { get; set; }
    public string confirmedon { get; set; }
    public string quoteno { get; set; }
    public string quotedate { get; set; }
    public string revisedbyuserid { get; set; }
    public string revisedon { get; set; }
    public string cancelledon { get; set; }
    public string cancelledbyuserid { get; set; }
    public string invprefix { get; set; }
    public string invpostfix { get; set; }
    public string customerid { get; set; }
    public string customername { get; set; }
    public string customeraddr1 { get; set; }
    public string customeraddr2 { get; set; }
    public string city { get; set; }
    public string state { get; set; }
    public string pin { get; set; }
    public string customergstno { get; set; }
    public string billtocustomerid { get; set; }
    public string billtocustomername { get; set; }
    public string billtocustomeraddr1 { get; set; }
    public string billtocustomeraddr2 { get; set; }
    public string billtocity { get; set; }
    public string billtostate { get; set; }
    public string billtopin { get; set; }
    public string billtocustomergstno { get; set; }
    public string consigneecustomerid { get; set; }
    public string consigneecustomername { get; set; }
    public string consigneecustomeraddr1 { get; set; }
    public string consigneecustomeraddr2 { get; set; }
    public string consigneecity { get; set; }
    public string consigneestate { get; set; }
    public string consigneepin { get; set; }
    public string consigneecustomergstno { get; set; }
    public string custPoNo { get; set; }
    public string custPodate { get; set; }
    public string basicamt { get; set; }
    public string discamt { get; set; }
    public string netamt { get; set; }
    public string igstamt { get; set; }
    public string cgstamt { get; set; }
    public string sgstamt { get; set; }
    public string invamt { get; set; }
    public string userid { get; set; }
    public string approvedbymarketingheaduserid { get; set; }
    public string approvedbycommercialuserid { get; set; }
    public string approvedbyaccountsuserid { get; set; }
    public string remarks { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string invoicetype { get; set; }
    public string currency { get; set; }
    public string conversionrate { get; set; }
    public string invcertification { get; set; }

}
/// <summary>
/// A second header shape with piid beside pino, plus ordertype, isconverttoorder, pendingamt,
/// advanceamt and advancereqd. Unlike the shape above, it has a single customer address, and it has
/// totalamt, cessamt and roundoff instead of invamt.
/// </summary>
public class SOPINVOICEheadermodel
{
    public string id { get; set; }
    public string piid { get; set; }
    public string pino { get; set; }
    public string pidate { get; set; }
    public string quoteid { get; set; }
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
    public string country { get; set; }
    /// <summary>
    /// The casing here is quoteNo, where the shape above uses quoteno. Code that maps fields by
    /// exact, case-sensitive name treats these as different members.
    /// </summary>
    public string quoteNo { get; set; }
    public string quotedate { get; set; }
    public string bsegment { get; set; }
    public string basicamt { get; set; }
    public string discamt { get; set; }
    public string netamt { get; set; }
    public string igstamt { get; set; }
    public string cgstamt { get; set; }
    public string sgstamt { get; set; }
    public string totalamt { get; set; }
    public string cessamt { get; set; }
    public string roundoff { get; set; }
    public string userid { get; set; }
    public string cancelledon { get; set; }
    public string cancelledbyuserid { get; set; }
    public string remarks { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string pitype { get; set; }
    public string isconverttoorder { get; set; }
    public string ordertype { get; set; }
    public string conversionrate { get; set; }
    /// <summary>
    /// Currency is capitalised here but lowercase in the shape above. Code that handles both shapes
    /// by name must use each spelling.
    /// </summary>
    public string Currency { get; set; }
    public string pendingamt { get; set; }
    public string advanceamt { get; set; }
    public string advancereqd { get; set; }
}
/// <summary>
/// One detail line carrying piid, as SOPINVOICEheadermodel does. Quantities, rates, percentages and
/// tax amounts are all strings, so a blank or non-numeric value is held as given and only fails
/// when some code parses it.
/// </summary>
public class SOPINVOICEdetailmodel
{
    public string id { get; set; }
    public string piid { get; set; }
    public string itemid { get; set; }
    public string billingdescription { get; set; }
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
    /// focqty is text here but decimal in itembatchdetailsmodel, so copying between the two needs
    /// an explicit parse.
    /// </summary>
    public string focqty { get; set; }
    public string hsnid { get; set; }

}
/// <summary>
/// A batch row with typed numbers. An unset id, invid, oaid or itemid reads as 0, and an unset qty
/// or focqty as 0m, so a zero cannot be told apart from a value never set. mfgdate and expdate stay
/// text.
/// </summary>
public class itembatchdetailsmodel
{
    public int id { get; set; }
    public int invid { get; set; }
    public int oaid { get; set; }
    public int itemid { get; set; }
    public string packing { get; set; }
    public decimal qty { get; set; }
    public decimal focqty { get; set; }
    public string batch { get; set; }
    public string mfgdate { get; set; }
    public string expdate { get; set; }


}

/// <summary>
/// Matches levies field for field, except that it carries piid where levies carries invid. A row
/// can therefore move between them by copying every other property by name.
/// </summary>
public class levies_pi
{
    public long id { get; set; }
    public long piid { get; set; }
    public int levyid { get; set; }
    /// <summary>
    /// decimal holds base-ten fractions exactly. For example, 0.1m * 3 is exactly 0.3m, while the
    /// same product in double is 0.30000000000000004, so quantity, rate and amount keep no binary
    /// rounding error.
    /// </summary>
    public decimal quantity { get; set; }
    public decimal rate { get; set; }
    public string uom { get; set; }
    public int uomid { get; set; }
    public decimal amount { get; set; }
    /// <summary>
    /// hsncode is a string while uomid and gstid are ints, so a code such as "0401" keeps its
    /// leading zero.
    /// </summary>
    public string  hsncode{ get; set; }
    public int gstid { get; set; }
    public decimal igstamt { get; set; }
    public decimal cgstamt { get; set; }
    public decimal sgstamt { get; set; }
    public decimal igstrate { get; set; }
    public decimal cgstrate { get; set; }
    public decimal sgstrate { get; set; }
}

public class levies
{
    public long id { get; set; }
    /// <summary>
    /// invid is a long here, as in lc and expcarriage, while paymentterms holds invid as a string.
    /// Joining across them needs a conversion.
    /// </summary>
    public long invid { get; set; }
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
    public decimal sgstamt { get; set; }
    public decimal igstrate { get; set; }
    public decimal cgstrate { get; set; }
    public decimal sgstrate { get; set; }
}

public class lc {
    public long id { get; set; }
    public long invid { get; set; }
    public string lcno { get; set; }
    /// <summary>
    /// lcdate and lcamendmentdate are free text with no format enforced. Comparing them as strings
    /// orders them correctly only if every writer uses one sortable format.
    /// </summary>
    public string lcdate { get; set; }
    public string lcamendmentno { get; set; }
    public string lcamendmentdate { get; set; }
    public string lcdescription { get; set; }
    public string lcbankname { get; set; }
    public string lcbankbranch { get; set; }
    public string lcareacode { get; set; }
    public string lctinno { get; set; }
    public string lcvatno { get; set; }
}

/// <summary>
/// Every field after id and invid is free text. An unset one is null rather than empty, so readers
/// must allow for null.
/// </summary>
public class expcarriage {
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
}

/// <summary>
/// All fields, percent and amount included, are strings. As text, srno "10" sorts before "2", so
/// ordering rows by srno needs a numeric parse first.
/// </summary>
public class paymentterms
{
    public string id { get; set; }
    public string invid { get; set; }
    public string srno { get; set; }
    public string paymentterm { get; set; }
    public string percent { get; set; }
    public string amount { get; set; }
}

/// <summary>
/// Compared with paymentterms, this adds paymenttermid beside the paymentterm text, plus createdby
/// and createdon, and carries piid in place of invid.
/// </summary>
public class paymentterms_pi
{
    public string id { get; set; }
    public string piid { get; set; }
    public string srno { get; set; }
    public string paymenttermid { get; set; }
    public string paymentterm { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string percent { get; set; }
    public string amount { get; set; }
  }

/// <summary>
/// Laid out like paymentterms_pi: piid, srno, an id next to the text it belongs to, and createdby
/// and createdon.
/// </summary>
public class termsandconditionsproforma
{
    public string id { get; set; }
    public string piid { get; set; }
    public string srno { get; set; }
    public string termsandconditionsid { get; set; }
    public string termsandcondition { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
}

/// <summary>
/// Every field is a string, including isactive, rating and each id. A flag can arrive as any text,
/// and the reading code decides which values count as set.
/// </summary>
public class CustomerRatingModel
{
    public string id { get; set; }
    public string customerid { get; set; }
    public string rating { get; set; }
    public string remarks { get; set; }
    public string monthlyproduction { get; set; }
    public string shiptoid { get; set; }
    public string eqpttype { get; set; }
    public string pyttypeid { get; set; }
    public string transportid { get; set; }
    public string businesssegmentid { get; set; }
    public string procuringfrom { get; set; }
    public string deliverytypeid { get; set; }
    public string itemsreqid { get; set; }
    public string make { get; set; }
    public string model { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string isactive { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
    public string followup { get; set; }
    /// <summary>
    /// nextfollowupon is text, so nothing here checks that it parses as a date or falls after
    /// createdon.
    /// </summary>
    public string nextfollowupon { get; set; }

}

/// <summary>
/// fromdate and todate are strings with no check that one precedes the other or that either parses.
/// </summary>
public class hdrSaleForecastModel
{
    public string id { get; set; }
    public string mktexec { get; set; }
    public string enqtypeid { get; set; }
    public string fromdate { get; set; }
    public string todate { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string isactive { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
}

/// <summary>
/// Carries saleforcastid, achievedamt beside amt, and its own isactive flag, all as text. Summing
/// amt or achievedamt across rows needs each value parsed first, and a blank value fails that
/// parse.
/// </summary>
public class dtlSaleForecastModel
{
    public string id { get; set; }
    public string saleforcastid { get; set; }
    public string customertype { get; set; }
    public string customerid { get; set; }
    public string itemid { get; set; }
    public string qty { get; set; }
    public string amt { get; set; }
    public string expecteddate { get; set; }
    public string isactive { get; set; }
    public string achievedamt { get; set; }
    public string remarks { get; set; }

}

/// <summary>
/// Mixed casing (fileName, QuoteImageInfo, QuoteId, Quoteno against lowercase coid, boid and fyid)
/// means code that maps these fields by name must match each spelling exactly.
/// </summary>
public class quoteimageModel
{
    public string fileName { get; set; }
    public string QuoteImageInfo { get; set; }
    public string QuoteId { get; set; }
    public string Quoteno { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
}
