/*
 * Wraps stored procedures in the db_qc schema for QC setup, QC test lists, intimations and
 * inspection reports, and returns their results as a DataSet or DataTable. Every method follows
 * the same order: Utility.Init_Hashtable, then Utility.AddParameters for each argument, then
 * clsObject.ReturnObject with the shared Utility.theParams, a procedure name and the result shape
 * wanted. Because the parameters build up in the static Utility.theParams, these calls should not
 * be interleaved with other code that fills the same collection. Only SaveSetupQc adds transaction
 * rollback and connection release around its call.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;


namespace GalsaTo.BusinessLayer.QC
{
    public class IQC : ProcessBase
    {
        #region Constructors

        public IQC()
        { }

        #endregion
        /// <summary>
        /// Returns the lookup data for the QC setup screen, filtered by company and branch ids,
        /// from pr_commonapiqc.
        /// </summary>
        public DataSet GetqccommanapiList(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The ObjectEnum value picks the result shape, and the cast has to match it: DataSet
            // here, DataTable in the save methods.
            return (DataSet)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_commonapiqc]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves a QC setup in one procedure call, sending a header table, a test detail table and
        /// an item-wise test table as table-valued parameters; statementtype is passed through
        /// unchanged for the procedure to branch on.
        /// </summary>
        public DataTable SaveSetupQc(string statementtype, DataTable qcsetupdetails, DataTable dt_qcsetuptest, DataTable dt_qcitemtestdtl)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject target1 = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                // Structured parameters carry whole DataTables, so each table's columns must line
                // up with the table type that pr_saveqcsetup declares for that parameter.
                Utility.AddParameters("@hdr_qcsetup", SqlDbType.Structured, qcsetupdetails);
                Utility.AddParameters("@hdr_qcdtl", SqlDbType.Structured, dt_qcsetuptest);
                Utility.AddParameters("@itemwise_qctest", SqlDbType.Structured, dt_qcitemtestdtl);
                return (DataTable)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_saveqcsetup]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception ex)
            {

                // On any failure, Transaction is handed to DataMgr.RollBackTransation, and the
                // bare throw rethrows the original exception with its stack trace intact.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on success and on failure, so Connection is always passed to
                // DataMgr.ReleaseConnection after the save.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Returns one page of the QC test list; coid and boid arrive as text but are sent as Int
        /// parameters, so they must hold digits, for example "3".
        /// </summary>
        public DataSet Getqclist(int PageNumber, int PageSize, string coid, string boid,
             string sort = "", string sortorder = "", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Sort, sort order and search are added only when they are non-null and non-empty;
            // otherwise the parameter is left out and the procedure uses its own default.
            if (sort != null && sort != "") Utility.AddParameters("@sort", SqlDbType.Char, sort);
            if (sortorder != null && sortorder != "") Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            if (search != null && search != "") Utility.AddParameters("@search", SqlDbType.VarChar, search);
            return (DataSet)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_getqctestlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns the saved setup for one item and test in the given company, branch and financial
        /// year ids.
        /// </summary>
        public DataSet GetQCdetails(int coid, int boid, int fyid, string itemid, string testid)
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // itemid and testid are strings sent as BigInt, so their text must parse as a whole
            // number.
            Utility.AddParameters("@itemid", SqlDbType.BigInt, itemid);
            Utility.AddParameters("@testid", SqlDbType.BigInt, testid);
            return (DataSet)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_getsetupqcdetails]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns one page of QC intimations, with the same optional sort, sort order and search
        /// handling as Getqclist.
        /// </summary>
        public DataSet getQcintimationList(int PageNumber, int PageSize, string coid, string boid,
           string sort = "", string sortorder = "", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null && sort != "") Utility.AddParameters("@sort", SqlDbType.Char, sort);
            if (sortorder != null && sortorder != "") Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            if (search != null && search != "") Utility.AddParameters("@search", SqlDbType.VarChar, search);
            return (DataSet)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_getQcintimationList]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Returns the lookup data for the inspection report screen from pr_commonapiinspectionrpt.
        /// </summary>
        public DataSet GetinspectioncommonnapiList(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_commonapiinspectionrpt]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves an inspection report as a header table plus an item parameter table, with no try
        /// or catch, so any exception reaches the caller directly.
        /// </summary>
        public DataTable SaveQcInspectionrpt(string statementtype, DataTable qchdrdetails,DataTable itmprmdetails)
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
            Utility.AddParameters("@hdr_qcinsrpt", SqlDbType.Structured, qchdrdetails);
            Utility.AddParameters("@hdr_qcdtlrpt", SqlDbType.Structured, itmprmdetails);
            return (DataTable)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_saveqcinspectionrpt]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Returns one intimation by its id and intimation number within a company, branch and
        /// financial year; both strings go out as BigInt.
        /// </summary>
        public DataSet Getintimationdetail(int coid, int boid, int fyid, string id, string intimationno)
        {
            Utility.Init_Hashtable();
            clsObject target1 = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);
            Utility.AddParameters("@intimationno", SqlDbType.BigInt, intimationno);
            return (DataSet)target1.ReturnObject(Utility.theParams, "[db_qc].[pr_getintimationdetails]", Utility.ObjectEnum.DataSet);
        }


    }


}
