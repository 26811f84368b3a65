/*
 * Data holders for an enquiry header and its item lines, plus two shapes of a segment tree. One
 * shape is flat with string parent ids, and the other is nested with int ids and child lists.
 * enqheader and enqdetail hold every value as a string, so dates, amounts and flags such as
 * IsTender and ishold are text that is not parsed or validated here. enqdetail carries enqid but
 * has no id of its own.
 */
using GalsaTo.BusinessLayer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileSystemGlobbing.Internal;

public class enqheader
{
    public string id { get; set; }
    public string enqno { get; set; }
    public string enqdate { get; set; }
    public string enqsourceid { get; set; }
    public string enqType { get; set; }
    public string custtype { get; set; }
    public string marketexecutive { get; set; }
    public string fwdmarketexcecutive { get; set; }
    public string businesssegment { get; set; }
    /// <summary>
    /// enqstage, enqstatus and the interaction fields are free strings, so this class allows any
    /// combination of them.
    /// </summary>
    public string enqstage { get; set; }
    public string buisnesssizeid { get; set; }
    public string custinteractiondoneby { get; set; }
    public string custinteractiondoneon { get; set; }
    public string custinteractionremarks { get; set; }
    public string customerid { get; set; }
    public string customername { get; set; }
    public string customeraddr1 { get; set; }
    public string customeraddr2 { get; set; }
    public string city { get; set; }
    public string state { get; set; }
    public string pin { get; set; }
    public string contactname { get; set; }
    public string contactphone { get; set; }
    public string contactdesignation { get; set; }
    public string contactdept { get; set; }
    public string contactemail { get; set; }
    public string quoteid { get; set; }
    public string quoteNo { get; set; }
    public string quotedate { get; set; }
    public string userid { get; set; }
    public string enqstatus { get; set; }
    public string enqstatusremarks { get; set; }
    public string IsEnqFwd { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string createdby { get; set; }
    public string createdon { get; set; }
    public string modifiedby { get; set; }
    public string modifiedon { get; set; }
    public string lastfollowupdate { get; set; }
    public string nextfollowupdate { get; set; }
    /// <summary>
    /// The tender dates, tenderfee, emdamt, BGamt and BGper are independent of IsTender, and
    /// nothing here clears them when IsTender is not set.
    /// </summary>
    public string IsTender { get; set; }
    public string tender_openingon { get; set; }
    public string tender_publishon { get; set; }
    public string tender_dueon { get; set; }
    public string enqrefremarks { get; set; }
    public string splattn { get; set; }
    public string splremarks { get; set; }
    public string tenderfee { get; set; }
    public string emdamt { get; set; }
    public string BGamt { get; set; }
    public string BGper { get; set; }
    public string iscustomermeetingdone { get; set; }
    /// <summary>
    /// holddate and holdremark, like rejectionid and rejectionremark, are kept whatever ishold
    /// holds, with no check that they agree.
    /// </summary>
    public string ishold { get; set; }
    public string holddate { get; set; }
    public string holdremark { get; set; }
    public string rejectionid { get; set; }
    public string rejectionremark { get; set; }
    public string intimationto { get; set; }
    public string dealerid { get; set; }
    public string deptid { get; set; }
    public string country { get; set; }
    public string customerphonenumber { get; set; }
}

public class enqdetail
{
    public string enqid { get; set; }
    public string itemid { get; set; }
    public string itemtype { get; set; }
    public string qtyreqd { get; set; }
    public string deliveryindays { get; set; }
    public string itemremarks { get; set; }
    public string buisnesssegment { get; set; }
    public string coid { get; set; }
    public string boid { get; set; }
    public string fyid { get; set; }
    public string lastfollowupdate { get; set; }
    public string nextfollowupdate { get; set; }
    public string uom { get; set; }

}

/// <summary>
/// Flat segment row: parentid is a string, so rebuilding a tree from these rows means grouping them
/// by comparing text values.
/// </summary>
public class buisnesssegment
{
    public string id { get; set; }
    public string parentid { get; set; }
    public string value { get; set; }
}
/// <summary>
/// Nested segment form. On a new instance child is null, selected is false and id and parentid are
/// 0, so code walking the tree must treat a null child list the same as an empty one.
/// </summary>
public class bsegmentmodel
{
    public int id { get; set; }
    public string value { get; set; }
    public string name { get; set; }
    public int parentid { get; set; }
    public string parentname { get; set; }
    public bool selected { get; set; }
    /// <summary>
    /// Each child is another bsegmentmodel, so the type places no limit on depth.
    /// </summary>
    public List<bsegmentmodel> child { get; set; }
}
