/*
 * Holds data-carrier classes for the PMS area: customer mail records, tour programmes with their
 * visit rows, packing lists and dispatch packing lists. They have no behaviour. Every property is
 * a string, so dates, quantities, flags and ids all travel as text, and any parsing or validation
 * happens wherever the objects are filled or consumed. Each detail class carries an hdrid field
 * for its header row. The header classes carry coid, boid, fyid and audit fields.
 */
namespace GalsaTo.Controllers.PMS
{
    /// <summary>
    /// One customer mail record per row, tied to a project, a customer and a letter by their id
    /// fields.
    /// </summary>
    public class hdrcustmailmodel
    {
        

        public string id { get; set; }

        public string projid { get; set; }
        public string custid { get; set; }
        public string letterid { get; set; }

        /// <summary>
        /// mailto and mailcc are single strings, so any list of several addresses has to be packed
        /// into one text value.
        /// </summary>
        public string mailto { get; set; }


        public string mailcc { get; set; }

        /// <summary>
        /// The planned send date is kept apart from senton, and reasonfordelay sits beside senton.
        /// Comparing the two dates is left to whatever code reads them.
        /// </summary>
        public string tosendon { get; set; }
        public string remarks { get; set; }

        public string senton { get; set; }
        public string reasonfordelay { get; set; }

        public string replyrecdon { get; set; }
        public string statusid { get; set; }



        public string coid { get; set; }

        public string boid { get; set; }

        public string fyid { get; set; }

        public string createdby { get; set; }

        public string createdon { get; set; }

        public string modifiedby { get; set; }

        public string modifiedon { get; set; }

        /// <summary>
        /// content holds the mail body as one string next to the header fields, not in a separate
        /// detail row.
        /// </summary>
        public string content { get; set; }


    }

    /// <summary>
    /// Tour request header. tourdays is stored as its own text field and is not derived here from
    /// tourfromdate and tourtodate.
    /// </summary>
    public class hdrtourprogrammemodel
    {
        public string id { get; set; }
        public string slipno { get; set; }
        /// <summary>
        /// firstemployeeid and employeeid are separate fields, so one request can name two employee
        /// ids.
        /// </summary>
        public string firstemployeeid { get; set; }
        public string employeeid { get; set; }
        public string employeecode { get; set; }

        public string dated { get; set; }
        public string phonenumber { get; set; }
        public string placetovisit { get; set; }
        public string purposetovisit { get; set; }

        public string tourfromdate { get; set; }
        public string tourtodate { get; set; }
        public string tourdays { get; set; }
        public string accommodationtype { get; set; }
        public string foodtype { get; set; }

        /// <summary>
        /// vehiclereqd and foodprovided are text flags. Their accepted values are not constrained
        /// by this class.
        /// </summary>
        public string vehiclereqd { get; set; }
        public string vehicleno { get; set; }
        public string driversname { get; set; }
        public string drivermobile { get; set; }
        public string foodprovided { get; set; }

        /// <summary>
        /// The appliedby, authorisedby and approvedby fields record the sign-off chain as three
        /// independent string values.
        /// </summary>
        public string advancerequired { get; set; }
        public string appliedby { get; set; }
        public string authorisedby { get; set; }
        public string approvedby { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }

    /// <summary>
    /// One visit stop of a tour, linked to its header through hdrid. date and time are separate
    /// strings.
    /// </summary>
    public class dtltourprogrammemodel
    {
        public string id { get; set; }
        public string hdrid { get; set; }
        
        public string place { get; set; }
        public string date { get; set; }
        public string time { get; set; }
    }



    /// <summary>
    /// Packing list line. qty is text, so a non-numeric value is only caught where it is parsed.
    /// </summary>
    public class dtlpackinglistmodel
    {
        public string id { get; set; }
        public string hdrid { get; set; }

        public string machineid { get; set; }
        public string partdesc { get; set; }

        public string partrefno { get; set; }

        public string qty { get; set; }

        /// <summary>
        /// parttype and variablespecification are free text attached to each part line.
        /// </summary>
        public string parttype { get; set; }

        public string variablespecification { get; set; }
    }
    /// <summary>
    /// Packing list header. Unlike the dispatch header, it carries no order or customer ids.
    /// </summary>
    public class hdrpackinglistmodel
    {
        public string id { get; set; }
        public string listno { get; set; }
        public string listdate { get; set; }
        public string name { get; set; }
        public string remarks { get; set; }
        public string coid { get; set; }
        public string boid { get; set; }
        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }
    }

    /// <summary>
    /// Dispatch packing list header, tied to an order through oaid and woid and to a customer and
    /// plant by their ids.
    /// </summary>
    public class hdrdispatchpackinglistmodel
    {
        public string id { get; set; }

        public string listno { get; set; }

        public string listdate { get; set; }

        public string oaid { get; set; }

        public string woid { get; set; }

        public string customerid { get; set; }

        public string plantid { get; set; }

        public string coid { get; set; }

        public string boid { get; set; }

        public string fyid { get; set; }
        public string createdby { get; set; }
        public string createdon { get; set; }
        public string modifiedby { get; set; }
        public string modifiedon { get; set; }

    }

    /// <summary>
    /// Dispatch line. It repeats part details and adds the packing and shipment fields for each
    /// line.
    /// </summary>
    public class dtldispatchpackinglistmodel
    {
        public string id { get; set; }

        public string hdrid { get; set; }

        public string machineid { get; set; }

        public string partdesc { get; set; }
        public string variablespecification { get; set; }
        public string partno { get; set; }

        public string qty { get; set; }

        public string packingno { get; set; }
        /// <summary>
        /// Both packingtypeid and its text packingtype are carried, so the two can disagree if only
        /// one is set.
        /// </summary>
        public string packingtypeid { get; set; }
        public string packingtype { get; set; }

        /// <summary>
        /// Status, consignment number, vehicle and dispatch date are set for each line, not once on
        /// the header.
        /// </summary>
        public string dispatchstatus { get; set; }

        public string consignmentno { get; set; }
        public string vehicleno { get; set; }

        public string dispatchdate { get; set; }

        public string remarks { get; set; }
    }

}
