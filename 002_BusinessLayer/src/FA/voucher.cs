/*
 * Wraps stored procedures of the db_accounts schema, and one inline query, as methods that map
 * arguments to typed parameters and return the result as a DataSet or DataTable. Each method calls
 * Init_Hashtable, adds its parameters with AddParameters, then hands theParams and a command name
 * to clsObject.ReturnObject, whose ObjectEnum argument chooses the result shape. theParams is the
 * state shared between the build step and the execute step. SaveVoucher is the only method that
 * opens its own connection and transaction, which it shares with clsObject across one call per
 * voucher row. Optional filters are added only when their argument passes a null or empty check.
 */
using System;
using System.Linq;
using GalsaTo.DataAccess;
using static GalsaTo.DataAccess.Utility;

using System.Data;
using static GalsaTo.DataAccess.DataMgr;
namespace GalsaTo.BusinessLayer.FA
{
    /// <summary>
    /// Each public method is a thin mapping from arguments to procedure parameters, and no result
    /// is reshaped here. Callers receive the procedure's tables as ReturnObject produced them.
    /// </summary>
    public class voucher : ProcessBase
    {
        public voucher()
        {
        }

        //get all account head groups
        public DataSet gettestdata(int coid = 1, int boid = 1)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            // This is the only method that passes inline SQL text instead of a procedure name. The
            // DataSet it returns holds the name column of the selected rows.
            return (DataSet)theClsObject.ReturnObject(theParams, "select name from [db_accounts].[accountGroups]", Utility.ObjectEnum.DataSet);
        }

        //get all banks
        public DataSet getallbanks(int coid, int boid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            // Calls the same procedure with the same two parameters as getcashbankaccounts, so
            // both methods return the same data for the same coid and boid.
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getCashBankAccounts]", Utility.ObjectEnum.DataSet);
        }
        // get voucher cash bank accounts
        public DataSet getcashbankaccounts(int coid, int boid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getCashBankAccounts]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getvouchersubcatgeory(int coid, int boid,int trntype)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            // The trntype argument is sent under the name @trntypeid.
            AddParameters("@trntypeid", SqlDbType.Int, trntype);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getvouchersubcategory]", Utility.ObjectEnum.DataSet);
        }

        // get trial balance - common for both trial balance and net balance
        public DataSet gettrial(int coid,int boid,string type,string fromdate,string todate,int fyid,int subledgerid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // The type argument goes as @trntype. The dates arrive as strings but are declared as
            // Date parameters, so their text must be convertible to a date when the command runs.
            AddParameters("@trntype", SqlDbType.VarChar, type);
            AddParameters("@fromdate", SqlDbType.Date, fromdate);          
            AddParameters("@todate", SqlDbType.Date, todate);
            // @subledgerid and @trntype are what set this call apart from getgrouptrial, which
            // runs the same pr_grouptrial without them.
            AddParameters("@subledgerid", SqlDbType.Int, subledgerid);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_grouptrial]", Utility.ObjectEnum.DataSet);
        }

        // get statement of account 
      public DataSet getstatementofac(int coid,int boid,string accountid,string fromdate,string todate,int fyid,string vocherside,string vochertype,string narration)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@accountid", SqlDbType.NVarChar, accountid);
            AddParameters("@fromdate", SqlDbType.Date, fromdate);
            AddParameters("@todate", SqlDbType.Date, todate);
            // Each of these three filters is left out only when it is null. An empty string is
            // still sent, unlike Getpurchaseservicelist, which also drops empty strings.
            if (vocherside != null)
            {
            AddParameters("@vocherside", SqlDbType.VarChar, vocherside);
            }
            if (vochertype != null)
            {
                AddParameters("@vochertype", SqlDbType.VarChar, vochertype);
            }
            if(narration != null)
            {
                AddParameters("@narration", SqlDbType.NVarChar, narration);
            }

            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getAccountStatement]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getgrouptrial(int coid, int boid, string fromdate,string todate,int fyid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);       
            AddParameters("@fromdate", SqlDbType.Date, fromdate);
            AddParameters("@todate", SqlDbType.Date, todate);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_grouptrial]", Utility.ObjectEnum.DataSet);
        }

        public DataTable gettrial11(int coid, int boid, string type, string fromdate, string todate, int fyid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@trntype", SqlDbType.VarChar, type);
            AddParameters("@fromdate", SqlDbType.Date, fromdate);
            AddParameters("@todate", SqlDbType.Date, todate);
            return (DataTable)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_gettrial]", Utility.ObjectEnum.DataTable);
        }
      
        //save voucher entry including (journal,debit,credit,contra vouchers
        public string SaveVoucher(string VoucherEntryType, DataTable voucherarray)
        {
            // Holds the result of each row's ReturnObject call in turn. The caller only ever
            // receives the literal "true" on success; failure surfaces as the rethrown exception,
            // not as a return value.
            string id;
            try
            {
                // The connection and transaction are stored on the base so that the catch and
                // finally blocks can reach them. The same pair is handed to clsObject, so every
                // row's pr_voucherentry call runs inside one transaction.
                base.Connection = DataMgr.GetConnection();
                base.Transaction = DataMgr.BeginTransaction(base.Connection);
                clsObject theClsObject = new clsObject();
                theClsObject.Connection = Connection;
                theClsObject.Transaction = Transaction;
              
                // Cells are read by position, 0 through 13, so the caller's DataTable must keep
                // exactly this column order. For example, a voucher of three rows makes three
                // pr_voucherentry calls, and all of them commit or roll back together.
                foreach (DataRow mRowVoucher in voucherarray.Rows)
                {
                    
                    // Init_Hashtable is called once per row, before that row's fourteen
                    // AddParameters calls. Every cell goes through ToString, so a DBNull cell is
                    // sent as an empty string under the SqlDbType given.
                    Init_Hashtable();
                    AddParameters("@coid", SqlDbType.Int, mRowVoucher[0].ToString());
                    AddParameters("@boid", SqlDbType.Int, mRowVoucher[1].ToString());
                    AddParameters("@userid", SqlDbType.Int, mRowVoucher[2].ToString());
                    AddParameters("@voucherno", SqlDbType.BigInt, mRowVoucher[3].ToString());
                    AddParameters("@rowno", SqlDbType.Int, mRowVoucher[4].ToString());
                    AddParameters("@voucherdate", SqlDbType.DateTime, mRowVoucher[5].ToString());
                    AddParameters("@voucheramount", SqlDbType.Decimal, mRowVoucher[6].ToString());
                    AddParameters("@vouchertype", SqlDbType.Char, mRowVoucher[7].ToString());
                    AddParameters("@vouchercategory", SqlDbType.Char, mRowVoucher[8].ToString());
                    AddParameters("@accountid", SqlDbType.BigInt, mRowVoucher[9].ToString());
                    AddParameters("@drcr", SqlDbType.Char, mRowVoucher[10].ToString());
                    AddParameters("@narration", SqlDbType.VarChar, mRowVoucher[11].ToString());
                    AddParameters("@refid", SqlDbType.Int, mRowVoucher[12].ToString());
                    AddParameters("@isconfirm", SqlDbType.Char, mRowVoucher[13].ToString());
                    id = theClsObject.ReturnObject(theParams, "db_accounts.[pr_voucherentry]", Utility.ObjectEnum.ExecuteNonQuery).ToString();
                }
                // The commit runs only after every row's call has returned. An empty table makes
                // no calls, commits at once, and still returns "true".
                DataMgr.CommitTransaction(base.Transaction);
                return "true";

            }
            catch (Exception Ex)
            {
                // A failure on any row rolls back the rows already sent for this voucher, then
                // rethrows the original exception unchanged.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                // Runs after both commit and rollback, so the connection opened above is released
                // on every path out of the method.
                DataMgr.ReleaseConnection(base.Connection);
            }
            
        }

        // save voucher entry for table type
        public DataTable SaveVoucherDataTable(string VoucherEntryType, DataTable voucherarray)
        {
            try
            {

                // Sends the whole voucher table in one call as a table-valued parameter, so its
                // columns must fit the table type that pr_savevoucher declares. VoucherEntryType
                // goes along as @statementtype.
                Init_Hashtable();
                clsObject theClsObject = new clsObject();
                AddParameters("@voucher_tvp", SqlDbType.Structured,  voucherarray);
                AddParameters("@statementtype", SqlDbType.VarChar, VoucherEntryType);
                // The procedure's result table is returned to the caller as is.
                return (DataTable)theClsObject.ReturnObject(theParams, "db_accounts.[pr_savevoucher]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }

        }

        // get voucher category
        public DataTable vouchercategory()
        {
            // No AddParameters call follows, so pr_vouchercategory receives theParams exactly as
            // Init_Hashtable leaves it.
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
           
            return (DataTable)theClsObject.ReturnObject(theParams, "db_accounts.[pr_vouchercategory]", Utility.ObjectEnum.DataTable);

        }

        // get last voucher no 
        public DataTable getlastvno(int VoucherEntryid, int fyid, int coid, int boid,int cashbankid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            // VoucherEntryid is sent as @vouchertypeid. Parameters are added by name, not in the
            // order of the method's arguments.
            AddParameters("@vouchertypeid", SqlDbType.Int, VoucherEntryid);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@cashbankid", SqlDbType.Int, cashbankid);
            return (DataTable)theClsObject.ReturnObject(theParams, "db_accounts.[pr_getlastvoucherno]", Utility.ObjectEnum.DataTable);

        }

        //statement of account - on click of opening closing balance
        public DataSet StatementofAccount(int PageNumber, int PageSize, int fyid, string sort, string sortorder, int coid, int boid, int accountid, string fromdate, string todate)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            // This call is paged through PageNumber and PageSize. Unlike getvoucherdata, sort and
            // sortorder are always added here, even when null.
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@sort", SqlDbType.VarChar, sort);
            AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            // The int accountid is declared as BigInt, and the date strings are declared as
            // DateTime, not as Date.
            AddParameters("@accountid", SqlDbType.BigInt, accountid);
            AddParameters("@fromdate", SqlDbType.DateTime, fromdate);
            AddParameters("@todate", SqlDbType.DateTime, todate);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_ministatementofaccount]", Utility.ObjectEnum.DataSet);
        }

        // get voucher register data
        public DataSet getvoucherdata(int PageNumber, int PageSize, int fyid, string sort, string sortorder, int coid, int boid, int accountid, string fromdate, string todate,int trntypeid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            AddParameters("@PageSize", SqlDbType.Int, PageSize);
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // A null sort or sortorder leaves that parameter out of the call entirely, while every
            // other parameter is always sent.
            if (sort != null)
            {
                AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            AddParameters("@accountid", SqlDbType.BigInt, accountid);
            AddParameters("@fromdate", SqlDbType.DateTime, fromdate);
            AddParameters("@todate", SqlDbType.DateTime, todate);
            AddParameters("@trntypeid", SqlDbType.Int, trntypeid);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getvoucherdata]", Utility.ObjectEnum.DataSet);
        }
        //get current date voucher data from voucher register
        public DataSet getcurrentvoucherdata(int fyid, int coid, int boid, string voucherdate, string voucherno, int trntypeid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();    
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // voucherno arrives as a string but is declared BigInt, so it must hold numeric text.
            // The parameter set matches printvoucherdata, but a different procedure is run.
            AddParameters("@voucherno", SqlDbType.BigInt, voucherno);
            AddParameters("@voucherdate", SqlDbType.DateTime, voucherdate);
            AddParameters("@trntypeid", SqlDbType.Int, trntypeid);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getcurrentvoucherdata]", Utility.ObjectEnum.DataSet);
        }
        //year opening save voucher
        public DataTable manageyearop(int coid, int boid, int fyid, int userid, string yob, string accountid)
        {
            try
            {

                Init_Hashtable();
                clsObject theClsObject = new clsObject();
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@userid", SqlDbType.Int, userid);
                // accountid is sent as @id. The yob string is declared Decimal, so it must be
                // numeric text.
                AddParameters("@id", SqlDbType.BigInt, accountid);
                AddParameters("@yob", SqlDbType.Decimal, yob);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                return (DataTable)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_saveyearopening]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {
                throw;
            }
        }
        public DataSet cashbook(int coid, int boid, string type, string fromdate, string todate, int fyid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@fromdate", SqlDbType.Date, fromdate);
            AddParameters("@todate", SqlDbType.Date, todate);
            // The type argument is sent as a Char parameter named @type, alongside the usual
            // company, branch, year and date range.
            AddParameters("@type", SqlDbType.Char, type);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_CashBook]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Takes the same five parameters as cashbookcumjournal and differs from it only in the
        /// procedure it runs, pr_PrintJournal.
        /// </summary>
        public DataSet jurnalbook(int coid, int boid,  string fromdate, string todate, int fyid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@fromdate", SqlDbType.Date, fromdate);
            AddParameters("@todate", SqlDbType.Date, todate);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_PrintJournal]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Takes the same five parameters as jurnalbook but runs pr_PrintCashJournal.
        /// </summary>
        public DataSet cashbookcumjournal(int coid, int boid, string fromdate, string todate, int fyid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@fromdate", SqlDbType.Date, fromdate);
            AddParameters("@todate", SqlDbType.Date, todate);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_PrintCashJournal]", Utility.ObjectEnum.DataSet);
        }
        //save purchase service
        public DataTable Savepurchaseservicedata(string EntryType, DataTable headerarray, DataTable detailarray,string userid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            // The header and detail tables travel together in one call as two table-valued
            // parameters. Each table's columns must fit its table type in pr_savepurchaseservice.
            AddParameters("@header", SqlDbType.Structured, headerarray);
            AddParameters("@detail", SqlDbType.Structured, detailarray);
            AddParameters("@statementtype", SqlDbType.VarChar, EntryType);
            // The userid string is declared Int, so it must be numeric text.
            AddParameters("@userid", SqlDbType.Int, userid); 
            return (DataTable)theClsObject.ReturnObject(theParams, "db_accounts.[pr_savepurchaseservice]", Utility.ObjectEnum.DataTable);

        }
        public DataSet getcommainapipurservice(int coid, int boid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.VarChar, boid);
            // Returns the procedure's DataSet as is, for the given coid and boid.
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_commainapipurservice]", Utility.ObjectEnum.DataSet);
        }
        //get purchase service list
        public DataSet Getpurchaseservicelist(int PageNumber, int PageSize, string coid, string boid, string fyid, string sort = "", string sortorder = "", string search = "")
        {
            try
            {
                Init_Hashtable();
                clsObject theClsObject = new clsObject();
                AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                // coid, boid and fyid arrive as strings but are declared Int, so each must hold
                // numeric text.
                AddParameters("@coid", SqlDbType.Int, coid);
                AddParameters("@boid", SqlDbType.Int, boid);
                AddParameters("@fyid", SqlDbType.Int, fyid);
                // The optional arguments default to empty strings and are skipped when null or
                // empty. For example, Getpurchaseservicelist(1, 20, "1", "1", "3") sends only the
                // five required parameters.
                if (sort != null && sort != "")
                {
                    AddParameters("@sort", SqlDbType.Char, sort);
                }
                if (sortorder != null && sortorder != "")
                {
                    AddParameters("@sortorder", SqlDbType.Char, sortorder);
                }
                if (search != null && search != "")
                {
                    AddParameters("@search", SqlDbType.VarChar, search);
                }
                return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getpurchaseservicelist]", Utility.ObjectEnum.DataSet);
            }
          
            catch (Exception Ex)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //get purchase service data for edit
        public DataSet Getpurchaseservicedata(string coid, string boid, string id)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            // All three identifiers arrive as strings and are declared Int. The id selects the
            // purchase service record that is returned for editing.
            AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getpurchaseservicedata]", Utility.ObjectEnum.DataSet);
        }

        // get income expense list
        public DataSet getIncomeExpenseList(string coid,string boid, string fyid,string fromdate,string todate, string usertoken,string flag)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            AddParameters("@fromdate", SqlDbType.DateTime, fromdate);
            AddParameters("@todate", SqlDbType.DateTime, todate);
            // The usertoken argument is forwarded as @accesstoken, and flag goes as @flag, both as
            // VarChar.
            AddParameters("@accesstoken", SqlDbType.VarChar, usertoken);
            AddParameters("@flag", SqlDbType.VarChar, flag);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_getIncomeExpenseAnalysis]", Utility.ObjectEnum.DataSet);
        }
        //get voucher data for print
        public DataSet printvoucherdata(int fyid,int coid, int boid, string voucherdate, string voucherno,int trntypeid)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // Takes the same six parameters as getcurrentvoucherdata but runs the print procedure.
            // voucherno must hold numeric text because it is declared BigInt.
            AddParameters("@voucherno", SqlDbType.BigInt, voucherno);
            AddParameters("@voucherdate", SqlDbType.DateTime, voucherdate);
            AddParameters("@trntypeid", SqlDbType.Int, trntypeid);
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_printvoucherdata]", Utility.ObjectEnum.DataSet);
        }
        // pasrse purcaseservice for print
        public DataSet getpurchaseserviceReg(int coid,int boid,int userid,int fyid,string fromdate=null,string todate=null)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@userid", SqlDbType.Int, userid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // fromdate is skipped when null or empty, but todate is skipped only when null. For
            // example, fromdate "" with todate "" sends @todate as an empty string and leaves out
            // @fromdate. Both dates go as VarChar here, not as Date.
            if (fromdate != null && fromdate.Length > 0)
            {
                AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                AddParameters("@todate", SqlDbType.VarChar, todate);
            }
            
           return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_report_purchaseserviceregister]", Utility.ObjectEnum.DataSet);
        }

        // tds reg for print
        public DataSet gettdsreg(int coid, int boid, int userid, int fyid, string fromdate = null, string todate = null)
        {
            Init_Hashtable();
            clsObject theClsObject = new clsObject();
            AddParameters("@coid", SqlDbType.Int, coid);
            AddParameters("@boid", SqlDbType.Int, boid);
            AddParameters("@userid", SqlDbType.Int, userid);
            AddParameters("@fyid", SqlDbType.Int, fyid);
            // The same asymmetric date checks as getpurchaseserviceReg apply here: an empty
            // fromdate is dropped, while an empty todate is still sent.
            if (fromdate != null && fromdate.Length > 0)
            {
                AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            // The parameter set matches getpurchaseserviceReg, but this call runs the TDS register
            // procedure.
            return (DataSet)theClsObject.ReturnObject(theParams, "[db_accounts].[pr_report_tdsregister]", Utility.ObjectEnum.DataSet);
        }
    }
}
