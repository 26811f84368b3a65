-- db_mm, GRN: goods received against purchase orders, their incoming QC, confirmation, bill passing and reports.
-- A GRN's receipt is a stockledger row (trantype 'GRN', qty > 0) for each of its batches; rejection at confirmation takes it out again.

CREATE TABLE grncategory (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL, coid INT, boid INT);
INSERT INTO grncategory (id, name, coid, boid) VALUES (1, 'Against PO', 1, 1), (2, 'Without PO', 1, 1);

CREATE TABLE grn (
  id INT AUTO_INCREMENT PRIMARY KEY, grndate DATE, grnnumber INT, grncategoryid INT, gatenoteid INT, storeid INT, suplid INT, poid INT,
  billamount DECIMAL(18,2), totaltaxamount DECIMAL(18,2), billdiscount DECIMAL(18,2), billroundoff DECIMAL(18,2), billno VARCHAR(50), billdate DATE,
  chalanno VARCHAR(50), chalandate DATE, gateentryno VARCHAR(50), gateentrydate DATE, purchaseaccount INT, grno VARCHAR(50), grdate DATE,
  drcrnoteno VARCHAR(50), billpassamount DECIMAL(18,2), boid INT, coid INT, remarks VARCHAR(500), isactive TINYINT(1) NOT NULL DEFAULT 1,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, fyid INT, suplname VARCHAR(200),
  supladdress1 VARCHAR(300), supladdress2 VARCHAR(300), suplcity VARCHAR(100), suplstate VARCHAR(100), suplpincode VARCHAR(20), suplphoneno VARCHAR(50),
  igstamount DECIMAL(18,2), cgstamount DECIMAL(18,2), sgstamount DECIMAL(18,2), freightandoctroi DECIMAL(18,2), othercharges DECIMAL(18,2),
  customduty DECIMAL(18,2), otherdiscount DECIMAL(18,2), jobworkamount DECIMAL(18,2), levyamount DECIMAL(18,2), transportid INT, vehicleno VARCHAR(50),
  iqcdone TINYINT(1) NOT NULL DEFAULT 0, isconfirmed TINYINT(1) NOT NULL DEFAULT 0, confirmedby INT, confirmedon DATETIME,
  billpassed TINYINT(1) NOT NULL DEFAULT 0, billpassedby INT, billpassedon DATETIME, voucherconfirmed TINYINT(1) NOT NULL DEFAULT 0, voucherconfirmedon DATETIME);
CREATE TABLE grndetail (
  id INT AUTO_INCREMENT PRIMARY KEY, grnid INT NOT NULL, itemid INT, quantitybilled DECIMAL(18,4), quantityreceived DECIMAL(18,4), quantityrejected DECIMAL(18,4),
  quantitshortage DECIMAL(18,4), quantitysurplus DECIMAL(18,4), quantitybroken DECIMAL(18,4), itemrate DECIMAL(18,4), itemdiscount DECIMAL(18,4),
  ratediff DECIMAL(18,4), itemtax DECIMAL(18,4), brandid INT, hsncode VARCHAR(20), arnumber VARCHAR(50), qtyissued DECIMAL(18,4), receiptuom VARCHAR(50),
  issueuom VARCHAR(50), batchno VARCHAR(50), expirydate DATE, mfgdate DATE, orderid INT, gstid INT, igstamount DECIMAL(18,2), cgstamount DECIMAL(18,2),
  sgstamount DECIMAL(18,2), sampleqty DECIMAL(18,4), qcdate DATE, qcby INT, nextqcdate DATE, assay VARCHAR(50), lod VARCHAR(50));
CREATE TABLE grnbatchwise (
  id INT AUTO_INCREMENT PRIMARY KEY, grnid INT NOT NULL, itemid INT, quantity DECIMAL(18,4), brandid INT, arnumber VARCHAR(50), expirydate DATE, mfgdate DATE,
  orderid INT, batchno VARCHAR(50), sampleqty DECIMAL(18,4), qcdate DATE, qcby INT, nextqcdate DATE, assay VARCHAR(50), lod VARCHAR(50), releasedate DATE,
  sampledate DATE, supplierretestdate DATE, quantityrejected DECIMAL(18,4), confirmdate DATE, rejectionreasonid INT, qcexpirydate DATE, confirmedby INT,
  blankcatgid INT);
CREATE TABLE grnlevies (
  id INT AUTO_INCREMENT PRIMARY KEY, grnid INT NOT NULL, levyid INT, quantity DECIMAL(18,4), rate DECIMAL(18,4), uom VARCHAR(50), uomid INT,
  amount DECIMAL(18,2), hsncode VARCHAR(20), gstid INT, igstamt DECIMAL(18,2), cgstamt DECIMAL(18,2), sgstamt DECIMAL(18,2),
  igstrate DECIMAL(9,2), cgstrate DECIMAL(9,2), sgstrate DECIMAL(9,2));
CREATE TABLE grnblankcatg (id INT AUTO_INCREMENT PRIMARY KEY, grnid INT NOT NULL, catgid INT, refno VARCHAR(100));
-- re-tests of received batches (in-process QC): one row per test of a batch (qcid = grnbatchwise.id)
CREATE TABLE inprocessqc (
  id INT AUTO_INCREMENT PRIMARY KEY, qcid INT NOT NULL, arnumber VARCHAR(50), expirydate DATE, mfgdate DATE, qcdate DATE, qcby INT, nextqcdate DATE,
  assay VARCHAR(50), lod VARCHAR(50), releasedate DATE, quantityapproved DECIMAL(18,4), quantityrejected DECIMAL(18,4), rejectionreasonid INT,
  releaseorderno VARCHAR(50), coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- debit (type 'D') / credit ('C') advices to a supplier: written at GRN confirmation for the quantity rejected
CREATE TABLE drcradvice (
  id INT AUTO_INCREMENT PRIMARY KEY, adviceno INT, advicedate DATE, type CHAR(1) NOT NULL, grnid INT, suplid INT, amount DECIMAL(18,2),
  drcrno VARCHAR(50), isrejected TINYINT(1) NOT NULL DEFAULT 0, noteid INT, coid INT, boid INT, fyid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE drcradvicedetail (
  id INT AUTO_INCREMENT PRIMARY KEY, adviceid INT NOT NULL, itemid INT, batchid INT, quantity DECIMAL(18,4), rate DECIMAL(18,4), amount DECIMAL(18,2),
  reason VARCHAR(200));

-- inward notes: the supplier's debit/credit notes (notetype 'D'/'C') received against our advices
CREATE TABLE inwardnote (
  id INT AUTO_INCREMENT PRIMARY KEY, noteno INT, notedate DATE, notetype CHAR(1), billno VARCHAR(50), billdate DATE, partyacid INT, purchaseacid INT,
  inwardid INT, drcrvoucherno VARCHAR(50), amount DECIMAL(18,2), boid INT, coid INT, remarks VARCHAR(500), createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, fyid INT);
CREATE TABLE inwardnotedetail (
  id INT AUTO_INCREMENT PRIMARY KEY, noteid INT NOT NULL, itemid INT, adviceid INT, rate DECIMAL(18,4), quantity DECIMAL(18,4), amount DECIMAL(18,2),
  igstamount DECIMAL(18,2), cgstamount DECIMAL(18,2), sgstamount DECIMAL(18,2), reference VARCHAR(200));

DELIMITER //

-- the rows of a grnbatchwisemodel TVP
CREATE PROCEDURE pr_grnbatchwise_rows(grnbatchwise LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_grnbatch;
  CREATE TEMPORARY TABLE tmp_grnbatch AS
    SELECT NULLIF(j.id, '') + 0 AS id, NULLIF(j.grnid, '') + 0 AS grnid, NULLIF(j.itemid, '') + 0 AS itemid, IFNULL(NULLIF(j.quantity, ''), 0) + 0 AS quantity,
           NULLIF(j.brandid, '') + 0 AS brandid, NULLIF(j.arnumber, '') AS arnumber, db_general.fn_todate(j.expirydate) AS expirydate,
           db_general.fn_todate(j.mfgdate) AS mfgdate, NULLIF(j.orderid, '') + 0 AS orderid, NULLIF(j.batchno, '') AS batchno,
           NULLIF(j.sampleqty, '') + 0 AS sampleqty, db_general.fn_todate(j.qcdate) AS qcdate, NULLIF(j.qcby, '') + 0 AS qcby,
           db_general.fn_todate(j.nextqcdate) AS nextqcdate, NULLIF(j.assay, '') AS assay, NULLIF(j.lod, '') AS lod,
           db_general.fn_todate(j.releasedate) AS releasedate, db_general.fn_todate(j.sampledate) AS sampledate,
           db_general.fn_todate(j.supplierretestdate) AS supplierretestdate, IFNULL(NULLIF(j.quantityrejected, ''), 0) + 0 AS quantityrejected,
           db_general.fn_todate(j.confirmdate) AS confirmdate, NULLIF(j.rejectionreasonid, '') + 0 AS rejectionreasonid,
           db_general.fn_todate(j.qcexpirydate) AS qcexpirydate, NULLIF(j.confirmedby, '') + 0 AS confirmedby, NULLIF(j.blankcatgid, '') + 0 AS blankcatgid
      FROM JSON_TABLE(IFNULL(grnbatchwise, '[]'), '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', grnid VARCHAR(20) PATH '$.grnid', itemid VARCHAR(20) PATH '$.itemid', quantity VARCHAR(30) PATH '$.quantity',
             brandid VARCHAR(20) PATH '$.brandid', arnumber VARCHAR(50) PATH '$.arnumber', expirydate VARCHAR(30) PATH '$.expirydate',
             mfgdate VARCHAR(30) PATH '$.mfgdate', orderid VARCHAR(20) PATH '$.orderid', batchno VARCHAR(50) PATH '$.batchno',
             sampleqty VARCHAR(30) PATH '$.sampleqty', qcdate VARCHAR(30) PATH '$.qcdate', qcby VARCHAR(20) PATH '$.qcby',
             nextqcdate VARCHAR(30) PATH '$.nextqcdate', assay VARCHAR(50) PATH '$.assay', lod VARCHAR(50) PATH '$.lod',
             releasedate VARCHAR(30) PATH '$.releasedate', sampledate VARCHAR(30) PATH '$.sampledate',
             supplierretestdate VARCHAR(30) PATH '$.supplierretestdate', quantityrejected VARCHAR(30) PATH '$.quantityrejected',
             confirmdate VARCHAR(30) PATH '$.confirmdate', rejectionreasonid VARCHAR(20) PATH '$.rejectionreasonid',
             qcexpirydate VARCHAR(30) PATH '$.qcexpirydate', confirmedby VARCHAR(20) PATH '$.confirmedby', blankcatgid VARCHAR(20) PATH '$.blankcatgid')) j;
END //

-- Adds (sign 1) or takes back (sign -1) the quantities a GRN received against PO lines (podetail.receivedquantity of the purchase module).
CREATE PROCEDURE pr_grnpoqty(grnid INT, sign INT)
BEGIN
  IF EXISTS (SELECT 1 FROM grndetail d WHERE d.grnid = grnid AND d.orderid IS NOT NULL) THEN
    UPDATE podetail p JOIN (SELECT d.orderid, d.itemid, SUM(d.quantityreceived) AS qty FROM grndetail d WHERE d.grnid = grnid AND d.orderid IS NOT NULL
                             GROUP BY d.orderid, d.itemid) r ON r.orderid = p.orderid AND r.itemid = p.itemid
       SET p.receivedquantity = p.receivedquantity + sign * r.qty
     WHERE p.id = (SELECT MIN(x.id) FROM podetail x WHERE x.orderid = r.orderid AND x.itemid = r.itemid);
  END IF;
END //

CREATE PROCEDURE pr_getgrncategory(coid INT, boid INT)
BEGIN
  SELECT c.id, c.name FROM grncategory c WHERE IFNULL(coid, 0) = 0 OR c.coid = coid ORDER BY c.id;
END //

-- The last GRN number (the caller sends no arguments, so they are all NULL: every GRN counts).
CREATE PROCEDURE pr_getlastgrnno(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(g.grnnumber), 0) AS lastgrnno, IFNULL(MAX(g.grnnumber), 0) + 1 AS nextgrnno
    FROM grn g WHERE (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(fyid, 0) = 0 OR g.fyid = fyid);
END //

-- The look-ups of the GRN screen: stores, suppliers, GRN categories, purchase accounts, GST rates.
CREATE PROCEDURE pr_commonapigrn(coid INT, boid INT, fyid INT)
BEGIN
  SELECT s.id, s.name, s.code FROM store s WHERE s.isactive = 1 AND (IFNULL(coid, 0) = 0 OR s.coid = coid) ORDER BY s.name;
  SELECT p.id, p.name, p.gstin, p.address1, p.address2 FROM db_masters.party p
   WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT c.id, c.name FROM grncategory c ORDER BY c.id;
  SELECT h.id, h.name FROM db_accounts.accountheads h WHERE IFNULL(coid, 0) = 0 OR h.coid = coid ORDER BY h.name;
  SELECT g.id AS gstid, g.description, g.igst, g.cgst, g.sgst FROM gstmaster g ORDER BY g.id;
END //

CREATE PROCEDURE pr_getpurchaseaccounts(coid INT)
BEGIN
  SELECT h.id, h.name, h.groupid, a.name AS groupname
    FROM db_accounts.accountheads h LEFT JOIN db_accounts.accountGroups a ON a.id = h.groupid
   WHERE IFNULL(coid, 0) = 0 OR h.coid = coid ORDER BY h.name;
END //

CREATE PROCEDURE pr_Supplierlist(coid INT, boid INT, fyid INT)
BEGIN
  SELECT p.id, p.name, p.vendorcode, p.gstin, p.address1, p.address2, p.pin, p.mobile_number
    FROM db_masters.party p
   WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
END //

-- The GRNs of the supplier with this bill number in the year (none: the number is free).
CREATE PROCEDURE pr_checksupplierbillno(billno VARCHAR(50), suplid INT, fyid INT)
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, g.billno FROM grn g
   WHERE g.isactive = 1 AND g.billno = billno AND g.suplid = suplid AND (IFNULL(fyid, 0) = 0 OR g.fyid = fyid);
END //

CREATE PROCEDURE pr_checkduplicatearno(arno VARCHAR(50))
BEGIN
  SELECT b.id, b.grnid, g.grnnumber, b.itemid, b.arnumber FROM grnbatchwise b JOIN grn g ON g.id = b.grnid
   WHERE g.isactive = 1 AND b.arnumber = arno;
END //

CREATE PROCEDURE pr_checkduplicategateentryno(gateentryno VARCHAR(50))
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.gateentryno, g.gateentrydate FROM grn g WHERE g.isactive = 1 AND g.gateentryno = gateentryno;
END //

-- statementtype Insert saves a GRN with its items, batches, levies and blank categories and puts the batches into the store's stock;
-- Update replaces them while the GRN is not confirmed; BillPassing records the passed amount, Dr/Cr note number and purchase account
-- of a confirmed GRN and writes its purchase voucher (db_accounts.purchasevoucher).
CREATE PROCEDURE pr_savegrn(statementtype VARCHAR(20), userid INT, fyid INT, grnheader LONGTEXT, grndetail LONGTEXT, grnbatchwise LONGTEXT,
                            grnlevies LONGTEXT, blankcatg LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_grnh;
  CREATE TEMPORARY TABLE tmp_grnh AS
    SELECT NULLIF(j.grnid, '') + 0 AS grnid, db_general.fn_todate(j.grndate) AS grndate, NULLIF(j.grnnumber, '') + 0 AS grnnumber,
           NULLIF(j.grncategoryid, '') + 0 AS grncategoryid, NULLIF(j.gatenoteid, '') + 0 AS gatenoteid, NULLIF(j.storeid, '') + 0 AS storeid,
           NULLIF(j.suplid, '') + 0 AS suplid, NULLIF(j.poid, '') + 0 AS poid, NULLIF(j.billamount, '') + 0 AS billamount,
           NULLIF(j.totaltaxamount, '') + 0 AS totaltaxamount, NULLIF(j.billdiscount, '') + 0 AS billdiscount, NULLIF(j.billroundoff, '') + 0 AS billroundoff,
           NULLIF(j.billno, '') AS billno, db_general.fn_todate(j.billdate) AS billdate, NULLIF(j.chalanno, '') AS chalanno,
           db_general.fn_todate(j.chalandate) AS chalandate, NULLIF(j.gateentryno, '') AS gateentryno, db_general.fn_todate(j.gateentrydate) AS gateentrydate,
           NULLIF(j.purchaseaccount, '') + 0 AS purchaseaccount, NULLIF(j.grno, '') AS grno, db_general.fn_todate(j.grdate) AS grdate,
           NULLIF(j.drcrnoteno, '') AS drcrnoteno, NULLIF(j.billpassamount, '') + 0 AS billpassamount, NULLIF(j.boid, '') + 0 AS boid,
           NULLIF(j.coid, '') + 0 AS coid, j.remarks, NULLIF(j.suplname, '') AS suplname, j.supladdress1, j.supladdress2, j.suplcity, j.suplstate,
           j.suplpincode, j.suplphoneno, NULLIF(j.igstamount, '') + 0 AS igstamount, NULLIF(j.cgstamount, '') + 0 AS cgstamount,
           NULLIF(j.sgstamount, '') + 0 AS sgstamount, NULLIF(j.freightandoctroi, '') + 0 AS freightandoctroi, NULLIF(j.othercharges, '') + 0 AS othercharges,
           NULLIF(j.customduty, '') + 0 AS customduty, NULLIF(j.otherdiscount, '') + 0 AS otherdiscount, NULLIF(j.jobworkamount, '') + 0 AS jobworkamount,
           NULLIF(j.levyamount, '') + 0 AS levyamount, NULLIF(j.transportid, '') + 0 AS transportid, NULLIF(j.vehicleno, '') AS vehicleno,
           NULLIF(j.fyid, '') + 0 AS fyid
      FROM JSON_TABLE(grnheader, '$[*]' COLUMNS(
             grnid VARCHAR(20) PATH '$.grnid', grndate VARCHAR(30) PATH '$.grndate', grnnumber VARCHAR(20) PATH '$.grnnumber',
             grncategoryid VARCHAR(20) PATH '$.grncategoryid', gatenoteid VARCHAR(20) PATH '$.gatenoteid', storeid VARCHAR(20) PATH '$.storeid',
             suplid VARCHAR(20) PATH '$.suplid', poid VARCHAR(20) PATH '$.poid', billamount VARCHAR(30) PATH '$.billamount',
             totaltaxamount VARCHAR(30) PATH '$.totaltaxamount', billdiscount VARCHAR(30) PATH '$.billdiscount', billroundoff VARCHAR(30) PATH '$.billroundoff',
             billno VARCHAR(50) PATH '$.billno', billdate VARCHAR(30) PATH '$.billdate', chalanno VARCHAR(50) PATH '$.chalanno',
             chalandate VARCHAR(30) PATH '$.chalandate', gateentryno VARCHAR(50) PATH '$.gateentryno', gateentrydate VARCHAR(30) PATH '$.gateentrydate',
             purchaseaccount VARCHAR(20) PATH '$.purchaseaccount', grno VARCHAR(50) PATH '$.grno', grdate VARCHAR(30) PATH '$.grdate',
             drcrnoteno VARCHAR(50) PATH '$.drcrnoteno', billpassamount VARCHAR(30) PATH '$.billpassamount', boid VARCHAR(20) PATH '$.boid',
             coid VARCHAR(20) PATH '$.coid', remarks VARCHAR(500) PATH '$.remarks', suplname VARCHAR(200) PATH '$.suplname',
             supladdress1 VARCHAR(300) PATH '$.supladdress1', supladdress2 VARCHAR(300) PATH '$.supladdress2', suplcity VARCHAR(100) PATH '$.suplcity',
             suplstate VARCHAR(100) PATH '$.suplstate', suplpincode VARCHAR(20) PATH '$.suplpincode', suplphoneno VARCHAR(50) PATH '$.suplphoneno',
             igstamount VARCHAR(30) PATH '$.igstamount', cgstamount VARCHAR(30) PATH '$.cgstamount', sgstamount VARCHAR(30) PATH '$.sgstamount',
             freightandoctroi VARCHAR(30) PATH '$.freightandoctroi', othercharges VARCHAR(30) PATH '$.othercharges', customduty VARCHAR(30) PATH '$.customduty',
             otherdiscount VARCHAR(30) PATH '$.otherdiscount', jobworkamount VARCHAR(30) PATH '$.jobworkamount', levyamount VARCHAR(30) PATH '$.levyamount',
             transportid VARCHAR(20) PATH '$.transportid', vehicleno VARCHAR(50) PATH '$.vehicleno', fyid VARCHAR(20) PATH '$.fyid')) j
     LIMIT 1;
  DROP TEMPORARY TABLE IF EXISTS tmp_grnd;
  CREATE TEMPORARY TABLE tmp_grnd AS
    SELECT NULLIF(j.itemid, '') + 0 AS itemid, NULLIF(j.quantitybilled, '') + 0 AS quantitybilled, IFNULL(NULLIF(j.quantityreceived, ''), 0) + 0 AS quantityreceived,
           NULLIF(j.quantityrejected, '') + 0 AS quantityrejected, NULLIF(j.quantitshortage, '') + 0 AS quantitshortage,
           NULLIF(j.quantitysurplus, '') + 0 AS quantitysurplus, NULLIF(j.quantitybroken, '') + 0 AS quantitybroken, NULLIF(j.itemrate, '') + 0 AS itemrate,
           NULLIF(j.itemdiscount, '') + 0 AS itemdiscount, NULLIF(j.ratediff, '') + 0 AS ratediff, NULLIF(j.itemtax, '') + 0 AS itemtax,
           NULLIF(j.brandid, '') + 0 AS brandid, NULLIF(j.hsncode, '') AS hsncode, NULLIF(j.arnumber, '') AS arnumber, NULLIF(j.qtyissued, '') + 0 AS qtyissued,
           j.receiptuom, j.issueuom, NULLIF(j.batchno, '') AS batchno, db_general.fn_todate(j.expirydate) AS expirydate,
           db_general.fn_todate(j.mfgdate) AS mfgdate, NULLIF(j.orderid, '') + 0 AS orderid, NULLIF(j.gstid, '') + 0 AS gstid,
           NULLIF(j.igstamount, '') + 0 AS igstamount, NULLIF(j.cgstamount, '') + 0 AS cgstamount, NULLIF(j.sgstamount, '') + 0 AS sgstamount,
           NULLIF(j.sampleqty, '') + 0 AS sampleqty, db_general.fn_todate(j.qcdate) AS qcdate, NULLIF(j.qcby, '') + 0 AS qcby,
           db_general.fn_todate(j.nextqcdate) AS nextqcdate, NULLIF(j.assay, '') AS assay, NULLIF(j.lod, '') AS lod
      FROM JSON_TABLE(IFNULL(grndetail, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', quantitybilled VARCHAR(30) PATH '$.quantitybilled', quantityreceived VARCHAR(30) PATH '$.quantityreceived',
             quantityrejected VARCHAR(30) PATH '$.quantityrejected', quantitshortage VARCHAR(30) PATH '$.quantitshortage',
             quantitysurplus VARCHAR(30) PATH '$.quantitysurplus', quantitybroken VARCHAR(30) PATH '$.quantitybroken', itemrate VARCHAR(30) PATH '$.itemrate',
             itemdiscount VARCHAR(30) PATH '$.itemdiscount', ratediff VARCHAR(30) PATH '$.ratediff', itemtax VARCHAR(30) PATH '$.itemtax',
             brandid VARCHAR(20) PATH '$.brandid', hsncode VARCHAR(20) PATH '$.hsncode', arnumber VARCHAR(50) PATH '$.arnumber',
             qtyissued VARCHAR(30) PATH '$.qtyissued', receiptuom VARCHAR(50) PATH '$.receiptuom', issueuom VARCHAR(50) PATH '$.issueuom',
             batchno VARCHAR(50) PATH '$.batchno', expirydate VARCHAR(30) PATH '$.expirydate', mfgdate VARCHAR(30) PATH '$.mfgdate',
             orderid VARCHAR(20) PATH '$.orderid', gstid VARCHAR(20) PATH '$.gstid', igstamount VARCHAR(30) PATH '$.igstamount',
             cgstamount VARCHAR(30) PATH '$.cgstamount', sgstamount VARCHAR(30) PATH '$.sgstamount', sampleqty VARCHAR(30) PATH '$.sampleqty',
             qcdate VARCHAR(30) PATH '$.qcdate', qcby VARCHAR(20) PATH '$.qcby', nextqcdate VARCHAR(30) PATH '$.nextqcdate',
             assay VARCHAR(50) PATH '$.assay', lod VARCHAR(50) PATH '$.lod')) j;
  CALL pr_grnbatchwise_rows(grnbatchwise);
  SELECT h.grnid INTO v_id FROM tmp_grnh h;

  IF NOT EXISTS (SELECT 1 FROM tmp_grnh) THEN
    SELECT 0 AS id, 'GRN header is required' AS message;
  ELSEIF statementtype = 'BillPassing' THEN
    IF NOT EXISTS (SELECT 1 FROM grn g WHERE g.id = v_id AND g.isactive = 1 AND g.isconfirmed = 1) THEN
      SELECT 0 AS id, 'GRN is not confirmed' AS message;
    ELSEIF EXISTS (SELECT 1 FROM grn g WHERE g.id = v_id AND g.billpassed = 1) THEN
      SELECT 0 AS id, 'Bill already passed' AS message;
    ELSE
      UPDATE grn g JOIN tmp_grnh h ON h.grnid = g.id
         SET g.billpassamount = IFNULL(h.billpassamount, g.billamount), g.drcrnoteno = h.drcrnoteno,
             g.purchaseaccount = IFNULL(h.purchaseaccount, g.purchaseaccount), g.billpassed = 1, g.billpassedby = userid, g.billpassedon = NOW();
      -- the voucher: Dr purchase account (value less tax), Dr GST input accounts, Cr the supplier
      INSERT INTO db_accounts.purchasevoucher (grnid, accountid, drcr, amount, narration, coid, boid, fyid, createdby)
        SELECT g.id, g.purchaseaccount, 'D', g.billpassamount - IFNULL(g.igstamount, 0) - IFNULL(g.cgstamount, 0) - IFNULL(g.sgstamount, 0),
               CONCAT('Purchase, GRN ', g.grnnumber, ', bill ', IFNULL(g.billno, '')), g.coid, g.boid, g.fyid, userid
          FROM grn g WHERE g.id = v_id;
      INSERT INTO db_accounts.purchasevoucher (grnid, accountid, drcr, amount, narration, coid, boid, fyid, createdby)
        SELECT d.grnid, MAX(m.igstinputacid), 'D', SUM(d.igstamount), 'IGST input', MAX(g.coid), MAX(g.boid), MAX(g.fyid), userid
          FROM grndetail d JOIN grn g ON g.id = d.grnid LEFT JOIN gstmaster m ON m.id = d.gstid
         WHERE d.grnid = v_id AND IFNULL(d.igstamount, 0) <> 0 GROUP BY d.grnid, d.gstid
        UNION ALL
        SELECT d.grnid, MAX(m.cgstinputacid), 'D', SUM(d.cgstamount), 'CGST input', MAX(g.coid), MAX(g.boid), MAX(g.fyid), userid
          FROM grndetail d JOIN grn g ON g.id = d.grnid LEFT JOIN gstmaster m ON m.id = d.gstid
         WHERE d.grnid = v_id AND IFNULL(d.cgstamount, 0) <> 0 GROUP BY d.grnid, d.gstid
        UNION ALL
        SELECT d.grnid, MAX(m.sgstinputacid), 'D', SUM(d.sgstamount), 'SGST input', MAX(g.coid), MAX(g.boid), MAX(g.fyid), userid
          FROM grndetail d JOIN grn g ON g.id = d.grnid LEFT JOIN gstmaster m ON m.id = d.gstid
         WHERE d.grnid = v_id AND IFNULL(d.sgstamount, 0) <> 0 GROUP BY d.grnid, d.gstid;
      INSERT INTO db_accounts.purchasevoucher (grnid, accountid, drcr, amount, narration, coid, boid, fyid, createdby)
        SELECT g.id, p.associateacid, 'C', g.billpassamount, CONCAT('Supplier ', p.name, ', bill ', IFNULL(g.billno, '')), g.coid, g.boid, g.fyid, userid
          FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid WHERE g.id = v_id;
      SELECT v_id AS id, 'Bill passed' AS message;
    END IF;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_grnh h WHERE h.suplid IS NULL OR h.storeid IS NULL) THEN
    SELECT 0 AS id, 'Supplier and store are required' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_grnd) THEN
    SELECT 0 AS id, 'At least one item is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_grnh h JOIN grn g ON g.billno = h.billno AND g.suplid = h.suplid AND g.fyid <=> IFNULL(fyid, h.fyid)
                  WHERE g.isactive = 1 AND g.id <> IFNULL(h.grnid, 0)) THEN
    SELECT 0 AS id, 'Supplier bill number already entered' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM grn g WHERE g.id = v_id AND g.isactive = 1 AND g.isconfirmed = 0) THEN
    SELECT 0 AS id, 'GRN not found or already confirmed' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      SELECT IFNULL(h.grnnumber, (SELECT IFNULL(MAX(g.grnnumber), 0) + 1 FROM grn g)) INTO v_no FROM tmp_grnh h;
      INSERT INTO grn (grndate, grnnumber, grncategoryid, gatenoteid, storeid, suplid, poid, billamount, totaltaxamount, billdiscount, billroundoff, billno,
                       billdate, chalanno, chalandate, gateentryno, gateentrydate, purchaseaccount, grno, grdate, boid, coid, remarks, createdby, fyid,
                       suplname, supladdress1, supladdress2, suplcity, suplstate, suplpincode, suplphoneno, igstamount, cgstamount, sgstamount,
                       freightandoctroi, othercharges, customduty, otherdiscount, jobworkamount, levyamount, transportid, vehicleno)
        SELECT IFNULL(h.grndate, CURDATE()), v_no, h.grncategoryid, h.gatenoteid, h.storeid, h.suplid, h.poid, h.billamount, h.totaltaxamount,
               h.billdiscount, h.billroundoff, h.billno, h.billdate, h.chalanno, h.chalandate, h.gateentryno, h.gateentrydate, h.purchaseaccount, h.grno,
               h.grdate, h.boid, h.coid, h.remarks, userid, IFNULL(fyid, h.fyid), IFNULL(h.suplname, p.name), h.supladdress1, h.supladdress2, h.suplcity,
               h.suplstate, h.suplpincode, h.suplphoneno, h.igstamount, h.cgstamount, h.sgstamount, h.freightandoctroi, h.othercharges, h.customduty,
               h.otherdiscount, h.jobworkamount, h.levyamount, h.transportid, h.vehicleno
          FROM tmp_grnh h LEFT JOIN db_masters.party p ON p.id = h.suplid;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE grn g JOIN tmp_grnh h ON h.grnid = g.id
         SET g.grndate = IFNULL(h.grndate, g.grndate), g.grncategoryid = h.grncategoryid, g.gatenoteid = h.gatenoteid, g.storeid = h.storeid,
             g.suplid = h.suplid, g.poid = h.poid, g.billamount = h.billamount, g.totaltaxamount = h.totaltaxamount, g.billdiscount = h.billdiscount,
             g.billroundoff = h.billroundoff, g.billno = h.billno, g.billdate = h.billdate, g.chalanno = h.chalanno, g.chalandate = h.chalandate,
             g.gateentryno = h.gateentryno, g.gateentrydate = h.gateentrydate, g.purchaseaccount = h.purchaseaccount, g.grno = h.grno, g.grdate = h.grdate,
             g.remarks = h.remarks, g.igstamount = h.igstamount, g.cgstamount = h.cgstamount, g.sgstamount = h.sgstamount,
             g.freightandoctroi = h.freightandoctroi, g.othercharges = h.othercharges, g.customduty = h.customduty, g.otherdiscount = h.otherdiscount,
             g.jobworkamount = h.jobworkamount, g.levyamount = h.levyamount, g.transportid = h.transportid, g.vehicleno = h.vehicleno,
             g.modifiedby = userid, g.modifiedon = NOW();
      CALL pr_grnpoqty(v_id, -1);
      DELETE d FROM grndetail d WHERE d.grnid = v_id;
      DELETE b FROM grnbatchwise b WHERE b.grnid = v_id;
      DELETE l FROM grnlevies l WHERE l.grnid = v_id;
      DELETE c FROM grnblankcatg c WHERE c.grnid = v_id;
      DELETE s FROM stockledger s WHERE s.trantype = 'GRN' AND s.tranid = v_id;
    END IF;
    INSERT INTO grndetail (grnid, itemid, quantitybilled, quantityreceived, quantityrejected, quantitshortage, quantitysurplus, quantitybroken, itemrate,
                           itemdiscount, ratediff, itemtax, brandid, hsncode, arnumber, qtyissued, receiptuom, issueuom, batchno, expirydate, mfgdate, orderid,
                           gstid, igstamount, cgstamount, sgstamount, sampleqty, qcdate, qcby, nextqcdate, assay, lod)
      SELECT v_id, d.itemid, d.quantitybilled, d.quantityreceived, d.quantityrejected, d.quantitshortage, d.quantitysurplus, d.quantitybroken, d.itemrate,
             d.itemdiscount, d.ratediff, d.itemtax, d.brandid, d.hsncode, d.arnumber, d.qtyissued, d.receiptuom, d.issueuom, d.batchno, d.expirydate, d.mfgdate,
             d.orderid, d.gstid, d.igstamount, d.cgstamount, d.sgstamount, d.sampleqty, d.qcdate, d.qcby, d.nextqcdate, d.assay, d.lod
        FROM tmp_grnd d;
    INSERT INTO grnbatchwise (grnid, itemid, quantity, brandid, arnumber, expirydate, mfgdate, orderid, batchno, sampleqty, qcdate, qcby, nextqcdate, assay,
                              lod, releasedate, sampledate, supplierretestdate, quantityrejected, confirmdate, rejectionreasonid, qcexpirydate, confirmedby,
                              blankcatgid)
      SELECT v_id, b.itemid, b.quantity, b.brandid, b.arnumber, b.expirydate, b.mfgdate, b.orderid, b.batchno, b.sampleqty, b.qcdate, b.qcby, b.nextqcdate,
             b.assay, b.lod, b.releasedate, b.sampledate, b.supplierretestdate, 0, NULL, NULL, b.qcexpirydate, NULL, b.blankcatgid
        FROM tmp_grnbatch b;
    -- an item received without batch rows is one batch of its own
    INSERT INTO grnbatchwise (grnid, itemid, quantity, brandid, arnumber, expirydate, mfgdate, orderid, batchno, sampleqty, qcdate, qcby, nextqcdate, assay, lod,
                              quantityrejected)
      SELECT v_id, d.itemid, d.quantityreceived, d.brandid, d.arnumber, d.expirydate, d.mfgdate, d.orderid, d.batchno, d.sampleqty, d.qcdate, d.qcby,
             d.nextqcdate, d.assay, d.lod, 0
        FROM tmp_grnd d WHERE NOT EXISTS (SELECT 1 FROM tmp_grnbatch b WHERE b.itemid = d.itemid);
    INSERT INTO grnlevies (grnid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, j.levyid, j.quantity, j.rate, j.uom, j.uomid, j.amount, j.hsncode, j.gstid, j.igstamt, j.cgstamt, j.sgstamt, j.igstrate, j.cgstrate, j.sgstrate
        FROM JSON_TABLE(IFNULL(grnlevies, '[]'), '$[*]' COLUMNS(
               levyid INT PATH '$.levyid', quantity DECIMAL(18,4) PATH '$.quantity', rate DECIMAL(18,4) PATH '$.rate', uom VARCHAR(50) PATH '$.uom',
               uomid INT PATH '$.uomid', amount DECIMAL(18,2) PATH '$.amount', hsncode VARCHAR(20) PATH '$.hsncode', gstid INT PATH '$.gstid',
               igstamt DECIMAL(18,2) PATH '$.igstamt', cgstamt DECIMAL(18,2) PATH '$.cgstamt', sgstamt DECIMAL(18,2) PATH '$.sgstamt',
               igstrate DECIMAL(9,2) PATH '$.igstrate', cgstrate DECIMAL(9,2) PATH '$.cgstrate', sgstrate DECIMAL(9,2) PATH '$.sgstrate')) j;
    INSERT INTO grnblankcatg (grnid, catgid, refno)
      SELECT v_id, NULLIF(j.id, '') + 0, j.refno
        FROM JSON_TABLE(IFNULL(blankcatg, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', refno VARCHAR(100) PATH '$.refno')) j;
    INSERT INTO stockledger (itemid, storeid, brandid, trantype, tranid, tranno, trandate, qty, rate, batchno, arno, grnid, expirydate, mfgdate,
                             coid, boid, fyid, createdby)
      SELECT b.itemid, g.storeid, b.brandid, 'GRN', g.id, g.grnnumber, g.grndate, b.quantity,
             (SELECT MAX(d.itemrate) FROM grndetail d WHERE d.grnid = g.id AND d.itemid = b.itemid), b.batchno, b.arnumber, g.id, b.expirydate, b.mfgdate,
             g.coid, g.boid, g.fyid, userid
        FROM grnbatchwise b JOIN grn g ON g.id = b.grnid WHERE b.grnid = v_id AND b.quantity > 0;
    CALL pr_grnpoqty(v_id, 1);
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message,
           (SELECT g.grnnumber FROM grn g WHERE g.id = v_id) AS grnnumber;
  END IF;
  DROP TEMPORARY TABLE tmp_grnh;
  DROP TEMPORARY TABLE tmp_grnd;
  DROP TEMPORARY TABLE tmp_grnbatch;
END //

-- The GRN (Table), its items (Table1), batches (Table2), levies (Table3) and blank categories (Table4).
CREATE PROCEDURE pr_getgrndata(coid INT, boid INT, grnid INT)
BEGIN
  SELECT g.id AS grnid, g.grndate, g.grnnumber, g.grncategoryid, c.name AS grncategory, g.gatenoteid, g.storeid, s.name AS store, g.suplid,
         p.name AS supplier, g.poid, g.billamount, g.totaltaxamount, g.billdiscount, g.billroundoff, g.billno, g.billdate, g.chalanno, g.chalandate,
         g.gateentryno, g.gateentrydate, g.purchaseaccount, g.grno, g.grdate, g.drcrnoteno, g.billpassamount, g.boid, g.coid, g.remarks, g.isactive,
         g.fyid, g.suplname, g.supladdress1, g.supladdress2, g.suplcity, g.suplstate, g.suplpincode, g.suplphoneno, g.igstamount, g.cgstamount,
         g.sgstamount, g.freightandoctroi, g.othercharges, g.customduty, g.otherdiscount, g.jobworkamount, g.levyamount, g.transportid, g.vehicleno,
         g.iqcdone, g.isconfirmed, g.billpassed, g.voucherconfirmed
    FROM grn g LEFT JOIN grncategory c ON c.id = g.grncategoryid LEFT JOIN store s ON s.id = g.storeid LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.id = grnid;
  SELECT d.id, d.grnid, d.itemid, i.itemname, i.itemcode, d.quantitybilled, d.quantityreceived, d.quantityrejected, d.quantitshortage, d.quantitysurplus,
         d.quantitybroken, d.itemrate, d.itemdiscount, d.ratediff, d.itemtax, d.brandid, d.hsncode, d.arnumber, d.qtyissued, d.receiptuom, d.issueuom,
         d.batchno, d.expirydate, d.mfgdate, d.orderid, d.gstid, d.igstamount, d.cgstamount, d.sgstamount, d.sampleqty, d.qcdate, d.qcby, d.nextqcdate,
         d.assay, d.lod
    FROM grndetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.grnid = grnid ORDER BY d.id;
  SELECT b.*, i.itemname FROM grnbatchwise b LEFT JOIN itemmaster i ON i.id = b.itemid WHERE b.grnid = grnid ORDER BY b.id;
  SELECT l.* FROM grnlevies l WHERE l.grnid = grnid ORDER BY l.id;
  SELECT c.catgid AS id, c.refno FROM grnblankcatg c WHERE c.grnid = grnid ORDER BY c.id;
END //

-- A page of GRNs, then the total count. status: pending (not confirmed), confirmed, billpassed, cancelled; searchtype: grnnumber,
-- supplier or billno (otherwise any of them); forqcreleased Y: only GRNs whose batches are all released by QC.
CREATE PROCEDURE pr_getgrnlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                               status VARCHAR(20), storeid INT, searchtype VARCHAR(50), itemid VARCHAR(20), forqcreleased VARCHAR(5),
                               fromdate DATE, todate DATE, fyid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS g.id AS grnid, g.grnnumber, g.grndate, g.suplid, p.name AS supplier, g.storeid, s.name AS store, g.billno, g.billdate,
         g.billamount, g.gateentryno, g.poid, g.iqcdone, g.isconfirmed, g.billpassed, g.voucherconfirmed, g.isactive
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid LEFT JOIN store s ON s.id = g.storeid
   WHERE (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(fyid, 0) = 0 OR g.fyid = fyid) AND (IFNULL(storeid, 0) = 0 OR g.storeid = storeid)
     AND (fromdate IS NULL OR g.grndate >= fromdate) AND (todate IS NULL OR g.grndate <= todate)
     AND (IFNULL(itemid, '') IN ('', '0') OR EXISTS (SELECT 1 FROM grndetail d WHERE d.grnid = g.id AND d.itemid = itemid))
     AND CASE IFNULL(status, '') WHEN 'pending' THEN g.isactive = 1 AND g.isconfirmed = 0 WHEN 'confirmed' THEN g.isactive = 1 AND g.isconfirmed = 1
           WHEN 'billpassed' THEN g.isactive = 1 AND g.billpassed = 1 WHEN 'cancelled' THEN g.isactive = 0 ELSE TRUE END
     AND (IFNULL(forqcreleased, '') <> 'Y' OR NOT EXISTS (SELECT 1 FROM grnbatchwise b WHERE b.grnid = g.id AND b.releasedate IS NULL))
     AND (IFNULL(search, '') = ''
          OR (IFNULL(searchtype, '') IN ('', 'grnnumber') AND g.grnnumber LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'supplier') AND p.name LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'billno') AND g.billno LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'supplier', p.name, IF(sort = 'grndate', g.grndate, LPAD(g.id, 10, '0'))), NULL) DESC,
            IF(sort = 'supplier', p.name, IF(sort = 'grndate', g.grndate, LPAD(g.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The GRN for printing: header (Table), items by position (Table1, see grncontroller.printgrndata), levies (Table2), company (Table3),
-- tax by rate (Table4) and batches (Table5: grnid, itemid, quantity, brandid, arnumber, expirydate, mfgdate, orderid, batchno, sampleqty).
CREATE PROCEDURE pr_printgrndata(coid INT, boid INT, grnid INT)
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, p.name AS supplier, p.gstin, p.address1, p.address2, g.billno, g.billdate, g.chalanno, g.chalandate,
         g.gateentryno, g.gateentrydate, s.name AS store, g.billamount, g.totaltaxamount, g.igstamount, g.cgstamount, g.sgstamount, g.freightandoctroi,
         g.othercharges, g.billroundoff, g.remarks, g.vehicleno
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid LEFT JOIN store s ON s.id = g.storeid WHERE g.id = grnid;
  SELECT CONCAT_WS(' ', i.itemcode, i.itemname) AS itemdetail, d.itemid, i.itemname, d.quantitybilled, d.quantityreceived, d.quantityrejected,
         d.quantitshortage, d.quantitysurplus, d.itemrate, d.itemdiscount, d.itemtax, d.igstamount AS igstamt, d.cgstamount AS cgstamt,
         d.sgstamount AS sgstamt, d.arnumber, d.batchno, d.mfgdate, d.expirydate, d.gstid, m.igst, m.cgst, m.sgst, d.quantitybroken,
         ROUND(d.quantityreceived * d.itemrate - IFNULL(d.itemdiscount, 0) + IFNULL(d.igstamount, 0) + IFNULL(d.cgstamount, 0) + IFNULL(d.sgstamount, 0), 2) AS totalamt,
         d.grnid, ROUND(d.quantityreceived * d.itemrate - IFNULL(d.itemdiscount, 0), 2) AS taxableamount, d.receiptuom, d.hsncode
    FROM grndetail d LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN gstmaster m ON m.id = d.gstid WHERE d.grnid = grnid ORDER BY d.id;
  SELECT l.* FROM grnlevies l WHERE l.grnid = grnid ORDER BY l.id;
  SELECT c.id AS coid, c.name AS company, b.name AS branch FROM grn g JOIN db_general.company c ON c.id = g.coid
    LEFT JOIN db_general.branch b ON b.id = g.boid WHERE g.id = grnid;
  SELECT d.gstid, m.description AS gst, SUM(ROUND(d.quantityreceived * d.itemrate - IFNULL(d.itemdiscount, 0), 2)) AS taxableamount,
         SUM(d.igstamount) AS igstamount, SUM(d.cgstamount) AS cgstamount, SUM(d.sgstamount) AS sgstamount
    FROM grndetail d LEFT JOIN gstmaster m ON m.id = d.gstid WHERE d.grnid = grnid GROUP BY d.gstid, m.description;
  SELECT b.grnid, b.itemid, b.quantity, b.brandid, b.arnumber, b.expirydate, b.mfgdate, b.orderid, b.batchno, b.sampleqty
    FROM grnbatchwise b WHERE b.grnid = grnid ORDER BY b.id;
END //

-- Cancels a GRN that is not confirmed yet and takes its receipt out of the stock.
CREATE PROCEDURE pr_rollbackgrn(userid INT, grnid INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM grn g WHERE g.id = grnid AND g.isactive = 1) THEN
    SELECT 0 AS id, 'GRN not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM grn g WHERE g.id = grnid AND g.isconfirmed = 1) THEN
    SELECT 0 AS id, 'A confirmed GRN cannot be rolled back' AS message;
  ELSE
    UPDATE grn g SET g.isactive = 0, g.modifiedby = userid, g.modifiedon = NOW() WHERE g.id = grnid;
    DELETE s FROM stockledger s WHERE s.trantype = 'GRN' AND s.tranid = grnid;
    CALL pr_grnpoqty(grnid, -1);
    SELECT grnid AS id, 'GRN rolled back' AS message;
  END IF;
END //

-- Batches for incoming QC: forqcreleased Y gives the released ones, N those still waiting, otherwise all.
CREATE PROCEDURE pr_getitemlistforiqc(coid INT, boid INT, grnid INT, forqcreleased VARCHAR(5), sort VARCHAR(50), sortorder VARCHAR(10),
                                      fromdate DATE, todate DATE, search VARCHAR(200), searchtype VARCHAR(50), itemid INT, storeid INT)
BEGIN
  SELECT b.id, b.grnid, g.grnnumber, g.grndate, g.suplid, p.name AS supplier, b.itemid, i.itemname, i.itemcode, b.quantity, b.brandid, b.arnumber,
         b.expirydate, b.mfgdate, b.orderid, b.batchno, b.sampleqty, b.qcdate, b.qcby, b.nextqcdate, b.assay, b.lod, b.releasedate, b.sampledate,
         b.supplierretestdate, b.quantityrejected, b.confirmdate, b.rejectionreasonid, b.qcexpirydate, b.confirmedby, b.blankcatgid
    FROM grnbatchwise b JOIN grn g ON g.id = b.grnid LEFT JOIN itemmaster i ON i.id = b.itemid LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(grnid, 0) = 0 OR b.grnid = grnid)
     AND (IFNULL(itemid, 0) = 0 OR b.itemid = itemid) AND (IFNULL(storeid, 0) = 0 OR g.storeid = storeid)
     AND (fromdate IS NULL OR g.grndate >= fromdate) AND (todate IS NULL OR g.grndate <= todate)
     AND CASE IFNULL(forqcreleased, '') WHEN 'Y' THEN b.releasedate IS NOT NULL WHEN 'N' THEN b.releasedate IS NULL ELSE TRUE END
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR b.arnumber LIKE CONCAT('%', search, '%')
          OR b.batchno LIKE CONCAT('%', search, '%') OR g.grnnumber LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'itemname', i.itemname, LPAD(b.id, 10, '0')), NULL) DESC,
            IF(sort = 'itemname', i.itemname, LPAD(b.id, 10, '0'));
END //

-- Incoming QC of a GRN's batches (rows by id): sample, test results, release and rejected quantity. The GRN's QC is done when
-- all its batches are released.
CREATE PROCEDURE pr_savegrniqc(userid VARCHAR(20), coid INT, boid INT, grnid INT, grnbatchwise LONGTEXT)
BEGIN
  CALL pr_grnbatchwise_rows(grnbatchwise);
  IF NOT EXISTS (SELECT 1 FROM grn g WHERE g.id = grnid AND g.isactive = 1 AND g.isconfirmed = 0) THEN
    SELECT 0 AS id, 'GRN not found or already confirmed' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_grnbatch t LEFT JOIN grnbatchwise b ON b.id = t.id AND b.grnid = grnid
                  WHERE b.id IS NULL OR t.quantityrejected > b.quantity) THEN
    SELECT 0 AS id, 'A batch is not of this GRN, or its rejected quantity exceeds the quantity received' AS message;
  ELSE
    UPDATE grnbatchwise b JOIN tmp_grnbatch t ON t.id = b.id
       SET b.arnumber = IFNULL(t.arnumber, b.arnumber), b.sampleqty = t.sampleqty, b.qcdate = t.qcdate, b.qcby = t.qcby, b.nextqcdate = t.nextqcdate,
           b.assay = t.assay, b.lod = t.lod, b.releasedate = t.releasedate, b.sampledate = t.sampledate, b.supplierretestdate = t.supplierretestdate,
           b.quantityrejected = t.quantityrejected, b.rejectionreasonid = t.rejectionreasonid, b.qcexpirydate = t.qcexpirydate;
    UPDATE grn g SET g.iqcdone = NOT EXISTS (SELECT 1 FROM grnbatchwise b WHERE b.grnid = g.id AND b.releasedate IS NULL) WHERE g.id = grnid;
    SELECT grnid AS id, 'QC saved' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_grnbatch;
END //

-- Released batches that carry a re-test date (qcdone N or empty), or the re-tests done (qcdone Y); a page, then the total count.
CREATE PROCEDURE pr_getinprocessqclist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                       searchtype VARCHAR(50), qcdone VARCHAR(5), fromdate DATE, todate DATE, fyid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  IF IFNULL(qcdone, '') = 'Y' THEN
    SELECT SQL_CALC_FOUND_ROWS q.id, q.qcid, b.grnid, g.grnnumber, b.itemid, i.itemname, b.batchno, q.arnumber, q.qcdate, q.qcby, q.nextqcdate, q.assay,
           q.lod, q.releasedate, q.quantityapproved, q.quantityrejected, q.rejectionreasonid, q.releaseorderno
      FROM inprocessqc q JOIN grnbatchwise b ON b.id = q.qcid JOIN grn g ON g.id = b.grnid LEFT JOIN itemmaster i ON i.id = b.itemid
     WHERE (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (fromdate IS NULL OR q.qcdate >= fromdate) AND (todate IS NULL OR q.qcdate <= todate)
       AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR q.arnumber LIKE CONCAT('%', search, '%'))
     ORDER BY IF(sortorder = 'desc', q.id, NULL) DESC, q.id
     LIMIT v_skip, v_size;
  ELSE
    SELECT SQL_CALC_FOUND_ROWS b.id AS qcid, b.grnid, g.grnnumber, b.itemid, i.itemname, b.batchno, b.arnumber, b.quantity, b.expirydate, b.mfgdate,
           b.qcdate, b.nextqcdate, b.assay, b.lod, b.releasedate
      FROM grnbatchwise b JOIN grn g ON g.id = b.grnid LEFT JOIN itemmaster i ON i.id = b.itemid
     WHERE g.isactive = 1 AND b.releasedate IS NOT NULL AND b.nextqcdate IS NOT NULL AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
       AND (fromdate IS NULL OR b.nextqcdate >= fromdate) AND (todate IS NULL OR b.nextqcdate <= todate)
       AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR b.arnumber LIKE CONCAT('%', search, '%'))
     ORDER BY IF(sortorder = 'desc', b.nextqcdate, NULL) DESC, b.nextqcdate, b.id
     LIMIT v_skip, v_size;
  END IF;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Re-test results of received batches (qcid = the batch): a row each, and the batch takes the new dates and results.
CREATE PROCEDURE pr_saveinprocessqc(userid VARCHAR(20), coid INT, boid INT, inprocessqc LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_ipqc;
  CREATE TEMPORARY TABLE tmp_ipqc AS
    SELECT NULLIF(j.qcid, '') + 0 AS qcid, NULLIF(j.arnumber, '') AS arnumber, db_general.fn_todate(j.expirydate) AS expirydate,
           db_general.fn_todate(j.mfgdate) AS mfgdate, db_general.fn_todate(j.qcdate) AS qcdate, NULLIF(j.qcby, '') + 0 AS qcby,
           db_general.fn_todate(j.nextqcdate) AS nextqcdate, NULLIF(j.assay, '') AS assay, NULLIF(j.lod, '') AS lod,
           db_general.fn_todate(j.releasedate) AS releasedate, NULLIF(j.quantityapproved, '') + 0 AS quantityapproved,
           NULLIF(j.quantityrejected, '') + 0 AS quantityrejected, NULLIF(j.rejectionreasonid, '') + 0 AS rejectionreasonid, NULLIF(j.releaseorderno, '') AS releaseorderno
      FROM JSON_TABLE(IFNULL(inprocessqc, '[]'), '$[*]' COLUMNS(
             qcid VARCHAR(20) PATH '$.qcid', arnumber VARCHAR(50) PATH '$.arnumber', expirydate VARCHAR(30) PATH '$.expirydate',
             mfgdate VARCHAR(30) PATH '$.mfgdate', qcdate VARCHAR(30) PATH '$.qcdate', qcby VARCHAR(20) PATH '$.qcby',
             nextqcdate VARCHAR(30) PATH '$.nextqcdate', assay VARCHAR(50) PATH '$.assay', lod VARCHAR(50) PATH '$.lod',
             releasedate VARCHAR(30) PATH '$.releasedate', quantityapproved VARCHAR(30) PATH '$.quantityapproved',
             quantityrejected VARCHAR(30) PATH '$.quantityrejected', rejectionreasonid VARCHAR(20) PATH '$.rejectionreasonid',
             releaseorderno VARCHAR(50) PATH '$.releaseorderno')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_ipqc) OR EXISTS (SELECT 1 FROM tmp_ipqc t LEFT JOIN grnbatchwise b ON b.id = t.qcid WHERE b.id IS NULL) THEN
    SELECT 0 AS id, 'Batch not found' AS message;
  ELSE
    INSERT INTO inprocessqc (qcid, arnumber, expirydate, mfgdate, qcdate, qcby, nextqcdate, assay, lod, releasedate, quantityapproved, quantityrejected,
                             rejectionreasonid, releaseorderno, coid, boid, createdby)
      SELECT t.qcid, t.arnumber, t.expirydate, t.mfgdate, t.qcdate, t.qcby, t.nextqcdate, t.assay, t.lod, t.releasedate, t.quantityapproved,
             t.quantityrejected, t.rejectionreasonid, t.releaseorderno, coid, boid, NULLIF(userid, '') + 0
        FROM tmp_ipqc t;
    UPDATE grnbatchwise b JOIN tmp_ipqc t ON t.qcid = b.id
       SET b.qcdate = t.qcdate, b.qcby = t.qcby, b.nextqcdate = t.nextqcdate, b.assay = t.assay, b.lod = t.lod,
           b.releasedate = IFNULL(t.releasedate, b.releasedate), b.expirydate = IFNULL(t.expirydate, b.expirydate);
    SELECT LAST_INSERT_ID() AS id, 'QC saved' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ipqc;
END //

-- GRNs whose incoming QC is done and that wait for confirmation; a page, then the total count.
CREATE PROCEDURE pr_getgrnlistforconfirmation(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                              search VARCHAR(200), fromdate DATE, todate DATE)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS g.id AS grnid, g.grnnumber, g.grndate, g.suplid, p.name AS supplier, g.billno, g.billdate, g.billamount, g.storeid
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND g.iqcdone = 1 AND g.isconfirmed = 0 AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
     AND (fromdate IS NULL OR g.grndate >= fromdate) AND (todate IS NULL OR g.grndate <= todate)
     AND (IFNULL(search, '') = '' OR g.grnnumber LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'supplier', p.name, LPAD(g.id, 10, '0')), NULL) DESC, IF(sort = 'supplier', p.name, LPAD(g.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

CREATE PROCEDURE pr_getitemlistforgrnconfirmation(coid INT, boid INT, grnid INT)
BEGIN
  SELECT b.id, b.grnid, b.itemid, i.itemname, i.itemcode, b.quantity, b.brandid, b.arnumber, b.expirydate, b.mfgdate, b.orderid, b.batchno, b.sampleqty,
         b.qcdate, b.qcby, b.nextqcdate, b.assay, b.lod, b.releasedate, b.sampledate, b.supplierretestdate, b.quantityrejected, b.confirmdate,
         b.rejectionreasonid, b.qcexpirydate, b.confirmedby, b.blankcatgid, d.itemrate
    FROM grnbatchwise b LEFT JOIN itemmaster i ON i.id = b.itemid
    LEFT JOIN grndetail d ON d.id = (SELECT MIN(x.id) FROM grndetail x WHERE x.grnid = b.grnid AND x.itemid = b.itemid)
   WHERE b.grnid = grnid ORDER BY b.id;
END //

-- Confirms a QC-checked GRN: the batches take the confirmed rejected quantity, which leaves the stock again and goes on a debit advice
-- to the supplier.
CREATE PROCEDURE pr_savegrnconfirmation(userid VARCHAR(20), coid INT, boid INT, grnid INT, grnbatchwise LONGTEXT)
BEGIN
  DECLARE v_advice INT;
  CALL pr_grnbatchwise_rows(grnbatchwise);
  IF NOT EXISTS (SELECT 1 FROM grn g WHERE g.id = grnid AND g.isactive = 1) THEN
    SELECT 0 AS id, 'GRN not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM grn g WHERE g.id = grnid AND g.isconfirmed = 1) THEN
    SELECT 0 AS id, 'GRN already confirmed' AS message;
  ELSEIF EXISTS (SELECT 1 FROM grn g WHERE g.id = grnid AND g.iqcdone = 0) THEN
    SELECT 0 AS id, 'Incoming QC of the GRN is not done' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_grnbatch t LEFT JOIN grnbatchwise b ON b.id = t.id AND b.grnid = grnid
                  WHERE b.id IS NULL OR t.quantityrejected > b.quantity) THEN
    SELECT 0 AS id, 'A batch is not of this GRN, or its rejected quantity exceeds the quantity received' AS message;
  ELSE
    UPDATE grnbatchwise b JOIN tmp_grnbatch t ON t.id = b.id
       SET b.quantityrejected = t.quantityrejected, b.rejectionreasonid = IFNULL(t.rejectionreasonid, b.rejectionreasonid),
           b.confirmdate = IFNULL(t.confirmdate, CURDATE()), b.confirmedby = IFNULL(t.confirmedby, NULLIF(userid, '') + 0);
    UPDATE grnbatchwise b SET b.confirmdate = IFNULL(b.confirmdate, CURDATE()) WHERE b.grnid = grnid;
    UPDATE grndetail d SET d.quantityrejected = (SELECT SUM(b.quantityrejected) FROM grnbatchwise b WHERE b.grnid = d.grnid AND b.itemid = d.itemid)
     WHERE d.grnid = grnid;
    UPDATE grn g SET g.isconfirmed = 1, g.confirmedby = NULLIF(userid, '') + 0, g.confirmedon = NOW() WHERE g.id = grnid;
    INSERT INTO stockledger (itemid, storeid, brandid, trantype, tranid, tranno, trandate, qty, rate, batchno, arno, grnid, expirydate, mfgdate,
                             coid, boid, fyid, createdby)
      SELECT b.itemid, g.storeid, b.brandid, 'GRNREJECT', g.id, g.grnnumber, CURDATE(), -b.quantityrejected, NULL, b.batchno, b.arnumber, g.id,
             b.expirydate, b.mfgdate, g.coid, g.boid, g.fyid, NULLIF(userid, '') + 0
        FROM grnbatchwise b JOIN grn g ON g.id = b.grnid WHERE b.grnid = grnid AND b.quantityrejected > 0;
    IF EXISTS (SELECT 1 FROM grnbatchwise b WHERE b.grnid = grnid AND b.quantityrejected > 0) THEN
      INSERT INTO drcradvice (adviceno, advicedate, type, grnid, suplid, coid, boid, fyid, createdby)
        SELECT (SELECT IFNULL(MAX(a.adviceno), 0) + 1 FROM drcradvice a WHERE a.type = 'D'), CURDATE(), 'D', g.id, g.suplid, g.coid, g.boid, g.fyid,
               NULLIF(userid, '') + 0
          FROM grn g WHERE g.id = grnid;
      SET v_advice = LAST_INSERT_ID();
      INSERT INTO drcradvicedetail (adviceid, itemid, batchid, quantity, rate, amount, reason)
        SELECT v_advice, b.itemid, b.id, b.quantityrejected, d.itemrate, ROUND(b.quantityrejected * IFNULL(d.itemrate, 0), 2), 'Rejected at QC'
          FROM grnbatchwise b
          LEFT JOIN grndetail d ON d.id = (SELECT MIN(x.id) FROM grndetail x WHERE x.grnid = b.grnid AND x.itemid = b.itemid)
         WHERE b.grnid = grnid AND b.quantityrejected > 0;
      UPDATE drcradvice a SET a.amount = (SELECT SUM(x.amount) FROM drcradvicedetail x WHERE x.adviceid = a.id) WHERE a.id = v_advice;
    END IF;
    SELECT grnid AS id, 'GRN confirmed' AS message, v_advice AS adviceid;
  END IF;
  DROP TEMPORARY TABLE tmp_grnbatch;
END //

-- Confirmed GRNs of the supplier whose bill is not passed yet.
CREATE PROCEDURE pr_getgrnlistforbillpassing(coid INT, boid INT, partyid INT)
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, g.suplid, p.name AS supplier, g.billno, g.billdate, g.billamount, g.totaltaxamount, g.igstamount,
         g.cgstamount, g.sgstamount, g.purchaseaccount,
         (SELECT IFNULL(SUM(a.amount), 0) FROM drcradvice a WHERE a.grnid = g.id AND a.isrejected = 0 AND a.type = 'D') AS debitamount,
         (SELECT IFNULL(SUM(a.amount), 0) FROM drcradvice a WHERE a.grnid = g.id AND a.isrejected = 0 AND a.type = 'C') AS creditamount
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND g.isconfirmed = 1 AND g.billpassed = 0 AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
     AND (IFNULL(partyid, 0) = 0 OR g.suplid = partyid)
   ORDER BY g.id;
END //

-- The debit/credit advices of a GRN (Table) and their items (Table1), for bill passing.
CREATE PROCEDURE pr_getdrcrnoteforbillpassing(coid INT, boid INT, grnid INT)
BEGIN
  SELECT a.id AS adviceid, a.adviceno, a.advicedate, a.type, a.amount, a.drcrno, a.isrejected, a.noteid FROM drcradvice a WHERE a.grnid = grnid ORDER BY a.id;
  SELECT x.adviceid, x.itemid, i.itemname, x.quantity, x.rate, x.amount, x.reason
    FROM drcradvicedetail x JOIN drcradvice a ON a.id = x.adviceid LEFT JOIN itemmaster i ON i.id = x.itemid WHERE a.grnid = grnid ORDER BY x.id;
END //

-- The intimation to incoming QC of a GRN's item: the GRN (Table) and the item's batches (Table1).
CREATE PROCEDURE reports_intimationtoiqc(coid INT, boid INT, fyid INT, itemid INT, grnid CHAR(20))
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, p.name AS supplier, g.billno, g.billdate, s.name AS store, c.name AS company
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid LEFT JOIN store s ON s.id = g.storeid LEFT JOIN db_general.company c ON c.id = g.coid
   WHERE g.id = grnid;
  SELECT b.id, b.itemid, i.itemname, i.itemcode, b.quantity, b.batchno, b.arnumber, b.mfgdate, b.expirydate, b.sampleqty
    FROM grnbatchwise b LEFT JOIN itemmaster i ON i.id = b.itemid
   WHERE b.grnid = grnid AND (IFNULL(itemid, 0) = 0 OR b.itemid = itemid) ORDER BY b.id;
END //

-- An advice for printing: the advice with supplier and GRN (Table), its items (Table1).
CREATE PROCEDURE reports_drcradvice(coid INT, boid INT, fyid INT, drcrno INT, type CHAR(1))
BEGIN
  SELECT a.id AS adviceid, a.adviceno, a.advicedate, a.type, IF(a.type = 'D', 'Debit advice', 'Credit advice') AS title, a.amount, a.drcrno,
         g.grnnumber, g.grndate, g.billno, g.billdate, p.name AS supplier, p.gstin, p.address1, c.name AS company
    FROM drcradvice a LEFT JOIN grn g ON g.id = a.grnid LEFT JOIN db_masters.party p ON p.id = a.suplid LEFT JOIN db_general.company c ON c.id = a.coid
   WHERE a.id = drcrno AND (IFNULL(type, '') = '' OR a.type = type);
  SELECT x.itemid, i.itemname, x.quantity, x.rate, x.amount, x.reason
    FROM drcradvicedetail x JOIN drcradvice a ON a.id = x.adviceid LEFT JOIN itemmaster i ON i.id = x.itemid
   WHERE a.id = drcrno AND (IFNULL(type, '') = '' OR a.type = type) ORDER BY x.id;
END //

-- GRN register: item lines of the GRNs in the dates (status as in pr_getgrnlist; partyid/supplierid, itemid, preparedby narrow it).
CREATE PROCEDURE reports_grnregister(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE, status VARCHAR(20), partyid VARCHAR(20), itemid VARCHAR(20),
                                     reportid INT, supplierid VARCHAR(20), preparedby INT)
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, p.name AS supplier, g.billno, g.billdate, d.itemid, i.itemname, d.quantityreceived, d.quantityrejected,
         d.itemrate, ROUND(d.quantityreceived * d.itemrate - IFNULL(d.itemdiscount, 0), 2) AS amount,
         IFNULL(d.igstamount, 0) + IFNULL(d.cgstamount, 0) + IFNULL(d.sgstamount, 0) AS taxamount, g.isconfirmed, g.billpassed
    FROM grn g JOIN grndetail d ON d.grnid = g.id LEFT JOIN db_masters.party p ON p.id = g.suplid LEFT JOIN itemmaster i ON i.id = d.itemid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(fyid, 0) = 0 OR g.fyid = fyid)
     AND (fromdate IS NULL OR g.grndate >= fromdate) AND (todate IS NULL OR g.grndate <= todate)
     AND (IFNULL(partyid, '') IN ('', '0') OR g.suplid = partyid) AND (IFNULL(supplierid, '') IN ('', '0') OR g.suplid = supplierid)
     AND (IFNULL(itemid, '') IN ('', '0') OR d.itemid = itemid) AND (IFNULL(preparedby, 0) = 0 OR g.createdby = preparedby)
     AND CASE IFNULL(status, '') WHEN 'pending' THEN g.isconfirmed = 0 WHEN 'confirmed' THEN g.isconfirmed = 1
           WHEN 'billpassed' THEN g.billpassed = 1 ELSE TRUE END
   ORDER BY g.grndate, g.id, d.id;
END //

-- GRNs of the year by supplier: count, quantity and value.
CREATE PROCEDURE reports_grnsummarisereport(coid INT, boid INT, fyid INT)
BEGIN
  SELECT g.suplid, p.name AS supplier, COUNT(DISTINCT g.id) AS grncount, SUM(d.quantityreceived) AS quantityreceived,
         SUM(d.quantityrejected) AS quantityrejected, ROUND(SUM(d.quantityreceived * d.itemrate - IFNULL(d.itemdiscount, 0)), 2) AS amount
    FROM grn g JOIN grndetail d ON d.grnid = g.id LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) AND (IFNULL(fyid, 0) = 0 OR g.fyid = fyid)
   GROUP BY g.suplid, p.name ORDER BY p.name;
END //

-- Bill-passed GRNs whose purchase voucher waits for the accounts department.
CREATE PROCEDURE pr_getgrnlistforvoucherconfirm(coid INT, boid INT, fyid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, p.name AS supplier, g.billno, g.billdate, g.billpassamount, g.billpassedon
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND g.billpassed = 1 AND g.voucherconfirmed = 0 AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
     AND (IFNULL(fyid, 0) = 0 OR g.fyid = fyid)
   ORDER BY g.id;
END //

-- The purchase voucher of a GRN: the GRN (Table) and the voucher lines (Table1).
CREATE PROCEDURE pr_getPurchaseVoucher(coid INT, boid INT, fyid INT, grnid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT g.id AS grnid, g.grnnumber, g.grndate, p.name AS supplier, g.billno, g.billdate, g.billpassamount, g.voucherconfirmed, g.voucherconfirmedon
    FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid WHERE g.id = grnid;
  SELECT v.id, v.grnid, v.accountid, h.name AS account, v.drcr, v.amount, v.narration
    FROM db_accounts.purchasevoucher v LEFT JOIN db_accounts.accountheads h ON h.id = v.accountid WHERE v.grnid = grnid ORDER BY v.id;
END //

-- The inward-note screen's look-ups: account heads (Table), confirmed GRNs (Table1), advices without a note (Table2), the next note number (Table3).
CREATE PROCEDURE pr_commonapiinwardnote(coid INT, boid INT, fyid INT)
BEGIN
  SELECT h.id, h.name FROM db_accounts.accountheads h WHERE IFNULL(coid, 0) = 0 OR h.coid = coid ORDER BY h.name;
  SELECT g.id AS grnid, g.grnnumber, g.grndate, g.suplid, p.name AS supplier, g.billno FROM grn g LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE g.isactive = 1 AND g.isconfirmed = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid) ORDER BY g.id;
  SELECT a.id AS adviceid, a.adviceno, a.advicedate, a.type, a.grnid, a.suplid, p.name AS supplier, a.amount
    FROM drcradvice a LEFT JOIN db_masters.party p ON p.id = a.suplid
   WHERE a.noteid IS NULL AND a.isrejected = 0 AND (IFNULL(coid, 0) = 0 OR a.coid = coid) ORDER BY a.id;
  SELECT IFNULL(MAX(n.noteno), 0) + 1 AS nextnoteno FROM inwardnote n WHERE IFNULL(coid, 0) = 0 OR n.coid = coid;
END //

-- statementtype Insert saves an inward note with its items and marks the advices it answers; Update replaces them.
CREATE PROCEDURE pr_saveinwardnote(statementtype VARCHAR(20), userid INT, inwardnoteheader LONGTEXT, inwardnotedetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_inh;
  DROP TEMPORARY TABLE IF EXISTS tmp_ind;
  CREATE TEMPORARY TABLE tmp_inh AS
    SELECT NULLIF(j.noteid, '') + 0 AS noteid, NULLIF(j.noteno, '') + 0 AS noteno, db_general.fn_todate(j.notedate) AS notedate,
           NULLIF(j.notetype, '') AS notetype, NULLIF(j.billno, '') AS billno, db_general.fn_todate(j.billdate) AS billdate,
           NULLIF(j.partyacid, '') + 0 AS partyacid, NULLIF(j.purchaseacid, '') + 0 AS purchaseacid, NULLIF(j.inwardid, '') + 0 AS inwardid,
           NULLIF(j.drcrvoucherno, '') AS drcrvoucherno, NULLIF(j.amount, '') + 0 AS amount, NULLIF(j.boid, '') + 0 AS boid,
           NULLIF(j.coid, '') + 0 AS coid, j.remarks, NULLIF(j.fyid, '') + 0 AS fyid
      FROM JSON_TABLE(inwardnoteheader, '$[*]' COLUMNS(
             noteid VARCHAR(20) PATH '$.noteid', noteno VARCHAR(20) PATH '$.noteno', notedate VARCHAR(30) PATH '$.notedate',
             notetype VARCHAR(5) PATH '$.notetype', billno VARCHAR(50) PATH '$.billno', billdate VARCHAR(30) PATH '$.billdate',
             partyacid VARCHAR(20) PATH '$.partyacid', purchaseacid VARCHAR(20) PATH '$.purchaseacid', inwardid VARCHAR(20) PATH '$.inwardid',
             drcrvoucherno VARCHAR(50) PATH '$.drcrvoucherno', amount VARCHAR(30) PATH '$.amount', boid VARCHAR(20) PATH '$.boid',
             coid VARCHAR(20) PATH '$.coid', remarks VARCHAR(500) PATH '$.remarks', fyid VARCHAR(20) PATH '$.fyid')) j
     LIMIT 1;
  CREATE TEMPORARY TABLE tmp_ind AS
    SELECT NULLIF(j.itemid, '') + 0 AS itemid, NULLIF(j.adviceid, '') + 0 AS adviceid, NULLIF(j.rate, '') + 0 AS rate,
           NULLIF(j.quantity, '') + 0 AS quantity, NULLIF(j.amount, '') + 0 AS amount, NULLIF(j.igstamount, '') + 0 AS igstamount,
           NULLIF(j.cgstamount, '') + 0 AS cgstamount, NULLIF(j.sgstamount, '') + 0 AS sgstamount, j.reference
      FROM JSON_TABLE(IFNULL(inwardnotedetail, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', adviceid VARCHAR(20) PATH '$.adviceid', rate VARCHAR(30) PATH '$.rate',
             quantity VARCHAR(30) PATH '$.quantity', amount VARCHAR(30) PATH '$.amount', igstamount VARCHAR(30) PATH '$.igstamount',
             cgstamount VARCHAR(30) PATH '$.cgstamount', sgstamount VARCHAR(30) PATH '$.sgstamount', reference VARCHAR(200) PATH '$.reference')) j;
  SELECT h.noteid INTO v_id FROM tmp_inh h;
  IF NOT EXISTS (SELECT 1 FROM tmp_inh h WHERE h.notetype IN ('D', 'C')) THEN
    SELECT 0 AS id, 'Note type (D or C) is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_ind d JOIN drcradvice a ON a.id = d.adviceid WHERE a.noteid IS NOT NULL AND a.noteid <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, 'An advice already has an inward note' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM inwardnote n WHERE n.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO inwardnote (noteno, notedate, notetype, billno, billdate, partyacid, purchaseacid, inwardid, drcrvoucherno, amount, boid, coid, remarks,
                              createdby, fyid)
        SELECT IFNULL(h.noteno, (SELECT IFNULL(MAX(n.noteno), 0) + 1 FROM inwardnote n)), IFNULL(h.notedate, CURDATE()), h.notetype, h.billno, h.billdate,
               h.partyacid, h.purchaseacid, h.inwardid, h.drcrvoucherno, IFNULL(h.amount, (SELECT SUM(d.amount) FROM tmp_ind d)), h.boid, h.coid, h.remarks,
               userid, h.fyid
          FROM tmp_inh h;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE inwardnote n JOIN tmp_inh h ON h.noteid = n.id
         SET n.notedate = IFNULL(h.notedate, n.notedate), n.notetype = h.notetype, n.billno = h.billno, n.billdate = h.billdate, n.partyacid = h.partyacid,
             n.purchaseacid = h.purchaseacid, n.inwardid = h.inwardid, n.drcrvoucherno = h.drcrvoucherno,
             n.amount = IFNULL(h.amount, (SELECT SUM(d.amount) FROM tmp_ind d)), n.remarks = h.remarks, n.modifiedby = userid, n.modifiedon = NOW();
      DELETE d FROM inwardnotedetail d WHERE d.noteid = v_id;
      UPDATE drcradvice a SET a.noteid = NULL WHERE a.noteid = v_id;
    END IF;
    INSERT INTO inwardnotedetail (noteid, itemid, adviceid, rate, quantity, amount, igstamount, cgstamount, sgstamount, reference)
      SELECT v_id, d.itemid, d.adviceid, d.rate, d.quantity, d.amount, d.igstamount, d.cgstamount, d.sgstamount, d.reference FROM tmp_ind d;
    UPDATE drcradvice a SET a.noteid = v_id WHERE a.id IN (SELECT d.adviceid FROM tmp_ind d);
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message,
           (SELECT n.noteno FROM inwardnote n WHERE n.id = v_id) AS noteno;
  END IF;
  DROP TEMPORARY TABLE tmp_inh;
  DROP TEMPORARY TABLE tmp_ind;
END //

-- A page of inward notes (searchtype noteno, billno or account; otherwise any of them), then the total count.
CREATE PROCEDURE pr_getinwardnotelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                      searchtype VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS n.id AS noteid, n.noteno, n.notedate, n.notetype, n.billno, n.billdate, n.partyacid, a.name AS partyaccount,
         n.purchaseacid, n.inwardid, g.grnnumber, n.drcrvoucherno, n.amount, n.remarks
    FROM inwardnote n LEFT JOIN db_accounts.accountheads a ON a.id = n.partyacid LEFT JOIN grn g ON g.id = n.inwardid
   WHERE (IFNULL(coid, 0) = 0 OR n.coid = coid)
     AND (IFNULL(search, '') = ''
          OR (IFNULL(searchtype, '') IN ('', 'noteno') AND n.noteno LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'billno') AND n.billno LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'account') AND a.name LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'notedate', n.notedate, LPAD(n.id, 10, '0')), NULL) DESC,
            IF(sort = 'notedate', n.notedate, LPAD(n.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- An inward note (Table) and its items (Table1).
CREATE PROCEDURE pr_getinwardnotedata(coid INT, boid INT, inwardnoteid INT)
BEGIN
  SELECT n.id AS noteid, n.noteno, n.notedate, n.notetype, n.billno, n.billdate, n.partyacid, n.purchaseacid, n.inwardid, n.drcrvoucherno, n.amount,
         n.boid, n.coid, n.remarks, n.fyid
    FROM inwardnote n WHERE n.id = inwardnoteid;
  SELECT d.id, d.noteid, d.itemid, i.itemname, d.adviceid, a.adviceno, d.rate, d.quantity, d.amount, d.igstamount, d.cgstamount, d.sgstamount, d.reference
    FROM inwardnotedetail d LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN drcradvice a ON a.id = d.adviceid
   WHERE d.noteid = inwardnoteid ORDER BY d.id;
END //

-- A Dr/Cr note (an inward note) for printing: the note with its account and GRN (Table), its items (Table1).
CREATE PROCEDURE reports_drcrnote(coid INT, boid INT, fyid INT, drcrnoteid INT)
BEGIN
  SELECT n.id AS noteid, n.noteno, n.notedate, IF(n.notetype = 'D', 'Debit note', 'Credit note') AS title, n.billno, n.billdate, a.name AS partyaccount,
         pa.name AS purchaseaccount, g.grnnumber, g.grndate, p.name AS supplier, n.amount, n.remarks, c.name AS company
    FROM inwardnote n LEFT JOIN db_accounts.accountheads a ON a.id = n.partyacid LEFT JOIN db_accounts.accountheads pa ON pa.id = n.purchaseacid
    LEFT JOIN grn g ON g.id = n.inwardid LEFT JOIN db_masters.party p ON p.id = g.suplid LEFT JOIN db_general.company c ON c.id = n.coid
   WHERE n.id = drcrnoteid;
  SELECT d.itemid, i.itemname, d.quantity, d.rate, d.amount, d.igstamount, d.cgstamount, d.sgstamount, d.reference
    FROM inwardnotedetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.noteid = drcrnoteid ORDER BY d.id;
END //

-- A page of debit/credit advices (type D or C, supplier, dates; searchtype adviceno or supplier), then the total count.
CREATE PROCEDURE pr_getdrcradvicelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                      searchtype VARCHAR(50), suplid INT, fromdate DATE, todate DATE, type VARCHAR(5))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS a.id AS adviceid, a.adviceno, a.advicedate, a.type, a.grnid, g.grnnumber, a.suplid, p.name AS supplier, a.amount, a.drcrno,
         a.isrejected, a.noteid
    FROM drcradvice a LEFT JOIN grn g ON g.id = a.grnid LEFT JOIN db_masters.party p ON p.id = a.suplid
   WHERE (IFNULL(coid, 0) = 0 OR a.coid = coid) AND (IFNULL(type, '') = '' OR a.type = type) AND (IFNULL(suplid, 0) = 0 OR a.suplid = suplid)
     AND (fromdate IS NULL OR a.advicedate >= fromdate) AND (todate IS NULL OR a.advicedate <= todate)
     AND (IFNULL(search, '') = ''
          OR (IFNULL(searchtype, '') IN ('', 'adviceno') AND a.adviceno LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'supplier') AND p.name LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'supplier', p.name, LPAD(a.id, 10, '0')), NULL) DESC, IF(sort = 'supplier', p.name, LPAD(a.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- An advice (Table) and its items (Table1).
CREATE PROCEDURE pr_getdrcradvicedata(coid INT, boid INT, adviceid INT)
BEGIN
  SELECT a.id AS adviceid, a.adviceno, a.advicedate, a.type, a.grnid, g.grnnumber, a.suplid, p.name AS supplier, a.amount, a.drcrno, a.isrejected, a.noteid
    FROM drcradvice a LEFT JOIN grn g ON g.id = a.grnid LEFT JOIN db_masters.party p ON p.id = a.suplid WHERE a.id = adviceid;
  SELECT x.id, x.adviceid, x.itemid, i.itemname, x.batchid, x.quantity, x.rate, x.amount, x.reason
    FROM drcradvicedetail x LEFT JOIN itemmaster i ON i.id = x.itemid WHERE x.adviceid = adviceid ORDER BY x.id;
END //

-- Records the Dr/Cr note number that answers advice adviceno of this type, or rejects the advice (isrejected 1/true).
CREATE PROCEDURE pr_insertrejectdrcrno(userid VARCHAR(20), type VARCHAR(5), adviceno VARCHAR(20), drcrno VARCHAR(50), isrejected VARCHAR(10))
BEGIN
  DECLARE v_id INT;
  SELECT MAX(a.id) INTO v_id FROM drcradvice a WHERE a.type = type AND a.adviceno = adviceno;
  IF v_id IS NULL THEN
    SELECT 0 AS id, 'Advice not found' AS message;
  ELSE
    UPDATE drcradvice a SET a.drcrno = IFNULL(NULLIF(drcrno, ''), a.drcrno), a.isrejected = IFNULL(isrejected, '') IN ('1', 'true', 'True', 'Y'),
           a.modifiedby = NULLIF(userid, '') + 0, a.modifiedon = NOW()
     WHERE a.id = v_id;
    SELECT v_id AS id, IF(IFNULL(isrejected, '') IN ('1', 'true', 'True', 'Y'), 'Advice rejected', 'Dr/Cr number saved') AS message;
  END IF;
END //


-- The supplier's passed, open POs with something still to receive.
CREATE PROCEDURE pr_getsupplierpos(coid INT, boid INT, suplid INT)
BEGIN
  SELECT h.id AS poid, h.id AS orderid, h.ordernumber, h.orderdate, h.poamount, SUM(d.orderedquantity) AS orderedquantity,
         SUM(d.receivedquantity) AS receivedquantity, SUM(GREATEST(d.orderedquantity - d.receivedquantity, 0)) AS pendingquantity
    FROM poheader h JOIN podetail d ON d.orderid = h.id
   WHERE h.ispassed = 1 AND h.isclosed = 0 AND h.iscancelled = 0 AND h.suplid = suplid AND (IFNULL(coid, 0) = 0 OR h.coid = coid)
   GROUP BY h.id, h.ordernumber, h.orderdate, h.poamount
  HAVING SUM(GREATEST(d.orderedquantity - d.receivedquantity, 0)) > 0
   ORDER BY h.id;
END //

-- The lines of the POs poid names (one id or a comma-separated list) with what is still open; for a GRN being edited (grnid),
-- its own receipt counts as open again.
CREATE PROCEDURE pr_getsupplierpoitems(coid INT, boid INT, poid VARCHAR(1000), grnid VARCHAR(20))
BEGIN
  SELECT d.id AS podetailid, d.orderid, h.ordernumber, h.orderdate, d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, i.hsncode,
         d.itemuom, d.orderedquantity, d.receivedquantity - IFNULL(r.qty, 0) AS receivedquantity,
         GREATEST(d.orderedquantity - d.receivedquantity + IFNULL(r.qty, 0), 0) AS pendingquantity, d.itemrate, d.itemdiscount, d.discpercent, d.netrate,
         d.brandid, d.gstid, m.igst, m.cgst, m.sgst
    FROM podetail d JOIN poheader h ON h.id = d.orderid LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN gstmaster m ON m.id = d.gstid
    LEFT JOIN (SELECT x.orderid, x.itemid, SUM(x.quantityreceived) AS qty FROM grndetail x JOIN grn g ON g.id = x.grnid
                WHERE g.isactive = 1 AND x.grnid = NULLIF(grnid, '') GROUP BY x.orderid, x.itemid) r ON r.orderid = d.orderid AND r.itemid = d.itemid
   WHERE FIND_IN_SET(d.orderid, REPLACE(IFNULL(poid, ''), ' ', ''))
   ORDER BY d.orderid, d.id;
END //

-- PO delivery schedule lines due between the dates, with what GRNs received against them and how many days late
-- (recdqty Y: received lines only, N: lines not received yet).
CREATE PROCEDURE reports_latedelivery(coid INT, boid INT, fyid INT, fromdate DATE, todate DATE, recdqty VARCHAR(5))
BEGIN
  SELECT h.id AS orderid, h.ordernumber, h.orderdate, h.suplname AS supplier, s.itemid, i.itemname, s.deliverydate, s.requiredqty,
         IFNULL(r.qty, 0) AS receivedqty, r.lastgrndate,
         GREATEST(DATEDIFF(IFNULL(r.lastgrndate, CURDATE()), s.deliverydate), 0) AS delaydays
    FROM podeliveryschedule s JOIN poheader h ON h.id = s.orderid LEFT JOIN itemmaster i ON i.id = s.itemid
    LEFT JOIN (SELECT d.orderid, d.itemid, SUM(d.quantityreceived) AS qty, MAX(g.grndate) AS lastgrndate FROM grndetail d JOIN grn g ON g.id = d.grnid
                WHERE g.isactive = 1 GROUP BY d.orderid, d.itemid) r ON r.orderid = s.orderid AND r.itemid = s.itemid
   WHERE h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (fromdate IS NULL OR s.deliverydate >= fromdate)
     AND (todate IS NULL OR s.deliverydate <= todate)
     AND CASE IFNULL(recdqty, '') WHEN 'Y' THEN r.qty IS NOT NULL WHEN 'N' THEN r.qty IS NULL ELSE TRUE END
     AND IFNULL(r.lastgrndate, CURDATE()) > s.deliverydate
   ORDER BY s.deliverydate, h.id;
END //

-- Indent lines dated between the dates that no PO has taken yet (the stores module's indents), with what is still to order.
CREATE PROCEDURE reports_pendingindentregister(coid INT, boid INT, fyid INT, fromdate DATETIME, todate DATETIME)
BEGIN
  SELECT h.id AS indentid, h.indentnumber, h.indentdate, dp.name AS department, d.itemid, i.itemname, d.quantityrequired, d.quantityapproved,
         IFNULL(d.quantitywoff, 0) AS quantitywoff, IFNULL(d.quantityapproved, d.quantityrequired) AS pendingquantity, d.requiredby
    FROM indentheader h JOIN indentdetail d ON d.indentid = h.id LEFT JOIN itemmaster i ON i.id = d.itemid
    LEFT JOIN db_masters.department dp ON dp.id = h.departmentid
   WHERE h.isactive = 1 AND d.poid IS NULL AND (IFNULL(coid, 0) = 0 OR h.coid = coid)
     AND (fromdate IS NULL OR h.indentdate >= DATE(fromdate)) AND (todate IS NULL OR h.indentdate <= DATE(todate))
     AND IFNULL(d.quantityapproved, d.quantityrequired) > 0
   ORDER BY h.indentdate, h.id, d.id;
END //

DELIMITER ;
