-- db_sop, the SOP reports: print data of orders and invoices, the order and sales registers, the work-order reports and the
-- sales forecast, computed from the orders, work orders and dispatch advices of the sales module and the invoices of db_sop.salesinvoice.sql.
-- A sale is an invoice (invno given) that is not cancelled; dates come as text (yyyy-MM-dd or dd/MM/yyyy).

DELIMITER //

-- Print of an invoice: the company and branch, the invoice, its lines with the item.
CREATE PROCEDURE pr_printjobworkdata(coid INT, boid INT, invid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT c.id AS coid, c.name AS companyname, b.name AS branchname FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT s.* FROM salesinvoice s WHERE s.id = invid;
  SELECT d.id, d.invid, d.oaid, d.itemid, i.itemcode, i.itemname, i.hsncode, d.billingdescription, d.uom, d.rate, d.qtytodispatch, d.netamt,
         d.igstrate, d.cgstrate, d.sgstrate, d.igstamt, d.cgstamt, d.sgstamt, d.totalamt, d.batch
    FROM salesinvoicedetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.invid = invid ORDER BY d.id;
END //

-- Print of a customer order: the company, the order, its lines, payment terms, terms and conditions and delivery schedule.
CREATE PROCEDURE pr_printcustomerorder(coid INT, boid INT, oaid INT, revisedid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT c.id AS coid, c.name AS companyname, b.name AS branchname FROM db_general.company c LEFT JOIN db_general.branch b ON b.id = boid WHERE c.id = coid;
  SELECT o.* FROM customerorder o WHERE o.id = oaid;
  SELECT d.*, i.itemcode, i.itemname FROM customerorderdetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.orderid = oaid ORDER BY d.id;
  SELECT p.srno, p.paymentterm, p.percent, p.amount FROM customerorderpaymentterm p WHERE p.orderid = oaid ORDER BY p.id;
  SELECT t.srno, t.termsandcondition FROM customerordertnc t WHERE t.orderid = oaid ORDER BY t.id;
  SELECT s.itemid, s.deliverydate, s.qtytobedispatch, s.deliverydatebyproduction, s.remarks FROM customerorderdelivery s WHERE s.orderid = oaid ORDER BY s.id;
END //

-- Print of a domestic invoice: the company, the invoice, its lines, levies, payment terms and transport.
CREATE PROCEDURE pr_printcustomerinvoice(coid INT, boid INT, id BIGINT, userid INT, accesstoken VARCHAR(500))
BEGIN
  CALL pr_printjobworkdata(coid, boid, id, userid, accesstoken);
  SELECT l.* FROM salesinvoicelevies l WHERE l.invid = id ORDER BY l.id;
  SELECT p.* FROM salesinvoicepaymentterm p WHERE p.invid = id ORDER BY p.id;
  SELECT t.* FROM salesinvoicetransport t WHERE t.invid = id ORDER BY t.id;
END //

-- Print of an export invoice: the company, the invoice, its lines, LCs, export carriage, packing list and payment terms.
CREATE PROCEDURE pr_printcustomerinvoiceexport(coid INT, boid INT, id BIGINT, userid INT, accesstoken VARCHAR(500))
BEGIN
  CALL pr_printjobworkdata(coid, boid, id, userid, accesstoken);
  SELECT l.* FROM salesinvoicelc l WHERE l.invid = id ORDER BY l.id;
  SELECT e.* FROM salesinvoiceexpcarriage e WHERE e.invid = id ORDER BY e.id;
  SELECT p.* FROM salesinvoicepacking p WHERE p.invid = id ORDER BY p.id;
  SELECT p.* FROM salesinvoicepaymentterm p WHERE p.invid = id ORDER BY p.id;
END //

-- The filters of the registers: business segments, market executives (users), customers.
CREATE PROCEDURE pr_report_commanapiforcustomerorder(coid INT, boid INT, fyid INT)
BEGIN
  SELECT b.id, b.name FROM db_masters.businesssegment b WHERE b.isactive = 1 ORDER BY b.name;
  SELECT u.id, IFNULL(u.name, u.username) AS name FROM db_general.users u WHERE u.isactive = 1 ORDER BY name;
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'C' AND (IFNULL(coid, 0) = 0 OR p.coid = coid OR p.coid IS NULL) ORDER BY p.name;
END //

-- The orders dated fromdate..todate (customer, segment of the customer, market executive when given) with their invoiced value.
CREATE PROCEDURE pr_report_customerorderregister(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30),
  businesssegement INT, marketexecutive INT, custid BIGINT)
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.city, o.custpono, o.custPodate, o.ordertype, o.marketexecutive, o.orderstatus,
         o.basicamt, o.discamt, o.netamt, o.igstamt, o.cgstamt, o.sgstamt, o.orderamt,
         (SELECT IFNULL(SUM(d.totalamt), 0) FROM salesinvoicedetail d JOIN salesinvoice s ON s.id = d.invid
           WHERE d.oaid = o.id AND s.invno IS NOT NULL AND s.cancelledon IS NULL) AS invoicedamt
    FROM customerorder o LEFT JOIN db_masters.party p ON p.id = o.customerid
   WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(custid, 0) = 0 OR o.customerid = custid)
     AND (IFNULL(businesssegement, 0) = 0 OR p.segmentid = businesssegement) AND (IFNULL(marketexecutive, 0) = 0 OR o.marketexecutive = marketexecutive)
     AND (IFNULL(fromdate, '') = '' OR o.oadate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR o.oadate <= db_general.fn_todate(todate))
   ORDER BY o.oadate, o.id;
END //

-- Order lines (filters as the order register) with what followed them: work-order, IRD, dispatch-advice and invoiced quantities.
CREATE PROCEDURE pr_report_customerorder_WO_IRD_DTL(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30),
  businesssegement INT, marketexecutive INT, custid BIGINT)
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.customername, o.orderstatus, d.itemid, i.itemcode, i.itemname, d.orderedquantity,
         (SELECT IFNULL(SUM(w.qty), 0) FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid WHERE h.oaid = o.id AND w.itemid = d.itemid) AS woqty,
         (SELECT IFNULL(SUM(r.qty), 0) FROM irddetail r JOIN ird h ON h.id = r.irdid WHERE h.oaid = o.id AND r.itemid = d.itemid) AS irdqty,
         (SELECT IFNULL(SUM(x.qtytodispatch), 0) FROM dispatchadvicedetail x WHERE x.oaid = o.id AND x.itemid = d.itemid) AS daqty,
         IFNULL(d.qtyalreadydispatched, 0) AS dispatchedqty,
         (SELECT IFNULL(SUM(v.qtytodispatch), 0) FROM salesinvoicedetail v JOIN salesinvoice s ON s.id = v.invid
           WHERE v.oaid = o.id AND v.itemid = d.itemid AND s.invno IS NOT NULL AND s.cancelledon IS NULL) AS invoicedqty
    FROM customerorder o JOIN customerorderdetail d ON d.orderid = o.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
    LEFT JOIN db_masters.party p ON p.id = o.customerid
   WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(custid, 0) = 0 OR o.customerid = custid)
     AND (IFNULL(businesssegement, 0) = 0 OR p.segmentid = businesssegement) AND (IFNULL(marketexecutive, 0) = 0 OR o.marketexecutive = marketexecutive)
     AND (IFNULL(fromdate, '') = '' OR o.oadate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR o.oadate <= db_general.fn_todate(todate))
   ORDER BY o.oadate, o.id, d.id;
END //

-- Customer orders against sales work orders: each order line's quantity, the quantity its work orders make, and the rest.
CREATE PROCEDURE pr_report_covsworeport(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT t.*, t.orderedquantity - t.woqty AS pendingqty
    FROM (SELECT o.id AS oaid, o.oano, o.oadate, o.customername, d.itemid, i.itemcode, i.itemname, d.orderedquantity,
                 (SELECT IFNULL(SUM(w.qty), 0) FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid WHERE h.oaid = o.id AND w.itemid = d.itemid) AS woqty,
                 (SELECT GROUP_CONCAT(DISTINCT h.swono) FROM saleworkorder h WHERE h.oaid = o.id) AS swonos
            FROM customerorder o JOIN customerorderdetail d ON d.orderid = o.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
           WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid)
             AND (IFNULL(fromdate, '') = '' OR o.oadate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR o.oadate <= db_general.fn_todate(todate))) t
   ORDER BY t.oadate, t.oaid;
END //

-- Day-wise sale register: the invoice lines dated fromdate..todate (of the customer and item when given), then the totals of each day.
CREATE PROCEDURE pr_report_daywisesaleregister(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30), custid BIGINT, itemid BIGINT)
BEGIN
  SELECT s.invdate, s.id AS invid, s.invno, s.customerid, s.customername, d.itemid, i.itemcode, i.itemname, d.qtytodispatch AS qty, d.rate,
         d.netamt, d.igstamt, d.cgstamt, d.sgstamt, d.totalamt
    FROM salesinvoice s JOIN salesinvoicedetail d ON d.invid = s.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE s.invno IS NOT NULL AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(custid, 0) = 0 OR s.customerid = custid) AND (IFNULL(itemid, 0) = 0 OR d.itemid = itemid)
     AND (IFNULL(fromdate, '') = '' OR s.invdate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR s.invdate <= db_general.fn_todate(todate))
   ORDER BY s.invdate, s.id, d.id;
  CALL pr_rpt_daywisesaleregister(coid, boid, fyid, fromdate, todate, custid, itemid);
END //

-- The sales of each day dated fromdate..todate (of the customer and item when given): invoices, quantity, value and taxes.
CREATE PROCEDURE pr_rpt_daywisesaleregister(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30), custid BIGINT, itemid BIGINT)
BEGIN
  SELECT s.invdate, COUNT(DISTINCT s.id) AS invoices, SUM(d.qtytodispatch) AS qty, SUM(d.netamt) AS netamt, SUM(d.igstamt) AS igstamt,
         SUM(d.cgstamt) AS cgstamt, SUM(d.sgstamt) AS sgstamt, SUM(d.totalamt) AS totalamt
    FROM salesinvoice s JOIN salesinvoicedetail d ON d.invid = s.id
   WHERE s.invno IS NOT NULL AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(custid, 0) = 0 OR s.customerid = custid) AND (IFNULL(itemid, 0) = 0 OR d.itemid = itemid)
     AND (IFNULL(fromdate, '') = '' OR s.invdate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR s.invdate <= db_general.fn_todate(todate))
   GROUP BY s.invdate ORDER BY s.invdate;
END //

-- Item-wise sale register dated fromdate..todate (item category, item type, comma list of items when given).
CREATE PROCEDURE pr_report_itemwisesaleregister(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30), catgid INT, itemtypeid INT, itemid VARCHAR(4000))
BEGIN
  SELECT d.itemid, i.itemcode, i.itemname, i.itemcategoryid, COUNT(DISTINCT s.id) AS invoices, SUM(d.qtytodispatch) AS qty, SUM(d.netamt) AS netamt,
         SUM(d.igstamt) AS igstamt, SUM(d.cgstamt) AS cgstamt, SUM(d.sgstamt) AS sgstamt, SUM(d.totalamt) AS totalamt
    FROM salesinvoice s JOIN salesinvoicedetail d ON d.invid = s.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE s.invno IS NOT NULL AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(catgid, 0) = 0 OR i.itemcategoryid = catgid)
     AND (IFNULL(itemtypeid, 0) = 0 OR EXISTS (SELECT 1 FROM db_mm.item_type t WHERE t.itemid = d.itemid AND t.typeid = itemtypeid))
     AND (IFNULL(itemid, '') IN ('', '0') OR FIND_IN_SET(d.itemid, REPLACE(itemid, ' ', '')))
     AND (IFNULL(fromdate, '') = '' OR s.invdate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR s.invdate <= db_general.fn_todate(todate))
   GROUP BY d.itemid, i.itemcode, i.itemname, i.itemcategoryid ORDER BY i.itemname;
END //

-- Customer-wise sale register dated fromdate..todate (customer, its segment and associate, market executive of the orders when given).
CREATE PROCEDURE pr_report_customersaleregister(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30),
  businesssegement INT, marketexecutive INT, custid BIGINT, associateid INT)
BEGIN
  SELECT s.customerid, s.customername, COUNT(*) AS invoices, SUM(s.netamt) AS netamt, SUM(s.igstamt) AS igstamt, SUM(s.cgstamt) AS cgstamt,
         SUM(s.sgstamt) AS sgstamt, SUM(s.invamt) AS invamt
    FROM salesinvoice s LEFT JOIN db_masters.party p ON p.id = s.customerid
   WHERE s.invno IS NOT NULL AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(custid, 0) = 0 OR s.customerid = custid) AND (IFNULL(businesssegement, 0) = 0 OR p.segmentid = businesssegement)
     AND (IFNULL(associateid, 0) = 0 OR p.associateacid = associateid)
     AND (IFNULL(marketexecutive, 0) = 0 OR EXISTS (SELECT 1 FROM customerorder o WHERE FIND_IN_SET(o.id, s.oaids) AND o.marketexecutive = marketexecutive))
     AND (IFNULL(fromdate, '') = '' OR s.invdate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR s.invdate <= db_general.fn_todate(todate))
   GROUP BY s.customerid, s.customername ORDER BY s.customername;
END //

-- A page of the invoiced lines (item code or name or invoice number LIKE search; category and item when given), then the total count.
CREATE PROCEDURE pr_getitemlistfromsale(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), searchtype VARCHAR(20), categoryid INT, itemid INT)
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS d.id, s.id AS invid, s.invno, s.invdate, s.customername, d.itemid, i.itemcode, i.itemname, d.uom, d.qtytodispatch AS qty,
         d.rate, d.netamt, d.totalamt
    FROM salesinvoice s JOIN salesinvoicedetail d ON d.invid = s.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE s.invno IS NOT NULL AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid) AND (IFNULL(itemid, 0) = 0 OR d.itemid = itemid)
     AND (IFNULL(search, '') = '' OR i.itemcode LIKE CONCAT('%', search, '%') OR i.itemname LIKE CONCAT('%', search, '%') OR s.invno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, IF(sort = 'invdate', s.invdate, LPAD(d.id, 20, '0'))), NULL) DESC,
            IF(sort = 'itemname', i.itemname, IF(sort = 'invdate', s.invdate, LPAD(d.id, 20, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of the sales work-order lines (work orders dated fromdate..todate; die ld/thickness/fitting, line status; number, customer or
-- blank LIKE search), then the total count.
CREATE PROCEDURE pr_getsaleworkorderreport(PageNumber BIGINT, PageSize BIGINT, coid INT, boid INT, fyid INT, userid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), search VARCHAR(200), fromdate VARCHAR(30), todate VARCHAR(30), ldid INT, thicknesid INT, fittingid INT, statusid INT)
BEGIN
  DECLARE v_size BIGINT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip BIGINT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS w.id, h.id AS swoid, h.swono, h.swodate, h.status, o.oano, o.customername, w.itemid, w.itemcode, w.itemname, w.blankno,
         w.drawingno, w.ldid, w.thicknesid, w.fittingid, w.qty, w.uom, w.statusid, w.prdntargetitemdate, w.dispatchdate, w.delivereddate, w.remarks
    FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid LEFT JOIN customerorder o ON o.id = h.oaid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(ldid, 0) = 0 OR w.ldid = ldid) AND (IFNULL(thicknesid, 0) = 0 OR w.thicknesid = thicknesid)
     AND (IFNULL(fittingid, 0) = 0 OR w.fittingid = fittingid) AND (IFNULL(statusid, 0) = 0 OR w.statusid = statusid)
     AND (IFNULL(fromdate, '') = '' OR h.swodate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR h.swodate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR h.swono LIKE CONCAT('%', search, '%') OR o.customername LIKE CONCAT('%', search, '%') OR w.blankno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'swono', LPAD(h.swono, 20, '0'), LPAD(w.id, 20, '0')), NULL) DESC, IF(sort = 'swono', LPAD(h.swono, 20, '0'), LPAD(w.id, 20, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The sales work-order lines dated fromdate..todate (die filters, comma list of items), then the quantity of each item.
CREATE PROCEDURE pr_getsaleworkorderreportlist(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30), ldid INT, thicknesid INT,
  fittingid INT, itemid VARCHAR(4000))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_wo;
  CREATE TEMPORARY TABLE tmp_wo AS
    SELECT w.id, h.id AS swoid, h.swono, h.swodate, o.customername, w.itemid, w.itemcode, w.itemname, w.blankno, w.qty, w.uom, w.statusid, w.prdntargetitemdate
      FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid LEFT JOIN customerorder o ON o.id = h.oaid
     WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(ldid, 0) = 0 OR w.ldid = ldid) AND (IFNULL(thicknesid, 0) = 0 OR w.thicknesid = thicknesid)
       AND (IFNULL(fittingid, 0) = 0 OR w.fittingid = fittingid) AND (IFNULL(itemid, '') IN ('', '0') OR FIND_IN_SET(w.itemid, REPLACE(itemid, ' ', '')))
       AND (IFNULL(fromdate, '') = '' OR h.swodate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR h.swodate <= db_general.fn_todate(todate));
  SELECT t.* FROM tmp_wo t ORDER BY t.swodate, t.id;
  SELECT t.itemid, t.itemcode, t.itemname, COUNT(*) AS linecount, SUM(t.qty) AS qty FROM tmp_wo t GROUP BY t.itemid, t.itemcode, t.itemname ORDER BY t.itemname;
  DROP TEMPORARY TABLE tmp_wo;
END //

-- The die blanks of the sales work-order lines dated fromdate..todate (die filters, die category, relief, hole size, status, the user who made it).
CREATE PROCEDURE pr_getdieblankreportlist(coid INT, boid INT, fyid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30), ldid INT, thicknesid INT,
  fittingid INT, diecat INT, releif INT, holesize INT, wostatus INT, useridfilter INT)
BEGIN
  SELECT w.id, h.swono, h.swodate, o.customername, w.itemid, w.itemcode, w.itemname, w.blankno, w.drawingno, w.catgid, w.reliefid, w.holesizeid,
         w.ldid, w.thicknesid, w.fittingid, w.counterangel, w.innerline, w.outerline, w.noofline, w.qty, w.statusid, h.createdby
    FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid LEFT JOIN customerorder o ON o.id = h.oaid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(ldid, 0) = 0 OR w.ldid = ldid) AND (IFNULL(thicknesid, 0) = 0 OR w.thicknesid = thicknesid)
     AND (IFNULL(fittingid, 0) = 0 OR w.fittingid = fittingid) AND (IFNULL(diecat, 0) = 0 OR w.catgid = diecat) AND (IFNULL(releif, 0) = 0 OR w.reliefid = releif)
     AND (IFNULL(holesize, 0) = 0 OR w.holesizeid = holesize) AND (IFNULL(wostatus, 0) = 0 OR w.statusid = wostatus)
     AND (IFNULL(useridfilter, 0) = 0 OR h.createdby = useridfilter)
     AND (IFNULL(fromdate, '') = '' OR h.swodate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR h.swodate <= db_general.fn_todate(todate))
   ORDER BY h.swodate, w.id;
END //

-- Sales forecast: the quantity of the work-order lines due (production target date) fromdate..todate, by customer, city, month and item category.
CREATE PROCEDURE pr_report_saleforecastreportdata(coid INT, boid INT, fyid INT, userid INT, itemcategoryid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT o.customername AS custname, o.city AS custcity, DATE_FORMAT(w.prdntargetitemdate, '%M-%Y') AS monthname, i.itemcategoryid AS itemcat,
         c.name AS itemcategory, COUNT(*) AS linecount, SUM(w.qty) AS qty, SUM(IFNULL(w.issuspect, '') = '1') AS suspectlines
    FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid LEFT JOIN customerorder o ON o.id = h.oaid
    LEFT JOIN db_mm.itemmaster i ON i.id = w.itemid LEFT JOIN db_mm.itemcategory c ON c.id = i.itemcategoryid
   WHERE w.prdntargetitemdate IS NOT NULL AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(itemcategoryid, 0) = 0 OR i.itemcategoryid = itemcategoryid)
     AND (IFNULL(fromdate, '') = '' OR w.prdntargetitemdate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR w.prdntargetitemdate <= db_general.fn_todate(todate))
   GROUP BY o.customername, o.city, DATE_FORMAT(w.prdntargetitemdate, '%M-%Y'), i.itemcategoryid, c.name
   ORDER BY MIN(w.prdntargetitemdate), o.customername;
END //

-- The work-order lines behind one cell of the forecast (customer, city, month as 'Month-yyyy', item category; type 'suspect': the suspect ones).
CREATE PROCEDURE pr_getsaleforecastreportTransfdata(coid INT, boid INT, fyid INT, custname VARCHAR(500), custcity VARCHAR(500), monthname VARCHAR(30),
  itemcat INT, type VARCHAR(20))
BEGIN
  SELECT w.id AS swodetailid, h.swono, h.swodate, o.customername, o.city, w.itemid, w.itemcode, w.itemname, w.qty, w.prdntargetitemdate,
         w.forecastrefdate, w.forecastremarks, w.issuspect, w.suspectremarks
    FROM saleworkorderdetail w JOIN saleworkorder h ON h.id = w.swoid LEFT JOIN customerorder o ON o.id = h.oaid LEFT JOIN db_mm.itemmaster i ON i.id = w.itemid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(custname, '') = '' OR o.customername = custname) AND (IFNULL(custcity, '') = '' OR o.city = custcity)
     AND (IFNULL(monthname, '') = '' OR DATE_FORMAT(w.prdntargetitemdate, '%M-%Y') = monthname) AND (IFNULL(itemcat, 0) = 0 OR i.itemcategoryid = itemcat)
     AND (IFNULL(type, '') <> 'suspect' OR w.issuspect = '1')
   ORDER BY w.prdntargetitemdate, w.id;
END //

-- Moves work-order lines (transferforecastModel rows) to a new production target date, keeping the first target as forecastrefdate, with
-- the remarks and the suspect flag given; refused (id 0) when a row names no line.
CREATE PROCEDURE pr_transferforecast(userid INT, type VARCHAR(20), transferforecast LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_tf;
  CREATE TEMPORARY TABLE tmp_tf AS
    SELECT NULLIF(j.swodetailid, '') AS swodetailid, db_general.fn_todate(j.prdntargetitemdate) AS targetdate, j.remarks, j.issuspect, j.suspectremarks
      FROM JSON_TABLE(IFNULL(transferforecast, '[]'), '$[*]' COLUMNS(swodetailid VARCHAR(20) PATH '$.swodetailid',
             prdntargetitemdate VARCHAR(30) PATH '$.prdntargetitemdate', remarks VARCHAR(1000) PATH '$.remarks', issuspect VARCHAR(10) PATH '$.issuspect',
             suspectremarks VARCHAR(1000) PATH '$.suspectremarks')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_tf) OR EXISTS (SELECT 1 FROM tmp_tf t WHERE NOT EXISTS (SELECT 1 FROM saleworkorderdetail w WHERE w.id = t.swodetailid)) THEN
    SELECT 0 AS id, 'Every row needs a work-order line' AS message;
  ELSE
    UPDATE saleworkorderdetail w JOIN tmp_tf t ON t.swodetailid = w.id
       SET w.forecastrefdate = IFNULL(w.forecastrefdate, w.prdntargetitemdate), w.prdntargetitemdate = IFNULL(t.targetdate, w.prdntargetitemdate),
           w.forecastremarks = IFNULL(t.remarks, w.forecastremarks), w.issuspect = IFNULL(t.issuspect, w.issuspect),
           w.suspectremarks = IFNULL(t.suspectremarks, w.suspectremarks);
    SELECT ROW_COUNT() AS id, 'Forecast transferred' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_tf;
END //

DELIMITER ;
