/*
 * Wraps the stored procedures in the db_mm schema that read and save indents and their lookup
 * lists, such as departments, cost centres, indentors, brands and items. Most methods follow one
 * pattern: call Utility.Init_Hashtable, add typed values with Utility.AddParameters, then hand
 * Utility.theParams and a procedure name to clsObject.ReturnObject and cast the result to the
 * DataTable or DataSet that the ObjectEnum requests. Because the parameter set lives in Utility
 * rather than in the method, each call must finish building its parameters before another method
 * starts its own. Optional filters are added only when they are non-null or positive, so the
 * procedure never receives them otherwise. The two save methods also use the Connection and
 * Transaction inherited from ProcessBase, and saveindentpassing runs all of its rows inside one
 * transaction.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    /// <summary>
    /// Holds no state of its own apart from the Connection and Transaction fields inherited from
    /// ProcessBase, which only the two save methods touch.
    /// </summary>
    public class Indents : ProcessBase
    {        public Indents() { }
        public DataTable getdepartment(int coid, int boid)
        {
            // Init_Hashtable runs before any AddParameters in every method, so the parameter set
            // for this call is built from a known starting state and not on top of the previous
            // method's values.
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataTable)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getdepartment]", Utility.ObjectEnum.DataTable);
        }
        public DataSet commonapiindent(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapiindent]", Utility.ObjectEnum.DataSet);
        }
        public DataTable getmaxindentnumber(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataTable)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastindentno]", Utility.ObjectEnum.DataTable);
        }

        public DataSet getcostcentre(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();          
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getcostcentre]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Returns one page of items drawn from indents, with optional text search, category and
        /// item filters.
        /// </summary>
        public DataSet getitemlistfromindents(long PageNumber, long PageSize, string sort, string sortorder, int coid, int boid, int fyid, string search = "", string searchtype = "", int categoryid = 0, int itemid = 0)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            // Both paging values are turned into strings before being sent as BigInt. For example,
            // PageNumber 3 is passed as "3".
            Utility.AddParameters("@PageNumber", SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", SqlDbType.BigInt, Convert.ToInt64(PageSize).ToString());
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            // The four text filters are sent whenever they are not null, so an empty string is
            // still passed; the default "" for search and searchtype therefore always reaches the
            // procedure.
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
            // The id filters use a positive test instead of a null test. With the default
            // categoryid 0 no @categoryid is sent, while categoryid 5 sends 5.
            if (categoryid > 0)
            {
                Utility.AddParameters("@categoryid", SqlDbType.Int, categoryid);
            }
            if (itemid > 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            }
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlistfromindents]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getsubcostcentre(int coid, int boid, int costcentreid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@costcentreid", SqlDbType.Int, costcentreid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getsubcostcentre]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getindentor(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentor]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Unlike the text filters, accesstoken and fyid are always added, even when accesstoken is
        /// null.
        /// </summary>
        public DataSet getindentorlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int fyid,string accesstoken)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);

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


            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentorlist]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getbrandlist(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getbrandlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Whatever PageNumber and PageSize are passed, the procedure always receives page 1 with a
        /// page size of 5000. Sort and sortorder are always added, typed as Char.
        /// </summary>
        public DataSet getitemlist(int coid, int boid, int PageNumber, int PageSize, string sort, string sortorder)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, 1);
            Utility.AddParameters("@PageSize", SqlDbType.Int, 5000);
            Utility.AddParameters("@sort", SqlDbType.Char, sort);
            Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Every parameter is always sent, including type, which defaults to an empty string when
        /// the caller leaves it out.
        /// </summary>
        public DataSet getitemforbombasedindent(int coid, int boid, int bomid,int lotsize,int fyid,string type="")
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.Int, bomid);
            Utility.AddParameters("@lotsize", SqlDbType.Int, lotsize);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);

            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlistforbomindent]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Sends the paging values, company, branch, user, year, access token and type on every
        /// call, and adds sort, sortorder and search only when they are non-null.
        /// </summary>
        public DataSet getindentlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int userid,int fyid,string accesstoken,string type)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject t = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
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


                return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentlist]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace, so callers
                // see the same error they would get without the try block.
                throw;

            }
        }
        /// <summary>
        /// The long indentid is sent as its decimal string under an Int type. For example, 42
        /// becomes "42".
        /// </summary>
        public DataSet getindentdata(int coid, int boid, long indentid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@indentid", SqlDbType.Int, Convert.ToInt64(indentid).ToString());
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentdata]", Utility.ObjectEnum.DataSet);
        }
        public DataSet getautoindentfromissuance(int coid, int boid, long reqnid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Follows the same string conversion as getindentdata: reqnid 42 is passed as "42"
            // under an Int type.
            Utility.AddParameters("@reqnid", SqlDbType.Int, Convert.ToInt64(reqnid).ToString());
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getautoindentfromissuance]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Builds the filter set for indents awaiting passing, by department, indenter, date range,
        /// item and order.
        /// </summary>
        public DataSet getindentlistforpassing(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int fyid,int deptid,int indenterid,string fromdate,string todate, string search,int itemid,int orderid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject t = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                if (sort != null)
                {
                    Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                }

                if (sortorder != null)
                {
                    Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                }
                // deptid, indenterid, itemid and orderid are always sent, so a value of 0 reaches
                // the procedure as 0 instead of being left out.
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                Utility.AddParameters("@indenterid", SqlDbType.Int, indenterid);
                // The dates must be both non-null and non-empty to be sent, which is stricter than
                // the search test below, where an empty string is still passed.
                if (fromdate != null && fromdate != "")
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null && todate != "")
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
                Utility.AddParameters("@orderid", SqlDbType.Int, orderid);

                return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentdetailforpassing]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;

            }
        }
        /// <summary>
        /// Sends only the indent id; company and branch are not part of this call.
        /// </summary>
        public DataSet submitindent(int indentid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@indentid", SqlDbType.Int, indentid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_submitindent]", Utility.ObjectEnum.DataSet);
        }
        public DataTable InsertUpdateindent(string entrytype, string userid,int fyid,DataTable indentheaderarray, DataTable indentdetailarray,string reqnid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject t = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@indentheader", SqlDbType.Structured, indentheaderarray);
                Utility.AddParameters("@indentdetail", SqlDbType.Structured, indentdetailarray);
                Utility.AddParameters("@reqnid", SqlDbType.Int, reqnid);
                return (DataTable)t.ReturnObject(Utility.theParams, "[db_mm].[pr_saveindent]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // The catch and finally act on the inherited Transaction and Connection fields.
                // Neither is opened in this method, and the clsObject built here is not given
                // them.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally { DataMgr.ReleaseConnection(Connection); }
        }
        /// <summary>
        /// Records approved and written-off quantities for each row of indentdetail, all inside one
        /// transaction, and returns "true" once every row has been saved.
        /// </summary>
        public string saveindentpassing(string userid,string coid,string boid,DataTable indentdetail)
        {
            try
            {
                // The connection and transaction are opened first and assigned to the clsObject.
                // That way every per-row procedure call runs on the same connection and in the
                // same transaction, and can be committed or rolled back together.
                Connection = DataMgr.GetConnection();
                Transaction = DataMgr.BeginTransaction(Connection);
                clsObject t = new clsObject();
                t.Connection = Connection;
                t.Transaction = Transaction;
                foreach (DataRow item in indentdetail.Rows)
                {
                    // The parameter set is rebuilt for each row so that every procedure call
                    // carries only that row's values.
                    Utility.Init_Hashtable(); 
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@userid", SqlDbType.Int, userid);
                    // Columns are read by position: 0 is itemid, 1 is indentid, 2 is brandid, 3 is
                    // qtyapproved and 4 is woffqty. A row (17, 204, 3, 12.5, 0) sends those five
                    // values with the given company, branch and user. A non-numeric item id or
                    // indent id makes Convert.ToInt32 throw, and that leads to the rollback below.
                    Utility.AddParameters("@itemid", SqlDbType.Int, Convert.ToInt32(item[0].ToString()));
                    Utility.AddParameters("@indentid", SqlDbType.Int, Convert.ToInt32(item[1].ToString()));
                    Utility.AddParameters("@brandid", SqlDbType.Int, item[2].ToString());
                    Utility.AddParameters("@qtyapproved", SqlDbType.Decimal, item[3].ToString());
                    Utility.AddParameters("@woffqty", SqlDbType.Decimal, item[4].ToString());

                    // The result of ExecuteNonQuery is turned into a string and then discarded; a
                    // failing row only shows up as an exception.
                    t.ReturnObject(Utility.theParams, "[db_mm].[pr_saveindentpassing]", Utility.ObjectEnum.ExecuteNonQuery).ToString(); 
                }
               
                // The commit is reached only after every row has succeeded. An empty table runs no
                // procedure calls, commits and still returns "true".
                DataMgr.CommitTransaction(Transaction);
                return "true";
            }
            catch (Exception)
            {
                // Any failure rolls back every row already sent in this call and then rethrows the
                // original exception to the caller.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // The connection is released on both the success path and the failure path.
                DataMgr.ReleaseConnection(Connection);
            }
        }
        /// <summary>
        /// Takes company, branch and financial year, and returns the DataSet from the procedure
        /// that lists departments and indenters for indents.
        /// </summary>
        public DataSet getdeptandindeter(int coid, int boid,int fyid)
        {
            Utility.Init_Hashtable();
            clsObject t = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)t.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentdeptandindenter]", Utility.ObjectEnum.DataSet);
        }
    }
}
