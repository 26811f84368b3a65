/*
 * Exposes sales invoice, note and export operations as calls to stored procedures in the db_sop
 * schema. Every method follows one pattern: clear the shared parameter set with
 * Utility.Init_Hashtable, add named and typed parameters with Utility.AddParameters, then pass
 * Utility.theParams and a procedure name to clsObject.ReturnObject, whose ObjectEnum argument
 * picks a DataTable, a DataSet or a non-query result. The parameter set lives on Utility, not in
 * the method, so the clear, add, call order must stay together inside each method. Save methods
 * send whole DataTables as Structured (table-valued) parameters. Only saveinvoicepassing opens its
 * own connection and transaction, and it commits once after all its rows succeed.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.SOP
{
   /// <summary>
   /// Connection and Transaction are not declared here and come from ProcessBase; the catch and
   /// finally blocks below act on those inherited members.
   /// </summary>
   public class SOPINVOICE: ProcessBase
    {
        /// <summary>
        /// Does no setup; the inherited Connection and Transaction are first assigned inside
        /// saveinvoicepassing.
        /// </summary>
        public SOPINVOICE()
        { 
        
        }
        public System.Data.DataTable InsertUpdateinvoice(string entrytype, string userid, System.Data.DataTable invoiceheaderArray, System.Data.DataTable invoicedetailArray, System.Data.DataTable itembatchArray, System.Data.DataTable leviesarray, System.Data.DataTable lcarray, System.Data.DataTable expcarriagearray, System.Data.DataTable paymentterms, System.Data.DataTable transportarray, System.Data.DataTable packinglistarray)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject oDMObject = new clsObject();
                
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                // userid arrives as a string but is declared Int, so it must hold digits only; a
                // failed conversion ends up in the catch below.
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@sopinvoiceheader", SqlDbType.Structured, invoiceheaderArray);
                Utility.AddParameters("@sopinvoicedetail", SqlDbType.Structured, invoicedetailArray);
                Utility.AddParameters("@itemsbatchwise", SqlDbType.Structured, itembatchArray);
                Utility.AddParameters("@leviesarray", SqlDbType.Structured, leviesarray);
                Utility.AddParameters("@lcarray", SqlDbType.Structured, lcarray);
                Utility.AddParameters("@expcarriagearray", SqlDbType.Structured, expcarriagearray);
                Utility.AddParameters("@paymentterms", SqlDbType.Structured, paymentterms);
                Utility.AddParameters("@transport", SqlDbType.Structured, transportarray);
                Utility.AddParameters("@packingitems", SqlDbType.Structured, packinglistarray);
                return (DataTable)oDMObject.ReturnObject(Utility.theParams, "[db_sop].[pr_saveinvoice]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception e)
            {
                // Rolls back the inherited Transaction, then a bare throw passes the original
                // exception and stack trace to the caller.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the inherited Connection is released either
                // way.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Confirms every invoice listed in invoicepassingdetail, one pr_confirminvoice call per
        /// row, inside one transaction. It returns the string "true" only when all rows went
        /// through; any failure is rethrown instead of being reported through the return value.
        /// </summary>
        public string saveinvoicepassing(string userid, string coid, string boid, string fyid, 
                                         System.Data.DataTable invoicepassingdetail)
        {
            try
            {
              

                // The connection and transaction are stored in the inherited fields so the catch
                // and finally below can roll back and release exactly these.
                Connection = DataMgr.GetConnection();
                Transaction = DataMgr.BeginTransaction(Connection);
                clsObject oData = new clsObject();
                // Binding this connection and transaction to oData puts every per-row call into
                // the one transaction committed after the loop.
                oData.Connection = Connection;
                oData.Transaction = Transaction;
                // An empty table runs no procedure at all, commits an empty transaction and still
                // returns "true".
                foreach (System.Data.DataRow dr in invoicepassingdetail.Rows)
                {
                    // Rebuilt for each row because the parameter set is shared; this way the call
                    // carries only the current row's @invid and not one left over from the row
                    // before.
                    Utility.Init_Hashtable();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    // Column 0 must hold the invoice id. It is read as text and then parsed, so a
                    // DBNull (which gives an empty string) or a non-numeric value throws
                    // FormatException and rolls back every row confirmed so far.
                    Utility.AddParameters("@invid", SqlDbType.Int, Convert.ToInt32(dr[0].ToString()));              
                    string  ret = oData.ReturnObject(Utility.theParams, "[db_sop].[pr_confirminvoice]", Utility.ObjectEnum.ExecuteNonQuery).ToString();

               }
                // Committed only after the loop, which makes the batch all-or-nothing: with three
                // rows, a failure on the third undoes the first two.
                DataMgr.CommitTransaction(Transaction);
                return "true";
            }
            catch (Exception e)
            {
                // Undoes all confirmations made in this call before the exception is rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }

    /// <summary>
    /// Returns all result sets of pr_gettermsandconditions for the given coid and boid. This method
    /// has no try block, so database errors go straight to the caller and no rollback or release
    /// happens here.
    /// </summary>
    public System.Data.DataSet Gettc(int coid, int boid)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_gettermsandconditions]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// Loads one invoice by invid, scoped by coid and boid, as every result set pr_getinvoicedata
    /// returns.
    /// </summary>
    public System.Data.DataSet getinvoicedata(int coid, int boid, int invid)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@invid", SqlDbType.Int, invid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getinvoicedata]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// Submits or withdraws the record given by id. issubmit is a string but is declared Bit, so it
    /// has to hold a value that converts to a boolean.
    /// </summary>
    public System.Data.DataSet submitinvoice(int coid, int boid, int fyid, int userid, int id, string issubmit)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
        Utility.AddParameters("@userid", SqlDbType.Int, userid);
        Utility.AddParameters("@id", SqlDbType.Int, id);
        Utility.AddParameters("@issubmit", SqlDbType.Bit, issubmit);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_submitinvoice]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// Several ids travel in one VarChar value; how the string is split and checked is left
    /// entirely to pr_confirmProformaInvoice. The result is read as a DataTable, not a DataSet.
    /// </summary>
    public System.Data.DataTable confirmProformaInvoice(int coid, int boid, int userid, string ids)
    {
        DataTable dt = new DataTable();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@userid", SqlDbType.Int, userid);
        Utility.AddParameters("@ids", SqlDbType.VarChar, ids);
        dt = (DataTable)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmProformaInvoice]", Utility.ObjectEnum.DataTable);
        return dt;
    }

    /// <summary>
    /// oaid is passed as VarChar, not Int, so it can carry whatever text form
    /// pr_getcustomerorderitems expects.
    /// </summary>
    public System.Data.DataSet getcustomerorderitems(int coid, int boid, string oaid)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@oaid", SqlDbType.VarChar, oaid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderitems]", Utility.ObjectEnum.DataSet);
        return Ds;
    }

    /// <summary>
    /// Lists a customer's orders from pr_getpendingorders; it differs from getcustomerordersPI only
    /// in the procedure it calls.
    /// </summary>
    public System.Data.DataSet getcustomerorders(int coid, int boid, int customerid, int ordertype)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@customerid", SqlDbType.Int, customerid);
        Utility.AddParameters("@ordertype", SqlDbType.Int, ordertype);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getpendingorders]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// Same parameters as getcustomerorders, but the data comes from pr_getpendingordersPI.
    /// </summary>
    public System.Data.DataSet getcustomerordersPI(int coid, int boid, int customerid, int ordertype)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@customerid", SqlDbType.Int, customerid);
        Utility.AddParameters("@ordertype", SqlDbType.Int, ordertype);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getpendingordersPI]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    public System.Data.DataSet getordertypecustomers(int coid, int boid, string ordertype)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@type", SqlDbType.Int, ordertype);

        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getordertypecustomers]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    public System.Data.DataSet getcustomersinvoice(int coid, int boid,int custid)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@custid", SqlDbType.Int, custid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomersinvoice]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// No connection or transaction is set on oData here, unlike saveinvoicepassing, so whatever
    /// the cancellation changes is governed by pr_cancelinvoice alone.
    /// </summary>
    public System.Data.DataSet cancelinvoice(int coid, int boid, int invid)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@invid", SqlDbType.Int, invid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_cancelinvoice]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// Reads from pr_getlastoano and returns a DataTable, while getmaxpino below returns a whole
    /// DataSet, so callers index the two results differently.
    /// </summary>
    public System.Data.DataTable getmaxorderno(int coid, int boid, int fyid)
    {
        DataTable dt = new DataTable();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

        dt = (DataTable)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getlastoano]", Utility.ObjectEnum.DataTable);
        return dt;
    }

    /// <summary>
    /// Same parameters as getmaxorderno, but it calls pr_getlastpino and returns a DataSet.
    /// </summary>
    public System.Data.DataSet getmaxpino(int coid, int boid, int fyid)
    {
        DataSet ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

        ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getlastpino]", Utility.ObjectEnum.DataSet);
        return ds;
    }
    /// <summary>
    /// Fetches payment-term data for coid and boid from pr_getpaymentterms.
    /// </summary>
    public System.Data.DataSet Getpytterms(int coid, int boid)
    { 
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getpaymentterms]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
    /// <summary>
    /// Fetches the rows from pr_getdocumentsreqd for coid and boid.
    /// </summary>
    public System.Data.DataSet Getdocreqd(int coid, int boid)
    { 
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();
        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getdocumentsreqd]", Utility.ObjectEnum.DataSet);
        return Ds;
    }


    /// <summary>
    /// Paged, sorted and filtered invoice list. The page number, page size, coid, boid and fyid are
    /// always sent. The five string filters are sent only when they are not null, so an omitted
    /// filter falls back to the procedure's own default, while an empty string is still sent as a
    /// value.
    /// </summary>
    public System.Data.DataSet getinvoicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search, string type, string searchtype)
    {
        DataSet Ds = new DataSet();
        Utility.Init_Hashtable();
        clsObject oData = new clsObject();

        Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);


        Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);

        Utility.AddParameters("@coid", SqlDbType.Int, coid);
        Utility.AddParameters("@boid", SqlDbType.Int, boid);
        Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
        // Each null check decides whether the parameter exists at all; for example sort = null and
        // sortorder = "desc" sends only @sortorder.
        if (sort != null) { Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
        if (sortorder != null) { Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
        if (search != null) { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
        if (type != null) { Utility.AddParameters("@type", SqlDbType.VarChar, type); }
        if (searchtype != null) { Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype); }
        
        Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getinvoicelist]", Utility.ObjectEnum.DataSet);
        return Ds;
    }
        public System.Data.DataSet getDrCrNotedata(int coid, int boid, int noteid, string accesstoken = null)
        {
            DataSet Ds = new DataSet();
            Utility.Init_Hashtable();
            clsObject oData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, noteid);
            if (accesstoken != null) { Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken); }

            Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getDrCrDetail]", Utility.ObjectEnum.DataSet);
            return Ds;
        }

        /// <summary>
        /// Works like getinvoicelist, but it has no fyid parameter and takes an optional
        /// accesstoken, which is appended last when present.
        /// </summary>
        public System.Data.DataSet getDrCrNotelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type, string searchtype, string accesstoken = null)
        {
            DataSet Ds = new DataSet();
            Utility.Init_Hashtable();
            clsObject oData = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null) { Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
            if (sortorder != null) { Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
            if (search != null) { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
            if (type != null) { Utility.AddParameters("@type", SqlDbType.VarChar, type); }
            if (searchtype != null) { Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype); }
            if (accesstoken != null) { Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken); }

            Ds = (DataSet)oData.ReturnObject(Utility.theParams, "[db_sop].[pr_getnotelist]", Utility.ObjectEnum.DataSet);
            return Ds;
        }
        public System.Data.DataTable InsertUpdateDrCrNote(string entrytype, string userid, int coid, int boid, int fyid,
         System.Data.DataTable noteheaderArray, System.Data.DataTable notedetailArray, string accesstoken = null)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject oDMObject = new clsObject();

                Utility.AddParameters("@action", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@header", SqlDbType.Structured, noteheaderArray);
                Utility.AddParameters("@detail", SqlDbType.Structured, notedetailArray);
                // The token parameter is only present when given, so callers that omit it rely on
                // the procedure's default.
                if (accesstoken != null) { Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken); }
                return (DataTable)oDMObject.ReturnObject(Utility.theParams, "[db_sop].[pr_savedrcrnote]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception e)
            {
                // Same error path as InsertUpdateinvoice: roll back the inherited Transaction and
                // rethrow the original exception.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Paged export list. Unlike the other list readers it is wrapped in the rollback and
        /// release pattern, and userid is sent as Int from a string.
        /// </summary>
        public DataSet getexportlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, string userid, string search, string type)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject oDMObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (sort != null) { Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
                if (sortorder != null) { Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
                if (search != null) { Utility.AddParameters("@search", SqlDbType.VarChar, search); }
                if (type != null) { Utility.AddParameters("@type", SqlDbType.VarChar, type); }
                // Returns a DataSet; the caller picks the page rows and any other result sets from
                // its tables.
                return (DataSet)oDMObject.ReturnObject(Utility.theParams, "[db_sop].[pr_getexportlist]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception e)
            {
                // Rolls back the inherited Transaction before the failure reaches the caller.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }

        }
        /// <summary>
        /// Sends the export sale-order rows in exportarray as one table-valued parameter, together
        /// with the coid, boid, fyid and userid scope, and returns the procedure's result as a
        /// DataTable.
        /// </summary>
        public System.Data.DataTable ConfirmExportBillProof(int coid, int boid, int fyid, string userid,
         System.Data.DataTable exportarray, string accesstoken = null)
        {

            try
            {
                Utility.Init_Hashtable();
                clsObject oDMObject = new clsObject();
                Utility.AddParameters("@exportsaleorder", SqlDbType.Structured, exportarray);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);

                // Only added when not null, matching the optional accesstoken handling in the note
                // methods.
                if (accesstoken != null) { Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken); }

                return (DataTable)oDMObject.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmexportbillproof]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception e)
            {
                // A failure rolls back the inherited Transaction and is rethrown; the finally then
                // releases the inherited Connection.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }



        }
}
