/*
 * Wraps stored procedures in the db_mm schema behind the vendor directory and requested item
 * screens, turning each method's arguments into named SQL parameters and returning what the
 * procedure yields. Every method follows the same sequence: Utility.Init_Hashtable, then one
 * AddParameters call per argument, then clsObject.ReturnObject with Utility.theParams, a procedure
 * name and an ObjectEnum value that picks DataSet or DataTable. The parameters collect in
 * Utility.theParams between those calls, so Init_Hashtable must come first and ReturnObject last.
 * Save methods send rows as Structured table-valued parameters along with a statement type. List
 * methods add paging, sorting and search arguments.
 */
using System;
using System.Data;
using GalsaTo.DataAccess;

namespace GalsaTo.BusinessLayer.MaterialManagement
{
    /// <summary>
    /// The class declares no fields of its own. Parameters built between calls live in
    /// Utility.theParams rather than in instance state.
    /// </summary>
    public class Venddirectory : ProcessBase
    {
        /// <summary>
        /// Loads lookup data for the vendor directory form as one DataSet, scoped by coid, boid,
        /// fyid and userid, all taken and sent as int.
        /// </summary>
        public DataSet getcommonapidata(int coid, int boid, int fyid, int userid)
        {
            // Must run before the AddParameters calls, because ReturnObject reads whatever
            // Utility.theParams holds at the moment it is called.
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            // The cast to DataSet matches ObjectEnum.DataSet. If ReturnObject handed back any
            // other type, the cast would throw InvalidCastException.
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendordirectorycommonapi]", Utility.ObjectEnum.DataSet);
        }
        public DataTable InsertUpdatedirectory(string entrytype, DataTable dirhdr, DataTable dirdtl, string coid, string boid,string fyid, string userid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            // Structured sends dirhdr and dirdtl as table-valued parameters, so their columns have
            // to line up with the table types the procedure declares for @dirhdr and @dirdtl.
            Utility.AddParameters("@dirhdr", SqlDbType.Structured, dirhdr);
            Utility.AddParameters("@dirdtl", SqlDbType.Structured, dirdtl);
            // coid, boid, fyid and userid arrive as strings here but are declared Int, unlike
            // getcommonapidata, which takes them as int.
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (DataTable)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_SaveVendordirectory]", Utility.ObjectEnum.DataTable);
        }

        /// <summary>
        /// Returns one page of the vendor directory. PageNumber, PageSize, coid and boid are always
        /// sent, while sort, sortorder, type and search are optional.
        /// </summary>
        public DataSet getvendorlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string type, string search)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@PageNumber", SqlDbType.Int, PageNumber);
            Utility.AddParameters("@PageSize", SqlDbType.Int, PageSize);
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            // A null argument leaves its parameter out entirely, so the procedure receives nothing
            // for it from this call. An empty string is not null and is still sent.
            if (sort != null)
            {
                Utility.AddParameters("@sort", SqlDbType.VarChar, sort);
            }
            if (sortorder != null)
            {
                Utility.AddParameters("@sortorder", SqlDbType.VarChar, sortorder);
            }
            if (type != null)
            {
                Utility.AddParameters("@type", SqlDbType.VarChar, type);
            }
            if (search != null)
            {
                Utility.AddParameters("@search",  SqlDbType.VarChar, search);
            }
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendordirectorylist]", Utility.ObjectEnum.DataSet);
        }

        /// <summary>
        /// Loads one directory record by dirid. userid and dirid go out as BigInt, while coid, boid
        /// and fyid are Int.
        /// </summary>
        public DataSet getvendordata(string coid, string boid, string userid, string fyid, string dirid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            Utility.AddParameters("@fyid", SqlDbType.Int , fyid);
            Utility.AddParameters("@dirid", SqlDbType.BigInt, dirid);           
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getdirectorydata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Takes the same four int scope arguments as getcommonapidata but calls
        /// pr_getreqitemcommonapi instead.
        /// </summary>
        public DataSet getreqitemcommonapi(int coid, int boid, int fyid, int userid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getreqitemcommonapi]", Utility.ObjectEnum.DataSet);
        }
        public DataTable InsertUpdatereqitem(string entrytype, DataTable dirhdr, string coid, string boid, string fyid, string userid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@statementtype", SqlDbType.VarChar, entrytype);
            Utility.AddParameters("@itmarray", SqlDbType.Structured, dirhdr);          
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            return (DataTable)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_Saveitemreq]", Utility.ObjectEnum.DataTable);
        }
        /// <summary>
        /// Same paging and null-skipped filters as getvendorlist, except that there is no type
        /// filter.
        /// </summary>
        public DataSet getreqitemlist(int PageNumber, int PageSize, string sort, string sortorder, int coid, int boid, string search)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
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
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getreqitemlist]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Mirrors getvendordata, with reqitmid in place of dirid. Both ids are sent as BigInt.
        /// </summary>
        public DataSet getreqitemdata(string coid, string boid, string userid, string fyid, string reqitmid)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);
            Utility.AddParameters("@userid", SqlDbType.BigInt, userid);
            Utility.AddParameters("@fyid", SqlDbType.Int, fyid);
            Utility.AddParameters("@reqitmid", SqlDbType.BigInt, reqitmid);
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getreqitemdata]", Utility.ObjectEnum.DataSet);
        }
        /// <summary>
        /// Here type is always sent and declared Char rather than VarChar, and only search is
        /// dropped when null. userid is Int here, though getvendordata sends it as BigInt.
        /// </summary>
        public DataSet getvendoritems(string coid, string boid, string userid, string type,string search)
        {
            Utility.Init_Hashtable();
            clsObject oclsObject = new clsObject();
            Utility.AddParameters("@coid", SqlDbType.Int, coid);
            Utility.AddParameters("@boid", SqlDbType.Int, boid);           
            Utility.AddParameters("@type", SqlDbType.Char, type);
            Utility.AddParameters("@userid", SqlDbType.Int, userid);
            if (search != null)
            {
                Utility.AddParameters("@search", SqlDbType.VarChar, search);
            }
            return (DataSet)oclsObject.ReturnObject(Utility.theParams, "[db_mm].[pr_getvendorsoritems]", Utility.ObjectEnum.DataSet);
        }
    }
}
