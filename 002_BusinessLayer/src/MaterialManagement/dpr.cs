/*
 * Wraps the db_mm stored procedures for DPR records: department lookup, last-number lookup, list
 * and detail reads, a register report, item search, save and confirm. Each method resets
 * parameters with Utility.Init_Hashtable and adds its arguments through Utility.AddParameters. It
 * then passes Utility.theParams and a procedure name to clsObject.ReturnObject, casting the result
 * as the ObjectEnum value says. Optional strings are sent only when non-null, categoryid and the
 * int itemid only when above zero, and store ids always. Only InsertUpdatedpr wraps its call in
 * rollback and connection-release handling.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    public class dpr: ProcessBase
    {
        public dpr()
        {
            
        }

        public DataSet getdepartment(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();


            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdepartment]", Utility.ObjectEnum.DataSet);


        }
        /// <summary>
        /// Unlike the other reads, it asks ReturnObject for a DataTable, so the caller gets a
        /// single table from pr_getlastdprno.
        /// </summary>
        public DataTable getmaxdprno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();


            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataTable)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastdprno]", Utility.ObjectEnum.DataTable);


        }

        /// <summary>
        /// Sends the same coid, boid and fyid as getmaxdprno but to pr_commonapidpr, returning a
        /// whole DataSet.
        /// </summary>
        public DataSet commonapidpr(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();


            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapidpr]", Utility.ObjectEnum.DataSet);

        }

        public DataSet getdprlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int isconfirmed,int fromstore=0,int tostore=0)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();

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

            Utility.AddParameters("@isconfirmed", SqlDbType.Int, isconfirmed);

            Utility.AddParameters("@fromstore", SqlDbType.Int, fromstore);

            Utility.AddParameters("@tostore", SqlDbType.Int, tostore);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdprlist]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getdprdata(int coid,int boid,int dprid)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@dprid", SqlDbType.Int, dprid);

            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdprdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// fromdate and todate are strings tagged SqlDbType.Date, so their text must convert to a
        /// date when the command runs. categoryid is sent only when above 0, so 0 and -1 both leave
        /// that filter out. The store ids are always sent, 0 included.
        /// </summary>
        public DataSet getdprreportdata(int coid, int boid,int fyid,string fromdate,string todate,string itemid=null,int categoryid=0,int fromstoreid=0,int tostoreid=0)
        {
            Utility.Init_Hashtable();
            clsObject theclsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate",SqlDbType.Date,fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);

            if (itemid !=null)
            {
                Utility.AddParameters("@itemid", SqlDbType.NVarChar,itemid);
            }
            if (categoryid >0)
            {
                Utility.AddParameters("@categoryid",SqlDbType.Int,categoryid);
            }
            Utility.AddParameters("@fromstoreid", SqlDbType.Int, fromstoreid);
            Utility.AddParameters("@tostoreid", SqlDbType.Int, tostoreid);


            return (DataSet)theclsObject.ReturnObject(Utility.theParams, "[db_mm].[reports_dprregister]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getitemlistfromdpr(long PageNumber,long PageSize,string sort,string sortorder,int coid,int boid,int fyid,string search="",string searchtype="",int categoryid=0,int itemid=0)
        {
            Utility.Init_Hashtable();
            clsObject theclsobject= new clsObject();

            // The long page values are turned into strings and tagged BigInt, so PageNumber 3 is
            // sent as "3".
            Utility.AddParameters("@PageNumber", SqlDbType.BigInt, Convert.ToInt64(PageNumber).ToString());
            Utility.AddParameters("@PageSize", SqlDbType.BigInt,Convert.ToInt64(PageSize).ToString());
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            if (sort !=null)
            {
                Utility.AddParameters("@sort",SqlDbType.VarChar,sort);
            }
            if (sortorder !=null)
            {
                Utility.AddParameters("@sortorder",SqlDbType.VarChar,sortorder);
            }
            // search and searchtype default to "", which is not null, so by default both are sent
            // as empty strings; only an explicit null leaves them out.
            if (search !=null)
            {
                Utility.AddParameters("@search",SqlDbType.VarChar,search);
            }

            if (searchtype !=null)
            {
                Utility.AddParameters("@searchtype",SqlDbType.VarChar,searchtype);
            }

            // categoryid and itemid default to 0 and are added only when positive, so the default
            // leaves both parameters out.
            if (categoryid >0)
            {
                Utility.AddParameters("@categoryid",SqlDbType.Int,categoryid);
            }

            if (itemid >0)
            {
                Utility.AddParameters("@itemid",SqlDbType.Int,itemid);
            }


            return (DataSet)theclsobject.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlistfromdpr]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Header and detail DataTables go as table-valued parameters, so their columns must match
        /// the table types pr_savedpr declares. userid is a string tagged Int, so it must parse as
        /// an integer.
        /// </summary>
        public DataTable InsertUpdatedpr(string entrytype, string userid, DataTable dprheaderarray,DataTable dprdetailarray)
        {
            try
            {
                
                Utility.Init_Hashtable();
                clsObject theclsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@dprheader", SqlDbType.Structured, dprheaderarray);
                Utility.AddParameters("@dprdetail", SqlDbType.Structured, dprdetailarray);
                
                return (DataTable)theclsobj.ReturnObject(Utility.theParams, "[db_mm].[pr_savedpr]", Utility.ObjectEnum.DataTable);
                
            }
            
            catch(Exception exp)
            {
                // A failure rolls back the Transaction member and rethrows the same exception
                // unchanged.
                DataMgr.RollBackTransation(Transaction);
            throw;
            }
        finally
            {
            // Connection is released after both a returned result and a rethrown exception.
            DataMgr.ReleaseConnection(Connection);
            }


        }

        /// <summary>
        /// All arguments arrive as strings: userid, coid and boid are tagged Int and must be
        /// numeric text, while dprid goes as VarChar. No try block surrounds the call, so an
        /// exception reaches the caller without the rollback and release that InsertUpdatedpr
        /// performs.
        /// </summary>
        public DataTable dprconfirm(string userid,string coid,string boid,string dprid)
        {
            Utility.Init_Hashtable();
            clsObject theclsobj = new clsObject();

            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@dprid", SqlDbType.VarChar, dprid);


            return (DataTable)theclsobj.ReturnObject(Utility.theParams, "[db_mm].[pr_dprconfirm]", Utility.ObjectEnum.DataTable);
        }
    }
}
