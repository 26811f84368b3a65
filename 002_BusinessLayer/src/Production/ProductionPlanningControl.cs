/*
 * Runs stored procedures in the db_ppc schema that feed the production planning screens: lookup
 * data, model masters, workstation calendars and priorities, job cards, job process templates,
 * progress updates, file records and reports. Every method follows one pattern. It calls
 * Utility.Init_Hashtable, adds typed parameters with Utility.AddParameters, then passes
 * Utility.theParams, a procedure name and an ObjectEnum to a new clsObject's ReturnObject, and
 * casts the result to a DataSet or DataTable. The parameter set lives on the Utility type, not on
 * the instance, so it is shared by every caller, and the reset, add and execute steps have to run
 * in that order without another build in between. Several save methods send DataTables as
 * table-valued parameters, log failures through Utility.SaveErrorMsg and then rethrow.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;


namespace GalsaTo.BusinessLayer.Production
{
    /// <summary>
    /// Derives from ProcessBase, which supplies the Connection and Transaction members. Only
    /// getjobsummarylistforjcn, getppcregisterdata and getavailableslots use them, in their catch
    /// or finally blocks.
    /// </summary>
    public class ProductionPlanningControl : GalsaTo.DataAccess.ProcessBase
    {
        public ProductionPlanningControl()
        {


        }

        /// <summary>
        /// Returns the result sets of pr_commonapippc for one coid and boid as a single DataSet.
        /// Both values are always sent, zero included.
        /// </summary>
        public DataSet getcommonapippc(int coid, int boid)
        {

            // Init_Hashtable comes before any AddParameters call because theParams is held on
            // Utility and shared, not owned by this instance.
            Utility.Init_Hashtable();
            // A new clsObject is made per call, so nothing from an earlier call is kept on this
            // side apart from the shared parameter set.
            clsObject theData = new clsObject();            

            //Add parameters

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            // The cast to DataSet relies on ReturnObject returning that type for
            // ObjectEnum.DataSet. A result of any other type would make the cast throw
            // InvalidCastException.
            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_commonapippc]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends the caller's querytxt as one NVarChar parameter, so its text keeps Unicode
        /// characters. What the text must contain is settled between the caller and
        /// pr_getdropdownlistdata.
        /// </summary>
        public DataSet getdropdownlistdata(string querytxt)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@querytxt", SqlDbType.NVarChar, querytxt);

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getdropdownlistdata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Takes the same coid and boid pair as getcommonapippc but calls
        /// pr_workorderwise_ppcstages.
        /// </summary>
        public DataSet getwowiseppccstages(int coid, int boid)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_workorderwise_ppcstages]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getwoitemwiseppcstages_data_new(int coid, int boid, int woid = 0, int itemid = 0)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@woid", SqlDbType.Int, woid);
            Utility.AddParameters("@itemid", SqlDbType.Int, itemid);

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_workorderwise_ppcstages_new]", Utility.ObjectEnum.DataSet);
        }


        public DataSet getppcmodelmasterlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // This is a null check, not an empty check, so an empty sort string is still passed
            // through as ''.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            // Search defaults to "", which is not null, so a caller that leaves it out still sends
            // @search = ''. Only an explicit null drops the parameter.
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getppcmodelmasterlist]", Utility.ObjectEnum.DataSet);
        }


        public DataTable saveppcmodelmaster(String Entrytype, string UserId, DataTable hdrarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // UserId is a string but is declared Int here, so it has to hold a whole number
                // for the parameter to bind.
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // SqlDbType.Structured sends the DataTable as a table-valued parameter. Its column
                // order and types must match the table type that the procedure declares for
                // @model_tvp.
                Utility.AddParameters("@model_tvp", SqlDbType.Structured, hdrarray);

                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_save_ppcmodel]", Utility.ObjectEnum.DataTable); ;

            }
            catch (Exception ex)
            {
                // The message is logged with a label and UserId. The bare throw then rethrows the
                // same exception with its stack trace intact, so callers still see the failure.
                Utility.SaveErrorMsg(ex.Message, "saveppcjobcard", UserId);
                throw;
            }

        }


        /// <summary>
        /// All four values are always sent. Workstnid defaults to 0 and, unlike the
        /// greater-than-zero filters elsewhere, is passed even at that value.
        /// </summary>
        public DataSet getcommonapiworkstationcalendar(int coid, int boid, int year, int workstnid=0)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@year", SqlDbType.Int, year);
            Utility.AddParameters("@workstnid", SqlDbType.Int, workstnid);            

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_commonapi_worksation_calender]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends the header rows and the weekly rest rows as two table-valued parameters in one
        /// call, so pr_save_workstationcalendar receives both sets together.
        /// </summary>
        public DataTable saveppcworkstationcalendar(string UserId, DataTable hdrarray, DataTable weekrestarray, string isreschedule)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@weekrestarray", SqlDbType.Structured, weekrestarray);
                // isreschedule arrives as a string but is declared Int, so callers pass numeric
                // text such as "1".
                Utility.AddParameters("@isreschedule", SqlDbType.Int, isreschedule);

                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_save_workstationcalendar]" , Utility.ObjectEnum.DataTable); ;

            }
            catch (Exception ex)
            {
                // Logs under this method's name with UserId before rethrowing.
                Utility.SaveErrorMsg(ex.Message, "saveppcworkstationcalendar", UserId);
                throw;
            }

        }

        public DataSet getjobsummarylistforjcn(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, int deptid, string search,int statusid = 0, int prdntypeid = 0, int engineerid = 0, string fromdate = "", string todate = "")
        {
            try{
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();
                        
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                // Deptid has no default and is always sent, zero included.
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);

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
                // A value of 0 works as "no filter" because the parameter is not added at all.
                if (statusid > 0)
                {
                    Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                }
                if (prdntypeid > 0)
                {
                    Utility.AddParameters("@prdntypeid", SqlDbType.Int, prdntypeid);
                }
                if (engineerid > 0)
                {
                    Utility.AddParameters("@engineerid", SqlDbType.Int, engineerid);
                }
                // Fromdate and todate go as VarChar text here, unlike getppcregisterdata and
                // getavailableslots, which declare their dates as Date.
                if (fromdate != null)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjobsummarylistforjcn]", Utility.ObjectEnum.DataSet);
                
                
            }
            catch (Exception)
            {
                // On any failure, DataMgr.RollBackTransation is called with the inherited
                // Transaction before the exception is rethrown. The finally block then calls
                // DataMgr.ReleaseConnection on the inherited Connection, whether the call
                // succeeded or failed.
                DataMgr.RollBackTransation(this.Transaction);
                throw;
            }
            finally { DataMgr.ReleaseConnection(this.Connection); }
        }

        /// <summary>
        /// Jcnid arrives as a string but is declared BigInt, so it must hold integer text.
        /// </summary>
        public DataSet Getjobstatusdataforjcn(int coid, int boid, string jcnid)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);            
            Utility.AddParameters("@jcnid", SqlDbType.BigInt, jcnid);

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjobstatusforjcn]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends the new statusid and wostatusid, both strings declared Int, together with the
        /// stage rows as a table-valued parameter, and returns the procedure's rows.
        /// </summary>
        public DataTable updatejobprogressstatus(string UserId, string statusid,  string wostatusid , string reason, DataTable stagearray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                Utility.AddParameters("@wostatusid", SqlDbType.Int, wostatusid);
                 // Reason is optional: when it is null, @reason is left out of the call entirely
                 // rather than sent as an empty string.
                 if (reason != null)
                {
                    Utility.AddParameters("@reason", SqlDbType.VarChar, reason);
                }
                Utility.AddParameters("@stagearray", SqlDbType.Structured, stagearray);

                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_updatejobprogressstatus]", Utility.ObjectEnum.DataTable); ;

            }
            catch (Exception ex)
            {
                // Logs the error with a label and UserId, then rethrows.
                Utility.SaveErrorMsg(ex.Message, "Savejobprocesstemplate", UserId);
                throw;
            }

        }

        /// <summary>
        /// Takes the same coid and boid pair as getcommonapippc but calls pr_jcncommonapippc.
        /// </summary>
        public DataSet getcommonapijcnppc(int coid, int boid)
        {

            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_jcncommonapippc]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Follows the same paging and null-filter rules as getppcmodelmasterlist, plus deptid,
        /// which defaults to 0 and is always sent.
        /// </summary>
        public DataSet getppcjobcardlist(int PageNumber, int PageSize, string sort,
          string sortorder, int coid, int boid, string search = "", int deptid = 0)
        {

            Utility.Init_Hashtable();
            clsObject theData = new clsObject();
            //Add parameters 

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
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

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjobcardlist]", Utility.ObjectEnum.DataSet);


        }

        /// <summary>
        /// Returns the result sets of pr_getjobcarddata for one jcnid, which is bound as Int.
        /// </summary>
        public DataSet getppcjobcarddata(int coid, int boid, int jcnid)
        {

            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@jcnid", SqlDbType.Int, jcnid);



            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjobcarddata]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Sends five DataTables as table-valued parameters in one procedure call: header, detail,
        /// stage, param and additional-param rows. Each table's columns must match its database
        /// table type.
        /// </summary>
        public DataTable saveppcjobcard(string Entrytype, string UserId, DataTable hdrarray, DataTable dtlarray, DataTable stagearray,
           DataTable paramarray, DataTable addparameters)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtlarray", SqlDbType.Structured, dtlarray);
                Utility.AddParameters("@stagearray", SqlDbType.Structured, stagearray);
                Utility.AddParameters("@paramarray", SqlDbType.Structured, paramarray);
                // The addparameters argument is bound under the name @additionalparamarray.
                Utility.AddParameters("@additionalparamarray", SqlDbType.Structured, addparameters);                
                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_savejobcard]", Utility.ObjectEnum.DataTable); ;

            }
            catch (Exception ex)
            {
                // Logs the error with a label and UserId before rethrowing, so the caller still
                // receives the exception.
                Utility.SaveErrorMsg(ex.Message, "saveppcjobcard", UserId);
                throw;
            }

        }

        /// <summary>
        /// Saves a file record. Every identifier here, including userid, Id and documenttypeid, is
        /// declared VarChar, so the strings are sent as text with no numeric conversion on this
        /// side. Doc_data goes as a table-valued parameter.
        /// </summary>
        public DataTable InsertUpdatejcnfileinfo(string entrytype, string userid, string fileName, string fileinfo, string Id, string remarks, string tablename, string documenttypeid, DataTable doc_data)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();


                Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
                Utility.AddParameters("@userid", SqlDbType.VarChar, userid);
                Utility.AddParameters("@filename", SqlDbType.VarChar, fileName);
                Utility.AddParameters("@ImageInfo", SqlDbType.VarChar, fileinfo);
                // A null remarks becomes "", so @remarks is always present. This differs from the
                // list methods, which drop a null parameter.
                if (remarks == null)
                {
                    remarks = "";
                }
                Utility.AddParameters("@remarks", SqlDbType.VarChar, remarks);
                Utility.AddParameters("@tablename", SqlDbType.VarChar, tablename);
                Utility.AddParameters("@id", SqlDbType.VarChar, Id);
                Utility.AddParameters("@documenttypeid", SqlDbType.VarChar, documenttypeid);
                Utility.AddParameters("@documentarray", SqlDbType.Structured, doc_data);


                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_savejcnuploadfileinfo]", Utility.ObjectEnum.DataTable);
            }

            catch (Exception)
            {

                // Failures are rethrown without the SaveErrorMsg logging that saveppcjobcard does.
                throw;
            }
        }

        /// <summary>
        /// Sends the five ids to transferitemtostore and returns its rows. Jcnid is an int here and
        /// is declared BigInt, a widening that loses nothing.
        /// </summary>
        public DataTable Updatetransferitem(int coid, int boid, int userid, int wostatusid, int jcnid)
        {
            try
            {

                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                //Add parameters
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);                
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@wostatusid", SqlDbType.Int, wostatusid);
                Utility.AddParameters("@jcnid", SqlDbType.BigInt, jcnid);

                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[transferitemtostore]", Utility.ObjectEnum.DataTable);

            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the result of pr_getjcnstartenddate for one jcnid, bound as BigInt.
        /// </summary>
        public DataSet getjcnstartenddate(int coid, int boid, int jcnid)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@jcnid", SqlDbType.BigInt, jcnid);
            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjcnstartenddate]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getcustomerandwo(int coid, int boid, int jcnid)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@deptid", SqlDbType.BigInt, jcnid);
            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getcustomersandwo]", Utility.ObjectEnum.DataSet);
        }

        public DataSet getwoitems(int coid, int boid, int jcnid, int woid)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@deptid", SqlDbType.BigInt, jcnid);
            Utility.AddParameters("@woid", SqlDbType.BigInt, woid);
            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getworkorderitems]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Every argument is a string, but each one is declared Int or BigInt, so callers must pass
        /// numeric text.
        /// </summary>
        public DataSet getworkstationitems(string coid, string boid,string userid,string wkstnid,string jcnid)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters            
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@wkstnid", SqlDbType.BigInt, wkstnid);
            Utility.AddParameters("@jcnid", SqlDbType.BigInt, jcnid);
            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getworstationitems]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Writes the priority header and detail rows in one call through two table-valued
        /// parameters. There is no try block, so a failure reaches the caller directly without
        /// being logged.
        /// </summary>
        public DataTable insertupdatepriority(string coid, string boid,string userid,
                                              DataTable hdrpriority_data, DataTable dtlpriority_data)
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters   
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@hdrprioritydata", SqlDbType.Structured, hdrpriority_data);
            Utility.AddParameters("@dtlprioritydata", SqlDbType.Structured, dtlpriority_data);


            return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_insertupdatewkstnpriority]", Utility.ObjectEnum.DataTable); ;
        }


        /// <summary>
        /// Follows the same paging rules as getppcmodelmasterlist: sort, sortorder and search are
        /// sent only when not null, and the default search is ''.
        /// </summary>
        public DataSet getjobprocesstemplatelist(int PageNumber, int PageSize, string sort,
            string sortorder, int coid, int boid, string search = "")
        {
            Utility.Init_Hashtable();
            clsObject theData = new clsObject();
            //Add parameters 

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

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjobprocesstemplatelist]", Utility.ObjectEnum.DataSet);


        }

        /// <summary>
        /// Templateid is sent as Int, while the int woid and itemid are declared VarChar. A woid of
        /// 12, for example, reaches the procedure as the text '12'.
        /// </summary>
        public DataSet Getjobprocesstemplatedata(int coid, int boid, int templateid, string type, int woid,int itemid)
        {

            Utility.Init_Hashtable();
            clsObject theData = new clsObject();

            //Add parameters

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@templateid", SqlDbType.Int, templateid);
            Utility.AddParameters("@type", SqlDbType.VarChar, type);
            Utility.AddParameters("@woid", SqlDbType.VarChar, woid);
            Utility.AddParameters("@itemid", SqlDbType.VarChar, itemid);
            

            return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjobprocesstemplatedata]", Utility.ObjectEnum.DataSet);
        }

        public DataTable Savejobprocesstemplate(String Entrytype, string UserId, DataTable hdrarray, DataTable dtlarray, DataTable stagearray,
            DataTable paramarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@hdrarray", SqlDbType.Structured, hdrarray);
                Utility.AddParameters("@dtlarray", SqlDbType.Structured, dtlarray);
                Utility.AddParameters("@stagearray", SqlDbType.Structured, stagearray);
                Utility.AddParameters("@paramarray", SqlDbType.Structured, paramarray);


                return (DataTable)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_savejobprocesstemplate]", Utility.ObjectEnum.DataTable); ;

            }
            catch (Exception ex)
            {
                // Logs under this method's name with UserId before rethrowing.
                Utility.SaveErrorMsg(ex.Message, "Savejobprocesstemplate", UserId);
                throw;
            }

        }

        public DataSet getppcreportsforjcn(int PageNumber, int PageSize, string sort,
               string sortorder, int coid, int boid,string search = "" ,int statusid=0,int stageid=0,string fromdate="",string todate="")
        {
            try
            {

                Utility.Init_Hashtable();
                clsObject theData = new clsObject();
                //Add parameters 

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
                if (statusid > 0)
                {
                    Utility.AddParameters("@statusid", SqlDbType.Int, statusid);
                }
                if (stageid > 0)
                {
                    Utility.AddParameters("@stageid", SqlDbType.Int, stageid);
                }
                if (fromdate != null)
                {
                    Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
                }
                if (todate != null)
                {
                    Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
                }

                return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getjcnwiseppcreport]", Utility.ObjectEnum.DataSet);

            }
            catch (Exception)
            {
                
                throw;
            }
        
        }

        /// <summary>
        /// Sends every parameter on each call, with no conditional filters. The reportid,
        /// workstnid, engrid and deptid strings default to "0" and are declared Int. Itemid and
        /// woid default to null.
        /// </summary>
        public DataSet getppcregisterdata(int coid, int boid, int fyid, int userid, string fromdate, string todate, 
                                         string reportid = "0", string workstnid = "0", string engrid = "0",
                                         string deptid="0",string itemid = null, string woid = null)
        {
            try{
                
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();
           
                //Add parameters 
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // Fromdate and todate are declared Date, so the strings must be in a form that
                // converts to a date.
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                Utility.AddParameters("@todate", SqlDbType.Date, todate);
                Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
                Utility.AddParameters("@workstnid", SqlDbType.Int, workstnid);
                Utility.AddParameters("@engrid", SqlDbType.Int, engrid);
                Utility.AddParameters("@deptid", SqlDbType.Int, deptid);
                Utility.AddParameters("@itemid", SqlDbType.Int, itemid);
                Utility.AddParameters("@woid", SqlDbType.Int, woid);

                // The finally block releases the inherited Connection after both success and
                // failure.
                return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[reports_getppcregisterdata]", Utility.ObjectEnum.DataSet);           
            }
            catch (Exception)
            {
                throw;
            }
            finally { DataMgr.ReleaseConnection(this.Connection); }

        }

        /// <summary>
        /// Asks pr_getworkstationavailableslot_new for one workstation's slots between two
        /// Date-typed bounds. The finally block releases the inherited Connection whatever the
        /// outcome.
        /// </summary>
        public DataSet getavailableslots(int coid, int boid, int workstnid ,string fromdate , string todate)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@workstnid", SqlDbType.Int, workstnid);
                Utility.AddParameters("@fromdate", SqlDbType.Date, fromdate);
                Utility.AddParameters("@todate", SqlDbType.Date, todate);

                return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_getworkstationavailableslot_new]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }
            finally { DataMgr.ReleaseConnection(this.Connection); }

        }

        /// <summary>
        /// Startdate is declared DateTime, so any time part in the string is kept. This differs
        /// from the Date bounds in getavailableslots, which hold only the day.
        /// </summary>
        public DataSet getwrkstnavailabledata(int workstnid,string startdate, int coid, int boid, string accesstoken="")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject theData = new clsObject();

                Utility.AddParameters("@workstnid", SqlDbType.Int, workstnid);
                // The string startdate must convert to a DateTime for the parameter to bind.
                Utility.AddParameters("@startdate", SqlDbType.DateTime, startdate);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                

                return (DataSet)theData.ReturnObject(Utility.theParams, "[db_ppc].[pr_calc_workstation_available]", Utility.ObjectEnum.DataSet);
            }
            catch (Exception)
            {
                throw;
            }

        }

    }
}
