/// <summary>
/// Plain data holders for a call record, problem rows, a closure report and a die detail row. Every
/// property is a string, so dates, times and ids are text. problemfound and fcrcomplaintdie carry
/// fcrid and hdrid as plain strings rather than as references, and no class holds another.
/// </summary>
public class fcrcomplaint
{
    public string id { get; set; }
    public string callno { get; set; }
    public string calltypeid { get; set; }
    public string calldate { get; set; }
    public string calltime { get; set; }
    public string custid { get; set; }
    public string contactperson { get; set; }
    public string phone { get; set; }
    public string remarks { get; set; }
    public string ActiontakenId { get; set; }
    public string fwdto { get; set; }
    public string fwdfor { get; set; }
    public string fwdby { get; set; }
    public string attime { get; set; }
    /// <summary>
    /// atdate and attime are separate strings, as are calldate and calltime, so combining a date
    /// with its time into one moment means parsing both.
    /// </summary>
    public string atdate { get; set; }
    public string status { get; set; }
    public string isactive { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string equipmenttypeid { get; set; }
    public string billinginfo { get; set; }
    public string tobeattendedby { get; set; }
    public string targetdate { get; set; }
    public string eqptsupplieddate { get; set; }
    public string eqpterectedby { get; set; }
    /// <summary>
    /// closedonphone appears here and in closurereport as separate strings, and setting one does
    /// not set the other.
    /// </summary>
    public string closedonphone { get; set; }

}
public class problemfound
{
    public string id { get; set; }
    public string problemfoundid { get; set; }
    public string fcrid { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
}
/// <summary>
/// Has no id or link property of its own, so which call it closes must be known by whoever holds
/// it.
/// </summary>
public class closurereport
{
    public string calltypeid { get; set; }
    public string attendedby { get; set; }
    public string dateofreachingsite { get; set; }
    public string timeofreachingsite { get; set; }
    public string dateofreturning { get; set; }
    public string closedonphone { get; set; }
    public string recommendedsolution { get; set; }
    public string closureremarks { get; set; }
    public string actiontaken { get; set; }
    public string closedby { get; set; }
    public string closedon { get; set; }
}

/// <summary>
/// Every die property is a string, including delivereddate and dispatchdate, so their order is not
/// checked.
/// </summary>
public class fcrcomplaintdie
{

    public string id { get; set; }
    public string hdrid { get; set; }
    public string itemid { get; set; }
    public string ldid { get; set; }
    public string thicknesid { get; set; }
    public string counterangel { get; set; }
    public string innerline { get; set; }
    public string outerline { get; set; }
    public string drawingno { get; set; }
    public string blankno { get; set; }
    public string noofline { get; set; }
    public string fittingid { get; set; }
    public string feedformulationid { get; set; }
    public string formulationremarks { get; set; }
    public string ringstatus { get; set; }
    public string totaltonnage { get; set; }
    public string rollshellstatus { get; set; }
    public string delivereddate { get; set; }
    public string dispatchdate { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }

    public string holesizeid { get; set; }
    public string itemcatg { get; set; }



}
