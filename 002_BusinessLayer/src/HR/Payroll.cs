/*
 * Wraps stored procedures of the payroll database schema as methods of a ProcessBase subclass, one
 * procedure per method. Every method repeats one sequence: Utility.Init_Hashtable, then named and
 * typed parameters through Utility.AddParameters, then a fresh clsObject whose ReturnObject takes
 * Utility.theParams and a procedure name, with the result cast to DataSet or DataTable. Reads
 * cover paged lists with sort and search, master and grade data, pay details, payslips, arrears,
 * bonus and export data; saves send rows as table-valued parameters, usually with a statement
 * type. Optional filters are added only when set, so an omitted one never reaches the procedure.
 * Most methods also roll back base.Transaction on error, rethrow, and release base.Connection in a
 * finally block.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.HR
{
    /// <summary>
    /// Payroll declares no fields. Each method builds its parameters in Utility's static store,
    /// reached through the type name, so that store is shared by every Payroll instance. Cleanup
    /// relies on the Transaction and Connection members inherited from ProcessBase.
    /// </summary>
    public class Payroll : ProcessBase
    {
        /// <summary>
        /// Does no setup, so a new instance can call any method at once. Everything the methods use
        /// comes from ProcessBase and the static Utility members.
        /// </summary>
        public Payroll()
        {

        }
        /// <summary>
        /// Getting comman api common for payrol
        /// </summary>
        /// <param name="coid">Company Id.</param>
        /// <param name="boid">Branch Id.</param>
        /// <param name="fyid">Finicial year</param>
        /// <param name="userid">User Id.</param>
        /// <returns></returns>

        public System.Data.DataSet GetCommonApiPy(int coid, int boid, int fyid, int userid)
        {
            // Every method calls Init_Hashtable before its first AddParameters. The parameters
            // added after it are the set that Utility.theParams hands to ReturnObject at the end.
            Utility.Init_Hashtable();
            // A new clsObject is made in each call. It serves only the single ReturnObject call at
            // the end of the method.
            clsObject ClsObject = new clsObject();

            // The plain form of the pattern: all four ids are sent as Int with no optional checks,
            // so each reaches the procedure whatever its value, zero included.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // ReturnObject receives the parameter store, the schema-qualified procedure name and
            // the kind of object wanted. The DataSet cast matches ObjectEnum.DataSet; a result of
            // another type would throw InvalidCastException here. With no try block, exceptions
            // reach the caller with no rollback or ReleaseConnection call from this method.
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getcommanapi_py]",
                                                 Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Getting payroll detail list
        /// </summary>
        /// <param name="PageNumber">index no</param>
        /// <param name="PageSize">page size</param>
        /// <param name="sort">sort by field</param>
        /// <param name="sortorder">orderby sorting</param>
        /// <param name="coid">Provide co id</param>
        /// <param name="boid">Provide boid</param>
        /// <param name="search">search data default is null</param>
        /// <param name="catgid">category id</param>
        /// <returns></returns>
        public System.Data.DataSet getPydetails(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, int catgid, string search = "")
        {
            // A paged list. PageNumber and PageSize are always sent; sort, sortorder and search
            // are sent only when non-empty.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            // coid and boid arrive as strings but are declared Int. This method does no checking
            // or parsing of that text before handing it to AddParameters.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // Both null and "" count as no sort. For example, sort = "" adds no @sort, so the
            // procedure runs without it, while any non-empty text adds @sort.
            if (sort != null && sort != "")
            {
                // sort and sortorder go as NVarChar and search goes as VarChar. Every method in
                // the class keeps this split.
                Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
            }
            // catgid is always sent, even as 0, unlike the string filters around it. There is no >
            // 0 test here of the kind some later methods use.
            Utility.AddParameters("@catgid", SqlDbType.Int, catgid);
            // search defaults to "", which this test treats like null. A caller that omits it
            // therefore sends no @search.
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getPylist]",
                                                   Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Save/update/delete payroll header detail 
        /// </summary>
        /// <param name="Entrytype">NEW/MODIFY/DELETE</param>
        /// <returns></returns>
        public DataTable SavePY(string Entrytype, System.Data.DataTable headerArray)
        {

            // The try covers both parameter building and the procedure call. A failure at any step
            // reaches the catch, and the finally runs on every path.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                // Entrytype is passed unchecked as @statementtype. The procedure alone decides
                // what each value does.
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // Structured sends the whole DataTable as one table-valued parameter. Its columns
                // must line up with the table type that the procedure declares for @hdrtvp.
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerArray);
                // Cast to DataTable because ObjectEnum.DataTable was requested. The value reaches
                // the caller only after the finally block has run.
                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savepy]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                // On any exception, the transaction inherited from ProcessBase is rolled back
                // before the exception leaves the method.
                DataMgr.RollBackTransation(base.Transaction);
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
            finally
            {
                // Runs on success and failure alike, after the return value has been computed. The
                // inherited connection is therefore handed back on every path out of the method.
                DataMgr.ReleaseConnection(base.Connection);
            }
        }


        /// <summary>
        /// Getting Paydetail header list
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="search"></param>
        /// <param name="catgid"></param>
        /// <param name="gradeid"></param>
        /// <param name="gradecatgid"></param>
        /// <returns></returns>
        public System.Data.DataSet getheadwisePydetails(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string search, int catgid, int gradeid, int gradecatgid)
        {
            // Same paged pattern as getPydetails, plus grade and grade-category filters. Here
            // search has no default and sits before catgid in the signature, so callers must
            // supply it positionally.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
            }
            // An empty search and a null search are treated alike and send nothing.
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            // catgid, gradeid and gradecatgid are always sent, zero included. Only the three
            // string filters are optional in this method.
            Utility.AddParameters("@catgid", SqlDbType.Int, catgid);
            Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
            Utility.AddParameters("@gradecatgid", SqlDbType.Int, gradecatgid);
            // No try block surrounds this call. Exceptions pass to the caller without a rollback
            // or ReleaseConnection call here.
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getheadwisePylist]",
                                                   Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Save Headwiseemployee grade 
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="headerArray"></param>
        /// <returns></returns>
        public DataTable SaveheadwisegradePY(string Entrytype, System.Data.DataTable headerArray)
        {

            // Same save pattern as SavePY with another procedure: a statement type plus header
            // rows as a table-valued parameter, rollback on failure, and connection release on
            // every path.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // headerArray must match the table type that this procedure declares for @hdrtvp.
                // That type need not be the one SavePY's procedure expects.
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerArray);
                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_saveheadwisegradePY]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                // Rolls back the inherited transaction before rethrowing, as in SavePY.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Deleting payrol detail
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataSet deletepy(int coid, int boid, int fyid, int userid, int id)
        {
            // The procedure called is the activate/deactivate one for the payroll master header.
            // The record is picked by id within the company, branch and financial year given.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // All five values are always sent, so id = 0 reaches the procedure as 0 rather than
            // being left out.
            Utility.AddParameters("@id", SqlDbType.Int, id);
            // No try block: a failure here gets no RollBackTransation or ReleaseConnection call
            // from this method.
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_activedeactpymsthead]",
                                                 Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// deactivating grade wise head payroll
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataSet deactivategradewisehead(int coid, int boid, int fyid, int userid, int id)
        {
            // Same five-parameter shape as deletepy, aimed at the grade-wise head procedure. With
            // no try block, errors pass straight to the caller.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_deactivategradewisehead]",
                                                 Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Getting data of payrol per gradewise
        /// </summary>
        /// <param name="coid">company id</param>
        /// <param name="boid">branch id</param>
        /// <param name="fyid">finicial year id</param>
        /// <param name="gradeid">gradeid</param>
        /// <returns></returns>
        public System.Data.DataSet GetPayrolldataperGrade(int coid, int boid, int fyid, int gradeid)
        {
            // Fetches data for one grade in one company, branch and financial year. gradeid is
            // always sent, so 0 goes through as 0, unlike methods that test gradeid > 0.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getPayrolldataperGrade]",
                                                 Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// for getting pr payroll mater details of comman entity for api
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public System.Data.DataSet GetCommonApiCompanyPy(int coid, int boid, int fyid, int userid)
        {
            // Sends the same four ids as GetCommonApiPy to the company variant of the common
            // procedure. The returned DataSet holds whatever tables that procedure yields.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getcommanapicompany_py]",
                                                 Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Getting comapany payroll master list
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public System.Data.DataSet getCompanyPyMasterlist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string search = "")
        {
            // A paged list with no category filter. Paging, company and branch are always sent;
            // sort, sortorder and search are added only when non-empty.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            // Like the other list reads without a try block, this call leaves connection handling
            // to ReturnObject and its callers.
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getcompanyPylist]",
                                                   Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Save/update/delete company payroll head details
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="headerArray"></param>
        /// <returns></returns>
        public DataTable SaveCompanyMaster(string Entrytype, System.Data.DataTable headerArray)
        {

            // Passes no user, company or branch parameters. Any such values can reach the
            // procedure only inside the headerArray rows.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerArray);

                // The DataTable returned is whatever the save procedure selects back, cast to
                // match ObjectEnum.DataTable.
                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savecompanypayroll]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                // Same rollback-then-rethrow as the other save methods.
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting paydetail for employee
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="pyid"></param>
        /// <param name="gradeid"></param>
        /// <param name="empid"></param>
        /// <param name="electattendance"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public System.Data.DataSet getemployeepaydetail(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int year, int month, int pyid, int gradeid, string empid, string electattendance, string search = null)
        {

            // Builds the widest parameter set in the class. Ten parameters are always sent, then
            // gradeid, empid, search, sort and sortorder are each added under its own test.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@pyid", SqlDbType.Int, pyid);
                // electattendance is a string sent as Bit. How its text becomes true or false is
                // not handled in this method.
                Utility.AddParameters("@electattendance", SqlDbType.Bit, electattendance);

                // gradeid is added only when positive. For example, gradeid = 0 or -1 leaves
                // @gradeid out, while gradeid = 3 sends 3.
                if (gradeid > 0)
                {
                    Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                }

                // empid is taken as text and sent as VarChar rather than Int, and only when
                // non-empty.
                if (empid != null && empid != "")
                {
                    Utility.AddParameters("@empid", SqlDbType.VarChar, empid);
                }
                // This test differs from every other search test in the class: only null is
                // skipped. So search = "" still adds @search with an empty value, while the
                // default null leaves it out.
                if (search != null)
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                if (sort != null && sort != "")
                {
                    Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
                }
                if (sortorder != null && sortorder != "")
                {
                    Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
                }
                // Inside the try, so a failure in ReturnObject or in the cast rolls back
                // base.Transaction, rethrows, and still releases base.Connection.
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getemployeepaydetail_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Calcualting salary
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="gradeid"></param>
        /// <param name="workday"></param>
        /// <param name="empid"></param>
        /// <param name="monthdays"></param>
        /// <returns></returns>
        public System.Data.DataSet calculateSalary(string coid, string boid, int year, int month, int gradeid, string workday, int empid, int monthdays)
        {
            // Calculates one employee's salary through the procedure. All eight values are always
            // sent; none is optional.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                // workday is a string sent as Decimal, so fractional values such as 22.5 fit the
                // parameter type. The text is not parsed in this method.
                Utility.AddParameters("@workday", SqlDbType.Decimal, workday);
                Utility.AddParameters("@empid", SqlDbType.Int, empid);
                // The parameter name is @monthday (singular), while the argument is monthdays.
                // Renaming either side would break the match with the procedure.
                Utility.AddParameters("@monthday", SqlDbType.Int, monthdays);
                // The DataSet holds whatever result tables the calculation procedure selects.
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_calculatesalary_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        /// <summary>
        /// Calcualting total salary for all 
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="monthdays"></param>
        /// <param name="gradeid"></param>
        /// <returns></returns>
        public System.Data.DataSet calculateSalaryforallpy(string coid, string boid, int year, int month, int monthdays, int gradeid = 0)
        {
            // Runs the salary calculation for all employees of a month. No empid is sent at all.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                // gradeid defaults to 0, and 0 or less leaves @gradeid out. For example, calling
                // without gradeid sends only coid, boid, year, month and monthday.
                if (gradeid > 0)
                {
                    Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                }
                Utility.AddParameters("@monthday", SqlDbType.Int, monthdays);
                // The monthday parameter is added after the optional grade. It is always sent,
                // whatever its value.
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_calculatesalaryforall_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting Allowance and deduction
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="empid"></param>
        /// <param name="catgid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public System.Data.DataSet getallallowdeductionsdata(string coid, string boid, int empid, int catgid, int month, int year)
        {

            // A read of allowances and deductions for one employee and category in one month. It
            // is still wrapped in the same rollback and release pattern as the saves.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@empid", SqlDbType.Int, empid);
                Utility.AddParameters("@catgid", SqlDbType.Int, catgid);
                // year is added before month here, although the signature lists month first.
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_allowdeductionslist_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Calculating salary with other allowance and deduction
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="empid"></param>
        /// <param name="catgid"></param>
        /// <param name="allowancededuction"></param>
        /// <returns></returns>
        public System.Data.DataSet calcsalarywithotherallowdeduct(string coid, string boid, int year, int month, int empid, int catgid, System.Data.DataTable allowancededuction)
        {

            // Recalculates an employee's salary together with extra allowance and deduction rows
            // supplied by the caller.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@empid", SqlDbType.Int, empid);
                Utility.AddParameters("@catgid", SqlDbType.Int, catgid);
                // allowancededuction travels as a table-valued parameter. Its columns must match
                // the table type that the procedure declares for @allowancededuction.
                Utility.AddParameters("@allowancededuction", SqlDbType.Structured, allowancededuction);
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_calcsalarywithotherallowdeduct_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting common api for salary to arrear
        /// </summary>
        /// <param name="coid">PK of Company master.</param>
        /// <param name="boid">PK Of Branch Master</param>
        /// <param name="fyid">PK Of finicial year master</param>
        /// <param name="userid"> PK Of User Master</param>
        /// <param name="fromDate">From Date</param>
        /// <param name="toDate">To Date</param>
        /// <param name="gradeid">PK of grade master.</param>
        /// <returns></returns>

        public System.Data.DataSet GetCommonapiArearpy(int coid, int boid, int fyid, int userid, string fromDate, string toDate, string gradeid, string employeeid)
        {
            // A lookup for arrear work across a date range. Unlike GetCommonApiPy, it is wrapped
            // in try/catch/finally.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // fromDate and toDate are strings sent as Date. This method leaves their text
                // unparsed.
                Utility.AddParameters("@fromDate", SqlDbType.Date, fromDate);
                Utility.AddParameters("@toDate", SqlDbType.Date, toDate);
                // gradeid and employeeid are strings sent as Int. Both are always added, even when
                // empty, unlike the optional filters elsewhere.
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                Utility.AddParameters("@empid", SqlDbType.Int, employeeid);
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getcommonapiarear_py]",
                                                      Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// getting salary and arrear history list
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="salarytype"></param>
        /// <param name="month"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public System.Data.DataSet getsalaryhistorylist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, string salarytype, string month = null, string search = null)
        {

            // A paged history list. Six values are always sent, and five string filters are each
            // added only when non-empty.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                if (sort != null && sort != "")
                {
                    Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
                }
                if (sortorder != null && sortorder != "")
                {
                    Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
                }
                if (salarytype != null && salarytype != "")
                {
                    // salarytype goes as Char, the only Char parameter in the class, and is left
                    // out when null or empty.
                    Utility.AddParameters("@salarytype", SqlDbType.Char, salarytype);
                }
                // month is a string sent as VarChar here rather than Int. Its default of null
                // leaves @month out.
                if (month != null && month != "")
                {
                    Utility.AddParameters("@month", SqlDbType.VarChar, month);
                }
                if (search != null && search != "")
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getsalaryhistorylist_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }

        }

        /// <summary>
        /// Locking employee's salary
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <param name="gradeid"></param>
        /// <param name="pyid"></param>
        /// <param name="empid"></param>
        /// <param name="locked"></param>
        /// <returns></returns>
        public System.Data.DataSet lockemployeesalary(string coid, string boid, string fyid, string userid, int month, int year, int gradeid, int pyid, int empid, string locked)
        {

            // Sets the locked flag through the procedure for the month and year given. Company,
            // branch, financial year and user are always sent.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                // gradeid, pyid and empid are each added only when positive. For example, gradeid
                // = 2, pyid = 0 and empid = 0 send @gradeid alone; all three at zero send none of
                // them.
                if (gradeid > 0)
                {
                    Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                }
                if (pyid > 0)
                {
                    Utility.AddParameters("@pyid", SqlDbType.Int, pyid);
                }
                if (empid > 0)
                {
                    Utility.AddParameters("@empid", SqlDbType.Int, empid);
                }
                // locked is a string sent as Bit and is always added, after the optional filters.
                Utility.AddParameters("@locked", SqlDbType.Bit, locked);

                // On failure, the catch rolls back and rethrows, and the finally releases the
                // connection.
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_lockemployeesalary_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting payroll data for excel export
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="gradeid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public System.Data.DataSet getallsalarydatatoexport(int coid, int boid, int gradeid, int month, int year)
        {

            // Fetches salary data of one grade for a month and year. All five ints always go, so
            // gradeid = 0 is sent as 0.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@year", SqlDbType.Int, year);

                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getallsalarydatatoexport_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting employee head data
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <returns></returns>
        public System.Data.DataSet getallempheadstoexport(int coid, int boid)
        {

            // Sends only company and branch, with no month, grade or employee filter.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);


                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getallempheadstoexport_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting Left employee list
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <param name="empid"></param>
        /// <returns></returns>
        public System.Data.DataSet getleftemployees(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int month = 0, int year = 0, string empid = "")
        {
            // A paged list whose month and year default to 0 and empid to "". Each of these three
            // is added only when set.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                // month and year are tested separately. For example, month = 5 with year = 0 sends
                // @month but not @year.
                if (month > 0)
                {
                    Utility.AddParameters("@month", SqlDbType.Int, month);
                }
                if (year > 0)
                {
                    Utility.AddParameters("@year", SqlDbType.Int, year);
                }
                // empid is a VarChar filter, skipped when null or empty.
                if (empid != null && empid != "")
                {
                    Utility.AddParameters("@empid", SqlDbType.VarChar, empid);
                }
                if (sort != null && sort != "")
                {
                    Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
                }
                if (sortorder != null && sortorder != "")
                {
                    Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
                }
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getleftemployeeslist_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        /// <summary>
        /// A paged salary report for one month and grade. year, month and gradeid are always sent,
        /// zero included; sort, sortorder and search are optional. The try, catch and finally
        /// follow the same rollback and release pattern as the methods above.
        /// </summary>
        public System.Data.DataSet getsalarylistreportpy(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int year, int month, int gradeid, string search = "")
        {
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);

                if (sort != null && sort != "")
                {
                    Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
                }
                if (sortorder != null && sortorder != "")
                {
                    Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
                }
                if (search != null && search != "")
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getsalarylistreport_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        ///<Summary>
        ///Getting grade master 
        ///</Summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="gradeid"></param>
        /// <param name="search"></param>
        /// <returns></returns>

        public System.Data.DataSet getgrademasterdetails(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string fyid, string userid, int gradeid, string search = "")
        {
            // A paged grade master list. gradeid is always sent here, so 0 reaches the procedure
            // as 0 rather than being left out.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
                Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);

                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                if (sort != null && sort != "")
                {
                    Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
                }
                if (sortorder != null && sortorder != "")
                {
                    Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
                }
                if (search != null && search != "")
                {
                    Utility.AddParameters("@search", SqlDbType.VarChar, search);
                }
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getgrademasterlist_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        /// <summary>
        /// Getting grade master detail
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="gradeid"></param>
        /// <returns></returns>
        public System.Data.DataSet getgrademasterDetail(int coid, int boid, int fyid, int userid, int gradeid)
        {
            // A single-grade fetch with all five ids always sent. With no try block, errors reach
            // the caller with no rollback or ReleaseConnection call from this method.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getgrademasterdata_py]",
                                                 Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// for save,edit,delete grade 
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="UserId"></param>
        /// <param name="headerarray"></param>
        /// <returns></returns>
        public DataTable Savegrade(string Entrytype, string UserId, int coid, int boid, System.Data.DataTable headerarray)
        {

            // A save that sends user, company and branch as their own parameters next to the
            // table-valued rows.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // UserId is a string sent as Int, while saveghrdetailpy sends its UserId as
                // VarChar.
                Utility.AddParameters("@userid", SqlDbType.Int, UserId);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerarray);
                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savegrademaster_py]",
                                                     Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// for activate/deactivate grade master
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public System.Data.DataSet activedeactivegrade(int coid, int boid, int fyid, int userid, int id)
        {
            // Toggles the grade record chosen by id through the activate/deactivate procedure. It
            // uses the same five parameters as deletepy and has no try block.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            Utility.AddParameters("@id", SqlDbType.Int, id);
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_activedeactivegrade_py]",
                                                 Utility.ObjectEnum.DataSet));
        }
        /// <summary>
        /// Getting pay slip data
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="empid"></param>
        /// <returns></returns>
        public System.Data.DataSet getpayslip(int coid, int boid, int year, int month, string empid)
        {
            // Payslip data for one month. empid is text sent as VarChar and is always added, even
            // when empty.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@year", SqlDbType.Int, year);
            Utility.AddParameters("@month", SqlDbType.Int, month);
            Utility.AddParameters("@empid", SqlDbType.VarChar, empid);
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_payslip]",
                                                 Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// for updating esi reason code
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="gradeid"></param>
        /// <param name="empid"></param>
        /// <param name="reasoncode"></param>
        /// <returns></returns>
        public System.Data.DataSet updatereasoncodeesi(string coid, string boid, int year, int month, int gradeid, int empid, int reasoncode)
        {
            // Writes a reason code for one employee, grade and month through the procedure. All
            // seven values are always sent.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                Utility.AddParameters("@empid", SqlDbType.Int, empid);
                // reasoncode is a plain int sent as Int. What each code means is held by the
                // procedure and its data, not here.
                Utility.AddParameters("@reasoncode", SqlDbType.Int, reasoncode);

                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_updateesireason_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting employee list per grade
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="gradeid"></param>
        /// <param name="search"></param>
        /// <param name="useraccesstoken"></param>
        /// <returns></returns>
        public System.Data.DataSet GetemployeelistperGrade(string coid, string boid, int gradeid = 0, string search = "", string useraccesstoken = "")
        {
            // An employee list with three optional filters and no try block. With all defaults,
            // only @coid and @boid are sent.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // gradeid = 0, the default, leaves the grade filter out; any positive id adds it.
            if (gradeid > 0)
            {
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            // useraccesstoken is sent as VarChar only when non-empty. This method does nothing
            // else with it.
            if (useraccesstoken != null && useraccesstoken != "")
            {
                Utility.AddParameters("@useraccesstoken", SqlDbType.VarChar, useraccesstoken);
            }
            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getemployeelistpergrade_py]",
                                                 Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Saving employee arerar
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="hdrArray"></param>
        /// <param name="dtArray"></param>
        /// <returns></returns>
        public System.Data.DataTable savearrearamts(string coid, string boid, string fyid, string userid, System.Data.DataTable hdrArray, System.Data.DataTable dtArray)
        {
            // Saves arrear header rows and allowance rows in one call, each table as its own
            // table-valued parameter.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                // hdrArray feeds @arreartvp and dtArray feeds @allwtvp. Swapping the two arguments
                // would send each table to the other parameter.
                Utility.AddParameters("@arreartvp", SqlDbType.Structured, hdrArray);
                Utility.AddParameters("@allwtvp", SqlDbType.Structured, dtArray);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);

                // Returns the table that the save procedure selects back, cast to DataTable.
                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savesalaryarear_py]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                // This catch only rethrows and makes no RollBackTransation call. The finally below
                // still releases the connection.
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting Employee pay arrear dteail
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <param name="pyid"></param>
        /// <param name="gradeid"></param>
        /// <returns></returns>
        public System.Data.DataSet getemployeepayarreardetail(string coid, string boid, string fyid, string userid, int year, int month, int pyid, int gradeid = 0)
        {

            // Arrear detail for a month and pay id. gradeid defaults to 0 and is added only when
            // positive, while pyid is always sent.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@pyid", SqlDbType.Int, pyid);
                if (gradeid > 0)
                {
                    Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                }
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getemployeepayarreardetail_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting arrear allowance and deduction
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="empid"></param>
        /// <param name="catgid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public System.Data.DataSet getallarrearallowdeductionsdata(string coid, string boid, int empid, int catgid, int month, int year)
        {

            // Sends the same six parameters as getallallowdeductionsdata, in the same order, to
            // the arrear procedure.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@empid", SqlDbType.Int, empid);
                Utility.AddParameters("@catgid", SqlDbType.Int, catgid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_arrearallowdeductionslist_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Getting Gross hour ranking detail
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="empid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public System.Data.DataSet getemployeeghrdet(string coid, string boid, string fyid, string userid, int empid, int month, int year)
        {

            // Fetches one employee's detail rows for a month. All seven values always go, with
            // year added before month.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@empid", SqlDbType.Int, empid);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getemployeeghrdetail_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// for saving Gross hour ranking detail
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="UserId"></param>
        /// <param name="ghrarray"></param>
        /// <returns></returns>
        public DataTable saveghrdetailpy(string Entrytype, string UserId, System.Data.DataTable ghrarray)
        {

            // A save taking a statement type, the user as text, and the rows as a table-valued
            // parameter.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                // UserId is sent as VarChar here, not as Int as in Savegrade and the two import
                // saves.
                Utility.AddParameters("@userid", SqlDbType.VarChar, UserId);
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, ghrarray);
                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_saveghrdetailpy]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        /// <summary>
        /// Getting prof tax detail list
        /// </summary>
        /// <param name="PageNumber"></param>
        /// <param name="PageSize"></param>
        /// <param name="sort"></param>
        /// <param name="sortorder"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="stateid"></param>
        /// <param name="search"></param>
        /// <returns></returns>
        public System.Data.DataSet gettaxPydetlist(int PageNumber, int PageSize, string sort, string sortorder, string coid, string boid, string stateid, string search = "")
        {
            // A paged tax master list filtered by state. stateid is a string sent as Int and
            // always added, while sort, sortorder and search are optional. No try block surrounds
            // the call.
            Utility.Init_Hashtable();
            clsObject ClsObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@Pagesize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@stateid", SqlDbType.Int, stateid);
            if (sort != null && sort != "")
            {
                Utility.AddParameters("@sort", SqlDbType.NVarChar, sort);
            }
            if (sortorder != null && sortorder != "")
            {
                Utility.AddParameters("@sortorder", SqlDbType.NVarChar, sortorder);
            }
            if (search != null && search != "")
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }

            return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_gettaxmasterlist]",
                                                   Utility.ObjectEnum.DataSet));
        }

        /// <summary>
        /// Save proftax master details
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="headerArray"></param>
        /// <returns></returns>
        public DataTable Saveproftaxdet(string Entrytype, System.Data.DataTable headerArray)
        {

            // Saves tax master rows: a statement type plus a table-valued parameter, with rollback
            // on error and connection release on every exit.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerArray);

                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_savetaxmaster]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
        /// <summary>
        /// Getting bonus register details
        /// </summary>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="fyid"></param>
        /// <param name="userid"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="basicdabonus"></param>
        /// <param name="grossbonus"></param>
        /// <param name="minwagetocalculatebonus"></param>
        /// <param name="checkminwage"></param>
        /// <param name="isworkdays"></param>
        /// <param name="bonuspercentage"></param>
        /// <returns></returns>
        public System.Data.DataSet getbonusregisterdetails(int coid, int boid, int fyid, int userid, string fromDate, string toDate, string basicdabonus, string grossbonus, string minwagetocalculatebonus, string checkminwage, string isworkdays, string bonuspercentage)
        {

            // Builds the bonus register from a date range and several options. All twelve values
            // are always sent.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();

                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@fromDate", SqlDbType.Date, fromDate);
                Utility.AddParameters("@toDate", SqlDbType.Date, toDate);
                // basicdabonus, grossbonus, checkminwage and isworkdays are strings sent as Bit.
                // How their text becomes true or false is not handled in this method.
                Utility.AddParameters("@basicdabonus", SqlDbType.Bit, basicdabonus);
                Utility.AddParameters("@grossbonus", SqlDbType.Bit, grossbonus);
                // minwagetocalculatebonus is text sent as Int, so the parameter holds whole
                // numbers only.
                Utility.AddParameters("@minwagetocalculatebonus", SqlDbType.Int, minwagetocalculatebonus);
                Utility.AddParameters("@checkminwage", SqlDbType.Bit, checkminwage);
                Utility.AddParameters("@isworkdays", SqlDbType.Bit, isworkdays);
                // bonuspercentage is text sent as Decimal, so a value such as 10.5 fits the
                // parameter type.
                Utility.AddParameters("@bonuspercentage", SqlDbType.Decimal, bonuspercentage);
                return ((DataSet)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_getbonusregister_py]",
                                                         Utility.ObjectEnum.DataSet));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Saving employee head import data
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="userid"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="headerArray"></param>
        /// <returns></returns>
        public DataTable Saveimportempheadsdata(string Entrytype, string userid, string coid, string boid, System.Data.DataTable headerArray)
        {

            // Saves imported employee head rows, with user, company and branch sent as separate
            // Int parameters next to the table-valued rows.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerArray);

                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_Saveimportempheadsdata]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }

        /// <summary>
        /// Saving salary import data
        /// </summary>
        /// <param name="Entrytype"></param>
        /// <param name="userid"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <param name="coid"></param>
        /// <param name="boid"></param>
        /// <param name="gradeid"></param>
        /// <param name="headerArray"></param>
        /// <returns></returns>
        public DataTable Saveimportsalarydata(string Entrytype, string userid, string month, string year, string coid, string boid, string gradeid, System.Data.DataTable headerArray)
        {

            // Saves imported salary rows for one month, year and grade. All six scalar values
            // after the statement type are strings sent as Int, and every one is always added.
            try
            {
                Utility.Init_Hashtable();
                clsObject ClsObject = new clsObject();
                Utility.AddParameters("@statementtype", SqlDbType.VarChar, Entrytype);
                Utility.AddParameters("@userid", SqlDbType.Int, userid);
                Utility.AddParameters("@month", SqlDbType.Int, month);
                Utility.AddParameters("@year", SqlDbType.Int, year);
                Utility.AddParameters("@coid", SqlDbType.Int, coid);
                Utility.AddParameters("@boid", SqlDbType.Int, boid);
                Utility.AddParameters("@gradeid", SqlDbType.Int, gradeid);
                // headerArray goes last as @hdrtvp. Its columns must match the table type that
                // this import procedure declares.
                Utility.AddParameters("@hdrtvp", SqlDbType.Structured, headerArray);

                return ((DataTable)ClsObject.ReturnObject(Utility.theParams, "[db_hr].[pr_Saveimportsalarydata]",
                                                      Utility.ObjectEnum.DataTable));
            }

            catch (Exception)
            {
                DataMgr.RollBackTransation(base.Transaction);
                throw;
            }
            finally
            {
                DataMgr.ReleaseConnection(base.Connection);
            }
        }
    }
}
