/*
 * Wraps the HR training stored procedures in the db_hr schema for the business layer. Each public
 * method calls Utility.Init_Hashtable, adds its arguments as named, typed SQL parameters, then
 * passes Utility.theParams and a procedure name to a new clsObject; the ReturnObject result is
 * cast to a DataSet or DataTable and returned unchanged. Optional string filters are added only
 * when they are neither null nor empty, so a blank filter leaves that parameter out of the call.
 * DataTable arguments go as Structured, table-valued parameters. The save methods and the calendar
 * and report reads use try/catch/finally: on failure they roll back Transaction and rethrow, and
 * in every case they release Connection.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.HR
{
    /// <summary>
    /// Declares no fields of its own. Every method works through Utility, clsObject and DataMgr,
    /// plus the Transaction and Connection members used in the error and cleanup paths.
    /// </summary>
    public class Training : ProcessBase
    {
        /// <summary>
        /// Has an empty body, so constructing the class only runs the parameterless ProcessBase
        /// constructor.
        /// </summary>
        public Training()
        {
        }
        /// <summary>
        /// Sends the four integer ids to pr_commonapitraining and returns the whole DataSet, which
        /// may hold several result tables. The caller picks the table it needs by position or name.
        /// </summary>
        public DataSet GetCommonApi(int coid, int boid, int fyid, int userid)
        {
            // Each method calls this before its first AddParameters call. The parameters added
            // afterwards are read back through Utility.theParams when the procedure runs, so this
            // ordering has to be kept.
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            // The cast to DataSet follows from passing ObjectEnum.DataSet. If ReturnObject
            // returned some other non-null type, the cast would throw InvalidCastException; a null
            // result would pass through as null.
            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_commonapitraining]", Utility.ObjectEnum.DataSet);

            return dt;
        }


        public DataSet Gettraininglist(int PageNumber, int PageSize, string coid, string boid, string sort = "", string sortorder = "", string search = "", string fromdate = "", string todate = "", string status = "")
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            // coid and boid arrive here as strings but are tagged SqlDbType.Int, so callers should
            // pass numeric text.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // The check only rejects null and "". A whitespace-only string such as " " still
            // counts as set and is sent as @sort.
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }

            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }

            // The search text goes as VarChar, while sort and sortorder above go as Char.
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (fromdate != null && fromdate != "")
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null && todate != "")
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }
            if (status != null && status != "")
            {
                Utility.AddParameters("@status", SqlDbType.VarChar, status);
            }

            // The dates stay as VarChar strings here, so any parsing of fromdate and todate
            // happens on the database side, not in this method.
            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettraininglist]", Utility.ObjectEnum.DataSet);

            return dt;
        }

        /// <summary>
        /// Loads one training record by id within the given coid and boid. All three ids are always
        /// sent, including zero.
        /// </summary>
        public DataSet GettrainingData(int coid, int boid, int id)
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingData]", Utility.ObjectEnum.DataSet);

            return dt;
        }
        public DataTable InsertUpdatedata(string Entrytype, string UserId, DataTable trainingdataarray, DataTable allocateemparr, string reqarr)
        {
            try
            {
                // This setup sits inside the try, so a failure while building parameters also
                // reaches the rollback-and-rethrow path and the release in finally.
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // UserId is a string tagged as Int, so it has to hold an integer value.
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // Both DataTables go as Structured parameters, so their column layout has to match
                // the table types the procedure declares for @training_tvp and
                // @allocateemparr_tvp.
                Utility.AddParameters("@training_tvp", SqlDbType.Structured, trainingdataarray);
                Utility.AddParameters("@allocateemparr_tvp", SqlDbType.Structured, allocateemparr);
                // @reqarr is optional and is added only when reqarr is neither null nor empty. The
                // two table parameters above are always added, even when their tables are empty.
                if (reqarr!=null && reqarr!="")
                {
                    Utility.AddParameters("@reqarr", SqlDbType.VarChar, reqarr);
                }

                // Unlike the DataSet readers, this call asks for ObjectEnum.DataTable, so only a
                // single table comes back.
                DataTable dt = (DataTable)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savetrainingcalender]", Utility.ObjectEnum.DataTable);

                return dt;
            }
            catch (Exception)
            {
                // Rolls back Transaction first, and the bare throw then rethrows the same
                // exception with its original stack trace. The caller therefore still sees the
                // failure after the rollback.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs after a successful return and after the rethrow alike, so Connection is
                // released on both paths.
                DataMgr.ReleaseConnection(Connection);
            }
        }

        /// <summary>
        /// Sends only the recommended-employee table-valued parameter. There are no coid, boid or
        /// user parameters, so the rows themselves must carry whatever keys the procedure needs.
        /// </summary>
        public DataTable Saveallocatetrgemploye(DataTable allcempArray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                // This method uses the same parameter name, @trainingrecommendedemp_tvp, as
                // InsertUpdatetraininngreqdata, so both methods pass tables of the same shape.
                Utility.AddParameters("@trainingrecommendedemp_tvp", SqlDbType.Structured, allcempArray);

                DataTable dt = (DataTable)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_saveallocatetrgemploye]", Utility.ObjectEnum.DataTable);

                return dt;
            }
            catch (Exception)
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
        /// Has the same parameter set as GetCommonApi but calls pr_commonapitrainingrequests, which
        /// serves the training-request screens.
        /// </summary>
        public DataSet getcommontrainingrequests(int coid, int boid, int fyid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_commonapitrainingrequests]", Utility.ObjectEnum.DataSet);

            return dt;
        }


        /// <summary>
        /// Paged request list. Unlike Gettraininglist, it always sends fyid and has no date or
        /// status filters.
        /// </summary>
        public DataSet Gettrainingrequestlist(int PageNumber, int PageSize, string coid, string boid, string fyid, string sort = "", string sortorder = "", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            // The same string-as-Int rule applies to coid, boid and fyid. Each should be numeric
            // text.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }

            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }

            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingrequestlist]", Utility.ObjectEnum.DataSet);

            return dt;
        }

        /// <summary>
        /// Loads one training request. UserId is sent along with the ids, so the result may depend
        /// on which user asks.
        /// </summary>
        public DataSet GettrainingrequestsData(int coid, int boid, int fyid, string UserId, int id)
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // The parameter is named userid in the procedure but UserId here, and it is again a
            // string tagged as Int.
            Utility.AddParameters("@userid", SqlDbType.Int, UserId);
            Utility.AddParameters("@id", SqlDbType.Int, id);

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingrequestData]", Utility.ObjectEnum.DataSet);

            return dt;
        }

        /// <summary>
        /// Saves a training request and its recommended employees through pr_savetrainingrequests,
        /// and follows the same rollback and release pattern as InsertUpdatedata.
        /// </summary>
        public DataTable InsertUpdatetraininngreqdata(string Entrytype, string UserId, DataTable trainingreqdataarray, DataTable recommendedArray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // The request header table and the recommended-employee table go together in one
                // call, so the procedure receives both sets of rows at once.
                Utility.AddParameters("@trainingreq_tvp", SqlDbType.Structured, trainingreqdataarray);
                Utility.AddParameters("@trainingrecommendedemp_tvp", SqlDbType.Structured, recommendedArray);

                DataTable dt = (DataTable)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savetrainingrequests]", Utility.ObjectEnum.DataTable);

                return dt;
            }
            catch (Exception)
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
        /// Reads calendar data for a year. coid, boid, fyid and year are always sent, and the six
        /// filters only when given. This read still goes through the rollback and release path on
        /// failure.
        /// </summary>
        public DataSet GettrainingcalenderData(int coid, int boid, int fyid, int year, string fromDate = "", string toDate = "", string empid = "", string deptid = "", string statusid = "", string search = "")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                // year is sent as a plain integer, for example 2024, with no check on its range
                // here.
                Utility.AddParameters("@year", SqlDbType.Int, year);

                // Unlike the list methods, these dates are tagged SqlDbType.Date while still being
                // passed as strings, so they must be in a format that converts to a date.
                if (fromDate != null && fromDate != "")
                {
                    Utility.AddParameters("@fromDate", SqlDbType.Date, fromDate);
                }
                if (toDate != null && toDate != "")
                {
                    Utility.AddParameters("@toDate", SqlDbType.Date, toDate);
                }
                // empid, deptid and statusid are strings sent as VarChar, not Int, so the
                // procedure receives them as text.
                if (empid != null && empid != "")
                {
                    Utility.AddParameters("@empid", SqlDbType.VarChar, empid);
                }
                if (deptid != null && deptid != "")
                {
                    Utility.AddParameters("@deptid", SqlDbType.VarChar, deptid);
                }
                if (statusid != null && statusid != "")
                {
                    Utility.AddParameters("@statusid", SqlDbType.VarChar, statusid);
                }
                if (search != null && search != "")
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }

                // The full DataSet is returned, so several result tables may come back from one
                // calendar query.
                DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingcalenderData]", Utility.ObjectEnum.DataSet);

                return dt;
            }
            catch (Exception)
            {
                // Also runs for this read, so a failed calendar query rolls back Transaction just
                // as the saves do.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(Connection);
            }
        }

        public DataSet Gettrainingfeedbacklist(int PageNumber, int PageSize, string coid, string boid, string fyid, string trgtype = "", string sort = "", string sortorder = "", string search = "", string fromdate="", string todate="")
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // trgtype is sent only when non-empty. Calling with the default "" therefore omits
            // @trgtype entirely.
            if (trgtype != null && trgtype != "")
            {
                Utility.AddParameters("@trgtype", SqlDbType.Char, trgtype);
            }

            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }

            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }

            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (fromdate != null && fromdate != "")
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null && todate != "")
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingfeedbacklist]", Utility.ObjectEnum.DataSet);

            return dt;
        }

        public DataSet GettrainingfeedbackData(int coid, int boid, int id, string trainingtype = "")
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            // Applies the same null-or-empty rule as the other filters, so the default "" adds
            // nothing.
            if(trainingtype!=null && trainingtype!="")
            {
                Utility.AddParameters("@trgtype", SqlDbType.Char, trainingtype);
            }

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingfeedback]", Utility.ObjectEnum.DataSet);

            return dt;
        }
        /// <summary>
        /// Saves a feedback header table and its detail table in one call to
        /// pr_savetrainingfeedback, returning the procedure's single result table.
        /// </summary>
        public DataTable savetrainingfeedback(string Entrytype, string UserId, DataTable trainingdataarray, DataTable detailarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // The header and detail tables are separate table-valued parameters, so their rows
                // reach the procedure in one execution.
                Utility.AddParameters("@trgfeedback_tvp", SqlDbType.Structured, trainingdataarray);
                Utility.AddParameters("@trgfeedbackdtl_tvp", SqlDbType.Structured, detailarray);

                DataTable dt = (DataTable)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savetrainingfeedback]", Utility.ObjectEnum.DataTable);

                return dt;
            }
            catch (Exception)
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
        /// Paged attendance list, with the same optional sort, search and date filters as
        /// Gettraininglist, plus a required fyid.
        /// </summary>
        public DataSet Gettrainingattendancelist(int PageNumber, int PageSize, string coid, string boid, string fyid, string sort = "", string sortorder = "", string search = "", string fromdate = "", string todate = "")
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);

            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }

            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }

            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            if (fromdate != null && fromdate != "")
            {
                Utility.AddParameters("@fromdate", SqlDbType.VarChar, fromdate);
            }
            if (todate != null && todate != "")
            {
                Utility.AddParameters("@todate", SqlDbType.VarChar, todate);
            }

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingattendancelist]", Utility.ObjectEnum.DataSet);

            return dt;
        }
        public DataSet GettrainingattendanceData(int coid, int boid, int id=0, int trainingid=0)
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);

            // Only a positive id is sent. Zero or a negative value leaves @id out of the call.
            if (id > 0)
            {
                Utility.AddParameters("@id", SqlDbType.Int, id);
            }

            // trainingid goes out under the name @trgtype as an Int, and only when it is greater
            // than zero.
            if (trainingid>0)
            {
                Utility.AddParameters("@trgtype", SqlDbType.Int,trainingid);
            }

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingattendance]", Utility.ObjectEnum.DataSet);

            return dt;
        }
        /// <summary>
        /// Saves attendance as a header table and a detail table through pr_savetrainingattendance,
        /// with the same rollback-on-failure and release-in-finally handling.
        /// </summary>
        public DataTable savetrainingattendance(string Entrytype, string UserId, DataTable traininghdrdataarray, DataTable trainingdtldataarray)
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                // The column layouts of both DataTables have to match the table types the
                // procedure expects for these parameter names.
                Utility.AddParameters("@trghdrattendance_tvp", SqlDbType.Structured, traininghdrdataarray);
                Utility.AddParameters("@trgdtlattendance_tvp", SqlDbType.Structured, trainingdtldataarray);

                DataTable dt = (DataTable)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savetrainingattendance]", Utility.ObjectEnum.DataTable);

                return dt;
            }
            catch (Exception)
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
        /// Paged list for pr_getattendedornominatedtraining. fyid is required, while trgtype, sort,
        /// sortorder and search are each optional.
        /// </summary>
        public DataSet Getattendedandnominatedtraininglist(int PageNumber, int PageSize, string coid, string boid, string fyid,string trgtype = "", string sort = "", string sortorder = "", string search = "")
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            // trgtype is sent as Char. This matches the feedback list, not the Int value that
            // GettrainingattendanceData sends under the same name.
            if (trgtype != null && trgtype != "")
            {
                Utility.AddParameters("@trgtype", SqlDbType.Char, trgtype);
            }

            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.Char, sort);
            }

            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.Char, sortorder);
            }

            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getattendedornominatedtraining]", Utility.ObjectEnum.DataSet);

            return dt;
        }

        public DataSet CheckTrainingrecordexists(int trgid)
        {
            Utility.Init_Hashtable();
            clsObject clsObject = new clsObject();

            Utility.AddParameters("@trgid", SqlDbType.Int, trgid);

            DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_checktrainingrecordexists]", Utility.ObjectEnum.DataSet);

            return dt;
        }

        /// <summary>
        /// Builds report data. Every id, including reportid, arrives as a string. year is an int,
        /// and seven optional filters are added only when set.
        /// </summary>
        public DataSet Gettrainingreportdata(string coid, string boid, string fyid, string userid, string reportid, int year, string fromDate = "", string toDate = "", string empid = "", string deptid = "",string trgid="", string statusid = "", string trgtype = "")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject clsObject = new clsObject();

                // These six parameters are always sent. Each string among them is tagged as Int,
                // so each must hold numeric text.
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // reportid is passed through to the procedure as is; nothing here branches on its
                // value.
                Utility.AddParameters("@reportid", SqlDbType.Int, reportid);
                Utility.AddParameters("@year", SqlDbType.Int, year);

                if (fromDate != null && fromDate != "")
                {
                    Utility.AddParameters("@fromDate", SqlDbType.Date, fromDate);
                }
                if (toDate != null && toDate != "")
                {
                    Utility.AddParameters("@toDate", SqlDbType.Date, toDate);
                }
                // In this method empid, deptid, trgid and statusid go as NVarChar, whereas the
                // calendar method sends empid, deptid and statusid as VarChar.
                if (empid != null && empid != "")
                {
                    Utility.AddParameters("@empid", SqlDbType.NVarChar, empid);
                }
                if (deptid != null && deptid != "")
                {
                    Utility.AddParameters("@deptid", SqlDbType.NVarChar, deptid);
                }

                if (trgid != null && trgid != "")
                {
                    Utility.AddParameters("@trgid", SqlDbType.NVarChar, trgid);
                }
                if (statusid != null && statusid != "")
                {
                    Utility.AddParameters("@statusid", SqlDbType.NVarChar, statusid);
                }
                // trgtype is the only Char filter here, following the same Char typing as the list
                // methods.
                if (trgtype != null && trgtype != "")
                {
                    Utility.AddParameters("@trgtype", SqlDbType.Char, trgtype);
                }

                DataSet dt = (DataSet)clsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettrainingreportdata]", Utility.ObjectEnum.DataSet);

                return dt;
            }
            catch (Exception)
            {
                // A failed report query rolls back Transaction and rethrows the original exception
                // to the caller.
                DataMgr.RollBackTransation(Transaction);
                throw;
            }
            finally
            {
                // Runs whether the report query succeeds or fails, releasing Connection on both
                // paths.
                DataMgr.ReleaseConnection(Connection);
            }
        }
    }
}
