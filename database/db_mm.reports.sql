-- db_mm, PO and stock reports (api/PO/POReports): computed from the rows that the item master (itemmaster, stockledger), stores
-- (indents, requisitions, issuance, transfers), purchase (poheader, podetail, pofollowup) and GRN (grn, grndetail, grnbatchwise) jobs save.
-- Comma lists (partyid, itemid, categoryid) and 0 or '' mean "all".

DELIMITER //

-- Pending purchase orders: the lines of the POs ordered between fromdate and todate, with the indent each came from; woff is what a
-- knocked-off (closed) PO will never receive. type P: only lines with a quantity pending. Grouped by supplier (Table: suplid, supplier)
-- when the caller sends partyid (getspwisepo), else by item (itemid, itemname); then the lines, whose first 9 columns the controller reads.
CREATE PROCEDURE reports_itemwisependingpo(coid INT, boid INT, fyid INT, partyid VARCHAR(1000), itemid VARCHAR(1000), fromdate DATE, todate DATE,
                                           type VARCHAR(10))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_rpo;
  CREATE TEMPORARY TABLE tmp_rpo AS
    SELECT ih.indentnumber, ih.indentdate, dp.name AS department, i.itemname, IFNULL(d.itemuom, u.name) AS uom,
           d.orderedquantity AS ordered, d.receivedquantity AS received,
           IF(h.isclosed = 1, GREATEST(d.orderedquantity - d.receivedquantity, 0), 0) AS woff,
           IF(h.isclosed = 1, 0, GREATEST(d.orderedquantity - d.receivedquantity, 0)) AS pending,
           h.suplid, p.name AS supplier, d.itemid, h.id AS orderid, h.ordernumber, h.orderdate
      FROM podetail d JOIN poheader h ON h.id = d.orderid JOIN itemmaster i ON i.id = d.itemid
           LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid LEFT JOIN db_masters.party p ON p.id = h.suplid
           LEFT JOIN indentheader ih ON ih.id = d.indentid LEFT JOIN db_masters.department dp ON dp.id = ih.departmentid
     WHERE h.isactive = 1 AND h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
       AND (fromdate IS NULL OR h.orderdate >= fromdate) AND (todate IS NULL OR h.orderdate <= todate)
       AND (IFNULL(partyid, '') IN ('', '0') OR FIND_IN_SET(h.suplid, REPLACE(partyid, ' ', '')))
       AND (IFNULL(itemid, '') IN ('', '0') OR FIND_IN_SET(d.itemid, REPLACE(itemid, ' ', '')));
  IF UPPER(IFNULL(type, '')) = 'P' THEN
    DELETE t FROM tmp_rpo t WHERE t.pending <= 0;
  END IF;
  IF partyid IS NOT NULL THEN
    SELECT t.suplid, MIN(t.supplier) AS supplier FROM tmp_rpo t GROUP BY t.suplid ORDER BY MIN(t.supplier);
  ELSE
    SELECT t.itemid, MIN(t.itemname) AS itemname FROM tmp_rpo t GROUP BY t.itemid ORDER BY MIN(t.itemname);
  END IF;
  SELECT t.indentnumber, t.indentdate, t.department, t.itemname, t.uom, t.ordered, t.received, t.woff, t.pending, t.suplid, t.supplier,
         t.itemid, t.orderid, t.ordernumber, t.orderdate
    FROM tmp_rpo t ORDER BY t.orderdate, t.orderid, t.itemname;
  DROP TEMPORARY TABLE tmp_rpo;
END //

-- Indents by indentor: the indent lines dated between fromdate and todate, required, approved, written off, and pending (approved, or
-- required while not passed, less what POs have ordered). type P: only pending lines. Then the indentors (indentorid, name) and the lines.
CREATE PROCEDURE reports_indentorwiseindent(coid INT, boid INT, fyid INT, indentorid VARCHAR(1000), fromdate DATE, todate DATE, type VARCHAR(10))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_rind;
  CREATE TEMPORARY TABLE tmp_rind AS
    SELECT h.id AS indentid, h.indentorid, h.indentnumber, h.indentdate, dp.name AS department, i.itemname, u.name AS uom,
           IFNULL(x.quantityrequired, 0) AS required, IFNULL(x.quantityapproved, 0) AS approved, IFNULL(x.quantitywoff, 0) AS woff,
           GREATEST(IFNULL(x.quantityapproved, x.quantityrequired)
                    - IFNULL((SELECT SUM(d.orderedquantity) FROM podetail d JOIN poheader o ON o.id = d.orderid
                               WHERE d.indentid = h.id AND d.itemid = x.itemid AND o.iscancelled = 0), 0), 0) AS pending,
           x.itemid, us.name AS indentor
      FROM indentdetail x JOIN indentheader h ON h.id = x.indentid JOIN itemmaster i ON i.id = x.itemid
           LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid LEFT JOIN db_masters.department dp ON dp.id = h.departmentid
           LEFT JOIN db_general.users us ON us.id = h.indentorid
     WHERE h.isactive = 1 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
       AND (fromdate IS NULL OR h.indentdate >= fromdate) AND (todate IS NULL OR h.indentdate <= todate)
       AND (IFNULL(indentorid, '') IN ('', '0') OR FIND_IN_SET(h.indentorid, REPLACE(indentorid, ' ', '')));
  IF UPPER(IFNULL(type, '')) = 'P' THEN
    DELETE t FROM tmp_rind t WHERE t.pending <= 0;
  END IF;
  SELECT t.indentorid, MIN(t.indentor) AS indentor FROM tmp_rind t GROUP BY t.indentorid ORDER BY MIN(t.indentor);
  SELECT t.indentid, t.indentorid, t.indentnumber, t.indentdate, t.department, t.itemname, t.uom, t.required, t.approved, t.woff, t.pending, t.itemid
    FROM tmp_rind t ORDER BY t.indentdate, t.indentid, t.itemname;
  DROP TEMPORARY TABLE tmp_rind;
END //

-- The PO lines for the registers (temporary table tmp_rpl): ordered between fromdate and todate, of the suppliers and items named;
-- status P: open lines with a quantity still to come, C: knocked-off (closed) POs, else all not cancelled.
CREATE PROCEDURE rpt_polines(coid INT, boid INT, fromdate DATE, todate DATE, status VARCHAR(10), partyid VARCHAR(1000), itemid VARCHAR(1000))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_rpl;
  CREATE TEMPORARY TABLE tmp_rpl AS
    SELECT h.id AS orderid, h.ordernumber, h.orderdate, h.suplid, p.name AS supplier, d.itemid, i.itemcode, i.itemname,
           d.orderedquantity, d.receivedquantity, IF(h.isclosed = 1, 0, GREATEST(d.orderedquantity - d.receivedquantity, 0)) AS pendingquantity,
           d.itemrate, ROUND(d.orderedquantity * IFNULL(d.itemrate, 0), 2) AS amount, h.ispassed, h.isclosed,
           CASE WHEN h.isclosed = 1 THEN 'Closed' WHEN h.ispassed = 0 THEN 'Not passed' WHEN d.receivedquantity >= d.orderedquantity THEN 'Received'
                ELSE 'Pending' END AS status
      FROM podetail d JOIN poheader h ON h.id = d.orderid JOIN itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.party p ON p.id = h.suplid
     WHERE h.isactive = 1 AND h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
       AND (fromdate IS NULL OR h.orderdate >= fromdate) AND (todate IS NULL OR h.orderdate <= todate)
       AND (IFNULL(partyid, '') IN ('', '0') OR FIND_IN_SET(h.suplid, REPLACE(partyid, ' ', '')))
       AND (IFNULL(itemid, '') IN ('', '0') OR FIND_IN_SET(d.itemid, REPLACE(itemid, ' ', '')))
       AND (UPPER(IFNULL(status, '')) NOT IN ('P', 'C') OR (status = 'C' AND h.isclosed = 1)
            OR (UPPER(status) = 'P' AND h.isclosed = 0 AND d.receivedquantity < d.orderedquantity));
END //

-- PO register: the PO lines (rpt_polines) in order of the PO (reportid is taken and not used).
CREATE PROCEDURE reports_poregister(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE, status VARCHAR(10), partyid VARCHAR(1000),
                                    itemid VARCHAR(1000), reportid INT)
BEGIN
  CALL rpt_polines(coid, boid, fromdate, todate, status, partyid, itemid);
  SELECT t.* FROM tmp_rpl t ORDER BY t.orderdate, t.ordernumber, t.itemname;
  DROP TEMPORARY TABLE tmp_rpl;
END //

-- Item-wise PO register: the PO lines (rpt_polines) of supplier custid and item itemid (0: all), by item; then each item's totals.
CREATE PROCEDURE reports_itemwiseporegister(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30), custid BIGINT, itemid BIGINT,
                                            status VARCHAR(10))
BEGIN
  CALL rpt_polines(coid, boid, db_general.fn_todate(fromdate), db_general.fn_todate(todate), status, custid, itemid);
  SELECT t.* FROM tmp_rpl t ORDER BY t.itemname, t.orderdate, t.ordernumber;
  SELECT t.itemid, MIN(t.itemcode) AS itemcode, MIN(t.itemname) AS itemname, SUM(t.orderedquantity) AS orderedquantity,
         SUM(t.receivedquantity) AS receivedquantity, SUM(t.pendingquantity) AS pendingquantity, SUM(t.amount) AS amount
    FROM tmp_rpl t GROUP BY t.itemid ORDER BY MIN(t.itemname);
  DROP TEMPORARY TABLE tmp_rpl;
END //

-- Follow-up analysis: the POs ordered between the dates with their quantities and their follow-ups (count, last date, remarks, settled).
CREATE PROCEDURE reports_pofollowupAnalysisReport(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE)
BEGIN
  SELECT h.id AS orderid, h.ordernumber, h.orderdate, h.suplid, p.name AS supplier,
         (SELECT SUM(d.orderedquantity) FROM podetail d WHERE d.orderid = h.id) AS orderedquantity,
         (SELECT SUM(d.receivedquantity) FROM podetail d WHERE d.orderid = h.id) AS receivedquantity,
         (SELECT COUNT(*) FROM pofollowup f WHERE f.orderid = h.id) AS followups,
         (SELECT MAX(f.date) FROM pofollowup f WHERE f.orderid = h.id) AS lastfollowupdate,
         (SELECT f.remarks FROM pofollowup f WHERE f.orderid = h.id ORDER BY f.date DESC, f.id DESC LIMIT 1) AS lastremarks,
         (SELECT f.settled FROM pofollowup f WHERE f.orderid = h.id ORDER BY f.date DESC, f.id DESC LIMIT 1) AS settled
    FROM poheader h LEFT JOIN db_masters.party p ON p.id = h.suplid
   WHERE h.isactive = 1 AND h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (fromdate IS NULL OR h.orderdate >= fromdate) AND (todate IS NULL OR h.orderdate <= todate)
   ORDER BY h.orderdate, h.ordernumber;
END //

-- PO lead time: each PO line ordered between the dates that a GRN has received, the first GRN date, the days it took, the lead time of
-- the item's supplier (else of the item) and whether the receipt came late.
CREATE PROCEDURE reports_getpoleonleadtimeReport(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE)
BEGIN
  SELECT t.*, DATEDIFF(t.firstgrndate, t.orderdate) AS daystaken,
         IF(t.leadtime IS NOT NULL AND DATEDIFF(t.firstgrndate, t.orderdate) > t.leadtime, 'Late', 'In time') AS delivery
    FROM (SELECT h.id AS orderid, h.ordernumber, h.orderdate, h.suplid, p.name AS supplier, d.itemid, i.itemname, d.orderedquantity,
                 d.receivedquantity,
                 COALESCE((SELECT MAX(s.leadtimesurface) FROM item_supplier s WHERE s.itemid = d.itemid AND s.suplid = h.suplid), i.leadtime) AS leadtime,
                 (SELECT MIN(g.grndate) FROM grndetail gd JOIN grn g ON g.id = gd.grnid
                   WHERE g.isactive = 1 AND gd.itemid = d.itemid AND COALESCE(gd.orderid, g.poid) = h.id) AS firstgrndate
            FROM podetail d JOIN poheader h ON h.id = d.orderid JOIN itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.party p ON p.id = h.suplid
           WHERE h.isactive = 1 AND h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
             AND (fromdate IS NULL OR h.orderdate >= fromdate) AND (todate IS NULL OR h.orderdate <= todate)) t
   WHERE t.firstgrndate IS NOT NULL
   ORDER BY t.orderdate, t.ordernumber, t.itemname;
END //

-- Skipped follow-up: the open POs ordered between the dates that still wait for material and have no follow-up at all.
CREATE PROCEDURE reports_getposkipedfollowupReport(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE)
BEGIN
  SELECT h.id AS orderid, h.ordernumber, h.orderdate, h.suplid, p.name AS supplier, DATEDIFF(CURDATE(), h.orderdate) AS daysopen,
         (SELECT MIN(s.deliverydate) FROM podeliveryschedule s WHERE s.orderid = h.id) AS deliverydate,
         (SELECT SUM(GREATEST(d.orderedquantity - d.receivedquantity, 0)) FROM podetail d WHERE d.orderid = h.id) AS pendingquantity
    FROM poheader h LEFT JOIN db_masters.party p ON p.id = h.suplid
   WHERE h.isactive = 1 AND h.iscancelled = 0 AND h.isclosed = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (fromdate IS NULL OR h.orderdate >= fromdate) AND (todate IS NULL OR h.orderdate <= todate)
     AND EXISTS (SELECT 1 FROM podetail d WHERE d.orderid = h.id AND d.receivedquantity < d.orderedquantity)
     AND NOT EXISTS (SELECT 1 FROM pofollowup f WHERE f.orderid = h.id)
   ORDER BY h.orderdate, h.ordernumber;
END //

-- The active items with each of their suppliers (priority, rate, lead times).
CREATE PROCEDURE reports_itemswithvendorname(coid INT, boid INT, fyid INT)
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, s.suplid, p.name AS supplier, s.priority, s.suplitemrate, s.leadtimeair, s.leadtimesurface
    FROM itemmaster i JOIN item_supplier s ON s.itemid = i.id AND s.isactive = 1 LEFT JOIN db_masters.party p ON p.id = s.suplid
   WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
   ORDER BY i.itemname, IFNULL(s.priority, 999), p.name;
END //

-- The active items none of whose suppliers has a priority, with the suppliers they have.
CREATE PROCEDURE reports_itemwithoutpriority(coid INT, boid INT, fyid INT)
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, COUNT(p.id) AS suppliers, GROUP_CONCAT(p.name ORDER BY p.name SEPARATOR ', ') AS suppliernames
    FROM itemmaster i LEFT JOIN item_supplier s ON s.itemid = i.id AND s.isactive = 1 LEFT JOIN db_masters.party p ON p.id = s.suplid
   WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
     AND NOT EXISTS (SELECT 1 FROM item_supplier x WHERE x.itemid = i.id AND x.isactive = 1 AND IFNULL(x.priority, 0) > 0)
   GROUP BY i.id, i.itemcode, i.itemname
   ORDER BY i.itemname;
END //

-- Supplier-wise monthly purchase: the bill amounts of the GRNs of financial year fyid by supplier and month (apr ... mar) and in all.
CREATE PROCEDURE reports_suppwisemonthlypurchase(coid INT, boid INT, fyid INT)
BEGIN
  SELECT g.suplid, MIN(IFNULL(p.name, g.suplname)) AS supplier,
         SUM(IF(MONTH(g.grndate) = 4, g.billamount, 0)) AS apr, SUM(IF(MONTH(g.grndate) = 5, g.billamount, 0)) AS may,
         SUM(IF(MONTH(g.grndate) = 6, g.billamount, 0)) AS jun, SUM(IF(MONTH(g.grndate) = 7, g.billamount, 0)) AS jul,
         SUM(IF(MONTH(g.grndate) = 8, g.billamount, 0)) AS aug, SUM(IF(MONTH(g.grndate) = 9, g.billamount, 0)) AS sep,
         SUM(IF(MONTH(g.grndate) = 10, g.billamount, 0)) AS oct, SUM(IF(MONTH(g.grndate) = 11, g.billamount, 0)) AS nov,
         SUM(IF(MONTH(g.grndate) = 12, g.billamount, 0)) AS `dec`, SUM(IF(MONTH(g.grndate) = 1, g.billamount, 0)) AS jan,
         SUM(IF(MONTH(g.grndate) = 2, g.billamount, 0)) AS feb, SUM(IF(MONTH(g.grndate) = 3, g.billamount, 0)) AS mar,
         SUM(IFNULL(g.billamount, 0)) AS total
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(boid, 0) = 0 OR g.boid = boid)
     AND EXISTS (SELECT 1 FROM db_general.financialyear f WHERE f.id = fyid AND g.grndate BETWEEN f.fromdate AND f.todate)
   GROUP BY g.suplid
   ORDER BY supplier;
END //

-- Stock movements by item and store (temporary table tmp_rst) over stockledger: yearopening before the start of year fyid, opening
-- before fromdate (the opening stock of the item master counts as opening), receipts and issues from fromdate to todate, closing at todate.
-- The dates default to the financial year; storeid and itemid 0: all; categoryid: a comma list of categories (or their parents).
CREATE PROCEDURE rpt_stock(coid INT, fyid INT, fromdate DATE, todate DATE, storeid INT, itemid INT, categoryid VARCHAR(1000))
BEGIN
  DECLARE v_fystart DATE DEFAULT IFNULL((SELECT f.fromdate FROM db_general.financialyear f WHERE f.id = fyid), '1900-01-01');
  DECLARE v_from DATE DEFAULT IFNULL(fromdate, v_fystart);
  DECLARE v_to DATE DEFAULT IFNULL(todate, IFNULL((SELECT f.todate FROM db_general.financialyear f WHERE f.id = fyid), '9999-12-31'));
  DROP TEMPORARY TABLE IF EXISTS tmp_rst;
  CREATE TEMPORARY TABLE tmp_rst AS
    SELECT s.itemid, s.storeid,
           SUM(IF(s.trantype = 'OPENING' OR s.trandate < v_fystart, s.qty, 0)) AS yearopening,
           SUM(IF(s.trantype = 'OPENING' OR s.trandate < v_from, s.qty, 0)) AS opening,
           SUM(IF(s.trantype <> 'OPENING' AND s.trandate >= v_from AND s.qty > 0, s.qty, 0)) AS receipt,
           SUM(IF(s.trantype <> 'OPENING' AND s.trandate >= v_from AND s.qty < 0, -s.qty, 0)) AS issue,
           SUM(s.qty) AS closing
      FROM stockledger s JOIN itemmaster i ON i.id = s.itemid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid
     WHERE (s.trantype = 'OPENING' OR s.trandate <= v_to) AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
       AND (IFNULL(storeid, 0) = 0 OR s.storeid = storeid) AND (IFNULL(itemid, 0) = 0 OR s.itemid = itemid)
       AND (IFNULL(categoryid, '') IN ('', '0') OR FIND_IN_SET(i.itemcategoryid, REPLACE(categoryid, ' ', ''))
            OR FIND_IN_SET(c.parentid, REPLACE(categoryid, ' ', '')))
     GROUP BY s.itemid, s.storeid;
END //

-- Stock status: each item's opening, receipts, issues and closing (all stores, or storeid) between the dates.
CREATE PROCEDURE reports_stockstatus(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30), itemid BIGINT, storeid BIGINT)
BEGIN
  CALL rpt_stock(coid, fyid, db_general.fn_todate(fromdate), db_general.fn_todate(todate), storeid, itemid, NULL);
  SELECT i.id AS itemid, i.itemcode, i.itemname, c.name AS category, u.name AS uom, SUM(t.opening) AS opening, SUM(t.receipt) AS receipt,
         SUM(t.issue) AS issue, SUM(t.closing) AS closing, i.minlevel, i.maxlevel, i.rol
    FROM tmp_rst t JOIN itemmaster i ON i.id = t.itemid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   GROUP BY i.id ORDER BY i.itemname;
  DROP TEMPORARY TABLE tmp_rst;
END //

-- Stock status of one store (0: all) for the categories; withstock 1: only items with a closing stock.
CREATE PROCEDURE reports_stockstatusforstore(coid INT, boid INT, fyid INT, withstock INT, storeid INT, categoryid VARCHAR(1000), fromdate VARCHAR(30),
                                             todate VARCHAR(30))
BEGIN
  CALL rpt_stock(coid, fyid, db_general.fn_todate(fromdate), db_general.fn_todate(todate), storeid, 0, categoryid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, c.name AS category, u.name AS uom, SUM(t.opening) AS opening, SUM(t.receipt) AS receipt,
         SUM(t.issue) AS issue, SUM(t.closing) AS closing
    FROM tmp_rst t JOIN itemmaster i ON i.id = t.itemid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   GROUP BY i.id HAVING IFNULL(withstock, 0) <> 1 OR SUM(t.closing) <> 0 ORDER BY i.itemname;
  DROP TEMPORARY TABLE tmp_rst;
END //

-- The same with the stock at the start of the financial year before the opening of the period.
CREATE PROCEDURE reports_stockstatusforstorewithyearopening(coid INT, boid INT, fyid INT, withstock INT, storeid INT, categoryid VARCHAR(1000),
                                                            fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  CALL rpt_stock(coid, fyid, db_general.fn_todate(fromdate), db_general.fn_todate(todate), storeid, 0, categoryid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, c.name AS category, u.name AS uom, SUM(t.yearopening) AS yearopening, SUM(t.opening) AS opening,
         SUM(t.receipt) AS receipt, SUM(t.issue) AS issue, SUM(t.closing) AS closing
    FROM tmp_rst t JOIN itemmaster i ON i.id = t.itemid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   GROUP BY i.id HAVING IFNULL(withstock, 0) <> 1 OR SUM(t.closing) <> 0 ORDER BY i.itemname;
  DROP TEMPORARY TABLE tmp_rst;
END //

-- Store-wise stock status: a row for each item and store; showclosing 1: only the closing stock; showall 1: also the active items of the
-- categories that never moved (store empty, all figures 0); withstock 1: only rows with a closing stock.
CREATE PROCEDURE reports_stockstatus_storewise(coid INT, boid INT, fyid INT, withstock INT, categoryid VARCHAR(1000), fromdate DATE, todate DATE,
                                               showclosing INT, showall INT)
BEGIN
  CALL rpt_stock(coid, fyid, fromdate, todate, 0, 0, categoryid);
  IF IFNULL(showall, 0) = 1 THEN
    INSERT INTO tmp_rst (itemid, storeid, yearopening, opening, receipt, issue, closing)
      SELECT i.id, NULL, 0, 0, 0, 0, 0 FROM itemmaster i LEFT JOIN itemcategory c ON c.id = i.itemcategoryid
       WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
         AND (IFNULL(categoryid, '') IN ('', '0') OR FIND_IN_SET(i.itemcategoryid, REPLACE(categoryid, ' ', ''))
              OR FIND_IN_SET(c.parentid, REPLACE(categoryid, ' ', '')))
         AND NOT EXISTS (SELECT 1 FROM stockledger s WHERE s.itemid = i.id);
  END IF;
  IF IFNULL(withstock, 0) = 1 THEN
    DELETE t FROM tmp_rst t WHERE t.closing = 0;
  END IF;
  IF IFNULL(showclosing, 0) = 1 THEN
    SELECT i.id AS itemid, i.itemcode, i.itemname, t.storeid, st.name AS store, t.closing
      FROM tmp_rst t JOIN itemmaster i ON i.id = t.itemid LEFT JOIN store st ON st.id = t.storeid ORDER BY i.itemname, t.storeid;
  ELSE
    SELECT i.id AS itemid, i.itemcode, i.itemname, t.storeid, st.name AS store, t.opening, t.receipt, t.issue, t.closing
      FROM tmp_rst t JOIN itemmaster i ON i.id = t.itemid LEFT JOIN store st ON st.id = t.storeid ORDER BY i.itemname, t.storeid;
  END IF;
  DROP TEMPORARY TABLE tmp_rst;
END //

-- Closing stock only: each item's stock in all stores at todate.
CREATE PROCEDURE reports_stockstatus_closingonly(coid INT, boid INT, fyid INT, withstock INT, categoryid VARCHAR(1000), fromdate DATE, todate DATE)
BEGIN
  CALL rpt_stock(coid, fyid, fromdate, todate, 0, 0, categoryid);
  SELECT i.id AS itemid, i.itemcode, i.itemname, u.name AS uom, SUM(t.closing) AS closing
    FROM tmp_rst t JOIN itemmaster i ON i.id = t.itemid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   GROUP BY i.id HAVING IFNULL(withstock, 0) <> 1 OR SUM(t.closing) <> 0 ORDER BY i.itemname;
  DROP TEMPORARY TABLE tmp_rst;
END //

-- Non-moving stock: the items (of category categoryid, or its sub-categories; 0: all) with stock in hand that nothing has taken out of
-- a store for `days` days, with their last issue and the days since it (or since the first receipt, when never issued).
CREATE PROCEDURE reports_nonmovingstock(coid INT, boid INT, fyid INT, days INT, categoryid INT)
BEGIN
  SELECT t.*, DATEDIFF(CURDATE(), IFNULL(t.lastissuedate, t.firstreceiptdate)) AS daysidle
    FROM (SELECT i.id AS itemid, i.itemcode, i.itemname, c.name AS category, SUM(s.qty) AS stock,
                 MAX(IF(s.qty < 0, s.trandate, NULL)) AS lastissuedate, MIN(IF(s.qty > 0, s.trandate, NULL)) AS firstreceiptdate
            FROM stockledger s JOIN itemmaster i ON i.id = s.itemid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid
           WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid)
             AND (IFNULL(categoryid, 0) = 0 OR i.itemcategoryid = categoryid OR c.parentid = categoryid)
           GROUP BY i.id, i.itemcode, i.itemname, c.name) t
   WHERE t.stock > 0 AND DATEDIFF(CURDATE(), IFNULL(t.lastissuedate, t.firstreceiptdate)) >= IFNULL(days, 0)
   ORDER BY daysidle DESC, t.itemname;
END //

-- Min/max/ROL: the items (of category itemcategoryid) that have a level, with their stock in hand; type min: stock below the minimum,
-- max: above the maximum, rol: at or below the re-order level (with the quantity to order up to the maximum), else all of them.
CREATE PROCEDURE reports_itemwiseminmaxlevel(coid INT, boid INT, fyid INT, type VARCHAR(10), itemcategoryid INT)
BEGIN
  SELECT t.*, GREATEST(IFNULL(t.maxlevel, 0) - t.stock, 0) AS orderquantity
    FROM (SELECT i.id AS itemid, i.itemcode, i.itemname, i.minlevel, i.maxlevel, i.rol,
                 IFNULL((SELECT SUM(s.qty) FROM stockledger s WHERE s.itemid = i.id), 0) AS stock
            FROM itemmaster i LEFT JOIN itemcategory c ON c.id = i.itemcategoryid
           WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid)
             AND (IFNULL(itemcategoryid, 0) = 0 OR i.itemcategoryid = itemcategoryid OR c.parentid = itemcategoryid)
             AND (IFNULL(i.minlevel, 0) > 0 OR IFNULL(i.maxlevel, 0) > 0 OR IFNULL(i.rol, 0) > 0)) t
   WHERE CASE LOWER(IFNULL(type, '')) WHEN 'min' THEN t.stock < t.minlevel WHEN 'max' THEN t.stock > t.maxlevel
                                      WHEN 'rol' THEN t.stock <= t.rol ELSE 1 END
   ORDER BY t.itemname;
END //

-- Rejection: the received batches that incoming QC rejected, of the GRNs dated between the dates.
CREATE PROCEDURE reports_rejection(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, g.suplid, IFNULL(p.name, g.suplname) AS supplier, b.itemid, i.itemcode, i.itemname, b.batchno,
         b.arnumber, b.quantity AS quantityreceived, b.quantityrejected, b.rejectionreasonid, b.confirmdate
    FROM grnbatchwise b JOIN grn g ON g.id = b.grnid JOIN itemmaster i ON i.id = b.itemid LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND IFNULL(b.quantityrejected, 0) > 0 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(boid, 0) = 0 OR g.boid = boid)
     AND (IFNULL(fromdate, '') = '' OR g.grndate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR g.grndate <= db_general.fn_todate(todate))
   ORDER BY g.grndate, g.grnnumber, i.itemname;
END //

-- Consumption: what the issuances between the dates gave out, less what came back on issue returns, by item, for the cost centre,
-- sub cost centre and store (0: all) and categories; withstock 1: only items that still have stock in hand (stockinhand).
CREATE PROCEDURE reports_consumption(coid INT, boid INT, fyid INT, withstock INT, costcenter INT, subcostcenterid INT, storeid INT,
                                     categoryid VARCHAR(1000), fromdate DATE, todate DATE)
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, c.name AS category, u.name AS uom, SUM(t.issued) AS issuedquantity, SUM(t.returned) AS returnedquantity,
         SUM(t.issued - t.returned) AS consumption, IFNULL((SELECT SUM(s.qty) FROM stockledger s WHERE s.itemid = i.id), 0) AS stockinhand
    FROM (SELECT d.itemid, d.issuedquantity AS issued, 0 AS returned, h.issuancedate AS trandate, h.costcentreid, h.subcostcentreid, h.storeid, h.coid
            FROM issuancedetail d JOIN issuanceheader h ON h.id = d.issuanceid
          UNION ALL
          SELECT r.itemid, 0, r.quantityreturned, rh.issuereturndate, ih.costcentreid, ih.subcostcentreid, rh.storeid, rh.coid
            FROM issuereturndetail r JOIN issuereturnheader rh ON rh.id = r.issuereturnid LEFT JOIN issuanceheader ih ON ih.id = rh.issuanceid) t
         JOIN itemmaster i ON i.id = t.itemid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
   WHERE (IFNULL(coid, 0) = 0 OR t.coid = coid) AND (fromdate IS NULL OR t.trandate >= fromdate) AND (todate IS NULL OR t.trandate <= todate)
     AND (IFNULL(costcenter, 0) = 0 OR t.costcentreid = costcenter) AND (IFNULL(subcostcenterid, 0) = 0 OR t.subcostcentreid = subcostcenterid)
     AND (IFNULL(storeid, 0) = 0 OR t.storeid = storeid)
     AND (IFNULL(categoryid, '') IN ('', '0') OR FIND_IN_SET(i.itemcategoryid, REPLACE(categoryid, ' ', '')) OR FIND_IN_SET(c.parentid, REPLACE(categoryid, ' ', '')))
   GROUP BY i.id, i.itemcode, i.itemname, c.name, u.name
  HAVING IFNULL(withstock, 0) <> 1 OR stockinhand > 0
   ORDER BY i.itemname;
END //

-- Blanks received, item-wise: the GRN batches with a blank category, of the GRNs dated between the dates.
CREATE PROCEDURE reports_itemwiseblankrecd(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30))
BEGIN
  SELECT b.itemid, i.itemcode, i.itemname, b.blankcatgid, k.refno, g.id AS grnid, g.grnnumber, g.grndate, IFNULL(p.name, g.suplname) AS supplier,
         b.arnumber, b.batchno, b.quantity
    FROM grnbatchwise b JOIN grn g ON g.id = b.grnid JOIN itemmaster i ON i.id = b.itemid LEFT JOIN db_masters.party p ON p.id = g.suplid
         LEFT JOIN grnblankcatg k ON k.grnid = g.id AND k.catgid = b.blankcatgid
   WHERE g.isactive = 1 AND IFNULL(b.blankcatgid, 0) > 0 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(boid, 0) = 0 OR g.boid = boid)
     AND (IFNULL(fromdate, '') = '' OR g.grndate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR g.grndate <= db_general.fn_todate(todate))
   ORDER BY i.itemname, g.grndate, g.grnnumber;
END //

-- Die stock status: each die blank (a GRN batch with a blank category, by its A.R. number) with what came in, went out and is left;
-- statusid 1: blanks still in stock, 2: used up, else all.
CREATE PROCEDURE reports_diestock_status(coid INT, boid INT, fyid INT, statusid INT)
BEGIN
  SELECT t.*, IF(t.balance > 0, 'In stock', 'Used up') AS status
    FROM (SELECT b.itemid, i.itemcode, i.itemname, b.arnumber, b.blankcatgid, g.grnnumber, g.grndate,
                 IFNULL((SELECT SUM(s.qty) FROM stockledger s WHERE s.itemid = b.itemid AND s.arno = b.arnumber AND s.qty > 0), 0) AS received,
                 IFNULL((SELECT -SUM(s.qty) FROM stockledger s WHERE s.itemid = b.itemid AND s.arno = b.arnumber AND s.qty < 0), 0) AS issued,
                 IFNULL((SELECT SUM(s.qty) FROM stockledger s WHERE s.itemid = b.itemid AND s.arno = b.arnumber), 0) AS balance
            FROM grnbatchwise b JOIN grn g ON g.id = b.grnid JOIN itemmaster i ON i.id = b.itemid
           WHERE g.isactive = 1 AND IFNULL(b.blankcatgid, 0) > 0 AND IFNULL(b.arnumber, '') <> '' AND (IFNULL(coid, 0) = 0 OR g.coid = coid)) t
   WHERE IFNULL(statusid, 0) NOT IN (1, 2) OR (statusid = 1 AND t.balance > 0) OR (statusid = 2 AND t.balance <= 0)
   ORDER BY t.itemname, t.arnumber;
END //

-- Die blank history: every stock movement of A.R. number arnumber, oldest first, with the running balance.
CREATE PROCEDURE reports_dieblank_history(coid INT, boid INT, fyid INT, arnumber VARCHAR(50))
BEGIN
  SELECT s.id, s.trandate, s.trantype, s.tranid, s.tranno, s.storeid, st.name AS store, s.itemid, i.itemcode, i.itemname, s.arno, s.batchno,
         IF(s.qty > 0, s.qty, 0) AS inqty, IF(s.qty < 0, -s.qty, 0) AS outqty, SUM(s.qty) OVER (ORDER BY s.trandate, s.id) AS balance
    FROM stockledger s JOIN itemmaster i ON i.id = s.itemid LEFT JOIN store st ON st.id = s.storeid
   WHERE s.arno = arnumber AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
   ORDER BY s.trandate, s.id;
END //

-- Requisition detail: the requisition lines dated between the dates (department deptid, categories); issued Y: fully issued,
-- N: still to issue, else all.
CREATE PROCEDURE reports_requisitiondetail(coid INT, boid INT, fyid INT, issued VARCHAR(10), deptid INT, categoryid VARCHAR(1000), fromdate VARCHAR(30),
                                           todate VARCHAR(30))
BEGIN
  SELECT t.* FROM
   (SELECT h.id AS reqnid, h.reqnno, h.reqndate, h.deptid, dp.name AS department, h.storeid, st.name AS store, d.itemid, i.itemcode, i.itemname,
           u.name AS uom, d.requestedquantity, d.issuedquantity, d.woffquantity,
           GREATEST(IFNULL(d.requestedquantity, 0) - d.issuedquantity - d.woffquantity, 0) AS pendingquantity, h.status
      FROM requisitiondetail d JOIN requisitionheader h ON h.id = d.reqnid JOIN itemmaster i ON i.id = d.itemid
           LEFT JOIN itemcategory c ON c.id = i.itemcategoryid LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid
           LEFT JOIN db_masters.department dp ON dp.id = h.deptid LEFT JOIN store st ON st.id = h.storeid
     WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(deptid, 0) = 0 OR h.deptid = deptid)
       AND (IFNULL(fromdate, '') = '' OR h.reqndate >= db_general.fn_todate(fromdate)) AND (IFNULL(todate, '') = '' OR h.reqndate <= db_general.fn_todate(todate))
       AND (IFNULL(categoryid, '') IN ('', '0') OR FIND_IN_SET(i.itemcategoryid, REPLACE(categoryid, ' ', '')) OR FIND_IN_SET(c.parentid, REPLACE(categoryid, ' ', '')))) t
   WHERE UPPER(IFNULL(issued, '')) NOT IN ('Y', 'N') OR (UPPER(issued) = 'Y' AND t.issuedquantity >= t.requestedquantity)
      OR (UPPER(issued) = 'N' AND t.pendingquantity > 0 AND t.status <> 'C')
   ORDER BY t.reqndate, t.reqnno, t.itemname;
END //

-- Issuance detail: the issued lines dated between the dates (department deptid, categories); issued Y: lines that gave all that was
-- asked, N: lines that gave less, else all.
CREATE PROCEDURE reports_issuancedetail(coid INT, boid INT, fyid INT, issued VARCHAR(10), deptid INT, categoryid VARCHAR(1000), fromdate VARCHAR(30),
                                        todate VARCHAR(30))
BEGIN
  SELECT h.id AS issuanceid, h.issuanceno, h.issuancedate, h.reqnid, r.reqnno, h.deptid, dp.name AS department, IFNULL(d.storeid, h.storeid) AS storeid,
         st.name AS store, d.itemid, i.itemcode, i.itemname, u.name AS uom, d.requestedquantity, d.issuedquantity, d.batchno, d.arno, h.collectedby
    FROM issuancedetail d JOIN issuanceheader h ON h.id = d.issuanceid JOIN itemmaster i ON i.id = d.itemid
         LEFT JOIN requisitionheader r ON r.id = h.reqnid LEFT JOIN itemcategory c ON c.id = i.itemcategoryid
         LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid LEFT JOIN db_masters.department dp ON dp.id = h.deptid
         LEFT JOIN store st ON st.id = IFNULL(d.storeid, h.storeid)
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(deptid, 0) = 0 OR h.deptid = deptid)
     AND (IFNULL(fromdate, '') = '' OR h.issuancedate >= db_general.fn_todate(fromdate))
     AND (IFNULL(todate, '') = '' OR h.issuancedate <= db_general.fn_todate(todate))
     AND (IFNULL(categoryid, '') IN ('', '0') OR FIND_IN_SET(i.itemcategoryid, REPLACE(categoryid, ' ', '')) OR FIND_IN_SET(c.parentid, REPLACE(categoryid, ' ', '')))
     AND (UPPER(IFNULL(issued, '')) NOT IN ('Y', 'N') OR (UPPER(issued) = 'Y' AND d.issuedquantity >= IFNULL(d.requestedquantity, 0))
          OR (UPPER(issued) = 'N' AND d.issuedquantity < IFNULL(d.requestedquantity, 0)))
   ORDER BY h.issuancedate, h.issuanceno, i.itemname;
END //

-- Stock transfer requests dated between the dates (of store storeid, issuing or receiving; 0: all): each line asked for, what transfers
-- against the request have moved, and the balance; showblnonly 1: only lines with a balance.
CREATE PROCEDURE reports_stocktfrreq(coid INT, boid INT, fyid INT, fromdate VARCHAR(30), todate VARCHAR(30), storeid INT, showblnonly INT)
BEGIN
  SELECT t.*, GREATEST(t.requestedquantity - t.transferredquantity, 0) AS balancequantity FROM
   (SELECT h.id AS requestid, h.stktransferno, h.stktransferdate, h.issuingstoreid, si.name AS issuingstore, h.receivingstoreid, sr.name AS receivingstore,
           x.itemid, i.itemcode, i.itemname, IFNULL(x.quantity, 0) AS requestedquantity,
           IFNULL((SELECT SUM(y.quantity) FROM stktransferdetail y JOIN stktransferheader z ON z.id = y.stktransferid
                    WHERE z.requestid = h.id AND y.itemid = x.itemid), 0) AS transferredquantity
      FROM stktransferdetail x JOIN stktransferheader h ON h.id = x.stktransferid JOIN itemmaster i ON i.id = x.itemid
           LEFT JOIN store si ON si.id = h.issuingstoreid LEFT JOIN store sr ON sr.id = h.receivingstoreid
     WHERE h.tfrtype = 'R' AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
       AND (IFNULL(storeid, 0) = 0 OR h.issuingstoreid = storeid OR h.receivingstoreid = storeid)
       AND (IFNULL(fromdate, '') = '' OR h.stktransferdate >= db_general.fn_todate(fromdate))
       AND (IFNULL(todate, '') = '' OR h.stktransferdate <= db_general.fn_todate(todate))) t
   WHERE IFNULL(showblnonly, 0) <> 1 OR t.requestedquantity > t.transferredquantity
   ORDER BY t.stktransferdate, t.stktransferno, t.itemname;
END //

DELIMITER ;
