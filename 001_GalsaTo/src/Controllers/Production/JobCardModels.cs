/*
 * Declares the data shapes used by production job card code, as plain classes with auto-properties
 * and no behavior. Flat classes such as hdrjobcardppc, dtljobcardstageppc, jcnparameter and
 * workstationcalendar hold every value as a string, ids and dates included. MainList,
 * ParentCategory, ChildCategory and SubChildCategory instead form a tree: a DataSet plus tabs,
 * each tab holding stages and each stage holding parameters with their dropdown and radio-button
 * options. ChildCategory and SubChildCategory use real bool, int and DateTime fields. Outside that
 * tree, records refer to one another only through shared id strings such as jcnid, templateid,
 * stageid and paramid.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Cors;
using GalsaTo.BusinessLayer.Production;
using Newtonsoft.Json;
using Microsoft.Extensions.Configuration;
using System.Net.Http;



namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// Pairs a job card (jcnid) with a workstation and a start date. row is a string like the other
    /// fields, so nothing at deserialization checks that it is numeric.
    /// </summary>
    public class hdrpriority
    {
        public string row { get; set; }
        public string workstationid { get; set; }
        public string jcnid { get; set; }
        public string startdate { get; set; }
    }

    /// <summary>
    /// Carries the same job card and workstation ids as hdrpriority, but with an sr value in place
    /// of a start date.
    /// </summary>
    public class priority
    {
        public string row { get; set; }
        public string sr { get; set; }
        public string jcnid { get; set; }
        public string workstationid { get; set; }
    }

    #region jobcardlevel2
    /// <summary>
    /// Holds a single value per parameter, unlike the template and job card parameter classes,
    /// which carry value1 and value2.
    /// </summary>
    public class parametertxn
    {
        public string id { get; set; }
        public string paramid { get; set; }
        public string value { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }

    /// <summary>
    /// Bundles raw tables with the tab tree. Both properties are null until assigned, and Json.NET
    /// writes TableData as an object of named table arrays.
    /// </summary>
    public class MainList
    {

        public System.Data.DataSet TableData { get; set; }
        public List<ParentCategory> Paramarray { get; set; }
       
    }
    /// <summary>
    /// This is one tab of the tree. children stays null unless filled, and iscalendarreqd is a
    /// string flag rather than a bool.
    /// </summary>
    public class ParentCategory
    {

        public string tabid { get; set; }
        public string tabname { get; set; }
        public string tabclass { get; set; }
        public string iscalendarreqd { get; set; }
        public System.Collections.Generic.List<ChildCategory> children { get; set; }
    }
    /// <summary>
    /// This is one stage under a tab. closedondate and StartDate are non-nullable DateTime, so an
    /// unset value reads as DateTime.MinValue, and a JSON null for them makes Json.NET throw. The
    /// matching times are kept apart as strings, and isparent is a string while isactivity and
    /// isstagechecked are bools.
    /// </summary>
    public class ChildCategory
    {
        public string stageid { get; set; }
        public string stagename { get; set; }
        public string tabid { get; set; }
        public bool isstagechecked { get; set; }
        public bool isactivity { get; set; }
        public DateTime closedondate { get; set; }
        public string closedattime { get; set; }
        public int complete { get; set; }
        public DateTime StartDate { get; set; }
        public string StartTime { get; set; }
        public string isparent {get;set;}
        public System.Collections.Generic.List<SubChildCategory> subchildren { get; set; }
    }

    /// <summary>
    /// This is one parameter under a stage. Its paramid, value1, value2, stageid and paramuniqid
    /// line up with jcnparameter's fields. dropdownmst and radiobtnnames are null unless filled, so
    /// readers must check before looping over them.
    /// </summary>
    public class SubChildCategory
    {
        public string paramid { get; set; }
        public string paramname { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
        public string tabid { get; set;}
        public string stageid { get; set; }
        public string typeid { get; set; }
        public string typename { get; set; }
        public string columnlength { get; set;}
        public string columnwidth { get; set; }
        public bool isreadonly { get; set; }
        public string paramuniqid { get; set; }
        public List<dropdownmstmodel> dropdownmst { get; set; }
        public List<radiobuttonamesmodel> radiobtnnames { get; set; }
    }

    /// <summary>
    /// This is one option of a dropdown parameter, as an id and name pair.
    /// </summary>
    public class dropdownmstmodel
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// This is one option of a radio-button parameter, carrying a radiovalue in addition to its id
    /// and display name.
    /// </summary>
    public class radiobuttonamesmodel
    {
        public string radioid { get; set; }
        public string radioname { get; set; }
        public string radiovalue { get; set; }

    }

    /// <summary>
    /// This is the header of a process template, with its number, name and effectivefrom value,
    /// scoped by coid, boid and fyid.
    /// </summary>
    public class hdrjobprocess
    {
        public string id { get; set; }
        public string templateno { get; set; }
        public string templatename { get; set; }
        public string effectivefrom { get; set; }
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
    /// Links a template, by templateid, to a model and a drawing file reference.
    /// </summary>
    public class dtljobprocess
    {
        public string id { get; set; }
        public string templateid { get; set; }
        public string modelid { get; set; }
        public string drawingfileref { get; set; }
    }

    /// <summary>
    /// Marks whether a stage is checked in a template and gives its completion percent. Both are
    /// strings.
    /// </summary>
    public class stageparameter
    {
        public string id { get; set; }
        public string templateid { get; set; }
        public string stageid { get; set; }
        public string isstagechecked { get; set; }
        public string completepercent { get; set; }
    }

    /// <summary>
    /// Gives a template's default value1 and value2 for one parameter. jcnparameter carries the
    /// same pair per job card, with stageid and paramuniqid added.
    /// </summary>
    public class templateparameter
    {
        public string id { get; set; }
        public string templateid { get; set; }
        public string paramid { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
    }

    /// <summary>
    /// Holds the per-job-card values for one parameter. stageid and paramuniqid tell apart repeated
    /// uses of the same paramid.
    /// </summary>
    public class jcnparameter
    {
        public string id { get; set; }
        public string jcnid { get; set; }
        public string paramid { get; set; }
        public string value1 { get; set; }
        public string value2 { get; set; }
        public string stageid { get; set; }
        public string paramuniqid { get; set; }
    }


    #endregion

    #region ppcjobcard

    /// <summary>
    /// Holds a single value keyed by job card, workstation and parameter.
    /// </summary>
    public class AdditionalParameters
    {
        public string id { get; set; }
        public string jcnid { get; set; }
        public string wkstnid { get; set; }
        public string paramid { get; set; }
        public string value1 { get; set; }
    }


    /// <summary>
    /// This is the planning job card header. Planned and actual start, end and hours sit side by
    /// side with batch, work order, template, customer, engineer and store references, and every
    /// one is a string.
    /// </summary>
    public class hdrjobcardppc
    {
        public string id { get; set; }
        public string jcn { get; set; }
        public string jcndate { get; set; }
        public string prodcatgid { get; set; }
        public string modelid { get; set; }
        public string drawingfileno { get; set; }
        public string batchsize { get; set; }
        public string batchref { get; set; }
        public string capacity { get; set; }
        public string woid { get; set; }
        public string wono { get; set; }
        public string templateid { get; set; }
        public string customerid { get; set; }
        public string actualstartdate { get; set; }
        public string actualenddate { get; set; }
        public string actualhrs { get; set; }
        public string plannedstartdate { get; set; }
        public string plannedenddate { get; set; }
        public string plannedhrs { get; set; }
        public string engineerid { get; set; }
        public string storeid { get; set; }
        public string technicalspecs { get; set; }
        public string statusid { get; set; }
        public string priority { get; set; }
        public string prodtypeid { get; set; }
        public string targetdate { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string reason { get; set; }
        public string jcntype { get; set; }
        public string deptid { get; set; }
        public string itemid { get; set; }
        public string blankno { get; set; }

    }
    /// <summary>
    /// This is one section line of a job card, with its completion date and an isactivity flag as a
    /// string.
    /// </summary>
    public class dtljobcardppc
    {
        public string id { get; set; }
        public string jcnid { get; set; }
        public string sectionid { get; set; }
        public string completiondate { get; set; }
        public string isactivity { get; set; }
    }

    /// <summary>
    /// Holds one stage's schedule on a job card. Date and time are split into separate string
    /// fields (closedondate and closedattime, startdate and startattime), while ChildCategory pairs
    /// a DateTime with a string time.
    /// </summary>
    public class dtljobcardstageppc
    {
        public string id { get; set; }
        public string jcnid { get; set; }
        public string stageid { get; set; }
        public string isstagechecked { get; set; }
        public string completepercent { get; set; }
        public string closedondate { get; set; }
        public string closedattime { get; set; }
        public string startdate { get; set; }
        public string startattime { get; set; }
        public string priority { get; set; }
        public string loadhrs { get; set; }
        public string handlinghrs { get; set; }
        public string remarks { get; set; }

    }


    /// <summary>
    /// Keeps only the closing date and time of a stage, keyed by job card and stage.
    /// </summary>
    public class dtljobprogressstageppc
    {
        public string id { get; set; }
        public string jcnid { get; set; }
        public string stageid { get; set; }
        public string closedondate { get; set; }
        public string closedattime { get; set; }
    }


    /// <summary>
    /// This is one document attached to a job card. srno orders documents of the same type.
    /// </summary>
    public class documentjobcardppc
    {
        public string id { get; set; }
        public string jcnid { get; set; }
        public string documenttypeid { get; set; }
        public string srno { get; set; }
        public string documentinfo { get; set; }
        public string isactive { get; set; }
    }

    /// <summary>
    /// Describes a workstation calendar range: shift start and hours, off, maintenance, extended
    /// and handling hours, crew size, standard costs and a holiday flag with a reason id.
    /// </summary>
    public class workstationcalendar
    {
        public string workstationid { get; set; }
        public string calendarfromdate { get; set; }
        public string calendartodate { get; set; }
        public string shifstartsat { get; set; }
        public string shifthrs { get; set; }
        public string offhrs { get; set; }
        public string mainthrs { get; set; }
        public string extendedhrs { get; set; }
        public string materialhandlinghrs { get; set; }
        public string stdteamid { get; set; }
        public string noofhelpers { get; set; }
        public string stdmccostperhr { get; set; }
        public string stdlabourcostperhr { get; set; }
        public string isholiday { get; set; }
        public string reasonid { get; set; }
        public string remarks { get; set; }
        public string fyid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }

    }

    /// <summary>
    /// This is a weekday entry, given by id and dayname.
    /// </summary>
    public class weekrestcalendar
    {
        public string id { get; set; }
        public string dayname { get; set; }

    }


    /// <summary>
    /// This is a model master row. lastjcn and srno are strings here alongside the model names,
    /// drawing reference and technical specs.
    /// </summary>
    public class ppcmodelmaster
    {
        public string id { get; set; }
        public string prodcategoryid { get; set; }
        public string modelname { get; set; }
        public string shortname { get; set; }
        public string drawingfileref { get; set; }
        public string technicalspecs { get; set; }
        public string srno { get; set; }
        public string lastjcn { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }


    }
    #endregion


}
