/*
 * Wraps stored procedures in the db_production schema for job cards, movement cards, movement card
 * templates, job net requirements and furnace planning. Every method follows one sequence:
 * Utility.Init_Hashtable resets the shared Utility.theParams collection, AddParameters fills it,
 * and a fresh clsObject runs the named procedure through ReturnObject with those parameters. Reset
 * must come first, or parameters left over from an earlier call would be sent too. Read methods
 * ask for a DataSet; save methods send DataTables as table-valued parameters, ask for a DataTable,
 * and on failure roll back the inherited Transaction before always releasing the inherited
 * Connection.
 */
using GalsaTo.DataAccess;
using System;
using System.Data;

namespace GalsaTo.BusinessLayer.Production
{
	/// <summary>
	/// The save methods use Transaction, Connection and DataMgr without declaring them here; they
	/// are reached through the base class ProcessBase.
	/// </summary>
	public class jobcard : GalsaTo.DataAccess.ProcessBase
	{
		public jobcard()
		{

		}


		public DataSet getjobdata(int userid, int jobid)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@userid", SqlDbType.Int, userid);
			Utility.AddParameters("@jobid", SqlDbType.Int, jobid);
			// The cast has to match the ObjectEnum value passed in; asking for DataSet and casting
			// to DataSet keeps the pair consistent, as in every read method below.
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getjobdata]", Utility.ObjectEnum.DataSet);
		}

		#region Movement Card Templates

		public DataSet getmovementcardtemplatedata(int coid, int boid, int templateid)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@templateid", SqlDbType.Int, templateid);
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getmovementtemplatedata]", Utility.ObjectEnum.DataSet);
		}
		public DataSet getmovementcardtemplates(int coid, int boid, int PageNumber = 1, int PageSize = 20, string sort = "id", string sortorder = "desc", string search = null)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			// Paging values are sent only when positive, so PageNumber 0 or PageSize -1 leaves
			// that parameter out of the call entirely instead of passing the number through.
			if (PageNumber > 0)
			{ Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber); }
			if (PageSize > 0)
			{ Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize); }
			// Each null text argument is dropped from the parameter set rather than sent as a SQL
			// NULL; the defaults "id" and "desc" are sent unless a caller passes null explicitly.
			if (sort != null)
			{ Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
			if (sortorder != null)
			{ Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
			if (search != null)
			{ Utility.AddParameters("@search", SqlDbType.VarChar, search); }
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getmovementtemplates]", Utility.ObjectEnum.DataSet);
		}

		public DataSet getJobNetRequirement(int coid, int boid, int fyid, long jobid)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
			// The long job id is handed over as its decimal string under the BigInt type, so a
			// value such as 9000000000 is converted back to a number when the parameter is bound.
			Utility.AddParameters("@jobid", SqlDbType.BigInt, jobid.ToString());
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[jobwisenetrequirement]", Utility.ObjectEnum.DataSet);
		}

		public DataSet GetmovementcardcommanapiList(int coid, int boid, int fyid, int userid,string accesstoken)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
			Utility.AddParameters("@userid", SqlDbType.Int, userid);
			Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_commonapimovementcard]", Utility.ObjectEnum.DataSet);
		}

		public DataTable savemovementcardtemplate(string entrytype, int userid, DataTable dttemplatearray, DataTable dtitemarray,
		DataTable dtactivityarray, DataTable dtmachinesarray)	{
            try {
              Utility.Init_Hashtable();
              clsObject Tans = new clsObject();
              Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
              Utility.AddParameters("@userid", SqlDbType.Int, userid);
              Utility.AddParameters("@templateheader", SqlDbType.Structured, dttemplatearray);
              Utility.AddParameters("@itemparameters", SqlDbType.Structured, dtitemarray);
              Utility.AddParameters("@templateparameters", SqlDbType.Structured, dtactivityarray);
              Utility.AddParameters("@templatemachines", SqlDbType.Structured, dtmachinesarray);
              return (DataTable)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_savemovementcardtemplate]", Utility.ObjectEnum.DataTable);
              
            } catch (Exception) {
                // On any exception the inherited Transaction is rolled back, and the bare throw
                // rethrows the original exception with its stack trace intact.
                DataMgr.RollBackTransation(Transaction);
                throw;
            } finally {
                // Runs on success and failure alike, so the inherited Connection is released even
                // after the return value has been produced or the rollback has rethrown.
                DataMgr.ReleaseConnection(Connection);
            }
		}

		#endregion

		public DataSet getjobcardlist(int coid, int boid, int PageNumber = 1, int PageSize = 20, string sort = "batchid", string sortorder = "desc", string search = null,string searchtype=null)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			// Unlike the template list, paging here is always sent, so a PageNumber of 0 or a
			// negative PageSize reaches the procedure as it is.
			Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
			Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
			if (sort != null)
			{ Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
			if (sortorder != null)
			{ Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
			if (search != null)
			{ Utility.AddParameters("@search", SqlDbType.VarChar, search); }
			// searchtype is an extra filter that only this list accepts; like search, it is
			// omitted when null.
			if(searchtype!=null)
			{ Utility.AddParameters("@searchtype",SqlDbType.VarChar, searchtype); }
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getjobcards]", Utility.ObjectEnum.DataSet);
		}

		public DataSet getjobmovementcardlist(int coid, int boid, int PageNumber = 1, int PageSize = 20, string sort = "batchid", string sortorder = "desc", string search = null)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			// Paging is sent without a positivity check, the same as the job card list.
			Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
			Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
			if (sort != null)
			{ Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
			if (sortorder != null)
			{ Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
			if (search != null)
			{ Utility.AddParameters("@search", SqlDbType.VarChar, search); }
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getjobmovementcards]", Utility.ObjectEnum.DataSet);
		}

		public DataSet getjobmovementdata(int coid, int boid, int id)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@id", SqlDbType.Int, id);
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getjobmovementcarddata]", Utility.ObjectEnum.DataSet);
		}

		public DataSet getjobmovementcardcommanapi(int coid, int boid, int fyid, int userid, string accesstoken)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
			Utility.AddParameters("@userid", SqlDbType.Int, userid);
			Utility.AddParameters("@accesstoken", SqlDbType.VarChar, accesstoken);
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_jobmovementcardcommanapi]", Utility.ObjectEnum.DataSet);
		}

		public DataTable savejobmovementcard(string entrytype, int userid, DataTable dtheaderarray, DataTable dtitemarray, DataTable dtmachinesarray)
		{
			try
			{
				Utility.Init_Hashtable();
				clsObject Tans = new clsObject();
				Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
				Utility.AddParameters("@userid", SqlDbType.Int, userid);
				Utility.AddParameters("@jobheader", SqlDbType.Structured, dtheaderarray);
				Utility.AddParameters("@itemparameters", SqlDbType.Structured, dtitemarray);
				Utility.AddParameters("@machineparameters", SqlDbType.Structured, dtmachinesarray);
				// Three Structured parameters carry the header, item and machine rows; the result
				// comes back as a single DataTable, so the cast must stay DataTable to match
				// ObjectEnum.DataTable.
				return (DataTable)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_savejobmovementcard]", Utility.ObjectEnum.DataTable);

			}
			catch (Exception)
			{
				// Same failure handling as the template save: roll back the inherited Transaction,
				// then rethrow unchanged.
				DataMgr.RollBackTransation(Transaction);
				throw;
			}
			finally
			{
				DataMgr.ReleaseConnection(Connection);
			}
		}



		/// <summary>
		/// All ids arrive as strings yet are typed Int or BigInt, so each string must hold a number
		/// within that type's range for the call to succeed.
		/// </summary>
		public DataSet getjcnitemsdata(string coid,string boid,string fyid,string deptid,string jcnid,string stageid)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
			Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
			Utility.AddParameters("@jcnid", SqlDbType.BigInt, jcnid);
			// stageid is optional: for both "" and null the parameter is skipped, because null
			// passes the first test but fails the second; "3" adds @stageid.
			if(stageid !="" && stageid!=null)
			{
				Utility.AddParameters("@stageid", SqlDbType.Int,stageid);
			}
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_getjcnitemsdata]", Utility.ObjectEnum.DataSet);
		}

		public DataSet get_commonapifurnanceplanning(int coid,int boid,int fyid, int id=0)
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
			// id defaults to 0 and, unlike the optional filters elsewhere, is always sent, so a
			// call without an id passes @id = 0.
			Utility.AddParameters("@id",SqlDbType.Int,id);
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[get_commonapifurnanceplanning]", Utility.ObjectEnum.DataSet);
		}

		public DataSet get_furnanceplanninglist(int coid,int boid, int PageNumber = 0, int PageSize = 20, string sort = "planid", string sortorder = "desc", string search = "")
		{
			Utility.Init_Hashtable();
			clsObject Tans = new clsObject();
			Utility.AddParameters("@coid", SqlDbType.Int, coid);
			Utility.AddParameters("@boid", SqlDbType.Int, boid);
			// Paging is passed without a positivity check, so the default 0 goes through as it is.
			Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
			Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
			if (sort != null)
			{Utility.AddParameters("@sort", SqlDbType.VarChar, sort); }
			if (sortorder != null)
			{ Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder); }
			if (search != null)
			{ Utility.AddParameters("@search", SqlDbType.VarChar, search); }
			return (DataSet)Tans.ReturnObject(Utility.theParams, "[db_production].[get_furnanceplanninglist]", Utility.ObjectEnum.DataSet);
		}

		public DataTable savefurnanceplanning(string entrytype,int userid,DataTable fun_headerarray,DataTable fun_detailarray)
		{
			try
			{
				Utility.Init_Hashtable();
				clsObject Tans = new clsObject();
				Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
				Utility.AddParameters("@userid", SqlDbType.Int, userid);
				// The header and detail tables go in as table-valued parameters; their column
				// order must follow the procedure's table types.
				Utility.AddParameters("@headerarray", SqlDbType.Structured, fun_headerarray);
				Utility.AddParameters("@detailarray", SqlDbType.Structured, fun_detailarray);
				return (DataTable)Tans.ReturnObject(Utility.theParams, "[db_production].[pr_savefurnanceplanning]", Utility.ObjectEnum.DataTable);

			}
			catch (Exception)
			{
				// Same rollback-and-rethrow handling as the other save methods, with the finally
				// block releasing Connection afterwards.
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
