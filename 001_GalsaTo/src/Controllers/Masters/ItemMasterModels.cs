/*
 * Plain data classes for item-master records and their related rows: supplier, brand and type
 * links, a category tree, dimension values, and request header and detail rows. Every property is
 * a public string auto-property, including quantities, rates, flags and dates. So these classes do
 * no parsing or validation, and each value stays as text until whatever reads it converts it. They
 * hold no behaviour. Only the two category classes refer to another type, nesting to form a tree.
 */
using Microsoft.AspNetCore.Cors;
using Microsoft.AspNetCore.Mvc;
using GalsaTo.BusinessLayer.Masters;
using Newtonsoft.Json;

namespace GalsaTo.Controllers.Masters
{
    /// <summary>
    /// One item row. Properties not assigned stay null, so an object filled from only a few fields
    /// has all the rest null rather than empty.
    /// </summary>
    public class itemmodel
    {
        public string id { get; set; }
        public string itemcategoryid { get; set; }
        public string itemcode { get; set; }
        public string itemname { get; set; }
        public string itemalias { get; set; }
        public string billingdescription { get; set; }
        public string itemspecification { get; set; }
        public string oldcode { get; set; }
        public string specialcode { get; set; }
        public string hsncode { get; set; }
        public string taxrate { get; set; }
        public string receivingunitid { get; set; }
        public string issuingunitid { get; set; }
        public string unitconversionfactor { get; set; }
        public string itemimage { get; set; }
        public string itemdrawing { get; set; }
        public string openingstock { get; set; }
        public string openingstockissuingunit { get; set; }
        public string openingrate { get; set; }
        public string openingvalue { get; set; }
        public string landedrate { get; set; }
        public string lastpurchaserate { get; set; }
        public string eoq { get; set; }
        public string moq { get; set; }
        public string itemclassABC { get; set; }
        public string minlevel { get; set; }
        public string maxlevel { get; set; }
        public string rol { get; set; }
        public string previousitemid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
        public string deactivatedby { get; set; }
        public string deactivatedon { get; set; }
        public string location { get; set; }
        public string accessories { get; set; }
        public string remarks { get; set; }
        public string packing { get; set; }
        public string gstid { get; set; }
        public string mrp { get; set; }
        public string drawingrefno { get; set; }
        public string tomonitor { get; set; }
        public string model { get; set; }
        public string make { get; set; }
        public string itemmrp { get; set; }
        public string leadtime { get; set; }
    }

    /// <summary>
    /// Links a supplier id to an item id and optionally a brand id. Priority, rates and lead times
    /// are text too, and as strings "10" sorts before "2", so any ordering by them must convert
    /// first.
    /// </summary>
    public class supplieritemmodel
    {
        public string id { get; set; }
        public string suplid { get; set; }
        public string itemid { get; set; }
        public string brandid { get; set; }
        public string suplitemcode { get; set; }
        public string suplitemrate { get; set; }
        public string leadtimeair { get; set; }
        public string leadtimesurface { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string isactive { get; set; }
        public string priority { get; set; }
    }
    /// <summary>
    /// Pairs one item id with one brand id, so an item with three brands takes three objects;
    /// itemtypemodel follows the same pattern with typeid.
    /// </summary>
    public class itembrandmodel
    {
        public string id { get; set; }
        public string brandid { get; set; }
        public string itemid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
    }
    public class itemtypemodel
    {
        public string id { get; set; }
        public string typeid { get; set; }
        public string itemid { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
    }
    /// <summary>
    /// Root of a category tree. children holds the next level, and because itemSubCategory carries
    /// its own children list the tree can nest to any depth. A leaf may have children null or an
    /// empty list, so code walking the tree must handle both.
    /// </summary>
    public class itemMainCategory
    {
        public string id { get; set; }
        public string value { get; set; }
        public string code { get; set; }
        public string parentGroupId { get; set; }
        public List<itemSubCategory> children { get; set; }
    }
    public class itemSubCategory
    {
        public string id { get; set; }
        public string value { get; set; }
        public string code { get; set; }
        public string parentGroupId { get; set; }
        public List<itemSubCategory> children { get; set; }
    }
    /// <summary>
    /// Unlike itemdimenstion, this has no coid, boid, isactive or value: only the dimension link
    /// and the created pair.
    /// </summary>
    public class catgdimenstion
    {
        public string id { get; set; }
        public string dimensionid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
    }

    public class itemdimenstion
    {
        public string coid { get; set; }
        public string boid { get; set; }
        public string id { get; set; }
        public string itemid { get; set; }
        public string dimensionid { get; set; }
        /// <summary>
        /// The item's value for that dimension, kept as text whatever the dimension's kind.
        /// </summary>
        public string value { get; set; }
        public string isactive { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
    }
    /// <summary>
    /// date and time are separate strings, so this object has no single combined timestamp.
    /// </summary>
    public class requesteditem_hdr
    {
        public string id { get; set; }
        public string deptid { get; set; }
        public string userid { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string itemtype { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }
    /// <summary>
    /// Holds itemname and itemuom as text alongside itemid, so a row can carry a name and unit even
    /// when itemid is empty.
    /// </summary>
    public class requesteditem_dtl
    {
        public string id { get; set; }
        public string reqid { get; set; }
        public string itemid { get; set; }
        public string itemname { get; set; }
        public string itemuom { get; set; }
    }
}
