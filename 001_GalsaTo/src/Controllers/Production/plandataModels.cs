/*
 * Declares plan data shapes: a flat plan header and detail pair, a richer PlanDataheader that
 * nests its item lines and order ids, and per-item type, feed formulation, order id and indent
 * rows. Apart from plandate and the nested lists, every property is a string, so quantities and
 * ids stay text until a reader parses them. WorkOrderController.getwodata also uses itemtypemodel
 * to carry each work-order item's types.
 */
using System.Collections.Generic;
using System;

namespace GalsaTo.Controllers.Production
{
    /// <summary>
    /// Carries the lot settings (start lot, standard, minimum and maximum size) next to the actual
    /// lot number and size, along with revised plan number and date and original and revised target
    /// dates.
    /// </summary>
    public class planheadermodel
    {
        public string planid { get; set; }
        public string plandate { get; set; }
        public string planno { get; set; }
        public string startlotno { get; set; }
        public string lotid { get; set; }
        public string lotno { get; set; }
        public string stdlotsize { get; set; }
        public string minlotsize { get; set; }
        public string maxlotsize { get; set; }
        public string lotsize { get; set; }
        public string planreldt { get; set; }
        public string status { get; set; }
        public string remarks { get; set; }
        public string revsnplanno { get; set; }
        public string revsnplandate { get; set; }
        public string originaltrgtdt { get; set; }
        public string revsntrgtdate { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string updatedby { get; set; }
        public string updatedon { get; set; }
    }

    public class plandetailmodel
    {
        public string id { get; set; }
        public string planid { get; set; }
        public string itemid { get; set; }
        public string customerid { get; set; }
        public string cwono { get; set; }
        public string createdon { get; set; }
        public string qty { get; set; }
        public string wodtlid { get; set; }
    }

    public class PlanDataheader { 
        public string planid { get; set; }
        /// <summary>
        /// This is the only DateTime here. Left unset, it holds DateTime.MinValue rather than null,
        /// and text Newtonsoft cannot read as a date makes deserialization throw.
        /// </summary>
        public DateTime plandate { get; set; }
        public string oaid { get; set; }
        public string planno { get; set; }
        public string remarks { get; set; }
        public string status { get; set; }
        public string considerschedule { get; set; }
        public string confirmedon { get; set; }
        public string confirmedby { get; set; }
        public string approvedon { get; set; }
        public string approvedby { get; set; }
        public string isactive { get; set; }
        public string wopogenerated { get; set; }
        /// <summary>
        /// The nested lists stay null, not empty, when the JSON omits them, so readers must check
        /// before iterating.
        /// </summary>
        public List<PlanDataItemModel> itemlist { get; set; }
        public List<oanomodel> oalist { get; set; }

    }

    /// <summary>
    /// Holds several quantity figures side by side (domqty, expqty, stockqty, pendingqty, stock,
    /// onwo, wip, finalqty), all as text, so any sum or comparison needs parsing first. It nests
    /// its types and feed formulation segments.
    /// </summary>
    public class PlanDataItemModel
    {
        public string id { get; set; }
        public string oaid { get; set; }
        public string oano { get; set; }
        public string planid { get; set; }
        public string itemid { get; set; }
        public string itemcode { get; set; }
        public string oldcode { get; set; }
        public string itemname { get; set; }
        public string uom { get; set; }
        public string domqty { get; set; }
        public string expqty { get; set; }
        public string stockqty { get; set; }
        public string pendingqty { get; set; }
        public string stock { get; set; }
        public string onwo { get; set; }
        public string wip { get; set; }
        public string costprice { get; set; }
        public string finalqty { get; set; }
        public string itemtypeid { get; set; }
        public List<itemtypemodel> itemtype { get; set; }
        public List<feedformulation_wo> segmentArray { get; set; }
        public string pendingforwo { get; set; }
        public string onsalewo { get; set; }

    }
    /// <summary>
    /// Shared type row with one item id, one type id and a name. getwodata fills it from columns 0
    /// to 2 of its type table.
    /// </summary>
    public class itemtypemodel {
        public string itemid { get; set; }
        public string typeid { get; set; }
        public string typename { get; set; }
    }
    /// <summary>
    /// Formulation segment with batch weight, percentage and kgs plus min, max and average, all as
    /// text. It holds ids and display names for both feed type and rm type.
    /// </summary>
    public class feedformulation_wo {
        public string feedtypeid { get; set; }
        public string rmtypeid { get; set; }
        public string itemid { get; set; }
        public string batchkgs { get; set; }
        public string percentage { get; set; }
        public string kgs { get; set; }
        public string swoid { get; set; }
        public string min { get; set; }
        public string max { get; set; }
        public string average { get; set; }
        public string feedtype { get; set; }
        public string rmtype { get; set; }
    }

    /// <summary>
    /// Wraps a single oaid, so a list of order ids serializes as objects such as {"oaid":"5"}
    /// rather than bare values.
    /// </summary>
    public class oanomodel
    {
        public string oaid { get; set; }
    }

    /// <summary>
    /// Indent row holding quantity and netReqd separately, with unit, level, bomid and planid, all
    /// as text.
    /// </summary>
    public class indentmodel {
        public string itemid { get; set; }
        public string itemtypeid { get; set; }
        public string quantity { get; set; }
        public string netReqd { get; set; }
        public string unitid { get; set; }
        public string level { get; set; }
        public string bomid { get; set; }
        public string planid { get; set; }
    }

}
