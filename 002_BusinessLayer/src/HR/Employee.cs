/*
 * Wraps SQL Server stored procedures for employee records. Each method follows the same sequence:
 * it resets Utility's parameter collection, adds named parameters with explicit SQL types, and
 * passes Utility.theParams with a procedure name to clsObject.ReturnObject. It then casts the
 * result to a DataSet or DataTable. The list and report methods send paging values and optional
 * filters, and the save method sends many tables at once as table-valued parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.HR
{
    public class Employee : ProcessBase
    {
        public Employee()
        { }

        public DataSet GetCommonApi(Int32 coid, Int32 boid, Int32 fyid, Int32 userid)
        {
            // Init_Hashtable runs before any AddParameters call, so the parameters built for this
            // procedure start from Utility's reset state and build up in Utility.theParams until
            // ReturnObject reads them.
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // The "as DataSet" cast yields null instead of throwing if ReturnObject hands back
            // some other object type.
            return aObject.ReturnObject(Utility.theParams, "[db_masters].[pr_commonapiemployee]", Utility.ObjectEnum.DataSet) as DataSet;


        }

        /// <summary>
        /// coid and boid arrive as strings but are sent typed as SqlDbType.Int, alongside the
        /// integer page number and page size.
        /// </summary>
        public DataSet Getemployeelist(Int32 PageNumber, Int32 PageSize, string coid, string boid,
            string sort = "", string sortorder = "", string search = "", string resumestatus = "")
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Each optional filter is added only when it is neither null nor empty, so a blank
            // value leaves that parameter out of the call entirely. For example, sort "" with
            // search "ram" sends @search as VarChar and no @sort.
            if (sort != null && sort != "") { Utility.AddParameters("@sort", SqlDbType.Char, sort); }
            if (sortorder != null && sortorder != "") { Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder); }
            if (search != null && search != "") { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
            return aObject.ReturnObject(Utility.theParams, "[db_masters].[pr_getemployeelist]",
                Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Every DataTable argument becomes a Structured, table-valued parameter, so its columns
        /// must line up with the table type the procedure declares for that parameter.
        /// </summary>
        public DataTable InsertUpdateemployee(string statementtype, DataTable employee, DataTable employeehealth, DataTable divyang, DataTable emp_splstatus, DataTable emp_eduction,
            DataTable emp_experience, DataTable emp_dependant, DataTable emp_referral, DataTable emp_assets, DataTable Salarydt,DataTable emp_trainings,
                                            string coid, string boid, string fyid, string userid, string flag)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@employee", SqlDbType.Structured, employee);
                Utility.AddParameters("@employeehealth", SqlDbType.Structured, employeehealth);
                Utility.AddParameters("@divyang", SqlDbType.Structured, divyang);
                Utility.AddParameters("@emp_splstatus", SqlDbType.Structured, emp_splstatus);
                Utility.AddParameters("@emp_eduction", SqlDbType.Structured, emp_eduction);
                Utility.AddParameters("@emp_experience", SqlDbType.Structured, emp_experience);
                // The C# argument names do not always match the SQL names. emp_dependant goes out
                // as @emp_relation, and emp_referral goes out as @emp_referals.
                Utility.AddParameters("@emp_relation", SqlDbType.Structured, emp_dependant);
                Utility.AddParameters("@emp_referals", SqlDbType.Structured, emp_referral);
                Utility.AddParameters("@emp_assets", SqlDbType.Structured, emp_assets);
                Utility.AddParameters("@emp_salary", SqlDbType.Structured, Salarydt);
                Utility.AddParameters("@emp_training", SqlDbType.Structured, emp_trainings);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // The string flag is sent typed as Bit. The scalar ids are also passed as strings
                // typed Int.
                Utility.AddParameters("@flag", SqlDbType.Bit, flag);
                return aObject.ReturnObject(Utility.theParams, "[db_masters].[pr_saveemployee]", Utility.ObjectEnum.DataTable) as DataTable;
            }

            catch (Exception)
            {

                // A bare throw rethrows the original exception with its stack trace intact. The
                // finally block still runs before it leaves the method.
                throw;
            }
            finally
            {
                // The connection release runs after the result table has been produced and also
                // when an exception is rethrown, so it happens on both paths.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        public DataSet getemployeedata(string coid, string boid,
                                                       string userid, string fyid, string empid)
        {

            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // userid is sent here as BigInt, while the other methods send it as Int. empid is also
            // BigInt.
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@empid", SqlDbType.BigInt, empid);
            return aObject.ReturnObject(Utility.theParams, "[db_masters].[pr_getemployeedata]", Utility.ObjectEnum.DataSet) as DataSet;

        }

        public DataTable InsertUpdateEmployeeinfo(string entrytype, string userid, string fileName, string fileinfo,
            string empid, string coid, string boid, string fyid)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject aObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@imageinfo", SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@empid", SqlDbType.BigInt, empid);

                // This call targets a procedure in the db_hr schema, while the other methods in
                // the class use db_masters.
                return aObject.ReturnObject(Utility.theParams, "[db_hr].[pr_saveemp_uploadinfo]", Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception)
            {

                throw;
            }
        }

        /// <summary>
        /// This method takes the same parameters and applies the same optional-filter rules as
        /// Getemployeelist. Only the procedure it calls differs, so the two listings can return
        /// differently shaped results for the same page and filters.
        /// </summary>
        public DataSet getemployeelistreports(Int32 PageNumber, Int32 PageSize, string coid, string boid,
      string sort = "", string sortorder = "", string search = "", string resumestatus = "")
        {
            Utility.Init_Hashtable();
            clsObject aObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null && sort != "") { Utility.AddParameters("@sort", SqlDbType.Char, sort); }
            if (sortorder != null && sortorder != "") { Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder); }
            if (search != null && search != "") { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
            return aObject.ReturnObject(Utility.theParams, "[db_masters].[pr_getemployeelistforReports]",
                Utility.ObjectEnum.DataSet) as DataSet;
        }
    }
}
