/*
 * Wraps HR stored procedures in the db_hr schema for resume listing, detail, saving, status
 * updates and upload records, for advance-payment requests and approvals, and for HR report
 * queries. Every method follows the same sequence: call Utility.Init_Hashtable, create a
 * clsObject, register named parameters through Utility.AddParameters, then hand Utility.theParams
 * and the procedure name to ReturnObject and cast the result to match the ObjectEnum value
 * requested. The parameter collection belongs to the Utility type rather than to this instance, so
 * all methods share it, and each method's initialise, add and execute steps have to run together
 * without another call mixed in. Optional arguments are mostly sent only when non-null and
 * non-empty and are otherwise left out of the call.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;

namespace GalsaTo.BusinessLayer.HR
{
    /// <summary>
    /// Derives from ProcessBase, whose Transaction and Connection members are used only in
    /// Getallreportdata's catch and finally blocks.
    /// </summary>
    public class HRmodule : ProcessBase
    {
        public HRmodule()
        {

        }
        /// <summary>
        /// Sends coid, boid, fyid and userid as Int parameters to pr_commonapihr and returns the
        /// procedure output as a DataSet.
        /// </summary>
        public DataSet GetCommonApi(int coid, int boid, int fyid, int userid)

        {
            // Init_Hashtable runs first in every method here, ahead of the AddParameters calls
            // whose entries ReturnObject later reads from Utility.theParams.
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // The cast has to agree with the ObjectEnum value passed alongside it; requesting one
            // shape and casting to the other would throw InvalidCastException at runtime.
            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_commonapihr]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Always sends the page number, page size, coid and boid, with coid and boid arriving as
        /// strings but declared Int. Each of the seven filter strings is added only when non-null
        /// and non-empty, so a call that keeps every default passes just those four parameters.
        /// </summary>
        public DataSet Getresumelist(int PageNumber, int PageSize, string coid, string boid , string sort = "", string sortorder = "", string search = "", string resumestatus ="", string deptid= "", string fromdate = "", string todate = "")

        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", System.Data.SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);

            // Example: sort "name" with sortorder "" sends @sort and leaves @sortorder out of the
            // call entirely, rather than passing an empty value.
            if (sort != null && sort != "")
            {
               Utility.AddParameters("@sort", System.Data.SqlDbType.Char, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.Char, sortorder);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            if (resumestatus != null && resumestatus != "")
            {
                Utility.AddParameters("@resumestatus", System.Data.SqlDbType.VarChar, resumestatus);
            }
            if (deptid != null && deptid != "")
            {
                Utility.AddParameters("@deptid", System.Data.SqlDbType.VarChar, deptid);
            }
            // fromdate and todate are declared VarChar and sent as text, unlike dueon in
            // UpdateResumeStatus, which is declared Date.
            if (fromdate != null && fromdate != "")
            {
                Utility.AddParameters("@fromdate", System.Data.SqlDbType.VarChar, fromdate);
            }
            if (todate != null && todate != "")
            {
                Utility.AddParameters("@todate", System.Data.SqlDbType.VarChar, todate);
            }
            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getresumelist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Sends the whole experience table as one Structured (table-valued) parameter, so the
        /// DataTable's columns must line up with the table type the procedure declares. The
        /// procedure output comes back as a DataTable.
        /// </summary>
        public DataTable SaveResumeExperience(DataTable resumeexp, int userid)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@resumeexperience", System.Data.SqlDbType.Structured, resumeexp);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_saveresumeexperience]", Utility.ObjectEnum.DataTable);
        }
        public DataTable SaveResumeQualification(DataTable resumequal, int userid)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@resumequalification", System.Data.SqlDbType.Structured, resumequal);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_saveresumequalification]", Utility.ObjectEnum.DataTable);
        }

        public DataTable InsertUpdateresume(string entrytype, string userid, DataTable dt_hdrresume, DataTable dt_resumeskill, DataTable dt_resumecategory, string coid, string boid, string fyid)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@hdrresume", System.Data.SqlDbType.Structured, dt_hdrresume);
            Utility.AddParameters("@resumeskills", System.Data.SqlDbType.Structured, dt_resumeskill);
            Utility.AddParameters("@resumecategory", System.Data.SqlDbType.Structured, dt_resumecategory);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);


            return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_savehdrresume]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Fetches the record for one resumeid within the given coid, boid and fyid scope and
        /// returns it as a DataSet.
        /// </summary>
        public DataSet Getresumedetail(int coid, int boid, int fyid, int resumeid)

        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            Utility.AddParameters("@resumeid", System.Data.SqlDbType.Int, resumeid);
            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getresumedetails]", Utility.ObjectEnum.DataSet);
        }
        public DataSet GetDuplicateEMorMNO(int coid, int boid, int fyid, string mobileno = "", string email = "", int resumeid=0)

        {
            // The catch block only rethrows with a bare throw, which keeps the original stack
            // trace. Unlike Getallreportdata, it does no rollback or connection release.
            try
            {
                Utility.Init_Hashtable();
                clsObject theRpt = new clsObject();
                Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
                Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
                if (mobileno != null && mobileno != "")
                {
                    Utility.AddParameters("@mobileno", System.Data.SqlDbType.VarChar, mobileno);
                }
                if (email != null && email != "")
                {
                    Utility.AddParameters("@email", System.Data.SqlDbType.VarChar, email);
                }
                Utility.AddParameters("@resumeid", System.Data.SqlDbType.Int, resumeid);

                return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getduplicatemobileno]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Returns the output of pr_getresumestatus for the given coid, boid and fyid scope.
        /// </summary>
        public DataSet Getresumestatus(int coid, int boid, int fyid)

        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getresumestatus]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// statementtype, remarks, resumeid and statusId are always sent, with resumeid declared
        /// BigInt and statusId declared Int even though both arrive as strings. remarks is passed
        /// even when empty.
        /// </summary>
        public DataTable UpdateResumeStatus(string statementtype, int coid, int boid, int userid, string resumeid, string statusId, string remarks, string dueon)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, statementtype);
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);

            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            Utility.AddParameters("@resumeid", System.Data.SqlDbType.BigInt, resumeid);
            Utility.AddParameters("@statusId", System.Data.SqlDbType.Int, statusId);
            Utility.AddParameters("@remarks", System.Data.SqlDbType.VarChar, remarks);
            // A blank dueon leaves @dueon out of the call altogether, so an empty string is never
            // declared as a Date value.
            if (dueon != null && dueon != "")
            {
                Utility.AddParameters("@dueon", System.Data.SqlDbType.Date, dueon);
            }
            return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_updateresumestatus]", Utility.ObjectEnum.DataTable);
        }



        public DataTable InsertUpdateQuoteinfo(string entrytype, string userid, string fileName, string fileinfo, string resumeid, string coid, string boid, string fyid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theRpt = new clsObject();
                Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
                Utility.AddParameters("@filename", System.Data.SqlDbType.VarChar, fileName);
                Utility.AddParameters("@resumeimageinfo", System.Data.SqlDbType.VarChar, fileinfo);

                Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
                Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
                Utility.AddParameters("@resumeid", System.Data.SqlDbType.BigInt, resumeid);

                return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_saveresumeuploadinfo]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends search on every call, even when it is null or empty, which differs from
        /// Getresumelist, where an empty search is omitted.
        /// </summary>
        public DataSet Getresumedata(string coid, string boid, string userid, string search)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);

            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getresumedata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Calls pr_getmaxresumeno for the given scope. Here deptid is declared Int, whereas
        /// Getresumelist declares it VarChar.
        /// </summary>
        public DataSet getresumeno(string coid, string boid, string userid, string deptid)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            Utility.AddParameters("@deptid", System.Data.SqlDbType.Int, deptid);

            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getmaxresumeno]", Utility.ObjectEnum.DataSet);
        }

        
            public DataSet getAdvancePaymentReqList(string coid, string boid, string empno, string access)
            {
                Utility.Init_Hashtable();
                clsObject theRpt = new clsObject();
                Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
                Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@empno", System.Data.SqlDbType.VarChar, empno);
                Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, access);
                
                return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getEmployeeAdvance]", Utility.ObjectEnum.DataSet);
            }
        public DataSet getAdvancePaymentReqForAprovalList(string coid, string boid, string access, string type, string advtype)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@accesstoken", System.Data.SqlDbType.VarChar, access);
            Utility.AddParameters("@type", System.Data.SqlDbType.Char, type);
            Utility.AddParameters("@advtype", System.Data.SqlDbType.Int, advtype);

            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_getEmployeeAdvanceList]", Utility.ObjectEnum.DataSet);
        }
        




        public DataTable saveadvanceRequirement(string EntryType,DataTable data, string coid, string boid,string empno, string userid, string fyid)
            {
                Utility.Init_Hashtable();
                clsObject theRpt = new clsObject();

            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
            Utility.AddParameters("@empno", System.Data.SqlDbType.VarChar, empno);
            Utility.AddParameters("@data", System.Data.SqlDbType.Structured, data);
                Utility.AddParameters("@statementtype", System.Data.SqlDbType.VarChar, EntryType);
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
                
            return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[save_advancerequirement]", Utility.ObjectEnum.DataTable);
            }
        public DataTable approveAdvanceRequirement(DataTable data, string coid, string boid, string userid)
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();

            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@data", System.Data.SqlDbType.Structured, data);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);

            return (DataTable)theRpt.ReturnObject(Utility.theParams, "[db_hr].[Approve_advancerequirement]", Utility.ObjectEnum.DataTable);
        }
        
        /// <summary>
        /// PageNumber and PageSize default to 0 and are always sent, so a caller that omits them
        /// passes 0 for both. sort, sortorder and search are added only when non-empty.
        /// </summary>
        public DataSet pfecrreport(int coid, int boid,int userid, int month, int year,int gradeid,int PageNumber=0, int PageSize=0, string sort="", string sortorder="", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theRpt = new clsObject();
            Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
            Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
            Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
            Utility.AddParameters("@month", System.Data.SqlDbType.Int, month);
            Utility.AddParameters("@year", System.Data.SqlDbType.Int, year);
            Utility.AddParameters("@gradeid", System.Data.SqlDbType.Int, gradeid);
            Utility.AddParameters("@PageNumber", System.Data.SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", System.Data.SqlDbType.Int, PageSize);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", System.Data.SqlDbType.Char, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", System.Data.SqlDbType.Char, sortorder);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
            }
            return (DataSet)theRpt.ReturnObject(Utility.theParams, "[db_hr].[pr_pf_ecr]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Gathers the report inputs, with reportid passed to pr_gethrreportdata as an Int, and
        /// returns a DataSet. coid, boid, fyid, userid, year, gradeid and reportid are always sent.
        /// Unlike the other methods, this one rolls back and releases resources held by
        /// ProcessBase.
        /// </summary>
        public DataSet Getallreportdata(string coid, string boid, string fyid, string userid, string month, string year, string gradeid, string reportid, string emptype = "", string empid = null, string bankid=null, string search = "", string deptid="")
        {
            try
            {
                Utility.Init_Hashtable();
                GalsaTo.DataAccess.clsObject _clsObject = new GalsaTo.DataAccess.clsObject();

                Utility.AddParameters("@coid", System.Data.SqlDbType.Int, coid);
                Utility.AddParameters("@boid", System.Data.SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", System.Data.SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", System.Data.SqlDbType.Int, userid);
                // month, empid and bankid are checked only for null, so an empty string is still
                // sent. Example: month "" adds @month as an empty NVarChar, whereas search "" is
                // dropped. empid and bankid default to null and so are omitted unless the caller
                // supplies them.
                if (month != null)
                {
                    Utility.AddParameters("@month", System.Data.SqlDbType.NVarChar, month);
                }
                Utility.AddParameters("@year", System.Data.SqlDbType.Int, year);
                Utility.AddParameters("@gradeid", System.Data.SqlDbType.Int, gradeid);

                Utility.AddParameters("@reportid", System.Data.SqlDbType.Int, reportid);
                if (empid != null)
                {
                    Utility.AddParameters("@empid", System.Data.SqlDbType.NVarChar, empid);
                }
                // emptype, search and deptid need to be both non-null and non-empty before they
                // are added.
                if( emptype != "" && emptype != null)
                {
                    Utility.AddParameters("@emptype", System.Data.SqlDbType.Char, emptype);
                }
                if(bankid != null)
                {
                    Utility.AddParameters("@bankid", System.Data.SqlDbType.NVarChar, bankid);
                }
                if (search != null && search != "")
                {
                    Utility.AddParameters("@search", System.Data.SqlDbType.VarChar, search);
                }
                if (deptid != null && deptid != "")
                {
                    Utility.AddParameters("@deptid", System.Data.SqlDbType.VarChar, deptid);
                }

                return (DataSet)_clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gethrreportdata]", Utility.ObjectEnum.DataSet);

            }
            catch (Exception)
            {
                // On any exception, rolls back the transaction held by ProcessBase and then
                // rethrows the original exception unchanged.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                // Runs whether ReturnObject produced a result or threw, releasing the ProcessBase
                // connection in both cases.
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
    }
}
