/*
 * Wraps stored procedures in the db_mm schema for goods received notes: lookups, duplicate checks,
 * paged lists, item lists for IQC and confirmation, saves, rollback and report data. Each method
 * other than the constructor follows one pattern. It calls Utility.Init_Hashtable, adds named SQL
 * parameters with Utility.AddParameters, passes Utility.theParams to a new clsObject's
 * ReturnObject with a procedure name and an ObjectEnum, and casts the result to DataSet or
 * DataTable. The parameter set is reached through the Utility type rather than held by the method,
 * so those steps must run in that order within each call. The save methods send whole DataTables
 * as Structured parameters, and three of them also use the inherited Transaction and Connection in
 * catch and finally blocks.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    /// <summary>
    /// Declares no fields of its own, so the only state a call builds up is in Utility.theParams.
    /// The Transaction and Connection members used by savegrniqc, saveinprocessqc and
    /// savegrnconfirmation are not declared here, so they come from ProcessBase.
    /// </summary>
    public class grn : ProcessBase
    {
        /// <summary>
        /// Empty constructor; any state the save methods rely on is inherited from ProcessBase.
        /// </summary>
        public grn()
        {

        }

        /// <summary>
        /// Sends coid and boid to pr_getgrncategory and returns the DataSet it yields.
        /// </summary>
        public DataSet getgrncategory(int coid, int boid)
        {
            // Runs first so that Utility.theParams is prepared before any parameter is added to
            // it; ReturnObject later reads that same shared object.
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The ObjectEnum value chooses the shape ReturnObject builds and must agree with the
            // cast, or the cast throws InvalidCastException.
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getgrncategory]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Adds coid, boid and fyid and no other parameters before calling pr_commonapigrn.
        /// </summary>
        public DataSet commonapigrn(int coid, int boid, int fyid, string search)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_commonapigrn]", Utility.ObjectEnum.DataSet);
        }


        /// <summary>
        /// Returns a DataTable rather than a DataSet, so ObjectEnum.DataTable is passed to match
        /// the cast.
        /// </summary>
        public DataTable getlastgrnno(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getlastgrnno]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Identifies the note by grnid alone, with userid, and sends no coid, boid or fyid; the
        /// procedure's result comes back as a DataTable.
        /// </summary>
        public DataTable rollbackgrn(int userid, int grnid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
            return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_rollbackgrn]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Takes only coid; boid is not part of this lookup.
        /// </summary>
        public DataSet getpurchaseaccount(int coid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getpurchaseaccounts]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// poid is a string sent as VarChar, so the caller passes it in whatever text form the
        /// procedure expects. grnid defaults to 0 and, unlike the optional filters in the list
        /// methods, is sent even at its default.
        /// </summary>
        public DataSet getsupplierpoitems(int coid, int boid, string poid, int grnid = 0)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@poid", SqlDbType.VarChar, poid);
            Utility.AddParameters("@grnid", SqlDbType.VarChar, grnid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getsupplierpoitems]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Lists rows for a single suplid within coid and boid.
        /// </summary>
        public DataSet getsupplierpos(int coid, int boid, int suplid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@suplid", SqlDbType.Int, suplid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getsupplierpos]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Passes billno with suplid and fyid. The raw DataSet is returned unchanged, so the caller
        /// decides from its contents whether the bill number is a duplicate.
        /// </summary>
        public DataSet checkforduplicatebillno(string billno, int suplid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@billno", SqlDbType.VarChar, billno);
            Utility.AddParameters("@suplid", SqlDbType.Int, suplid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_checksupplierbillno]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Passes one string, arno, and nothing else; no coid, boid or fyid narrows the call.
        /// </summary>
        public DataSet checkforduplicatearno(string arno)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@arno", SqlDbType.VarChar, arno);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_checkduplicatearno]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Same shape as checkforduplicatearno, with gateentryno as the single VarChar parameter.
        /// </summary>
        public DataSet checkforduplicategateentryno(string gateentryno)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@gateentryno", SqlDbType.VarChar, gateentryno);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_checkduplicategateentryno]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Paged list: PageNumber, PageSize, coid, boid and fyid are always sent, and every other
        /// filter is sent only when it holds a value. Strings count as given unless they are null,
        /// and storeid and itemid count as given unless they are 0. For example, a call with only
        /// the required arguments and search "abc" sends status "", searchtype "" and forqcreleased
        /// "", because those defaults are empty strings and not null. It leaves out storeid,
        /// itemid, fromdate and todate, so the procedure's own defaults apply to those.
        /// </summary>
        public DataSet getgrnlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid, string status = "", int storeid = 0, string searchtype = "", int itemid = 0, string forqcreleased = "", string fromdate = null, string todate = null)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // A null sort leaves @sort out of the call entirely, while an empty string is still
            // sent as a value.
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
            if (status != null)
            {
                Utility.AddParameters("@status", SqlDbType.VarChar, status);
            }
            // 0 is the "not given" marker for the integer filters, so a real id of 0 cannot be
            // sent through this method.
            if (storeid != 0)
            {
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            if (itemid != 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
            }
            if (forqcreleased != null)
            {
                Utility.AddParameters("@forqcreleased", SqlDbType.VarChar, forqcreleased);
            }
            // Dates arrive as strings but are declared SqlDbType.Date, so their text has to
            // convert to a date when the command runs.
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            // fyid is added after the optional filters and is sent on every call.
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getgrnlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Same optional-parameter rule as getgrnlist, but with no fyid, status, storeid or item
        /// filters. Null means leave the parameter out; fromdate and todate default to null.
        /// </summary>
        public DataSet getgrnlistforconfirmation(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string fromdate = null, string todate = null)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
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
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getgrnlistforconfirmation]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Filters by partyid within coid and boid; all three are always sent.
        /// </summary>
        public DataSet getgrnlistforbillpassing(int coid, int boid, int partyid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@partyid", SqlDbType.Int, partyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getgrnlistforbillpassing]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Fetches rows for a single grnid, scoped by coid and boid.
        /// </summary>
        public DataSet getdrcrnoteforbillpassing(int coid, int boid, int grnid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getdrcrnoteforbillpassing]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads data for a single grnid; printgrn sends the same three parameters to a different
        /// procedure.
        /// </summary>
        public DataSet getgrndata(int coid, int boid, int grnid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getgrndata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// coid, boid, grnid and forqcreleased are always sent. The rest follow the null-or-zero
        /// rule: search and searchtype default to "", so they are sent unless the caller passes
        /// null explicitly. id and storeid default to 0 and are omitted at that value.
        /// </summary>
        public DataSet getitemlistforiqc(int coid, int boid, int grnid, string forqcreleased, string sort, string sortorder, string fromdate = null, string todate = null, string search = "", string searchtype = "", int id = 0, int storeid = 0)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
            Utility.AddParameters("@forqcreleased", SqlDbType.VarChar, forqcreleased);
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            // The argument named id is sent under the name @itemid.
            if (id != 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.Int, id);
            }
            if (storeid != 0)
            {
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
            }
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlistforiqc]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends coid, boid and grnid to pr_getitemlistforgrnconfirmation; savegrnconfirmation is
        /// the matching save.
        /// </summary>
        public DataSet getitemlistforconfirmation(int coid, int boid, int grnid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getitemlistforgrnconfirmation]", Utility.ObjectEnum.DataSet);
        }

        public DataSet printdrcrnote(int coid, int boid, int fyid, int drcrnonoteid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@drcrnoteid", SqlDbType.Int, drcrnonoteid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_drcrnote]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// type is declared SqlDbType.Char, a fixed-length character parameter, and drcrno is sent
        /// as an int.
        /// </summary>
        public DataSet printdrcradvice(int coid, int boid, int fyid, int drcrno, string type)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@drcrno", SqlDbType.Int, drcrno);
            Utility.AddParameters("@type", SqlDbType.Char, type);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_drcradvice]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Needs both itemid and grnid together with coid, boid and fyid; all five are always sent.
        /// </summary>
        public DataSet printintimationtoiqc(int coid, int boid, int fyid, int itemid, int grnid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
            Utility.AddParameters("@grnid", SqlDbType.Char, grnid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_intimationtoiqc]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Unlike most date filters here, fromdate and todate are declared SqlDbType.DateTime and
        /// are always sent, so a null string is passed through rather than omitted.
        /// </summary>
        public DataSet printindentRegister(int coid, int boid, int fyid, string fromdate, string todate)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.DateTime, fromdate);
            Utility.AddParameters("@todate", SqlDbType.DateTime, todate);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_pendingindentregister]", Utility.ObjectEnum.DataSet);
        }

        public DataTable savegrn(string entrytype, string userid, int fyid, DataTable grnheaderarray, DataTable grndetailarray, DataTable grnbatchwisearray, DataTable grnleviesarray, DataTable blankCatgArray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@grnheader", SqlDbType.Structured, grnheaderarray);
                Utility.AddParameters("@grndetail", SqlDbType.Structured, grndetailarray);
                Utility.AddParameters("@grnbatchwise", SqlDbType.Structured, grnbatchwisearray);
                Utility.AddParameters("@grnlevies", SqlDbType.Structured, grnleviesarray);
                Utility.AddParameters("@blankcatg", SqlDbType.Structured, blankCatgArray);
                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_savegrn]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // A bare throw rethrows the original exception with its stack trace intact;
                // nothing is rolled back or released here, unlike the three save methods below.
                throw;
            }

        }

        /// <summary>
        /// coid, boid and grnid arrive as strings but are declared Int, so each must hold text that
        /// converts to an integer. userid is sent as VarChar.
        /// </summary>
        public DataTable savegrniqc(string userid, string coid, string boid, string grnid, DataTable grnbatchwisearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
                Utility.AddParameters("@grnbatchwise", SqlDbType.Structured, grnbatchwisearray);
                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_savegrniqc]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // On any exception, DataMgr.RollBackTransation is called with the inherited
                // Transaction, and then the original exception is rethrown unchanged.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // The finally block runs on success too, so ReleaseConnection is called with the
                // inherited Connection after the return value has been computed and before it
                // reaches the caller.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Takes a single Structured table, inprocessqcarray, with userid, coid and boid; there is
        /// no grnid or fyid. Errors are handled the same way as in savegrniqc.
        /// </summary>
        public DataTable saveinprocessqc(string userid, string coid, string boid, DataTable inprocessqcarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@inprocessqc", SqlDbType.Structured, inprocessqcarray);
                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_saveinprocessqc]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Rollback runs before the rethrow, so the caller sees the exception only after
                // RollBackTransation has been called.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs whether the save succeeded or threw.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Same parameters and error handling as savegrniqc, but sent to pr_savegrnconfirmation;
        /// getitemlistforconfirmation supplies the matching read.
        /// </summary>
        public DataTable savegrnconfirmation(string userid, string coid, string boid, string grnid, DataTable grnbatchwisearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
                Utility.AddParameters("@grnbatchwise", SqlDbType.Structured, grnbatchwisearray);
                return (DataTable)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_savegrnconfirmation]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception)
            {
                // Same rollback-then-rethrow step as in the other save methods.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // ReleaseConnection is called on both success and failure paths.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// The try/catch only rethrows, so behaviour matches a call without it; any exception from
        /// ReturnObject reaches the caller unchanged.
        /// </summary>
        public DataSet printgrn(int coid, int boid, int grnid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theSPData = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@grnid", SqlDbType.Int, grnid);
                return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_printgrndata]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }

        }

        /// <summary>
        /// Sends coid, boid and fyid to pr_Supplierlist and returns the DataSet unchanged.
        /// </summary>
        public DataSet getSupplierList(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_Supplierlist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Paged list with the same null-means-omit rule as getgrnlist. searchtype and qcdone
        /// default to "" and so are sent unless explicitly null; fromdate and todate default to
        /// null and are left out. fyid is always added last.
        /// </summary>
        public DataSet getinprocessqclist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid, string searchtype = "", string qcdone = "", string fromdate = null, string todate = null)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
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
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            if (qcdone != null)
            {
                Utility.AddParameters("@qcdone", SqlDbType.VarChar, qcdone);
            }
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[pr_getinprocessqclist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Every parameter is always sent, with no omission rule. With defaults, a call sends
        /// status "", partyid "0" and itemid "0" as VarChar, and reportid "4" under an Int
        /// declaration. Any string passed as reportid must therefore convert to an integer.
        /// </summary>
        public DataSet getgrnreportdata(int coid, int boid, int fyid, string fromdate, string todate, string status = "", string partyid = "0", string itemid = "0", string reportid = "4")
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@status", SqlDbType.VarChar, status);
            Utility.AddParameters("@partyid", SqlDbType.VarChar, partyid);
            Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
            Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_grnregister]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// recdqty is a string sent as VarChar; fromdate and todate are declared Date and are
        /// always sent.
        /// </summary>
        public DataSet getlatedeliveryreportdata(int coid, int boid, int fyid, string fromdate, string todate, string recdqty)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@recdqty", SqlDbType.VarChar, recdqty);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_latedelivery]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Takes only coid, boid and fyid, with no date range, unlike the other report methods
        /// here.
        /// </summary>
        public DataSet grnsummarisereport(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject theSPData = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            return (DataSet)theSPData.ReturnObject(Utility.theParams, "[db_mm].[reports_grnsummarisereport]", Utility.ObjectEnum.DataSet);
        }



    }
}
