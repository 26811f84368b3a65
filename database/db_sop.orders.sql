-- db_sop, customer orders: orders with their lines and the other arrays of the order screen, revisions,
-- uploads, contract review, the look-ups of the order screen, and the GST registers (GSTR-1 over the sales invoices).
-- Customers are db_masters.party rows of partytype 'C'; items db_mm.itemmaster.

-- masters that no job here saves (the order screen only lists them)
CREATE TABLE termsandconditions (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(1000) NOT NULL, type VARCHAR(20), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
CREATE TABLE documentsrequired (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(500) NOT NULL, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);

-- the order header (SOPheadermodel; id is its oaid); orderstatus Open, Submitted, Confirmed; amendmentno counts the updates
CREATE TABLE customerorder (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  oano VARCHAR(200),
  oadate DATE,
  customerid BIGINT,
  customername VARCHAR(200),
  customeraddr1 TEXT,
  customeraddr2 TEXT,
  city VARCHAR(200),
  state VARCHAR(200),
  pin VARCHAR(200),
  customergstno VARCHAR(200),
  customercontactpersonname VARCHAR(200),
  customercontactpersonphone VARCHAR(200),
  customercontactpersondesignation VARCHAR(200),
  customercontactpersondepartment VARCHAR(200),
  billtocustomerid BIGINT,
  billtocustomername VARCHAR(200),
  billtocustomeraddr1 TEXT,
  billtocustomeraddr2 TEXT,
  billtocity VARCHAR(200),
  billtostate VARCHAR(200),
  billtopin VARCHAR(200),
  billtocustomergstno VARCHAR(200),
  consigneecustomerid BIGINT,
  consigneecustomername VARCHAR(200),
  consigneecustomeraddr1 TEXT,
  consigneecustomeraddr2 TEXT,
  consigneecity VARCHAR(200),
  consigneestate VARCHAR(200),
  consigneepin VARCHAR(200),
  consigneecustomergstno VARCHAR(200),
  custpono VARCHAR(200),
  custPodate DATE,
  ourquoteno VARCHAR(200),
  ourquotedate DATE,
  basicamt DECIMAL(18,4),
  discamt DECIMAL(18,4),
  netamt DECIMAL(18,4),
  igstamt DECIMAL(18,4),
  cgstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4),
  orderamt DECIMAL(18,4),
  cessamt DECIMAL(18,4),
  userid BIGINT,
  orderstatus VARCHAR(200),
  confirmedbyuserid BIGINT,
  approvedbymarketingheaduserid BIGINT,
  approvedbycommercialuserid BIGINT,
  approvedbyrandduserid BIGINT,
  approvedbyproductionuserid BIGINT,
  approvedbyceouserid BIGINT,
  amendmentno VARCHAR(200),
  amendmentdate DATE,
  cancelledon DATE,
  cancelledbyuserid BIGINT,
  remarks TEXT,
  coid BIGINT,
  boid BIGINT,
  fyid BIGINT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  ordertype VARCHAR(200),
  marketexecutive VARCHAR(200),
  concessionaltax VARCHAR(200),
  advancereceived VARCHAR(200),
  packinginstructions TEXT,
  installationinfo TEXT,
  roundoff DECIMAL(18,4),
  totalamtinfc DECIMAL(18,4),
  currency VARCHAR(200),
  conversionrate DECIMAL(18,4),
  billtocountry VARCHAR(200),
  consigneecountry VARCHAR(200),
  country VARCHAR(200),
  issubmitted TINYINT(1) NOT NULL DEFAULT 0, submittedby INT, submittedon DATETIME, prdnconfirmedby INT,
  prdnconfirmedon DATETIME);
-- order lines (SOPdetailmodel); qtyalreadydispatched grows as dispatch advices are accepted
CREATE TABLE customerorderdetail (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  itemid BIGINT,
  billingdescription TEXT,
  isfoc VARCHAR(200),
  issample VARCHAR(200),
  specialcode TEXT,
  packing VARCHAR(200),
  uom VARCHAR(200),
  gstid BIGINT,
  igstrate DECIMAL(18,4),
  sgstrate DECIMAL(18,4),
  cgstrate DECIMAL(18,4),
  cessrate DECIMAL(18,4),
  basicamount DECIMAL(18,4),
  mrp DECIMAL(18,4),
  rate DECIMAL(18,4),
  netrate DECIMAL(18,4),
  orderedquantity DECIMAL(18,4),
  itemdiscpercent DECIMAL(18,4),
  itemdiscamt DECIMAL(18,4),
  netamt DECIMAL(18,4),
  igstamt DECIMAL(18,4),
  cgstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4),
  cessamt DECIMAL(18,4),
  totalamt DECIMAL(18,4),
  remarks TEXT,
  qtyalreadydispatched DECIMAL(18,4),
  coid BIGINT,
  boid BIGINT,
  fyid BIGINT,
  focqty DECIMAL(18,4),
  technicalspecs TEXT,
  hsncode VARCHAR(200),
  totalamtinfc DECIMAL(18,4),
  rateinfc DECIMAL(18,4));
CREATE TABLE customerorderpaymentterm (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  srno VARCHAR(200),
  paymenttermid BIGINT,
  paymentterm TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  coid BIGINT,
  boid BIGINT,
  percent DECIMAL(18,4),
  amount DECIMAL(18,4));
CREATE TABLE customerordertnc (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  srno VARCHAR(200),
  termsandconditionsid BIGINT,
  termsandcondition TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE customerorderdelivery (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  itemid BIGINT,
  remarks TEXT,
  deliverydate DATE,
  qtytobedispatch DECIMAL(18,4),
  dispatchqty DECIMAL(18,4),
  dispatchon DATE,
  deliverydatebyproduction DATE);
CREATE TABLE customerorderdocuments (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  srno VARCHAR(200),
  documentid BIGINT,
  documentinfo TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE customerorderaccessories (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  itemid BIGINT,
  accessorieid BIGINT,
  accessorieqty DECIMAL(18,4),
  accessoriebrand VARCHAR(200));
CREATE TABLE customerorderpacking (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  srno VARCHAR(200),
  packinginstructionid BIGINT,
  packinginstruction TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE customerorderinstallation (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  srno VARCHAR(200),
  installationid BIGINT,
  installationinfo TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE customerorderdiscsummary (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  srno VARCHAR(200),
  discount VARCHAR(200),
  percent DECIMAL(18,4),
  amount DECIMAL(18,4));
CREATE TABLE customerorderlevies (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT NOT NULL,
  levyid BIGINT,
  quantity DECIMAL(18,4),
  rate DECIMAL(18,4),
  uom VARCHAR(200),
  uomid BIGINT,
  amount DECIMAL(18,4),
  hsncode VARCHAR(200),
  gstid BIGINT,
  igstamt DECIMAL(18,4),
  cgstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4),
  igstrate DECIMAL(18,4),
  cgstrate DECIMAL(18,4),
  sgstrate DECIMAL(18,4));
-- an order as it was before each update (revisedid = its amendmentno then)
CREATE TABLE customerorder_rev LIKE customerorder;
ALTER TABLE customerorder_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
CREATE TABLE customerorderdetail_rev LIKE customerorderdetail;
ALTER TABLE customerorderdetail_rev MODIFY id BIGINT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedid INT, ADD COLUMN revisedon DATETIME;
CREATE TABLE customerorderfiles (id INT AUTO_INCREMENT PRIMARY KEY, orderid BIGINT, orderno VARCHAR(100), filename VARCHAR(500), fileinfo VARCHAR(1000), coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- contract review of an order (ContractReviewModel), one per order
CREATE TABLE contractreview (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  oaid BIGINT,
  crdate DATE,
  dealerexpenses VARCHAR(200),
  emddetailrequired TINYINT(1),
  emddetail TEXT,
  emddate DATE,
  securitydepositrequired TINYINT(1),
  securitydepositdetail TEXT,
  securitydepositdate DATE,
  ldclause TEXT,
  agreement VARCHAR(200),
  inspection TEXT,
  deliveryrequestedbycustomer VARCHAR(200),
  datecommittedbyproduction VARCHAR(200),
  qcandpackingdate DATE,
  receivedbycustomerdate DATE,
  stockorder VARCHAR(200),
  technicalquery TEXT,
  installationInfo TEXT,
  exciseexemption VARCHAR(200),
  ewaybillrequired TINYINT(1),
  customerpendency TEXT,
  companypendency TEXT,
  contactuser VARCHAR(200),
  freight VARCHAR(200),
  remarks TEXT,
  reviewone TEXT,
  reviewtwo TEXT,
  reviewthree TEXT,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

DELIMITER //

-- Saves an order with all its arrays (Insert, or Update of the order whose oaid is given, which keeps a revision);
-- a blank oano takes the next number. Answers id, oano and message; id 0 when the customer is missing, the number is taken or the order is unknown.
CREATE PROCEDURE pr_savecustomerorder(statementtype VARCHAR(20), userid INT, SOPheader LONGTEXT, SOPdetail LONGTEXT, soppaymentterm LONGTEXT,
  soptermsandcondition LONGTEXT, sopdeliveryschedule LONGTEXT, SOPdocumentsrequired LONGTEXT, SOPaccessories LONGTEXT,
  SOPpackinginstructions LONGTEXT, SOPInstallationInfo LONGTEXT, SOPdiscSummary LONGTEXT, leviesarray LONGTEXT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_oano VARCHAR(100); DECLARE v_cust BIGINT; DECLARE v_coid INT; DECLARE v_fyid INT;
  SELECT NULLIF(j.oaid, ''), NULLIF(TRIM(j.oano), ''), NULLIF(j.customerid, ''), NULLIF(j.coid, ''), NULLIF(j.fyid, '')
    INTO v_id, v_oano, v_cust, v_coid, v_fyid FROM JSON_TABLE(SOPheader, '$[*]' COLUMNS(oaid VARCHAR(20) PATH '$.oaid', oano VARCHAR(100) PATH '$.oano', customerid VARCHAR(20) PATH '$.customerid', coid VARCHAR(20) PATH '$.coid', fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  IF statementtype = 'Insert' AND v_oano IS NULL THEN
    SELECT CAST(IFNULL(MAX(CAST(o.oano AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_oano FROM customerorder o WHERE o.coid <=> v_coid AND o.fyid <=> v_fyid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS oano, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM db_masters.party p WHERE p.id = v_cust AND p.partytype = 'C') THEN
    SELECT 0 AS id, NULL AS oano, 'Customer is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM customerorder o WHERE o.id = v_id) THEN
    SELECT 0 AS id, NULL AS oano, 'Order not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM customerorder o WHERE o.oano = IFNULL(v_oano, (SELECT o2.oano FROM customerorder o2 WHERE o2.id = v_id))
                   AND o.coid <=> v_coid AND o.fyid <=> v_fyid AND o.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_oano AS oano, 'Order number already exists' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_soheader AS SELECT j.* FROM JSON_TABLE(IFNULL(SOPheader, '[]'), '$[*]' COLUMNS(
             oaid TEXT PATH '$.oaid', oano TEXT PATH '$.oano', oadate TEXT PATH '$.oadate',
             customerid TEXT PATH '$.customerid', customername TEXT PATH '$.customername',
             customeraddr1 TEXT PATH '$.customeraddr1', customeraddr2 TEXT PATH '$.customeraddr2',
             city TEXT PATH '$.city', state TEXT PATH '$.state', pin TEXT PATH '$.pin',
             customergstno TEXT PATH '$.customergstno', customercontactpersonname TEXT PATH '$.customercontactpersonname',
             customercontactpersonphone TEXT PATH '$.customercontactpersonphone',
             customercontactpersondesignation TEXT PATH '$.customercontactpersondesignation',
             customercontactpersondepartment TEXT PATH '$.customercontactpersondepartment',
             billtocustomerid TEXT PATH '$.billtocustomerid', billtocustomername TEXT PATH '$.billtocustomername',
             billtocustomeraddr1 TEXT PATH '$.billtocustomeraddr1', billtocustomeraddr2 TEXT PATH '$.billtocustomeraddr2',
             billtocity TEXT PATH '$.billtocity', billtostate TEXT PATH '$.billtostate',
             billtopin TEXT PATH '$.billtopin', billtocustomergstno TEXT PATH '$.billtocustomergstno',
             consigneecustomerid TEXT PATH '$.consigneecustomerid', consigneecustomername TEXT PATH '$.consigneecustomername',
             consigneecustomeraddr1 TEXT PATH '$.consigneecustomeraddr1',
             consigneecustomeraddr2 TEXT PATH '$.consigneecustomeraddr2', consigneecity TEXT PATH '$.consigneecity',
             consigneestate TEXT PATH '$.consigneestate', consigneepin TEXT PATH '$.consigneepin',
             consigneecustomergstno TEXT PATH '$.consigneecustomergstno', custpono TEXT PATH '$.custpono',
             custPodate TEXT PATH '$.custPodate', ourquoteno TEXT PATH '$.ourquoteno',
             ourquotedate TEXT PATH '$.ourquotedate', basicamt TEXT PATH '$.basicamt', discamt TEXT PATH '$.discamt',
             netamt TEXT PATH '$.netamt', igstamt TEXT PATH '$.igstamt', cgstamt TEXT PATH '$.cgstamt',
             sgstamt TEXT PATH '$.sgstamt', orderamt TEXT PATH '$.orderamt', cessamt TEXT PATH '$.cessamt',
             userid TEXT PATH '$.userid', orderstatus TEXT PATH '$.orderstatus',
             confirmedbyuserid TEXT PATH '$.confirmedbyuserid',
             approvedbymarketingheaduserid TEXT PATH '$.approvedbymarketingheaduserid',
             approvedbycommercialuserid TEXT PATH '$.approvedbycommercialuserid',
             approvedbyrandduserid TEXT PATH '$.approvedbyrandduserid',
             approvedbyproductionuserid TEXT PATH '$.approvedbyproductionuserid',
             approvedbyceouserid TEXT PATH '$.approvedbyceouserid', amendmentno TEXT PATH '$.amendmentno',
             amendmentdate TEXT PATH '$.amendmentdate', cancelledon TEXT PATH '$.cancelledon',
             cancelledbyuserid TEXT PATH '$.cancelledbyuserid', remarks TEXT PATH '$.remarks', coid TEXT PATH '$.coid',
             boid TEXT PATH '$.boid', fyid TEXT PATH '$.fyid', createdby TEXT PATH '$.createdby',
             createdon TEXT PATH '$.createdon', modifiedby TEXT PATH '$.modifiedby',
             modifiedon TEXT PATH '$.modifiedon', ordertype TEXT PATH '$.ordertype',
             marketexecutive TEXT PATH '$.marketexecutive', concessionaltax TEXT PATH '$.concessionaltax',
             advancereceived TEXT PATH '$.advancereceived', packinginstructions TEXT PATH '$.packinginstructions',
             installationinfo TEXT PATH '$.installationinfo', roundoff TEXT PATH '$.roundoff',
             totalamtinfc TEXT PATH '$.totalamtinfc', currency TEXT PATH '$.currency',
             conversionrate TEXT PATH '$.conversionrate', billtocountry TEXT PATH '$.billtocountry',
             consigneecountry TEXT PATH '$.consigneecountry', country TEXT PATH '$.country')) j;
    IF statementtype = 'Insert' THEN
      INSERT INTO customerorder (oano, oadate, customerid, customername, customeraddr1, customeraddr2, city, state, pin, customergstno, customercontactpersonname,
         customercontactpersonphone, customercontactpersondesignation, customercontactpersondepartment, billtocustomerid,
         billtocustomername, billtocustomeraddr1, billtocustomeraddr2, billtocity, billtostate, billtopin, billtocustomergstno,
         consigneecustomerid, consigneecustomername, consigneecustomeraddr1, consigneecustomeraddr2, consigneecity, consigneestate,
         consigneepin, consigneecustomergstno, custpono, custPodate, ourquoteno, ourquotedate, basicamt, discamt, netamt, igstamt, cgstamt,
         sgstamt, orderamt, cessamt, userid, orderstatus, confirmedbyuserid, approvedbymarketingheaduserid, approvedbycommercialuserid,
         approvedbyrandduserid, approvedbyproductionuserid, approvedbyceouserid, amendmentno, amendmentdate, cancelledon, cancelledbyuserid,
         remarks, coid, boid, fyid, createdby, createdon, modifiedby, modifiedon, ordertype, marketexecutive, concessionaltax,
         advancereceived, packinginstructions, installationinfo, roundoff, totalamtinfc, currency, conversionrate, billtocountry,
         consigneecountry, country)
      SELECT v_oano, db_general.fn_todate(j.oadate), NULLIF(j.customerid, ''), j.customername, j.customeraddr1, j.customeraddr2, j.city,
         j.state, j.pin, j.customergstno, j.customercontactpersonname, j.customercontactpersonphone, j.customercontactpersondesignation,
         j.customercontactpersondepartment, NULLIF(j.billtocustomerid, ''), j.billtocustomername, j.billtocustomeraddr1,
         j.billtocustomeraddr2, j.billtocity, j.billtostate, j.billtopin, j.billtocustomergstno, NULLIF(j.consigneecustomerid, ''),
         j.consigneecustomername, j.consigneecustomeraddr1, j.consigneecustomeraddr2, j.consigneecity, j.consigneestate, j.consigneepin,
         j.consigneecustomergstno, j.custpono, db_general.fn_todate(j.custPodate), j.ourquoteno, db_general.fn_todate(j.ourquotedate),
         NULLIF(j.basicamt, ''), NULLIF(j.discamt, ''), NULLIF(j.netamt, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''),
         NULLIF(j.sgstamt, ''), NULLIF(j.orderamt, ''), NULLIF(j.cessamt, ''), userid, 'Open', NULLIF(j.confirmedbyuserid, ''),
         NULLIF(j.approvedbymarketingheaduserid, ''), NULLIF(j.approvedbycommercialuserid, ''), NULLIF(j.approvedbyrandduserid, ''),
         NULLIF(j.approvedbyproductionuserid, ''), NULLIF(j.approvedbyceouserid, ''), j.amendmentno, db_general.fn_todate(j.amendmentdate),
         db_general.fn_todate(j.cancelledon), NULLIF(j.cancelledbyuserid, ''), j.remarks, NULLIF(j.coid, ''), NULLIF(j.boid, ''),
         NULLIF(j.fyid, ''), userid, NOW(), j.modifiedby, db_general.fn_todate(j.modifiedon), j.ordertype, j.marketexecutive,
         j.concessionaltax, j.advancereceived, j.packinginstructions, j.installationinfo, NULLIF(j.roundoff, ''),
         NULLIF(j.totalamtinfc, ''), j.currency, NULLIF(j.conversionrate, ''), j.billtocountry, j.consigneecountry, j.country
        FROM tmp_soheader j;
      SET v_id = LAST_INSERT_ID();
    ELSE
      SELECT IFNULL(v_oano, o.oano) INTO v_oano FROM customerorder o WHERE o.id = v_id;
      INSERT INTO customerorder_rev SELECT o.*, IFNULL(o.amendmentno, 0), NOW() FROM customerorder o WHERE o.id = v_id;
      INSERT INTO customerorderdetail_rev SELECT d.*, IFNULL(o.amendmentno, 0), NOW() FROM customerorderdetail d JOIN customerorder o ON o.id = d.orderid WHERE d.orderid = v_id;
      UPDATE customerorder t JOIN tmp_soheader j ON t.id = j.oaid
       SET t.oano = v_oano, t.oadate = db_general.fn_todate(j.oadate), t.customerid = NULLIF(j.customerid, ''),
           t.customername = j.customername, t.customeraddr1 = j.customeraddr1, t.customeraddr2 = j.customeraddr2, t.city = j.city,
           t.state = j.state, t.pin = j.pin, t.customergstno = j.customergstno, t.customercontactpersonname = j.customercontactpersonname,
           t.customercontactpersonphone = j.customercontactpersonphone,
           t.customercontactpersondesignation = j.customercontactpersondesignation,
           t.customercontactpersondepartment = j.customercontactpersondepartment, t.billtocustomerid = NULLIF(j.billtocustomerid, ''),
           t.billtocustomername = j.billtocustomername, t.billtocustomeraddr1 = j.billtocustomeraddr1,
           t.billtocustomeraddr2 = j.billtocustomeraddr2, t.billtocity = j.billtocity, t.billtostate = j.billtostate,
           t.billtopin = j.billtopin, t.billtocustomergstno = j.billtocustomergstno,
           t.consigneecustomerid = NULLIF(j.consigneecustomerid, ''), t.consigneecustomername = j.consigneecustomername,
           t.consigneecustomeraddr1 = j.consigneecustomeraddr1, t.consigneecustomeraddr2 = j.consigneecustomeraddr2,
           t.consigneecity = j.consigneecity, t.consigneestate = j.consigneestate, t.consigneepin = j.consigneepin,
           t.consigneecustomergstno = j.consigneecustomergstno, t.custpono = j.custpono, t.custPodate = db_general.fn_todate(j.custPodate),
           t.ourquoteno = j.ourquoteno, t.ourquotedate = db_general.fn_todate(j.ourquotedate), t.basicamt = NULLIF(j.basicamt, ''),
           t.discamt = NULLIF(j.discamt, ''), t.netamt = NULLIF(j.netamt, ''), t.igstamt = NULLIF(j.igstamt, ''),
           t.cgstamt = NULLIF(j.cgstamt, ''), t.sgstamt = NULLIF(j.sgstamt, ''), t.orderamt = NULLIF(j.orderamt, ''),
           t.cessamt = NULLIF(j.cessamt, ''), t.userid = t.userid, t.orderstatus = t.orderstatus,
           t.confirmedbyuserid = NULLIF(j.confirmedbyuserid, ''),
           t.approvedbymarketingheaduserid = NULLIF(j.approvedbymarketingheaduserid, ''),
           t.approvedbycommercialuserid = NULLIF(j.approvedbycommercialuserid, ''),
           t.approvedbyrandduserid = NULLIF(j.approvedbyrandduserid, ''),
           t.approvedbyproductionuserid = NULLIF(j.approvedbyproductionuserid, ''), t.approvedbyceouserid = NULLIF(j.approvedbyceouserid, ''),
           t.amendmentno = IFNULL(t.amendmentno, 0) + 1, t.amendmentdate = CURDATE(), t.cancelledon = db_general.fn_todate(j.cancelledon),
           t.cancelledbyuserid = NULLIF(j.cancelledbyuserid, ''), t.remarks = j.remarks, t.coid = NULLIF(j.coid, ''),
           t.boid = NULLIF(j.boid, ''), t.fyid = NULLIF(j.fyid, ''), t.createdby = t.createdby, t.createdon = t.createdon,
           t.modifiedby = userid, t.modifiedon = NOW(), t.ordertype = j.ordertype, t.marketexecutive = j.marketexecutive,
           t.concessionaltax = j.concessionaltax, t.advancereceived = j.advancereceived, t.packinginstructions = j.packinginstructions,
           t.installationinfo = j.installationinfo, t.roundoff = NULLIF(j.roundoff, ''), t.totalamtinfc = NULLIF(j.totalamtinfc, ''),
           t.currency = j.currency, t.conversionrate = NULLIF(j.conversionrate, ''), t.billtocountry = j.billtocountry,
           t.consigneecountry = j.consigneecountry, t.country = j.country;
    END IF;
    DROP TEMPORARY TABLE tmp_soheader;
    DELETE x FROM customerorderdetail x WHERE x.orderid = v_id;
    DELETE x FROM customerorderpaymentterm x WHERE x.orderid = v_id;
    DELETE x FROM customerordertnc x WHERE x.orderid = v_id;
    DELETE x FROM customerorderdelivery x WHERE x.orderid = v_id;
    DELETE x FROM customerorderdocuments x WHERE x.orderid = v_id;
    DELETE x FROM customerorderaccessories x WHERE x.orderid = v_id;
    DELETE x FROM customerorderpacking x WHERE x.orderid = v_id;
    DELETE x FROM customerorderinstallation x WHERE x.orderid = v_id;
    DELETE x FROM customerorderdiscsummary x WHERE x.orderid = v_id;
    DELETE x FROM customerorderlevies x WHERE x.orderid = v_id;
    INSERT INTO customerorderdetail (orderid, itemid, billingdescription, isfoc, issample, specialcode, packing, uom, gstid, igstrate, sgstrate, cgstrate, cessrate,
    basicamount, mrp, rate, netrate, orderedquantity, itemdiscpercent, itemdiscamt, netamt, igstamt, cgstamt, sgstamt, cessamt,
    totalamt, remarks, qtyalreadydispatched, coid, boid, fyid, focqty, technicalspecs, hsncode, totalamtinfc, rateinfc)
      SELECT v_id, NULLIF(j.itemid, ''), j.billingdescription, j.isfoc, j.issample, j.specialcode, j.packing, j.uom, NULLIF(j.gstid, ''),
           NULLIF(j.igstrate, ''), NULLIF(j.sgstrate, ''), NULLIF(j.cgstrate, ''), NULLIF(j.cessrate, ''), NULLIF(j.basicamount, ''),
           NULLIF(j.mrp, ''), NULLIF(j.rate, ''), NULLIF(j.netrate, ''), NULLIF(j.orderedquantity, ''), NULLIF(j.itemdiscpercent, ''),
           NULLIF(j.itemdiscamt, ''), NULLIF(j.netamt, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''),
           NULLIF(j.cessamt, ''), NULLIF(j.totalamt, ''), j.remarks, NULLIF(j.qtyalreadydispatched, ''), NULLIF(j.coid, ''),
           NULLIF(j.boid, ''), NULLIF(j.fyid, ''), NULLIF(j.focqty, ''), j.technicalspecs, j.hsncode, NULLIF(j.totalamtinfc, ''),
           NULLIF(j.rateinfc, '')
        FROM JSON_TABLE(IFNULL(SOPdetail, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', itemid VARCHAR(500) PATH '$.itemid',
             billingdescription VARCHAR(500) PATH '$.billingdescription', isfoc VARCHAR(500) PATH '$.isfoc',
             issample VARCHAR(500) PATH '$.issample', specialcode VARCHAR(500) PATH '$.specialcode', packing VARCHAR(500) PATH '$.packing',
             uom VARCHAR(500) PATH '$.uom', gstid VARCHAR(500) PATH '$.gstid', igstrate VARCHAR(500) PATH '$.igstrate',
             sgstrate VARCHAR(500) PATH '$.sgstrate', cgstrate VARCHAR(500) PATH '$.cgstrate', cessrate VARCHAR(500) PATH '$.cessrate',
             basicamount VARCHAR(500) PATH '$.basicamount', mrp VARCHAR(500) PATH '$.mrp', rate VARCHAR(500) PATH '$.rate',
             netrate VARCHAR(500) PATH '$.netrate', orderedquantity VARCHAR(500) PATH '$.orderedquantity',
             itemdiscpercent VARCHAR(500) PATH '$.itemdiscpercent', itemdiscamt VARCHAR(500) PATH '$.itemdiscamt',
             netamt VARCHAR(500) PATH '$.netamt', igstamt VARCHAR(500) PATH '$.igstamt', cgstamt VARCHAR(500) PATH '$.cgstamt',
             sgstamt VARCHAR(500) PATH '$.sgstamt', cessamt VARCHAR(500) PATH '$.cessamt', totalamt VARCHAR(500) PATH '$.totalamt',
             remarks VARCHAR(500) PATH '$.remarks', qtyalreadydispatched VARCHAR(500) PATH '$.qtyalreadydispatched',
             coid VARCHAR(500) PATH '$.coid', boid VARCHAR(500) PATH '$.boid', fyid VARCHAR(500) PATH '$.fyid',
             focqty VARCHAR(500) PATH '$.focqty', technicalspecs VARCHAR(500) PATH '$.technicalspecs', hsncode VARCHAR(500) PATH '$.hsncode',
             totalamtinfc VARCHAR(500) PATH '$.totalamtinfc', rateinfc VARCHAR(500) PATH '$.rateinfc')) j;
    INSERT INTO customerorderpaymentterm (orderid, srno, paymenttermid, paymentterm, createdby, createdon, modifiedby, modifiedon, coid, boid, percent, amount)
      SELECT v_id, j.srno, NULLIF(j.paymenttermid, ''), j.paymentterm, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.percent, ''), NULLIF(j.amount, '')
        FROM JSON_TABLE(IFNULL(soppaymentterm, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', srno VARCHAR(500) PATH '$.srno',
             paymenttermid VARCHAR(500) PATH '$.paymenttermid', paymentterm VARCHAR(500) PATH '$.paymentterm',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon', coid VARCHAR(500) PATH '$.coid', boid VARCHAR(500) PATH '$.boid',
             percent VARCHAR(500) PATH '$.percent', amount VARCHAR(500) PATH '$.amount')) j;
    INSERT INTO customerordertnc (orderid, srno, termsandconditionsid, termsandcondition, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.termsandconditionsid, ''), j.termsandcondition, j.createdby, db_general.fn_todate(j.createdon),
           j.modifiedby, db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(soptermsandcondition, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', srno VARCHAR(500) PATH '$.srno',
             termsandconditionsid VARCHAR(500) PATH '$.termsandconditionsid', termsandcondition VARCHAR(500) PATH '$.termsandcondition',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO customerorderdelivery (orderid, itemid, remarks, deliverydate, qtytobedispatch, dispatchqty, dispatchon, deliverydatebyproduction)
      SELECT v_id, NULLIF(j.itemid, ''), j.remarks, db_general.fn_todate(j.deliverydate), NULLIF(j.qtytobedispatch, ''),
           NULLIF(j.dispatchqty, ''), db_general.fn_todate(j.dispatchon), db_general.fn_todate(j.deliverydatebyproduction)
        FROM JSON_TABLE(IFNULL(sopdeliveryschedule, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', itemid VARCHAR(500) PATH '$.itemid',
             remarks VARCHAR(500) PATH '$.remarks', deliverydate VARCHAR(500) PATH '$.deliverydate',
             qtytobedispatch VARCHAR(500) PATH '$.qtytobedispatch', dispatchqty VARCHAR(500) PATH '$.dispatchqty',
             dispatchon VARCHAR(500) PATH '$.dispatchon', deliverydatebyproduction VARCHAR(500) PATH '$.deliverydatebyproduction')) j;
    INSERT INTO customerorderdocuments (orderid, srno, documentid, documentinfo, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.documentid, ''), j.documentinfo, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(SOPdocumentsrequired, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', srno VARCHAR(500) PATH '$.srno',
             documentid VARCHAR(500) PATH '$.documentid', documentinfo VARCHAR(500) PATH '$.documentinfo',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO customerorderaccessories (orderid, itemid, accessorieid, accessorieqty, accessoriebrand)
      SELECT v_id, NULLIF(j.itemid, ''), NULLIF(j.accessorieid, ''), NULLIF(j.accessorieqty, ''), j.accessoriebrand
        FROM JSON_TABLE(IFNULL(SOPaccessories, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', itemid VARCHAR(500) PATH '$.itemid',
             accessorieid VARCHAR(500) PATH '$.accessorieid', accessorieqty VARCHAR(500) PATH '$.accessorieqty',
             accessoriebrand VARCHAR(500) PATH '$.accessoriebrand')) j;
    INSERT INTO customerorderpacking (orderid, srno, packinginstructionid, packinginstruction, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.packinginstructionid, ''), j.packinginstruction, j.createdby, db_general.fn_todate(j.createdon),
           j.modifiedby, db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(SOPpackinginstructions, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', srno VARCHAR(500) PATH '$.srno',
             packinginstructionid VARCHAR(500) PATH '$.packinginstructionid', packinginstruction VARCHAR(500) PATH '$.packinginstruction',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO customerorderinstallation (orderid, srno, installationid, installationinfo, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.installationid, ''), j.installationinfo, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(SOPInstallationInfo, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', srno VARCHAR(500) PATH '$.srno',
             installationid VARCHAR(500) PATH '$.installationid', installationinfo VARCHAR(500) PATH '$.installationinfo',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO customerorderdiscsummary (orderid, srno, discount, percent, amount)
      SELECT v_id, j.srno, j.discount, NULLIF(j.percent, ''), NULLIF(j.amount, '')
        FROM JSON_TABLE(IFNULL(SOPdiscSummary, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', orderid VARCHAR(500) PATH '$.orderid', srno VARCHAR(500) PATH '$.srno',
             discount VARCHAR(500) PATH '$.discount', percent VARCHAR(500) PATH '$.percent', amount VARCHAR(500) PATH '$.amount')) j;
    INSERT INTO customerorderlevies (orderid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, NULLIF(j.levyid, ''), NULLIF(j.quantity, ''), NULLIF(j.rate, ''), j.uom, NULLIF(j.uomid, ''), NULLIF(j.amount, ''),
           j.hsncode, NULLIF(j.gstid, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.igstrate, ''),
           NULLIF(j.cgstrate, ''), NULLIF(j.sgstrate, '')
        FROM JSON_TABLE(IFNULL(leviesarray, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', piid VARCHAR(500) PATH '$.piid', levyid VARCHAR(500) PATH '$.levyid',
             quantity VARCHAR(500) PATH '$.quantity', rate VARCHAR(500) PATH '$.rate', uom VARCHAR(500) PATH '$.uom',
             uomid VARCHAR(500) PATH '$.uomid', amount VARCHAR(500) PATH '$.amount', hsncode VARCHAR(500) PATH '$.hsncode',
             gstid VARCHAR(500) PATH '$.gstid', igstamt VARCHAR(500) PATH '$.igstamt', cgstamt VARCHAR(500) PATH '$.cgstamt',
             sgstamt VARCHAR(500) PATH '$.sgstamt', igstrate VARCHAR(500) PATH '$.igstrate', cgstrate VARCHAR(500) PATH '$.cgstrate',
             sgstrate VARCHAR(500) PATH '$.sgstrate')) j;
    SELECT v_id AS id, v_oano AS oano, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- One order: header, lines (with item code and name), then payment terms, terms and conditions, delivery schedule,
-- documents required, accessories, packing instructions, installation info, discount summary, levies, uploaded files.
CREATE PROCEDURE pr_orderdata(v_id BIGINT)
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.customeraddr1, o.customeraddr2, o.city, o.state, o.pin,
         o.customergstno, o.customercontactpersonname, o.customercontactpersonphone, o.customercontactpersondesignation,
         o.customercontactpersondepartment, o.billtocustomerid, o.billtocustomername, o.billtocustomeraddr1, o.billtocustomeraddr2,
         o.billtocity, o.billtostate, o.billtopin, o.billtocustomergstno, o.consigneecustomerid, o.consigneecustomername,
         o.consigneecustomeraddr1, o.consigneecustomeraddr2, o.consigneecity, o.consigneestate, o.consigneepin, o.consigneecustomergstno,
         o.custpono, o.custPodate, o.ourquoteno, o.ourquotedate, o.basicamt, o.discamt, o.netamt, o.igstamt, o.cgstamt, o.sgstamt,
         o.orderamt, o.cessamt, o.userid, o.orderstatus, o.confirmedbyuserid, o.approvedbymarketingheaduserid, o.approvedbycommercialuserid,
         o.approvedbyrandduserid, o.approvedbyproductionuserid, o.approvedbyceouserid, o.amendmentno, o.amendmentdate, o.cancelledon,
         o.cancelledbyuserid, o.remarks, o.coid, o.boid, o.fyid, o.createdby, o.createdon, o.modifiedby, o.modifiedon, o.ordertype,
         o.marketexecutive, o.concessionaltax, o.advancereceived, o.packinginstructions, o.installationinfo, o.roundoff, o.totalamtinfc,
         o.currency, o.conversionrate, o.billtocountry, o.consigneecountry, o.country, o.issubmitted, o.submittedon, o.prdnconfirmedon, p.name AS partyname
    FROM customerorder o LEFT JOIN db_masters.party p ON p.id = o.customerid WHERE o.id = v_id;
  SELECT d.id, d.orderid, d.itemid, d.billingdescription, d.isfoc, d.issample, d.specialcode, d.packing, d.uom, d.gstid, d.igstrate,
         d.sgstrate, d.cgstrate, d.cessrate, d.basicamount, d.mrp, d.rate, d.netrate, d.orderedquantity, d.itemdiscpercent, d.itemdiscamt,
         d.netamt, d.igstamt, d.cgstamt, d.sgstamt, d.cessamt, d.totalamt, d.remarks, d.qtyalreadydispatched, d.coid, d.boid, d.fyid,
         d.focqty, d.technicalspecs, d.hsncode, d.totalamtinfc, d.rateinfc, i.itemcode, i.itemname,
         d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS pendingqty
    FROM customerorderdetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.orderid = v_id ORDER BY d.id;
  SELECT x.id, x.orderid, x.srno, x.paymenttermid, x.paymentterm, x.createdby, x.createdon, x.modifiedby, x.modifiedon, x.coid, x.boid,
         x.percent, x.amount FROM customerorderpaymentterm x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.srno, x.termsandconditionsid, x.termsandcondition, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM customerordertnc x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.itemid, x.remarks, x.deliverydate, x.qtytobedispatch, x.dispatchqty, x.dispatchon, x.deliverydatebyproduction FROM customerorderdelivery x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.srno, x.documentid, x.documentinfo, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM customerorderdocuments x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.itemid, x.accessorieid, x.accessorieqty, x.accessoriebrand FROM customerorderaccessories x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.srno, x.packinginstructionid, x.packinginstruction, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM customerorderpacking x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.srno, x.installationid, x.installationinfo, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM customerorderinstallation x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.srno, x.discount, x.percent, x.amount FROM customerorderdiscsummary x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT x.id, x.orderid, x.levyid, x.quantity, x.rate, x.uom, x.uomid, x.amount, x.hsncode, x.gstid, x.igstamt, x.cgstamt, x.sgstamt,
         x.igstrate, x.cgstrate, x.sgstrate FROM customerorderlevies x WHERE x.orderid = v_id ORDER BY x.id;
  SELECT f.id, f.orderid, f.orderno, f.filename, f.fileinfo, f.createdby, f.createdon FROM customerorderfiles f WHERE f.orderid = v_id ORDER BY f.id;
END //

CREATE PROCEDURE pr_getcustomerorderdata(coid INT, boid INT, orderid INT)
BEGIN
  CALL pr_orderdata(orderid);
END //

-- The order of the number given (in the financial year given, if any); type is not used to filter.
CREATE PROCEDURE pr_getcustomerorderdatabyno(coid INT, boid INT, orderno VARCHAR(100), type VARCHAR(20), fyid VARCHAR(20))
BEGIN
  DECLARE v_id BIGINT;
  SELECT MAX(o.id) INTO v_id FROM customerorder o
   WHERE o.oano = orderno AND (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(fyid, '') IN ('', '0') OR o.fyid = fyid);
  CALL pr_orderdata(IFNULL(v_id, 0));
END //

-- The order as it was before update revisedid (header, lines); without revisedid, the list of its revisions.
CREATE PROCEDURE pr_printcustomerorder_revised(coid INT, boid INT, oaid INT, userid INT, revisedid INT)
BEGIN
  SELECT o.id AS oaid, o.revisedid, o.revisedon, o.oano, o.oadate, o.customerid, o.customername, o.customeraddr1, o.customeraddr2, o.city, o.state, o.pin, o.customergstno,
         o.customercontactpersonname, o.customercontactpersonphone, o.customercontactpersondesignation, o.customercontactpersondepartment,
         o.billtocustomerid, o.billtocustomername, o.billtocustomeraddr1, o.billtocustomeraddr2, o.billtocity, o.billtostate, o.billtopin,
         o.billtocustomergstno, o.consigneecustomerid, o.consigneecustomername, o.consigneecustomeraddr1, o.consigneecustomeraddr2,
         o.consigneecity, o.consigneestate, o.consigneepin, o.consigneecustomergstno, o.custpono, o.custPodate, o.ourquoteno,
         o.ourquotedate, o.basicamt, o.discamt, o.netamt, o.igstamt, o.cgstamt, o.sgstamt, o.orderamt, o.cessamt, o.userid, o.orderstatus,
         o.confirmedbyuserid, o.approvedbymarketingheaduserid, o.approvedbycommercialuserid, o.approvedbyrandduserid,
         o.approvedbyproductionuserid, o.approvedbyceouserid, o.amendmentno, o.amendmentdate, o.cancelledon, o.cancelledbyuserid, o.remarks,
         o.coid, o.boid, o.fyid, o.createdby, o.createdon, o.modifiedby, o.modifiedon, o.ordertype, o.marketexecutive, o.concessionaltax,
         o.advancereceived, o.packinginstructions, o.installationinfo, o.roundoff, o.totalamtinfc, o.currency, o.conversionrate,
         o.billtocountry, o.consigneecountry, o.country
    FROM customerorder_rev o WHERE o.id = oaid AND (IFNULL(revisedid, -1) = -1 OR o.revisedid = revisedid) ORDER BY o.revisedid;
  SELECT d.revisedid, d.id, d.orderid, d.itemid, d.billingdescription, d.isfoc, d.issample, d.specialcode, d.packing, d.uom, d.gstid, d.igstrate,
         d.sgstrate, d.cgstrate, d.cessrate, d.basicamount, d.mrp, d.rate, d.netrate, d.orderedquantity, d.itemdiscpercent, d.itemdiscamt,
         d.netamt, d.igstamt, d.cgstamt, d.sgstamt, d.cessamt, d.totalamt, d.remarks, d.qtyalreadydispatched, d.coid, d.boid, d.fyid,
         d.focqty, d.technicalspecs, d.hsncode, d.totalamtinfc, d.rateinfc, i.itemcode, i.itemname
    FROM customerorderdetail_rev d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE d.orderid = oaid AND (IFNULL(revisedid, -1) = -1 OR d.revisedid = revisedid) ORDER BY d.revisedid, d.id;
END //

-- Terms and conditions, payment terms, documents required: the masters the order screen picks from.
CREATE PROCEDURE pr_gettermsandconditions(coid INT, boid INT)
BEGIN
  SELECT t.id, t.name AS termsandcondition, t.type FROM termsandconditions t
   WHERE t.isactive = 1 AND (IFNULL(coid, 0) = 0 OR IFNULL(t.coid, coid) = coid) ORDER BY t.id;
END //

CREATE PROCEDURE pr_getpaymentterms(coid INT, boid INT)
BEGIN
  SELECT p.id, p.name AS paymentterm, p.description FROM db_masters.paymentterm p
   WHERE p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR IFNULL(p.coid, coid) = coid) ORDER BY p.name;
END //

CREATE PROCEDURE pr_getdocumentsreqd(coid INT, boid INT)
BEGIN
  SELECT d.id, d.name AS documentinfo FROM documentsrequired d
   WHERE d.isactive = 1 AND (IFNULL(coid, 0) = 0 OR IFNULL(d.coid, coid) = coid) ORDER BY d.id;
END //

-- The look-ups of the order screen: customers, sale items, GST rates, units, currencies, payment terms, terms and conditions,
-- documents required, users (marketing executives), and the next order number.
CREATE PROCEDURE pr_commonapicustomerorder(coid INT, boid INT, fyid INT)
BEGIN
  SELECT p.id, p.name, p.gstin, p.address1, p.address2, p.pin, p.phone_number, p.email, p.credit_days, p.paymenttermid
    FROM db_masters.party p WHERE p.partytype = 'C' AND p.isactive = 1 ORDER BY p.name;
  SELECT i.id, i.itemcode, i.itemname, i.billingdescription, i.hsncode, i.gstid, i.mrp, i.packing, i.issuingunitid, u.name AS uom
    FROM db_mm.itemmaster i LEFT JOIN db_masters.uom u ON u.id = i.issuingunitid WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT g.id, g.description, g.igst, g.cgst, g.sgst, g.cess FROM db_mm.gstmaster g ORDER BY g.id;
  SELECT u.id, u.name FROM db_masters.uom u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT c.id, c.name, c.code, c.symbol FROM db_masters.currency c ORDER BY c.name;
  SELECT p.id, p.name AS paymentterm FROM db_masters.paymentterm p WHERE p.isactive = 1 ORDER BY p.name;
  SELECT t.id, t.name AS termsandcondition FROM termsandconditions t WHERE t.isactive = 1 ORDER BY t.id;
  SELECT d.id, d.name AS documentinfo FROM documentsrequired d WHERE d.isactive = 1 ORDER BY d.id;
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT CAST(IFNULL(MAX(CAST(o.oano AS UNSIGNED)), 0) + 1 AS CHAR) AS oano FROM customerorder o
   WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(fyid, 0) = 0 OR o.fyid = fyid);
END //

-- The next order number of the year (the order screen and the invoice screen ask for it).
CREATE PROCEDURE pr_getlastoano(coid INT, boid INT, fyid INT, accesstoken VARCHAR(4000))
BEGIN
  SELECT CAST(IFNULL(MAX(CAST(o.oano AS UNSIGNED)), 0) + 1 AS CHAR) AS oano FROM customerorder o
   WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(fyid, 0) = 0 OR o.fyid = fyid);
END //

-- Submits an order (issubmit 1; status Submitted) or takes it back (0; Open); a confirmed order stays as it is.
CREATE PROCEDURE pr_submitcustomerorder(coid INT, boid INT, fyid INT, userid INT, oaid INT, issubmit TINYINT(1))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM customerorder o WHERE o.id = oaid) THEN
    SELECT 0 AS id, 'Order not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM customerorder o WHERE o.id = oaid AND o.orderstatus = 'Confirmed') THEN
    SELECT 0 AS id, 'Order is already confirmed' AS message;
  ELSE
    UPDATE customerorder o SET o.issubmitted = IFNULL(issubmit, 1), o.orderstatus = IF(IFNULL(issubmit, 1) = 1, 'Submitted', 'Open'),
           o.submittedby = userid, o.submittedon = NOW() WHERE o.id = oaid;
    SELECT oaid AS id, IF(IFNULL(issubmit, 1) = 1, 'Submitted successfully', 'Taken back') AS message;
  END IF;
END //

-- Production confirms a submitted order by its delivery schedule: each row (by id) gets deliverydatebyproduction, and the
-- orders of the rows become Confirmed; flag 'R' sends them back (Open, not submitted) instead.
CREATE PROCEDURE pr_confirmorderbyprdn(flag VARCHAR(10), userid INT, sopdeliveryschedule LONGTEXT)
BEGIN
  CREATE OR REPLACE TEMPORARY TABLE tmp_ds AS
    SELECT CAST(NULLIF(j.id, '') AS UNSIGNED) AS id, CAST(NULLIF(j.orderid, '') AS UNSIGNED) AS orderid, db_general.fn_todate(j.deliverydatebyproduction) AS deliverydatebyproduction, j.remarks
      FROM JSON_TABLE(IFNULL(sopdeliveryschedule, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', orderid VARCHAR(20) PATH '$.orderid',
             deliverydatebyproduction VARCHAR(30) PATH '$.deliverydatebyproduction', remarks VARCHAR(500) PATH '$.remarks')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_ds t JOIN customerorder o ON o.id = t.orderid WHERE o.orderstatus = 'Submitted') THEN
    SELECT 0 AS id, 'No submitted order in the schedule' AS message;
  ELSEIF IFNULL(flag, '') = 'R' THEN
    UPDATE customerorder o JOIN (SELECT DISTINCT t.orderid FROM tmp_ds t) t ON t.orderid = o.id
       SET o.orderstatus = 'Open', o.issubmitted = 0 WHERE o.orderstatus = 'Submitted';
    SELECT (SELECT MIN(t.orderid) FROM tmp_ds t) AS id, 'Sent back' AS message;
  ELSE
    UPDATE customerorderdelivery d JOIN tmp_ds t ON t.id = d.id
       SET d.deliverydatebyproduction = IFNULL(t.deliverydatebyproduction, d.deliverydatebyproduction);
    UPDATE customerorder o JOIN (SELECT DISTINCT t.orderid FROM tmp_ds t) t ON t.orderid = o.id
       SET o.orderstatus = 'Confirmed', o.prdnconfirmedby = userid, o.prdnconfirmedon = NOW() WHERE o.orderstatus = 'Submitted';
    SELECT (SELECT MIN(t.orderid) FROM tmp_ds t) AS id, 'Confirmed successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_ds;
END //

-- A page of orders (search in number, customer and customer PO; searchtype names one of oano/customer/pono; dates on oadate), then the count.
CREATE PROCEDURE pr_getcustomerorderlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), flag CHAR(1), searchtype VARCHAR(50), fyid INT, fromDate DATE, toDate DATE)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.custpono, o.custPodate, o.ordertype,
         o.basicamt, o.netamt, o.orderamt, o.orderstatus, o.issubmitted, o.amendmentno, o.remarks
    FROM customerorder o
   WHERE (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(fyid, 0) = 0 OR o.fyid = fyid)
     AND (fromDate IS NULL OR o.oadate >= fromDate) AND (toDate IS NULL OR o.oadate <= toDate)
     AND (IFNULL(search, '') = '' OR (IFNULL(searchtype, '') IN ('', 'oano') AND o.oano LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'customer') AND o.customername LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'pono') AND o.custpono LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'oano', LPAD(o.oano, 20, '0'), IF(sort = 'customername', o.customername, LPAD(o.id, 12, '0'))), NULL),
            IF(IFNULL(sortorder, '') <> 'asc', IF(sort = 'oano', LPAD(o.oano, 20, '0'), IF(sort = 'customername', o.customername, LPAD(o.id, 12, '0'))), NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Orders waiting for production's confirmation (passtype 'P': submitted) or confirmed ones (any other passtype), then the count.
CREATE PROCEDURE pr_getcustomerorderconfirmedpendinglist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, menuid INT,
  passtype CHAR(1), ordertype CHAR(1), sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), flag CHAR(1), searchtype VARCHAR(50),
  fyid INT, requestedid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.custpono, o.ordertype, o.orderamt,
         o.orderstatus, o.submittedon, o.prdnconfirmedon
    FROM customerorder o
   WHERE o.orderstatus = IF(passtype = 'P', 'Submitted', 'Confirmed')
     AND (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(fyid, 0) = 0 OR o.fyid = fyid)
     AND (IFNULL(ordertype, '') = '' OR o.ordertype = ordertype) AND (IFNULL(requestedid, 0) = 0 OR o.id = requestedid)
     AND (IFNULL(search, '') = '' OR o.oano LIKE CONCAT('%', search, '%') OR o.customername LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', o.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', o.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The delivery schedule of an order, with the item and the quantity ordered.
CREATE PROCEDURE pr_getdeliveryscheduledata(coid INT, boid INT, oaid INT)
BEGIN
  SELECT s.id, s.orderid, s.itemid, i.itemcode, i.itemname, s.remarks, s.deliverydate, s.qtytobedispatch, s.dispatchqty, s.dispatchon,
         s.deliverydatebyproduction, o.oano, o.customername
    FROM customerorderdelivery s JOIN customerorder o ON o.id = s.orderid LEFT JOIN db_mm.itemmaster i ON i.id = s.itemid
   WHERE s.orderid = oaid ORDER BY s.id;
END //

-- Lines of confirmed orders still to dispatch (for material planning), of the customer given if any.
CREATE PROCEDURE pr_getpendingorders(coid INT, boid INT, fyid INT, customerid INT, ordertype INT)
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, d.id AS orderdetailid, d.itemid, i.itemcode, i.itemname, d.uom,
         d.orderedquantity, IFNULL(d.qtyalreadydispatched, 0) AS qtyalreadydispatched,
         d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS pendingqty
    FROM customerorder o JOIN customerorderdetail d ON d.orderid = o.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE o.orderstatus = 'Confirmed' AND d.orderedquantity > IFNULL(d.qtyalreadydispatched, 0)
     AND (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(fyid, 0) = 0 OR o.fyid = fyid)
     AND (IFNULL(customerid, 0) = 0 OR o.customerid = customerid) AND (IFNULL(ordertype, 0) = 0 OR o.ordertype = ordertype)
   ORDER BY o.id, d.id;
END //

-- Confirmed orders for the PPC print: the orders, then their lines with the delivery date production gave.
CREATE PROCEDURE pr_getcustomerorderprintppc(coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(4000))
BEGIN
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.custpono, o.ordertype, o.prdnconfirmedon
    FROM customerorder o WHERE o.orderstatus = 'Confirmed' AND (IFNULL(coid, 0) = 0 OR o.coid = coid) ORDER BY o.id;
  SELECT d.orderid AS oaid, d.id AS orderdetailid, d.itemid, i.itemcode, i.itemname, d.uom, d.orderedquantity,
         d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS pendingqty,
         (SELECT MIN(s.deliverydatebyproduction) FROM customerorderdelivery s WHERE s.orderid = d.orderid AND s.itemid = d.itemid) AS deliverydatebyproduction
    FROM customerorderdetail d JOIN customerorder o ON o.id = d.orderid LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE o.orderstatus = 'Confirmed' AND (IFNULL(coid, 0) = 0 OR o.coid = coid) ORDER BY d.orderid, d.id;
END //

-- Records a file uploaded for an order.
CREATE PROCEDURE pr_saveorderuploadinfo(statementtype VARCHAR(20), userid INT, filename VARCHAR(500), imageinfo VARCHAR(1000),
  coid INT, boid INT, fyid INT, OrderId BIGINT, OrderNo BIGINT)
BEGIN
  INSERT INTO customerorderfiles (orderid, orderno, filename, fileinfo, coid, boid, fyid, createdby)
  VALUES (OrderId, OrderNo, filename, imageinfo, coid, boid, fyid, userid);
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

-- Saves the contract review of an order (one per order: a second save of the same oaid updates it).
CREATE PROCEDURE pr_savecontractreview(coid INT, boid INT, userid INT, statementtype VARCHAR(20), contractreview_tvp LONGTEXT)
BEGIN
  DECLARE v_oaid BIGINT; DECLARE v_id BIGINT;
  SELECT NULLIF(j.oaid, '') INTO v_oaid FROM JSON_TABLE(contractreview_tvp, '$[*]' COLUMNS(oaid VARCHAR(20) PATH '$.oaid')) j LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM customerorder o WHERE o.id = v_oaid) THEN
    SELECT 0 AS id, 'Order not found' AS message;
  ELSE
    DELETE r FROM contractreview r WHERE r.oaid = v_oaid;
    INSERT INTO contractreview (oaid, crdate, dealerexpenses, emddetailrequired, emddetail, emddate, securitydepositrequired, securitydepositdetail,
    securitydepositdate, ldclause, agreement, inspection, deliveryrequestedbycustomer, datecommittedbyproduction, qcandpackingdate,
    receivedbycustomerdate, stockorder, technicalquery, installationInfo, exciseexemption, ewaybillrequired, customerpendency,
    companypendency, contactuser, freight, remarks, reviewone, reviewtwo, reviewthree)
      SELECT NULLIF(j.oaid, ''), db_general.fn_todate(j.crdate), j.dealerexpenses, LOWER(j.emddetailrequired) IN ('1','true'), j.emddetail,
           db_general.fn_todate(j.emddate), LOWER(j.securitydepositrequired) IN ('1','true'), j.securitydepositdetail,
           db_general.fn_todate(j.securitydepositdate), j.ldclause, j.agreement, j.inspection, j.deliveryrequestedbycustomer,
           j.datecommittedbyproduction, db_general.fn_todate(j.qcandpackingdate), db_general.fn_todate(j.receivedbycustomerdate),
           j.stockorder, j.technicalquery, j.installationInfo, j.exciseexemption, LOWER(j.ewaybillrequired) IN ('1','true'),
           j.customerpendency, j.companypendency, j.contactuser, j.freight, j.remarks, j.reviewone, j.reviewtwo, j.reviewthree
        FROM JSON_TABLE(IFNULL(contractreview_tvp, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', oaid VARCHAR(500) PATH '$.oaid', crdate VARCHAR(500) PATH '$.crdate',
             dealerexpenses VARCHAR(500) PATH '$.dealerexpenses', emddetailrequired VARCHAR(500) PATH '$.emddetailrequired',
             emddetail VARCHAR(500) PATH '$.emddetail', emddate VARCHAR(500) PATH '$.emddate',
             securitydepositrequired VARCHAR(500) PATH '$.securitydepositrequired',
             securitydepositdetail VARCHAR(500) PATH '$.securitydepositdetail', securitydepositdate VARCHAR(500) PATH '$.securitydepositdate',
             ldclause VARCHAR(500) PATH '$.ldclause', agreement VARCHAR(500) PATH '$.agreement', inspection VARCHAR(500) PATH '$.inspection',
             deliveryrequestedbycustomer VARCHAR(500) PATH '$.deliveryrequestedbycustomer',
             datecommittedbyproduction VARCHAR(500) PATH '$.datecommittedbyproduction', qcandpackingdate VARCHAR(500) PATH '$.qcandpackingdate',
             receivedbycustomerdate VARCHAR(500) PATH '$.receivedbycustomerdate', stockorder VARCHAR(500) PATH '$.stockorder',
             technicalquery VARCHAR(500) PATH '$.technicalquery', installationInfo VARCHAR(500) PATH '$.installationInfo',
             exciseexemption VARCHAR(500) PATH '$.exciseexemption', ewaybillrequired VARCHAR(500) PATH '$.ewaybillrequired',
             customerpendency VARCHAR(500) PATH '$.customerpendency', companypendency VARCHAR(500) PATH '$.companypendency',
             contactuser VARCHAR(500) PATH '$.contactuser', freight VARCHAR(500) PATH '$.freight', remarks VARCHAR(500) PATH '$.remarks',
             reviewone VARCHAR(500) PATH '$.reviewone', reviewtwo VARCHAR(500) PATH '$.reviewtwo',
             reviewthree VARCHAR(500) PATH '$.reviewthree')) j;
    SET v_id = LAST_INSERT_ID();
    UPDATE contractreview r SET r.coid = coid, r.boid = boid, r.createdby = userid WHERE r.id = v_id;
    SELECT v_id AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The contract review of an order (empty when none), then the order's header.
CREATE PROCEDURE pr_getcontractreviewdata(coid INT, boid INT, orderid BIGINT)
BEGIN
  SELECT r.id, r.oaid, r.crdate, r.dealerexpenses, r.emddetailrequired, r.emddetail, r.emddate, r.securitydepositrequired,
         r.securitydepositdetail, r.securitydepositdate, r.ldclause, r.agreement, r.inspection, r.deliveryrequestedbycustomer,
         r.datecommittedbyproduction, r.qcandpackingdate, r.receivedbycustomerdate, r.stockorder, r.technicalquery, r.installationInfo,
         r.exciseexemption, r.ewaybillrequired, r.customerpendency, r.companypendency, r.contactuser, r.freight, r.remarks, r.reviewone,
         r.reviewtwo, r.reviewthree FROM contractreview r WHERE r.oaid = orderid;
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.customername, o.custpono, o.custPodate, o.orderamt, o.orderstatus
    FROM customerorder o WHERE o.id = orderid;
END //
DELIMITER ;
