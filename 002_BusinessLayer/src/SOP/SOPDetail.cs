/*
 * Runs the sales-side stored procedures for customer orders, dispatch advices, customer ledgers,
 * sale and customized work orders, spare feedback and ird records, plus a few report and lookup
 * procedures in the db_mm, db_general and db_mktg schemas. Each call follows the same sequence:
 * Utility.Init_Hashtable starts a parameter set, Utility.AddParameters appends named, typed values
 * to Utility.theParams, and a new clsObject runs the procedure through ReturnObject, where the
 * ObjectEnum value picks a DataTable, DataSet or non-query result. The parameter set is reached
 * through the Utility type, not through this instance, so each request's Init call must come
 * before its own AddParameters calls, with no other request's parameters added in between. Save
 * methods pass whole DataTables as structured parameters, and list methods add many filters only
 * when a value is present. Only confirmdispatchadvice opens its own connection and transaction,
 * and it runs several procedure calls inside them.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;
using System.Data.SqlClient;

namespace GalsaTo.BusinessLayer.SOP
{
	/// <summary>
	/// Inherits Connection and Transaction from ProcessBase. Many methods roll back or release
	/// these inherited members, and confirmdispatchadvice is the only method here that assigns
	/// them.
	/// </summary>
	public class SOPDetail:ProcessBase
	{
		/// <summary>
		/// Sets nothing up because the class declares no fields; every method builds all of its
		/// parameters and its clsObject per call.
		/// </summary>
		public SOPDetail()
		{
		}


		public DataTable InsertUpdateCustomerOrder(string entrytype,string userid,DataTable SOPheaderArray,DataTable sopdetailarray,
            DataTable soppaymenttermarray, DataTable soptermsandconditionarray,DataTable sopdeliveryschedulearray,
            DataTable SOPdocumentsrequiredarray, DataTable SOPaccessoriesarray, DataTable SOPPackingInstructions,
            DataTable SOPInstallationinfo, DataTable SOPdiscSummary,DataTable leviesarray )
		{
			try
			{
				// Must run before the AddParameters calls below, because it starts the shared set
				// that they fill and that ReturnObject reads through Utility.theParams.
				Utility.Init_Hashtable();
				clsObject Data=new clsObject();
			
				Utility.AddParameters("@statementtype", SqlDbType.VarChar,entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@SOPheader", SqlDbType.Structured, SOPheaderArray);
                Utility.AddParameters("@SOPdetail", SqlDbType.Structured, sopdetailarray);
                Utility.AddParameters("@soppaymentterm", SqlDbType.Structured, soppaymenttermarray);

                Utility.AddParameters("@soptermsandcondition", SqlDbType.Structured, soptermsandconditionarray);
                Utility.AddParameters("@sopdeliveryschedule", SqlDbType.Structured, sopdeliveryschedulearray);
                Utility.AddParameters("@SOPdocumentsrequired", SqlDbType.Structured, SOPdocumentsrequiredarray);

                Utility.AddParameters("@SOPaccessories", SqlDbType.Structured, SOPaccessoriesarray);
                Utility.AddParameters("@SOPpackinginstructions", SqlDbType.Structured, SOPPackingInstructions);
                Utility.AddParameters("@SOPInstallationInfo", SqlDbType.Structured, SOPInstallationinfo);

                Utility.AddParameters("@SOPdiscSummary", SqlDbType.Structured, SOPdiscSummary);
                Utility.AddParameters("@leviesarray", SqlDbType.Structured, leviesarray);

                // The result is cast with as, so if ReturnObject returns anything other than a
                // DataTable the caller gets null instead of an exception.
                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_savecustomerorder]",
				Utility.ObjectEnum.DataTable) as DataTable;
			}
			catch(Exception e)
			{
				// Rolling back before the bare throw undoes work on the inherited transaction
				// first, and throw without an argument keeps the original stack trace for the
				// caller.
				DataMgr.RollBackTransation(this.Transaction);
				throw;
			}
			finally
			{
				// Runs after a successful return and after the rethrow alike, so the inherited
				// connection is released on both paths.
				DataMgr.ReleaseConnection(this.Connection);
			}
		}
		
		public DataTable InsertUpdateOrderinfo(string entrytype,string userid,string fileName,string fileinfo,
            string OrderId,string OrderNo,string coid,string boid,string fyid)
		{
			try
			{
				Utility.Init_Hashtable();
				clsObject Data=new clsObject();
			
				Utility.AddParameters("@statementtype", SqlDbType.VarChar,entrytype);
				Utility.AddParameters("@userid", SqlDbType.Int,userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar,fileName);
                Utility.AddParameters("@imageinfo", SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@OrderId", SqlDbType.BigInt, OrderId);
                Utility.AddParameters("@OrderNo", SqlDbType.BigInt, OrderNo);
                
				return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_saveorderuploadinfo]",
				Utility.ObjectEnum.DataTable) as DataTable;
			}
			catch(Exception e)
			{
				throw;
			}
		}

        public DataTable saveContractReview(string entrytype, int userid, DataTable dtcontractreview,int coid,int boid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@contractreview_tvp", SqlDbType.Structured, dtcontractreview);
                

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_savecontractreview]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {
                
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Sends a flag, the user and a delivery schedule table to pr_confirmorderbyprdn and
        /// returns the DataTable it produces. userid arrives as text and is declared Int. Failure
        /// handling matches InsertUpdateCustomerOrder: roll back the inherited transaction,
        /// rethrow, and release the connection in finally.
        /// </summary>
        public DataTable orderconfirmbyprdn(string flag, string userid,
           DataTable sopdeliveryschedulearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@flag", SqlDbType.VarChar, flag);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
               
                Utility.AddParameters("@sopdeliveryschedule", SqlDbType.Structured, sopdeliveryschedulearray);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmorderbyprdn]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Returns the terms-and-conditions result sets for a coid and boid as a DataSet. There is
        /// no try block, so any error reaches the caller unchanged and nothing is released here.
        /// </summary>
        public DataSet Gettc(int coid,int boid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid",SqlDbType.Int,coid);
            Utility.AddParameters("@boid", SqlDbType.Int,boid);            

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_gettermsandconditions]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Loads in one round trip the result sets that pr_commonapicustomerorder returns for a
        /// coid, boid and fyid. Each result set becomes one table of the DataSet, in the order the
        /// procedure selects them, so callers index the tables by position.
        /// </summary>
        public DataSet commonapicustomerorder(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_commonapicustomerorder]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Passes the submit state of one order, chosen by oaid, with the user and fyid. issubmit
        /// arrives as text but is declared Bit, so turning that text into a bit value is left to
        /// AddParameters and the data provider.
        /// </summary>
        public DataSet submitcustomerorder(int coid, int boid, int fyid, int userid,int oaid,string issubmit)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@oaid", SqlDbType.Int, oaid);
            Utility.AddParameters("@issubmit", SqlDbType.Bit, issubmit);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_submitcustomerorder]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet getcustomerorderdatabyno(int coid, int boid, string oano, string type, string fyid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@orderno", SqlDbType.VarChar, oano);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@fyid", SqlDbType.VarChar, fyid);


            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderdatabyno]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet getcontractreviewdata(int coid, int boid, int oaid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@orderid", SqlDbType.BigInt, oaid);
            
            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcontractreviewdata]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet getcustomerorderdata(int coid, int boid, int oaid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@orderid", SqlDbType.Int, oaid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderdata]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Loads print data for a revised version of an order, chosen by oaid together with
        /// revisedid, and passes userid along. It calls pr_printcustomerorder_revised, a different
        /// procedure from the one behind getcustomerorderdata.
        /// </summary>
        public DataSet getcustorderreviseddata(int coid, int boid, int oaid, int revisedid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@oaid", SqlDbType.Int, oaid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);


            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printcustomerorder_revised]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Returns payment term result sets for a coid and boid. There is no error handling here,
        /// so exceptions pass straight through.
        /// </summary>
        public DataSet Getpytterms(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);            

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getpaymentterms]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Calls pr_getpendingorders for a coid, boid and fyid and returns every result set it
        /// produces.
        /// </summary>
        public DataSet getPendingOAlistforMRP(int coid, int boid,int fyid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getpendingorders]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Returns the documents-required result sets for a coid and boid through
        /// pr_getdocumentsreqd.
        /// </summary>
        public DataSet Getdocreqd(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getdocumentsreqd]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Runs pr_GetGSTR1_Data for a coid, boid and a date range. fromdate and todate arrive as
        /// text but are declared Date, so each must be text that can convert to a date. Nothing
        /// here checks them, and a bad value fails when the parameter is converted or the command
        /// runs.
        /// </summary>
        public DataSet getgstr1data(int coid, int boid,string fromdate,string todate)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fromDate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@toDate", SqlDbType.Date, todate);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_GetGSTR1_Data]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Takes the same four inputs as getgstr1data but calls pr_GetPurchaseGST_Data in the db_mm
        /// schema, so the two methods differ only in the procedure they run.
        /// </summary>
        public DataSet getgstr2data(int coid, int boid, string fromdate, string todate)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fromDate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@toDate", SqlDbType.Date, todate);

            return Data.ReturnObject(Utility.theParams, "[db_mm].[pr_GetPurchaseGST_Data]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Runs db_mm.pr_GetGST_Utilization with the same coid, boid and Date-typed range as the
        /// two methods above.
        /// </summary>
        public DataSet getgstutilization(int coid, int boid, string fromdate, string todate)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fromDate", SqlDbType.Date, fromdate);
            Utility.AddParameters("@toDate", SqlDbType.Date, todate);

            return Data.ReturnObject(Utility.theParams, "[db_mm].[pr_GetGST_Utilization]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Returns the result sets of pr_getcustomerorderprintppc for a coid and boid. No order id
        /// is passed, so the procedure selects the rows itself.
        /// </summary>
        public DataSet getcustomerorderppc(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);            

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderprintppc]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Pages, sorts and filters the customer order list. Unlike the pending-list methods, this
        /// one always sends all twelve parameters, including the defaults. With no arguments past
        /// todate, the procedure receives PageNumber 0, PageSize 0 and empty strings for sort,
        /// sortorder, search, flag and searchtype, so it gets zeros and blanks instead of missing
        /// parameters. fromdate and todate are declared Date. The catch only rethrows.
        /// </summary>
        public DataSet getcustomerorderlist(int coid, int boid, int fyid,string fromdate,string todate,int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "", string search = "",string flag="",string searchtype="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
                Utility.AddParameters("@flag", SqlDbType.Char, flag);
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@fromDate", SqlDbType.Date, fromdate);
                Utility.AddParameters("@toDate", SqlDbType.Date, todate);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderlist]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {
               
                throw;
            }

        }

        public DataSet getcustomerorderconfirmpendinglist(int coid, int boid, int fyid,  int userid, int menuid, string passtype="",string ordertype="", int PageNumber = 0, int PageSize = 0, string sort = "", string sortorder = "", string search = "", string flag = "",string searchtype="",int requestedid=0)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            // Null and empty are both treated as not given here, so a blank filter from the caller
            // never reaches the procedure as an empty string.
            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            if (ordertype != null && ordertype != "")
            {
                Utility.AddParameters("@ordertype", SqlDbType.Char, ordertype);
            }
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (flag != null && flag != "")
            {
                Utility.AddParameters("@flag", SqlDbType.Char, flag);
            }
            if (searchtype != null && searchtype != "")
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            // fyid is added after the optional filters, but parameters are passed by name, so the
            // order in which they are added does not matter.
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@requestedid", SqlDbType.Int, requestedid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderconfirmedpendinglist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Calls pr_getlastoano for a coid, boid and fyid. The accesstoken string is forwarded
        /// unchanged as a VarChar parameter next to the ids.
        /// </summary>
        public DataSet Getlastoano(int coid, int boid, int fyid,string accesstoken)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getlastoano]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Returns the delivery schedule result sets for one oaid. The try exists only to rethrow,
        /// and the connection is not touched here.
        /// </summary>
        public DataSet Getdeliveryschedule(int coid, int boid,int oaid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@oaid", SqlDbType.Int, oaid);
                

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getdeliveryscheduledata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
        }

        public DataSet orderAllApiList(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid)
    	{
    		Utility.Init_Hashtable();
    		clsObject Data=new clsObject();
    
    		Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
    		Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            
    		if(sort!=null)
    		{		
    		Utility.AddParameters("@sort", SqlDbType.VarChar,sort);
    		}
    		if(sortorder!=null)
    		{		
    		Utility.AddParameters("@sortorder", SqlDbType.VarChar,sortorder);
    		}
    		
    		if(search!=null)
    		{		
    		Utility.AddParameters("@search", SqlDbType.VarChar,search);
    		}

    		return Data.ReturnObject(Utility.theParams, "[db_general].[pr_getcustorderSpAll]",
    		Utility.ObjectEnum.DataSet) as DataSet;
    	}


        /// <summary>
        /// Passes the submit state for a record chosen by swoid, with the same parameter shape as
        /// submitcustomerorder. issubmit is again text declared Bit.
        /// </summary>
        public DataSet submitcustproj(int coid, int boid, int fyid, int userid, int swoid, string issubmit)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@swoid", SqlDbType.Int, swoid);
            Utility.AddParameters("@issubmit", SqlDbType.Bit, issubmit);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_submitcustproj]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Runs db_mm.pr_explod_bom_only_subassbly for one bomid. The long is converted to Int64
        /// again and then to its decimal text, so 1234 reaches AddParameters as "1234", declared
        /// BigInt. Every long fits, so this conversion cannot overflow.
        /// </summary>
        public DataSet Getbomdata(int coid, int boid, long bomid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@bomid", SqlDbType.BigInt, Convert.ToInt64(bomid).ToString());
           
            return Data.ReturnObject(Utility.theParams, "[db_mm].[pr_explod_bom_only_subassbly]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Loads the result sets that pr_commonapida returns for a coid, boid and fyid, one DataSet
        /// table per result set.
        /// </summary>
        public DataSet commonapida(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);


            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_commonapida]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataTable InsertUpdateda(string entrytype, string userid, DataTable headerArray, DataTable detailarray, DataTable packinglist, DataTable expcarriage,
            DataTable PackingInstructions,DataTable paymentterms, DataTable lcarray, DataTable termsandconditionarray,
            DataTable deliveryschedule,DataTable documentsrequiredarray,DataTable tptSummary, DataTable leviesarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@daheader", SqlDbType.Structured, headerArray);
                Utility.AddParameters("@dadetail", SqlDbType.Structured, detailarray);
                Utility.AddParameters("@dapackinglist", SqlDbType.Structured, packinglist);
                Utility.AddParameters("@daexpcarriage", SqlDbType.Structured, expcarriage);
                Utility.AddParameters("@dapackinginstructions", SqlDbType.Structured, PackingInstructions);
                Utility.AddParameters("@dapaymentterms", SqlDbType.Structured, paymentterms);
                Utility.AddParameters("@dalcarray", SqlDbType.Structured, lcarray);
                Utility.AddParameters("@datermsandconditionarray", SqlDbType.Structured, termsandconditionarray);
                Utility.AddParameters("@dadeliveryschedule", SqlDbType.Structured, deliveryschedule);
                Utility.AddParameters("@dadocumentsrequiredarray", SqlDbType.Structured, documentsrequiredarray);
                Utility.AddParameters("@datransport", SqlDbType.Structured, tptSummary);
                Utility.AddParameters("@dalevies", SqlDbType.Structured, leviesarray);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_savedispatchadvice]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }


        /// <summary>
        /// Confirms several dispatch advices inside one transaction that this method owns. It opens
        /// a connection, starts a transaction on it, and then calls pr_confirmdispatchadvice once
        /// for each row of daids, using the first column as the id. It commits only after the loop
        /// finishes. Any exception rolls back the whole batch and is rethrown, and the finally
        /// releases the connection in both cases. On success it always returns the text "true",
        /// whatever the calls returned.
        /// </summary>
        public string confirmdispatchadvice(string coid,string boid,string fyid,DataTable daids)
        {
            try
            {
                  
                // The connection and transaction are stored in the inherited members so that the
                // catch and finally blocks roll back and release this same pair.
                this.Connection = GalsaTo.DataAccess.DataMgr.GetConnection();
                this.Transaction = DataMgr.BeginTransaction(this.Connection);
                clsObject Data = new clsObject(); 
                // Every call in the loop goes through this one clsObject, which carries the
                // connection and transaction, and the commit comes after the loop, so the rows are
                // meant to succeed or fail together.
                Data.Connection = Connection;
                Data.Transaction = Transaction;

                string retvar =""; 
                // Produces one procedure call per row. An empty daids table makes no calls,
                // commits straight away and still returns "true".
                foreach (DataRow dr in daids.Rows)
                {
                    // Init_Hashtable runs inside the loop, so each call is built from only its own
                    // row's four parameters and never carries values from the previous row.
                    Utility.Init_Hashtable();
                    Utility.AddParameters("@coid", SqlDbType.Int, coid);
                    Utility.AddParameters("@boid", SqlDbType.Int, boid);
                    Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                    // The first column's text must parse as a 32-bit integer. A value such as 1057
                    // passes. An empty or DBNull cell gives a FormatException, and anything above
                    // 2147483647 gives an OverflowException. Either exception sends control to the
                    // catch, which rolls back every row in the batch.
                    Utility.AddParameters("@daid", SqlDbType.BigInt, Convert.ToInt32(dr[0].ToString()));
                
                    object obj = Data.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmdispatchadvice]",
                    Utility.ObjectEnum.ExecuteNonQuery);

                    // If ReturnObject returned null, calling ToString would throw here, and the
                    // catch would roll back the batch.
                    retvar= obj.ToString();

                }

                // The commit is reached only after the call for every row has returned without an
                // exception.
                DataMgr.CommitTransaction(this.Transaction);
                return "true";

            }
            catch (Exception e)
            {
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        public DataTable checkdispatchorder(string coid,string boid,string fyid,string userid,string passtype,DataTable daids,string actiontaken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@action", SqlDbType.VarChar, actiontaken);
                Utility.AddParameters("@passtype", SqlDbType.VarChar, passtype);
                Utility.AddParameters("@checkda", SqlDbType.Structured, daids);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_checkdispatchorder]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        public DataTable acceptdispatchorder(string coid, string boid, string fyid, string userid, DataTable daids, string actiontaken)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@action", SqlDbType.VarChar, actiontaken);                
                Utility.AddParameters("@acceptda", SqlDbType.Structured, daids);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_acceptdispatchorder]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Runs pr_convertdatoproforma for one daid, sent as BigInt from text, and returns its
        /// DataTable. There is no try block, so errors reach the caller unchanged.
        /// </summary>
        public DataTable Convertdatoproforma(string coid, string boid, string fyid, string daid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@daid", SqlDbType.BigInt, daid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_convertdatoproforma]",
            Utility.ObjectEnum.DataTable) as DataTable;
        }

        /// <summary>
        /// Pages the dispatch list. sort, sortorder and search are dropped only when null, and type
        /// is always sent. userid is an int here but is declared VarChar.
        /// </summary>
        public DataSet getdispatchlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type,int userid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getdispatchlist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet getpendingaccepteddispatchlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type,string passtype="",int userid=0)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            if (passtype != null)
            {
                Utility.AddParameters("@passtype", SqlDbType.VarChar, passtype);
            }

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getpendingaccepteddispatchlist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet getcustomerlistforswo(int coid, int boid, int fyid, string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerlistforwo]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
        }

        /// <summary>
        /// Loads one dispatch record. Every value arrives as text: coid, boid and fyid are declared
        /// Int and daid BigInt.
        /// </summary>
        public DataSet getdispatchdata(string coid,string boid,string fyid,string daid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@daid", SqlDbType.BigInt, daid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getdispatchdata]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Pages accepted dispatches with null-only checks on sort, sortorder and search. type is
        /// always sent, and no user id is passed.
        /// </summary>
        public DataSet getaccepteddispatchlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,string type)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getaccepteddispatchlist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        public DataSet getdispatchadvicelist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,string type)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            }

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getdispatchadvicelist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Loads dispatch print data for one id. As in Getbomdata, the long id becomes its decimal
        /// text, for example 88 becomes "88", declared BigInt. Only coid, boid, id and userid are
        /// sent to pr_printdispatch.
        /// </summary>
        public DataSet dispatchprint(int coid, int boid, int fyid,int userid, long id)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.BigInt, Convert.ToInt64(id).ToString());
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printdispatch]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Loads the customer ledger result sets of pr_commonapicustledger for a coid, boid, fyid
        /// and userid.
        /// </summary>
        public DataSet commonapicustledger(int coid, int boid, int fyid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);


            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_commonapicustledger]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        public DataTable InsertUpdateCustLedger(string entrytype, int coid, int boid, int userid, int fyid, DataTable ledgerdata)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@ledgerdata", SqlDbType.Structured, ledgerdata);
            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_savecustledger]",
            Utility.ObjectEnum.DataTable) as DataTable;
        }

        /// <summary>
        /// Pages the customer ledger list. custtype is always sent as Char. type, search, fromdate
        /// and todate default to null and are added only when the caller supplies them. The dates
        /// here are declared VarChar, not Date, so they reach the procedure as text.
        /// </summary>
        public DataSet getcustledgerlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid,string custtype,string type=null, string search = null, string fromdate = null, string todate = null)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@custtype", SqlDbType.Char, custtype);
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
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.Char, type);
            }
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }

            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }
            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustledgerlist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Lists ledger entries awaiting confirmation for a user and menu. userid arrives as text
        /// and is declared Int. Unlike the order pending list, passtype and requestedid are always
        /// sent, so the default passtype "" arrives as an empty Char. The other filters follow the
        /// null-only rule of getcustledgerlist.
        /// </summary>
        public DataSet getcustledgerconfirmedpendinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int fyid, string userid, int menuid,string custtype,string passtype="",string type = null, string search = null, string fromdate = null, string todate = null,int requestedid = 0)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            Utility.AddParameters("@custtype", SqlDbType.Char, custtype);
            Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            Utility.AddParameters("@requestedid", SqlDbType.Int, requestedid);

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
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.Char, type);
            }
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }

            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustledgerconfirmedpendinglist]",
            Utility.ObjectEnum.DataSet) as DataSet;

        }

        /// <summary>
        /// Calls pr_confirmcustledgerforsale with fixed parameters: menuid arrives as text and is
        /// declared Int, passtype goes as Char and checkbyacct as VarChar. Nothing is optional
        /// here.
        /// </summary>
        public DataSet getconfirmcustledgerforsale(int coid, int boid, int userid, string menuid, string passtype, string checkbyacct)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            Utility.AddParameters("@checkbyacct", SqlDbType.VarChar, checkbyacct);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmcustledgerforsale]", 
                Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Loads one customer ledger record. All four values arrive as text, and id is declared
        /// BigInt.
        /// </summary>
        public DataSet getcustledgerdata(string coid,string boid,string fyid,string id)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@id", SqlDbType.BigInt, id);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustledgerdata]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }




        public DataSet getsaleworkorderlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search,int fyid,string ordertype="",string type="",string filtertype="",int deptid=0,int useridfilter=0,string urgent="")
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            if (urgent != null)
            {
                Utility.AddParameters("@urgent", SqlDbType.VarChar, urgent);
            }
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            if (ordertype != null && ordertype != "")
            {
                Utility.AddParameters("@ordertype", SqlDbType.Char, ordertype);
            }
            if (type != null && type != "")
            {
                Utility.AddParameters("@type", SqlDbType.Char, type);
            }
            if (deptid > 0)
            {
                Utility.AddParameters("@deptid", SqlDbType.BigInt, deptid);
            }
            if (useridfilter > 0)
            {
                Utility.AddParameters("@useridfilter", SqlDbType.BigInt, useridfilter);
            }
            if(filtertype!=null && filtertype != "")
            {
                Utility.AddParameters("@filtertype", SqlDbType.Char, filtertype);
            }
            

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getsaleworkorderlist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Lists sale work orders awaiting confirmation for a user and menu. requestedid is always
        /// sent, passtype and ordertype only when neither null nor empty, and sort, sortorder and
        /// search whenever not null.
        /// </summary>
        public DataSet getsaleworkorderconfirmedpendinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int userid, int menuid, string search, string passtype = "", string ordertype = "",int requestedid=0)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
            Utility.AddParameters("@requestedid", SqlDbType.Int, requestedid);

            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            if (ordertype != null && ordertype != "")
            {
                Utility.AddParameters("@ordertype", SqlDbType.Char, ordertype);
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

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getsaleworkorderconfirmedpendinglist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Loads one sale work order by swoid. The catch only rethrows, and the finally releases
        /// the inherited connection.
        /// </summary>
        public DataSet getsaleworkorderdata(int coid, int boid, int swoid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();
                
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@swoid", SqlDbType.Int, swoid);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getsaleworkorderdata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Loads the result sets of pr_commonapisaleworkorder for a coid, boid, fyid and userid.
        /// There is no error handling here.
        /// </summary>
        public DataSet workordercommainapi(int coid, int boid, int fyid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_commonapisaleworkorder]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Saves a sale work order from three tables: the header, the detail lines and detailbseg.
        /// Together with the statement type, this is one procedure call, so all three tables reach
        /// the procedure together. Errors are rethrown without a rollback, and the connection is
        /// released in finally.
        /// </summary>
        public DataTable saveworkorder(string entrytype,int userid,int coid,int boid,DataTable hdrdata,DataTable dtldata,DataTable dtbsegmt)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@headerdata", SqlDbType.Structured, hdrdata);
                Utility.AddParameters("@detaildata", SqlDbType.Structured, dtldata);
                Utility.AddParameters("@detailbseg", SqlDbType.Structured, dtbsegmt);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_save_saleswork_order]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }


        /// <summary>
        /// Saves sale work order detail rows and their parameter rows as two structured tables. No
        /// statement type is passed, so the procedure receives only the coid, boid, userid and the
        /// two tables.
        /// </summary>
        public DataTable savesalesworkorderdetail(int userid, int coid, int boid, DataTable detailarray, DataTable paramarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@detaildata", SqlDbType.Structured, detailarray);
                Utility.AddParameters("@paramdata", SqlDbType.Structured, paramarray);
                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_save_saleswork_orderdetail]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }


        /// <summary>
        /// Loads print data for a sale work order and revision, releasing the inherited connection
        /// in finally.
        /// </summary>
        public DataSet printsaleworkdata(int coid, int boid, int swoid, int revisedid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@swoid", SqlDbType.Int, swoid);
                Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printsaleworkorder]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Takes the same four inputs as printsaleworkdata but calls pr_printsaleworkorder_revised,
        /// and it has no try block, so nothing is released here.
        /// </summary>
        public DataSet printsaleworkdatarevised(int coid, int boid, int swoid, int revisedid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@swoid", SqlDbType.Int, swoid);
            Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printsaleworkorder_revised]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        public DataSet approvewoorder(int coid, int boid, int fyid, int userid, string type, string orderarray,DataTable dt_remarkslist)
        {
            try
            {
                    Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@type", SqlDbType.Char, type);
                Utility.AddParameters("@orderarray", SqlDbType.VarChar, orderarray);
                Utility.AddParameters("@headerdata", SqlDbType.Structured, dt_remarkslist);
               
                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_approvewoorder]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Loads the items of the orders named in oaid, which is text declared VarChar. daid
        /// defaults to 0 and is always sent, also as VarChar, so a call without it still passes
        /// "0"-valued input.
        /// </summary>
        public DataSet getworkorderitems(int coid,int boid,string oaid,int daid=0)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@oaid", SqlDbType.VarChar, oaid);
            Utility.AddParameters("@daid", SqlDbType.VarChar, daid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerworkorderitems]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet CheckDuplicateblankExists(string coid, string boid, string userid,string blankno,int woid=0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@blankno", SqlDbType.VarChar, blankno);
                if (woid > 0)
                {
                    Utility.AddParameters("@woid", SqlDbType.Int, woid);
                }
                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_checkduplicate_blank]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }


        /// <summary>
        /// Pages customized work orders. sort, sortorder and search are dropped only when null,
        /// ordertype and filtertype only when null or empty, and fyid is always sent.
        /// </summary>
        public DataSet getcustomizedworkorderlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, int fyid, string ordertype = "", string filtertype = "")
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            if (ordertype != null && ordertype != "")
            {
                Utility.AddParameters("@ordertype", SqlDbType.Char, ordertype);
            }
            if (filtertype != null && filtertype != "")
            {
                Utility.AddParameters("@filtertype", SqlDbType.Char, filtertype);
            }

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomizedworkorderlist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Lists customized work orders awaiting confirmation for a user and menu. passtype and
        /// type need a non-empty value to be sent, while sort, sortorder and search need only to be
        /// non-null.
        /// </summary>
        public DataSet getcustomizedworkorderconfirmedpendinglist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int userid, int menuid, string search, string passtype = "", string type = "")
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@menuid", SqlDbType.Int, menuid);

            if (passtype != null && passtype != "")
            {
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
            }
            if (type != null && type != "")
            {
                Utility.AddParameters("@type", SqlDbType.Char, type);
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

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomizedworkorderconfirmedpendinglist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Loads one customized work order by cwoid, with a rethrow-only catch and the connection
        /// released in finally.
        /// </summary>
        public DataSet getcustomizedworkorderdata(int coid, int boid, int cwoid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@cwoid", SqlDbType.Int, cwoid);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomizedworkorderdata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Saves a customized work order from a header table and a detail table with the statement
        /// type. The handling matches saveworkorder, minus the third table.
        /// </summary>
        public DataTable savecustomizedworkorder(string entrytype, int userid, int coid, int boid, DataTable hdrdata, DataTable dtldata)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@headerdata", SqlDbType.Structured, hdrdata);
                Utility.AddParameters("@detaildata", SqlDbType.Structured, dtldata);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_savecustomizedworkorder]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }


        /// <summary>
        /// Loads print data for a customized work order and revision, releasing the connection in
        /// finally.
        /// </summary>
        public DataSet printcustomizedworkdata(int coid, int boid, int cwoid, int revisedid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();
                
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@cwoid", SqlDbType.Int, cwoid);
                Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printcustomizedworkdata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// The revised-print counterpart of printcustomizedworkdata. It takes the same inputs but
        /// calls a different procedure and has no try block.
        /// </summary>
        public DataSet printcustomizeddatarevised(int coid, int boid, int cwoid, int revisedid)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@cwoid", SqlDbType.Int, cwoid);
            Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printcustomizedworkdata_revised]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataSet confirmcustomizedworkorder(string coid, string boid, string fyid, string userid, string menuid,
            string passtype, string actiontaken,  DataTable orderarray)
        {
            try
            {
                    Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@menuid", SqlDbType.Int, menuid);
                if (passtype != null && passtype != "")
                {
                    Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
                }
                if (actiontaken != null && actiontaken != "")
                {
                    Utility.AddParameters("@action", SqlDbType.Char, actiontaken);
                }                
                Utility.AddParameters("@orderarray", SqlDbType.Structured, orderarray);
               
                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmcustomizedworkorder]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }



        /// <summary>
        /// Pages spare feedback for a user. fromdate and todate default to "", not null, so both
        /// are sent as empty VarChar values unless the caller passes null. sort, sortorder, search
        /// and type are also skipped only when null.
        /// </summary>
        public DataSet getsparefeedbacklist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,int userid, string search, string type,string fromdate="",string todate="")
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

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
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.Char, type);
            }
            if (fromdate != null)
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }

            if (todate != null)
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getsparefeedbacklist]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        public DataTable savesparefeedbackdata(int userid,int coid,int boid,DataTable detailarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@detaildata", SqlDbType.Structured, detailarray);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_save_sparefeedback]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }


        /// <summary>
        /// Loads the result sets of pr_commonapiirddata for a coid, boid, fyid and userid,
        /// releasing the connection in finally.
        /// </summary>
        public DataSet commonapiirddata(int coid,int boid,int fyid,int userid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);


                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_commonapiirddata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Pages ird records. deptid and statusid are sent only when above 0, so 0 means no filter.
        /// type, search and both dates default to "" and are checked only against null, so their
        /// defaults are sent as empty values. The catch only rethrows, and there is no release
        /// step.
        /// </summary>
        public DataSet getirdlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,
            int fyid,int userid, string search, string fromdate = "", string todate = "",int deptid=0,int statusid=0,string type="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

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
                if (deptid > 0)
                {
                    Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                }
                if (statusid > 0)
                {
                    Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                }
                if (type != null)
                {
                    Utility.AddParameters("@type", SqlDbType.Char, type);
                }
                

                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                if (fromdate != null)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }

                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getirdlist]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
        }

        /// <summary>
        /// Same filtering rules as getirdlist, plus passtype, which is likewise sent unless null.
        /// It calls pr_getpendingconfirmedirdlist.
        /// </summary>
        public DataSet getcheckedpendingirdlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid,
            int fyid, int userid, string search, string fromdate = "", string todate = "", int deptid = 0,int statusid=0, 
            string type="",string passtype="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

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
                if (deptid > 0)
                {
                    Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                }
                if (statusid > 0)
                {
                    Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                }
                if (type != null)
                {
                    Utility.AddParameters("@type", SqlDbType.Char, type);
                }
                if (passtype != null)
                {
                    Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
                }

                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                if (fromdate != null)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }

                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getpendingconfirmedirdlist]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
        }

        /// <summary>
        /// Loads one ird record by irdid, releasing the connection in finally.
        /// </summary>
        public DataSet getirddata(int coid,int boid,int irdid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@irdid", SqlDbType.Int, irdid);
                

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getirddata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Saves an ird record from a header table and a detail table, with the statement type and
        /// user. No coid or boid is passed, so the procedure receives only what the tables and
        /// these two values carry.
        /// </summary>
        public DataTable saveirddata(string statementtype,int userid,DataTable hdrarray,DataTable detailarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, statementtype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@hdrdata", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@detaildata", SqlDbType.Structured, detailarray);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_saveirddata]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }


        public DataSet getcustomerlistforird(int coid, int boid, int fyid, string search)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerlistforird]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
        }

        /// <summary>
        /// Loads a customer's orders for ird use. ordertype is an int declared Int here, while the
        /// list methods send their ordertype as Char.
        /// </summary>
        public DataSet getcustomerordersforird(int coid,int boid,int customerid,int ordertype)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@customerid", SqlDbType.Int, customerid);
            Utility.AddParameters("@ordertype", SqlDbType.Int, ordertype);

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerordersforird]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }

        /// <summary>
        /// Loads order items for ird use. oaid defaults to "" and is skipped only when null, so the
        /// default is sent as an empty VarChar. itemid is sent as text declared BigInt only when
        /// above 0.
        /// </summary>
        public DataSet getcustomerorderitemsforird(int coid, int boid, string oaid="",long itemid=0)
        {
            Utility.Init_Hashtable();
            clsObject Data = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (oaid != null)
            {
                Utility.AddParameters("@oaid", SqlDbType.VarChar, oaid);
            }
            if (itemid > 0)
            {
                Utility.AddParameters("@itemid", SqlDbType.BigInt, itemid.ToString());
            }

            return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getcustomerorderitemsforird]",
            Utility.ObjectEnum.DataSet) as DataSet;
        }


        /// <summary>
        /// Loads ird print data for an irdid and userid, releasing the connection in finally.
        /// </summary>
        public DataSet printirddata(int coid,int boid,int irdid,int userid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@irdid", SqlDbType.Int, irdid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printirddata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }


        /// <summary>
        /// Loads revised ird print data. revisedid defaults to 0 and is always sent, so a call
        /// without it passes 0 to pr_printirdreviseddata.
        /// </summary>
        public DataSet getprintirdreviseddata(int coid,int boid,int irdid,int revisedid=0)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@irdid", SqlDbType.Int, irdid);
                Utility.AddParameters("@revisedid", SqlDbType.Int, revisedid);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_printirdreviseddata]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }


        /// <summary>
        /// Runs pr_confirmird for one irdid with a Char type and returns its DataTable. It rethrows
        /// on error and releases the connection in finally.
        /// </summary>
        public DataTable confirmirddata(int coid,int boid,int irdid,string type)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@irdid", SqlDbType.Int, irdid);
                Utility.AddParameters("@type", SqlDbType.Char, type);

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmird]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        public DataSet confirmirditems(int coid, int boid, int fyid, int userid,string type,string passtype,DataTable irdarray)
        {
            try
            {
                    Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@type", SqlDbType.Char, type);
                Utility.AddParameters("@passtype", SqlDbType.Char, passtype);
                Utility.AddParameters("@irdarray", SqlDbType.Structured, irdarray);
               
                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_confirmirditems]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }

        /// <summary>
        /// Runs the db_mktg.reports_daywiseactivityregister report for a user over a range.
        /// fromdate and todate are text declared Date, so each must convert to a date.
        /// </summary>
        public DataSet getdaywiseactivityregister(int coid, int boid, int fyid, int userid,string fromdate,string todate)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                Utility.AddParameters("@todate", SqlDbType.Date, todate);



                return Data.ReturnObject(Utility.theParams, "[db_mktg].[reports_daywiseactivityregister]",
                Utility.ObjectEnum.DataSet) as DataSet;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }

        }

        /// <summary>
        /// Loads business segment rows for sale work orders. Only coid and userid are always sent,
        /// and no boid is passed. segmentid, swoid and itemid are each added only when neither null
        /// nor empty. segmentid is text declared Int, so a non-empty value must convert to an
        /// integer, while swoid and itemid go as VarChar. It returns a DataTable and releases the
        /// connection in finally.
        /// </summary>
        public DataTable getbsegmentlist_swo(string coid,string userid, string segmentid,
     string swoid,string itemid)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject Data = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (segmentid != null && segmentid != "")
                {
                    Utility.AddParameters("@segmentid", SqlDbType.Int, segmentid);
                }
               if(swoid!=null && swoid != "")
                {
                    Utility.AddParameters("@swoid", SqlDbType.VarChar, swoid);
                }
                if (itemid != null && itemid != "")
                {
                    Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
                }
                

                return Data.ReturnObject(Utility.theParams, "[db_sop].[pr_getbusinesssegmentlist_swo]",
                Utility.ObjectEnum.DataTable) as DataTable;
            }
            catch (Exception e)
            {

                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(this.Connection);
            }
        }
    }


}
