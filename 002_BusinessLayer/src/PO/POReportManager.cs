/*
 * Runs report queries for purchase orders, indents, stock, consumption, requisition and issuance.
 * Each method fills a parameter list, runs one named stored procedure in the db_mm schema, and
 * returns its rows as a DataSet; one method returns a DataTable instead. Every method follows the
 * same order: Utility.Init_Hashtable, then Utility.AddParameters calls that collect into
 * Utility.theParams, then clsObject.ReturnObject with that list, the procedure name and the
 * requested result shape. Optional filters are added only when the caller supplied a usable value.
 * Some methods wrap this in try/finally and pass base.Connection to DataMgr.ReleaseConnection once
 * the call returns or throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.PO
{
    /// <summary>
    /// Holds no fields of its own. The parameters each method builds live in Utility.theParams
    /// rather than in a local, so they must be handed to ReturnObject before anything else resets
    /// or extends that list. Connection comes from ProcessBase, and only the try/finally methods
    /// use it.
    /// </summary>
    public class POReport : ProcessBase
    {
        //pendingSPWiseReport
        public DataSet getspwisepo(int coid, int boid,string partyid,string fromdate,string todate,int fyid, string type, string selecttype = "")
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            // A new clsObject is made for each call, and only its ReturnObject is used, after
            // every parameter is in place.
            clsObject dbo = new clsObject();
            // All seven parameters are always sent. The date strings are tagged Date, so they must
            // be text that converts to a date. partyid goes as NVarChar with no null or empty
            // check.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@partyid", SqlDbType.NVarChar, partyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@type", SqlDbType.Char, type);

            // getitemwisepo calls this same procedure. The two differ only in sending @partyid
            // here and @itemid there. The cast fails if ReturnObject hands back anything other
            // than a DataSet.
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemwisependingpo]", Utility.ObjectEnum.DataSet);
        }

        //Indentor wise Report
        public DataSet getindentorwiseindent(int coid, int boid, string indentorid, string fromdate, string todate, int fyid, string type, string selecttype = "")
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // indentorid is added even when it is null or empty, because no check guards it,
            // unlike the optional filters further down.
            Utility.AddParameters("@indentorid", SqlDbType.NVarChar, indentorid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@type", SqlDbType.Char, type);

            // The result is cast to DataSet, matching the ObjectEnum.DataSet shape requested in
            // the same call.
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_indentorwiseindent]", Utility.ObjectEnum.DataSet);
        }



        //Indent Register Report
        public DataTable getindentorwiseindentnew(int coid, int boid, string fromdate, string todate, int fyid, string type, string selecttype = "")
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Sends the same scope, dates and type as getindentorwiseindent but with no indentor
            // filter, so the procedure is not narrowed to one indentor.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@type", SqlDbType.Char, type);

            // This is the only method that asks for ObjectEnum.DataTable and casts to DataTable.
            // The requested shape and the cast must change together, or the cast throws.
            return (DataTable)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_indentregster]", Utility.ObjectEnum.DataTable);
        }



        //Item wise Report
        public DataSet getitemwisepo(int coid, int boid, string itemid, string fromdate, string todate, int fyid, string type)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // itemid goes as NVarChar with no check, so an empty id is still sent as a filter
            // value.
            Utility.AddParameters("@itemid", SqlDbType.NVarChar, itemid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            Utility.AddParameters("@type", SqlDbType.Char, type);

            // Uses the same procedure as getspwisepo, keyed by @itemid instead of @partyid.
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemwisependingpo]", Utility.ObjectEnum.DataSet);
        }





        //po Register Report
        public DataSet getPOReportdata(int coid, int boid, int fyid, String fromdate, String todate, String status = "", String partyid = "", String itemid = "", String reportid = "4")
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            // status and partyid default to empty strings, not null, and are always added. An
            // omitted status therefore reaches the procedure as an empty VarChar rather than being
            // left out.
            Utility.AddParameters("@status", SqlDbType.VarChar, status);
            Utility.AddParameters("@partyid", SqlDbType.VarChar, partyid);
            // itemid is checked only for null. Its default is an empty string, so by default
            // @itemid is still added, and passing null is the only way to drop it.
            if (itemid != null)
            {
                Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
            }
            // reportid arrives as text, defaulting to "4", but is tagged Int, so it must be a
            // numeric string.
            Utility.AddParameters("@reportid", SqlDbType.Int, reportid);

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_poregister]", Utility.ObjectEnum.DataSet);
        }

        //Follow up Analysis 
        public DataSet getpofollowupAnalysisReport(int coid, int boid, int fyid, String fromdate, String todate)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // All five parameters are always sent; there are no optional filters, and the dates
            // are tagged Date.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_pofollowupAnalysisReport]", Utility.ObjectEnum.DataSet);
        }

        //po Lead Time  
        public DataSet getpoleonleadtimeReport(int coid, int boid, int fyid, String fromdate, String todate)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Same five fixed parameters as the follow-up analysis report; only the procedure
            // differs.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_getpoleonleadtimeReport]", Utility.ObjectEnum.DataSet);
        }

        //po Skipped Follow Up
        public DataSet getposkipedfollowupReport(int coid, int boid, int fyid, String fromdate, String todate)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Again the same five fixed parameters, sent to the skipped follow-up procedure.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@todate", SqlDbType.Date, todate);
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_getposkipedfollowupReport]", Utility.ObjectEnum.DataSet);
        }     
       
        //po Register Report
        public DataSet getporegister(int coid, int boid, int fyid, String status, String fromdate = null, String todate = null, long custid = 0, long itemid = 0)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // fromdate is dropped when null or empty, but todate only when null, so an empty
            // todate is still added. Both go as VarChar here, not Date, so the procedure receives
            // the raw text.
            if (fromdate != null && fromdate.Length > 0)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }
            // custid is already a long, so Convert.ToInt64 leaves it unchanged, and ToString gives
            // decimal text; 0 becomes "0" under a BigInt tag. The default 0 is sent like any other
            // value, never omitted, and itemid on the next line works the same way.
            Utility.AddParameters("@custid", SqlDbType.BigInt, Convert.ToInt64(custid).ToString());
            Utility.AddParameters("@itemid", SqlDbType.BigInt, Convert.ToInt64(itemid).ToString());
            // status has no default and no null check, so it is always added.
            Utility.AddParameters("@status", SqlDbType.VarChar, status);

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemwiseporegister]", Utility.ObjectEnum.DataSet);
        }


        //Item With Vendor Name
        public DataSet getitemswithvendorname(int coid, int boid, int fyid)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Only the company, branch and year scope is sent; the item-with-vendor report takes
            // no further filters.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemswithvendorname]", Utility.ObjectEnum.DataSet);
        }

        //Item Without Priority
        public DataSet getitemswithoutpriority(int coid, int boid, int fyid)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Same three scope parameters as getitemswithvendorname, sent to the
            // item-without-priority procedure.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemwithoutpriority]", Utility.ObjectEnum.DataSet);
        }

        //Supplier Wise Monthly Purchase
        public DataSet getsuppwisemonthlypurchasereport(int coid, int boid, int fyid)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Again only company, branch and year. Any monthly split is left to the procedure,
            // since no month or date is passed.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_suppwisemonthlypurchase]", Utility.ObjectEnum.DataSet);
        }

        //Stock Status
        public DataSet getstockstatus(int coid, int boid, int fyid, String fromdate = null, String todate = null, long itemid = 0, long storeid = 0)
        {
            // The catch rethrows the same exception unchanged, so callers see the original failure
            // and stack. The finally then releases base.Connection through DataMgr, whether
            // ReturnObject returned or threw.
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // Same date rule as getporegister: an empty fromdate is dropped, an empty todate
                // is kept, and both are tagged VarChar.
                if (fromdate != null && fromdate.Length > 0)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }
               
                // itemid and storeid are always sent as decimal text under BigInt, so the default
                // 0 reaches the procedure as "0".
                Utility.AddParameters("@itemid", SqlDbType.BigInt, Convert.ToInt64(itemid).ToString());
                Utility.AddParameters("@storeid", SqlDbType.BigInt, Convert.ToInt64(storeid).ToString());

                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_stockstatus]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;                
            }
            finally
            {                
                // Runs after ReturnObject has produced the DataSet and before control leaves the
                // method, so the returned rows are already in memory when the connection is
                // released.
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        
        //Rejection Report
        public DataSet getrejectionreport(int coid, int boid, int fyid, String fromdate = null, String todate = null)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                // Only scope and the two optional dates are sent. This parameter set is identical
                // to getitemwiseblankrecd's.
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                if (fromdate != null && fromdate.Length > 0)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                // The result is returned from inside the try, so the finally still releases the
                // connection on the way out.
                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_rejection]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }


        //Stock Status For Store
        public DataSet getstockstatusforstore(int coid, int boid, int fyid, int withstock, int storeid, string categoryid, String fromdate = null, String todate = null)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // withstock and storeid are plain ints and always added, including 0.
                Utility.AddParameters("@withstock", SqlDbType.Int, withstock);
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
                // categoryid is text. It is dropped when null or empty, and otherwise sent as
                // VarChar.
                if (categoryid != "" && categoryid != null)
                {
                    Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
                }
                if (fromdate != null && fromdate.Length > 0)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                // Dates keep the VarChar tagging used by the other store-level stock reports.
                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_stockstatusforstore]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //Stock Status For Store With Year Opening
        public DataSet getstockstatusforstorewithyearopening(int coid, int boid, int fyid, int withstock, int storeid, string categoryid, String fromdate = null, String todate = null)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // Takes the same arguments and sends the same parameters under the same rules as
                // getstockstatusforstore; only the procedure name differs.
                Utility.AddParameters("@withstock", SqlDbType.Int, withstock);
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
                if (categoryid != "" && categoryid != null)
                {
                    Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
                }
                if (fromdate != null && fromdate.Length > 0)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                // Same try/catch/finally shape, so the connection is released after this procedure
                // too.
                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_stockstatusforstorewithyearopening]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //Item Wise Blank Received
        public DataSet getitemwiseblankrecd(int coid, int boid, int fyid, String fromdate = null, String todate = null)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                // Same arguments and parameters as getrejectionreport, sent to a different
                // procedure.
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                if (fromdate != null && fromdate.Length > 0)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemwiseblankrecd]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //Store Wise Stock Status
        public DataSet getstockstatusforallstore(int coid, int boid, int fyid, int withstock, string categoryid, String fromdate = null, String todate = null, string showclosing=null, string showall=null)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // There is no store id here. withstock is always sent, and categoryid follows the
                // null-or-empty rule.
                Utility.AddParameters("@withstock", SqlDbType.Int, withstock);
                if (categoryid != "" && categoryid != null)
                {
                    Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
                }
                if (fromdate != null && fromdate.Length > 0)
                {
                    // Unlike the VarChar-tagged stock methods above, the dates here are tagged
                    // Date. The presence rule stays the same: an empty fromdate is dropped, an
                    // empty todate is kept.
                    Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.Date, todate);
                }
                // showclosing and showall are strings tagged Int, each added only when neither
                // null nor empty. With their null defaults neither is sent, and a non-empty value
                // must be numeric text.
                if (showclosing != "" && showclosing != null)
                {
                    Utility.AddParameters("@showclosing", SqlDbType.Int, showclosing);
                }
                if (showall != "" && showall != null)
                {
                    Utility.AddParameters("@showall", SqlDbType.Int, showall);
                }

                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_stockstatus_storewise]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //Die Stock Status
        public DataSet getdiestockstatus(int coid, int boid, int fyid, int statusid)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // statusid is an int and always sent, so 0 is passed as a real filter value.
                Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_diestock_status]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //Consumption Report
        public DataSet getconsumptionreport(int coid, int boid, int fyid, int withstock, int costcenter,int storeid, string categoryid, 
            String fromdate = null, String todate = null,int subcostcenterid=0)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // withstock, costcenter, subcostcenterid and storeid are all ints and always
                // added. subcostcenterid is the only defaulted one, so callers that omit it send
                // 0.
                Utility.AddParameters("@withstock", SqlDbType.Int, withstock);
                Utility.AddParameters("@costcenter", SqlDbType.Int, costcenter);
                Utility.AddParameters("@subcostcenterid", SqlDbType.Int, subcostcenterid);
                Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
                if (categoryid != "" && categoryid != null)
                {
                    // categoryid follows the same rule as the stock methods: dropped when null or
                    // empty, otherwise sent as VarChar.
                    Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
                }
                if (fromdate != null && fromdate.Length > 0)
                {
                    // Dates are tagged Date here. As elsewhere, only fromdate is skipped when
                    // empty.
                    Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.Date, todate);
                }

                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_consumption]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }


        //getdieblankhistory
        public DataSet getdieblankhistory(int coid, int boid, int fyid, string arnumber)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // arnumber is always added as VarChar with no null or empty check.
                Utility.AddParameters("@arnumber", SqlDbType.VarChar, arnumber);               

                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_dieblank_history]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        //Stock Status Closing Only
        public DataSet getstockstatusclosingonly(int coid, int boid, int fyid, int withstock, string categoryid, String fromdate = null, String todate = null)
        {
            try
            {
                //prepare parameter list
                Utility.Init_Hashtable();
                clsObject dbo = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // Matches getstockstatusforallstore's first five parameters and Date-tagged dates,
                // without the showclosing and showall switches.
                Utility.AddParameters("@withstock", SqlDbType.Int, withstock);
                if (categoryid != "" && categoryid != null)
                {
                    Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
                }
                if (fromdate != null && fromdate.Length > 0)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.Date, todate);
                }

                // The closing-only procedure gets the same try/finally release as the other stock
                // reports.
                return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_stockstatus_closingonly]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }


        //Indentor List
        public DataSet getindentorlist(string coid, string boid, string fyid,string userid)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // All four ids arrive as strings but are tagged Int, so each must be numeric text;
            // nothing here converts or checks them. Like the first methods, this one has no
            // try/finally, so it does not call DataMgr.ReleaseConnection.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid); 
            Utility.AddParameters("@userid", SqlDbType.Int, userid);            

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[pr_getindentorlist]", Utility.ObjectEnum.DataSet);
        }
               
        //itemwiseMinMaxLevelReport
        public DataSet getitemwiseminmaxrolreoport(string coid, string boid, int fyid, string type,int itemcategoryid = 0)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // coid and boid are strings tagged Int, while fyid is an int. type is sent as VarChar
            // with no check.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);            
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            // itemcategoryid of 0, the default, means no category filter: the parameter is left
            // out instead of being sent as 0.
            if (itemcategoryid != 0)
            {
                Utility.AddParameters("@itemcategoryid", SqlDbType.Int, itemcategoryid);
            }
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_itemwiseminmaxlevel]", Utility.ObjectEnum.DataSet);
        }

        //Requisition Report (Detail)
        public DataSet getrequisitiondetailreoport(string coid, string boid, int fyid,string issued, int deptid, string categoryid, String fromdate = null, String todate = null)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // issued is dropped only when null, so an empty string is still sent as VarChar.
            if (issued != null)
            {
                Utility.AddParameters("@issued", SqlDbType.VarChar, issued);
            }
            // deptid is an int and always added, so 0 reaches the procedure as 0.
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            if (categoryid != null && categoryid != "")
            {
                Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
            }
            // Same date rule again: fromdate needs a non-empty value, while todate only needs to
            // be non-null. Both are tagged VarChar.
            if (fromdate != null && fromdate.Length > 0)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_requisitiondetail]", Utility.ObjectEnum.DataSet);
        }


        //Issuence Report (Detail)
        public DataSet getissuancedetailreoport(string coid, string boid, int fyid, string issued, int deptid, string categoryid, String fromdate = null, String todate = null)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            // Same arguments and parameter rules as getrequisitiondetailreoport; only the
            // procedure differs.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            if (issued != null)
            {
                Utility.AddParameters("@issued", SqlDbType.VarChar, issued);
            }
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            if (categoryid != null && categoryid != "")
            {
                Utility.AddParameters("@categoryid", SqlDbType.VarChar, categoryid);
            }
            if (fromdate != null && fromdate.Length > 0)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            // Returns whatever DataSet the issuance procedure yields, cast as in the other
            // methods.
            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_issuancedetail]", Utility.ObjectEnum.DataSet);
        }

        //StockTransferRequeisiton
        public DataSet getStockTrfkReqdata(string coid, string boid, int fyid, string fromdate = null, string todate = null, int storeid = 0, int showblnonly=0)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The dates follow the shared rule: fromdate is skipped when null or empty, todate
            // only when null.
            if (fromdate != null && fromdate.Length > 0)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }
            // storeid and showblnonly default to 0 and are always sent, so omitting them passes 0
            // rather than leaving the parameters out.
            Utility.AddParameters("@storeid", SqlDbType.Int, storeid);
            Utility.AddParameters("@showblnonly", SqlDbType.Int, showblnonly);

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_stocktfrreq]", Utility.ObjectEnum.DataSet);
        }

        //Non Movign STock Aging Report
        public DataSet getnonmovingstock(string coid, string boid, int fyid,int days, int categoryid = 0)
        {
            //prepare parameter list
            Utility.Init_Hashtable();
            clsObject dbo = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // days is always sent. Whatever aging window it stands for is decided by the
            // procedure, not by this code.
            Utility.AddParameters("@days", SqlDbType.Int, days);
            // categoryid here is an int and always sent, so the default 0 reaches the procedure as
            // 0. This differs from getitemwiseminmaxrolreoport, where 0 drops the parameter.
            Utility.AddParameters("@categoryid", SqlDbType.Int, categoryid);            

            return (DataSet)dbo.ReturnObject(Utility.theParams, "[db_mm].[reports_nonmovingstock]", Utility.ObjectEnum.DataSet);
        }
    }
}
