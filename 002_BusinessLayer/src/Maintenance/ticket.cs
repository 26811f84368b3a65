/*
 * Wraps the db_mt stored procedures behind the maintenance module: ticket lists, ticket and
 * template data, machine history, registers and reports, plus saves for tickets, orders, progress,
 * templates, teams and ticket images. Every method follows the same order. Init_Hashtable comes
 * first, then one AddParameters call per value, then Utility.theParams and a procedure name go to
 * a fresh clsObject.ReturnObject, whose result is cast to DataSet for reads or DataTable for
 * saves. Optional filters are sent only when usable: strings when not null, date strings when
 * longer than three characters, and ids when greater than zero. Most save methods roll back the
 * inherited Transaction on failure and release the inherited Connection afterwards.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.Maintenance
{
    /// <summary>
    /// Declares no fields of its own. Each call builds its own clsObject and parameter set, and
    /// only the save paths touch the Transaction and Connection members that come from ProcessBase.
    /// </summary>
    public class ticket : GalsaTo.DataAccess.ProcessBase
    {
        public ticket()
        {

        }

        /// <summary>
        /// Paged ticket list. PageNumber, PageSize, coid and boid are always sent, and the other
        /// filters are added one by one below. A null string is left out of the call, but an empty
        /// string passes the null check and is sent as an empty value. So for these string filters,
        /// only null leaves the parameter out.
        /// </summary>
        public DataSet getticketslist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search, string type, string searchtype ,string fromdate = "",string todate = "", string teamtype="",string listtype="")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            // The sort and sortorder strings are passed on as VarChar values and are not checked
            // against any list here.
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
            // The date filters use a length test rather than a null test. The default "" and any
            // value of one to three characters are skipped, and anything longer is sent typed as
            // SqlDbType.Date. fromdate and todate must not be null, because reading Length on null
            // throws NullReferenceException.
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            if (searchtype != null)
            {
                Utility.AddParameters("@searchtype", SqlDbType.VarChar, searchtype);
            }
            // teamtype and listtype default to "", which is not null, so they are sent as empty
            // Char values unless the caller passes null explicitly.
            if (teamtype != null)
            {
                Utility.AddParameters("@teamtype", SqlDbType.Char, teamtype);
            }
            if (listtype != null)
            {
                Utility.AddParameters("@listtype", SqlDbType.Char, listtype);
            }

            // The cast matches ObjectEnum.DataSet. If ReturnObject hands back anything that is not
            // a DataSet, the cast throws InvalidCastException.
            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getticketslist]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Fetches one ticket. coid, boid and id are all sent unconditionally, so an id of 0 is
        /// passed through as 0 rather than omitted.
        /// </summary>
        public DataSet getticketdata(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
          
            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getticketdata]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Sends no company or branch ids, only the two optional keys. Both default to "", which
        /// passes the null checks, so a call with no arguments still sends two empty Char
        /// parameters.
        /// </summary>
        public DataSet printtemplate(string templateid = "", string machineid = "")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            if (templateid != null)
            {
                Utility.AddParameters("@templateid", SqlDbType.Char, templateid);
            }
            if (machineid != null)
            {
                Utility.AddParameters("@machineid", SqlDbType.Char, machineid);
            }

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_printtemplatedata]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Lists templates for the given coid and boid, with no paging or filters.
        /// </summary>
        public DataSet gettemplatelist(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_gettemplatelist]", Utility.ObjectEnum.DataSet);

        }



        /// <summary>
        /// machineid is always sent here, even when it is 0, unlike getmachinehistorydetail, which
        /// drops non-positive ids.
        /// </summary>
        public DataSet getmachinehistory(int coid, int boid, int machineid, string fromdate = "", string todate = "", string mttype = "")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@machineid", SqlDbType.Int, machineid);
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            // mttype is the one string filter in this file tested for both empty and null. The
            // default "" is therefore omitted here, while the Char filters in getticketslist are
            // sent when empty.
            if(mttype != "" && mttype != null)
            {
                Utility.AddParameters("@mttype", SqlDbType.Char, mttype);
            }
            

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getmachinehistory]", Utility.ObjectEnum.DataSet);

        }

        public DataSet getmachinehistorydetail(int coid, int boid, int machineid = 0, int mttype = 0, string fromdate = "", string todate = "", int deptid = 0)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (machineid > 0)
            {
                Utility.AddParameters("@machineid", SqlDbType.Int, machineid);
            }
            // mttype is an int in this method and is sent as SqlDbType.Int, while the other
            // methods pass it as a string.
            if (mttype > 0)
            {
                Utility.AddParameters("@mttype", SqlDbType.Int, mttype);
            }
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }
            if (deptid > 0)
            {
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
            } 

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getmachinehistorydetail]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Same parameter shape as getmoregister but calls a different report procedure. type and
        /// mttype are required positionally, yet passing null for either drops it from the call.
        /// </summary>
        public DataSet getmtregister(int coid, int boid, string type, string mttype, string fromdate = "", string todate = "")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            }
            if (mttype != null)
            {
                Utility.AddParameters("@mttype", SqlDbType.VarChar, mttype);
            }
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }



            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_report__mtregister]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Mirrors getmtregister parameter for parameter, so a change to the filter rules in one
        /// usually belongs in both.
        /// </summary>
        public DataSet getmoregister(int coid, int boid,string type,string mttype, string fromdate = "", string todate = "")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            }
            if (mttype != null)
            {
                Utility.AddParameters("@mttype", SqlDbType.VarChar, mttype);
            }
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_report__moregister]", Utility.ObjectEnum.DataSet);

        }

        public DataSet getpreventivemaintreport(int coid, int boid, int machineid,string fromdate = "", string todate = "",string type ="")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@machineid", SqlDbType.Int, machineid);
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }

            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            } 

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_report_preventivemaintenance]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Only coid and boid are required, and the date range is optional under the same
        /// length-over-three rule as the other methods.
        /// </summary>
        public DataSet getpreventivemaintlist(int coid, int boid, string fromdate="",string todate="")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getpreventivemaintlist]", Utility.ObjectEnum.DataSet);

        }

        public DataSet getmoprogressdata(int coid, int boid, int id=0)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (id > 0)
            {
                Utility.AddParameters("@id", SqlDbType.Int, id);
            }

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getmoprogressdata]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Same optional-id pattern as getmoprogressdata: id 0 or less sends just coid and boid.
        /// </summary>
        public DataSet gettemplatedata(int coid, int boid, int id=0)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();
          
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (id > 0)
            {
                Utility.AddParameters("@id", SqlDbType.Int, id);
            }
            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_gettemplatedata]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// Sends the financial-year id alongside coid and boid, all three unconditionally.
        /// </summary>
        public DataSet commonapiticket(int coid, int boid, int fyid)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
   
            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_commonapiticket]", Utility.ObjectEnum.DataSet);

        }


        public DataSet getmachinesListbycatgid(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@catgid", SqlDbType.Int, id);

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getmachinesListbycatgid]", Utility.ObjectEnum.DataSet);

        }

        public DataSet getemployeeListbydeptid(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@deptid", SqlDbType.Int, id);

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getemployeeListbydeptid]", Utility.ObjectEnum.DataSet);

        }

        /// <summary>
        /// All three ids are sent as given, with no check for zero or negative values.
        /// </summary>
        public DataSet getcustomermachinesbycustid(int coid, int boid, int custid)
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@custid", SqlDbType.Int, custid);

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getcustomermachinesbycustid]", Utility.ObjectEnum.DataSet);

        }

        public DataTable InsertUpdatedata(string Entrytype, string UserId,int coid ,int boid, DataTable headerarray)
        {
            // Any exception from building parameters or running the procedure leads to a rollback
            // of the inherited Transaction before being rethrown.
            try
            {
                Utility.Init_Hashtable();
                clsObject cls = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@header_tvp", SqlDbType.Structured, headerarray);
                
                return (DataTable)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_savemaintenanceticket]", Utility.ObjectEnum.DataTable);
            }
            catch(Exception ex )
            {
                DataMgr.RollBackTransation(Transaction);
                // A bare throw rethrows the same exception with its original stack trace, so
                // callers still see the failure after the rollback.
                throw;
            }
            finally
            {
                // finally runs on success as well, after the DataTable has been produced, so the
                // connection is released on both paths.
                DataMgr.ReleaseConnection(Connection);
            }

        }


        /// <summary>
        /// Unlike InsertUpdatedata, this method sends no coid or boid, only the statement type,
        /// user and one table-valued header.
        /// </summary>
        public DataTable InsertUpdateorderdata(string Entrytype, string UserId, DataTable headerarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cls = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@header_tvp", SqlDbType.Structured, headerarray);

                return (DataTable)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_savemaintenanceorder]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception ex)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }

        }



        /// <summary>
        /// Header, detail and parts-amount rows go to one procedure call as three table-valued
        /// parameters, so all three tables reach the procedure together.
        /// </summary>
        public DataTable savemoprogress(string Entrytype, string UserId, DataTable headerarray, DataTable detailarray, DataTable partsamtcalcarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cls = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@header_tvp", SqlDbType.Structured, headerarray);
                Utility.AddParameters("@detail_tvp", SqlDbType.Structured, detailarray);
                Utility.AddParameters("@partsamtcalc_tvp", SqlDbType.Structured, partsamtcalcarray);

                return (DataTable)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_savemoprogress]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception ex)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }

        }



        /// <summary>
        /// Same three-table pattern as savemoprogress: header, detail and machine-template rows are
        /// sent together in one call.
        /// </summary>
        public DataTable savetemplate(string Entrytype, string UserId, DataTable headerarray, DataTable detailarray, DataTable machinetemplatearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cls = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@header_tvp", SqlDbType.Structured, headerarray);
                Utility.AddParameters("@detail_tvp", SqlDbType.Structured, detailarray);
                Utility.AddParameters("@machinetemplate_tvp", SqlDbType.Structured, machinetemplatearray);

                return (DataTable)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_savetemplate]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception ex)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }

        }


        /// <summary>
        /// Sends no statement type, only the user and a single team table.
        /// </summary>
        public DataTable Savemoteam(string UserId, DataTable headerarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject cls = new clsObject();
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@team_tvp", SqlDbType.Structured, headerarray);

                // The result is returned as a DataTable, with rollback on failure and release in
                // finally as in the other table-valued saves.
                return (DataTable)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_Savemoteam]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception ex)
            {
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }

        }


        public DataTable InsertUpdateTicketinfo(string entrytype, string userid, string fileName, string fileinfo, string mtno,string coid, string boid, string fyid)
        {
         
            try
            {
                Utility.Init_Hashtable();
                clsObject cls = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@mtno", SqlDbType.BigInt, mtno);

                return (DataTable)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_saveticket_images]", Utility.ObjectEnum.DataTable);
            }
            catch (Exception ex)
            {
                throw;
            }

        }
        


        /// <summary>
        /// Paged like getticketslist, with PageNumber, PageSize, coid and boid always sent, but
        /// without the search and type filters. Only sort, sortorder and the optional date range
        /// are added.
        /// </summary>
        public DataSet getmachinearray(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string fromdate = "", string todate = "")
        {
            Utility.Init_Hashtable();
            clsObject cls = new clsObject();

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
            // Same date rule as elsewhere: "" or a string of three characters or fewer is skipped,
            // and null would throw on Length.
            if (fromdate.Length > 3)
            {
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
            }
            if (todate.Length > 3)
            {
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
            }

            return (DataSet)cls.ReturnObject(Utility.theParams, "[db_mt].[pr_getmachinearraytogenerateticket]", Utility.ObjectEnum.DataSet);

        }

    }


}
