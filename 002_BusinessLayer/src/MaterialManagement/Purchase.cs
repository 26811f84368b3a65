/*
 * Each method wraps one stored procedure call and returns its result as a DataSet or DataTable.
 * Every method follows the same steps in the same order: call Utility.Init_Hashtable, create a
 * clsObject, add named SQL parameters with Utility.AddParameters, then pass Utility.theParams, a
 * procedure name and a Utility.ObjectEnum value to clsObject.ReturnObject and cast the result. The
 * parameters collect in state held on the Utility type rather than on the Purchase instance, so
 * those three steps must stay together and in that order. Only a few methods add try blocks, and
 * they use the Connection and Transaction members inherited from ProcessBase.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    /// <summary>
    /// Holds no fields of its own. Every call depends on the inherited ProcessBase members and on
    /// the parameter state in Utility, so instances carry nothing from one call to the next.
    /// </summary>
    public class Purchase : ProcessBase
    {

        #region Constructor

        /// <summary>
        /// Empty constructor; any connection or transaction setup comes from ProcessBase, not from
        /// here.
        /// </summary>
        public Purchase()
        {
        }
        #endregion


        /// <summary>
        /// Get Day Wise Activity Register
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="fromdate"></param>
        /// <param name="todate"></param>
        /// <returns></returns>
        public DataSet getdaywiseactivityregister(int coid, int boid, int fyid, int userid, string fromdate, string todate)
        {
            // The only method besides InsertUpdatepo and updatepurchasefollowup with a finally
            // block. The finally releases the inherited Connection whether the report call returns
            // or throws.
            try
            {
                // Must run before any AddParameters call. Otherwise the parameters added below
                // would join whatever Utility.theParams already holds from an earlier call on the
                // same type.
                Utility.Init_Hashtable();

                // A new clsObject is made on each call. It only receives the parameter set and
                // procedure name at the ReturnObject call, so it keeps no state between methods.
                clsObject theClass = new clsObject();

                // Parameters are added by name. The names must match the procedure's own parameter
                // names; the order of these calls only sets the order of entries in theParams.
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // The dates come in as strings but are declared as SqlDbType.Date. The text must
                // therefore be a date that the SQL parameter layer can convert, for example
                // "2024-04-01"; free text will fail at execution.
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                Utility.AddParameters("@todate", SqlDbType.Date, todate);

                // The ObjectEnum value and the cast must agree. Here DataSet is requested and cast
                // to DataSet; if ReturnObject returned anything else, the cast would throw
                // InvalidCastException.
                return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[reports_daywiseactivityregister]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {

                // A bare throw rethrows the same exception with its original stack trace. The
                // finally block below still runs before the exception reaches the caller.
                throw;
            }
            finally
            {
                // Runs on both the return path and the exception path, so Connection is released
                // after the DataSet has been produced.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Get Last PO No
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <returns></returns>
        public DataTable getlastpono(int coid, int boid, int fyid)
        {
            // Unlike the report method above, there is no try/finally here, and any exception from
            // AddParameters or ReturnObject goes straight to the caller. Most methods below follow
            // this same bare pattern.
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            // ObjectEnum.DataTable asks ReturnObject for a single table instead of a set. Callers
            // get one DataTable, not a DataSet holding tables.
            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastpono]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Get Common API PO
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <returns></returns>
        public System.Data.DataSet commonapipurchaseorder(int coid, int boid, int fyid)
        {
            // Takes the same company, branch and year triple as getlastpono but asks for a
            // DataSet. The procedure may therefore hand back several result tables.
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            // The fully qualified System.Data.DataSet in the cast is the same type as the DataSet
            // used elsewhere in this file; the two spellings are interchangeable.
            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapipurchaseorder]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  Company Branches
        /// </summary>
        /// <param name="coid"></param>
        /// <returns></returns>
        public System.Data.DataSet getcompanybranches(int coid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // Only the company id is sent here. The branch and year parameters used almost
            // everywhere else are not part of this call.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getcompanybranches]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  Payment Terms
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <returns></returns>
        public System.Data.DataSet getpaymentterms(int coid, int boid, Int64 suplid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The Int64 supplier id goes through Convert.ToInt64 and ToString, so the parameter
            // value is its decimal text while the declared type is BigInt. For example, suplid
            // 120045 becomes "120045".
            Utility.AddParameters("@suplid", SqlDbType.BigInt, Convert.ToInt64(suplid).ToString());

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getpaymentterms]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get POData
        /// </summary> 
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public System.Data.DataSet getpodata(int coid, int boid, int orderid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // All three ids are plain int here. Compare getpoprint, which takes the order id as
            // Int64 and sends it as BigInt text.
            Utility.AddParameters("@orderid", SqlDbType.Int, orderid);


            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getpodata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// get porevisedata
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public System.Data.DataSet getporeviseddata(int coid, int boid, int orderid, int revisedno)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@orderid", SqlDbType.Int, orderid);
            // Same parameters as getpodata plus the revision number. The revision selects which
            // stored revision the procedure reads for the order.
            Utility.AddParameters("@revisedno", SqlDbType.Int, revisedno);


            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getporeviseddata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Get  TermsAndConditions
        /// </summary>                        
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="suplid"></param>
        /// <returns></returns>
        public System.Data.DataSet gettermsandconditions(int coid, int boid, Int64 suplid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Uses the same Int64-to-text conversion for the supplier id as getpaymentterms, so
            // both procedures receive the supplier id in the same form.
            Utility.AddParameters("@suplid", SqlDbType.BigInt, Convert.ToInt64(suplid).ToString());

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_gettermsandconditions]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Get Item List PO
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="search"></param>
        /// <param name="searchtype"></param>
        /// <returns></returns>
        public System.Data.DataSet getitemlistpo(int coid, int boid, string search, string searchtype = "")
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The search parameter is only added when a value is given. A null search leaves
            // @search out of the call entirely rather than sending a null value.
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            // searchtype defaults to an empty string, so it is sent unless a caller explicitly
            // passes null. For example, getitemlistpo(1, 2, "bolt") sends @searchtype as "".
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlistpo]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Get Indent Wise Items
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="indentid"></param>
        /// <param name="search"></param>
        /// <param name="searchtype"></param>
        /// <returns></returns>
        public System.Data.DataSet getindentwiseitems(int coid, int boid, int fyid, int indentid, string search, string searchtype = "")
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The indent id is always sent, even when it is zero. The optional search pair below
            // follows the same null checks as getitemlistpo.
            Utility.AddParameters("@indentid", SqlDbType.Int, indentid);

            // Unlike the four ids, search has no default value. Callers must pass it, but it is
            // still dropped from the parameter set when they pass null.
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentwiseitems]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Get  SUpplierList
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="supplierid"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <returns></returns>
        public System.Data.DataSet getsupplierlist(int PageNumber, int PageSize, string sort, string sortorder, int supplierid, int coid, int boid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // PageNumber is fixed at 1 here. The PageNumber argument of this method does not reach
            // the procedure.
            Utility.AddParameters("@PageNumber", SqlDbType.Int, 1);
            // PageSize is fixed at 5000 whatever the caller passes. A call that needs more rows
            // than this page size allows cannot get them through this method.
            Utility.AddParameters("@PageSize", SqlDbType.Int, 5000);
            // sort and sortorder are declared as SqlDbType.Char, not VarChar as in the other list
            // methods. The procedure receives them as fixed-length character values.
            Utility.AddParameters("@sort", SqlDbType.Char, sort);
            Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            // supplierid is fixed at 0, and the supplierid argument is not used. Every call
            // requests the same list for the given company and branch.
            Utility.AddParameters("@supplierid", SqlDbType.Int, 0);


            // The only procedure in the db_masters schema. The paging and sort parameter names
            // must match that procedure, not the db_mm list procedures.
            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_masters].[pr_getAllSupliersList]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// get indent items
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="userid"></param>
        /// <param name="fromdate"></param>
        /// <param name="todate"></param>
        /// <param name="itemid"></param>
        /// <param name="batchno"></param>
        /// <param name="jobno"></param>
        /// <param name="indentno"></param>
        /// <returns></returns>
        public System.Data.DataSet getindentitems(int coid, int boid, int userid, string fromdate, string todate, int itemid = 0, string batchno = null, string jobno = null, Int64 indentno = 0)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // Here the date range is declared VarChar, while the report methods declare dates as
            // SqlDbType.Date. The strings go to the procedure as text, and any parsing happens in
            // SQL.
            Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            Utility.AddParameters("@todate", SqlDbType.VarChar, todate);

            // An itemid of zero or below means no item filter, so @itemid is left out. For
            // example, itemid 0 omits it and itemid 57 adds it.
            if (itemid > 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            }
            // batchno and jobno default to null and are only added when set. The ToString call on
            // a string returns the same text.
            if (batchno != null)
            {
                Utility.AddParameters("@batchno", SqlDbType.VarChar, batchno.ToString());
            }
            if (jobno != null)
            {
                Utility.AddParameters("@jobno", SqlDbType.VarChar, jobno.ToString());
            }
            // The indent number follows the same rule as itemid: only values above zero are sent.
            // It is passed as BigInt text, like the supplier ids elsewhere.
            if (indentno > 0)
            {
                Utility.AddParameters("@indentno", SqlDbType.BigInt, indentno.ToString());
            }

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentitems]", Utility.ObjectEnum.DataSet);
        }



        /// <summary>
        /// Get  Vendor Allocation  List for Approval
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="userid"></param>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="supervisorid"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="search"></param>
        /// <param name="searchtype"></param>
        /// <returns></returns>
        public System.Data.DataSet getvendorallocationappvllist(int coid, int boid, int userid = 1, int PageNumber = 1, int PageSize = 10, int supervisorid = 0,
            string sort = "listno", string sortorder = "desc", string search = "", string searchtype = "")
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Paging values are always sent. With the defaults, a call gets page 1 with a page
            // size of 10.
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);

            // supervisorid defaults to 0 and is only sent when positive. Leaving it at 0 omits the
            // parameter.
            if (supervisorid > 0)
            {
                Utility.AddParameters("@supervisorid", SqlDbType.Int, supervisorid);
            }
            // userid defaults to 1, not 0. It is therefore sent unless the caller passes zero or a
            // negative number, in which case @userid is omitted.
            if (userid > 0)
            {
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
            }
            // sort and sortorder default to "listno" and "desc". They are dropped only when a
            // caller explicitly passes null.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            // search and searchtype default to empty strings, which are sent. Only null removes
            // them from the parameter set.
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendorallocationlistforapprovals]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  Vendor Allocation  List
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="userid"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="search"></param>
        /// <param name="searchtype"></param>
        /// <param name="listtype"></param>
        /// <returns></returns>
        public System.Data.DataSet getvendorallocationlist(int coid, int boid, int PageNumber = 1, int PageSize = 0, int userid = 0,
                   string sort = "listno", string sortorder = "desc", string search = "", string searchtype = "", string listtype = "U")
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // PageSize defaults to 0 here, unlike the default of 10 in the approval list. The
            // procedure receives 0 whenever the caller does not give a page size.
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);


            // userid defaults to 0 in this method and is only sent when positive. A call with the
            // defaults omits @userid, the opposite of getvendorallocationappvllist.
            if (userid > 0)
            {
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
            }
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
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            // listtype defaults to "U" and is only omitted when null is passed explicitly.
            if (listtype != null)
            {
                Utility.AddParameters("@listtype", SqlDbType.VarChar, listtype);
            }


            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendorallocationlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  VAL POs(tblPOHeader List)
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="listid"></param>
        /// <returns></returns>
        public System.Data.DataSet getvallistPOs(int coid, int boid, int fyid, int listid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // Takes the same four values as getvalistitems below. Only the procedure name differs,
            // so the two results are read for the same list id.
            Utility.AddParameters("@listid", SqlDbType.Int, listid);

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendorallocationlistpos]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  VAl List Items
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="listid"></param>
        /// <returns></returns>
        public System.Data.DataSet getvalistitems(int coid, int boid, int fyid, int listid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // Same parameter set as getvallistPOs, sent to the list-items procedure instead.
            Utility.AddParameters("@listid", SqlDbType.Int, listid);

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendorallocationlistitems]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  PO List
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="search"></param>
        /// <param name="fyid"></param>
        /// <param name="deptid"></param>
        /// <param name="suplid"></param>
        /// <param name="preparedby"></param>
        /// <param name="fromdate"></param>
        /// <param name="todate"></param>
        /// <param name="isjobwork"></param>
        /// <returns></returns>
        public System.Data.DataSet getpolist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid, int deptid, Int64 suplid, int preparedby, string fromdate, string todate, int isjobwork)
        {
            // The try block only rethrows; there is no finally here. Unlike
            // getdaywiseactivityregister, this method does not release Connection itself.
            try
            {
                Utility.Init_Hashtable();

                clsObject theClass = new clsObject();

                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                // search, sort and sortorder are added unconditionally. A null value is passed on
                // to AddParameters rather than skipped as in the other list methods.
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@preparedby", SqlDbType.Int, preparedby);
                // The supplier id goes as BigInt decimal text, like getpaymentterms.
                Utility.AddParameters("@suplid", SqlDbType.BigInt, Convert.ToInt64(suplid).ToString());
                // Only the dates are optional here. A null fromdate or todate leaves that bound
                // out of the call.
                if (fromdate != null)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }
                // @searchtype is always an empty string, since this method has no searchtype
                // argument.
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, "");

                // The job-work flag is sent as an int exactly as given; this method applies no
                // check to its value.
                Utility.AddParameters("@isjobwork", SqlDbType.Int, isjobwork);


                return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getpolist]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                // Rethrows the original exception unchanged.
                throw;
            }
        }

        /// <summary>
        /// Confirm Vendor Allocation List
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="listid"></param>
        /// <returns></returns>
        public System.Data.DataTable confirmVendorAllocationList(int userid, int listid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // Only the user and list ids are sent. Company, branch and year are not part of this
            // call.
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@listid", SqlDbType.Int, listid);

            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_confirmvendorallocationlist]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Generate PO for VAL
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="listid"></param>
        /// <returns></returns>
        public System.Data.DataSet generatePOforVAL(int coid, int boid, int fyid, int userid, int listid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // Sends the list id together with the company, branch, year and user. The result comes
            // back as a DataSet.
            Utility.AddParameters("@listid", SqlDbType.Int, listid);

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_generatepoforVAL]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get  Item Suppliers
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="userid"></param>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public System.Data.DataSet getitemsuppliers(int coid, int boid, int userid, int itemid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // All four ids are always sent, including a zero itemid; this method has no
            // positive-value check like getindentitems.
            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);


            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemsuppliers]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Get Polist for passing
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="search"></param>
        /// <param name="deptid"></param>
        /// <param name="fromdate"></param>
        /// <param name="todate"></param>
        /// <returns></returns>
        public System.Data.DataSet getpolistforpassing(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "", string deptid = null, string fromdate = null, string todate = null)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // Paging, company and branch are always sent. The remaining filters are added only
            // when not null.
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
            // deptid arrives as a string but is declared SqlDbType.Int. Text such as "12" is
            // passed for an integer parameter, and null omits it.
            if (deptid != null)
            {
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            }
            // The dates here are declared SqlDbType.Date, while getpolist sends its dates as
            // VarChar. The same date strings can therefore reach the two list procedures typed
            // differently.
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }


            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getpolistforpassing]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get Polist For Knockoff
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="search"></param>
        /// <param name="searchtype"></param>
        /// <returns></returns>
        public System.Data.DataSet getpolistforknockoff(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string searchtype)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Every string filter in this method, including sort and sortorder, is skipped when
            // null. These parameters have no defaults here, so callers must pass them even when
            // they pass null.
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
            // searchtype has no default in this method and is omitted only when null.
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }

            return (System.Data.DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getpolistforknockoff]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Save Vendor Allocation Approval
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="userid"></param>
        /// <param name="listid"></param>
        /// <param name="level"></param>
        /// <param name="remarks"></param>
        /// <param name="dt_items"></param>
        /// <param name="statementtype"></param>
        /// <returns></returns>
        public System.Data.DataTable savevendorAllocationApproval(int coid, int boid, int userid, int listid, int level, System.Data.DataTable dt_items, string remarks = "", string statementtype = "save")
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@listid", SqlDbType.Int, listid);
            Utility.AddParameters("@level", SqlDbType.Int, level);

            // remarks defaults to an empty string, so it is sent unless null is passed. In that
            // case @remarks is left out.
            if (remarks != null)
            {
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
            }
            // SqlDbType.Structured passes the DataTable as a table-valued parameter. Its columns
            // must match the table type that the procedure declares for @dt_items.
            Utility.AddParameters("@dt_items", SqlDbType.Structured, dt_items);

            // statementtype defaults to "save". With the default, the procedure receives the text
            // "save".
            if (statementtype != null)
            {
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
            }

            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_savevendorallocationlistapprovals]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Save Vendor Allocation List
        /// </summary>
        /// <param name="entrytype"></param>
        /// <param name="userid"></param>
        /// <param name="listheader"></param>
        /// <param name="listdetail"></param>
        /// <returns></returns>
        public System.Data.DataTable saveVendorAllocationList(string entrytype, int userid, System.Data.DataTable listheader, System.Data.DataTable listdetail)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // The entrytype argument is sent under the name @statementtype, the same parameter
            // name used by savevendorAllocationApproval.
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // Header and detail are two separate table-valued parameters. Each DataTable must have
            // the column layout of its own table type.
            Utility.AddParameters("@listheader", SqlDbType.Structured, listheader);
            Utility.AddParameters("@listdetail", SqlDbType.Structured, listdetail);

            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_savevendorallocationlist]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Save PO
        /// </summary>
        /// <param name="entrytype"></param>
        /// <param name="userid"></param>
        /// <param name="fyid"></param>
        /// <param name="poheaderarray"></param>
        /// <param name="podetailarray"></param>
        /// <param name="paymenttermarray"></param>
        /// <param name="termsandconditionarray"></param>
        /// <param name="deliveryschedulearray"></param>
        /// <param name="directpo"></param>
        /// <param name="pofollowuparray"></param>
        /// <param name="poleviesarray"></param>
        /// <param name="indentdetailarray"></param>
        /// <returns></returns>
        public System.Data.DataTable InsertUpdatepo(string entrytype, string userid, int fyid, System.Data.DataTable poheaderarray, System.Data.DataTable podetailarray, DataTable paymenttermarray, DataTable termsandconditionarray, DataTable deliveryschedulearray, string directpo, System.Data.DataTable pofollowuparray, System.Data.DataTable poleviesarray, System.Data.DataTable indentdetailarray)
        {

            // The only method whose catch does more than rethrow: it passes Transaction to
            // DataMgr.RollBackTransation first. The finally then releases Connection on both
            // paths.
            try
            {
                Utility.Init_Hashtable();

                clsObject theClass = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                // userid is a string declared as SqlDbType.Int. A value such as "15" is passed for
                // an integer parameter.
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // Seven DataTables are sent as table-valued parameters in one call. Each one's
                // columns must match the matching table type declared on the procedure.
                Utility.AddParameters("@poheader", SqlDbType.Structured, poheaderarray);
                Utility.AddParameters("@podetail", SqlDbType.Structured, podetailarray);
                Utility.AddParameters("@popaymentterms", SqlDbType.Structured, paymenttermarray);
                Utility.AddParameters("@potermsandconditions", SqlDbType.Structured, termsandconditionarray);
                Utility.AddParameters("@podeliveryschedule", SqlDbType.Structured, deliveryschedulearray);
                // directpo is a string declared as SqlDbType.Char, so it is sent as a fixed-length
                // character value.
                Utility.AddParameters("@directpo", SqlDbType.Char, directpo);
                Utility.AddParameters("@pofollowup", SqlDbType.Structured, pofollowuparray);
                Utility.AddParameters("@polevies", SqlDbType.Structured, poleviesarray);
                Utility.AddParameters("@indentdetail", SqlDbType.Structured, indentdetailarray);

                return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_savepo]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // The rollback runs before the rethrow, so whatever the rollback call does happens
                // before the caller sees the exception.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs after either the return or the rollback-and-rethrow, releasing Connection
                // in both cases.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Update Purchase Followup
        /// </summary>
        /// <param name="entrytype"></param>
        /// <param name="orderid"></param>
        /// <param name="pofollowuparray"></param>
        /// <returns></returns>
        public System.Data.DataTable updatepurchasefollowup(string entrytype, int orderid, System.Data.DataTable pofollowuparray)
        {

            // Uses the same rollback-then-rethrow and release pattern as InsertUpdatepo, for a
            // single table-valued argument.
            try
            {
                Utility.Init_Hashtable();

                clsObject theClass = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@orderid", SqlDbType.Int, orderid);
                // The follow-up rows go as a table-valued parameter, keyed to one order id sent as
                // an int.
                Utility.AddParameters("@pofollowup", SqlDbType.Structured, pofollowuparray);
                return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_updatepurchasefollowup]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Runs the rollback on the inherited Transaction before the exception is rethrown.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Save PO Passing
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public System.Data.DataTable savepopassing(string userid, string coid, string boid, string orderid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // All ids come in as strings. userid, coid and boid are declared Int, so each must be
            // numeric text such as "3".
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // orderid is declared VarChar, not Int. The text is handed to the procedure as given,
            // without numeric conversion.
            Utility.AddParameters("@orderid", SqlDbType.VarChar, orderid);

            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_savepopassing]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Save Vendor Priority
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="vendorpriority"></param>
        /// <returns></returns>
        public System.Data.DataTable savevendorpriority(string userid, string coid, string boid, System.Data.DataTable vendorpriority)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The priority rows go as a table-valued parameter. The three ids are strings declared
            // as Int, as in savepopassing.
            Utility.AddParameters("@vendorpriority", SqlDbType.Structured, vendorpriority);

            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_savevendorpriority]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Save PO Knock OFf
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="orderid"></param>
        /// <param name="iscancelled"></param>
        /// <returns></returns>
        public System.Data.DataTable savepoknockoff(string userid, string coid, string boid, string orderid, string iscancelled)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // As in savepopassing, orderid is sent as VarChar text.
            Utility.AddParameters("@orderid", SqlDbType.VarChar, orderid);
            // iscancelled is also passed as text, so the procedure receives the string exactly as
            // the caller built it.
            Utility.AddParameters("@iscancelled", SqlDbType.VarChar, iscancelled);

            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_savepoknockoff]", Utility.ObjectEnum.DataTable);
        }


        /// <summary>
        /// Sends the same company, branch and year triple as getlastpono but returns a DataSet.
        /// </summary>
        public System.Data.DataSet getposupplierandby(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // The three values are always sent; the method has no optional filters.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getposupplieranduser]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Reads the GRN list for voucher confirmation with an optional access token.
        /// </summary>
        public System.Data.DataSet getGRNforVoucherConfirmation(int coid, int boid, int fyid, string accesstoken)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            // A null access token leaves @accesstoken out of the call. Compare
            // updatePurchaseVoucher, which always adds it.
            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getgrnlistforvoucherconfirm]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Adds a GRN id to the same company, branch, year and optional token parameters as
        /// getGRNforVoucherConfirmation.
        /// </summary>
        public System.Data.DataSet getPuchaseVoucherDetail(int coid, int boid, int fyid, int grnid, string accesstoken)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The GRN id is declared Int here, while ConfirmPurchaseVoucherByAccount sends the
            // same kind of id as BigInt.
            Utility.AddParameters("@grnid", SqlDbType.Int, grnid);

            if (accesstoken != null)
            {
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            }
            return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_getPurchaseVoucher]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get PO Print
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="orderid"></param>
        /// <param name="amendmentno"></param>
        /// <returns></returns>
        public System.Data.DataSet getpoprint(int coid, int boid, Int64 orderid, int amendmentno)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            // Takes orderid as Int64, allowing ids beyond the int range that getpodata accepts.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Convert.ToInt64 on an Int64 gives the same value, and ToString turns it into decimal
            // text for the BigInt parameter. For example, 900000000001 becomes "900000000001".
            Utility.AddParameters("@orderid",SqlDbType.BigInt, Convert.ToInt64(orderid).ToString());
            Utility.AddParameters("@amendmentno", SqlDbType.Int, amendmentno);

            return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_printpo]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get PO Print Revised
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="orderid"></param>
        /// <param name="revisedid"></param>
        /// <returns></returns>
        public System.Data.DataSet getpoprintrevised(int coid, int boid,Int64 orderid, int revisedid)
        {
            // Same shape as getpoprint, but sends a revision id to the revised-print procedure in
            // place of the amendment number.
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Passes the order id as BigInt decimal text, as in getpoprint.
            Utility.AddParameters("@orderid",SqlDbType.BigInt,Convert.ToInt64(orderid).ToString());
            Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);

            return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[pr_printpo_revised]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Get Purchase Report Data
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="fromdate"></param>
        /// <param name="todate"></param>
        /// <param name="status"></param>
        /// <param name="partyid"></param>
        /// <param name="itemid"></param>
        /// <param name="reportid"></param>
        /// <param name="supplierid"></param>
        /// <param name="preparedby"></param>
        /// <returns></returns>
        public System.Data.DataSet getpurchasereportdata(int coid, int boid, int fyid, string fromdate, string todate, string status = "", string partyid = "0", string itemid = "0", string reportid = "4", string supplierid = "", string preparedby = "")
        {
            // Most filters arrive as strings with text defaults. Each one is always sent, even
            // when empty.
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // fromdate and todate are declared SqlDbType.Date here, so they must be convertible
            // date text. They have no defaults and are always sent.
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            // status, partyid, itemid and supplierid are declared VarChar. The defaults "", "0",
            // "0" and "" are sent as text when the caller gives nothing.
            Utility.AddParameters("@status", SqlDbType.VarChar, status);
            Utility.AddParameters("@partyid", SqlDbType.VarChar, partyid);
            Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
            // reportid is a string declared as SqlDbType.Int and defaults to "4". Callers pass
            // numeric text to pick the report.
            Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
            Utility.AddParameters("@supplierid", SqlDbType.VarChar, supplierid);
            // preparedby is a string declared as SqlDbType.Int and defaults to an empty string.
            Utility.AddParameters("@preparedby", SqlDbType.Int, preparedby);

            return (DataSet)theClass.ReturnObject(Utility.theParams, "[db_mm].[reports_grnregister]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends one DataTable of voucher rows to a db_accounts procedure together with the
        /// company, branch, year and user context.
        /// </summary>
        public System.Data.DataTable updatePurchaseVoucher(int coid, int boid, int fyid, int userid, System.Data.DataTable data, string accesstoken = null)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The access token is added even when it is null, the default. Unlike the GRN read
            // methods, there is no null check here.
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
            // The rows go as a table-valued parameter. Their columns must match the table type
            // declared on the procedure for @data.
            Utility.AddParameters("@data", SqlDbType.Structured, data);


            // Returns a single DataTable chosen by ObjectEnum.DataTable, as the other save methods
            // do.
            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_accounts].[pr_AmendPurchaseVoucher]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Confirms a voucher for one GRN and sub-transaction type through the db_accounts schema.
        /// </summary>
        public System.Data.DataTable ConfirmPurchaseVoucherByAccount(int coid, int boid, int fyid, int grnid, int subtrantype, string accesstoken = null)
        {
            Utility.Init_Hashtable();

            clsObject theClass = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // grnid and subtrantype are int arguments declared as SqlDbType.BigInt. Every int
            // value fits in BigInt, so no value is narrowed.
            Utility.AddParameters("@grnid", SqlDbType.BigInt, grnid);
            Utility.AddParameters("@subtrantype", SqlDbType.BigInt, subtrantype);
            // The access token is always added here, as in updatePurchaseVoucher, including when
            // it is null.
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);

            // Casts the result to DataTable to match ObjectEnum.DataTable. A mismatch would throw
            // InvalidCastException.
            return (DataTable)theClass.ReturnObject(Utility.theParams, "[db_accounts].[pr_PurchaseVoucherConfirmation]", Utility.ObjectEnum.DataTable);
        }

    }
}
