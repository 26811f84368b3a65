/*
 * Wraps stored procedures in the db_pms schema, plus one in db_masters and one in db_general, as
 * methods that each return a DataTable or a DataSet. Every method follows the same path.
 * Utility.Init_Hashtable runs first. Utility.AddParameters then fills the collection exposed as
 * Utility.theParams. Finally a new clsObject passes that collection, a fixed procedure name and an
 * ObjectEnum to ReturnObject, and the result is cast to the matching type. Because every method
 * builds in that one shared collection, the setup call has to come before the parameters, and
 * ReturnObject has to come last. Read methods add optional filters only when given; save methods
 * send whole DataTables as structured parameters and log failures through Utility.SaveErrorMsg
 * before rethrowing.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
using System.Transactions;
using System.Security.Authentication.ExtendedProtection;

namespace GalsaTo.BusinessLayer.PMS
{
    /// <summary>
    /// Declares no fields of its own. Connection, which some readers pass to
    /// DataMgr.ReleaseConnection, is not declared in this class, so it must come from ProcessBase.
    /// </summary>
    public class pms : ProcessBase
    {
        /// <summary>
        /// Has nothing to set up, because each method rebuilds its parameter set from the start.
        /// Methods can therefore be called in any order on the same instance.
        /// </summary>
        public pms()
        {
        }

        public System.Data.DataTable savepmsattachmentFile(string entrytype, string userid, string fileName, string fileinfo, string projid, string msid, string actid, string remarks, string tablename)
        {
            try
            {
                // Comes ahead of every AddParameters call, as in all methods here, so the
                // parameters added below are the ones ReturnObject sees.
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                // A null remarks becomes an empty string, so @remarks always carries a text value.
                // The other string arguments are added exactly as the caller passed them.
                if (remarks == null)
                {
                    remarks = "";
                }
                Utility.AddParameters("@projid", SqlDbType.VarChar, projid);
                Utility.AddParameters("@msid", SqlDbType.VarChar, msid);
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                Utility.AddParameters("@actid", SqlDbType.VarChar, actid);

                // The ObjectEnum asks for a DataTable and the result is cast to DataTable. The two
                // must agree: pairing DataTable with the DataSet cast, or the reverse, would throw
                // InvalidCastException at this line.
                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsattachmentFile]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Rethrows with the original stack trace and writes no log entry, unlike the save
                // methods further down that call Utility.SaveErrorMsg first.
                throw;
            }
        }

        public System.Data.DataTable savepmsattachmentFile(string entrytype, string userid, string fileName, string fileinfo, string projid, string msid, string actid, string taskid, string monitid, string remarks, string tablename)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                if (remarks == null)
                {
                    remarks = "";
                }
                Utility.AddParameters("@projid", SqlDbType.VarChar, projid);
                Utility.AddParameters("@msid", SqlDbType.VarChar, msid);
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                Utility.AddParameters("@actid", SqlDbType.VarChar, actid);
                // The two extra ids are plain VarChar text like the others. A null taskid or
                // monitid is added as given, since only remarks is replaced when null.
                Utility.AddParameters("@taskid", SqlDbType.VarChar, taskid);
                Utility.AddParameters("@monitid", SqlDbType.VarChar, monitid);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsattachmentFile]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                throw;
            }
        }

        //---------------pms common api-------------
        public System.Data.DataSet getcommonapipms(int coid, int boid, int fyid,int userid)
        {
            // Reads the shared lookup data for the pms screens from pr_commonapipms. coid, boid,
            // fyid and userid are all sent as Int. There is no try/catch, so any failure reaches
            // the caller directly with no log entry.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_commonapipms]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataSet getcommonapiinstallationteamroster(int coid, int boid, int fyid)
        {
            // Unlike the other common-API readers, this one sends no @userid, so its result
            // depends only on coid, boid and fyid.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_commonapiinstallationteamroster]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataSet getcommonapiprojects(int coid, int boid, int fyid, int userid)
        {
            // Takes the same four Int parameters as getcommonapipms but reads
            // pr_commonapiprojects.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_commonapiprojects]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataSet getcommonapiprojectallocation(int coid, int boid, int fyid, int userid)
        {
            // Takes the same four Int parameters again, this time for
            // pr_commonapiprojectallocation.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_commonapiprojectallocation]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// projid defaults to 0 and is always sent, so the procedure receives 0 rather than no
        /// value when no project is given. The two dates, by contrast, are left out when empty.
        /// </summary>
        public System.Data.DataSet getprojectallocationList(int coid, int boid, int fyid, int userid, int projid = 0, string fromdate = "", string todate = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@projid", SqlDbType.Int, projid);
            // Only the empty string is skipped. A null fromdate is not equal to "" and is still
            // added. Both dates travel as VarChar, so they reach the procedure as whatever text
            // the caller supplies, with no parsing here.
            if (fromdate !="")
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != "")
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            // With only the four required arguments, the call carries @coid, @boid, @fyid, @userid
            // and @projid = 0, and no date parameters.
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getprojectallocationlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Reads a page of customers from pr_getAllCustomerListforpms, which sits in the db_masters
        /// schema rather than db_pms. PageNumber and PageSize are passed through unchanged; this
        /// method does no paging itself.
        /// </summary>
        public System.Data.DataSet CustomerListforpms(int PageNumber, int PageSize, int coid, int boid, string sort = null, string sortorder = null, string search = null)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // sort, sortorder and search default to null, and each is added only when non-null. An
            // empty string is therefore still sent, while a null leaves that parameter out of the
            // call entirely.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCustomerListforpms]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataSet getpmsprojecttemplatelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null) {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null) {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null) {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojecttemplatelist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// projtempid arrives as a string but is declared BigInt, so it has to be numeric text such
        /// as "42" to fit that type.
        /// </summary>
        public System.Data.DataSet getpmsprojecttemplatedata(int coid, int boid, string projtempid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@projtempid", SqlDbType.BigInt, projtempid);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojecttemplatedata]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataTable savepmsprojecttemplate(string Entrytype, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@projtemplate_tvp", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_save_pmsprojtemplate]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Logs the exception message under this method's name together with the caller's
                // UserId, then rethrows, so the error reaches both the log and the caller.
                Utility.SaveErrorMsg(Ex.Message, "savepmsprojecttemplate", UserId);

                throw;
            }
        }

        public System.Data.DataSet getpmsprojectlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string statusid = "", string search = "", int userid = 0)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            // statusid goes as VarChar here, whereas getpmsteamrosterlist declares its statusid as
            // Int. The two methods therefore expect different kinds of value under the same name.
            if (statusid != null && statusid!="")
            {
                Utility.AddParameters("@statusid", SqlDbType.VarChar, statusid);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (userid != 0)
            {
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojectlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads the data for a single projid, which arrives as text and is declared BigInt. The
        /// returned DataSet holds however many tables the procedure returns.
        /// </summary>
        public System.Data.DataSet getpmsprojectdata(int coid, int boid, string projid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@projid", SqlDbType.BigInt, projid);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojectdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// hdrarray, msremarksarray, dtlarray, taskarray, taskdtlarray, followuparray and
        /// reschedulearray each go as their own structured parameter. All seven travel in one call
        /// to pr_save_pmsprojectdata, so every DataTable must match its own table type, and a
        /// mismatch in any one fails the whole call.
        /// </summary>
        public System.Data.DataTable savepmsprojectdata(string Entrytype, string UserId, System.Data.DataTable hdrarray, System.Data.DataTable msremarksarray, System.Data.DataTable dtlarray,
            System.Data.DataTable taskarray, System.Data.DataTable taskdtlarray, System.Data.DataTable followuparray, System.Data.DataTable reschedulearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // The seven structured parameters are added in the same order as the method's
                // arguments. Each name pairs with exactly one argument, so swapping two arguments
                // sends a table under the wrong name.
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@msremarks_proj_tvp", SqlDbType.Structured, msremarksarray);
                Utility.AddParameters("@dtl_proj_tvp", SqlDbType.Structured, dtlarray);
                Utility.AddParameters("@task_proj_tvp", SqlDbType.Structured, taskarray);
                Utility.AddParameters("@taskdtl_proj_tvp", SqlDbType.Structured, taskdtlarray);
                Utility.AddParameters("@followup_proj_tvp", SqlDbType.Structured, followuparray);
                Utility.AddParameters("@reschedule_proj_tvp", SqlDbType.Structured, reschedulearray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_save_pmsprojectdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // The log label here is the string "savepmsprojecttemplate", the same label the
                // template save uses. Log entries from both methods therefore share that label and
                // are told apart only by their message.
                Utility.SaveErrorMsg(Ex.Message, "savepmsprojecttemplate", UserId);

                throw;
            }
        }

        public System.Data.DataTable SaveProjectAllocation(string Entrytype, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_save_pmsprojectallocation]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // This method also logs under "savepmsprojecttemplate", so three methods write
                // entries with that label: the template save, the project save and this one.
                Utility.SaveErrorMsg(Ex.Message, "savepmsprojecttemplate", UserId);

                throw;
            }
        }

        /// <summary>
        /// Builds exactly the same parameter set as the eleven-argument savepmsattachmentFile
        /// overload and calls the same procedure. Nothing in the shown code tells the two apart, so
        /// a change to one leaves them differing unless it is repeated in the other.
        /// </summary>
        public System.Data.DataTable savepmstaskattachmentFile1(string entrytype, string userid, string fileName, string fileinfo, string projid, string msid, string actid, string taskid, string monitid, string remarks, string tablename)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                if (remarks == null)
                {
                    remarks = "";
                }
                Utility.AddParameters("@projid", SqlDbType.VarChar, projid);
                Utility.AddParameters("@msid", SqlDbType.VarChar, msid);
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                Utility.AddParameters("@actid", SqlDbType.VarChar, actid);
                Utility.AddParameters("@taskid", SqlDbType.VarChar, taskid);
                Utility.AddParameters("@monitid", SqlDbType.VarChar, monitid);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsattachmentFile]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                throw;
            }
        }

        //pmsactivitymaster
        public System.Data.DataSet getpmsactivitymasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int milestoneid=0,string search = "")
        {
            // milestoneid is added only when it is above 0, so both the default 0 and any negative
            // value leave it out. search defaults to "" and is therefore sent unless the caller
            // passes null.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (milestoneid >0)
            {
                Utility.AddParameters("@milestoneid", SqlDbType.Int, milestoneid);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            // Calls the procedure with sorting and searching passed through as text; this method
            // does no filtering of its own.
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsactivitymasterlist]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataTable savepmsactivitymasterdata(string Entrytype, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsactivitymasterdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Logs under this method's own name, then rethrows.
                Utility.SaveErrorMsg(Ex.Message, "savepmsactivitymasterdata", UserId);

                throw;
            }
        }

        //pmstaskmaster
        public System.Data.DataSet getpmstaskmasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int milestoneid = 0, int activityid = 0, string search = "")
        {
            // Has two optional filters, each sent only when above 0 and independent of the other.
            // Example: milestoneid 3 with activityid 0 sends @milestoneid = 3 and no @activityid.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (milestoneid > 0)
            {
                Utility.AddParameters("@milestoneid", SqlDbType.Int, milestoneid);
            }
            if (activityid > 0)
            {
                Utility.AddParameters("@activityid", SqlDbType.Int, activityid);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmstaskmasterlist]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataTable savepmstaskmasterdata(string Entrytype, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmstaskmasterdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                Utility.SaveErrorMsg(Ex.Message, "savepmstaskmasterdata", UserId);

                throw;
            }
        }


        public System.Data.DataSet getpmsteamdetailmasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int teamid = 0, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (teamid > 0)
            {
                Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsteamdetailmasterlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Has the same single-table save pattern, sent to pr_savepmsteamdetailmasterdata and
        /// logged under this method's name.
        /// </summary>
        public System.Data.DataTable savepmsteamdetailmasterdata(string Entrytype, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsteamdetailmasterdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                Utility.SaveErrorMsg(Ex.Message, "savepmsteamdetailmasterdata", UserId);

                throw;
            }
        }

        //ACTIVITY TREEVIEW LIST
        public System.Data.DataSet getactivitytreelist(string coid, string boid, string fyid, string projid)
        {
            // All four ids come in as strings but are declared Int, Int, Int and BigInt, so each
            // must be numeric text. Unlike the other readers, this one is wrapped in try/catch and
            // logs its failures.
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@projid", SqlDbType.BigInt, projid);

                return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getactivitytreelist]", Utility.ObjectEnum.DataSet);

            }
            catch (Exception Ex)
            {
                // No user id reaches this method, so the log entry is written with the fixed user
                // value "1".
                Utility.SaveErrorMsg(Ex.Message, "getactivitytreelist", "1");

                throw;
            }
        }

        //Project MOnitoring Master
        public System.Data.DataSet getpmsgridviewlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int projid = 0, int msid = 0, int actid = 0, string search = "")
        {
            // projid, msid and actid are each sent only when above 0, and all as Int. The project
            // readers above send projid as BigInt, but this method takes an int, so a projid
            // outside the Int range cannot be passed through it.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (projid > 0)
            {
                Utility.AddParameters("@projid", SqlDbType.Int, projid);
            }
            if (msid > 0)
            {
                Utility.AddParameters("@msid", SqlDbType.Int, msid);
            }
            if (actid > 0)
            {
                Utility.AddParameters("@actid", SqlDbType.Int, actid);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsgridviewlist]", Utility.ObjectEnum.DataSet);
        }

        //project expense
        public System.Data.DataSet getpmsprojectexpensedata(int coid, int boid, string projid)
        {
            // Reads by a single projid, which is text declared BigInt. It takes the same three
            // arguments as getpmsprojectdata but calls the expense procedure.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@projid", SqlDbType.BigInt, projid);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojectexpensedata]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataTable savepmsprojectexpenses(string Entrytype, string UserId, System.Data.DataTable dtlarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@dtl_projexpense_tvp", SqlDbType.Structured, dtlarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_save_pmsprojectexpense]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                Utility.SaveErrorMsg(Ex.Message, "savepmsprojectexpenses", UserId);

                throw;
            }
        }


        //Installation Team Roster
        public System.Data.DataSet getpmsprojectinstallationteamdata(int coid, int boid, string projid)
        {
            // Reads by coid, boid and a BigInt projid given as text, for the installation-team
            // procedure.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@projid", SqlDbType.BigInt, projid);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojectinstallationteamdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends three structured tables, hdrarray, dtlarray and rosterarray, each under its own
        /// projinstallteam parameter name, all in one call. Each must match the table type declared
        /// for its name.
        /// </summary>
        public System.Data.DataTable savepmsprojectinstallationteam(string Entrytype, string UserId, System.Data.DataTable hdrarray, System.Data.DataTable dtlarray, System.Data.DataTable rosterarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSMP = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_projinstallteam_tvp", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtl_projinstallteam_tvp", SqlDbType.Structured, dtlarray);
                Utility.AddParameters("@roster_projinstallteam_tvp", SqlDbType.Structured, rosterarray);

                return (System.Data.DataTable)theClsObjectSMP.ReturnObject(Utility.theParams, "[db_pms].[pr_save_pmsprojectinstallationteam]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Logs under this method's own name before rethrowing.
                Utility.SaveErrorMsg(Ex.Message, "savepmsprojectinstallationteam", UserId);

                throw;
            }
        }

        public System.Data.DataSet getpmsprojectsitewiseteamallocationdata(int coid, int boid, string projtype,  string teamid = "", string projid = "",string fromDate = "", string toDate = "" ,string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@projtype", SqlDbType.Char, projtype);
            if (teamid != null && teamid != "")
            {
                Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
            }
            if (projid != null && projid != "")
            {
                Utility.AddParameters("@projid", SqlDbType.Int, projid);
            }
            if (fromDate != null)
            {
                Utility.AddParameters("@fromDate", SqlDbType.VarChar, fromDate);
            }
            if (toDate != null)
            {
                // search is checked on its own, whatever the outcome of the toDate check before
                // it.
                Utility.AddParameters("@toDate", SqlDbType.VarChar, toDate);
            }if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsprojectsitewiseteamallocationdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// memberid is always sent. The dates are added whenever they are non-null, so with the
        /// defaults the procedure receives two empty VarChar strings rather than no dates at all.
        /// </summary>
        public System.Data.DataSet checkpmsteammemberexists(int memberid, string fromDate = "", string toDate = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@memberid", SqlDbType.Int, memberid);
            if (fromDate != null)
            {
                Utility.AddParameters("@fromDate", SqlDbType.VarChar, fromDate);
            }
            if (toDate != null)
            {
                Utility.AddParameters("@toDate", SqlDbType.VarChar, toDate);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_checkteammemberexists]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Every optional string filter except search is skipped when null or empty. teamid,
        /// monthid, year and statusid are sent as Int, and the two dates as Date, all from text.
        /// Each value must therefore be numeric text or a date string that the Date type accepts.
        /// </summary>
        public System.Data.DataSet getpmsteamrosterlist(int coid, int boid, int userid, string teamid = "", string monthid = "", string year = "", string statusid = "", string fromDate = "", string toDate = "", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid); 
            if (teamid != null && teamid != "")
            {
                Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
            }
            if (monthid != null && monthid != "")
            {
                Utility.AddParameters("@monthid", SqlDbType.Int, monthid);
            }
            if (year != null && year != "")
            {
                Utility.AddParameters("@year", SqlDbType.Int, year);
            }
            if (statusid != null && statusid != "")
            {
                Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
            }
            if (fromDate != null && fromDate != "")
            {
                Utility.AddParameters("@fromDate", SqlDbType.Date, fromDate);
            }
            if (toDate != null && toDate != "")
            {
                Utility.AddParameters("@toDate", SqlDbType.Date, toDate);
            }
            // search is skipped only when null, so its "" default is sent as an empty VarChar.
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsteamrosterlist]", Utility.ObjectEnum.DataSet);
        }
        public System.Data.DataSet getpmsteammemberrosterdata(int coid, int boid, int memberid = 0, int monthid = 0, int year = 0, int projid = 0)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();
            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid); 
            if (memberid >0)
            {
                Utility.AddParameters("@memberid", SqlDbType.Int, memberid);
            }
            if (projid > 0)
            {
                Utility.AddParameters("@projid", SqlDbType.Int, projid);
            }
            if (monthid > 0)
            {
                Utility.AddParameters("@monthid", SqlDbType.Int, monthid);
            }
            if (year > 0)
            {
                Utility.AddParameters("@year", SqlDbType.Int, year);
            }
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsteammemberrosterdata]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataTable savepmsteamrosterdata(string coid, string boid, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_updatepmsteamrosterdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Logs under "savepmsprojectinstallationteam", the label the installation-team
                // save also uses.
                Utility.SaveErrorMsg(Ex.Message, "savepmsprojectinstallationteam", UserId);

                throw;
            }
        }

        //----MatertialPackingList

        //---------------pms packinglistcommon api-------------
        public System.Data.DataSet getcommonapipackinglist(int coid, int boid, int fyid, int userid)
        {
            // Reads the packing-list lookups with the same four Int parameters as the other
            // common-API readers.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcommonapipackinglist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Follows the same paging rules as the other list readers: sorting parameters are sent
        /// when non-null, and the "" search default is sent as an empty string.
        /// </summary>
        public System.Data.DataSet getpmspackinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmspackinglist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// id is text declared BigInt and is always sent.
        /// </summary>
        public System.Data.DataSet getpmspackinglistdata(int coid, int boid, string id)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmspackinglistdata]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataTable savepmsmasterpackinglist(string Entrytype, string UserId, System.Data.DataTable hdrarray, System.Data.DataTable dtlarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtl_proj_tvp", SqlDbType.Structured, dtlarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsmasterpackinglistdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                Utility.SaveErrorMsg(Ex.Message, "savepmsmasterpackinglist", UserId);

                throw;
            }
        }

        /// <summary>
        /// Sends customerid, text declared BigInt, on every call together with coid, boid and fyid;
        /// there is no optional filter here.
        /// </summary>
        public System.Data.DataSet getcustOAlistforpms(int coid, int boid, int fyid, string customerid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@customerid", SqlDbType.BigInt, customerid);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcustOAlistforpms]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataSet getcustwolistforpms(int coid, int boid, int fyid, string oaid)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@oaid", SqlDbType.BigInt, oaid);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcustwolistforpms]", Utility.ObjectEnum.DataSet);
        }

        //--------------pms-dispatch packinglist

        public System.Data.DataSet getpmsdispatchpackinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            // Uses the same paging and optional-parameter rules as getpmspackinglist, but reads
            // the dispatch procedure.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsdispatchpackinglist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// id is text declared BigInt and is always sent.
        /// </summary>
        public System.Data.DataSet getpmsdispatchpackinglistdata(int coid, int boid, string id)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSMP = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);

            return (System.Data.DataSet)theClsObjectSMP.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmsdispatchpackinglistdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends the header and detail tables in one call, under the same two parameter names the
        /// packing-list save uses, to pr_savepmsdispatchpackinglistdata.
        /// </summary>
        public System.Data.DataTable savepmsdispatchpackinglist(string Entrytype, string UserId, System.Data.DataTable hdrarray, System.Data.DataTable dtlarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtl_proj_tvp", SqlDbType.Structured, dtlarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmsdispatchpackinglistdata]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                Utility.SaveErrorMsg(Ex.Message, "savepmsdispatchpackinglist", UserId);

                throw;
            }
        }

        //--------------pms-tour

        //---------------pms tourcommon api-------------

        public System.Data.DataSet getcommonapitour(int coid, int boid, int fyid, int userid)
        {
            // Reads the tour lookups with the same four Int parameters as the other common-API
            // readers.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcommonapitour]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Uses the same paging and optional-parameter rules as the other list readers.
        /// </summary>
        public System.Data.DataSet getpmstourprogrammelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmstourprogrammelist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// id is text declared BigInt and is always sent.
        /// </summary>
        public System.Data.DataSet getpmstourprogrammedata(int coid, int boid, string id)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmstourprogrammedata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends header and detail tables in one call to pr_savepmstourprogramme.
        /// </summary>
        public System.Data.DataTable savepmstourprogramme(string Entrytype, string UserId, System.Data.DataTable hdrarray, System.Data.DataTable dtlarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtl_proj_tvp", SqlDbType.Structured, dtlarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmstourprogramme]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Logs under "savepmsmasterpackinglist", the label the packing-list save also
                // uses, so failures from the two saves share that label.
                Utility.SaveErrorMsg(Ex.Message, "savepmsmasterpackinglist", UserId);

                throw;
            }
        }

        //cust mail
        public System.Data.DataSet getcommonapicustmail(int coid, int boid, int fyid, int userid)
        {
            // Reads the customer-mail lookups with the same four Int parameters as the other
            // common-API readers.
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcommonapicustmail]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Uses the same paging and optional-parameter rules as the other list readers.
        /// </summary>
        public System.Data.DataSet getpmscustmaillist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmscustmaillist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// id is text declared BigInt and is always sent.
        /// </summary>
        public System.Data.DataSet getpmscustmaildata(int coid, int boid, string id)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getpmscustmaildata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends a single header table to pr_savepmscustmail and logs under this method's name on
        /// failure.
        /// </summary>
        public System.Data.DataTable savepmscustmail(string Entrytype, string UserId, System.Data.DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdr_proj_tvp", SqlDbType.Structured, hdrarray);

                return (System.Data.DataTable)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_savepmscustmail]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                Utility.SaveErrorMsg(Ex.Message, "savepmscustmail", UserId);

                throw;
            }
        }

        /// <summary>
        /// search is skipped when null or empty, unlike the paged lists, which send an empty
        /// search.
        /// </summary>
        public System.Data.DataSet getcustomersforcustmail(int coid, int boid, string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                if (search != null && search != "")
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }

                return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcustomersforcustmail]", Utility.ObjectEnum.DataSet);
            }
            catch(Exception Ex)
            {
                throw;
            }
            finally
            {
                // Runs after the result is produced or the exception is rethrown, passing
                // Connection to DataMgr.ReleaseConnection in both cases.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        public System.Data.DataSet getcustomerwiseproject(int coid, int boid, string customerid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                if (customerid != null && customerid != "")
                {
                    Utility.AddParameters("@customerid", SqlDbType.BigInt, customerid);
                }

                return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getcustomerwiseproject]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// id is added only when it is neither null nor empty. Connection is released in finally
        /// whether the call returns or throws.
        /// </summary>
        public System.Data.DataSet getreplyhistory(int coid, int boid, string id)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                if (id != null && id != "")
                {
                    Utility.AddParameters("@id", SqlDbType.BigInt, id);
                }

                return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_getreplyhistory]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception Ex)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }

        public System.Data.DataTable savereplyhistoryFile(string entrytype, string userid, string fileName, string fileinfo, string Id, string replyrecdon, string remarks, string tablename)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theClsObjectSMP = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                if (remarks == null)
                {
                    remarks = "";
                }
                // replyrecdon goes in without a null or empty check, so its text has to be a value
                // that the DateTime type accepts.
                Utility.AddParameters("@replyrecdon", SqlDbType.DateTime, replyrecdon);
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                Utility.AddParameters("@id", SqlDbType.VarChar, Id);

                return (System.Data.DataTable)theClsObjectSMP.ReturnObject(Utility.theParams, "[db_pms].[pr_savereplyhistoryFile]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                throw;
            }
        }

        /// <summary>
        /// partyid and oaid are always sent as BigInt. projid defaults to null and is added only
        /// when the caller gives one. An empty string is not null, so it would still be added under
        /// the BigInt declaration.
        /// </summary>
        public System.Data.DataSet checkduplicateproject(string partyid, string oaid, string projectname, string projid = null)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@partyid", SqlDbType.BigInt, partyid);
            Utility.AddParameters("@oaid", SqlDbType.BigInt, oaid);
            Utility.AddParameters("@projectname", SqlDbType.VarChar, projectname);
            if(projid!=null)
            {
                Utility.AddParameters("@projid", SqlDbType.BigInt, projid);
            }

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_checkduplicateproject]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Both dates are required and always sent as Date. checkpmsteammemberexists, by contrast,
        /// sends them as VarChar and adds them only when non-null.
        /// </summary>
        public System.Data.DataSet getpmscheckmemberroster(int memberid, string fromdate, string todate)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@memberid", SqlDbType.Int, memberid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);

            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_checkmemberroster]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends pswd as VarChar along with coid and boid, both text declared Int, and returns the
        /// procedure's DataSet unchanged. This method makes no comparison of its own, so the caller
        /// decides from what the result contains.
        /// </summary>
        public System.Data.DataSet verifyeditproject(string coid, string boid, string pswd)
        {
            Utility.Init_Hashtable();
            clsObject theClsObjectSPM = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@pswd", SqlDbType.VarChar, pswd);
            
            return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_pms].[pr_verifyeditprojpswd]", Utility.ObjectEnum.DataSet);
        }

        public System.Data.DataSet getemaildetail(string userid)
        {
            try
            {

                Utility.Init_Hashtable();
                clsObject theClsObjectSPM = new clsObject();
                if (userid != null)
                {
                    Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
                }

                return (System.Data.DataSet)theClsObjectSPM.ReturnObject(Utility.theParams, "[db_general].[pr_getemaildetail]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception Ex)
            {
                throw;
            }
        }


    }
}
