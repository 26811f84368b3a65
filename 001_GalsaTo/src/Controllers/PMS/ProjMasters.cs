/*
 * Holds data-carrier classes for project management: templates; activity, task and team masters;
 * the project header with its activity and task rows; and daily task logs, follow-ups,
 * reschedules, expenses, installation teams, rosters, images and allocation headers. Every scalar
 * property is a string, so dates, amounts, percentages and flags are plain text. Rows refer to one
 * another through id-valued fields such as projid, msid, actid, taskid and hdrid. The
 * actMainCategory, actSubCategory and actSubChildCategory classes nest through their children
 * lists to form a three-level tree.
 */
using System.Collections.Generic;

namespace GalsaTo.Controllers.PMS
{
    /// <summary>
    /// Each template row carries one msid, one actid and one taskid, so a template with many tasks
    /// spans several rows sharing templatename.
    /// </summary>
    public class projecttemplate
    {
        public string id { get; set; }
        public string templatename { get; set; }
        public string msid { get; set; }
        public string actid { get; set; }
        public string taskid { get; set; }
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
    /// Task master. days is a text count, and dependentid holds one dependency id as a single
    /// string, not a list.
    /// </summary>
    public class taskmodel
    {
        public string id { get; set; }

        public string msid { get; set; }

        public string actid { get; set; }

        public string name { get; set; }

        public string days { get; set; }
        public string dependentid { get; set; }

        public string coid { get; set; }

        public string boid { get; set; }

        public string isactive { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Activity master under an msid, with its own days value as text.
    /// </summary>
    public class hdractivity
    {
        public string id { get; set; }
        public string msid { get; set; }
        public string name { get; set; }
        public string days { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }

    /// <summary>
    /// One row mixes team fields (teamid, name, isteamlead) with member fields (membercode, empid,
    /// empcode), so a team of n members is n rows.
    /// </summary>
    public class teammodel
    {
        public string id { get; set; }
        public string name { get; set; }


        public string teamid { get; set; }
        public string isteamlead { get; set; }
        public string membercode { get; set; }
        public string empid { get; set; }

        public string empcode { get; set; }
        public string coid { get; set; }

        public string boid { get; set; }
        public string isactive { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }
    }

    /// <summary>
    /// Project header. rescheduledate sits next to planstartdate and targetdate instead of
    /// replacing them, so the original target is kept.
    /// </summary>
    public class hdrproject
    {
        public string id { get; set; }

        public string projectname { get; set; }

        public string partyid { get; set; }

        public string oaid { get; set; }
        public string statusid { get; set; }

        public string planstartdate { get; set; }
        public string targetdate { get; set; }

        public string rescheduledate { get; set; }

        /// <summary>
        /// projtemplateid and projtype are text copies of values chosen for the project; nothing
        /// here checks them against the template rows.
        /// </summary>
        public string projtemplateid { get; set; }

        public string projtype { get; set; }

        public string msid { get; set; }
        public string coid { get; set; }

        public string boid { get; set; }
        public string fyid { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }
    }

    /// <summary>
    /// One remark per projid and msid pair, with no audit fields.
    /// </summary>
    public class msremarksproject
    {
        public string id { get; set; }
        public string projid { get; set; }
        public string msid { get; set; }
        public string remarks { get; set; }
    }

    /// <summary>
    /// Activity row of a project. origactid keeps an activity id next to this row's own id, and
    /// activitydays and commdelay are text.
    /// </summary>
    public class dtlproject
    {
        public string id { get; set; }

        public string projid { get; set; }

        public string msid { get; set; }


        public string actname { get; set; }

        public string planstartdate { get; set; }
        public string targetdate { get; set; }

        public string actualstartdate { get; set; }

        public string actualenddate { get; set; }

        /// <summary>
        /// commdelay is stored, not computed here from targetdate and actualenddate.
        /// </summary>
        public string commdelay { get; set; }
        public string responsibilityid { get; set; }

        public string origactid { get; set; }
        public string activitydays { get; set; }


    }

    /// <summary>
    /// Task row of a project. responsibleid, dutyofid and toinformid hold three separate person
    /// ids, and reasongrpid and reasonid form a group-and-item pair.
    /// </summary>
    public class taskproject
    {
        public string id { get; set; }

        public string projid { get; set; }

        public string msid { get; set; }

        public string actid { get; set; }

        public string taskname { get; set; }

        public string plannedstartdate { get; set; }
        public string targetdate { get; set; }

        public string actualstartdate { get; set; }

        public string actualenddate { get; set; }

        public string responsibleid { get; set; }

        public string dutyofid { get; set; }
        public string taskdelay { get; set; }

        public string reasongrpid { get; set; }

        public string reasonid { get; set; }

        public string toinformid { get; set; }
        public string taskdays { get; set; }

        public string remarks { get; set; }

        /// <summary>
        /// origtaskid keeps a task id next to this row's own id, matching origactid on the activity
        /// rows.
        /// </summary>
        public string origtaskid { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }
    }

    /// <summary>
    /// Daily task log, with one row per taskdate. photorecd is a text flag paired with received and
    /// sent dates, and donepercent is a text percentage.
    /// </summary>
    public class taskdtlproject
    {
        public string id { get; set; }

        public string projid { get; set; }

        public string msid { get; set; }

        public string actid { get; set; }

        public string taskid { get; set; }

        public string taskdate { get; set; }

        public string photorecd { get; set; }

        public string photorecdondate { get; set; }
        public string photosentondate { get; set; }

        public string donepercent { get; set; }
        public string dtlworkdone { get; set; }

        public string feedbacktoteam { get; set; }
        public string problemfacedbyteam { get; set; }

        public string remarks { get; set; }
        /// <summary>
        /// discipline, workefficiency and safteyequipused are per-day text assessments stored
        /// alongside the work notes.
        /// </summary>
        public string discipline { get; set; }

        public string workefficiency { get; set; }

        public string safteyequipused { get; set; }


        /// <summary>
        /// The complaint fields tie the entry to a complaint, root problem, section and department
        /// by id, with free-text remarks for each stage.
        /// </summary>
        public string complaintid { get; set; }
        public string rootprobid { get; set; }

        public string sectionid { get; set; }
        public string deptid { get; set; }
        public string mailedondate { get; set; }

        public string permanentimplid { get; set; }
        public string ensureremarks { get; set; }
        public string rootproblmremarks { get; set; }
        public string actiontakenremarks { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }
    }

    /// <summary>
    /// Follow-up entry. nextfollowupdate is stored next to followupdate and is not computed from
    /// it.
    /// </summary>
    public class followupproject
    {
        public string id { get; set; }

        public string projid { get; set; }

        public string msid { get; set; }

        public string actid { get; set; }

        public string priorityid { get; set; }

        public string followupdate { get; set; }

        public string actionreq { get; set; }
        public string actiontaken { get; set; }

        public string actionby { get; set; }
        public string statusid { get; set; }
        public string nextfollowupdate { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }
    }

    /// <summary>
    /// Reschedule entry for one project activity. It has no audit fields, so who changed the date
    /// is not recorded here.
    /// </summary>
    public class rescheduleproject
    {
        public string id { get; set; }

        public string projid { get; set; }

        public string msid { get; set; }

        public string actid { get; set; }

        public string rescheduledate { get; set; }
        public string remarks { get; set; }
    }

    /// <summary>
    /// Top node of a three-level category tree. children is null unless it is assigned, so code
    /// walking the tree must check for null.
    /// </summary>
    public class actMainCategory
    {
        public string id { get; set; }

        public string value { get; set; }

        public string parentGroupId { get; set; }

        public List<actSubCategory> children { get; set; }


    }

    /// <summary>
    /// Middle node. It has the same id, value and parentGroupId fields as the top node and holds
    /// leaf children.
    /// </summary>
    public class actSubCategory
    {
        public string id { get; set; }

        public string value { get; set; }

        public string parentGroupId { get; set; }

        public List<actSubChildCategory> children { get; set; }


    }

    
    /// <summary>
    /// Leaf node. It has no children list, which fixes the tree depth at three.
    /// </summary>
    public class actSubChildCategory
    {
        public string id { get; set; }

        public string value { get; set; }

        public string parentGroupId { get; set; }

    }

    /// <summary>
    /// Project expense line. expamt is text, and the row has created fields but no modified fields.
    /// </summary>
    public class dtlprojectexpenses
    {
        public string id { get; set; }

        public string projid { get; set; }


        public string expid { get; set; }

        public string expamt { get; set; }
        public string expdate { get; set; }

        public string approvedbyid { get; set; }

        public string remarks { get; set; }

        

        public string createdby { get; set; }

        public string createdon { get; set; }

        
    }

    /// <summary>
    /// Installation team member row, linked to its header through hdrid. ismemberselected is a text
    /// flag, and advance and travel bill amounts are text.
    /// </summary>
    public class dtlinstallationteamproject
    {
        public string id { get; set; }
        public string hdrid { get; set; }
        public string memberid { get; set; }
        public string teammembername { get; set; }
        public string ismemberselected { get; set; }
        public string fromdate { get; set; }
        public string todate { get; set; }
        public string remarks { get; set; }
        public string advreqd { get; set; }
        public string advgiven { get; set; }
        public string tabillamt { get; set; }
        public string tabilldate { get; set; }
    }

    /// <summary>
    /// Roster row with no hdrid. It is tied to member, team and project only by their ids.
    /// </summary>
    public class rosterinstallationteamproject
    {
        public string id { get; set; }
        public string memberid { get; set; }
        public string teamid { get; set; }
        public string projid { get; set; }
        public string fromdate { get; set; }
        public string todate { get; set; }
    } 
    /// <summary>
    /// Installation team header, which assigns one team to one project for a date range.
    /// </summary>
    public class hdrinstallationteamproject
    {
        public string id { get; set; }
        public string projid { get; set; }
        public string teamid { get; set; }
        public string fromdate { get; set; }
        public string todate { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Team roster row. It keeps monthid and year alongside fromdate and todate, so the period is
    /// stated twice.
    /// </summary>
    public class hdrteamroster
    {
        public string id { get; set; }
        public string memberid { get; set; }
        public string teamid { get; set; }
        public string projid { get; set; }
        public string monthid { get; set; }
        public string year { get; set; }
        public string fromdate { get; set; }
        public string todate { get; set; }
        public string statusid { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
    }



	/// <summary>
	/// Project image row, keyed by project, activity and msid, with a serial number and imageinfo
	/// text.
	/// </summary>
	public class imghdr
	{
		public string id { get; set; }
		public string projid { get; set; }
		public string actid { get; set; }
		public string msid { get; set; }
		public string srno { get; set; }
		public string imageinfo { get; set; }
		public string isactive { get; set; }
	}
	
	
//-------------------------------project allocation-------------------------------//

	public class hdrprojectAllocation
	{
		/// <summary>
		/// Project allocation header. It records party, contact, order, planned dates and several
		/// text preferences, with no id for a linked project header.
		/// </summary>
		public string id { get; set; }
		public string partyid { get; set; }
		public string projectname { get; set; }
		public string contactpersonid { get; set; }
		public string oaid { get; set; }
		public string oadate { get; set; }
		public string planstartdate { get; set; }
		public string targetdate { get; set; }
		public string projecttype { get; set; }
		public string projectoperationmode { get; set; }
		public string customerprofile { get; set; }
		public string projecturgency { get; set; }
		public string communicationpreference { get; set; }
		/// <summary>
		/// projectallocationuserid is the one user field besides createdby; there are no modified
		/// fields.
		/// </summary>
		public string projectallocationuserid { get; set; }
		public string coid { get; set; }
		public string boid { get; set; }
		public string fyid { get; set; }
		public string createdby { get; set; }
	}

}
