/// <summary>
/// Header and line holders for a service purchase entry, with every value stored as a string,
/// amounts and rates included. The header carries totals and the lines carry per-line amounts and
/// rates, but neither class computes or checks them. A header total therefore matches its lines
/// only if the caller sets it so. purchaseservicedetail has an spvid property, and no property
/// holds a list of lines.
/// </summary>
public class purchaseserviceheader
{
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string id { get; set; }
    public string spvno { get; set; }
    public string spvdate { get; set; }
    public string partyid { get; set; }
    public string partybillno { get; set; }
    public string partybilldate { get; set; }
    public string remarks { get; set; }
    public string isunderrcm { get; set; }
    public string tdsid { get; set; }
    public string tdsamount { get; set; }
    public string basicamount { get; set; }
    public string disamount { get; set; }
    public string igstamount { get; set; }
    public string cgstamount { get; set; }
    public string sgstamountt { get; set; }
    public string roundoffamount { get; set; }
    public string taxableamount { get; set; }
    public string totalamount { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
}


/// <summary>
/// isitcallowed is a string rather than a bool, so this class does not fix its accepted values.
/// </summary>
public class purchaseservicedetail
{
    public string id { get; set; }
    public string spvid { get; set; }
    public string accountheadid { get; set; }
    public string accounthead { get; set; }
    public string basicamt { get; set; }
    public string disamt { get; set; }
    public string igstamt { get; set; }
    public string cgstamt { get; set; }
    public string sgstamt { get; set; }
    public string taxableamt { get; set; }
    public string totalamt { get; set; }
    public string isitcallowed { get; set; }
    public string hsncode { get; set; }
    public string gstid { get; set; }
    public string igstrate { get; set; }
    public string cgstrate { get; set; }
    public string sgstrate { get; set; }
}
