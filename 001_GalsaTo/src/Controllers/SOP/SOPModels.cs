/*
 * Declares the data shapes that the sales order processing controllers pass around: contract
 * review, planning items, the order header and its child rows, work orders, customized work orders
 * and dispatch records. Each class is a set of auto-properties with no behaviour, validation or
 * initialisers, so reference members start as null and value types start at zero or false. Child
 * records point to a parent only through shared key fields such as orderid, swoid, cwoid and daid,
 * which are strings except in Dispatchlcmodel. Amounts, quantities, rates and dates are mostly
 * strings, and parsing and arithmetic on them are left to the code that reads them.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Http;

namespace GalsaTo.Controllers.SOP
{
    #region Models
    /// <summary>
    /// Unlike most models here, id and oaid are int, so a missing value cannot be null and reads as
    /// 0. The yes/no flags are bool and default to false when a request leaves them out.
    /// </summary>
    public class ContractReviewModel
    {
        public int id { get; set; }
        public int oaid { get; set; }
        public string? crdate { get; set; }
        public string? dealerexpenses { get; set; }
        /// <summary>
        /// Nothing in the class ties this flag to emddetail and emddate. A false flag can sit
        /// beside filled detail fields, and the reverse; the same holds for securitydepositrequired
        /// and its two fields.
        /// </summary>
        public bool emddetailrequired { get; set; }
        public string? emddetail { get; set; }
        public string? emddate { get; set; }
        public bool securitydepositrequired { get; set; }
        public string? securitydepositdetail { get; set; }
        public string? securitydepositdate { get; set; }
        public string? ldclause { get; set; }
        public string? agreement { get; set; }
        public string? inspection { get; set; }
        public string? deliveryrequestedbycustomer { get; set; }
        /// <summary>
        /// The date fields on this model are strings in whatever format the caller sends, so
        /// comparing them as text orders them correctly only for year-first formats.
        /// </summary>
        public string? datecommittedbyproduction { get; set; }
        public string? qcandpackingdate { get; set; }
        public string? receivedbycustomerdate { get; set; }
        public string? stockorder { get; set; }
        public string? technicalquery { get; set; }
        public string? installationInfo { get; set; }
        public string? exciseexemption { get; set; }
        public bool ewaybillrequired { get; set; }
        public string? customerpendency { get; set; }
        public string? companypendency { get; set; }
        public string? contactuser { get; set; }
        public string? freight { get; set; }
        public string? remarks { get; set; }
        /// <summary>
        /// Three fixed review slots rather than a list, so a fourth review would need a new
        /// property.
        /// </summary>
        public string? reviewone { get; set; }
        public string? reviewtwo { get; set; }
        public string? reviewthree { get; set; }



    }
    /// <summary>
    /// Every member is a nullable string, including the ids and quantities, so a quantity such as
    /// "12.5" must be parsed before any arithmetic, and an absent one stays null rather than 0.
    /// </summary>
    public class PlanDataItemModel
    {
        public string? id { get; set; }
        public string? oaid { get; set; }
        public string? oano { get; set; }
        public string? planid { get; set; }
        public string? itemid { get; set; }
        public string? itemcode { get; set; }
        public string? oldcode { get; set; }
        public string? itemname { get; set; }
        public string? uom { get; set; }
        /// <summary>
        /// Each quantity is stored as supplied. finalqty, pendingforwo and the others are not
        /// derived here from domqty, expqty, stockqty or pendingqty, so no consistency between them
        /// is kept by this class.
        /// </summary>
        public string? domqty { get; set; }
        public string? expqty { get; set; }
        public string? stockqty { get; set; }
        public string? pendingqty { get; set; }
        public string? stock { get; set; }
        public string? onwo { get; set; }
        public string? wip { get; set; }
        public string? costprice { get; set; }
        public string? finalqty { get; set; }
        /// <summary>
        /// itemtypeid holds one type key while itemtype carries a list of itemtypemodel entries.
        /// The class does not require the chosen id to appear in that list, and the list is null
        /// until assigned.
        /// </summary>
        public string? itemtypeid { get; set; }
        public List<itemtypemodel>? itemtype { get; set; }
        public string? pendingforwo { get; set; }
        public string? onsalewo { get; set; }


    }
    public class itemtypemodel
    {
        /// <summary>
        /// Each entry repeats itemid, so a flat list of types covering several items can still be
        /// grouped per item.
        /// </summary>
        public string? itemid { get; set; }
        public string? typeid { get; set; }
        public string? typename { get; set; }

    }
    /// <summary>
    /// Holds three address blocks for the customer, the bill-to party and the consignee as parallel
    /// field sets with matching stems. The three country fields sit at the end of the class, apart
    /// from their blocks, so code copying one block into another must map each field by hand and
    /// include them.
    /// </summary>
    public class SOPheadermodel
    {
        public string? oaid { get; set; }
        public string? oano { get; set; }
        public string? oadate { get; set; }
        public string? customerid { get; set; }
        public string? customername { get; set; }
        public string? customeraddr1 { get; set; }
        public string? customeraddr2 { get; set; }
        public string? city { get; set; }
        public string? state { get; set; }
        public string? pin { get; set; }
        public string? customergstno { get; set; }
        public string? customercontactpersonname { get; set; }
        public string? customercontactpersonphone { get; set; }
        public string? customercontactpersondesignation { get; set; }
        public string? customercontactpersondepartment { get; set; }
        public string? billtocustomerid { get; set; }
        public string? billtocustomername { get; set; }
        public string? billtocustomeraddr1 { get; set; }
        public string? billtocustomeraddr2 { get; set; }
        public string? billtocity { get; set; }
        public string? billtostate { get; set; }
        public string? billtopin { get; set; }
        public string? billtocustomergstno { get; set; }
        public string? consigneecustomerid { get; set; }
        public string? consigneecustomername { get; set; }
        public string? consigneecustomeraddr1 { get; set; }
        public string? consigneecustomeraddr2 { get; set; }
        public string? consigneecity { get; set; }
        public string? consigneestate { get; set; }
        public string? consigneepin { get; set; }
        public string? consigneecustomergstno { get; set; }
        public string? custpono { get; set; }
        public string? custPodate { get; set; }
        public string? ourquoteno { get; set; }
        public string? ourquotedate { get; set; }
        /// <summary>
        /// The amount fields have no computed link between them. For example, a netamt of "1000"
        /// and an igstamt of "180" do not set orderamt to "1180"; any such total or check is done
        /// outside this class.
        /// </summary>
        public string? basicamt { get; set; }
        public string? discamt { get; set; }
        public string? netamt { get; set; }
        public string? igstamt { get; set; }
        public string? cgstamt { get; set; }
        public string? sgstamt { get; set; }
        public string? orderamt { get; set; }
        public string? cessamt { get; set; }
        public string? userid { get; set; }
        public string? orderstatus { get; set; }
        public string? confirmedbyuserid { get; set; }
        /// <summary>
        /// Each approval stage has only a user-id field and no timestamp, whereas cancellation
        /// pairs cancelledbyuserid with cancelledon.
        /// </summary>
        public string? approvedbymarketingheaduserid { get; set; }
        public string? approvedbycommercialuserid { get; set; }
        public string? approvedbyrandduserid { get; set; }
        public string? approvedbyproductionuserid { get; set; }
        public string? approvedbyceouserid { get; set; }
        public string? amendmentno { get; set; }
        public string? amendmentdate { get; set; }
        public string? cancelledon { get; set; }
        public string? cancelledbyuserid { get; set; }
        public string? remarks { get; set; }
        /// <summary>
        /// coid, boid and fyid recur with the same names and string type on many models in this
        /// file, so their values can be copied between header, detail and work order records
        /// without conversion.
        /// </summary>
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? fyid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? ordertype { get; set; }
        public string? marketexecutive { get; set; }
        public string? concessionaltax { get; set; }
        public string? advancereceived { get; set; }
        public string? packinginstructions { get; set; }
        public string? installationinfo { get; set; }
        public string? roundoff { get; set; }
        /// <summary>
        /// totalamtinfc, currency and conversionrate are stored independently. The class does not
        /// convert between foreign-currency and base amounts, so any conversion using
        /// conversionrate happens in the calling code.
        /// </summary>
        public string? totalamtinfc { get; set; }
        public string? currency { get; set; }
        public string? conversionrate { get; set; }
        public string? billtocountry { get; set; }
        public string? consigneecountry { get; set; }
        public string? country { get; set; }
    }
    /// <summary>
    /// One line of an order, linked to a header only through orderid. Nothing here checks that the
    /// orderid matches an existing SOPheadermodel.
    /// </summary>
    public class SOPdetailmodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? itemid { get; set; }
        public string? billingdescription { get; set; }
        public string? isfoc { get; set; }
        public string? issample { get; set; }
        public string? specialcode { get; set; }
        public string? packing { get; set; }
        public string? uom { get; set; }
        public string? gstid { get; set; }
        /// <summary>
        /// Each tax has both a rate and an amount, and neither is computed from the other. A netamt
        /// of "1000" with igstrate "18" leaves igstamt as whatever was supplied, not "180".
        /// </summary>
        public string? igstrate { get; set; }
        public string? sgstrate { get; set; }
        public string? cgstrate { get; set; }
        public string? cessrate { get; set; }
        public string? basicamount { get; set; }
        public string? mrp { get; set; }
        public string? rate { get; set; }
        public string? netrate { get; set; }
        public string? orderedquantity { get; set; }
        public string? itemdiscpercent { get; set; }
        public string? itemdiscamt { get; set; }
        public string? netamt { get; set; }
        public string? igstamt { get; set; }
        public string? cgstamt { get; set; }
        public string? sgstamt { get; set; }
        public string? cessamt { get; set; }
        public string? totalamt { get; set; }
        public string? remarks { get; set; }
        public string? qtyalreadydispatched { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? fyid { get; set; }
        /// <summary>
        /// isfoc and issample are strings rather than bools, so their true/false encoding is set by
        /// the caller. focqty is not checked against orderedquantity.
        /// </summary>
        public string? focqty { get; set; }
        public string? technicalspecs { get; set; }
        public string? hsncode { get; set; }
        /// <summary>
        /// The amounts in foreign currency sit beside the base-currency rate and totalamt with no
        /// conversion between them in this class.
        /// </summary>
        public string? totalamtinfc { get; set; }
        public string? rateinfc { get; set; }
    }
    /// <summary>
    /// srno is a string, so sorting rows by it as text puts "10" before "2" unless the caller
    /// parses it. percent and amount are both stored, with nothing making the percentages add up or
    /// deriving one from the other.
    /// </summary>
    public class SOPpaymenttermmodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? srno { get; set; }
        public string? paymenttermid { get; set; }
        public string? paymentterm { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? percent { get; set; }
        public string? amount { get; set; }

    }
    /// <summary>
    /// Nothing in the class stops one orderid and itemid pair from appearing in several rows.
    /// qtytobedispatch and dispatchqty are kept separately, and no remaining quantity is stored or
    /// derived.
    /// </summary>
    public class SOPdeliveryschedulemodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? itemid { get; set; }
        public string? remarks { get; set; }
        public string? deliverydate { get; set; }
        public string? qtytobedispatch { get; set; }
        public string? dispatchqty { get; set; }
        public string? dispatchon { get; set; }
        public string? deliverydatebyproduction { get; set; }
    }
    /// <summary>
    /// Ties accessory rows to an order line through orderid and itemid. The property names use the
    /// stem accessorie as they stand, so incoming JSON or form fields must use those exact names to
    /// bind.
    /// </summary>
    public class SOPaccessoriesmodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? itemid { get; set; }
        public string? accessorieid { get; set; }
        public string? accessorieqty { get; set; }
        public string? accessoriebrand { get; set; }
    }
    /// <summary>
    /// SOPtermsandconditionsmodel, SOPdocumentsrequiredmodel, SOPpackinginstructionmodel and
    /// SOPinstallationinfomodel share one layout: orderid, a srno position, a master id, its text,
    /// and audit fields. The text is stored beside the id, so once saved it can differ from the
    /// master record it was taken from.
    /// </summary>
    public class SOPtermsandconditionsmodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? srno { get; set; }
        public string? termsandconditionsid { get; set; }
        public string? termsandcondition { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }
    /// <summary>
    /// documentid and documentinfo play the id-and-text role here; srno again needs parsing before
    /// numeric ordering.
    /// </summary>
    public class SOPdocumentsrequiredmodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? srno { get; set; }
        public string? documentid { get; set; }
        public string? documentinfo { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }
    /// <summary>
    /// SOPheadermodel also has a single packinginstructions string, and nothing links it to these
    /// rows, so the two can disagree.
    /// </summary>
    public class SOPpackinginstructionmodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? srno { get; set; }
        public string? packinginstructionid { get; set; }
        public string? packinginstruction { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }
    /// <summary>
    /// Like packing instructions, these rows exist alongside the header's installationinfo string
    /// with no link keeping them in step.
    /// </summary>
    public class SOPinstallationinfomodel
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? srno { get; set; }
        public string? installationid { get; set; }
        public string? installationinfo { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }
    /// <summary>
    /// Lacks the audit fields the other order rows carry. percent and amount sit side by side with
    /// no computation between them, so a 10 percent discount on 1000 yields an amount of 100 only
    /// if the caller sets it.
    /// </summary>
    public class SopDiscSummary
    {
        public string? id { get; set; }
        public string? orderid { get; set; }
        public string? srno { get; set; }
        public string? discount { get; set; }
        public string? percent { get; set; }
        public string? amount { get; set; }
    }
    /// <summary>
    /// Keyed by swoid and tied to an order through oaid and to one item through itemid. itemname
    /// and itemcode are held as text beside itemid, not looked up, so they keep whatever was
    /// supplied.
    /// </summary>
    public class SOPworkorderheadermodel
    {
        public string? swoid { get; set; }
        public string? swono { get; set; }
        public string? swodate { get; set; }
        public string? oaid { get; set; }
        public string? itemid { get; set; }
        public string? itemname { get; set; }
        public string? itemcode { get; set; }
        public string? remarks { get; set; }
        public string? bomid { get; set; }
        public string? bomtype { get; set; }
        public string? prdntargetdate { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? fyid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? businesssegmentid { get; set; }
        public string? tobecheckedby { get; set; }
        /// <summary>
        /// urgent is a string rather than a bool, so its encoding of yes and no is set by whoever
        /// writes it.
        /// </summary>
        public string? urgent { get; set; }
        public string? reliefremarks { get; set; }
    }
    /// <summary>
    /// A two-field subset of the work order header, holding only the key and the remarks text.
    /// </summary>
    public class SOPworkorderheaderRemarksmodel
    {
        public string? swoid { get; set; }
        public string? remarks { get; set; }
    }
    /// <summary>
    /// Linked to its header by swoid. Many members ending in id hold keys to other records as
    /// strings, and the class performs no check that those keys exist.
    /// </summary>
    public class SOPworkorderdetailmodel
    {
        public string? id { get; set; }
        public string? swoid { get; set; }
        public string? itemid { get; set; }
        public string? itemname { get; set; }
        public string? itemcode { get; set; }
        public string? remarks { get; set; }
        public string? bomid { get; set; }
        public string? bomtype { get; set; }
        public string? prdntargetitemdate { get; set; }
        public string? ldid { get; set; }
        public string? thicknesid { get; set; }
        public string? fittingid { get; set; }
        public string? counterangel { get; set; }
        public string? innerline { get; set; }
        public string? outerline { get; set; }
        public string? noofline { get; set; }
        public string? drawingno { get; set; }
        public string? blankno { get; set; }
        public string? qty { get; set; }
        public string? uom { get; set; }
        public string? orderqty { get; set; }
        public string? statusid { get; set; }
        public string? dispatchdate { get; set; }
        public string? delivereddate { get; set; }
        /// <summary>
        /// delaydays is stored, not derived from dispatchdate and delivereddate, so it keeps its
        /// supplied value if either date changes.
        /// </summary>
        public string? delaydays { get; set; }
        public string? cncremarks { get; set; }
        public string? assigneddeptid { get; set; }
        public string? holesizeid { get; set; }
        public string? catgid { get; set; }
        public string? reliefid { get; set; }
        public string? itemcatg { get; set; }
        public string? segmentid { get; set; }
        public string? typeid { get; set; }
        public string? formulaid { get; set; }
        public string? segmentqty { get; set; }
        public string? forecastrefdate { get; set; }
        public string? forecastremarks { get; set; }
        /// <summary>
        /// issuspect is a string flag paired with suspectremarks; nothing requires remarks when the
        /// flag is set.
        /// </summary>
        public string? issuspect { get; set; }
        public string? suspectremarks { get; set; }
    }
    /// <summary>
    /// A generic id and value pair scoped to one work order and item through swoid and itemid.
    /// </summary>
    public class buisnesssegment_wo
    {
        public string? id { get; set; }
        public string? value { get; set; }
        public string? swoid { get; set; }
        public string? itemid { get; set; }
    }
    /// <summary>
    /// min, max and average are separate strings with no check that min ≤ average ≤ max. kgs is
    /// likewise not computed from batchkgs and percentage; a 500 batchkgs row at 20 percentage
    /// shows 100 kgs only if the caller sets it.
    /// </summary>
    public class feedformulation_wo
    {
        public string? feedtypeid { get; set; }
        public string? rmtypeid { get; set; }
        public string? itemid { get; set; }
        public string? batchkgs { get; set; }
        public string? percentage { get; set; }
        public string? kgs { get; set; }
        public string? swoid { get; set; }
        public string? min { get; set; }
        public string? max { get; set; }
        public string? average { get; set; }
    }
    /// <summary>
    /// Carries its own cwoid key and links back to a standard work order through swoid and to the
    /// order through oaid.
    /// </summary>
    public class SOPcustomizedworkorderheadermodel
    {
        public string? cwoid { get; set; }
        public string? cwono { get; set; }
        public string? cwodate { get; set; }
        public string? swoid { get; set; }
        public string? oaid { get; set; }
        public string? ordertype { get; set; }
        public string? prdntargetdate { get; set; }
        public string? businesssegmentid { get; set; }
        public string? remarks { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? fyid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? plantname { get; set; }
        public string? tobecheckedby { get; set; }
    }
    /// <summary>
    /// Joined to its header by cwoid. itemseq and plnsqnno are strings, so ordering by them as text
    /// puts "10" before "9" unless parsed first.
    /// </summary>
    public class SOPcustomizedworkorderdetailmodel
    {
        public string? id { get; set; }
        public string? cwoid { get; set; }
        public string? itemid { get; set; }
        public string? itemname { get; set; }
        public string? itemcode { get; set; }
        public string? prdntargetitemdate { get; set; }
        public string? qty { get; set; }
        public string? uom { get; set; }
        public string? orderqty { get; set; }
        public string? assigneddeptid { get; set; }
        public string? remarks { get; set; }
        public string? itemseq { get; set; }
        public string? drawingno { get; set; }
        public string? revdetail { get; set; }
        /// <summary>
        /// gearboxdtl and motordtl hold free text while gearboxitemid and motoritemid hold keys,
        /// and the class does not keep each text-and-key pair in step.
        /// </summary>
        public string? gearboxdtl { get; set; }
        public string? motordtl { get; set; }
        public string? extraspare { get; set; }
        public string? parameter1 { get; set; }
        public string? parameter2 { get; set; }
        public string? plnsqnno { get; set; }
        public string? status { get; set; }
        public string? gearboxitemid { get; set; }
        public string? motoritemid { get; set; }
        public string? vehicletypeid { get; set; }
        public string? consignmentno { get; set; }
    }
    /// <summary>
    /// Repeats the three address blocks of SOPheadermodel and adds phone fields, but under partly
    /// different names such as consigneeid versus consigneecustomerid, so copying an order header
    /// into a dispatch header needs an explicit field-by-field mapping.
    /// </summary>
    public class Dispatchheader
    {
        public string? id { get; set; }
        public string? coid { get; set; }
        public string? boid { get; set; }
        public string? irdid { get; set; }
        public string? oaids { get; set; }
        public string? invprefix { get; set; }
        public string? invpostfix { get; set; }
        public string? billseriesid { get; set; }
        public string? dano { get; set; }
        public string? dadate { get; set; }
        public string? wono { get; set; }
        public string? wodate { get; set; }
        public string? customerid { get; set; }
        public string? customername { get; set; }
        public string? customeraddr1 { get; set; }
        public string? customeraddr2 { get; set; }
        public string? city { get; set; }
        public string? state { get; set; }
        public string? pin { get; set; }
        public string? country { get; set; }
        public string? phone { get; set; }
        public string? customergstno { get; set; }
        public string? billtocustomerid { get; set; }
        public string? billtocustomername { get; set; }
        public string? billtocustomeraddr1 { get; set; }
        public string? billtocustomeraddr2 { get; set; }
        public string? billtocity { get; set; }
        public string? billtostate { get; set; }
        public string? billtopin { get; set; }
        public string? billtocountry { get; set; }
        public string? billtophone { get; set; }
        public string? billtocustomergstno { get; set; }
        public string? consigneeid { get; set; }
        public string? consigneecustomername { get; set; }
        public string? consigneecustomeraddr1 { get; set; }
        public string? consigneecustomeraddr2 { get; set; }
        public string? consigneecity { get; set; }
        public string? consigneestate { get; set; }
        public string? consigneepin { get; set; }
        public string? consigneecountry { get; set; }
        public string? consigneecustomergstno { get; set; }
        public string? freight { get; set; }
        public string? pytdetailid { get; set; }
        public string? pytdetail { get; set; }
        public string? specialinstruction { get; set; }
        public string? remarks { get; set; }
        public string? userid { get; set; }
        public string? fyid { get; set; }
        public string? confirmed { get; set; }
        public string? confirmedbyuserid { get; set; }
        public string? confirmedon { get; set; }
        public string? revisedbyuserid { get; set; }
        public string? revisedon { get; set; }
        public string? cancelledon { get; set; }
        public string? cancelledbyuserid { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        public string? ordertype { get; set; }
        public string? revisedno { get; set; }
        public string? deliverytypeid { get; set; }
        /// <summary>
        /// pendingamount and freightamount are strings stored as supplied; neither is computed from
        /// the dispatch lines.
        /// </summary>
        public string? pendingamount { get; set; }
        public string? freightamount { get; set; }
        public string? freighttypeid { get; set; }
        public string? deliveryarea { get; set; }
        public string? tobecheckedby { get; set; }
    }
    /// <summary>
    /// Linked to a dispatch through daid and to an order through oaid and oano. orderedquantity,
    /// qtybooked, qtytodispatch and dispatched_qty are separate strings, so no rule here keeps
    /// dispatched_qty at or below orderedquantity.
    /// </summary>
    public class Dispatchdtl
    {
        public string? id { get; set; }
        public string? fyid { get; set; }
        public string? daid { get; set; }
        public string? oano { get; set; }
        public string? oaid { get; set; }
        public string? itemid { get; set; }
        public string? uom { get; set; }
        public string? hsncode { get; set; }
        public string? gstid { get; set; }
        public string? orderedquantity { get; set; }
        public string? qtybooked { get; set; }
        public string? qtytodispatch { get; set; }
        public string? totalamt { get; set; }
        public string? collectedfrom { get; set; }
        public string? collectfrmdate { get; set; }
        public string? remarks { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
        /// <summary>
        /// dispatched_qty keeps an underscore that the other names lack, so incoming data must use
        /// that exact spelling to bind.
        /// </summary>
        public string? dispatched_qty { get; set; }
        public string? dispatchremarks { get; set; }
        public string? rate { get; set; }
        public string? nextdeliverydate { get; set; }
        public string? igstamt { get; set; }
        public string? sgstamt { get; set; }
        public string? cgstamt { get; set; }
    }
    /// <summary>
    /// Route details for one dispatch, linked by daid. Every route field is free text with no
    /// lookup or validation.
    /// </summary>
    public class Dispatchexpcarriage
    {
        public string? id { get; set; }
        public string? daid { get; set; }
        public string? precarriageby { get; set; }
        public string? placeofreceiptbyprecarriage { get; set; }
        public string? vesselflightno { get; set; }
        public string? portofloading { get; set; }
        public string? portofdischarge { get; set; }
        public string? postcarriageby { get; set; }
        public string? placeofreceiptbypostcarriage { get; set; }
        public string? finaldestination { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }
    /// <summary>
    /// amount is not computed from quantity and rate; quantity "2" at rate "50" gives amount "100"
    /// only if the caller sets it, and the tax amounts and rates are stored the same way.
    /// </summary>
    public class Dispatchlevies
    {
        public string? id { get; set; }
        public string? daid { get; set; }
        public string? levyid { get; set; }
        public string? quantity { get; set; }
        public string? rate { get; set; }
        public string? amount { get; set; }
        public string? hsncode { get; set; }
        public string? gstid { get; set; }
        public string? igstamt { get; set; }
        public string? cgstamt { get; set; }
        public string? sgstamt { get; set; }
        public string? igstrate { get; set; }
        public string? cgstrate { get; set; }
        public string? sgstrate { get; set; }
    }
    /// <summary>
    /// id and daid are long here while Dispatchheader.id is a string, so matching an LC row to its
    /// dispatch needs that string parsed. An unset id or daid reads as 0, not null.
    /// </summary>
    public class Dispatchlcmodel
    {
        public long id { get; set; }
        public long daid { get; set; }
        public string? lcno { get; set; }
        public string? lcdate { get; set; }
        public string? lcamendmentno { get; set; }
        public string? lcamendmentdate { get; set; }
        public string? lcdescription { get; set; }
        public string? lcbankname { get; set; }
        public string? lcbankbranch { get; set; }
        public string? lcareacode { get; set; }
        public string? lctinno { get; set; }
        public string? lcvatno { get; set; }
        public string? createdby { get; set; }
        public string? createdon { get; set; }
        public string? modifiedby { get; set; }
        public string? modifiedon { get; set; }
    }
    #endregion
}
