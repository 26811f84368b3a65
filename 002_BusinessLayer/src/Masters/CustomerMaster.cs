/*
 * Reads and saves customer, prospect and customer-calling data through stored procedures. Each
 * method follows one pattern: Utility.Init_Hashtable is called first, AddParameters adds each
 * value, and clsObject.ReturnObject runs the named procedure with Utility.theParams, with the
 * result cast to a DataSet or DataTable. The list methods pass paging straight to SQL and send
 * sort, sortorder and search only when they are non-null. The save methods send whole record
 * groups as table-valued parameters. On failure they roll back Transaction and rethrow, and they
 * release Connection in finally. The read methods have no rollback or release.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Masters
{
    public class CustomerMaster : ProcessBase
    {
        public CustomerMaster()
        {
        }
        /// <summary>
        /// PageNumber and PageSize are passed unchanged, so paging happens in the procedure.
        /// showall defaults to 1 and mktgexecid to 0, and both are always sent, while the three
        /// string filters are optional.
        /// </summary>
        public DataSet GetCustomerList(int PageNumber, int PageSize, int coid, int boid, string sort = null, string sortorder = null, string search = null, int userid = 0, int customerid = 0, int showall=1,int mktgexecid=0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // A null sort, sortorder or search leaves that parameter out entirely rather than
                // sending a database null.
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
                Utility.AddParameters("@showall", SqlDbType.Int, showall);
                Utility.AddParameters("@mktgexecid", SqlDbType.Int, mktgexecid);
                return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCustomerList]", Utility.ObjectEnum.DataSet);

            }
            catch (Exception)
            {
                // This catch only rethrows with the original stack trace. Unlike the save methods,
                // there is no rollback or connection release here.
                throw;

            }
        }
        /// <summary>
        /// Takes the same arguments as GetCustomerList and sends the same parameters in the same
        /// order. Only the procedure name, pr_getAllCustomerListfordispatch, differs.
        /// </summary>
        public DataSet CustomerListfordispatch(int PageNumber, int PageSize, int coid, int boid, string sort = null, string sortorder = null, string search = null, int userid = 0, int customerid = 0, int showall = 1, int mktgexecid = 0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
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
                Utility.AddParameters("@showall", SqlDbType.Int, showall);
                Utility.AddParameters("@mktgexecid", SqlDbType.Int, mktgexecid);
                return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCustomerListfordispatch]", Utility.ObjectEnum.DataSet);

            }
            catch (Exception)
            {
                throw;

            }
        }

        /// <summary>
        /// There is no try block, so any failure from building parameters or running the procedure
        /// reaches the caller unchanged. fyid and customerid are sent alongside coid and boid.
        /// </summary>
        public DataSet GetCustomerHistory(int coid, int boid,  int fyid, int customerid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@customerid", SqlDbType.Int, customerid);
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getCustomerHistory]", Utility.ObjectEnum.DataSet);
           
        }
  
        /// <summary>
        /// Unlike the other list methods, this one also sends fyid, and it calls a procedure in the
        /// db_general schema rather than db_masters. sort, sortorder and search have no defaults
        /// here, so callers must pass them, and a null value still means the parameter is omitted.
        /// </summary>
        public DataSet CustomerAllApiList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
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
             return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_general].[pr_getCustomerSpAll]", Utility.ObjectEnum.DataSet);
       
            
        }

        /// <summary>
        /// This method and GetcustomerCategoryList below differ only in the letter case of their
        /// names, and both send identical parameters to pr_getAllCustomerCategoryList. Here sort is
        /// always sent, even when null, and there is no sortorder or search.
        /// </summary>
        public DataSet GetCustomerCategoryList(int PageNumber, int PageSize, string sort, int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCustomerCategoryList]", Utility.ObjectEnum.DataSet);
        }

        public DataSet GetcustomerCategoryList(int PageNumber, int PageSize, string sort, int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllCustomerCategoryList]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// custid is sent as Int here. Compare GetProspectdata, which takes a long and sends it
        /// under BigInt.
        /// </summary>
        public DataSet GetCustomerdata(int coid, int boid, int custid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@custid", SqlDbType.Int, custid);
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getcustomerData]", Utility.ObjectEnum.DataSet);
        }

        //function to get Contactperson list

        public DataSet GetCustomerContactPersons(int coid, int boid, int custid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@custid", SqlDbType.Int, custid);
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_GetCustomerContactPersons]", Utility.ObjectEnum.DataSet);
        }

        //function to get the prospect data

        public DataSet GetProspectdata(int coid, int boid, long custid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // custid is already a long, so Convert.ToInt64 returns it unchanged and ToString gives
            // its decimal text. For example, 5000000000 goes out as the string "5000000000" under
            // BigInt, a value too large for the Int used for customer ids above.
            Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getprospectcustomerData]", Utility.ObjectEnum.DataSet);
        }

        //for conversion of prospect customer to customer
        public DataSet ConvertProspectdatatocustdata(int fyid,int userid, long custid)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // Uses the same long-to-string handling of custid as GetProspectdata, together with
            // fyid and userid. The result is a DataSet, not the DataTable the save methods return.
            Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_saveprospetoctcustomer]", Utility.ObjectEnum.DataSet);
        }



        /// <summary>
        /// Saves a customer in one procedure call by passing four DataTables as table-valued
        /// parameters (SqlDbType.Structured). Each table's columns must line up with the table type
        /// the procedure declares for that parameter, or the call fails at the database. userid and
        /// fyid arrive as strings and are sent under SqlDbType.Int.
        /// </summary>
        public DataTable InsertUpdateCustomer(string entrytype, string userid, DataTable CompanyDataarray, DataTable ContactDataarray,DataTable BankDataarray, DataTable licensedataarray, string fyid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@party_tvp", SqlDbType.Structured, CompanyDataarray);
                Utility.AddParameters("@party_contacts_tvp", SqlDbType.Structured, ContactDataarray);
                Utility.AddParameters("@party_bank_tvp", SqlDbType.Structured, BankDataarray);
                Utility.AddParameters("@party_license_tvp", SqlDbType.Structured, licensedataarray);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                return (DataTable)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_savecustomer]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {
                
                // On any exception the Transaction member is rolled back before the exception is
                // rethrown unchanged. The finally block then releases Connection, and it does the
                // same after a successful return.
                DataMgr.RollBackTransation(Transaction);

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Sends the calling rows and their detail rows as two table-valued parameters in one call,
        /// so both sets reach the procedure together.
        /// </summary>
        public DataTable InsertCustomerCalling(string userid, DataTable CallingDataarray,DataTable dt_detailarrayData)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@customercalling_tvp", SqlDbType.Structured, CallingDataarray);
                Utility.AddParameters("@detailarrayData_tvp", SqlDbType.Structured, dt_detailarrayData);
                return (DataTable)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_savecustomercalling]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {

                DataMgr.RollBackTransation(Transaction);

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        //function to save Prospectcustomer
        public DataTable InsertUpdateProspectCustomer(string entrytype, string userid, DataTable CompanyDataarray, DataTable ContactDataarray, DataTable BankDataarray, DataTable licensedataarray, string fyid)
        {
            try
            {
                // The parameters and tables match InsertUpdateCustomer exactly; only the target
                // procedure, pr_saveprospectcustomer, differs. Callers build the same four
                // DataTables for both methods.
                Utility.Init_Hashtable();
                clsObject ClsObj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@party_tvp", SqlDbType.Structured, CompanyDataarray);
                Utility.AddParameters("@party_contacts_tvp", SqlDbType.Structured, ContactDataarray);
                Utility.AddParameters("@party_bank_tvp", SqlDbType.Structured, BankDataarray);
                Utility.AddParameters("@party_license_tvp", SqlDbType.Structured, licensedataarray);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                return (DataTable)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_saveprospectcustomer]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {

                DataMgr.RollBackTransation(Transaction);

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        //function to get the Prospectcustomer List
        public DataSet GetProspectList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int userid)
        {
            // Handles the optional filters the same way as the customer lists, but sends no
            // showall or mktgexecid.
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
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
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllprospectList]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Every input arrives as a string: coid, boid and userid are sent under Int, type under
        /// Char, and id under BigInt.
        /// </summary>
        public DataTable CheckDupCustorprosp_supp(string coid, string boid, string userid, string type, string phone = null, string email = null, string id = null)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@type", SqlDbType.Char, type);
            // phone and email are always sent, even when null. id, below, is added only when it is
            // supplied, so a call without an id sends no @id at all.
            Utility.AddParameters("@phone", SqlDbType.VarChar, phone);
            Utility.AddParameters("@email", SqlDbType.VarChar, email);
            if (id != null)
            {
                Utility.AddParameters("@id", SqlDbType.BigInt, id);
            }
            return (DataTable)ClsObj.ReturnObject(Utility.theParams, "[db_mktg].[pr_checkduplicate_customer_prospect_supplier_emailphone]", Utility.ObjectEnum.DataTable);

        }
        //function to get the customercallingList
        public DataSet GetCustomercallingdata(int coid, int boid, int custid, string date)
        {
            Utility.Init_Hashtable();
            clsObject ClsObj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@custid", SqlDbType.Int, custid);
            // No date conversion happens here; the caller's string is sent as is under VarChar.
            Utility.AddParameters("@date", SqlDbType.VarChar, date);
            return (DataSet)ClsObj.ReturnObject(Utility.theParams, "[db_masters].[pr_getcustomercallingData]", Utility.ObjectEnum.DataSet);
        }


    }
}
