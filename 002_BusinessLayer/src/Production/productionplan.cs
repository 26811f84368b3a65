/*
 * Wraps the stored procedures of the db_production schema behind one method per call. The calls
 * cover production plans, batch numbers and indents, PCNs and their templates, job orders and
 * JONs, team progress, machine lots, nesting, dispatch BOMs and packing lists, and workstation
 * priority, availability and calendars, plus their reports. Every method follows the same three
 * steps: it starts a parameter set with Utility.Init_Hashtable, adds typed values with
 * Utility.AddParameters, then hands Utility.theParams and a procedure name to a fresh clsObject.
 * Read methods ask ReturnObject for a DataSet, while save methods send DataTables as Structured
 * parameters and ask for a DataTable. The parameters live on Utility rather than in a local, so
 * that init, add, call order must hold inside each method.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Production
{
    /// <summary>
    /// Declares no fields of its own, so its methods share no state through the instance. Any
    /// ordering rule sits inside a single method, between its parameter set and its procedure call.
    /// </summary>
    public class productionplan : ProcessBase
    {
        /// <summary>
        /// Has an empty body, so construction only runs the implicit parameterless ProcessBase
        /// constructor.
        /// </summary>
        public productionplan()
        {
        }

        #region "Production Plan"

         /// <summary>
         /// Returns one page of production plans for a company and branch id pair. The defaults ask
         /// for page 0 of 20 rows, sorted by planid in descending order, with an empty search.
         /// coid, boid, PageNumber and PageSize are always sent, whatever their value.
         /// </summary>
         public DataSet getplanlist(int coid, int boid,int PageNumber = 0, int PageSize = 20, string sort = "planid", string sortorder = "desc", string search = "")
        {
            // Runs before any AddParameters because the values gather on Utility.theParams, which
            // is then passed whole to ReturnObject. Every other method in this class repeats this
            // same first step.
            Utility.Init_Hashtable();
            // Creates a new clsObject for each call. It runs the named procedure with the gathered
            // parameters and returns a result of the requested kind.
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            // A null sort leaves @sort out of the call altogether instead of sending a null value.
            // The default "planid", or even an empty string, is still added.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            // Follows the same rule as sort: only null omits @sortorder. The default "desc" goes
            // to the procedure as given, with no check here.
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            // An empty search string is still sent. Passing null is the only way to leave @search
            // out of the call.
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            // The cast to DataSet relies on ReturnObject honouring ObjectEnum.DataSet. If the two
            // ever differ, the cast throws InvalidCastException at run time.
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getplanlist]", Utility.ObjectEnum.DataSet);
        }


         /// <summary>
         /// Loads one plan by its id. The id is taken as a string and sent as VarChar, so it
         /// reaches the procedure exactly as the caller wrote it, with no conversion here.
         /// </summary>
         public DataSet getplandata(int coid, int boid,string planid)
         {

             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@planid", SqlDbType.VarChar, planid);

             return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getplandata]", Utility.ObjectEnum.DataSet);
         }

        

        /// <summary>
        /// Fetches the data for printing a plan. It sends the same three keys as getplandata, but
        /// to a separate procedure.
        /// </summary>
        public DataSet getprouctionplanprintdata(int coid, int boid, string planid)
         {

             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@planid", SqlDbType.VarChar, planid);

             return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getprouctionplanprintdata]", Utility.ObjectEnum.DataSet);
         }

        
        /// <summary>
        /// Asks the database for a batch number and returns the procedure's single table.
        /// supervisorid, userid and dtlid are passed straight through, so this method performs no
        /// checks or lookups of its own.
        /// </summary>
        public DataTable generateBatchno(int coid, int boid, int fyid, int supervisorid, int userid, int dtlid)
         {
             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             // fyid and dtlid are added with SqlDbType.VarChar even though they arrive as int.
             // supervisorid and userid are added as Int.
             Utility.AddParameters("@fyid", SqlDbType.VarChar, fyid);
             Utility.AddParameters("@supervisorid", SqlDbType.Int, supervisorid);
             Utility.AddParameters("@userid", SqlDbType.Int, userid);
             Utility.AddParameters("@dtlid", SqlDbType.VarChar, dtlid);

             return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_generatebatchno]", Utility.ObjectEnum.DataTable);
         }

       

        /// <summary>
        /// Creates indents for a plan. The rows in indentarray travel to the procedure in one call
        /// as a table-valued parameter.
        /// </summary>
        public DataTable generateindent(int coid, int boid, int fyid, int userid,long planid, DataTable indentarray)
         {
             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
             Utility.AddParameters("@userid", SqlDbType.Int, userid);
             // The long planid is sent as its decimal text tagged BigInt. For example,
             // 1234567890123 becomes "1234567890123".
             Utility.AddParameters("@planid", SqlDbType.BigInt, planid.ToString());
             // Structured sends the DataTable as a table-valued parameter. Its columns must line
             // up in order and type with the table type that pr_generateindent declares, or the
             // call fails.
             Utility.AddParameters("@indentarray", SqlDbType.Structured, indentarray);

             return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_generateindent]", Utility.ObjectEnum.DataTable);
         }

         /// <summary>
         /// Confirms a plan. statementtype is passed through unchanged as VarChar, and the values
         /// it may take are decided by pr_confirmPlan, not here.
         /// </summary>
         public DataTable confirmPlan(int coid, int boid, int planid,int userid,string statementtype)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@planid", SqlDbType.Int, planid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_confirmPlan]", Utility.ObjectEnum.DataTable);
        }

       

        /// <summary>
        /// Generates work and purchase orders for a plan through pr_generatewoandpo. It sends only
        /// the ids and the user, with no rows of its own.
        /// </summary>
        public DataTable generateWOPO(int coid, int boid, int planid ,int userid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@planid", SqlDbType.Int, planid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_generatewoandpo]", Utility.ObjectEnum.DataTable);
        }

         /// <summary>
         /// Loads the lookup data for the plan screens. planid defaults to 0, and that 0 is still
         /// sent as "0", so a caller can leave the plan unset.
         /// </summary>
         public DataSet commonApiPlan(int coid, int boid,int fyid, long planid=0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // Convert.ToInt64 returns planid unchanged because it is already a long. The value
            // then goes as its string with SqlDbType.BigInt.
            Utility.AddParameters("@planid", SqlDbType.BigInt, Convert.ToInt64(planid).ToString());
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapiplan]", Utility.ObjectEnum.DataSet);
        }

         /// <summary>
         /// Loads the lookup data for team progress. id defaults to 0 and is always sent.
         /// </summary>
         public DataSet commonapiteamprogress(int coid, int boid, int fyid, int id = 0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The int id is widened to a long and then turned into text for the BigInt parameter.
            // For example, 7 becomes "7".
            Utility.AddParameters("@id", SqlDbType.BigInt, Convert.ToInt64(id).ToString());
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapiteamprogress]", Utility.ObjectEnum.DataSet);
        }


         /// <summary>
         /// Returns the PCN and its stages for one team. mode is passed through as VarChar, so the
         /// procedure decides what each mode value means.
         /// </summary>
         public DataSet getpcnandstagesbyteamid(int coid, int boid, int pcnid, int teamid,string mode)
         {
             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@pcnid", SqlDbType.Int, pcnid);
             Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
             Utility.AddParameters("@mode", SqlDbType.VarChar, mode);
             return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getpcnandstagesbyteamid]", Utility.ObjectEnum.DataSet);
         }

         /// <summary>
         /// Checks a team's working date. The date arrives as a string and is sent as VarChar, with
         /// no parsing here, so its format must match what pr_checkteamworkingdate reads.
         /// </summary>
         public DataSet checkteamworkingdate(int coid, int boid, int teamid,string workingdate, int id)
         {
             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
             Utility.AddParameters("@id", SqlDbType.Int, id);
             Utility.AddParameters("@workingdate", SqlDbType.VarChar, workingdate);
             return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_checkteamworkingdate]", Utility.ObjectEnum.DataSet);
         }
        /// <summary>
        /// Returns the net requirement for one plan in a given fyid. planid goes out as text tagged
        /// BigInt, the same way as in generateindent.
        /// </summary>
        public DataSet getplanNetRequirement(int coid, int boid,int fyid, long planid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@planid", SqlDbType.BigInt, planid.ToString());
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[planwisenetrequirement]", Utility.ObjectEnum.DataSet);
        }

        public DataTable InsertUpdateplan(string entrytype, string userid, DataTable planheaderarray, DataTable plandetailarray)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            // userid arrives as a string but is tagged Int, so it must hold an integer in text
            // form, such as "15".
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // The header and detail rows travel together as two table-valued parameters, so one
            // call can write both. Each table's columns must match the procedure's table types in
            // order.
            Utility.AddParameters("@planheader", SqlDbType.Structured, planheaderarray);
            Utility.AddParameters("@plandetail", SqlDbType.Structured, plandetailarray);
            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_saveproductionplan]", Utility.ObjectEnum.DataTable);

        }

        /// <summary>
        /// Saves a PCN template with the same statement type, user, header and detail shape as
        /// InsertUpdateplan, but calls pr_savepcntemplate.
        /// </summary>
        public DataTable InsertUpdatepcntemplate(string entrytype, string userid, DataTable pcntemplateheaderarray, DataTable pcntemplatedetailarray)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@pcntemplateheader", SqlDbType.Structured, pcntemplateheaderarray);
            Utility.AddParameters("@pcntemplatedetail", SqlDbType.Structured, pcntemplatedetailarray);
            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savepcntemplate]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Saves a PCN job order as a header table plus a detail table, sent in one call to
        /// pr_savepcnjoborder.
        /// </summary>
        public DataTable savepcnjoborder(string entrytype, string userid, DataTable dt_pcnjoborderheader, DataTable dt_pcnjoborderdetail)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@pcnjoborderheader", SqlDbType.Structured, dt_pcnjoborderheader);
            Utility.AddParameters("@pcnjoborderdetail", SqlDbType.Structured, dt_pcnjoborderdetail);
            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savepcnjoborder]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Returns one page of job orders. Unlike getplanlist, its defaults ask for PageSize 0 and
        /// an empty sort, and it adds a status filter and a department range.
        /// </summary>
        public DataSet getjoborderlist(int coid, int boid, int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "desc", string search = "", string status = "", int fromdept = 0, int todept = 0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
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
            // status, fromdept and todept are always added, even when they are empty or 0. By
            // contrast, sort, sortorder and search are left out only when they are null.
            Utility.AddParameters("@status", SqlDbType.Char, status);
            Utility.AddParameters("@fromdept", SqlDbType.Int, fromdept);
            Utility.AddParameters("@todept", SqlDbType.Int, todept);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getjoborderlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves workstation priorities from a single table. It is the only save method here that
        /// sends neither a statement type nor a user id.
        /// </summary>
        public DataTable savewrkstnpriority(DataTable priorityarray)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@wrkstnpriority", SqlDbType.Structured, priorityarray);
            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savewrkstnpriority]", Utility.ObjectEnum.DataTable);
        }

        public DataTable InsertUpdateteamprogress(string entrytype, string userid,
            DataTable headerarray, DataTable detailarray)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@header", SqlDbType.Structured, headerarray);
            Utility.AddParameters("@detail", SqlDbType.Structured, detailarray);
            return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_saveteamwise_dailyprogress]", Utility.ObjectEnum.DataTable);

        }

        /// <summary>
        /// Saves machine lots from one table. Unlike the other methods, it also handles the
        /// transaction and connection itself.
        /// </summary>
        public DataTable InsertUpdatemachinelot(string entrytype, string userid, DataTable machinelotarray)
        {
            // The try covers the whole call, from building the parameters to running
            // pr_savemachinelot.
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@machinelot", SqlDbType.Structured, machinelotarray);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savemachinelot]",Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // On any exception, the Transaction is rolled back through DataMgr before the same
                // exception is rethrown with a bare throw.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs on both success and failure, so Connection is released even after the
                // rollback path.
                DataMgr.ReleaseConnection(Connection);  
            }
        }

         /// <summary>
         /// Returns one page of machine lots. Its defaults start at page 1 rather than 0 and sort
         /// by itemname. id defaults to 0 and is always sent.
         /// </summary>
         public DataSet getmachinelotslist(int coid, int boid, int id = 0,
            int PageNumber = 1, int PageSize = 20, string sort = "itemname", string sortorder = "", string search = "")
         {
             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@id", SqlDbType.Int, id);
             Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
             Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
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
             return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getmachinelots]", Utility.ObjectEnum.DataSet);
         }

         /// <summary>
         /// Returns the items for the machine model list. itemid defaults to 0 and is sent as text
         /// tagged BigInt, while search is left out only when it is null.
         /// </summary>
         public DataSet getitemlist_machinemodel(int coid, int boid, long itemid=0,string search="")
         {
             Utility.Init_Hashtable();
             clsObject clsobj = new clsObject();
             Utility.AddParameters("@coid", SqlDbType.Int, coid);
             Utility.AddParameters("@boid", SqlDbType.Int, boid);
             Utility.AddParameters("@itemid", SqlDbType.BigInt, itemid.ToString());
             if (search != null)
             {
                 Utility.AddParameters("@search", SqlDbType.VarChar, search);
             }
             return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getcustomizedworkorder_itemlist]", Utility.ObjectEnum.DataSet);
         }

        /// <summary>
        /// Loads the shared lookup data for the production PCN screens, scoped by company, branch
        /// and fyid.
        /// </summary>
        public DataSet getcommonapiprodpcn(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapiprodpcn]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getplanwisesatgespcn(int planid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@planid", SqlDbType.Int, planid);

            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getplanwisestages_summary]", Utility.ObjectEnum.DataSet);
        }
         /// <summary>
         /// Loads the shared lookup data for the PCN template screens, using the same three keys as
         /// getcommonapiprodpcn.
         /// </summary>
         public DataSet getcommonapipcntemplate(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapipcntemplate]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one PCN by its int id within a company, branch and fyid.
        /// </summary>
        public DataSet getpcndata(int coid, int boid, int fyid, int id)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getpcndata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one team progress entry by id. It uses the same four keys as getpcndata but calls
        /// pr_teamprogressdata.
        /// </summary>
        public DataSet getteamprogressdata(int coid, int boid, int fyid, int id)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_teamprogressdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Loads one PCN template by templateid, scoped by company and branch only.
        /// </summary>
        public DataSet getpcntemplatedata(int coid, int boid, int templateid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@templateid", SqlDbType.Int, templateid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_pcntemplatedata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads the production job order data for one PCN.
        /// </summary>
        public DataSet getprodjoborderdata(int coid, int boid, int pcnid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@pcnid", SqlDbType.Int, pcnid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getprodjoborderdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Builds the PCN report. All eight filters default to 0 and every one of them is sent.
        /// </summary>
        public DataSet getpcnreport(int coid, int boid, int fyid, int workstationid = 0,
            int stageid = 0, int teamid = 0,int planno = 0, int engineerid = 0, 
            int lotno = 0, int pcnno = 0, int wono = 0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@workstationid", SqlDbType.Int, workstationid);
            Utility.AddParameters("@stageid", SqlDbType.Int, stageid);
            Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
            Utility.AddParameters("@planno", SqlDbType.Int, planno);
            Utility.AddParameters("@engineerid", SqlDbType.Int, engineerid);
            Utility.AddParameters("@lotno", SqlDbType.Int, lotno);
            Utility.AddParameters("@pcnno", SqlDbType.Int, pcnno);
            Utility.AddParameters("@wono", SqlDbType.Int, wono);

            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_pcnReport]", Utility.ObjectEnum.DataSet);
        }




        /// <summary>
        /// Returns one page of PCNs with the same paging defaults as getmachinelotslist, plus an
        /// optional textforcopypcnno.
        /// </summary>
        public DataSet getpcnlist(int coid, int boid, int id = 0, 
            int PageNumber = 1, int PageSize = 20, string sort = "itemname", string sortorder = "", string search = "",string textforcopypcnno="")
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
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
            // Unlike sort and search, textforcopypcnno is added only when it is neither null nor
            // empty. An empty string therefore leaves @textforcopypcnno out of the call.
            if (textforcopypcnno != null && textforcopypcnno != "")
            {
                Utility.AddParameters("@textforcopypcnno", SqlDbType.VarChar, textforcopypcnno);
            }
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getpcnlist]", Utility.ObjectEnum.DataSet);
        }



        /// <summary>
        /// Returns one page of PCN templates. Its parameters start with the paging values and put
        /// coid and boid after sortorder, so positional callers must follow that order.
        /// </summary>
        public DataSet getpcntemplatelist(int PageNumber,
          int PageSize, string sort, string sortorder, int coid, int boid,string search ="")
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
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
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getpcntemplatelist]", Utility.ObjectEnum.DataSet);
        }

         /// <summary>
         /// Returns one page of dispatch team BOMs. It has the same leading parameter order as
         /// getpcntemplatelist, plus an id that defaults to 0 and is always sent.
         /// </summary>
         public DataSet getdispatchbomlist(int PageNumber,int PageSize, string sort, string sortorder, int coid, int boid,string search="",int id=0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@id", SqlDbType.Int, id);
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
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getdispatchteam_bom]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads the shared lookup data for the dispatch BOM screens, taking only the company and
        /// branch.
        /// </summary>
        public DataSet getcommonapidispatchbom(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapiproductionpacking_bom]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves dispatch team BOM rows from one table. The catch rethrows the same exception
        /// object it caught.
        /// </summary>
        public DataTable InsertUpdatedispatchbom(string Entrytype, string userid,DataTable dt_array)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@dispatchteam_bom", SqlDbType.Structured, dt_array);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savedispatchteam_bom]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {                
                throw Ex;
            }

        }

        /// <summary>
        /// Loads one dispatch BOM by productionbomid, which is sent as VarChar text.
        /// </summary>
        public DataSet getdispatchbomdata(int coid, int boid, string productionbomid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@productionbomid", SqlDbType.VarChar, productionbomid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getdispatchbomdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns one page of team progress, optionally filtered by date range and team. All of
        /// its filters have defaults.
        /// </summary>
        public DataSet getteamprogresslist(int coid, int boid, int id = 0,
            int PageNumber = 1, int PageSize = 20, string sort ="", string sortorder = "", string search = "",
            string fromdate="",string todate="",int teamid=0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@id", SqlDbType.Int, id);
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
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
                // fromdate and todate are plain strings sent as VarChar. They are left out only
                // when null, so an empty default is still sent.
                if (fromdate != null)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }
                // teamid is always added, including the default 0, and it is tagged VarChar
                // although it arrives as an int.
                Utility.AddParameters("@teamid", SqlDbType.VarChar, teamid);
                return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_teamprogresslist]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
        }

         /// <summary>
         /// Saves a plan summary as three tables in one call: header, detail and close detail.
         /// </summary>
         public DataTable InsertUpdateplansummary(string entrytype, string userid, DataTable planheaderarray, DataTable plandetailarray,DataTable planclosedetailarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@planheader", SqlDbType.Structured, planheaderarray);
                Utility.AddParameters("@plandetail", SqlDbType.Structured, plandetailarray);
                Utility.AddParameters("@planclosedetail", SqlDbType.Structured, planclosedetailarray);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_saveproductionplansummary]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }


        /// <summary>
        /// Returns one page of nesting records. Its parameter order and id handling match
        /// getdispatchbomlist.
        /// </summary>
        public DataSet getnestinglist(int PageNumber,int PageSize, string sort, string sortorder, int coid, int boid,string search="",int id=0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@id", SqlDbType.Int, id);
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
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getnestinglist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads the shared lookup data for the nesting screens, taking only the company and
        /// branch.
        /// </summary>
        public DataSet getcommonapinesting(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapinesting]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves nesting as a header table and a detail table sent to pr_savenesting in one call.
        /// </summary>
        public DataTable InsertUpdatenesting(string Entrytype, string userid, DataTable nesting_header,DataTable nesting_detail)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@nesting_header", SqlDbType.Structured, nesting_header);
                Utility.AddParameters("@nesting_detail", SqlDbType.Structured, nesting_detail);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savenesting]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }

        /// <summary>
        /// Loads one nesting record. nestingid is sent as VarChar text, together with the company,
        /// branch and fyid.
        /// </summary>
        public DataSet getnestingdata(int coid, int boid, int fyid, string nestingid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@nestingid", SqlDbType.VarChar, nestingid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getnestingdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves JON department rows from one detail table, with a statement type and a user id.
        /// </summary>
        public DataTable InsertUpdatejondept(string Entrytype, string userid, DataTable jon_detail)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@jondetail", SqlDbType.Structured, jon_detail);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savepcnjondept]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception Ex)
            {
                throw Ex;
            }

        }

        /// <summary>
        /// Returns the JON department data for one PCN and JON type. pcnid arrives as a string but
        /// is tagged Int, so it must hold integer text.
        /// </summary>
        public DataSet getjondeptdata(string pcnid, string jontype)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@pcnid", SqlDbType.Int, pcnid);
            Utility.AddParameters("@jontype", SqlDbType.VarChar, jontype);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getjondeptdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves a PCN JON as a header table and a detail table in one call to pr_savepcnjon.
        /// </summary>
        public DataTable InsertUpdatepcnjon(string Entrytype, string userid, DataTable headerdata, DataTable detaildata)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@jonheader", SqlDbType.Structured, headerdata);
                Utility.AddParameters("@jondetail", SqlDbType.Structured, detaildata);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savepcnjon]", Utility.ObjectEnum.DataTable);
            }
            catch(Exception Ex)
            {
                throw Ex;
            }
          
        }


        /// <summary>
        /// Loads one JON for a PCN. Both ids are strings tagged Int, so each must hold integer
        /// text, such as "42".
        /// </summary>
        public DataSet getjondata(string pcnid , string jonid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@pcnid", SqlDbType.Int, pcnid);
            Utility.AddParameters("@jonid", SqlDbType.Int, jonid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getjondata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Lists workstations by priority. stageid and workstationid default to 0 and are always
        /// sent.
        /// </summary>
        public DataSet getworkstationprioritywise(int coid, int boid, int stageid=0,int workstationid=0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stageid", SqlDbType.Int, stageid);
            Utility.AddParameters("@workstationid", SqlDbType.Int, workstationid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getpcnworkstationpriority_list]", Utility.ObjectEnum.DataSet);
        }


        public DataSet getworkstationnextavailability(int coid, int boid, int stageid=0, int workstationid=0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stageid", SqlDbType.Int, stageid);
            Utility.AddParameters("@workstnid", SqlDbType.Int, workstationid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_workstation_availability]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getprioritywiseworkstationnextavailability(int coid, int boid, int workstationid=0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@workstnid", SqlDbType.Int, workstationid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_priority-wise-workstation_availability]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Returns the monthly production data for a team. The date strings are tagged
        /// SqlDbType.Date, so each must convert to a date or the call fails.
        /// </summary>
        public DataSet getmonthlyproductionreportdata(int coid, int boid, string fromdate, string todate,int teamid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@teamid", SqlDbType.Int, teamid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getmonthlyproductionreportdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns the monthly production data for one workstation, with the same Date-typed string
        /// range as getmonthlyproductionreportdata.
        /// </summary>
        public DataSet getmonthlyproductionreportdatawstsnwise(int coid, int boid, int wstsnid,string fromdate, string todate)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@wstsnid", SqlDbType.Int, wstsnid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getmonthlyproductionreportdatawstsnwise]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Returns the monthly production data for one PCN. It takes no date range.
        /// </summary>
        public DataSet getmonthlyproductionreportdatapcnwise(int coid, int boid, int pcnid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@pcnid", SqlDbType.Int, pcnid);


            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getmonthlyproductionreportdatapcnwise]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Runs the common PCN report. reportid picks the report within the procedure, and every
        /// filter defaults to empty or 0 and is always sent.
        /// </summary>
        public DataSet getpcncommonreportdata(int coid, int boid, int fyid, int userid, string fromdate = "",string todate="",int reportid=0,int pcnid=0,int wrkstnid=0,int stageid=0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // fromdate and todate go as VarChar text here, not as Date as in the monthly
                // report methods, so any date format is passed through unchanged.
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
                Utility.AddParameters("@pcnid", SqlDbType.Int, pcnid);
                Utility.AddParameters("@wrkstnid", SqlDbType.Int, wrkstnid);
                Utility.AddParameters("@stageid", SqlDbType.Int, stageid);
                return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getpcncommonreportdata]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
           
        }

        /// <summary>
        /// Loads the workstation calendar for one year. workstnid defaults to 0 and is always sent.
        /// </summary>
        public DataSet getcommonapiworkstationcalendarprod(int coid, int boid, int year, int workstnid = 0)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@year", SqlDbType.Int, year);
            Utility.AddParameters("@workstnid", SqlDbType.Int, workstnid);

            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_commonapi_worksation_calendar]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Saves a workstation calendar as a header table and a weekly rest table. It sends no
        /// statement type.
        /// </summary>
        public DataTable saveprodworkstationcalendar(string UserId, DataTable hdrarray,
            DataTable weekrestarray, string isreschedule)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@weekrestarray", SqlDbType.Structured, weekrestarray);
                // isreschedule arrives as a string but is tagged Int, so it must hold integer text
                // such as "0" or "1".
                Utility.AddParameters("@isreschedule", SqlDbType.Int, isreschedule);
                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_save_workstationcalendar_prod]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {

                // Records the exception message, this method's name and the user id through
                // Utility.SaveErrorMsg, then rethrows the original exception with a bare throw.
                Utility.SaveErrorMsg(Ex.Message, "saveprodworkstationcalendar", UserId);
                throw;

            }
        }


        /// <summary>
        /// Returns a customer's work orders. customerid arrives as a string tagged BigInt, so it
        /// must hold integer text.
        /// </summary>
        public DataSet getcustwolist(int coid, int boid, int fyid, string customerid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@customerid", SqlDbType.BigInt, customerid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getcustwolist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Returns the items of one work order. woid arrives as a string tagged BigInt.
        /// </summary>
        public DataSet getwoitemlist(int coid, int boid, string woid)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@woid", SqlDbType.BigInt, woid);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getwoitemlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one dispatch packing list. Its id is a string tagged BigInt.
        /// </summary>
        public DataSet getdispatchpackinglistdata(int coid, int boid, string id)
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getdispatchpackinglistdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Saves a dispatch packing list as a header table and a detail table through
        /// pr_savedispatchpackinglistdata1.
        /// </summary>
        public DataTable savedispatchpackinglist(string Entrytype, string UserId, DataTable hdrarray,DataTable dtlarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsobj = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtlarray", SqlDbType.Structured, dtlarray);

                return (DataTable)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_savedispatchpackinglistdata1]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception Ex)
            {
                // Logs the failure with the method name and user id before rethrowing, in the same
                // way as saveprodworkstationcalendar.
                Utility.SaveErrorMsg(Ex.Message, "savedispatchpackinglist", UserId);
                throw;
            }
        }

        /// <summary>
        /// Returns one page of dispatch packing lists. It adds the paging values before coid and
        /// boid, and sort, sortorder and search are left out only when null.
        /// </summary>
        public DataSet getdispatchpackinglist(int PageNumber,int PageSize, string sort, string sortorder, int coid, int boid,string search ="")
        {
            Utility.Init_Hashtable();
            clsObject clsobj = new clsObject();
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
            return (DataSet)clsobj.ReturnObject(Utility.theParams, "[db_production].[pr_getdispatchpackinglist]", Utility.ObjectEnum.DataSet);
        }

        #endregion

    }
}
