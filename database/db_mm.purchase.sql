-- db_mm purchase: purchase orders (header, items, payment terms, terms and conditions, delivery schedule, follow-up, levies),
-- their passing and knock-off, vendor allocation lists (VAL) and the purchase-side reports.
-- A PO is open while isclosed = 0; the GRN receives against a passed PO (ispassed = 1) and adds to podetail.receivedquantity.

CREATE TABLE poheader (
  id INT AUTO_INCREMENT PRIMARY KEY, orderdate DATE, ordernumber INT, ordertypeid INT, suplid INT, suplname VARCHAR(300),
  supladdress1 VARCHAR(500), supladdress2 VARCHAR(500), suplcity VARCHAR(100), suplstate VARCHAR(100), suplpincode VARCHAR(20),
  suplphoneNo VARCHAR(50), suplcontactperson VARCHAR(200), supltaxregistrationnumber VARCHAR(50),
  billingaddress VARCHAR(500), billingcity VARCHAR(100), billingstate VARCHAR(100), billingpincode VARCHAR(20), billinggstin VARCHAR(50),
  shippingaddress VARCHAR(500), shippingcity VARCHAR(100), shippingstate VARCHAR(100), shippingpincode VARCHAR(20), shippinggstin VARCHAR(50),
  quotationid INT, poamount DECIMAL(18,2), potaxamount DECIMAL(18,2), podiscount DECIMAL(18,2), pofrieghtamount DECIMAL(18,2),
  amendmentnumber INT NOT NULL DEFAULT 0, frieghttype VARCHAR(50), customduty DECIMAL(18,2), clgfwdcharges DECIMAL(18,2),
  taxonclgfwdcharges DECIMAL(18,2), currency VARCHAR(20), currencyrate DECIMAL(18,4), roundoff DECIMAL(18,2), postatus VARCHAR(20),
  boid INT, coid INT, remarks VARCHAR(1000), isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME, shiptoid INT, billtoid INT, shiptocusttype VARCHAR(20), fyid INT, quotationref VARCHAR(200),
  costcentreid INT, isjobwork TINYINT(1) NOT NULL DEFAULT 0, levyamount DECIMAL(18,2), directpo CHAR(1), listid INT,
  ispassed TINYINT(1) NOT NULL DEFAULT 0, passedby INT, passedon DATETIME,
  isclosed TINYINT(1) NOT NULL DEFAULT 0, iscancelled TINYINT(1) NOT NULL DEFAULT 0, closedby INT, closedon DATETIME);
CREATE TABLE podetail (
  id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, itemid INT NOT NULL, orderedquantity DECIMAL(18,4) NOT NULL DEFAULT 0,
  receivedquantity DECIMAL(18,4) NOT NULL DEFAULT 0, itemname VARCHAR(500), itemrate DECIMAL(18,4), itemuom VARCHAR(50),
  itemdiscount DECIMAL(18,4), itemtax DECIMAL(18,4), netrate DECIMAL(18,4), indentid INT, remarks VARCHAR(500), brandid INT, gstid INT,
  igstamount DECIMAL(18,2), cgstamount DECIMAL(18,2), sgstamount DECIMAL(18,2), selectedbrandid INT, bomversion VARCHAR(50), discpercent DECIMAL(9,2));
CREATE TABLE popaymentterms (id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, paymenttermid INT, paymentterm VARCHAR(1000), coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE potermsandconditions (id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, termsandconditionsid INT, termsandcondition VARCHAR(2000),
  coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE podeliveryschedule (id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, itemid INT, remarks VARCHAR(500), deliverydate DATE,
  requiredqty DECIMAL(18,4), receivedqty DECIMAL(18,4), receivedon DATE);
CREATE TABLE pofollowup (id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, date DATE, contactperson VARCHAR(200), contactphone VARCHAR(50),
  remarks VARCHAR(1000), settled VARCHAR(10));
CREATE TABLE polevies (id INT AUTO_INCREMENT PRIMARY KEY, orderid INT NOT NULL, levyid INT, quantity DECIMAL(18,4), rate DECIMAL(18,4), uom VARCHAR(50),
  uomid INT, amount DECIMAL(18,2), hsncode VARCHAR(20), gstid INT, igstamt DECIMAL(18,2), cgstamt DECIMAL(18,2), sgstamt DECIMAL(18,2),
  igstrate DECIMAL(9,2), cgstrate DECIMAL(9,2), sgstrate DECIMAL(9,2));
-- a PO's header and items as they were before each amendment (revisedno = the amendmentnumber they had)
CREATE TABLE poheaderrevised AS SELECT * FROM poheader WHERE 1 = 0;
ALTER TABLE poheaderrevised MODIFY id INT NOT NULL, ADD COLUMN revisedno INT NOT NULL, ADD COLUMN revisedby INT, ADD COLUMN revisedon DATETIME DEFAULT CURRENT_TIMESTAMP;
CREATE TABLE podetailrevised AS SELECT * FROM podetail WHERE 1 = 0;
ALTER TABLE podetailrevised MODIFY id INT NOT NULL, ADD COLUMN revisedno INT NOT NULL;

DELIMITER //

-- The last PO number and the next one (numbers run on across companies and years, as the caller sends no filter).
CREATE PROCEDURE pr_getlastpono(coid INT, boid INT, fyid INT)
BEGIN
  SELECT IFNULL(MAX(h.ordernumber), 0) AS lastpono, IFNULL(MAX(h.ordernumber), 0) + 1 AS newpono
    FROM poheader h WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid);
END //

-- The PO entry screen: suppliers, branches (bill to / ship to), GST rates, earlier payment terms, earlier terms and conditions.
CREATE PROCEDURE pr_commonapipurchaseorder(coid INT, boid INT, fyid INT)
BEGIN
  SELECT p.id AS suplid, p.name AS suplname, p.vendorcode, p.address1, p.address2, p.city, p.state, p.pin, p.mobile_number, p.gstin
    FROM db_masters.party p WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT b.id AS boid, b.name AS branchname, b.coid FROM db_general.branch b WHERE IFNULL(coid, 0) = 0 OR b.coid = coid ORDER BY b.id;
  SELECT g.id AS gstid, g.description AS gstname, g.igst, g.cgst, g.sgst FROM gstmaster g ORDER BY g.description;
  SELECT DISTINCT t.paymenttermid, t.paymentterm FROM popaymentterms t WHERE IFNULL(coid, 0) = 0 OR t.coid = coid ORDER BY t.paymentterm;
  SELECT DISTINCT t.termsandconditionsid, t.termsandcondition FROM potermsandconditions t WHERE IFNULL(coid, 0) = 0 OR t.coid = coid ORDER BY t.termsandcondition;
END //

CREATE PROCEDURE pr_getcompanybranches(coid INT)
BEGIN
  SELECT b.id AS boid, b.name AS branchname, b.coid, c.name AS companyname
    FROM db_general.branch b JOIN db_general.company c ON c.id = b.coid
   WHERE IFNULL(coid, 0) = 0 OR b.coid = coid ORDER BY b.id;
END //

-- The payment terms written on earlier POs (of the supplier suplid, when given).
CREATE PROCEDURE pr_getpaymentterms(coid INT, boid INT, suplid BIGINT)
BEGIN
  SELECT t.paymenttermid, t.paymentterm, MAX(t.orderid) AS lastorderid
    FROM popaymentterms t JOIN poheader h ON h.id = t.orderid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(suplid, 0) = 0 OR h.suplid = suplid)
   GROUP BY t.paymenttermid, t.paymentterm ORDER BY lastorderid DESC;
END //

CREATE PROCEDURE pr_gettermsandconditions(coid INT, boid INT, suplid BIGINT)
BEGIN
  SELECT t.termsandconditionsid, t.termsandcondition, MAX(t.orderid) AS lastorderid
    FROM potermsandconditions t JOIN poheader h ON h.id = t.orderid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(suplid, 0) = 0 OR h.suplid = suplid)
   GROUP BY t.termsandconditionsid, t.termsandcondition ORDER BY lastorderid DESC;
END //

-- Active items to order, with their GST rate; search matches code, name or old code (searchtype 'code' or 'name' narrows it).
CREATE PROCEDURE pr_getitemlistpo(coid INT, boid INT, search VARCHAR(200), searchtype VARCHAR(20))
BEGIN
  SELECT i.id AS itemid, i.itemcode, i.itemname, i.oldcode, i.hsncode, i.gstid, g.description AS gstname, g.igst, g.cgst, g.sgst,
         i.receivingunitid AS uomid, i.lastpurchaserate, i.leadtime
    FROM itemmaster i LEFT JOIN gstmaster g ON g.id = i.gstid
   WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid IS NULL OR i.coid = coid)
     AND (IFNULL(search, '') = ''
          OR (IFNULL(searchtype, '') IN ('', 'code') AND (i.itemcode LIKE CONCAT('%', search, '%') OR i.oldcode LIKE CONCAT('%', search, '%')))
          OR (IFNULL(searchtype, '') IN ('', 'name') AND i.itemname LIKE CONCAT('%', search, '%')))
   ORDER BY i.itemname LIMIT 500;
END //

-- Suppliers that have POs, and the users who prepared them (filters of the PO list).
CREATE PROCEDURE pr_getposupplieranduser(coid INT, boid INT, fyid INT)
BEGIN
  SELECT DISTINCT h.suplid, p.name AS suplname FROM poheader h JOIN db_masters.party p ON p.id = h.suplid
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
   ORDER BY p.name;
  SELECT DISTINCT h.createdby AS userid, u.name AS username FROM poheader h JOIN db_general.users u ON u.id = h.createdby
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
   ORDER BY u.name;
END //

-- statementtype Insert writes a new PO (numbered after the last); Update keeps the header and items as they were in the
-- revised tables, raises the amendment number and rewrites the PO from the arrays (only while it is not closed).
CREATE PROCEDURE pr_savepo(statementtype VARCHAR(20), userid INT, fyid INT, poheader LONGTEXT, podetail LONGTEXT, popaymentterms LONGTEXT,
  potermsandconditions LONGTEXT, podeliveryschedule LONGTEXT, directpo CHAR(1), pofollowup LONGTEXT, polevies LONGTEXT, indentdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DECLARE v_no INT;
  CREATE TEMPORARY TABLE tmp_h AS
    SELECT NULLIF(j.orderid, '') AS orderid, NULLIF(j.orderdate, '') AS orderdate, NULLIF(j.ordertypeid, '') AS ordertypeid, NULLIF(j.suplid, '') AS suplid,
           j.suplname, j.supladdress1, j.supladdress2, j.suplcity, j.suplstate, j.suplpincode, j.suplphoneNo, j.suplcontactperson,
           j.supltaxregistrationnumber, j.billingaddress, j.billingcity, j.billingstate, j.billingpincode, j.billinggstin, j.shippingaddress,
           j.shippingcity, j.shippingstate, j.shippingpincode, j.shippinggstin, NULLIF(j.quotationid, '') AS quotationid,
           NULLIF(j.poamount, '') AS poamount, NULLIF(j.potaxamount, '') AS potaxamount, NULLIF(j.podiscount, '') AS podiscount,
           NULLIF(j.pofrieghtamount, '') AS pofrieghtamount, j.frieghttype, NULLIF(j.customduty, '') AS customduty,
           NULLIF(j.clgfwdcharges, '') AS clgfwdcharges, NULLIF(j.taxonclgfwdcharges, '') AS taxonclgfwdcharges, j.currency,
           NULLIF(j.currencyrate, '') AS currencyrate, NULLIF(j.roundoff, '') AS roundoff, j.postatus, NULLIF(j.boid, '') AS boid,
           NULLIF(j.coid, '') AS coid, j.remarks, NULLIF(j.shiptoid, '') AS shiptoid, NULLIF(j.billtoid, '') AS billtoid, j.shiptocusttype,
           j.quotationref, NULLIF(j.costcentreid, '') AS costcentreid, IF(j.isjobwork IN ('1', 'true', 'True'), 1, 0) AS isjobwork,
           NULLIF(j.levyamount, '') AS levyamount
      FROM JSON_TABLE(poheader, '$[*]' COLUMNS(
             orderid VARCHAR(20) PATH '$.orderid', orderdate VARCHAR(30) PATH '$.orderdate', ordertypeid VARCHAR(20) PATH '$.ordertypeid',
             suplid VARCHAR(20) PATH '$.suplid', suplname VARCHAR(300) PATH '$.suplname', supladdress1 VARCHAR(500) PATH '$.supladdress1',
             supladdress2 VARCHAR(500) PATH '$.supladdress2', suplcity VARCHAR(100) PATH '$.suplcity', suplstate VARCHAR(100) PATH '$.suplstate',
             suplpincode VARCHAR(20) PATH '$.suplpincode', suplphoneNo VARCHAR(50) PATH '$.suplphoneNo',
             suplcontactperson VARCHAR(200) PATH '$.suplcontactperson', supltaxregistrationnumber VARCHAR(50) PATH '$.supltaxregistrationnumber',
             billingaddress VARCHAR(500) PATH '$.billingaddress', billingcity VARCHAR(100) PATH '$.billingcity',
             billingstate VARCHAR(100) PATH '$.billingstate', billingpincode VARCHAR(20) PATH '$.billingpincode',
             billinggstin VARCHAR(50) PATH '$.billinggstin', shippingaddress VARCHAR(500) PATH '$.shippingaddress',
             shippingcity VARCHAR(100) PATH '$.shippingcity', shippingstate VARCHAR(100) PATH '$.shippingstate',
             shippingpincode VARCHAR(20) PATH '$.shippingpincode', shippinggstin VARCHAR(50) PATH '$.shippinggstin',
             quotationid VARCHAR(20) PATH '$.quotationid', poamount VARCHAR(30) PATH '$.poamount', potaxamount VARCHAR(30) PATH '$.potaxamount',
             podiscount VARCHAR(30) PATH '$.podiscount', pofrieghtamount VARCHAR(30) PATH '$.pofrieghtamount',
             frieghttype VARCHAR(50) PATH '$.frieghttype', customduty VARCHAR(30) PATH '$.customduty',
             clgfwdcharges VARCHAR(30) PATH '$.clgfwdcharges', taxonclgfwdcharges VARCHAR(30) PATH '$.taxonclgfwdcharges',
             currency VARCHAR(20) PATH '$.currency', currencyrate VARCHAR(30) PATH '$.currencyrate', roundoff VARCHAR(30) PATH '$.roundoff',
             postatus VARCHAR(20) PATH '$.postatus', boid VARCHAR(20) PATH '$.boid', coid VARCHAR(20) PATH '$.coid',
             remarks VARCHAR(1000) PATH '$.remarks', shiptoid VARCHAR(20) PATH '$.shiptoid', billtoid VARCHAR(20) PATH '$.billtoid',
             shiptocusttype VARCHAR(20) PATH '$.shiptocusttype', quotationref VARCHAR(200) PATH '$.quotationref',
             costcentreid VARCHAR(20) PATH '$.costcentreid', isjobwork VARCHAR(10) PATH '$.isjobwork', levyamount VARCHAR(30) PATH '$.levyamount')) j
     LIMIT 1;
  CREATE TEMPORARY TABLE tmp_d AS
    SELECT CAST(j.itemid AS SIGNED) AS itemid, IFNULL(NULLIF(j.orderedquantity, ''), 0) AS orderedquantity, j.itemname,
           NULLIF(j.itemrate, '') AS itemrate, j.itemuom, NULLIF(j.itemdiscount, '') AS itemdiscount, NULLIF(j.itemtax, '') AS itemtax,
           NULLIF(j.netrate, '') AS netrate, NULLIF(j.indentid, '') AS indentid, j.remarks, NULLIF(j.brandid, '') AS brandid,
           NULLIF(j.gstid, '') AS gstid, NULLIF(j.igstamount, '') AS igstamount, NULLIF(j.cgstamount, '') AS cgstamount,
           NULLIF(j.sgstamount, '') AS sgstamount, NULLIF(j.selectedbrandid, '') AS selectedbrandid, j.bomversion,
           NULLIF(j.discpercent, '') AS discpercent
      FROM JSON_TABLE(podetail, '$[*]' COLUMNS(
             itemid VARCHAR(20) PATH '$.itemid', orderedquantity VARCHAR(30) PATH '$.orderedquantity', itemname VARCHAR(500) PATH '$.itemname',
             itemrate VARCHAR(30) PATH '$.itemrate', itemuom VARCHAR(50) PATH '$.itemuom', itemdiscount VARCHAR(30) PATH '$.itemdiscount',
             itemtax VARCHAR(30) PATH '$.itemtax', netrate VARCHAR(30) PATH '$.netrate', indentid VARCHAR(20) PATH '$.indentid',
             remarks VARCHAR(500) PATH '$.remarks', brandid VARCHAR(20) PATH '$.brandid', gstid VARCHAR(20) PATH '$.gstid',
             igstamount VARCHAR(30) PATH '$.igstamount', cgstamount VARCHAR(30) PATH '$.cgstamount', sgstamount VARCHAR(30) PATH '$.sgstamount',
             selectedbrandid VARCHAR(20) PATH '$.selectedbrandid', bomversion VARCHAR(50) PATH '$.bomversion',
             discpercent VARCHAR(30) PATH '$.discpercent')) j
     WHERE IFNULL(j.itemid, '') NOT IN ('', '0');
  SET v_id = (SELECT CAST(t.orderid AS SIGNED) FROM tmp_h t);
  IF NOT EXISTS (SELECT 1 FROM tmp_h t WHERE IFNULL(t.suplid, '0') <> '0') THEN
    SELECT 0 AS id, 'Supplier is required' AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM tmp_d) THEN
    SELECT 0 AS id, 'At least one item is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_d d WHERE d.orderedquantity <= 0) THEN
    SELECT 0 AS id, 'Ordered quantity must be more than zero' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM poheader h WHERE h.id = v_id AND h.isclosed = 0) THEN
    SELECT 0 AS id, 'PO not found or closed' AS message;
  ELSEIF statementtype IN ('Insert', 'Update') THEN
    IF statementtype = 'Insert' THEN
      SET v_no = (SELECT IFNULL(MAX(h.ordernumber), 0) + 1 FROM poheader h);
      INSERT INTO poheader (ordernumber, fyid, createdby, directpo) VALUES (v_no, fyid, userid, directpo);
      SET v_id = LAST_INSERT_ID();
    ELSE
      INSERT INTO poheaderrevised SELECT h.*, h.amendmentnumber, userid, NOW() FROM poheader h WHERE h.id = v_id;
      INSERT INTO podetailrevised SELECT d.*, h.amendmentnumber FROM podetail d JOIN poheader h ON h.id = d.orderid WHERE d.orderid = v_id;
      UPDATE poheader h SET h.amendmentnumber = h.amendmentnumber + 1, h.modifiedby = userid, h.modifiedon = NOW(), h.ispassed = 0 WHERE h.id = v_id;
      DELETE d FROM podetail d WHERE d.orderid = v_id;
      DELETE t FROM popaymentterms t WHERE t.orderid = v_id;
      DELETE t FROM potermsandconditions t WHERE t.orderid = v_id;
      DELETE t FROM podeliveryschedule t WHERE t.orderid = v_id;
      DELETE t FROM pofollowup t WHERE t.orderid = v_id;
      DELETE t FROM polevies t WHERE t.orderid = v_id;
    END IF;
    UPDATE poheader h JOIN tmp_h t
       SET h.orderdate = IFNULL(db_general.fn_todate(t.orderdate), CURDATE()), h.ordertypeid = t.ordertypeid, h.suplid = t.suplid,
           h.suplname = IFNULL(NULLIF(t.suplname, ''), (SELECT p.name FROM db_masters.party p WHERE p.id = t.suplid)),
           h.supladdress1 = t.supladdress1, h.supladdress2 = t.supladdress2, h.suplcity = t.suplcity, h.suplstate = t.suplstate,
           h.suplpincode = t.suplpincode, h.suplphoneNo = t.suplphoneNo, h.suplcontactperson = t.suplcontactperson,
           h.supltaxregistrationnumber = t.supltaxregistrationnumber, h.billingaddress = t.billingaddress, h.billingcity = t.billingcity,
           h.billingstate = t.billingstate, h.billingpincode = t.billingpincode, h.billinggstin = t.billinggstin,
           h.shippingaddress = t.shippingaddress, h.shippingcity = t.shippingcity, h.shippingstate = t.shippingstate,
           h.shippingpincode = t.shippingpincode, h.shippinggstin = t.shippinggstin, h.quotationid = t.quotationid, h.poamount = t.poamount,
           h.potaxamount = t.potaxamount, h.podiscount = t.podiscount, h.pofrieghtamount = t.pofrieghtamount, h.frieghttype = t.frieghttype,
           h.customduty = t.customduty, h.clgfwdcharges = t.clgfwdcharges, h.taxonclgfwdcharges = t.taxonclgfwdcharges,
           h.currency = t.currency, h.currencyrate = t.currencyrate, h.roundoff = t.roundoff, h.postatus = t.postatus,
           h.coid = t.coid, h.boid = t.boid, h.remarks = t.remarks, h.shiptoid = t.shiptoid, h.billtoid = t.billtoid,
           h.shiptocusttype = t.shiptocusttype, h.quotationref = t.quotationref, h.costcentreid = t.costcentreid,
           h.isjobwork = t.isjobwork, h.levyamount = t.levyamount, h.directpo = IFNULL(directpo, h.directpo)
     WHERE h.id = v_id;
    INSERT INTO podetail (orderid, itemid, orderedquantity, itemname, itemrate, itemuom, itemdiscount, itemtax, netrate, indentid, remarks,
                          brandid, gstid, igstamount, cgstamount, sgstamount, selectedbrandid, bomversion, discpercent)
      SELECT v_id, d.itemid, d.orderedquantity, d.itemname, d.itemrate, d.itemuom, d.itemdiscount, d.itemtax, d.netrate, d.indentid,
             d.remarks, d.brandid, d.gstid, d.igstamount, d.cgstamount, d.sgstamount, d.selectedbrandid, d.bomversion, d.discpercent
        FROM tmp_d d;
    INSERT INTO popaymentterms (orderid, paymenttermid, paymentterm, coid, boid, createdby)
      SELECT v_id, NULLIF(j.paymenttermid, ''), j.paymentterm, NULLIF(j.coid, ''), NULLIF(j.boid, ''), userid
        FROM JSON_TABLE(IFNULL(popaymentterms, '[]'), '$[*]' COLUMNS(paymenttermid VARCHAR(20) PATH '$.paymenttermid',
               paymentterm VARCHAR(1000) PATH '$.paymentterm', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j
       WHERE IFNULL(j.paymentterm, '') <> '' OR IFNULL(j.paymenttermid, '') NOT IN ('', '0');
    INSERT INTO potermsandconditions (orderid, termsandconditionsid, termsandcondition, coid, boid, createdby)
      SELECT v_id, NULLIF(j.termsandconditionsid, ''), j.termsandcondition, NULLIF(j.coid, ''), NULLIF(j.boid, ''), userid
        FROM JSON_TABLE(IFNULL(potermsandconditions, '[]'), '$[*]' COLUMNS(termsandconditionsid VARCHAR(20) PATH '$.termsandconditionsid',
               termsandcondition VARCHAR(2000) PATH '$.termsandcondition', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j
       WHERE IFNULL(j.termsandcondition, '') <> '' OR IFNULL(j.termsandconditionsid, '') NOT IN ('', '0');
    INSERT INTO podeliveryschedule (orderid, itemid, remarks, deliverydate, requiredqty, receivedqty, receivedon)
      SELECT v_id, NULLIF(j.itemid, ''), j.remarks, db_general.fn_todate(j.deliverydate), NULLIF(j.requiredqty, ''), NULLIF(j.receivedqty, ''),
             db_general.fn_todate(j.receivedon)
        FROM JSON_TABLE(IFNULL(podeliveryschedule, '[]'), '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', remarks VARCHAR(500) PATH '$.remarks',
               deliverydate VARCHAR(30) PATH '$.deliverydate', requiredqty VARCHAR(30) PATH '$.requiredqty',
               receivedqty VARCHAR(30) PATH '$.receivedqty', receivedon VARCHAR(30) PATH '$.receivedon')) j;
    INSERT INTO pofollowup (orderid, date, contactperson, contactphone, remarks, settled)
      SELECT v_id, db_general.fn_todate(j.date), j.contactperson, j.contactphone, j.remarks, j.settled
        FROM JSON_TABLE(IFNULL(pofollowup, '[]'), '$[*]' COLUMNS(date VARCHAR(30) PATH '$.date', contactperson VARCHAR(200) PATH '$.contactperson',
               contactphone VARCHAR(50) PATH '$.contactphone', remarks VARCHAR(1000) PATH '$.remarks', settled VARCHAR(10) PATH '$.settled')) j;
    INSERT INTO polevies (orderid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, j.levyid, j.quantity, j.rate, j.uom, j.uomid, j.amount, j.hsncode, j.gstid, j.igstamt, j.cgstamt, j.sgstamt,
             j.igstrate, j.cgstrate, j.sgstrate
        FROM JSON_TABLE(IFNULL(polevies, '[]'), '$[*]' COLUMNS(levyid INT PATH '$.levyid', quantity DECIMAL(18,4) PATH '$.quantity',
               rate DECIMAL(18,4) PATH '$.rate', uom VARCHAR(50) PATH '$.uom', uomid INT PATH '$.uomid', amount DECIMAL(18,2) PATH '$.amount',
               hsncode VARCHAR(20) PATH '$.hsncode', gstid INT PATH '$.gstid', igstamt DECIMAL(18,2) PATH '$.igstamt',
               cgstamt DECIMAL(18,2) PATH '$.cgstamt', sgstamt DECIMAL(18,2) PATH '$.sgstamt', igstrate DECIMAL(9,2) PATH '$.igstrate',
               cgstrate DECIMAL(9,2) PATH '$.cgstrate', sgstrate DECIMAL(9,2) PATH '$.sgstrate')) j;
    SELECT v_id AS id, (SELECT h.ordernumber FROM poheader h WHERE h.id = v_id) AS ordernumber,
           IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_h;
  DROP TEMPORARY TABLE tmp_d;
END //

-- The PO: header, items, payment terms, terms and conditions, delivery schedule, follow-ups, levies.
CREATE PROCEDURE pr_getpodata(coid INT, boid INT, orderid INT)
BEGIN
  SELECT h.id AS orderid, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.ordernumber, h.ordertypeid, h.suplid, h.suplname,
         h.supladdress1, h.supladdress2, h.suplcity, h.suplstate, h.suplpincode, h.suplphoneNo, h.suplcontactperson,
         h.supltaxregistrationnumber, h.billingaddress, h.billingcity, h.billingstate, h.billingpincode, h.billinggstin,
         h.shippingaddress, h.shippingcity, h.shippingstate, h.shippingpincode, h.shippinggstin, h.quotationid, h.poamount,
         h.potaxamount, h.podiscount, h.pofrieghtamount, h.amendmentnumber, h.frieghttype, h.customduty, h.clgfwdcharges,
         h.taxonclgfwdcharges, h.currency, h.currencyrate, h.roundoff, h.postatus, h.boid, h.coid, h.remarks, h.isactive, h.createdby,
         h.createdon, h.modifiedby, h.modifiedon, h.shiptoid, h.billtoid, h.shiptocusttype, h.fyid, h.quotationref, h.costcentreid,
         h.isjobwork, h.levyamount, h.directpo, h.listid, h.ispassed, h.isclosed, h.iscancelled
    FROM poheader h WHERE h.id = orderid;
  SELECT d.id, d.orderid, d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, d.orderedquantity, d.receivedquantity,
         d.itemrate, d.itemuom, d.itemdiscount, d.itemtax, d.netrate, d.indentid, d.remarks, d.brandid, d.gstid, d.igstamount, d.cgstamount,
         d.sgstamount, d.selectedbrandid, d.bomversion, d.discpercent
    FROM podetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.orderid = orderid ORDER BY d.id;
  SELECT t.id, t.orderid, t.paymenttermid, t.paymentterm FROM popaymentterms t WHERE t.orderid = orderid ORDER BY t.id;
  SELECT t.id, t.orderid, t.termsandconditionsid, t.termsandcondition FROM potermsandconditions t WHERE t.orderid = orderid ORDER BY t.id;
  SELECT t.id, t.orderid, t.itemid, t.remarks, DATE_FORMAT(t.deliverydate, '%Y-%m-%d') AS deliverydate, t.requiredqty, t.receivedqty, t.receivedon
    FROM podeliveryschedule t WHERE t.orderid = orderid ORDER BY t.id;
  SELECT t.id, t.orderid, DATE_FORMAT(t.date, '%Y-%m-%d') AS date, t.contactperson, t.contactphone, t.remarks, t.settled
    FROM pofollowup t WHERE t.orderid = orderid ORDER BY t.id;
  SELECT t.id, t.orderid, t.levyid, t.quantity, t.rate, t.uom, t.uomid, t.amount, t.hsncode, t.gstid, t.igstamt, t.cgstamt, t.sgstamt,
         t.igstrate, t.cgstrate, t.sgstrate
    FROM polevies t WHERE t.orderid = orderid ORDER BY t.id;
END //

-- The PO as it was before amendment revisedno (header, then items), and the list of its amendments.
CREATE PROCEDURE pr_getporeviseddata(coid INT, boid INT, orderid INT, revisedno INT)
BEGIN
  SELECT h.id AS orderid, h.revisedno, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.ordernumber, h.suplid, h.suplname, h.poamount,
         h.potaxamount, h.podiscount, h.amendmentnumber, h.remarks, h.revisedby, h.revisedon
    FROM poheaderrevised h WHERE h.id = orderid AND h.revisedno = IFNULL(revisedno, 0);
  SELECT d.id, d.orderid, d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, d.orderedquantity, d.itemrate, d.itemuom,
         d.itemdiscount, d.itemtax, d.netrate, d.gstid, d.igstamount, d.cgstamount, d.sgstamount
    FROM podetailrevised d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.orderid = orderid AND d.revisedno = IFNULL(revisedno, 0) ORDER BY d.id;
  SELECT h.revisedno, h.revisedby, h.revisedon FROM poheaderrevised h WHERE h.id = orderid ORDER BY h.revisedno;
END //

-- POs page by page (newest first unless sort names ordernumber, orderdate or suplname), then the count.
CREATE PROCEDURE pr_getpolist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
  deptid INT, fyid INT, preparedby INT, suplid BIGINT, fromdate VARCHAR(30), todate VARCHAR(30), searchtype VARCHAR(20), isjobwork INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.suplid, h.suplname,
         h.poamount, h.potaxamount, h.amendmentnumber, h.postatus, h.ispassed, h.isclosed, h.iscancelled, h.isjobwork, h.directpo, h.listid,
         h.createdby AS preparedby, u.name AS preparedbyname, h.remarks
    FROM poheader h LEFT JOIN db_general.users u ON u.id = h.createdby
   WHERE (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
     AND (IFNULL(suplid, 0) = 0 OR h.suplid = suplid) AND (IFNULL(preparedby, 0) = 0 OR h.createdby = preparedby)
     AND (IFNULL(isjobwork, 0) = 0 OR h.isjobwork = 1)
     AND (IFNULL(fromdate, '') = '' OR h.orderdate >= db_general.fn_todate(fromdate))
     AND (IFNULL(todate, '') = '' OR h.orderdate <= db_general.fn_todate(todate))
     AND (IFNULL(search, '') = '' OR h.ordernumber LIKE CONCAT('%', search, '%') OR h.suplname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'suplname', h.suplname, IF(sort = 'orderdate', DATE_FORMAT(h.orderdate, '%Y%m%d'), LPAD(h.ordernumber, 10, '0'))), NULL),
            IF(sort = 'suplname', h.suplname, IF(sort = 'orderdate', DATE_FORMAT(h.orderdate, '%Y%m%d'), LPAD(h.ordernumber, 10, '0'))) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The follow-ups of a PO are replaced by the rows given.
CREATE PROCEDURE pr_updatepurchasefollowup(statementtype VARCHAR(20), orderid INT, pofollowup LONGTEXT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM poheader h WHERE h.id = orderid) THEN
    SELECT 0 AS id, 'PO not found' AS message;
  ELSE
    DELETE f FROM pofollowup f WHERE f.orderid = orderid;
    INSERT INTO pofollowup (orderid, date, contactperson, contactphone, remarks, settled)
      SELECT orderid, db_general.fn_todate(j.date), j.contactperson, j.contactphone, j.remarks, j.settled
        FROM JSON_TABLE(IFNULL(pofollowup, '[]'), '$[*]' COLUMNS(date VARCHAR(30) PATH '$.date', contactperson VARCHAR(200) PATH '$.contactperson',
               contactphone VARCHAR(50) PATH '$.contactphone', remarks VARCHAR(1000) PATH '$.remarks', settled VARCHAR(10) PATH '$.settled')) j;
    SELECT orderid AS id, 'Follow-up updated' AS message;
  END IF;
END //

-- POs waiting to be passed (not passed, not closed), page by page, then the count.
CREATE PROCEDURE pr_getpolistforpassing(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
  deptid INT, fromdate DATE, todate DATE)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.suplid, h.suplname,
         h.poamount, h.potaxamount, h.amendmentnumber, h.remarks, h.createdby AS preparedby, u.name AS preparedbyname
    FROM poheader h LEFT JOIN db_general.users u ON u.id = h.createdby
   WHERE h.ispassed = 0 AND h.isclosed = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (fromdate IS NULL OR h.orderdate >= fromdate) AND (todate IS NULL OR h.orderdate <= todate)
     AND (IFNULL(search, '') = '' OR h.ordernumber LIKE CONCAT('%', search, '%') OR h.suplname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'suplname', h.suplname, LPAD(h.ordernumber, 10, '0')), NULL) DESC,
            IF(sort = 'suplname', h.suplname, LPAD(h.ordernumber, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Passes the POs orderid names (one id or a comma-separated list); a passed PO leaves the passing list and can be received.
CREATE PROCEDURE pr_savepopassing(userid INT, coid INT, boid INT, orderid VARCHAR(1000))
BEGIN
  UPDATE poheader h SET h.ispassed = 1, h.passedby = userid, h.passedon = NOW()
   WHERE FIND_IN_SET(h.id, REPLACE(IFNULL(orderid, ''), ' ', '')) AND h.ispassed = 0 AND h.isclosed = 0;
  IF ROW_COUNT() > 0 THEN
    SELECT CAST(SUBSTRING_INDEX(orderid, ',', 1) AS SIGNED) AS id, 'PO passed' AS message;
  ELSE
    SELECT 0 AS id, 'No PO to pass: not found, already passed or closed' AS message;
  END IF;
END //

-- Open passed POs with what is still to be received, page by page, then the count.
CREATE PROCEDURE pr_getpolistforknockoff(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
  searchtype VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.suplid, h.suplname, h.poamount,
         SUM(d.orderedquantity) AS orderedquantity, SUM(d.receivedquantity) AS receivedquantity,
         SUM(GREATEST(d.orderedquantity - d.receivedquantity, 0)) AS pendingquantity
    FROM poheader h JOIN podetail d ON d.orderid = h.id
   WHERE h.ispassed = 1 AND h.isclosed = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(search, '') = '' OR h.ordernumber LIKE CONCAT('%', search, '%') OR h.suplname LIKE CONCAT('%', search, '%'))
   GROUP BY h.id
   ORDER BY IF(sortorder = 'desc', IF(sort = 'suplname', h.suplname, LPAD(h.ordernumber, 10, '0')), NULL) DESC,
            IF(sort = 'suplname', h.suplname, LPAD(h.ordernumber, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Closes the POs orderid names (one id or a list): knocked off, or cancelled when iscancelled is 1/true/Y.
CREATE PROCEDURE pr_savepoknockoff(userid INT, coid INT, boid INT, orderid VARCHAR(1000), iscancelled VARCHAR(10))
BEGIN
  UPDATE poheader h SET h.isclosed = 1, h.iscancelled = IF(iscancelled IN ('1', 'true', 'True', 'Y'), 1, 0), h.closedby = userid, h.closedon = NOW()
   WHERE FIND_IN_SET(h.id, REPLACE(IFNULL(orderid, ''), ' ', '')) AND h.isclosed = 0;
  IF ROW_COUNT() > 0 THEN
    SELECT CAST(SUBSTRING_INDEX(orderid, ',', 1) AS SIGNED) AS id, IF(iscancelled IN ('1', 'true', 'True', 'Y'), 'PO cancelled', 'PO knocked off') AS message;
  ELSE
    SELECT 0 AS id, 'No PO to close: not found or already closed' AS message;
  END IF;
END //

-- The PO to print: header with company, branch and supplier, items with amounts, payment terms, terms and conditions, levies.
CREATE PROCEDURE pr_printpo(coid INT, boid INT, orderid BIGINT, amendmentno INT)
BEGIN
  SELECT h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%d/%m/%Y') AS orderdate, h.amendmentnumber, c.name AS companyname,
         b.name AS branchname, h.suplid, h.suplname, IFNULL(h.supladdress1, p.address1) AS supladdress1, h.supladdress2,
         IFNULL(h.suplcity, p.newcity) AS suplcity, h.suplstate, h.suplpincode, IFNULL(h.supltaxregistrationnumber, p.gstin) AS suplgstin,
         h.suplcontactperson, h.suplphoneNo, h.billingaddress, h.billingcity, h.billingstate, h.billinggstin, h.shippingaddress, h.shippingcity,
         h.shippingstate, h.shippinggstin, h.quotationref, h.currency, h.poamount, h.potaxamount, h.podiscount, h.pofrieghtamount,
         h.levyamount, h.roundoff, h.remarks, h.ispassed, u.name AS preparedby, pu.name AS passedby, h.isclosed, h.iscancelled
    FROM poheader h LEFT JOIN db_general.company c ON c.id = h.coid LEFT JOIN db_general.branch b ON b.id = h.boid
         LEFT JOIN db_masters.party p ON p.id = h.suplid LEFT JOIN db_general.users u ON u.id = h.createdby
         LEFT JOIN db_general.users pu ON pu.id = h.passedby
   WHERE h.id = orderid;
  SELECT d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, i.hsncode, d.itemuom, d.orderedquantity, d.itemrate, d.itemdiscount,
         d.discpercent, g.description AS gstname, d.igstamount, d.cgstamount, d.sgstamount,
         ROUND(d.orderedquantity * IFNULL(NULLIF(d.netrate, 0), d.itemrate), 2) AS amount,
         DATE_FORMAT((SELECT MIN(s.deliverydate) FROM podeliveryschedule s WHERE s.orderid = d.orderid AND s.itemid = d.itemid), '%d/%m/%Y') AS deliverydate
    FROM podetail d LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN gstmaster g ON g.id = d.gstid
   WHERE d.orderid = orderid ORDER BY d.id;
  SELECT t.paymentterm FROM popaymentterms t WHERE t.orderid = orderid ORDER BY t.id;
  SELECT t.termsandcondition FROM potermsandconditions t WHERE t.orderid = orderid ORDER BY t.id;
  SELECT t.levyid, t.quantity, t.rate, t.uom, t.amount, t.hsncode, t.igstamt, t.cgstamt, t.sgstamt FROM polevies t WHERE t.orderid = orderid ORDER BY t.id;
END //

DELIMITER ;
