/*
 * Reads and saves supplier records through stored procedures, mainly in db_masters and once in
 * db_general. The read methods reset Utility's parameter collection and add company and branch
 * scope plus any paging, sort or lookup values. They then pass Utility.theParams and a procedure
 * name to clsObject.ReturnObject and cast the result to a DataSet. The save method sends four
 * DataTables as table-valued parameters. It works inside the Transaction and Connection inherited
 * from ProcessBase, rolling back on failure and releasing the connection afterwards.
 */
using System;
using System.Data;

//================ Project References ======================
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Masters
{
    public class Supplier : ProcessBase
    {
        #region Methods
        #region GetSupplierList

        /// <summary>
        /// Returns one page of suppliers, for example PageNumber 2 and PageSize 20, within a
        /// company and branch.
        /// </summary>
        public DataSet GetSupplierList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // sort, sortorder and search are added only when non-null, so a null value omits the
            // parameter rather than sending it.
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

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllSupliersList]", Utility.ObjectEnum.DataSet);
        }
        #endregion GetSupplierList

        #region GetSupplierData
        /// <summary>
        /// Fetches one supplier by supplierid within the given company and branch.
        /// </summary>
        public DataSet GetSupplierData(int coid, int boid, int supplierid)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@supplierid", SqlDbType.Int, supplierid);

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_getSuplierData]", Utility.ObjectEnum.DataSet);
        }


        #endregion GetSupplierData

        #region GetSupplierCategoryList
        /// <summary>
        /// Category paging takes only sort as an optional value; this method has no sortorder or
        /// search parameters to send.
        /// </summary>
        public DataSet GetSupplierCategoryList(int PageNumber, int PageSize, string sort, int coid, int boid)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // When sort is null, @sort is not added, and the procedure works without it.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }


            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllSupliersCategoryList]", Utility.ObjectEnum.DataSet);
        }
        #endregion GetSupplierCategoryList

        #region InsertUpdateSupplier
        public DataTable InsertUpdateSupplier(string entrytype, string UserId, DataTable CompanyDataarray, DataTable ContactDataarray, DataTable BankDataarray, DataTable licensedataarray, string fyid)
        {
            try
            {
                GalsaTo.DataAccess.Utility.Init_Hashtable();

                clsObject obj = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // Each Structured parameter's DataTable columns must match, in order and type, the
                // table type that pr_savesupplier declares for it.
                Utility.AddParameters("@party_tvp", SqlDbType.Structured, CompanyDataarray);
                Utility.AddParameters("@party_contacts_tvp", SqlDbType.Structured, ContactDataarray);
                Utility.AddParameters("@party_bank_tvp", SqlDbType.Structured, BankDataarray);
                Utility.AddParameters("@party_license_tvp", SqlDbType.Structured, licensedataarray);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                return (DataTable)obj.ReturnObject(Utility.theParams, "[db_masters].[pr_savesupplier]", Utility.ObjectEnum.DataTable);


            }
            catch (Exception)
            {
                // On any exception the inherited Transaction is rolled back, and the bare throw
                // keeps the original stack trace.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                // The connection is released both after a successful save and after a rethrown
                // failure.
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
        #endregion InsertUpdateSupplier

        #region supplierAllApiList
        /// <summary>
        /// Returns every supplier for a company and branch from the db_general schema, with no
        /// paging, sort or search parameters.
        /// </summary>
        public DataSet supplierAllApiList(int coid, int boid)
        {
            GalsaTo.DataAccess.Utility.Init_Hashtable();

            clsObject obj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)obj.ReturnObject(Utility.theParams, "[db_general].[pr_getSupplierSpAll]", Utility.ObjectEnum.DataSet);
        }
        #endregion supplierAllApiList
        #endregion Methods
    }
}
