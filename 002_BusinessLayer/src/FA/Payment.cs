/*
 * Gives typed calls to payment stored procedures in db_accounts. They save or confirm payment
 * requirements and cheque issue details, and read requirement details, supplier bankers,
 * party-wise cheques, a monthly cheque calendar and paged requirement and cheque-print lists.
 * Every method works the same way: it calls Utility.Init_Hashtable, adds named parameters through
 * Utility.AddParameters, and passes Utility.theParams with a procedure name to
 * clsObject.ReturnObject. It then casts the result to the DataTable or DataSet that the requested
 * ObjectEnum kind selects. Because the parameters live on Utility and not in a local, the reset
 * has to come before the adds on every call.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;

namespace GalsaTo.BusinessLayer.FA
{
   public class Payment:ProcessBase
    {
        public Payment()
        {

        }
        public DataTable SavePaymentRequirmentDataTable(string action, int coid, int boid,int fyid, int userid, DataTable paymentarray, string accesstoken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();

                Utility.AddParameters("@action", SqlDbType.VarChar, action);

                // A Structured parameter carries the DataTable rows to the procedure, so the
                // table's columns must match the table type the procedure declares.
                Utility.AddParameters("@payment", SqlDbType.Structured, paymentarray);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // A null token leaves @accesstoken out of the parameter set entirely instead of
                // sending a database null.
                if (accesstoken != null)
                {
                    Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                }
                return (DataTable)theObject.ReturnObject(Utility.theParams, "db_accounts.[pr_savepaymentrequirment]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Rolls back the inherited Transaction and rethrows unchanged. This method has no
                // finally block, so Connection is not released here.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            
        }

        /// <summary>
        /// Builds the same parameter set as SavePaymentRequirmentDataTable, but targets
        /// [pr_savechequeissueddetail], and accesstoken defaults to null.
        /// </summary>
        public DataTable SavePaymentScheduleDataTable(string action, int coid, int boid, int fyid, int userid, DataTable paymentarray,string accesstoken=null)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theObject = new clsObject();

                Utility.AddParameters("@action", SqlDbType.VarChar, action);

                Utility.AddParameters("@payment", SqlDbType.Structured, paymentarray);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (accesstoken != null)
                {
                    Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                }
                return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_savechequeissueddetail]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
        }

        /// <summary>
        /// Sends only the payment rows and an optional token; unlike the save methods, there is no
        /// action, coid, boid, fyid or userid. It has no try block, so exceptions reach the caller
        /// without a rollback.
        /// </summary>
        public DataTable ConfirmPaymentRequirmentDataTable(DataTable paymentarray, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();
            Utility.AddParameters("@payment", SqlDbType.Structured, paymentarray);

            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataTable)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_confirmpaymentrequirment]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Returns a DataSet, so the procedure can hand back several result tables for the one
        /// requirement id, one DataTable each.
        /// </summary>
        public DataSet getPaymentRequirmentDataTable(int id, int coid, int boid, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "db_accounts.[pr_getPaymentRequirementDetail]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Takes only the account id, with no coid, boid or token, and returns the procedure's
        /// result sets for that account.
        /// </summary>
        public DataSet getSupplierBankerDetail(int accountid)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@accountid", SqlDbType.Int, accountid);
            
            return (DataSet)theObject.ReturnObject(Utility.theParams, "db_accounts.[pr_getSupplierBanker]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Lists cheques issued to one party, identified by accountid, within the given coid and
        /// boid.
        /// </summary>
        public DataSet getGetPartyWiseChequeIssuedList(int coid, int boid,int accountid, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@accountid", SqlDbType.Int, accountid);
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_getPartyWiseChequeIssuedList]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// month and year are sent as plain integers; the procedure receives them as given and
        /// decides which cheques fall in that month.
        /// </summary>
        public DataSet getPaymentCalendar(int coid, int boid, int month, int year, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@month", SqlDbType.Int, month);
            Utility.AddParameters("@year", SqlDbType.Int, year);
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_getChequeCalendar]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Builds a paged list call. PageNumber, PageSize, coid and boid are always sent, while
        /// sort, sortorder, search, flag and accesstoken are each added only when they are not
        /// null. An empty string is not null, so it is still sent as an empty value.
        /// </summary>
        public DataSet getPaymentRequirementList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string flag, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Each optional parameter is checked on its own. For example, sort "name" with a null
            // sortorder sends @sort but not @sortorder.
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
            if (flag != null)
            {
                Utility.AddParameters("@flag", SqlDbType.VarChar, flag);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_getpaymentrequirmentlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Follows the same null-skipping rules as getPaymentRequirementList, but reads from
        /// [pr_getPrintChequeList].
        /// </summary>
        public DataSet getChequePrintList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string flag, string accesstoken = null)
        {
            Utility.Init_Hashtable();
            clsObject theObject = new clsObject();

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
            if (flag != null)
            {
                Utility.AddParameters("@flag", SqlDbType.VarChar, flag);
            }
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theObject.ReturnObject(Utility.theParams, "[db_accounts].[pr_getPrintChequeList]", Utility.ObjectEnum.DataSet);
        }
    }
}
