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

-- vendor allocation lists: passed indent items given to suppliers; confirmed, approved (quantities and rates), then turned into POs
CREATE TABLE vendorallocationlist (
  id INT AUTO_INCREMENT PRIMARY KEY, listno INT, listdate DATE, userid INT, valuecustorder DECIMAL(18,2), valuestkorder DECIMAL(18,2),
  remarks VARCHAR(1000), coid INT, boid INT, fyid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP,
  modifiedby INT, modifiedon DATETIME, isconfirmed TINYINT(1) NOT NULL DEFAULT 0, confirmedby INT, confirmedon DATETIME,
  isapproved TINYINT(1) NOT NULL DEFAULT 0, approvedby INT, approvedon DATETIME, approvallevel INT, approvalremarks VARCHAR(1000));
CREATE TABLE vendorallocationlistdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, listid INT NOT NULL, indentid INT, itemid INT NOT NULL, suplid INT NOT NULL, quoteno VARCHAR(100), quotedate DATE,
  quoterate DECIMAL(18,4), itemquantity DECIMAL(18,4), itemrate DECIMAL(18,4), laborrate DECIMAL(18,4), poid INT, brandid INT,
  qtyapproved DECIMAL(18,4), approvedrate DECIMAL(18,4), qtyrejected DECIMAL(18,4), remarks VARCHAR(500), remarksforappvl VARCHAR(500));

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
-- revised tables, raises the amendment number and rewrites the PO from the arrays (only while it is not closed), each item keeping
-- what it received.
-- The indent lines of indentdetail (indentid, itemid) are marked with the PO.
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
      CREATE TEMPORARY TABLE tmp_r AS SELECT d.itemid, SUM(d.receivedquantity) AS qty FROM podetail d WHERE d.orderid = v_id GROUP BY d.itemid;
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
    IF statementtype = 'Update' THEN
      UPDATE podetail p JOIN tmp_r r ON r.itemid = p.itemid SET p.receivedquantity = r.qty
       WHERE p.id = (SELECT MIN(x.id) FROM podetail x WHERE x.orderid = v_id AND x.itemid = r.itemid);
      DROP TEMPORARY TABLE tmp_r;
    END IF;
    IF JSON_LENGTH(IFNULL(indentdetail, '[]')) > 0 THEN
      UPDATE indentdetail x JOIN JSON_TABLE(indentdetail, '$[*]' COLUMNS(indentid VARCHAR(20) PATH '$.indentid',
               itemid VARCHAR(20) PATH '$.itemid')) j ON x.indentid = CAST(j.indentid AS SIGNED) AND x.itemid = CAST(j.itemid AS SIGNED)
         SET x.poid = v_id;
    END IF;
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

-- The passed lines of an indent (all indents when indentid is 0) that no PO and no vendor allocation list has taken yet.
CREATE PROCEDURE pr_getindentwiseitems(coid INT, boid INT, fyid INT, indentid INT, search VARCHAR(200), searchtype VARCHAR(20))
BEGIN
  SELECT x.indentid, h.indentnumber, DATE_FORMAT(h.indentdate, '%Y-%m-%d') AS indentdate, x.itemid, i.itemcode, i.itemname, i.hsncode,
         i.gstid, g.description AS gstname, x.quantityapproved, x.brandid, x.itemrate, i.lastpurchaserate, x.id AS indentdetailid
    FROM indentdetail x JOIN indentheader h ON h.id = x.indentid LEFT JOIN itemmaster i ON i.id = x.itemid LEFT JOIN gstmaster g ON g.id = i.gstid
   WHERE x.approvedon IS NOT NULL AND x.quantityapproved > 0 AND x.poid IS NULL AND h.isactive = 1
     AND NOT EXISTS (SELECT 1 FROM vendorallocationlistdetail v WHERE v.indentid = x.indentid AND v.itemid = x.itemid)
     AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid) AND (IFNULL(indentid, 0) = 0 OR x.indentid = indentid)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR i.itemcode LIKE CONCAT('%', search, '%'))
   ORDER BY h.indentnumber, x.id;
END //

-- The vendor allocation screen: the items of passed indents not yet allocated or ordered (one row an item), the indents they
-- come from, and the suppliers the items have (the item's suppliers, and those of earlier POs with the quantities received).
CREATE PROCEDURE pr_getindentitems(coid INT, boid INT, userid INT, fromdate VARCHAR(30), todate VARCHAR(30), itemid INT, batchno VARCHAR(50),
  jobno VARCHAR(50), indentno BIGINT)
BEGIN
  CREATE TEMPORARY TABLE tmp_ii AS
    SELECT x.itemid, x.indentid, h.indentnumber, h.indentdate, IFNULL(x.quantityrequired, 0) AS quantityrequired,
           IFNULL(x.quantityapproved, 0) AS quantityapproved
      FROM indentdetail x JOIN indentheader h ON h.id = x.indentid
     WHERE x.approvedon IS NOT NULL AND x.quantityapproved > 0 AND x.poid IS NULL AND h.isactive = 1
       AND NOT EXISTS (SELECT 1 FROM vendorallocationlistdetail v WHERE v.indentid = x.indentid AND v.itemid = x.itemid)
       AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
       AND (db_general.fn_todate(fromdate) IS NULL OR h.indentdate >= db_general.fn_todate(fromdate))
       AND (db_general.fn_todate(todate) IS NULL OR h.indentdate <= db_general.fn_todate(todate))
       AND (IFNULL(itemid, 0) = 0 OR x.itemid = itemid) AND (IFNULL(indentno, 0) = 0 OR h.indentnumber = indentno);
  SELECT t.itemid, i.itemname, i.itemcode, i.oldcode, IFNULL(i.gstid, 0) AS gstid, g.description AS gstname, i.hsncode,
         SUM(t.quantityrequired) AS quantityrequired, SUM(t.quantityapproved) AS quantityapproved
    FROM tmp_ii t LEFT JOIN itemmaster i ON i.id = t.itemid LEFT JOIN gstmaster g ON g.id = i.gstid
   GROUP BY t.itemid, i.itemname, i.itemcode, i.oldcode, i.gstid, g.description, i.hsncode ORDER BY i.itemname, t.itemid;
  SELECT t.itemid, t.indentid, t.indentnumber, DATE_FORMAT(t.indentdate, '%Y-%m-%d') AS indentdate, t.quantityrequired, t.quantityapproved,
         '' AS batchno, '' AS jobno
    FROM tmp_ii t ORDER BY t.itemid, t.indentnumber;
  SELECT s.purchasedate, s.grnid, s.ordernumber, s.supplierid, p.name AS supplier, p.vendorcode, IFNULL(p.gstin, '') AS gsTin, s.itemid, s.priority,
         s.orderedquantity, s.brandid, s.quantityreceived, s.quantityrejected, s.purchaserate
    FROM (SELECT '' AS purchasedate, '' AS grnid, NULL AS ordernumber, a.suplid AS supplierid, a.itemid, a.priority, 0 AS orderedquantity,
                 a.brandid, 0 AS quantityreceived, 0 AS quantityrejected, IFNULL(a.suplitemrate, 0) AS purchaserate
            FROM item_supplier a WHERE a.isactive = 1 AND a.itemid IN (SELECT DISTINCT t.itemid FROM tmp_ii t)
          UNION ALL
          SELECT DATE_FORMAT(h.orderdate, '%Y-%m-%d'), '', h.ordernumber, h.suplid, d.itemid, NULL, d.orderedquantity, d.brandid,
                 d.receivedquantity, 0, IFNULL(d.itemrate, 0)
            FROM podetail d JOIN poheader h ON h.id = d.orderid
           WHERE h.iscancelled = 0 AND d.itemid IN (SELECT DISTINCT t.itemid FROM tmp_ii t)) s
         JOIN db_masters.party p ON p.id = s.supplierid
   ORDER BY s.itemid, IFNULL(s.priority, 999), s.purchasedate DESC;
  DROP TEMPORARY TABLE tmp_ii;
END //

-- The suppliers of an item: its own supplier list (priority and rate), then the POs placed for it (last first).
CREATE PROCEDURE pr_getitemsuppliers(coid INT, boid INT, userid INT, itemid INT)
BEGIN
  SELECT a.itemid, a.suplid AS supplierid, p.name AS supplier, p.gstin AS gsTin, a.priority, a.suplitemrate AS itemrate, a.brandid
    FROM item_supplier a JOIN db_masters.party p ON p.id = a.suplid
   WHERE a.isactive = 1 AND (IFNULL(itemid, 0) = 0 OR a.itemid = itemid) ORDER BY a.itemid, IFNULL(a.priority, 999), p.name;
  SELECT d.itemid, h.suplid AS supplierid, h.suplname AS supplier, h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate,
         d.orderedquantity, d.receivedquantity, d.itemrate
    FROM podetail d JOIN poheader h ON h.id = d.orderid
   WHERE h.iscancelled = 0 AND (IFNULL(itemid, 0) = 0 OR d.itemid = itemid) AND (IFNULL(coid, 0) = 0 OR h.coid = coid)
   ORDER BY h.orderdate DESC, h.id DESC LIMIT 100;
END //

-- Priorities and rates of suppliers for items (rows of vendorpriority), kept in the item's supplier list.
CREATE PROCEDURE pr_savevendorpriority(userid INT, coid INT, boid INT, vendorpriority LONGTEXT)
BEGIN
  CREATE TEMPORARY TABLE tmp_vp AS
    SELECT CAST(j.supplierid AS SIGNED) AS suplid, CAST(j.itemid AS SIGNED) AS itemid, NULLIF(j.priority, '') AS priority, NULLIF(j.itemrate, '') AS itemrate
      FROM JSON_TABLE(vendorpriority, '$[*]' COLUMNS(supplierid VARCHAR(20) PATH '$.supplierid', itemid VARCHAR(20) PATH '$.itemid',
             priority VARCHAR(20) PATH '$.priority', itemrate VARCHAR(30) PATH '$.itemrate')) j
     WHERE IFNULL(j.supplierid, '') NOT IN ('', '0') AND IFNULL(j.itemid, '') NOT IN ('', '0');
  IF NOT EXISTS (SELECT 1 FROM tmp_vp) THEN
    SELECT 0 AS id, 'A supplier and an item are required' AS message;
  ELSE
    UPDATE item_supplier a JOIN tmp_vp t ON t.itemid = a.itemid AND t.suplid = a.suplid
       SET a.priority = t.priority, a.suplitemrate = IFNULL(t.itemrate, a.suplitemrate), a.isactive = 1;
    INSERT INTO item_supplier (itemid, suplid, suplitemrate, priority, coid, boid)
      SELECT t.itemid, t.suplid, t.itemrate, t.priority, coid, boid FROM tmp_vp t
       WHERE NOT EXISTS (SELECT 1 FROM item_supplier a WHERE a.itemid = t.itemid AND a.suplid = t.suplid);
    SELECT (SELECT COUNT(*) FROM tmp_vp) AS id, 'Vendor priority saved' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_vp;
END //

-- statementtype Insert writes a new list (numbered after the last) with its lines; Update rewrites the list listid while it is not confirmed.
CREATE PROCEDURE pr_savevendorallocationlist(statementtype VARCHAR(20), userid INT, listheader LONGTEXT, listdetail LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_lh AS
    SELECT CAST(NULLIF(j.listid, '') AS SIGNED) AS listid, db_general.fn_todate(j.listdate) AS listdate, NULLIF(j.valuecustorder, '') AS valuecustorder,
           NULLIF(j.valuestkorder, '') AS valuestkorder, j.remarks, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid
      FROM JSON_TABLE(listheader, '$[*]' COLUMNS(listid VARCHAR(20) PATH '$.listid', listdate VARCHAR(30) PATH '$.listdate',
             valuecustorder VARCHAR(30) PATH '$.valuecustorder', valuestkorder VARCHAR(30) PATH '$.valuestkorder', remarks VARCHAR(1000) PATH '$.remarks',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid')) j LIMIT 1;
  CREATE TEMPORARY TABLE tmp_ld AS
    SELECT NULLIF(j.indentid, '') AS indentid, CAST(j.itemid AS SIGNED) AS itemid, CAST(NULLIF(j.suplid, '') AS SIGNED) AS suplid, j.quoteno,
           db_general.fn_todate(j.quotedate) AS quotedate, NULLIF(j.quoterate, '') AS quoterate, IFNULL(NULLIF(j.itemquantity, ''), 0) AS itemquantity,
           NULLIF(j.itemrate, '') AS itemrate, NULLIF(j.laborrate, '') AS laborrate, NULLIF(j.brandid, '') AS brandid, j.remarks
      FROM JSON_TABLE(listdetail, '$[*]' COLUMNS(indentid VARCHAR(20) PATH '$.indentid', itemid VARCHAR(20) PATH '$.itemid',
             suplid VARCHAR(20) PATH '$.suplid', quoteno VARCHAR(100) PATH '$.quoteno', quotedate VARCHAR(30) PATH '$.quotedate',
             quoterate VARCHAR(30) PATH '$.quoterate', itemquantity VARCHAR(30) PATH '$.itemquantity', itemrate VARCHAR(30) PATH '$.itemrate',
             laborrate VARCHAR(30) PATH '$.laborrate', brandid VARCHAR(20) PATH '$.brandid', remarks VARCHAR(500) PATH '$.remarks')) j
     WHERE IFNULL(j.itemid, '') NOT IN ('', '0');
  SET v_id = (SELECT t.listid FROM tmp_lh t);
  IF NOT EXISTS (SELECT 1 FROM tmp_ld) THEN
    SELECT 0 AS id, 'At least one item is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_ld d WHERE IFNULL(d.suplid, 0) = 0 OR d.itemquantity <= 0) THEN
    SELECT 0 AS id, 'Every item needs a supplier and a quantity above zero' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM vendorallocationlist l WHERE l.id = v_id AND l.isconfirmed = 0) THEN
    SELECT 0 AS id, 'List not found or already confirmed' AS message;
  ELSEIF statementtype IN ('Insert', 'Update') THEN
    IF statementtype = 'Insert' THEN
      INSERT INTO vendorallocationlist (listno, userid, createdby, fyid)
        SELECT IFNULL(MAX(l.listno), 0) + 1, userid, userid, (SELECT u.fyid FROM db_general.users u WHERE u.id = userid) FROM vendorallocationlist l;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE vendorallocationlist l SET l.modifiedby = userid, l.modifiedon = NOW() WHERE l.id = v_id;
      DELETE d FROM vendorallocationlistdetail d WHERE d.listid = v_id;
    END IF;
    UPDATE vendorallocationlist l JOIN tmp_lh t
       SET l.listdate = IFNULL(t.listdate, CURDATE()), l.valuecustorder = t.valuecustorder, l.valuestkorder = t.valuestkorder, l.remarks = t.remarks,
           l.coid = t.coid, l.boid = t.boid
     WHERE l.id = v_id;
    INSERT INTO vendorallocationlistdetail (listid, indentid, itemid, suplid, quoteno, quotedate, quoterate, itemquantity, itemrate, laborrate, brandid, remarks)
      SELECT v_id, d.indentid, d.itemid, d.suplid, d.quoteno, d.quotedate, d.quoterate, d.itemquantity, d.itemrate, d.laborrate, d.brandid, d.remarks
        FROM tmp_ld d;
    SELECT v_id AS id, (SELECT l.listno FROM vendorallocationlist l WHERE l.id = v_id) AS listno,
           IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_lh;
  DROP TEMPORARY TABLE tmp_ld;
END //

-- Lists page by page: listtype U not confirmed, C confirmed and waiting for approval, A approved, anything else all; then the count.
CREATE PROCEDURE pr_getvendorallocationlist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), searchtype VARCHAR(20), listtype VARCHAR(10))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS l.id AS listid, l.listno, DATE_FORMAT(l.listdate, '%Y-%m-%d') AS listdate, l.remarks, l.valuecustorder, l.valuestkorder,
         l.isconfirmed, l.isapproved, u.name AS preparedby,
         (SELECT COUNT(*) FROM vendorallocationlistdetail d WHERE d.listid = l.id) AS items,
         (SELECT ROUND(SUM(d.itemquantity * IFNULL(d.itemrate, 0)), 2) FROM vendorallocationlistdetail d WHERE d.listid = l.id) AS listvalue,
         (SELECT COUNT(*) FROM poheader h WHERE h.listid = l.id) AS pos
    FROM vendorallocationlist l LEFT JOIN db_general.users u ON u.id = l.createdby
   WHERE l.isactive = 1 AND (IFNULL(coid, 0) = 0 OR l.coid = coid) AND (IFNULL(boid, 0) = 0 OR l.boid = boid)
     AND (IFNULL(listtype, '') NOT IN ('U', 'C', 'A') OR (listtype = 'U' AND l.isconfirmed = 0)
          OR (listtype = 'C' AND l.isconfirmed = 1 AND l.isapproved = 0) OR (listtype = 'A' AND l.isapproved = 1))
     AND (IFNULL(search, '') = '' OR l.listno LIKE CONCAT('%', search, '%') OR l.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'listdate', DATE_FORMAT(l.listdate, '%Y%m%d'), LPAD(l.listno, 10, '0')), NULL),
            IF(sort = 'listdate', DATE_FORMAT(l.listdate, '%Y%m%d'), LPAD(l.listno, 10, '0')) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The list, then its lines with item, supplier and indent.
CREATE PROCEDURE pr_getvendorallocationlistitems(coid INT, boid INT, fyid INT, listid INT)
BEGIN
  SELECT l.id AS listid, l.listno, DATE_FORMAT(l.listdate, '%Y-%m-%d') AS listdate, l.userid, l.valuecustorder, l.valuestkorder, l.remarks, l.coid, l.boid,
         l.isactive, l.isconfirmed, l.confirmedon, l.isapproved, l.approvedby, l.approvedon, l.approvallevel, l.approvalremarks
    FROM vendorallocationlist l WHERE l.id = listid;
  SELECT d.id, d.listid, d.indentid, h.indentnumber, d.itemid, i.itemcode, i.itemname, d.suplid, p.name AS supplier, d.quoteno,
         DATE_FORMAT(d.quotedate, '%Y-%m-%d') AS quotedate, d.quoterate, d.itemquantity, d.itemrate, d.laborrate, d.poid, d.brandid,
         d.qtyapproved, d.approvedrate, d.qtyrejected, d.remarks, d.remarksforappvl
    FROM vendorallocationlistdetail d LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.party p ON p.id = d.suplid
         LEFT JOIN indentheader h ON h.id = d.indentid
   WHERE d.listid = listid ORDER BY d.id;
END //

-- The POs generated from a list.
CREATE PROCEDURE pr_getvendorallocationlistpos(coid INT, boid INT, fyid INT, listid INT)
BEGIN
  SELECT h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.suplid, h.suplname, h.poamount, h.ispassed, h.isclosed,
         (SELECT COUNT(*) FROM podetail d WHERE d.orderid = h.id) AS items
    FROM poheader h WHERE h.listid = listid ORDER BY h.id;
END //

-- A confirmed list goes to approval.
CREATE PROCEDURE pr_confirmvendorallocationlist(userid INT, listid INT)
BEGIN
  UPDATE vendorallocationlist l SET l.isconfirmed = 1, l.confirmedby = userid, l.confirmedon = NOW() WHERE l.id = listid AND l.isconfirmed = 0;
  IF ROW_COUNT() > 0 THEN
    SELECT listid AS id, 'List confirmed' AS message;
  ELSE
    SELECT 0 AS id, 'List not found or already confirmed' AS message;
  END IF;
END //

-- Confirmed lists waiting for approval, page by page, then the count.
CREATE PROCEDURE pr_getvendorallocationlistforapprovals(coid INT, boid INT, PageNumber INT, PageSize INT, supervisorid INT, userid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), search VARCHAR(200), searchtype VARCHAR(20))
BEGIN
  CALL pr_getvendorallocationlist(PageNumber, PageSize, coid, boid, userid, sort, sortorder, search, searchtype, 'C');
END //

-- Approves a confirmed list: the rows of dt_items give each line's approved and rejected quantity and rate (by line id, or by item).
CREATE PROCEDURE pr_savevendorallocationlistapprovals(coid INT, boid INT, userid INT, listid INT, level INT, remarks VARCHAR(1000), dt_items LONGTEXT,
  statementtype VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM vendorallocationlist l WHERE l.id = listid AND l.isconfirmed = 1 AND l.isapproved = 0) THEN
    SELECT 0 AS id, 'List not found, not confirmed or already approved' AS message;
  ELSE
    UPDATE vendorallocationlistdetail d
      JOIN JSON_TABLE(IFNULL(dt_items, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', itemid VARCHAR(20) PATH '$.itemid',
             qtyapproved VARCHAR(30) PATH '$.qtyapproved', approvedrate VARCHAR(30) PATH '$.approvedrate', qtyrejected VARCHAR(30) PATH '$.qtyrejected',
             remarksforappvl VARCHAR(500) PATH '$.remarksforappvl')) j
        ON IF(IFNULL(j.id, '') IN ('', '0'), d.itemid = CAST(j.itemid AS SIGNED), d.id = CAST(j.id AS SIGNED))
       SET d.qtyapproved = NULLIF(j.qtyapproved, ''), d.approvedrate = NULLIF(j.approvedrate, ''), d.qtyrejected = NULLIF(j.qtyrejected, ''),
           d.remarksforappvl = j.remarksforappvl
     WHERE d.listid = listid;
    UPDATE vendorallocationlist l SET l.isapproved = 1, l.approvedby = userid, l.approvedon = NOW(), l.approvallevel = level, l.approvalremarks = remarks
     WHERE l.id = listid;
    SELECT listid AS id, 'List approved' AS message;
  END IF;
END //

-- One PO a supplier of an approved list, for the approved quantity at the approved rate (the allocated ones when not given);
-- the indent lines are marked with their PO. Answers the POs made (or id 0 and a message).
CREATE PROCEDURE pr_generatepoforVAL(coid INT, boid INT, fyid INT, userid INT, listid INT)
BEGIN
  DECLARE v_supl INT;
  DECLARE v_id INT;
  IF NOT EXISTS (SELECT 1 FROM vendorallocationlist l WHERE l.id = listid AND l.isapproved = 1) THEN
    SELECT 0 AS id, 'List not found or not approved' AS message;
  ELSEIF EXISTS (SELECT 1 FROM poheader h WHERE h.listid = listid) THEN
    SELECT 0 AS id, 'POs already generated for this list' AS message;
  ELSE
    WHILE EXISTS (SELECT 1 FROM vendorallocationlistdetail d WHERE d.listid = listid AND d.poid IS NULL AND IFNULL(d.qtyapproved, d.itemquantity) > 0) DO
      SET v_supl = (SELECT MIN(d.suplid) FROM vendorallocationlistdetail d
                     WHERE d.listid = listid AND d.poid IS NULL AND IFNULL(d.qtyapproved, d.itemquantity) > 0);
      INSERT INTO poheader (orderdate, ordernumber, suplid, suplname, supladdress1, supladdress2, suplcity, suplstate, suplpincode, suplphoneNo,
                            supltaxregistrationnumber, coid, boid, fyid, createdby, directpo, listid, remarks)
        SELECT CURDATE(), (SELECT IFNULL(MAX(h.ordernumber), 0) + 1 FROM poheader h), p.id, p.name, p.address1, p.address2, IFNULL(p.newcity, p.city),
               p.state, p.pin, p.mobile_number, p.gstin, coid, boid, fyid, userid, 'N', listid,
               CONCAT('From vendor allocation list ', (SELECT l.listno FROM vendorallocationlist l WHERE l.id = listid))
          FROM db_masters.party p WHERE p.id = v_supl;
      SET v_id = LAST_INSERT_ID();
      INSERT INTO podetail (orderid, itemid, orderedquantity, itemname, itemrate, netrate, indentid, brandid, gstid, remarks)
        SELECT v_id, d.itemid, IFNULL(d.qtyapproved, d.itemquantity), i.itemname, IFNULL(d.approvedrate, d.itemrate), IFNULL(d.approvedrate, d.itemrate),
               d.indentid, d.brandid, i.gstid, d.remarks
          FROM vendorallocationlistdetail d LEFT JOIN itemmaster i ON i.id = d.itemid
         WHERE d.listid = listid AND d.suplid = v_supl AND d.poid IS NULL AND IFNULL(d.qtyapproved, d.itemquantity) > 0;
      UPDATE vendorallocationlistdetail d SET d.poid = v_id
       WHERE d.listid = listid AND d.suplid = v_supl AND d.poid IS NULL AND IFNULL(d.qtyapproved, d.itemquantity) > 0;
      UPDATE poheader h SET h.poamount = (SELECT ROUND(SUM(d.orderedquantity * IFNULL(d.itemrate, 0)), 2) FROM podetail d WHERE d.orderid = v_id)
       WHERE h.id = v_id;
    END WHILE;
    UPDATE indentdetail x JOIN vendorallocationlistdetail d ON d.indentid = x.indentid AND d.itemid = x.itemid
       SET x.poid = d.poid WHERE d.listid = listid AND d.poid IS NOT NULL;
    SELECT h.id AS orderid, h.ordernumber, h.suplid, h.suplname, h.poamount, 'PO generated' AS message
      FROM poheader h WHERE h.listid = listid ORDER BY h.id;
  END IF;
END //

-- ---------- reports ----------
-- What purchase did day by day between the dates (POs raised, passed and closed, allocation lists made and approved; userid: by that user),
-- then the count of each activity a day.
CREATE PROCEDURE reports_daywiseactivityregister(coid INT, boid INT, fyid INT, userid INT, fromdate DATE, todate DATE)
BEGIN
  CREATE TEMPORARY TABLE tmp_act AS
    SELECT DATE(h.createdon) AS activitydate, 'PO raised' AS activity, h.id AS refid, h.ordernumber AS refno, h.suplname AS party, h.poamount AS amount,
           h.createdby AS byuser, h.coid, h.boid FROM poheader h
    UNION ALL SELECT DATE(h.passedon), 'PO passed', h.id, h.ordernumber, h.suplname, h.poamount, h.passedby, h.coid, h.boid FROM poheader h WHERE h.ispassed = 1
    UNION ALL SELECT DATE(h.closedon), IF(h.iscancelled = 1, 'PO cancelled', 'PO knocked off'), h.id, h.ordernumber, h.suplname, h.poamount, h.closedby,
           h.coid, h.boid FROM poheader h WHERE h.isclosed = 1
    UNION ALL SELECT DATE(l.createdon), 'Vendor allocation list made', l.id, l.listno, NULL, NULL, l.createdby, l.coid, l.boid FROM vendorallocationlist l
    UNION ALL SELECT DATE(l.approvedon), 'Vendor allocation list approved', l.id, l.listno, NULL, NULL, l.approvedby, l.coid, l.boid
                FROM vendorallocationlist l WHERE l.isapproved = 1;
  DELETE t FROM tmp_act t
   WHERE NOT ((IFNULL(coid, 0) = 0 OR t.coid = coid) AND (IFNULL(boid, 0) = 0 OR t.boid = boid) AND (IFNULL(userid, 0) = 0 OR t.byuser = userid)
              AND (fromdate IS NULL OR t.activitydate >= fromdate) AND (todate IS NULL OR t.activitydate <= todate));
  SELECT DATE_FORMAT(t.activitydate, '%Y-%m-%d') AS activitydate, t.activity, t.refid, t.refno, t.party, t.amount, u.name AS username
    FROM tmp_act t LEFT JOIN db_general.users u ON u.id = t.byuser ORDER BY t.activitydate, t.activity, t.refno;
  SELECT DATE_FORMAT(t.activitydate, '%Y-%m-%d') AS activitydate, t.activity, COUNT(*) AS count, SUM(t.amount) AS amount
    FROM tmp_act t GROUP BY t.activitydate, t.activity ORDER BY t.activitydate, t.activity;
  DROP TEMPORARY TABLE tmp_act;
END //

-- The purchase register of the year: every line of the passed POs, with its supplier, quantities, amount and taxes; then the totals a supplier.
CREATE PROCEDURE reports_purchaseRegister(coid INT, boid INT, fyid INT)
BEGIN
  SELECT h.id AS orderid, h.ordernumber, DATE_FORMAT(h.orderdate, '%Y-%m-%d') AS orderdate, h.suplid, h.suplname, IFNULL(h.supltaxregistrationnumber, p.gstin) AS gstin,
         d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, d.orderedquantity, d.receivedquantity, d.itemrate,
         ROUND(d.orderedquantity * IFNULL(NULLIF(d.netrate, 0), d.itemrate), 2) AS amount, IFNULL(d.igstamount, 0) AS igstamount,
         IFNULL(d.cgstamount, 0) AS cgstamount, IFNULL(d.sgstamount, 0) AS sgstamount, h.isclosed
    FROM poheader h JOIN podetail d ON d.orderid = h.id LEFT JOIN itemmaster i ON i.id = d.itemid LEFT JOIN db_masters.party p ON p.id = h.suplid
   WHERE h.ispassed = 1 AND h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
   ORDER BY h.orderdate, h.ordernumber, d.id;
  SELECT h.suplid, h.suplname, COUNT(DISTINCT h.id) AS pos, ROUND(SUM(d.orderedquantity * IFNULL(NULLIF(d.netrate, 0), d.itemrate)), 2) AS amount,
         SUM(IFNULL(d.igstamount, 0) + IFNULL(d.cgstamount, 0) + IFNULL(d.sgstamount, 0)) AS taxamount
    FROM poheader h JOIN podetail d ON d.orderid = h.id
   WHERE h.ispassed = 1 AND h.iscancelled = 0 AND (IFNULL(coid, 0) = 0 OR h.coid = coid) AND (IFNULL(boid, 0) = 0 OR h.boid = boid)
     AND (IFNULL(fyid, 0) = 0 OR h.fyid = fyid)
   GROUP BY h.suplid, h.suplname ORDER BY h.suplname;
END //

-- The gross requirement of the items of PO poid: stock in hand, passed indent quantities not yet ordered, and what open passed POs still bring.
CREATE PROCEDURE pogrossrequirement(coid INT, boid INT, fyid INT, poid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  SELECT d.itemid, i.itemcode, IFNULL(d.itemname, i.itemname) AS itemname, d.orderedquantity, d.receivedquantity,
         (SELECT IFNULL(SUM(s.qty), 0) FROM stockledger s WHERE s.itemid = d.itemid) AS stockinhand,
         (SELECT IFNULL(SUM(x.quantityapproved), 0) FROM indentdetail x WHERE x.itemid = d.itemid AND x.approvedon IS NOT NULL AND x.poid IS NULL) AS indentpending,
         (SELECT IFNULL(SUM(GREATEST(o.orderedquantity - o.receivedquantity, 0)), 0) FROM podetail o JOIN poheader oh ON oh.id = o.orderid
           WHERE o.itemid = d.itemid AND oh.ispassed = 1 AND oh.isclosed = 0) AS pendingonpos
    FROM podetail d LEFT JOIN itemmaster i ON i.id = d.itemid WHERE d.orderid = poid ORDER BY d.id;
END //

DELIMITER ;
