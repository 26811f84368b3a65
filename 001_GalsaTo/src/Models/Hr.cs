/// <summary>
/// Plain data holders for resume rows, their skill, category, experience and qualification rows,
/// and for advance requests and their approval. No type here has behaviour or holds a reference to
/// another. The link classes and the advance classes use int and decimal properties. The resume,
/// experience and qualification classes keep every value as a string, including ids, dates and
/// salaries. A new instance therefore starts with 0 for numeric properties and null for string
/// ones, and nothing here checks that ids match across types.
/// </summary>
public class resumeskills
{
    public int id { get; set; }
    public int resumeid { get; set; }
    public int skillid { get; set; }
}

public class resumecategory
{
    public int id { get; set; }
    public int resumeid { get; set; }
    public int categoryid { get; set; }
}

/// <summary>
/// ADVANCEAMT and INSTALLMENTAMT are decimals, so they can be compared or summed without parsing.
/// On a new instance both hold 0 until set.
/// </summary>
public class advacerequirement
{
    public int ID { get; set; }
    public int EMPID { get; set; }
    public decimal ADVANCEAMT { get; set; }
    public int ADVANCETYPEID { get; set; }
    public string REASON { get; set; }
    public decimal INSTALLMENTAMT { get; set; }

}
/// <summary>
/// Carries EMPID like advacerequirement but has PASSEDAMT in place of ADVANCEAMT. The two approval
/// properties are free strings, so this class enforces no value format for them.
/// </summary>
public class aproveadvacerequirement
{
    public int ID { get; set; }
    public int EMPID { get; set; }
    public decimal PASSEDAMT { get; set; }
    public decimal INSTALLMENTAMT { get; set; }
    public string APPROVEDBYAUTHORITY { get; set; }
    public string APPROVEDBYHR { get; set; }

}
/// <summary>
/// Both experience lengths are split into separate yy and mm strings, so any arithmetic on them
/// must parse each part first. expfrom and expto are also text, and their order is not checked.
/// </summary>
public class resumeexperience
{
    public string id { get; set; }
    public string resumeid { get; set; }
    public string organization { get; set; }
    public string totexpyy { get; set; }
    public string totexpmm { get; set; }
    public string relevantexpyy { get; set; }
    public string relevantexpmm { get; set; }
    public string positionheld { get; set; }
    public string reportingto { get; set; }
    public string remarks { get; set; }
    public string expfrom { get; set; }
    public string expto { get; set; }
    public string deptid { get; set; }
    public string lastindustrysegment { get; set; }
}

public class resumequalificaiton
{
    public string id { get; set; }
    public string resumeid { get; set; }
    public string qualificationid { get; set; }
    public string institute { get; set; }
    public string passingyear { get; set; }
    public string grades { get; set; }
    public string remarks { get; set; }
}

/// <summary>
/// id here is a string, while resumeid in resumeskills and resumecategory is an int, so matching
/// them requires converting one side.
/// </summary>
public class resumemodel
{
    public string id { get; set; }
    public string sourceid { get; set; }
    public string name { get; set; }
    public string gender { get; set; }
    /// <summary>
    /// dob and age are independent strings, and nothing here recomputes age from dob.
    /// </summary>
    public string dob { get; set; }
    public string age { get; set; }
    public string statusid { get; set; }
    public string phone { get; set; }
    public string email { get; set; }
    public string totexpyy { get; set; }
    public string totexpmm { get; set; }
    public string currentsalary { get; set; }
    public string ctc { get; set; }
    public string expectedsalary { get; set; }
    public string fathername { get; set; }
    public string mothername { get; set; }
    public string husbandname { get; set; }
    public string hometown { get; set; }
    public string currentorg { get; set; }
    public string currentdept { get; set; }
    public string currentdesignation { get; set; }
    public string currentlocation { get; set; }
    public string references { get; set; }
    public string remarks { get; set; }
    public string documents { get; set; }
    public string isactive { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string colorcode { get; set; }
    public string lastindustrysegment { get; set; }
    public string otherContactno { get; set; }
    public string commaddress { get; set; }
    public string co_deptid { get; set; }

    /// <summary>
    /// resumeno is a separate string from id, and the class does not derive one from the other.
    /// </summary>
    public string resumeno { get; set; }
}
