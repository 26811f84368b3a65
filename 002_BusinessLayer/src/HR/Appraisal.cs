/*
 * Gives callers the HR appraisal stored procedures in the db_hr schema as DataSet or DataTable
 * results. Every method runs the same sequence. Utility.Init_Hashtable is called before any
 * Utility.AddParameters call. Each AddParameters call adds a typed parameter that ends up in
 * Utility.theParams. A new clsObject's ReturnObject then runs the named procedure with that
 * parameter set and the requested ObjectEnum shape. The three save methods send whole DataTables
 * as Structured parameters, and the two list methods add paging plus filters that are sent only
 * when they carry text. Keep the Init, Add, ReturnObject order inside any new method.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.HR
{
    /// <summary>
    /// Derives from ProcessBase, and GetAppraisaldata uses its Transaction and Connection members
    /// in error handling and cleanup.
    /// </summary>
    public class Appraisal : ProcessBase
    {
        public Appraisal()
        { }

        /// <summary>
        /// Sends coid, boid, fyid and userid as Int to pr_getcommanapi_appraisal and returns the
        /// whole DataSet the procedure produces.
        /// </summary>
        public DataSet GetCommonApi(Int32 coid, Int32 boid, Int32 fyid, Int32 userid)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // The as cast gives null rather than throwing if ReturnObject hands back something
            // other than a DataSet, so callers should handle a null result.
            return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getcommanapi_appraisal]", Utility.ObjectEnum.DataSet) as DataSet;


        }

        /// <summary>
        /// Saves an appraisal in one call: statementtype is forwarded unchanged as VarChar, and the
        /// header, detail and appraisal-data tables go as Structured parameters, so each
        /// DataTable's columns must match the table type the procedure declares for that parameter.
        /// </summary>
        public DataTable InsertUpdateApraisal(string statementtype, string coid, string boid, string fyid, string userid,
                DataTable hdr_Appr, DataTable dtl_Appr, DataTable apraisaldata)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@hdr_Appr", SqlDbType.Structured, hdr_Appr);
                Utility.AddParameters("@dtl_Appr", SqlDbType.Structured, dtl_Appr);
                // apraisaldata goes under the name @apr_data, the same parameter name
                // InsertApraisalDue uses for its table.
                Utility.AddParameters("@apr_data", SqlDbType.Structured, apraisaldata); 
                // The ids arrive here as strings but are declared Int, whereas GetCommonApi takes
                // them as Int32.
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_SaveApraisal]", Utility.ObjectEnum.DataTable) as DataTable;
            }

            catch (Exception)
            {

                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }
        }

        public DataSet getAppraisaldetails(Int32 PageNumber, Int32 PageSize, string sort, string sortorder, string coid, string boid,
            string statustype, string userid, string search, string dept,
            string type, string fromdate, string todate)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // statustype and type are declared Char, while sort and sortorder use NVarChar.
            Utility.AddParameters("@statustype", SqlDbType.Char, statustype);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            if (sort != null && sort != "") { Utility.AddParameters("@sort", SqlDbType.NVarChar, sort); }
            if (sortorder != null && sortorder != "") { Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder); }
            if (search != null && search != "") { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
            if (dept != null && dept != "") { Utility.AddParameters("@dept", SqlDbType.Int, dept); }
            if (type != null && type != "") { Utility.AddParameters("@type", SqlDbType.Char, type); }
            // Dates arrive as strings and are declared Date; each bound is checked separately, so
            // fromdate can be sent without todate.
            if (fromdate != null && fromdate != "") { Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate); }
            if (todate != null && todate != "") { Utility.AddParameters("@todate", SqlDbType.Date, todate); }
            return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getappraisallist]",
                Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Takes the same four Int32 inputs as GetCommonApi, but calls pr_getGetAppraisaldata, and
        /// it is the only method here with rollback and cleanup code.
        /// </summary>
        public DataSet GetAppraisaldata(Int32 coid, Int32 boid, Int32 fyid, Int32 userid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getGetAppraisaldata]", Utility.ObjectEnum.DataSet) as DataSet;

            }
            catch (Exception)
            {
                // On any exception, DataMgr.RollBackTransation is called with Transaction before
                // the exception is rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs after both the normal return and the rethrow; the return value has already
                // been evaluated by the time this executes, so the returned DataSet is unaffected.
                DataMgr.ReleaseConnection(Connection);
            }

        }

        public DataTable InsertApraisalDue(string coid, string boid, string fyid, string userid,
               DataTable apraisaldata)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@apr_data", SqlDbType.Structured, apraisaldata);
            return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_saveemployeeapraisal]", Utility.ObjectEnum.DataTable) as DataTable;

        }

        public DataTable Saveappraisaldate(string coid, string boid, string fyid, string userid, DataTable nextapraisaldata)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@nextapr_data", SqlDbType.Structured, nextapraisaldata);
            return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_Saveappraisaldate]", Utility.ObjectEnum.DataTable) as DataTable;

        }



        /// <summary>
        /// Pages pr_getempappraisallist; unlike getAppraisaldetails it sends no userid or type.
        /// search, dept, fromdate and todate default to "", so leaving them out and passing "" both
        /// omit the parameter.
        /// </summary>
        public DataSet getappraisalduelist(int PageNumber, int PageSize, string sort, string sortorder,string coid, string boid,
            string statustype, string search = "", 
            string dept = "", string fromdate = "", string todate = "")
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@statustype", SqlDbType.Char, statustype);
            if (sort != null && sort != "") { Utility.AddParameters("@sort", SqlDbType.NVarChar, sort); }
            if (sortorder != null && sortorder != "") { Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder); }
            if (search != null && search != "") { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
            if (dept != null && dept != "") { Utility.AddParameters("@dept", SqlDbType.Int, dept); }
            if (fromdate != null && fromdate != "") { Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate); }
            if (todate != null && todate != "") { Utility.AddParameters("@todate", SqlDbType.Date, todate); }
            return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getempappraisallist]",
                Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Fetches data for one aprid, which is passed as a string but declared BigInt, together
        /// with type as VarChar and the four Int32 ids.
        /// </summary>
        public DataSet getallAppraisal_Data(Int32 coid, Int32 boid, Int32 fyid, Int32 userid,string aprid,string type)
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@aprid", SqlDbType.BigInt, aprid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getgetallAppraisaldata]", Utility.ObjectEnum.DataSet) as DataSet;


        }

    }
}
