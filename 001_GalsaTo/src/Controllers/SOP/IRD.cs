/*
 * Two string-only models: a header type and a line type. Each line carries an irdid alongside the
 * header's own id, and both types keep their own statusid and targetdate as text.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaTo.Controllers.SOP
{
    /// <summary>
    /// Header shape with company, branch and year ids, audit fields and tobecheckedby, all held as
    /// text.
    /// </summary>
    public class hdrIRD
    {
        public string id { get; set; }
        public string customerid { get; set; }
        public string irdno { get; set; }
        public string irddate { get; set; }
        public string oaid { get; set; }
        public string targetdate { get; set; }
        public string statusid { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string tobecheckedby { get; set; }
    }
    /// <summary>
    /// Line shape with machine, model and item ids, a text qty, and separate remark fields for sale
    /// and for the department.
    /// </summary>
    public class detailIRD
    {
        public string id { get; set; }
        public string irdid { get; set; }
        public string machineid { get; set; }
        public string modelid { get; set; }
        public string itemid { get; set; }
        public string qty { get; set; }
        public string targetdate { get; set; }
        public string assigneddeptid { get; set; }
        public string remarksbysale { get; set; }
        public string remarksbydept { get; set; }
        public string statusid { get; set; }
    }
}
