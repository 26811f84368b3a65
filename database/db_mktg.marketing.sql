-- db_mktg, marketing: enquiries and their follow-ups and actions, quotations with their arrays, follow-ups, uploads
-- and revisions, proforma invoices (PI), the conversions enquiry -> quote -> PI -> customer order (db_sop.customerorder),
-- enquiry-type rights, customer rating, sales forecast, marketing terms and the marketing reports.
-- Customers and prospects are db_masters.party rows of partytype 'C' and 'P'; items db_mm.itemmaster.

-- the enquiry tables (enqheader, enqdetail) and the enquiry list are in database/db_mktg.enquiry.sql
-- the dealers, departments and users an enquiry is forwarded or intimated to (lists of ids)
ALTER TABLE enqheader ADD COLUMN IF NOT EXISTS dealerids VARCHAR(500), ADD COLUMN IF NOT EXISTS deptids VARCHAR(500),
  ADD COLUMN IF NOT EXISTS intimationids VARCHAR(500);
CREATE TABLE enqbseg (id INT AUTO_INCREMENT PRIMARY KEY, enqid INT NOT NULL, segmentid INT, parentid INT, value VARCHAR(200));
CREATE TABLE enqfollowup (id INT AUTO_INCREMENT PRIMARY KEY, enqid INT, remarks VARCHAR(1000), nextfollowupdate DATE, escalateto INT, cdate VARCHAR(30),
  ctime VARCHAR(30), userid INT, coid INT, boid INT, fyid INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- enquiry statuses (enqheader.enqstatus) and the marketing look-ups (type: source, enqtype, size, stage, rejection)
CREATE TABLE enqstatus (id INT PRIMARY KEY, name VARCHAR(100) NOT NULL, colorcode VARCHAR(20), hovercolor VARCHAR(20));
CREATE TABLE mktgmaster (id INT AUTO_INCREMENT PRIMARY KEY, type VARCHAR(20) NOT NULL, name VARCHAR(200) NOT NULL);
-- enquiry types (categories) allowed to a user (type 'U', refid = user) or a role (type 'R', refid = role)
CREATE TABLE enqcategoryrights (id INT AUTO_INCREMENT PRIMARY KEY, type CHAR(1) NOT NULL, refid INT NOT NULL, categoryid INT NOT NULL, coid INT, boid INT,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE marketingterms (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(1000) NOT NULL, type INT, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
-- quotations (Quotehdr and its arrays); orderstatus Open, Submitted, Approved, Rejected, PI, Ordered

CREATE TABLE quoteheader (
  id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, quoteno VARCHAR(500), quotedate DATE, enqid INT, marketexecutive INT, custtype VARCHAR(500),
  customerid INT, customername VARCHAR(500), customeraddr1 VARCHAR(500), customeraddr2 VARCHAR(500), city INT, state INT, pin VARCHAR(500),
  customergstno VARCHAR(500), customercontactpersonname VARCHAR(500), customercontactpersonphone VARCHAR(500),
  customercontactpersondesignation VARCHAR(500), customercontactpersondepartment VARCHAR(500), enqNo VARCHAR(500), enqdate DATE,
  quotstage VARCHAR(500), bsegment VARCHAR(500), ourquoteno VARCHAR(500), ourquotedate DATE, basicamt DECIMAL(18,4), discamt DECIMAL(18,4),
  netamt DECIMAL(18,4), igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), orderamt DECIMAL(18,4), cessamt DECIMAL(18,4),
  roundoff DECIMAL(18,4), userid INT, orderstatus VARCHAR(500), remarks VARCHAR(500), coid INT, boid INT, fyid INT, createdby INT, createdon DATE,
  quoteratetype VARCHAR(500), senderinfo VARCHAR(500), country INT, ordertype VARCHAR(500), conversionrate DECIMAL(18,4), currency VARCHAR(500),
  iscustomermeetingdone INT, issubmit INT, revisedno INT NOT NULL DEFAULT 0);
CREATE TABLE quotedetail (
  id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, itemid INT, billingdescription VARCHAR(500), isfoc INT, issample INT, specialcode VARCHAR(500),
  packing VARCHAR(500), uom VARCHAR(500), gstid INT, igstrate DECIMAL(18,4), sgstrate DECIMAL(18,4), cgstrate DECIMAL(18,4), cessrate DECIMAL(18,4),
  basicamount DECIMAL(18,4), mrp DECIMAL(18,4), rate DECIMAL(18,4), netrate DECIMAL(18,4), orderedquantity DECIMAL(18,4),
  itemdiscpercent DECIMAL(18,4), itemdiscamt DECIMAL(18,4), netamt DECIMAL(18,4), igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4),
  cessamt DECIMAL(18,4), totalamt DECIMAL(18,4), remarks VARCHAR(500), qtyalreadydispatched DECIMAL(18,4), qtytodispatch DECIMAL(18,4), coid INT,
  boid INT, fyid INT, focqty DECIMAL(18,4), itemtype INT, hsnid INT, rateinfc DECIMAL(18,4));
CREATE TABLE quotebseg (id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT NOT NULL, segmentid INT, parentid INT, value VARCHAR(200));
CREATE TABLE quotepaymentterm (
  id INT AUTO_INCREMENT PRIMARY KEY, Quoteid INT, srno INT, paymenttermid INT, paymentterm VARCHAR(500), createdby INT, createdon DATE,
  modifiedby INT, modifiedon DATE, coid INT, boid INT, percent DECIMAL(18,4), amount DECIMAL(18,4));
CREATE TABLE quoteterms (
  id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, srno INT, termsandconditionsid INT, termsandcondition VARCHAR(500), createdby INT, createdon DATE,
  modifiedby INT, modifiedon DATE);
CREATE TABLE quotedocuments (
  id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, srno INT, documentid INT, documentinfo VARCHAR(500), createdby INT, createdon DATE, modifiedby INT,
  modifiedon DATE);
CREATE TABLE quoteinstallation (
  id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, srno INT, installationid INT, installationinfo VARCHAR(500), createdby INT, createdon DATE,
  modifiedby INT, modifiedon DATE);
CREATE TABLE quoteimages (
  id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, srno INT, imageinfo VARCHAR(500), remarks VARCHAR(500), isactive INT);
CREATE TABLE quotelevies (
  id INT AUTO_INCREMENT PRIMARY KEY, piid INT, levyid INT, quantity DECIMAL(18,4), rate DECIMAL(18,4), uom VARCHAR(500), uomid INT,
  amount DECIMAL(18,4), hsncode VARCHAR(500), gstid INT, igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), igstrate DECIMAL(18,4),
  cgstrate DECIMAL(18,4), sgstrate DECIMAL(18,4), quoteid INT);
CREATE TABLE quotefollowup (id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, enqid INT, remarks VARCHAR(1000), nextfollowupdate DATE, escalateto INT, cdate VARCHAR(30),
  ctime VARCHAR(30), userid INT, coid INT, boid INT, fyid INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE quoteuploads (id INT AUTO_INCREMENT PRIMARY KEY, quoteid INT, quoteno VARCHAR(100), filename VARCHAR(500), fileinfo VARCHAR(1000), userid INT, coid INT,
  boid INT, fyid INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
-- revisions: the rows as they were before each update (revisedno 0 is the first version)
CREATE TABLE quoteheader_rev LIKE quoteheader;
ALTER TABLE quoteheader_rev MODIFY id INT NOT NULL, DROP PRIMARY KEY;
CREATE TABLE quotedetail_rev LIKE quotedetail;
ALTER TABLE quotedetail_rev MODIFY id INT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedno INT;
-- proforma invoices (SOPINVOICEheadermodel and its arrays)
CREATE TABLE quotepi (
  id INT AUTO_INCREMENT PRIMARY KEY, piid INT, pino VARCHAR(500), pidate DATE, quoteid INT, marketexecutive INT, custtype VARCHAR(500),
  customerid INT, customername VARCHAR(500), customeraddr1 VARCHAR(500), customeraddr2 VARCHAR(500), city INT, state INT, pin VARCHAR(500),
  customergstno VARCHAR(500), country INT, quoteNo VARCHAR(500), quotedate DATE, bsegment VARCHAR(500), basicamt DECIMAL(18,4), discamt DECIMAL(18,4),
  netamt DECIMAL(18,4), igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), totalamt DECIMAL(18,4), cessamt DECIMAL(18,4),
  roundoff DECIMAL(18,4), userid INT, cancelledon DATE, cancelledbyuserid INT, remarks VARCHAR(500), coid INT, boid INT, fyid INT, createdby INT,
  createdon DATE, pitype VARCHAR(500), isconverttoorder INT, ordertype VARCHAR(500), conversionrate DECIMAL(18,4), Currency VARCHAR(500),
  pendingamt DECIMAL(18,4), advanceamt DECIMAL(18,4), advancereqd VARCHAR(500), revisedno INT NOT NULL DEFAULT 0);
CREATE TABLE quotepidetail (
  id INT AUTO_INCREMENT PRIMARY KEY, piid INT, itemid INT, billingdescription VARCHAR(500), uom VARCHAR(500), gstid INT, igstrate DECIMAL(18,4),
  sgstrate DECIMAL(18,4), cgstrate DECIMAL(18,4), cessrate DECIMAL(18,4), basicamount DECIMAL(18,4), mrp DECIMAL(18,4), rate DECIMAL(18,4),
  netrate DECIMAL(18,4), orderedquantity DECIMAL(18,4), itemdiscpercent DECIMAL(18,4), itemdiscamt DECIMAL(18,4), netamt DECIMAL(18,4),
  igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), cessamt DECIMAL(18,4), totalamt DECIMAL(18,4), remarks VARCHAR(500),
  focqty DECIMAL(18,4), hsnid INT);
CREATE TABLE quotepilevies (
  id INT AUTO_INCREMENT PRIMARY KEY, piid INT, levyid INT, quantity DECIMAL(18,4), rate DECIMAL(18,4), uom VARCHAR(500), uomid INT,
  amount DECIMAL(18,4), hsncode VARCHAR(500), gstid INT, igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), igstrate DECIMAL(18,4),
  cgstrate DECIMAL(18,4), sgstrate DECIMAL(18,4));
CREATE TABLE quotepipaymentterm (
  id INT AUTO_INCREMENT PRIMARY KEY, piid INT, srno INT, paymenttermid INT, paymentterm VARCHAR(500), createdby INT, createdon DATE,
  percent DECIMAL(18,4), amount DECIMAL(18,4));
CREATE TABLE quotepiterms (
  id INT AUTO_INCREMENT PRIMARY KEY, piid INT, srno INT, termsandconditionsid INT, termsandcondition VARCHAR(500), createdby INT, createdon DATE);
CREATE TABLE quotepi_rev LIKE quotepi;
ALTER TABLE quotepi_rev MODIFY id INT NOT NULL, DROP PRIMARY KEY;
CREATE TABLE quotepidetail_rev LIKE quotepidetail;
ALTER TABLE quotepidetail_rev MODIFY id INT NOT NULL, DROP PRIMARY KEY, ADD COLUMN revisedno INT;
-- customer rating and sales forecast
CREATE TABLE customerrating (
  id INT AUTO_INCREMENT PRIMARY KEY, customerid INT, rating INT, remarks VARCHAR(500), monthlyproduction DECIMAL(18,4), shiptoid INT,
  eqpttype VARCHAR(500), pyttypeid INT, transportid INT, businesssegmentid INT, procuringfrom VARCHAR(500), deliverytypeid INT, itemsreqid INT,
  make VARCHAR(500), model VARCHAR(500), coid INT, boid INT, fyid INT, isactive INT, createdby INT, createdon DATE, modifiedby INT, modifiedon DATE,
  followup INT, nextfollowupon DATE);
CREATE TABLE saleforecast (
  id INT AUTO_INCREMENT PRIMARY KEY, mktexec INT, enqtypeid INT, fromdate DATE, todate DATE, coid INT, boid INT, fyid INT, isactive INT,
  createdby INT, createdon DATE, modifiedby INT, modifiedon DATE);
CREATE TABLE saleforecastdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, saleforcastid INT, customertype VARCHAR(500), customerid INT, itemid INT, qty DECIMAL(18,4), amt DECIMAL(18,4),
  expecteddate DATE, isactive INT, achievedamt DECIMAL(18,4), remarks VARCHAR(500));

-- no job saves these look-ups: seeded
INSERT INTO enqstatus (id, name, colorcode, hovercolor) VALUES (1, 'Open', '#36A2EB', '#5AB4F0'), (2, 'Quoted', '#4BC0C0', '#6FD0D0'),
  (3, 'On hold', '#FFCE56', '#FFD878'), (4, 'Rejected', '#FF6384', '#FF8AA3'), (5, 'Forwarded', '#9966FF', '#B08AFF'), (6, 'Ordered', '#2E7D32', '#4CAF50');
INSERT INTO mktgmaster (type, name) VALUES ('source', 'Phone'), ('source', 'E-mail'), ('source', 'Visit'), ('enqtype', 'Domestic'),
  ('enqtype', 'Export'), ('enqtype', 'Tender'), ('size', 'Small'), ('size', 'Medium'), ('size', 'Large'), ('stage', 'New'), ('stage', 'Negotiation'),
  ('rejection', 'Price'), ('rejection', 'Delivery'), ('rejection', 'Specification');
INSERT INTO marketingterms (name, type, coid, boid) VALUES ('Prices are ex-works.', 1, 1, 1), ('Delivery within 4 weeks of the order.', 1, 1, 1),
  ('50% advance with the order, balance before dispatch.', 2, 1, 1);

DELIMITER //

-- The enquiry screen's look-ups: sources, types, sizes, stages, statuses, rejection reasons, customers and prospects, items,
-- marketing executives (users), business segments, dealers, departments.
CREATE PROCEDURE pr_commonapienq(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'source' ORDER BY m.id;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'enqtype' ORDER BY m.id;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'size' ORDER BY m.id;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'stage' ORDER BY m.id;
  SELECT s.id, s.name FROM enqstatus s ORDER BY s.id;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'rejection' ORDER BY m.id;
  SELECT p.id, p.name, p.partytype, p.address1, p.address2, p.city, p.state, p.pin, p.gstin, p.mobile_number, p.email FROM db_masters.party p
   WHERE p.partytype IN ('C', 'P') AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT i.id, i.itemcode, i.itemname, i.hsncode, i.gstid, i.mrp FROM db_mm.itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT b.id, b.name FROM db_masters.businesssegment b WHERE b.isactive = 1 ORDER BY b.id;
  SELECT p.id, p.name FROM db_masters.party p WHERE p.isdealer = 1 AND p.isactive = 1 ORDER BY p.name;
END //

-- statementtype Insert adds an enquiry (a blank enqno takes the next number) with its items and business segments; Update replaces them.
-- Answers id, enqno and message; id 0 when the customer is missing, the number is taken or the enquiry is unknown.
CREATE PROCEDURE pr_saveenquiry(statementtype VARCHAR(20), enqheader LONGTEXT, enqdetail LONGTEXT, enqbseg LONGTEXT, userid INT, coid INT, boid INT, fyid INT,
                                documentid BIGINT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(50); DECLARE v_cust VARCHAR(300); DECLARE v_coid INT;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.enqno), ''), IFNULL(NULLIF(j.customerid, ''), NULLIF(TRIM(j.customername), '')), IFNULL(NULLIF(j.coid, ''), coid)
    INTO v_id, v_no, v_cust, v_coid
    FROM JSON_TABLE(enqheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', enqno VARCHAR(50) PATH '$.enqno', customerid VARCHAR(20) PATH '$.customerid',
                                            customername VARCHAR(300) PATH '$.customername', coid VARCHAR(20) PATH '$.coid')) j LIMIT 1;
  IF statementtype = 'Insert' AND v_no IS NULL THEN
    SELECT CONCAT('ENQ/', COUNT(*) + 1) INTO v_no FROM enqheader h WHERE h.coid <=> v_coid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS enqno, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF v_cust IS NULL THEN
    SELECT 0 AS id, v_no AS enqno, 'Customer is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM enqheader h WHERE h.id = v_id) THEN
    SELECT 0 AS id, v_no AS enqno, 'Enquiry not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM enqheader h WHERE h.enqno = v_no AND h.coid <=> v_coid AND h.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS enqno, 'Enquiry number already exists' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      DELETE h FROM enqheader h WHERE h.id = v_id;
      DELETE d FROM enqdetail d WHERE d.enqid = v_id;
      DELETE b FROM enqbseg b WHERE b.enqid = v_id;
    ELSE
      SET v_id = NULL;
    END IF;
    INSERT INTO enqheader (id, enqno, enqdate, enqsourceid, enqType, custtype, marketexecutive, fwdmarketexcecutive, businesssegment, enqstage, buisnesssizeid,
      custinteractiondoneby, custinteractiondoneon, custinteractionremarks, customerid, customername, customeraddr1, customeraddr2, city, state, pin,
      contactname, contactphone, contactdesignation, contactdept, contactemail, quoteid, quoteNo, quotedate, userid, enqstatus, enqstatusremarks,
      IsEnqFwd, coid, boid, fyid, createdby, createdon, modifiedby, modifiedon, lastfollowupdate, nextfollowupdate, IsTender, tender_openingon,
      tender_publishon, tender_dueon, enqrefremarks, splattn, splremarks, tenderfee, emdamt, BGamt, BGper, iscustomermeetingdone, ishold, holddate,
      holdremark, rejectionid, rejectionremark, intimationto, dealerid, deptid, country, customerphonenumber)
      SELECT v_id, v_no, IFNULL(db_general.fn_todate(j.enqdate), CURDATE()), NULLIF(j.enqsourceid, ''), NULLIF(j.enqType, ''), j.custtype,
             NULLIF(j.marketexecutive, ''), NULLIF(j.fwdmarketexcecutive, ''), NULLIF(j.businesssegment, ''), NULLIF(j.enqstage, ''),
             NULLIF(j.buisnesssizeid, ''), NULLIF(j.custinteractiondoneby, ''), db_general.fn_todate(j.custinteractiondoneon),
             j.custinteractionremarks, NULLIF(j.customerid, ''), j.customername, j.customeraddr1, j.customeraddr2, NULLIF(j.city, ''),
             NULLIF(j.state, ''), j.pin, j.contactname, j.contactphone, j.contactdesignation, j.contactdept, j.contactemail, NULLIF(j.quoteid, ''),
             j.quoteNo, db_general.fn_todate(j.quotedate), IFNULL(NULLIF(j.userid, ''), userid), IFNULL(NULLIF(j.enqstatus, ''), 1),
             j.enqstatusremarks, IFNULL(j.IsEnqFwd, '') IN ('1', 'true', 'True'), v_coid, IFNULL(NULLIF(j.boid, ''), boid),
             IFNULL(NULLIF(j.fyid, ''), fyid), IFNULL(NULLIF(j.createdby, ''), userid), IFNULL(db_general.fn_todate(j.createdon), NOW()),
             NULLIF(j.modifiedby, ''), db_general.fn_todate(j.modifiedon), db_general.fn_todate(j.lastfollowupdate),
             db_general.fn_todate(j.nextfollowupdate), IFNULL(j.IsTender, '') IN ('1', 'true', 'True'), db_general.fn_todate(j.tender_openingon),
             db_general.fn_todate(j.tender_publishon), db_general.fn_todate(j.tender_dueon), j.enqrefremarks, j.splattn, j.splremarks,
             NULLIF(j.tenderfee, ''), NULLIF(j.emdamt, ''), NULLIF(j.BGamt, ''), NULLIF(j.BGper, ''),
             IFNULL(j.iscustomermeetingdone, '') IN ('1', 'true', 'True'), IFNULL(j.ishold, '') IN ('1', 'true', 'True'),
             db_general.fn_todate(j.holddate), j.holdremark, NULLIF(j.rejectionid, ''), j.rejectionremark, NULLIF(j.intimationto, ''),
             NULLIF(j.dealerid, ''), NULLIF(j.deptid, ''), NULLIF(j.country, ''), j.customerphonenumber
        FROM JSON_TABLE(enqheader, '$[*]' COLUMNS(
             id VARCHAR(40) PATH '$.id', enqno VARCHAR(1000) PATH '$.enqno', enqdate VARCHAR(40) PATH '$.enqdate',
             enqsourceid VARCHAR(40) PATH '$.enqsourceid', enqType VARCHAR(40) PATH '$.enqType', custtype VARCHAR(1000) PATH '$.custtype',
             marketexecutive VARCHAR(40) PATH '$.marketexecutive', fwdmarketexcecutive VARCHAR(40) PATH '$.fwdmarketexcecutive',
             businesssegment VARCHAR(40) PATH '$.businesssegment', enqstage VARCHAR(40) PATH '$.enqstage',
             buisnesssizeid VARCHAR(40) PATH '$.buisnesssizeid', custinteractiondoneby VARCHAR(40) PATH '$.custinteractiondoneby',
             custinteractiondoneon VARCHAR(40) PATH '$.custinteractiondoneon', custinteractionremarks VARCHAR(1000) PATH '$.custinteractionremarks',
             customerid VARCHAR(40) PATH '$.customerid', customername VARCHAR(1000) PATH '$.customername',
             customeraddr1 VARCHAR(1000) PATH '$.customeraddr1', customeraddr2 VARCHAR(1000) PATH '$.customeraddr2', city VARCHAR(40) PATH '$.city',
             state VARCHAR(40) PATH '$.state', pin VARCHAR(1000) PATH '$.pin', contactname VARCHAR(1000) PATH '$.contactname',
             contactphone VARCHAR(1000) PATH '$.contactphone', contactdesignation VARCHAR(1000) PATH '$.contactdesignation',
             contactdept VARCHAR(1000) PATH '$.contactdept', contactemail VARCHAR(1000) PATH '$.contactemail', quoteid VARCHAR(40) PATH '$.quoteid',
             quoteNo VARCHAR(1000) PATH '$.quoteNo', quotedate VARCHAR(40) PATH '$.quotedate', userid VARCHAR(40) PATH '$.userid',
             enqstatus VARCHAR(40) PATH '$.enqstatus', enqstatusremarks VARCHAR(1000) PATH '$.enqstatusremarks',
             IsEnqFwd VARCHAR(40) PATH '$.IsEnqFwd', coid VARCHAR(40) PATH '$.coid', boid VARCHAR(40) PATH '$.boid', fyid VARCHAR(40) PATH '$.fyid',
             createdby VARCHAR(40) PATH '$.createdby', createdon VARCHAR(40) PATH '$.createdon', modifiedby VARCHAR(40) PATH '$.modifiedby',
             modifiedon VARCHAR(40) PATH '$.modifiedon', lastfollowupdate VARCHAR(40) PATH '$.lastfollowupdate',
             nextfollowupdate VARCHAR(40) PATH '$.nextfollowupdate', IsTender VARCHAR(40) PATH '$.IsTender',
             tender_openingon VARCHAR(40) PATH '$.tender_openingon', tender_publishon VARCHAR(40) PATH '$.tender_publishon',
             tender_dueon VARCHAR(40) PATH '$.tender_dueon', enqrefremarks VARCHAR(1000) PATH '$.enqrefremarks',
             splattn VARCHAR(1000) PATH '$.splattn', splremarks VARCHAR(1000) PATH '$.splremarks', tenderfee VARCHAR(40) PATH '$.tenderfee',
             emdamt VARCHAR(40) PATH '$.emdamt', BGamt VARCHAR(40) PATH '$.BGamt', BGper VARCHAR(40) PATH '$.BGper',
             iscustomermeetingdone VARCHAR(40) PATH '$.iscustomermeetingdone', ishold VARCHAR(40) PATH '$.ishold',
             holddate VARCHAR(40) PATH '$.holddate', holdremark VARCHAR(1000) PATH '$.holdremark', rejectionid VARCHAR(40) PATH '$.rejectionid',
             rejectionremark VARCHAR(1000) PATH '$.rejectionremark', intimationto VARCHAR(40) PATH '$.intimationto',
             dealerid VARCHAR(40) PATH '$.dealerid', deptid VARCHAR(40) PATH '$.deptid', country VARCHAR(40) PATH '$.country',
             customerphonenumber VARCHAR(1000) PATH '$.customerphonenumber')) j LIMIT 1;
    SET v_id = IFNULL(v_id, LAST_INSERT_ID());
    INSERT INTO enqdetail (enqid, itemid, itemtype, qtyreqd, deliveryindays, itemremarks, buisnesssegment, coid, boid, fyid, lastfollowupdate, nextfollowupdate, uom)
      SELECT v_id, NULLIF(j.itemid, ''), NULLIF(j.itemtype, ''), NULLIF(j.qtyreqd, ''), NULLIF(j.deliveryindays, ''), j.itemremarks,
             NULLIF(j.buisnesssegment, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), db_general.fn_todate(j.lastfollowupdate),
             db_general.fn_todate(j.nextfollowupdate), NULLIF(j.uom, '')
        FROM JSON_TABLE(IFNULL(enqdetail, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(40) PATH '$.itemid', itemtype VARCHAR(40) PATH '$.itemtype', qtyreqd VARCHAR(40) PATH '$.qtyreqd',
             deliveryindays VARCHAR(40) PATH '$.deliveryindays', itemremarks VARCHAR(1000) PATH '$.itemremarks',
             buisnesssegment VARCHAR(40) PATH '$.buisnesssegment', coid VARCHAR(40) PATH '$.coid', boid VARCHAR(40) PATH '$.boid',
             fyid VARCHAR(40) PATH '$.fyid', lastfollowupdate VARCHAR(40) PATH '$.lastfollowupdate',
             nextfollowupdate VARCHAR(40) PATH '$.nextfollowupdate', uom VARCHAR(1000) PATH '$.uom')) j;
    INSERT INTO enqbseg (enqid, segmentid, parentid, value)
      SELECT v_id, NULLIF(j.id, ''), NULLIF(j.parentid, ''), j.value
        FROM JSON_TABLE(IFNULL(enqbseg, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', parentid VARCHAR(20) PATH '$.parentid', value VARCHAR(200) PATH '$.value')) j;
    SELECT v_id AS id, v_no AS enqno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- An enquiry: its header (with customer and status names), its items, its business segments, its follow-ups.
CREATE PROCEDURE pr_getenquirydata(coid INT, boid INT, enqid INT)
BEGIN
  SELECT h.*, IFNULL(p.name, h.customername) AS custname, s.name AS statusname FROM enqheader h
    LEFT JOIN db_masters.party p ON p.id = h.customerid LEFT JOIN enqstatus s ON s.id = h.enqstatus WHERE h.id = enqid;
  SELECT d.*, i.itemcode, i.itemname FROM enqdetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.enqid = enqid ORDER BY d.id;
  SELECT b.segmentid AS id, b.parentid, b.value FROM enqbseg b WHERE b.enqid = enqid ORDER BY b.id;
  SELECT f.* FROM enqfollowup f WHERE f.enqid = enqid ORDER BY f.id DESC;
END //

-- The enquiry statuses with how many enquiries of the company (of the user when given) stand in each.
CREATE PROCEDURE pr_getenqstatus(coid INT, boid INT, userid INT)
BEGIN
  SELECT s.id, s.name, s.colorcode, (SELECT COUNT(*) FROM enqheader h WHERE h.enqstatus = s.id AND h.coid <=> coid
                                      AND (IFNULL(userid, 0) = 0 OR h.userid = userid OR h.marketexecutive = userid)) AS enqcount
    FROM enqstatus s ORDER BY s.id;
END //

-- The actions an enquiry screen offers (pr_saveenqactions' statement types).
CREATE PROCEDURE pr_getenquiryactions(coid INT, boid INT)
BEGIN
  SELECT 'Hold' AS id, 'Hold' AS name UNION ALL SELECT 'Reject', 'Reject' UNION ALL SELECT 'Dealer', 'Forward to dealer'
  UNION ALL SELECT 'Dept', 'Forward to department' UNION ALL SELECT 'Intimation', 'Intimate' UNION ALL SELECT 'Status', 'Change status';
END //

-- The enquiries whose contact or customer phone is phone, or whose contact e-mail is email.
CREATE PROCEDURE pr_getenqphoneoremailwise(coid INT, boid INT, fyid INT, phone VARCHAR(50), email VARCHAR(200))
BEGIN
  SELECT h.id AS enqid, h.enqno, h.enqdate, IFNULL(p.name, h.customername) AS custname, h.contactname, h.contactphone, h.contactemail,
         h.customerphonenumber, h.enqstatus, s.name AS statusname
    FROM enqheader h LEFT JOIN db_masters.party p ON p.id = h.customerid LEFT JOIN enqstatus s ON s.id = h.enqstatus
   WHERE h.coid <=> coid AND ((IFNULL(phone, '') <> '' AND (h.contactphone = phone OR h.customerphonenumber = phone))
                              OR (IFNULL(email, '') <> '' AND h.contactemail = email))
   ORDER BY h.id DESC;
END //

-- The state of an enquiry for its action buttons: status, hold, rejection, forwards and its quotation.
CREATE PROCEDURE pr_checkenquiryactions(coid INT, boid INT, userid INT, fyid INT, enqid INT)
BEGIN
  SELECT h.id AS enqid, h.enqno, h.enqstatus, s.name AS statusname, IFNULL(h.ishold, 0) AS ishold, h.holddate, h.holdremark, h.rejectionid,
         h.rejectionremark, h.dealerids, h.deptids, h.intimationids, h.quoteid, h.quoteNo,
         (h.quoteid IS NULL AND IFNULL(h.enqstatus, 1) NOT IN (4, 6)) AS canconvert
    FROM enqheader h LEFT JOIN enqstatus s ON s.id = h.enqstatus WHERE h.id = enqid;
END //

-- The enquiry actions: statementtype Hold (holddate, holdremarks), Reject (rejectid, rejectionremarks), Dealer (dealerids),
-- Dept (deptids), Intimation (intimationto), Status (status). Answers id and message; id 0 for an unknown enquiry or action.
CREATE PROCEDURE pr_saveenqactions(statementtype VARCHAR(20), coid INT, boid INT, userid INT, fyid INT, enqid BIGINT, rejectionremarks VARCHAR(500),
                                   rejectid INT, dealerids VARCHAR(500), deptids VARCHAR(500), intimationto VARCHAR(500), status INT,
                                   holddate DATE, holdremarks VARCHAR(500))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM enqheader h WHERE h.id = enqid) THEN
    SELECT 0 AS id, 'Enquiry not found' AS message;
  ELSEIF statementtype = 'Hold' THEN
    UPDATE enqheader h SET h.ishold = 1, h.holddate = IFNULL(holddate, CURDATE()), h.holdremark = holdremarks, h.enqstatus = 3,
           h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = enqid;
    SELECT enqid AS id, 'Enquiry put on hold' AS message;
  ELSEIF statementtype = 'Reject' THEN
    UPDATE enqheader h SET h.rejectionid = rejectid, h.rejectionremark = rejectionremarks, h.enqstatus = 4, h.modifiedby = userid, h.modifiedon = NOW()
     WHERE h.id = enqid;
    SELECT enqid AS id, 'Enquiry rejected' AS message;
  ELSEIF statementtype = 'Dealer' THEN
    UPDATE enqheader h SET h.dealerids = dealerids, h.dealerid = NULLIF(SUBSTRING_INDEX(dealerids, ',', 1), ''), h.IsEnqFwd = 1, h.enqstatus = 5,
           h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = enqid;
    SELECT enqid AS id, 'Enquiry forwarded to dealer' AS message;
  ELSEIF statementtype = 'Dept' THEN
    UPDATE enqheader h SET h.deptids = deptids, h.deptid = NULLIF(SUBSTRING_INDEX(deptids, ',', 1), ''), h.IsEnqFwd = 1, h.enqstatus = 5,
           h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = enqid;
    SELECT enqid AS id, 'Enquiry forwarded to department' AS message;
  ELSEIF statementtype = 'Intimation' THEN
    UPDATE enqheader h SET h.intimationids = intimationto, h.intimationto = NULLIF(SUBSTRING_INDEX(intimationto, ',', 1), ''),
           h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = enqid;
    SELECT enqid AS id, 'Intimation saved' AS message;
  ELSEIF statementtype = 'Status' AND NOT EXISTS (SELECT 1 FROM enqstatus s WHERE s.id = status) THEN
    SELECT 0 AS id, 'Status not found' AS message;
  ELSEIF statementtype = 'Status' THEN
    UPDATE enqheader h SET h.enqstatus = status, h.ishold = IF(status = 3, 1, 0), h.modifiedby = userid, h.modifiedon = NOW() WHERE h.id = enqid;
    SELECT enqid AS id, 'Status changed' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown action ', IFNULL(statementtype, '')) AS message;
  END IF;
END //

CREATE PROCEDURE pr_saveholdreason(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT, holdremarks VARCHAR(500), holddate DATE)
BEGIN
  CALL pr_saveenqactions('Hold', coid, boid, userid, fyid, enqid, NULL, NULL, NULL, NULL, NULL, NULL, holddate, holdremarks);
END //

CREATE PROCEDURE pr_saverejectreason(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT, rejectionid INT, reject_remark VARCHAR(500))
BEGIN
  CALL pr_saveenqactions('Reject', coid, boid, userid, fyid, enqid, reject_remark, rejectionid, NULL, NULL, NULL, NULL, NULL, NULL);
END //

CREATE PROCEDURE pr_savefwdtodealer(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT, dealerids VARCHAR(500))
BEGIN
  CALL pr_saveenqactions('Dealer', coid, boid, userid, fyid, enqid, NULL, NULL, dealerids, NULL, NULL, NULL, NULL, NULL);
END //

CREATE PROCEDURE pr_savefwdtodept(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT, deptids VARCHAR(500))
BEGIN
  CALL pr_saveenqactions('Dept', coid, boid, userid, fyid, enqid, NULL, NULL, NULL, deptids, NULL, NULL, NULL, NULL);
END //

CREATE PROCEDURE pr_saveIntimationto(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT, intimationto VARCHAR(500))
BEGIN
  CALL pr_saveenqactions('Intimation', coid, boid, userid, fyid, enqid, NULL, NULL, NULL, NULL, intimationto, NULL, NULL, NULL);
END //

CREATE PROCEDURE pr_changestatus(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT, status VARCHAR(20))
BEGIN
  CALL pr_saveenqactions('Status', coid, boid, userid, fyid, enqid, NULL, NULL, NULL, NULL, NULL, NULLIF(status, ''), NULL, NULL);
END //

-- A page of an enquiry's follow-ups (remarks LIKE search), newest first, then the count.
CREATE PROCEDURE pr_getenqfollowuplist(PageNumber INT, Pagesize INT, coid INT, boid INT, enqid BIGINT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS f.id, f.enqid, h.enqno, f.remarks, f.nextfollowupdate, f.escalateto, f.cdate, f.ctime, f.userid, u.name AS username, f.createdon
    FROM enqfollowup f JOIN enqheader h ON h.id = f.enqid LEFT JOIN db_general.users u ON u.id = f.userid
   WHERE (enqid IS NULL OR f.enqid = enqid) AND (IFNULL(coid, 0) = 0 OR f.coid = coid)
     AND (IFNULL(search, '') = '' OR f.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY f.id DESC LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A follow-up of the enquiry of enqheader: the remarks, the next date (also set on the enquiry) and whom it escalates to.
CREATE PROCEDURE pr_saveenqfollowup(statementtype VARCHAR(20), enqheader LONGTEXT, userid INT, coid INT, boid INT, fyid INT, remarks VARCHAR(1000),
                                    nextfollowupdate VARCHAR(30), escalateto BIGINT, cdate VARCHAR(30), ctime VARCHAR(30))
BEGIN
  DECLARE v_enq INT;
  SELECT NULLIF(j.id, '') INTO v_enq FROM JSON_TABLE(enqheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id')) j LIMIT 1;
  IF NOT EXISTS (SELECT 1 FROM enqheader h WHERE h.id = v_enq) THEN
    SELECT 0 AS id, 'Enquiry not found' AS message;
  ELSEIF IFNULL(remarks, '') = '' THEN
    SELECT 0 AS id, 'Remarks are required' AS message;
  ELSE
    INSERT INTO enqfollowup (enqid, remarks, nextfollowupdate, escalateto, cdate, ctime, userid, coid, boid, fyid)
      VALUES (v_enq, remarks, db_general.fn_todate(nextfollowupdate), escalateto, cdate, ctime, userid, coid, boid, fyid);
    UPDATE enqheader h SET h.lastfollowupdate = IFNULL(db_general.fn_todate(cdate), CURDATE()),
           h.nextfollowupdate = IFNULL(db_general.fn_todate(nextfollowupdate), h.nextfollowupdate) WHERE h.id = v_enq;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
END //

-- Enquiry-type rights: users (or roles) with the enquiry types they may use.
CREATE PROCEDURE pr_commonapienquirycategoryrights(coid INT, boid INT)
BEGIN
  SELECT u.id, u.name, u.username FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'enqtype' ORDER BY m.id;
  SELECT r.id, r.refid AS userid, r.categoryid, m.name AS categoryname FROM enqcategoryrights r LEFT JOIN mktgmaster m ON m.id = r.categoryid
   WHERE r.type = 'U' AND r.coid <=> coid ORDER BY r.refid, r.categoryid;
END //

CREATE PROCEDURE pr_enquirycategory_rolerights(coid INT, boid INT)
BEGIN
  SELECT ro.id, ro.name FROM db_general.roles ro ORDER BY ro.name;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'enqtype' ORDER BY m.id;
  SELECT r.id, r.refid AS roleid, r.categoryid, m.name AS categoryname FROM enqcategoryrights r LEFT JOIN mktgmaster m ON m.id = r.categoryid
   WHERE r.type = 'R' AND r.coid <=> coid ORDER BY r.refid, r.categoryid;
END //

-- The enquiry types of user refid become the rows of rights_tvp (categoryid); userid is who saves.
CREATE PROCEDURE pr_saveenquirycategoryrights(coid INT, boid INT, userid INT, rights_tvp LONGTEXT, refid INT)
BEGIN
  IF IFNULL(refid, 0) = 0 THEN
    SELECT 0 AS id, 'User is required' AS message;
  ELSE
    DELETE r FROM enqcategoryrights r WHERE r.type = 'U' AND r.refid = refid AND r.coid <=> coid;
    INSERT INTO enqcategoryrights (type, refid, categoryid, coid, boid, createdby)
      SELECT 'U', refid, j.categoryid, coid, boid, userid FROM JSON_TABLE(IFNULL(rights_tvp, '[]'), '$[*]' COLUMNS(categoryid INT PATH '$.categoryid')) j
       WHERE j.categoryid IS NOT NULL;
    SELECT refid AS id, 'Saved successfully' AS message;
  END IF;
END //

CREATE PROCEDURE pr_saveenquirycategory_rolerights(coid INT, boid INT, userid INT, rights_tvp LONGTEXT, refid INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM db_general.roles ro WHERE ro.id = refid) THEN
    SELECT 0 AS id, 'Role not found' AS message;
  ELSE
    DELETE r FROM enqcategoryrights r WHERE r.type = 'R' AND r.refid = refid AND r.coid <=> coid;
    INSERT INTO enqcategoryrights (type, refid, categoryid, coid, boid, createdby)
      SELECT 'R', refid, j.categoryid, coid, boid, userid FROM JSON_TABLE(IFNULL(rights_tvp, '[]'), '$[*]' COLUMNS(categoryid INT PATH '$.categoryid')) j
       WHERE j.categoryid IS NOT NULL;
    SELECT refid AS id, 'Saved successfully' AS message;
  END IF;
END //

-- The quotation screen's look-ups: customers and prospects, items, marketing executives, payment terms, terms and conditions,
-- business segments, currencies, GST rates, enquiries not yet quoted.
CREATE PROCEDURE pr_commonapiquote(coid INT, boid INT, fyid INT, userid INT, token VARCHAR(4000))
BEGIN
  SELECT p.id, p.name, p.partytype, p.address1, p.address2, p.city, p.state, p.pin, p.gstin, p.mobile_number, p.email FROM db_masters.party p
   WHERE p.partytype IN ('C', 'P') AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT i.id, i.itemcode, i.itemname, i.billingdescription, i.hsncode, i.gstid, i.mrp, i.packing FROM db_mm.itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT t.id, t.name, t.description FROM db_masters.paymentterm t WHERE t.isactive = 1 ORDER BY t.id;
  SELECT t.id, t.name, t.type FROM marketingterms t WHERE t.isactive = 1 AND t.coid <=> coid ORDER BY t.id;
  SELECT b.id, b.name FROM db_masters.businesssegment b WHERE b.isactive = 1 ORDER BY b.id;
  SELECT c.id, c.name, c.code FROM db_masters.currency c ORDER BY c.id;
  SELECT g.* FROM db_mm.gstmaster g;
  SELECT h.id, h.enqno, h.enqdate, IFNULL(p.name, h.customername) AS custname FROM enqheader h LEFT JOIN db_masters.party p ON p.id = h.customerid
   WHERE h.quoteid IS NULL AND h.coid <=> coid AND IFNULL(h.enqstatus, 1) NOT IN (4, 6) ORDER BY h.id DESC;
END //

-- A page of the quotations (customer, number or enquiry number LIKE search; searchtype quoteno/customer/enqno narrows it; status,
-- user, offer user, zone and region when given), then the count.
CREATE PROCEDURE pr_getQuotationlist(PageNumber INT, Pagesize INT, coid INT, boid INT, menuid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                     userid INT, quotestatus VARCHAR(50), zoneid INT, regionid INT, searchtype VARCHAR(50), enqno VARCHAR(50), offeruserid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS q.id AS quoteid, q.quoteno, q.quotedate, q.enqid, q.enqNo, q.customerid, IFNULL(p.name, q.customername) AS custname,
         q.marketexecutive, u.name AS marketexecutivename, q.basicamt, q.netamt, q.orderamt, q.orderstatus, q.revisedno, q.issubmit, q.remarks
    FROM quoteheader q LEFT JOIN db_masters.party p ON p.id = q.customerid LEFT JOIN db_general.users u ON u.id = q.marketexecutive
   WHERE q.coid <=> coid AND (IFNULL(boid, 0) = 0 OR q.boid = boid)
     AND (IFNULL(search, '') = '' OR (IFNULL(searchtype, '') IN ('', 'quoteno') AND q.quoteno LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'customer') AND IFNULL(p.name, q.customername) LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'enqno') AND q.enqNo LIKE CONCAT('%', search, '%')))
     AND (IFNULL(enqno, '') = '' OR q.enqNo LIKE CONCAT('%', enqno, '%'))
     AND (IFNULL(quotestatus, '') = '' OR q.orderstatus = quotestatus)
     AND (IFNULL(userid, 0) = 0 OR q.userid = userid OR q.createdby = userid OR q.marketexecutive = userid)
     AND (IFNULL(offeruserid, 0) = 0 OR q.marketexecutive = offeruserid)
     AND (IFNULL(zoneid, 0) = 0 OR p.zone = zoneid) AND (IFNULL(regionid, 0) = 0 OR p.region = regionid)
   ORDER BY IF(sortorder = 'asc', IF(sort = 'quoteno', q.quoteno, IF(sort = 'custname', IFNULL(p.name, q.customername), LPAD(q.id, 10, '0'))), NULL),
            IF(IFNULL(sortorder, '') <> 'asc', IF(sort = 'quoteno', q.quoteno, IF(sort = 'custname', IFNULL(p.name, q.customername), LPAD(q.id, 10, '0'))), NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Quotations waiting for approval (passtype 'P': submitted) or approved ones (any other passtype), then the count.
CREATE PROCEDURE pr_getQuotationconfirmedpendinglist(PageNumber INT, Pagesize INT, coid INT, boid INT, fyid INT, menuid INT, requestedid INT, passtype CHAR(1),
    offertype CHAR(1), sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), userid INT, quotestatus VARCHAR(50), zoneid INT, regionid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS q.id AS quoteid, q.quoteno, q.quotedate, q.enqNo, q.customerid, IFNULL(p.name, q.customername) AS custname, q.netamt,
         q.orderamt, q.orderstatus
    FROM quoteheader q LEFT JOIN db_masters.party p ON p.id = q.customerid
   WHERE q.coid <=> coid AND q.orderstatus = IF(passtype = 'P', 'Submitted', 'Approved')
     AND (IFNULL(search, '') = '' OR q.quoteno LIKE CONCAT('%', search, '%') OR IFNULL(p.name, q.customername) LIKE CONCAT('%', search, '%'))
     AND (IFNULL(zoneid, 0) = 0 OR p.zone = zoneid) AND (IFNULL(regionid, 0) = 0 OR p.region = regionid)
   ORDER BY q.id DESC LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A quotation: header, lines, business segments, payment terms, terms and conditions, documents, installation, images, levies, uploads.
CREATE PROCEDURE pr_getquotationdata(coid INT, boid INT, quoteid INT)
BEGIN
  SELECT q.*, IFNULL(p.name, q.customername) AS custname FROM quoteheader q LEFT JOIN db_masters.party p ON p.id = q.customerid WHERE q.id = quoteid;
  SELECT d.*, i.itemcode, i.itemname FROM quotedetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.quoteid = quoteid ORDER BY d.id;
  SELECT b.segmentid AS id, b.parentid, b.value FROM quotebseg b WHERE b.quoteid = quoteid ORDER BY b.id;
  SELECT t.* FROM quotepaymentterm t WHERE t.Quoteid = quoteid ORDER BY t.id;
  SELECT t.* FROM quoteterms t WHERE t.quoteid = quoteid ORDER BY t.id;
  SELECT t.* FROM quotedocuments t WHERE t.quoteid = quoteid ORDER BY t.id;
  SELECT t.* FROM quoteinstallation t WHERE t.quoteid = quoteid ORDER BY t.id;
  SELECT t.* FROM quoteimages t WHERE t.quoteid = quoteid ORDER BY t.id;
  SELECT t.* FROM quotelevies t WHERE t.quoteid = quoteid ORDER BY t.id;
  SELECT f.* FROM quoteuploads f WHERE f.quoteid = quoteid ORDER BY f.id;
END //

-- The revisions of a quotation (revisedno, date), then the header and lines of revision revisedno.
CREATE PROCEDURE pr_getreviseddata(coid INT, boid INT, revisedno INT, quoteid INT)
BEGIN
  SELECT r.revisedno, r.quoteno, r.quotedate, r.netamt, r.orderamt FROM quoteheader_rev r WHERE r.id = quoteid ORDER BY r.revisedno;
  SELECT r.* FROM quoteheader_rev r WHERE r.id = quoteid AND r.revisedno = revisedno;
  SELECT d.*, i.itemname FROM quotedetail_rev d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.quoteid = quoteid AND d.revisedno = revisedno ORDER BY d.id;
END //

-- statementtype Insert adds a quotation (a blank quoteno takes the next number) with all its arrays; Update keeps the
-- quotation as it was as a revision, then replaces it. A quotation of an enquiry marks the enquiry Quoted.
-- Answers id, quoteno and message; id 0 when the customer is missing, the number is taken or the quotation is unknown.
CREATE PROCEDURE pr_savequotation(statementtype VARCHAR(20), userid INT, Quoteheader LONGTEXT, Quotedetail LONGTEXT, Quotebseg LONGTEXT,
    Quotepaymentterm LONGTEXT, Quotetermsandcondition LONGTEXT, Quotedocumentsrequired LONGTEXT, QuoteInstallationInfo LONGTEXT, QuoteImageInfo LONGTEXT,
    coid INT, boid INT, fyid INT, Quotelevies LONGTEXT, documentid BIGINT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(100); DECLARE v_cust VARCHAR(300); DECLARE v_coid INT; DECLARE v_rev INT DEFAULT 0;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.quoteno), ''), IFNULL(NULLIF(j.customerid, ''), NULLIF(TRIM(j.customername), '')), IFNULL(NULLIF(j.coid, ''), coid)
    INTO v_id, v_no, v_cust, v_coid
    FROM JSON_TABLE(Quoteheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', quoteno VARCHAR(100) PATH '$.quoteno', customerid VARCHAR(20) PATH '$.customerid',
                                              customername VARCHAR(300) PATH '$.customername', coid VARCHAR(20) PATH '$.coid')) j LIMIT 1;
  IF statementtype = 'Insert' AND v_no IS NULL THEN
    SELECT CONCAT('QT/', COUNT(*) + 1) INTO v_no FROM quoteheader q WHERE q.coid <=> v_coid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS quoteno, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF v_cust IS NULL THEN
    SELECT 0 AS id, v_no AS quoteno, 'Customer is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM quoteheader q WHERE q.id = v_id) THEN
    SELECT 0 AS id, v_no AS quoteno, 'Quotation not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM quoteheader q WHERE q.quoteno = v_no AND q.coid <=> v_coid AND q.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS quoteno, 'Quotation number already exists' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      SELECT q.revisedno + 1, IFNULL(v_no, q.quoteno) INTO v_rev, v_no FROM quoteheader q WHERE q.id = v_id;
      INSERT INTO quoteheader_rev SELECT q.* FROM quoteheader q WHERE q.id = v_id;
      INSERT INTO quotedetail_rev SELECT d.*, v_rev - 1 FROM quotedetail d WHERE d.quoteid = v_id;
      DELETE q FROM quoteheader q WHERE q.id = v_id;
      DELETE d FROM quotedetail d WHERE d.quoteid = v_id;
      DELETE b FROM quotebseg b WHERE b.quoteid = v_id;
      DELETE t FROM quotepaymentterm t WHERE t.Quoteid = v_id;
      DELETE t FROM quoteterms t WHERE t.quoteid = v_id;
      DELETE t FROM quotedocuments t WHERE t.quoteid = v_id;
      DELETE t FROM quoteinstallation t WHERE t.quoteid = v_id;
      DELETE t FROM quoteimages t WHERE t.quoteid = v_id;
      DELETE t FROM quotelevies t WHERE t.quoteid = v_id;
    ELSE
      SET v_id = NULL;
    END IF;
    INSERT INTO quoteheader (id, quoteid, quoteno, quotedate, enqid, marketexecutive, custtype, customerid, customername, customeraddr1, customeraddr2, city, state, pin,
      customergstno, customercontactpersonname, customercontactpersonphone, customercontactpersondesignation, customercontactpersondepartment, enqNo,
      enqdate, quotstage, bsegment, ourquoteno, ourquotedate, basicamt, discamt, netamt, igstamt, cgstamt, sgstamt, orderamt, cessamt, roundoff,
      userid, orderstatus, remarks, coid, boid, fyid, createdby, createdon, quoteratetype, senderinfo, country, ordertype, conversionrate, currency,
      iscustomermeetingdone, issubmit)
      SELECT v_id, NULLIF(j.quoteid, ''), v_no, IFNULL(db_general.fn_todate(j.quotedate), CURDATE()), NULLIF(j.enqid, ''),
             NULLIF(j.marketexecutive, ''), j.custtype, NULLIF(j.customerid, ''), j.customername, j.customeraddr1, j.customeraddr2,
             NULLIF(j.city, ''), NULLIF(j.state, ''), j.pin, j.customergstno, j.customercontactpersonname, j.customercontactpersonphone,
             j.customercontactpersondesignation, j.customercontactpersondepartment, j.enqNo, db_general.fn_todate(j.enqdate), j.quotstage, j.bsegment,
             j.ourquoteno, db_general.fn_todate(j.ourquotedate), NULLIF(j.basicamt, ''), NULLIF(j.discamt, ''), NULLIF(j.netamt, ''),
             NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.orderamt, ''), NULLIF(j.cessamt, ''),
             NULLIF(j.roundoff, ''), IFNULL(NULLIF(j.userid, ''), userid), IFNULL(NULLIF(j.orderstatus, ''), 'Open'), j.remarks, v_coid,
             IFNULL(NULLIF(j.boid, ''), boid), IFNULL(NULLIF(j.fyid, ''), fyid), IFNULL(NULLIF(j.createdby, ''), userid),
             IFNULL(db_general.fn_todate(j.createdon), CURDATE()), j.quoteratetype, j.senderinfo, NULLIF(j.country, ''), j.ordertype,
             NULLIF(j.conversionrate, ''), j.currency, IFNULL(j.iscustomermeetingdone, '') IN ('1', 'true', 'True'),
             IFNULL(j.issubmit, '') IN ('1', 'true', 'True')
        FROM JSON_TABLE(Quoteheader, '$[*]' COLUMNS(
             id VARCHAR(40) PATH '$.id', quoteid VARCHAR(40) PATH '$.quoteid', quoteno VARCHAR(1000) PATH '$.quoteno',
             quotedate VARCHAR(40) PATH '$.quotedate', enqid VARCHAR(40) PATH '$.enqid', marketexecutive VARCHAR(40) PATH '$.marketexecutive',
             custtype VARCHAR(1000) PATH '$.custtype', customerid VARCHAR(40) PATH '$.customerid', customername VARCHAR(1000) PATH '$.customername',
             customeraddr1 VARCHAR(1000) PATH '$.customeraddr1', customeraddr2 VARCHAR(1000) PATH '$.customeraddr2', city VARCHAR(40) PATH '$.city',
             state VARCHAR(40) PATH '$.state', pin VARCHAR(1000) PATH '$.pin', customergstno VARCHAR(1000) PATH '$.customergstno',
             customercontactpersonname VARCHAR(1000) PATH '$.customercontactpersonname',
             customercontactpersonphone VARCHAR(1000) PATH '$.customercontactpersonphone',
             customercontactpersondesignation VARCHAR(1000) PATH '$.customercontactpersondesignation',
             customercontactpersondepartment VARCHAR(1000) PATH '$.customercontactpersondepartment', enqNo VARCHAR(1000) PATH '$.enqNo',
             enqdate VARCHAR(40) PATH '$.enqdate', quotstage VARCHAR(1000) PATH '$.quotstage', bsegment VARCHAR(1000) PATH '$.bsegment',
             ourquoteno VARCHAR(1000) PATH '$.ourquoteno', ourquotedate VARCHAR(40) PATH '$.ourquotedate', basicamt VARCHAR(40) PATH '$.basicamt',
             discamt VARCHAR(40) PATH '$.discamt', netamt VARCHAR(40) PATH '$.netamt', igstamt VARCHAR(40) PATH '$.igstamt',
             cgstamt VARCHAR(40) PATH '$.cgstamt', sgstamt VARCHAR(40) PATH '$.sgstamt', orderamt VARCHAR(40) PATH '$.orderamt',
             cessamt VARCHAR(40) PATH '$.cessamt', roundoff VARCHAR(40) PATH '$.roundoff', userid VARCHAR(40) PATH '$.userid',
             orderstatus VARCHAR(1000) PATH '$.orderstatus', remarks VARCHAR(1000) PATH '$.remarks', coid VARCHAR(40) PATH '$.coid',
             boid VARCHAR(40) PATH '$.boid', fyid VARCHAR(40) PATH '$.fyid', createdby VARCHAR(40) PATH '$.createdby',
             createdon VARCHAR(40) PATH '$.createdon', quoteratetype VARCHAR(1000) PATH '$.quoteratetype',
             senderinfo VARCHAR(1000) PATH '$.senderinfo', country VARCHAR(40) PATH '$.country', ordertype VARCHAR(1000) PATH '$.ordertype',
             conversionrate VARCHAR(40) PATH '$.conversionrate', currency VARCHAR(1000) PATH '$.currency',
             iscustomermeetingdone VARCHAR(40) PATH '$.iscustomermeetingdone', issubmit VARCHAR(40) PATH '$.issubmit')) j LIMIT 1;
    SET v_id = IFNULL(v_id, LAST_INSERT_ID());
    UPDATE quoteheader q SET q.revisedno = v_rev, q.quoteid = v_id WHERE q.id = v_id;
    INSERT INTO quotedetail (quoteid, itemid, billingdescription, isfoc, issample, specialcode, packing, uom, gstid, igstrate, sgstrate, cgstrate, cessrate, basicamount,
      mrp, rate, netrate, orderedquantity, itemdiscpercent, itemdiscamt, netamt, igstamt, cgstamt, sgstamt, cessamt, totalamt, remarks,
      qtyalreadydispatched, qtytodispatch, coid, boid, fyid, focqty, itemtype, hsnid, rateinfc)
      SELECT v_id, NULLIF(j.itemid, ''), j.billingdescription, IFNULL(j.isfoc, '') IN ('1', 'true', 'True'),
             IFNULL(j.issample, '') IN ('1', 'true', 'True'), j.specialcode, j.packing, j.uom, NULLIF(j.gstid, ''), NULLIF(j.igstrate, ''),
             NULLIF(j.sgstrate, ''), NULLIF(j.cgstrate, ''), NULLIF(j.cessrate, ''), NULLIF(j.basicamount, ''), NULLIF(j.mrp, ''), NULLIF(j.rate, ''),
             NULLIF(j.netrate, ''), NULLIF(j.orderedquantity, ''), NULLIF(j.itemdiscpercent, ''), NULLIF(j.itemdiscamt, ''), NULLIF(j.netamt, ''),
             NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.cessamt, ''), NULLIF(j.totalamt, ''), j.remarks,
             NULLIF(j.qtyalreadydispatched, ''), NULLIF(j.qtytodispatch, ''), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''),
             NULLIF(j.focqty, ''), NULLIF(j.itemtype, ''), NULLIF(j.hsnid, ''), NULLIF(j.rateinfc, '')
        FROM JSON_TABLE(IFNULL(Quotedetail, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(40) PATH '$.itemid', billingdescription VARCHAR(1000) PATH '$.billingdescription', isfoc VARCHAR(40) PATH '$.isfoc',
             issample VARCHAR(40) PATH '$.issample', specialcode VARCHAR(1000) PATH '$.specialcode', packing VARCHAR(1000) PATH '$.packing',
             uom VARCHAR(1000) PATH '$.uom', gstid VARCHAR(40) PATH '$.gstid', igstrate VARCHAR(40) PATH '$.igstrate',
             sgstrate VARCHAR(40) PATH '$.sgstrate', cgstrate VARCHAR(40) PATH '$.cgstrate', cessrate VARCHAR(40) PATH '$.cessrate',
             basicamount VARCHAR(40) PATH '$.basicamount', mrp VARCHAR(40) PATH '$.mrp', rate VARCHAR(40) PATH '$.rate',
             netrate VARCHAR(40) PATH '$.netrate', orderedquantity VARCHAR(40) PATH '$.orderedquantity',
             itemdiscpercent VARCHAR(40) PATH '$.itemdiscpercent', itemdiscamt VARCHAR(40) PATH '$.itemdiscamt', netamt VARCHAR(40) PATH '$.netamt',
             igstamt VARCHAR(40) PATH '$.igstamt', cgstamt VARCHAR(40) PATH '$.cgstamt', sgstamt VARCHAR(40) PATH '$.sgstamt',
             cessamt VARCHAR(40) PATH '$.cessamt', totalamt VARCHAR(40) PATH '$.totalamt', remarks VARCHAR(1000) PATH '$.remarks',
             qtyalreadydispatched VARCHAR(40) PATH '$.qtyalreadydispatched', qtytodispatch VARCHAR(40) PATH '$.qtytodispatch',
             coid VARCHAR(40) PATH '$.coid', boid VARCHAR(40) PATH '$.boid', fyid VARCHAR(40) PATH '$.fyid', focqty VARCHAR(40) PATH '$.focqty',
             itemtype VARCHAR(40) PATH '$.itemtype', hsnid VARCHAR(40) PATH '$.hsnid', rateinfc VARCHAR(40) PATH '$.rateinfc')) j;
    INSERT INTO quotebseg (quoteid, segmentid, parentid, value)
      SELECT v_id, NULLIF(j.id, ''), NULLIF(j.parentid, ''), j.value
        FROM JSON_TABLE(IFNULL(Quotebseg, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', parentid VARCHAR(20) PATH '$.parentid', value VARCHAR(200) PATH '$.value')) j;
    INSERT INTO quotepaymentterm (Quoteid, srno, paymenttermid, paymentterm, createdby, createdon, modifiedby, modifiedon, coid, boid, percent, amount)
      SELECT v_id, NULLIF(j.srno, ''), NULLIF(j.paymenttermid, ''), j.paymentterm, NULLIF(j.createdby, ''), db_general.fn_todate(j.createdon),
             NULLIF(j.modifiedby, ''), db_general.fn_todate(j.modifiedon), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.percent, ''),
             NULLIF(j.amount, '')
        FROM JSON_TABLE(IFNULL(Quotepaymentterm, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', paymenttermid VARCHAR(40) PATH '$.paymenttermid', paymentterm VARCHAR(1000) PATH '$.paymentterm',
             createdby VARCHAR(40) PATH '$.createdby', createdon VARCHAR(40) PATH '$.createdon', modifiedby VARCHAR(40) PATH '$.modifiedby',
             modifiedon VARCHAR(40) PATH '$.modifiedon', coid VARCHAR(40) PATH '$.coid', boid VARCHAR(40) PATH '$.boid',
             percent VARCHAR(40) PATH '$.percent', amount VARCHAR(40) PATH '$.amount')) j;
    INSERT INTO quoteterms (quoteid, srno, termsandconditionsid, termsandcondition, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, NULLIF(j.srno, ''), NULLIF(j.termsandconditionsid, ''), j.termsandcondition, NULLIF(j.createdby, ''),
             db_general.fn_todate(j.createdon), NULLIF(j.modifiedby, ''), db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(Quotetermsandcondition, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', termsandconditionsid VARCHAR(40) PATH '$.termsandconditionsid',
             termsandcondition VARCHAR(1000) PATH '$.termsandcondition', createdby VARCHAR(40) PATH '$.createdby',
             createdon VARCHAR(40) PATH '$.createdon', modifiedby VARCHAR(40) PATH '$.modifiedby', modifiedon VARCHAR(40) PATH '$.modifiedon')) j;
    INSERT INTO quotedocuments (quoteid, srno, documentid, documentinfo, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, NULLIF(j.srno, ''), NULLIF(j.documentid, ''), j.documentinfo, NULLIF(j.createdby, ''), db_general.fn_todate(j.createdon),
             NULLIF(j.modifiedby, ''), db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(Quotedocumentsrequired, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', documentid VARCHAR(40) PATH '$.documentid', documentinfo VARCHAR(1000) PATH '$.documentinfo',
             createdby VARCHAR(40) PATH '$.createdby', createdon VARCHAR(40) PATH '$.createdon', modifiedby VARCHAR(40) PATH '$.modifiedby',
             modifiedon VARCHAR(40) PATH '$.modifiedon')) j;
    INSERT INTO quoteinstallation (quoteid, srno, installationid, installationinfo, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, NULLIF(j.srno, ''), NULLIF(j.installationid, ''), j.installationinfo, NULLIF(j.createdby, ''), db_general.fn_todate(j.createdon),
             NULLIF(j.modifiedby, ''), db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(QuoteInstallationInfo, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', installationid VARCHAR(40) PATH '$.installationid',
             installationinfo VARCHAR(1000) PATH '$.installationinfo', createdby VARCHAR(40) PATH '$.createdby',
             createdon VARCHAR(40) PATH '$.createdon', modifiedby VARCHAR(40) PATH '$.modifiedby', modifiedon VARCHAR(40) PATH '$.modifiedon')) j;
    INSERT INTO quoteimages (quoteid, srno, imageinfo, remarks, isactive)
      SELECT v_id, NULLIF(j.srno, ''), j.imageinfo, j.remarks, IFNULL(NULLIF(j.isactive, ''), '1') IN ('1', 'true', 'True')
        FROM JSON_TABLE(IFNULL(QuoteImageInfo, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', imageinfo VARCHAR(1000) PATH '$.imageinfo', remarks VARCHAR(1000) PATH '$.remarks',
             isactive VARCHAR(40) PATH '$.isactive')) j;
    INSERT INTO quotelevies (quoteid, piid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, NULLIF(j.piid, ''), NULLIF(j.levyid, ''), NULLIF(j.quantity, ''), NULLIF(j.rate, ''), j.uom, NULLIF(j.uomid, ''),
             NULLIF(j.amount, ''), j.hsncode, NULLIF(j.gstid, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''),
             NULLIF(j.igstrate, ''), NULLIF(j.cgstrate, ''), NULLIF(j.sgstrate, '')
        FROM JSON_TABLE(IFNULL(Quotelevies, '[]'), '$[*]' COLUMNS(
             piid VARCHAR(40) PATH '$.piid', levyid VARCHAR(40) PATH '$.levyid', quantity VARCHAR(40) PATH '$.quantity',
             rate VARCHAR(40) PATH '$.rate', uom VARCHAR(1000) PATH '$.uom', uomid VARCHAR(40) PATH '$.uomid', amount VARCHAR(40) PATH '$.amount',
             hsncode VARCHAR(1000) PATH '$.hsncode', gstid VARCHAR(40) PATH '$.gstid', igstamt VARCHAR(40) PATH '$.igstamt',
             cgstamt VARCHAR(40) PATH '$.cgstamt', sgstamt VARCHAR(40) PATH '$.sgstamt', igstrate VARCHAR(40) PATH '$.igstrate',
             cgstrate VARCHAR(40) PATH '$.cgstrate', sgstrate VARCHAR(40) PATH '$.sgstrate')) j;
    UPDATE enqheader h JOIN quoteheader q ON q.enqid = h.id SET h.quoteid = v_id, h.quoteNo = v_no, h.quotedate = q.quotedate, h.enqstatus = 2
     WHERE q.id = v_id AND IFNULL(h.enqstatus, 1) IN (1, 2, 5);
    SELECT v_id AS id, v_no AS quoteno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- A quotation to print: header with company, customer and executive names; lines with item names; payment terms; terms and conditions.
CREATE PROCEDURE pr_printquoteprint(coid INT, boid INT, userid INT, fyid INT, quoteid INT)
BEGIN
  SELECT q.*, c.name AS companyname, IFNULL(p.name, q.customername) AS custname, p.address1 AS custaddress1, p.address2 AS custaddress2,
         p.gstin AS custgstin, u.name AS marketexecutivename
    FROM quoteheader q LEFT JOIN db_general.company c ON c.id = q.coid LEFT JOIN db_masters.party p ON p.id = q.customerid
    LEFT JOIN db_general.users u ON u.id = q.marketexecutive WHERE q.id = quoteid;
  SELECT d.*, i.itemcode, i.itemname FROM quotedetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.quoteid = quoteid ORDER BY d.id;
  SELECT t.srno, t.paymentterm, t.percent, t.amount FROM quotepaymentterm t WHERE t.Quoteid = quoteid ORDER BY t.id;
  SELECT t.srno, t.termsandcondition FROM quoteterms t WHERE t.quoteid = quoteid ORDER BY t.id;
END //

-- Revision revisedid of a quotation to print: its header and lines as they were.
CREATE PROCEDURE pr_printquoterevisedprint(coid INT, boid INT, userid INT, fyid INT, quoteid INT, revisedid INT)
BEGIN
  SELECT q.*, c.name AS companyname, IFNULL(p.name, q.customername) AS custname, p.address1 AS custaddress1, p.address2 AS custaddress2,
         p.gstin AS custgstin, u.name AS marketexecutivename
    FROM quoteheader_rev q LEFT JOIN db_general.company c ON c.id = q.coid LEFT JOIN db_masters.party p ON p.id = q.customerid
    LEFT JOIN db_general.users u ON u.id = q.marketexecutive WHERE q.id = quoteid AND q.revisedno = revisedid;
  SELECT d.*, i.itemcode, i.itemname FROM quotedetail_rev d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE d.quoteid = quoteid AND d.revisedno = revisedid ORDER BY d.id;
END //

-- The state of a quotation for its action buttons.
CREATE PROCEDURE pr_checkquoteactions(coid INT, boid INT, userid INT, fyid INT, quoteid INT)
BEGIN
  SELECT q.id AS quoteid, q.quoteno, q.orderstatus, q.revisedno, q.issubmit,
         q.orderstatus IN ('Open', 'Rejected') AS cansubmit, q.orderstatus = 'Submitted' AS canapprove,
         q.orderstatus IN ('Open', 'Submitted', 'Approved') AS canconvert,
         (SELECT p.id FROM quotepi p WHERE p.quoteid = q.id ORDER BY p.id DESC LIMIT 1) AS piid,
         (SELECT o.id FROM db_sop.customerorder o WHERE o.ourquoteno = q.quoteno AND o.coid <=> q.coid ORDER BY o.id DESC LIMIT 1) AS oaid
    FROM quoteheader q WHERE q.id = quoteid;
END //

-- The quotation actions: statementtype Submit, Approve, Reject (rejectid, rejectionremarks) or Status (status = quotation stage).
-- Answers id and message; id 0 for an unknown quotation or action, or an approval of a quotation not submitted.
CREATE PROCEDURE pr_savequoteactions(statementtype VARCHAR(20), coid INT, boid INT, userid INT, fyid INT, quoteid BIGINT, rejectionremarks VARCHAR(500),
    rejectid INT, dealerids VARCHAR(500), deptids VARCHAR(500), intimationto INT, status INT)
BEGIN
  DECLARE v_status VARCHAR(50);
  SELECT q.orderstatus INTO v_status FROM quoteheader q WHERE q.id = quoteid;
  IF v_status IS NULL THEN
    SELECT 0 AS id, 'Quotation not found' AS message;
  ELSEIF statementtype = 'Submit' THEN
    UPDATE quoteheader q SET q.orderstatus = 'Submitted', q.issubmit = 1 WHERE q.id = quoteid;
    SELECT quoteid AS id, 'Quotation submitted' AS message;
  ELSEIF statementtype = 'Approve' AND v_status <> 'Submitted' THEN
    SELECT 0 AS id, 'Only a submitted quotation can be approved' AS message;
  ELSEIF statementtype = 'Approve' THEN
    UPDATE quoteheader q SET q.orderstatus = 'Approved' WHERE q.id = quoteid;
    SELECT quoteid AS id, 'Quotation approved' AS message;
  ELSEIF statementtype = 'Reject' THEN
    UPDATE quoteheader q SET q.orderstatus = 'Rejected', q.issubmit = 0,
           q.remarks = CONCAT_WS(' / ', NULLIF(q.remarks, ''), rejectionremarks) WHERE q.id = quoteid;
    SELECT quoteid AS id, 'Quotation rejected' AS message;
  ELSEIF statementtype = 'Status' THEN
    UPDATE quoteheader q SET q.quotstage = status WHERE q.id = quoteid;
    SELECT quoteid AS id, 'Status changed' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown action ', IFNULL(statementtype, '')) AS message;
  END IF;
END //

-- A page of a quotation's follow-ups (remarks LIKE search), newest first, then the count.
CREATE PROCEDURE pr_getquotefollowuplist(PageNumber INT, Pagesize INT, coid INT, boid INT, quoteid BIGINT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS f.id, f.quoteid, q.quoteno, f.remarks, f.nextfollowupdate, f.escalateto, f.cdate, f.ctime, f.userid, u.name AS username, f.createdon
    FROM quotefollowup f JOIN quoteheader q ON q.id = f.quoteid LEFT JOIN db_general.users u ON u.id = f.userid
   WHERE (quoteid IS NULL OR f.quoteid = quoteid) AND (IFNULL(coid, 0) = 0 OR f.coid = coid)
     AND (IFNULL(search, '') = '' OR f.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY f.id DESC LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Two callers (survey E, S1). SaveQuoteFollowup sends Quoteheader: a follow-up of that quotation (remarks, next date, escalation).
-- LinktoQuotation sends only enqid: the enquiry is linked to its quotation, made from the enquiry when it has none yet.
CREATE PROCEDURE pr_savequotefollowup(statementtype VARCHAR(20), Quoteheader LONGTEXT, userid INT, coid INT, boid INT, fyid BIGINT, remarks VARCHAR(1000),
    nextfollowupdate VARCHAR(30), escalateto BIGINT, cdate VARCHAR(30), ctime VARCHAR(30), enqid INT)
BEGIN
  DECLARE v_quote INT;
  IF Quoteheader IS NULL THEN
    SELECT h.quoteid INTO v_quote FROM enqheader h WHERE h.id = enqid;
    IF NOT EXISTS (SELECT 1 FROM enqheader h WHERE h.id = enqid) THEN
      SELECT 0 AS id, NULL AS quoteno, 'Enquiry not found' AS message;
    ELSEIF v_quote IS NOT NULL THEN
      SELECT q.id, q.quoteno, 'Enquiry is linked to its quotation' AS message FROM quoteheader q WHERE q.id = v_quote;
    ELSE
      CALL pr_saveenquirytoquote('Insert', enqid, userid, coid, boid, fyid);
    END IF;
  ELSE
    SELECT NULLIF(j.id, '') INTO v_quote FROM JSON_TABLE(Quoteheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id')) j LIMIT 1;
    IF NOT EXISTS (SELECT 1 FROM quoteheader q WHERE q.id = v_quote) THEN
      SELECT 0 AS id, 'Quotation not found' AS message;
    ELSEIF IFNULL(remarks, '') = '' THEN
      SELECT 0 AS id, 'Remarks are required' AS message;
    ELSE
      INSERT INTO quotefollowup (quoteid, remarks, nextfollowupdate, escalateto, cdate, ctime, userid, coid, boid, fyid)
        VALUES (v_quote, remarks, db_general.fn_todate(nextfollowupdate), escalateto, cdate, ctime, userid, coid, boid, fyid);
      SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
    END IF;
  END IF;
END //

-- A file uploaded to a quotation (UploadFile): its name and where it was written.
CREATE PROCEDURE pr_savequoteuploadinfo(statementtype VARCHAR(20), userid INT, filename VARCHAR(500), QuoteImageInfo VARCHAR(1000), coid INT, boid INT, fyid INT,
                                        Quoteid BIGINT, Quoteno BIGINT)
BEGIN
  INSERT INTO quoteuploads (quoteid, quoteno, filename, fileinfo, userid, coid, boid, fyid)
    VALUES (Quoteid, Quoteno, filename, QuoteImageInfo, userid, coid, boid, fyid);
  SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
END //

-- The PI screen's look-ups: customers, items, payment terms, terms and conditions, GST rates, quotations that can become a PI.
CREATE PROCEDURE pr_commonapi_quotepi(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT p.id, p.name, p.partytype, p.address1, p.address2, p.city, p.state, p.pin, p.gstin FROM db_masters.party p
   WHERE p.partytype IN ('C', 'P') AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT i.id, i.itemcode, i.itemname, i.billingdescription, i.hsncode, i.gstid, i.mrp FROM db_mm.itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
  SELECT t.id, t.name, t.description FROM db_masters.paymentterm t WHERE t.isactive = 1 ORDER BY t.id;
  SELECT t.id, t.name, t.type FROM marketingterms t WHERE t.isactive = 1 AND t.coid <=> coid ORDER BY t.id;
  SELECT g.* FROM db_mm.gstmaster g;
  SELECT q.id, q.quoteno, q.quotedate, IFNULL(p.name, q.customername) AS custname FROM quoteheader q LEFT JOIN db_masters.party p ON p.id = q.customerid
   WHERE q.coid <=> coid AND q.orderstatus IN ('Open', 'Submitted', 'Approved') ORDER BY q.id DESC;
END //

-- A page of the PIs (number, customer or quotation number LIKE search; searchtype pino/customer/quoteno narrows it; type = pitype), then the count.
CREATE PROCEDURE pr_getQuoteinvoicelist(PageNumber INT, PageSize INT, coid INT, boid INT, menuid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                        type VARCHAR(20), searchtype VARCHAR(50), userid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id AS piid, p.pino, p.pidate, p.quoteid, p.quoteNo, p.customerid, IFNULL(c.name, p.customername) AS custname, p.pitype,
         p.basicamt, p.netamt, p.totalamt, p.advanceamt, p.pendingamt, p.isconverttoorder, p.revisedno, p.remarks
    FROM quotepi p LEFT JOIN db_masters.party c ON c.id = p.customerid
   WHERE p.coid <=> coid AND (IFNULL(type, '') = '' OR p.pitype = type)
     AND (IFNULL(search, '') = '' OR (IFNULL(searchtype, '') IN ('', 'pino') AND p.pino LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'customer') AND IFNULL(c.name, p.customername) LIKE CONCAT('%', search, '%'))
          OR (IFNULL(searchtype, '') IN ('', 'quoteno') AND p.quoteNo LIKE CONCAT('%', search, '%')))
   ORDER BY IF(sortorder = 'asc', IF(sort = 'pino', p.pino, LPAD(p.id, 10, '0')), NULL),
            IF(IFNULL(sortorder, '') <> 'asc', IF(sort = 'pino', p.pino, LPAD(p.id, 10, '0')), NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- PIs not yet made into an order (passtype 'P') or already ordered (any other passtype), then the count.
CREATE PROCEDURE getinvoiceconfirmedpendinglist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, menuid INT, requestedid INT,
    passtype CHAR(1), invoicetype CHAR(1), sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200), type VARCHAR(20), searchtype VARCHAR(50))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id AS piid, p.pino, p.pidate, p.quoteNo, IFNULL(c.name, p.customername) AS custname, p.totalamt, p.isconverttoorder
    FROM quotepi p LEFT JOIN db_masters.party c ON c.id = p.customerid
   WHERE p.coid <=> coid AND IFNULL(p.isconverttoorder, 0) = IF(passtype = 'P', 0, 1)
     AND (IFNULL(search, '') = '' OR p.pino LIKE CONCAT('%', search, '%') OR IFNULL(c.name, p.customername) LIKE CONCAT('%', search, '%'))
   ORDER BY p.id DESC LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A PI: header, lines, levies, payment terms, terms and conditions.
CREATE PROCEDURE pr_getinvoicedata(coid INT, boid INT, fyid INT, userid BIGINT, invid BIGINT)
BEGIN
  SELECT p.*, IFNULL(c.name, p.customername) AS custname FROM quotepi p LEFT JOIN db_masters.party c ON c.id = p.customerid WHERE p.id = invid;
  SELECT d.*, i.itemcode, i.itemname FROM quotepidetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.piid = invid ORDER BY d.id;
  SELECT l.* FROM quotepilevies l WHERE l.piid = invid ORDER BY l.id;
  SELECT t.* FROM quotepipaymentterm t WHERE t.piid = invid ORDER BY t.id;
  SELECT t.* FROM quotepiterms t WHERE t.piid = invid ORDER BY t.id;
END //

-- The revisions of a PI, then the header and lines of revision revisedno.
CREATE PROCEDURE pr_getrevisedpidata(coid INT, boid INT, revisedno INT, piid INT)
BEGIN
  SELECT r.revisedno, r.pino, r.pidate, r.totalamt FROM quotepi_rev r WHERE r.id = piid ORDER BY r.revisedno;
  SELECT r.* FROM quotepi_rev r WHERE r.id = piid AND r.revisedno = revisedno;
  SELECT d.*, i.itemname FROM quotepidetail_rev d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.piid = piid AND d.revisedno = revisedno ORDER BY d.id;
END //

-- statementtype Insert adds a PI (a blank pino takes the next number) with its arrays; Update keeps it as a revision, then replaces it.
-- Answers id, pino and message; id 0 when the customer is missing, the number is taken or the PI is unknown.
CREATE PROCEDURE pr_save_quote_pi(statementtype VARCHAR(20), userid INT, quoteprofomaheader LONGTEXT, quoteproformadetail LONGTEXT, leviesarray LONGTEXT,
                                  paymentterms LONGTEXT, termscondition LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(100); DECLARE v_cust VARCHAR(300); DECLARE v_coid INT; DECLARE v_fyid INT; DECLARE v_rev INT DEFAULT 0;
  SELECT IFNULL(NULLIF(j.piid, ''), NULLIF(j.id, '')), NULLIF(TRIM(j.pino), ''), IFNULL(NULLIF(j.customerid, ''), NULLIF(TRIM(j.customername), '')),
         NULLIF(j.coid, ''), NULLIF(j.fyid, '')
    INTO v_id, v_no, v_cust, v_coid, v_fyid
    FROM JSON_TABLE(quoteprofomaheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', piid VARCHAR(20) PATH '$.piid', pino VARCHAR(100) PATH '$.pino',
           customerid VARCHAR(20) PATH '$.customerid', customername VARCHAR(300) PATH '$.customername', coid VARCHAR(20) PATH '$.coid',
           fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  IF statementtype = 'Insert' AND v_no IS NULL THEN
    SELECT CONCAT('PI/', COUNT(*) + 1) INTO v_no FROM quotepi p WHERE p.coid <=> v_coid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS pino, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF v_cust IS NULL THEN
    SELECT 0 AS id, v_no AS pino, 'Customer is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM quotepi p WHERE p.id = v_id) THEN
    SELECT 0 AS id, v_no AS pino, 'Proforma invoice not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM quotepi p WHERE p.pino = v_no AND p.coid <=> v_coid AND p.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_no AS pino, 'Proforma invoice number already exists' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      SELECT p.revisedno + 1, IFNULL(v_no, p.pino) INTO v_rev, v_no FROM quotepi p WHERE p.id = v_id;
      INSERT INTO quotepi_rev SELECT p.* FROM quotepi p WHERE p.id = v_id;
      INSERT INTO quotepidetail_rev SELECT d.*, v_rev - 1 FROM quotepidetail d WHERE d.piid = v_id;
      DELETE p FROM quotepi p WHERE p.id = v_id;
      DELETE d FROM quotepidetail d WHERE d.piid = v_id;
      DELETE l FROM quotepilevies l WHERE l.piid = v_id;
      DELETE t FROM quotepipaymentterm t WHERE t.piid = v_id;
      DELETE t FROM quotepiterms t WHERE t.piid = v_id;
    ELSE
      SET v_id = NULL;
    END IF;
    INSERT INTO quotepi (id, piid, pino, pidate, quoteid, marketexecutive, custtype, customerid, customername, customeraddr1, customeraddr2, city, state, pin,
      customergstno, country, quoteNo, quotedate, bsegment, basicamt, discamt, netamt, igstamt, cgstamt, sgstamt, totalamt, cessamt, roundoff, userid,
      cancelledon, cancelledbyuserid, remarks, coid, boid, fyid, createdby, createdon, pitype, isconverttoorder, ordertype, conversionrate, Currency,
      pendingamt, advanceamt, advancereqd)
      SELECT v_id, NULLIF(j.piid, ''), v_no, IFNULL(db_general.fn_todate(j.pidate), CURDATE()), NULLIF(j.quoteid, ''), NULLIF(j.marketexecutive, ''),
             j.custtype, NULLIF(j.customerid, ''), j.customername, j.customeraddr1, j.customeraddr2, NULLIF(j.city, ''), NULLIF(j.state, ''), j.pin,
             j.customergstno, NULLIF(j.country, ''), j.quoteNo, db_general.fn_todate(j.quotedate), j.bsegment, NULLIF(j.basicamt, ''),
             NULLIF(j.discamt, ''), NULLIF(j.netamt, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.totalamt, ''),
             NULLIF(j.cessamt, ''), NULLIF(j.roundoff, ''), IFNULL(NULLIF(j.userid, ''), userid), db_general.fn_todate(j.cancelledon),
             NULLIF(j.cancelledbyuserid, ''), j.remarks, NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''),
             IFNULL(NULLIF(j.createdby, ''), userid), IFNULL(db_general.fn_todate(j.createdon), CURDATE()), j.pitype,
             IFNULL(j.isconverttoorder, '') IN ('1', 'true', 'True'), j.ordertype, NULLIF(j.conversionrate, ''), j.Currency, NULLIF(j.pendingamt, ''),
             NULLIF(j.advanceamt, ''), j.advancereqd
        FROM JSON_TABLE(quoteprofomaheader, '$[*]' COLUMNS(
             id VARCHAR(40) PATH '$.id', piid VARCHAR(40) PATH '$.piid', pino VARCHAR(1000) PATH '$.pino', pidate VARCHAR(40) PATH '$.pidate',
             quoteid VARCHAR(40) PATH '$.quoteid', marketexecutive VARCHAR(40) PATH '$.marketexecutive', custtype VARCHAR(1000) PATH '$.custtype',
             customerid VARCHAR(40) PATH '$.customerid', customername VARCHAR(1000) PATH '$.customername',
             customeraddr1 VARCHAR(1000) PATH '$.customeraddr1', customeraddr2 VARCHAR(1000) PATH '$.customeraddr2', city VARCHAR(40) PATH '$.city',
             state VARCHAR(40) PATH '$.state', pin VARCHAR(1000) PATH '$.pin', customergstno VARCHAR(1000) PATH '$.customergstno',
             country VARCHAR(40) PATH '$.country', quoteNo VARCHAR(1000) PATH '$.quoteNo', quotedate VARCHAR(40) PATH '$.quotedate',
             bsegment VARCHAR(1000) PATH '$.bsegment', basicamt VARCHAR(40) PATH '$.basicamt', discamt VARCHAR(40) PATH '$.discamt',
             netamt VARCHAR(40) PATH '$.netamt', igstamt VARCHAR(40) PATH '$.igstamt', cgstamt VARCHAR(40) PATH '$.cgstamt',
             sgstamt VARCHAR(40) PATH '$.sgstamt', totalamt VARCHAR(40) PATH '$.totalamt', cessamt VARCHAR(40) PATH '$.cessamt',
             roundoff VARCHAR(40) PATH '$.roundoff', userid VARCHAR(40) PATH '$.userid', cancelledon VARCHAR(40) PATH '$.cancelledon',
             cancelledbyuserid VARCHAR(40) PATH '$.cancelledbyuserid', remarks VARCHAR(1000) PATH '$.remarks', coid VARCHAR(40) PATH '$.coid',
             boid VARCHAR(40) PATH '$.boid', fyid VARCHAR(40) PATH '$.fyid', createdby VARCHAR(40) PATH '$.createdby',
             createdon VARCHAR(40) PATH '$.createdon', pitype VARCHAR(1000) PATH '$.pitype', isconverttoorder VARCHAR(40) PATH '$.isconverttoorder',
             ordertype VARCHAR(1000) PATH '$.ordertype', conversionrate VARCHAR(40) PATH '$.conversionrate', Currency VARCHAR(1000) PATH '$.Currency',
             pendingamt VARCHAR(40) PATH '$.pendingamt', advanceamt VARCHAR(40) PATH '$.advanceamt', advancereqd VARCHAR(1000) PATH '$.advancereqd')) j LIMIT 1;
    SET v_id = IFNULL(v_id, LAST_INSERT_ID());
    UPDATE quotepi p SET p.revisedno = v_rev, p.piid = v_id WHERE p.id = v_id;
    INSERT INTO quotepidetail (piid, itemid, billingdescription, uom, gstid, igstrate, sgstrate, cgstrate, cessrate, basicamount, mrp, rate, netrate, orderedquantity,
      itemdiscpercent, itemdiscamt, netamt, igstamt, cgstamt, sgstamt, cessamt, totalamt, remarks, focqty, hsnid)
      SELECT v_id, NULLIF(j.itemid, ''), j.billingdescription, j.uom, NULLIF(j.gstid, ''), NULLIF(j.igstrate, ''), NULLIF(j.sgstrate, ''),
             NULLIF(j.cgstrate, ''), NULLIF(j.cessrate, ''), NULLIF(j.basicamount, ''), NULLIF(j.mrp, ''), NULLIF(j.rate, ''), NULLIF(j.netrate, ''),
             NULLIF(j.orderedquantity, ''), NULLIF(j.itemdiscpercent, ''), NULLIF(j.itemdiscamt, ''), NULLIF(j.netamt, ''), NULLIF(j.igstamt, ''),
             NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.cessamt, ''), NULLIF(j.totalamt, ''), j.remarks, NULLIF(j.focqty, ''),
             NULLIF(j.hsnid, '')
        FROM JSON_TABLE(IFNULL(quoteproformadetail, '[]'), '$[*]' COLUMNS(
             itemid VARCHAR(40) PATH '$.itemid', billingdescription VARCHAR(1000) PATH '$.billingdescription', uom VARCHAR(1000) PATH '$.uom',
             gstid VARCHAR(40) PATH '$.gstid', igstrate VARCHAR(40) PATH '$.igstrate', sgstrate VARCHAR(40) PATH '$.sgstrate',
             cgstrate VARCHAR(40) PATH '$.cgstrate', cessrate VARCHAR(40) PATH '$.cessrate', basicamount VARCHAR(40) PATH '$.basicamount',
             mrp VARCHAR(40) PATH '$.mrp', rate VARCHAR(40) PATH '$.rate', netrate VARCHAR(40) PATH '$.netrate',
             orderedquantity VARCHAR(40) PATH '$.orderedquantity', itemdiscpercent VARCHAR(40) PATH '$.itemdiscpercent',
             itemdiscamt VARCHAR(40) PATH '$.itemdiscamt', netamt VARCHAR(40) PATH '$.netamt', igstamt VARCHAR(40) PATH '$.igstamt',
             cgstamt VARCHAR(40) PATH '$.cgstamt', sgstamt VARCHAR(40) PATH '$.sgstamt', cessamt VARCHAR(40) PATH '$.cessamt',
             totalamt VARCHAR(40) PATH '$.totalamt', remarks VARCHAR(1000) PATH '$.remarks', focqty VARCHAR(40) PATH '$.focqty',
             hsnid VARCHAR(40) PATH '$.hsnid')) j;
    INSERT INTO quotepilevies (piid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, NULLIF(j.levyid, ''), NULLIF(j.quantity, ''), NULLIF(j.rate, ''), j.uom, NULLIF(j.uomid, ''), NULLIF(j.amount, ''), j.hsncode,
             NULLIF(j.gstid, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.igstrate, ''), NULLIF(j.cgstrate, ''),
             NULLIF(j.sgstrate, '')
        FROM JSON_TABLE(IFNULL(leviesarray, '[]'), '$[*]' COLUMNS(
             levyid VARCHAR(40) PATH '$.levyid', quantity VARCHAR(40) PATH '$.quantity', rate VARCHAR(40) PATH '$.rate',
             uom VARCHAR(1000) PATH '$.uom', uomid VARCHAR(40) PATH '$.uomid', amount VARCHAR(40) PATH '$.amount',
             hsncode VARCHAR(1000) PATH '$.hsncode', gstid VARCHAR(40) PATH '$.gstid', igstamt VARCHAR(40) PATH '$.igstamt',
             cgstamt VARCHAR(40) PATH '$.cgstamt', sgstamt VARCHAR(40) PATH '$.sgstamt', igstrate VARCHAR(40) PATH '$.igstrate',
             cgstrate VARCHAR(40) PATH '$.cgstrate', sgstrate VARCHAR(40) PATH '$.sgstrate')) j;
    INSERT INTO quotepipaymentterm (piid, srno, paymenttermid, paymentterm, createdby, createdon, percent, amount)
      SELECT v_id, NULLIF(j.srno, ''), NULLIF(j.paymenttermid, ''), j.paymentterm, NULLIF(j.createdby, ''), db_general.fn_todate(j.createdon),
             NULLIF(j.percent, ''), NULLIF(j.amount, '')
        FROM JSON_TABLE(IFNULL(paymentterms, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', paymenttermid VARCHAR(40) PATH '$.paymenttermid', paymentterm VARCHAR(1000) PATH '$.paymentterm',
             createdby VARCHAR(40) PATH '$.createdby', createdon VARCHAR(40) PATH '$.createdon', percent VARCHAR(40) PATH '$.percent',
             amount VARCHAR(40) PATH '$.amount')) j;
    INSERT INTO quotepiterms (piid, srno, termsandconditionsid, termsandcondition, createdby, createdon)
      SELECT v_id, NULLIF(j.srno, ''), NULLIF(j.termsandconditionsid, ''), j.termsandcondition, NULLIF(j.createdby, ''),
             db_general.fn_todate(j.createdon)
        FROM JSON_TABLE(IFNULL(termscondition, '[]'), '$[*]' COLUMNS(
             srno VARCHAR(40) PATH '$.srno', termsandconditionsid VARCHAR(40) PATH '$.termsandconditionsid',
             termsandcondition VARCHAR(1000) PATH '$.termsandcondition', createdby VARCHAR(40) PATH '$.createdby',
             createdon VARCHAR(40) PATH '$.createdon')) j;
    SELECT v_id AS id, v_no AS pino, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- A PI to print: header with company, customer names; lines with item names; levies; payment terms; terms and conditions.
CREATE PROCEDURE pr_printcustomerinvoice(coid INT, boid INT, id BIGINT, userid INT, accesstoken VARCHAR(4000))
BEGIN
  SELECT p.*, co.name AS companyname, IFNULL(c.name, p.customername) AS custname, c.address1 AS custaddress1, c.address2 AS custaddress2, c.gstin AS custgstin
    FROM quotepi p LEFT JOIN db_general.company co ON co.id = p.coid LEFT JOIN db_masters.party c ON c.id = p.customerid WHERE p.id = id;
  SELECT d.*, i.itemcode, i.itemname FROM quotepidetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.piid = id ORDER BY d.id;
  SELECT l.* FROM quotepilevies l WHERE l.piid = id ORDER BY l.id;
  SELECT t.srno, t.paymentterm, t.percent, t.amount FROM quotepipaymentterm t WHERE t.piid = id ORDER BY t.id;
  SELECT t.srno, t.termsandcondition FROM quotepiterms t WHERE t.piid = id ORDER BY t.id;
END //

-- Revision revisedid of a PI to print.
CREATE PROCEDURE pr_revisedprintcustomerinvoice(coid INT, boid INT, id BIGINT, revisedid INT, userid INT, accesstoken VARCHAR(4000))
BEGIN
  SELECT p.*, co.name AS companyname, IFNULL(c.name, p.customername) AS custname, c.address1 AS custaddress1, c.address2 AS custaddress2, c.gstin AS custgstin
    FROM quotepi_rev p LEFT JOIN db_general.company co ON co.id = p.coid LEFT JOIN db_masters.party c ON c.id = p.customerid
   WHERE p.id = id AND p.revisedno = revisedid;
  SELECT d.*, i.itemcode, i.itemname FROM quotepidetail_rev d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE d.piid = id AND d.revisedno = revisedid ORDER BY d.id;
END //

-- A PI with its quotation (number, date, status) and the quotation's lines; without piid, the quotations that can become a PI.
CREATE PROCEDURE pr_getquotepidata(coid INT, boid INT, fyid INT, userid BIGINT, piid BIGINT)
BEGIN
  IF piid IS NULL THEN
    SELECT q.id AS quoteid, q.quoteno, q.quotedate, IFNULL(c.name, q.customername) AS custname, q.orderamt FROM quoteheader q
      LEFT JOIN db_masters.party c ON c.id = q.customerid WHERE q.coid <=> coid AND q.orderstatus IN ('Open', 'Submitted', 'Approved') ORDER BY q.id DESC;
  ELSE
    SELECT p.id AS piid, p.pino, p.pidate, p.quoteid, q.quoteno, q.quotedate, q.orderstatus AS quotestatus, p.totalamt
      FROM quotepi p LEFT JOIN quoteheader q ON q.id = p.quoteid WHERE p.id = piid;
    SELECT d.*, i.itemname FROM quotepi p JOIN quotedetail d ON d.quoteid = p.quoteid LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
     WHERE p.id = piid ORDER BY d.id;
  END IF;
END //

-- Enquiry -> quotation: a quotation of the enquiry's customer and items (rates from the item's MRP); the enquiry becomes Quoted.
-- Answers id, quoteno and message; id 0 when the enquiry is unknown, rejected or already quoted.
CREATE PROCEDURE pr_saveenquirytoquote(statementtype VARCHAR(20), enqid BIGINT, userid INT, coid INT, boid INT, fyid INT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(100); DECLARE v_coid INT;
  SELECT h.coid INTO v_coid FROM enqheader h WHERE h.id = enqid;
  IF NOT EXISTS (SELECT 1 FROM enqheader h WHERE h.id = enqid) THEN
    SELECT 0 AS id, NULL AS quoteno, 'Enquiry not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM enqheader h WHERE h.id = enqid AND (h.quoteid IS NOT NULL OR IFNULL(h.enqstatus, 1) IN (4, 6))) THEN
    SELECT 0 AS id, (SELECT h.quoteNo FROM enqheader h WHERE h.id = enqid) AS quoteno, 'Enquiry is already quoted or rejected' AS message;
  ELSE
    SELECT CONCAT('QT/', COUNT(*) + 1) INTO v_no FROM quoteheader q WHERE q.coid <=> v_coid;
    INSERT INTO quoteheader (quoteno, quotedate, enqid, marketexecutive, custtype, customerid, customername, customeraddr1, customeraddr2, city, state, pin,
                             customercontactpersonname, customercontactpersonphone, customercontactpersondesignation, customercontactpersondepartment,
                             enqNo, enqdate, bsegment, userid, orderstatus, coid, boid, fyid, createdby, createdon, country, iscustomermeetingdone, issubmit)
      SELECT v_no, CURDATE(), h.id, h.marketexecutive, h.custtype, h.customerid, IFNULL(p.name, h.customername), IFNULL(h.customeraddr1, p.address1),
             IFNULL(h.customeraddr2, p.address2), IFNULL(h.city, p.city), IFNULL(h.state, p.state), IFNULL(h.pin, p.pin), h.contactname, h.contactphone,
             h.contactdesignation, h.contactdept, h.enqno, h.enqdate, h.businesssegment, userid, 'Open', h.coid, h.boid, IFNULL(fyid, h.fyid), userid,
             CURDATE(), h.country, h.iscustomermeetingdone, 0
        FROM enqheader h LEFT JOIN db_masters.party p ON p.id = h.customerid WHERE h.id = enqid;
    SET v_id = LAST_INSERT_ID();
    UPDATE quoteheader q SET q.quoteid = v_id WHERE q.id = v_id;
    INSERT INTO quotedetail (quoteid, itemid, billingdescription, uom, gstid, rate, netrate, orderedquantity, basicamount, netamt, totalamt, remarks,
                             coid, boid, fyid, itemtype)
      SELECT v_id, d.itemid, i.billingdescription, d.uom, i.gstid, IFNULL(i.mrp, 0), IFNULL(i.mrp, 0), d.qtyreqd, IFNULL(i.mrp, 0) * d.qtyreqd,
             IFNULL(i.mrp, 0) * d.qtyreqd, IFNULL(i.mrp, 0) * d.qtyreqd, d.itemremarks, d.coid, d.boid, d.fyid, d.itemtype
        FROM enqdetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.enqid = enqid ORDER BY d.id;
    UPDATE quoteheader q SET q.basicamt = (SELECT IFNULL(SUM(d.basicamount), 0) FROM quotedetail d WHERE d.quoteid = v_id),
           q.netamt = q.basicamt, q.orderamt = q.basicamt WHERE q.id = v_id;
    INSERT INTO quotebseg (quoteid, segmentid, parentid, value) SELECT v_id, b.segmentid, b.parentid, b.value FROM enqbseg b WHERE b.enqid = enqid;
    UPDATE enqheader h SET h.quoteid = v_id, h.quoteNo = v_no, h.quotedate = CURDATE(), h.enqstatus = 2 WHERE h.id = enqid;
    SELECT v_id AS id, v_no AS quoteno, 'Quotation made from the enquiry' AS message;
  END IF;
END //

-- Quotation -> PI: a PI of the quotation's customer, lines, levies, payment terms and terms; the quotation's status becomes PI.
-- Answers id, pino and message; id 0 when the quotation is unknown, rejected or already ordered.
CREATE PROCEDURE pr_convertquote_to_pi(statementtype VARCHAR(20), quoteid BIGINT, userid BIGINT, fyid INT, coid INT, boid INT)
BEGIN
  DECLARE v_id INT; DECLARE v_no VARCHAR(100); DECLARE v_coid INT; DECLARE v_status VARCHAR(50);
  SELECT q.coid, q.orderstatus INTO v_coid, v_status FROM quoteheader q WHERE q.id = quoteid;
  IF v_status IS NULL THEN
    SELECT 0 AS id, NULL AS pino, 'Quotation not found' AS message;
  ELSEIF v_status IN ('Rejected', 'Ordered') THEN
    SELECT 0 AS id, NULL AS pino, CONCAT('A quotation ', v_status, ' cannot become a proforma invoice') AS message;
  ELSE
    SELECT CONCAT('PI/', COUNT(*) + 1) INTO v_no FROM quotepi p WHERE p.coid <=> v_coid;
    INSERT INTO quotepi (pino, pidate, quoteid, marketexecutive, custtype, customerid, customername, customeraddr1, customeraddr2, city, state, pin,
                         customergstno, country, quoteNo, quotedate, bsegment, basicamt, discamt, netamt, igstamt, cgstamt, sgstamt, totalamt, cessamt,
                         roundoff, userid, remarks, coid, boid, fyid, createdby, createdon, pitype, isconverttoorder, ordertype, conversionrate, Currency,
                         pendingamt, advanceamt)
      SELECT v_no, CURDATE(), q.id, q.marketexecutive, q.custtype, q.customerid, q.customername, q.customeraddr1, q.customeraddr2, q.city, q.state, q.pin,
             q.customergstno, q.country, q.quoteno, q.quotedate, q.bsegment, q.basicamt, q.discamt, q.netamt, q.igstamt, q.cgstamt, q.sgstamt,
             q.orderamt, q.cessamt, q.roundoff, userid, q.remarks, q.coid, q.boid, IFNULL(fyid, q.fyid), userid, CURDATE(), 'Quote', 0, q.ordertype,
             q.conversionrate, q.currency, q.orderamt, 0
        FROM quoteheader q WHERE q.id = quoteid;
    SET v_id = LAST_INSERT_ID();
    UPDATE quotepi p SET p.piid = v_id WHERE p.id = v_id;
    INSERT INTO quotepidetail (piid, itemid, billingdescription, uom, gstid, igstrate, sgstrate, cgstrate, cessrate, basicamount, mrp, rate, netrate,
                               orderedquantity, itemdiscpercent, itemdiscamt, netamt, igstamt, cgstamt, sgstamt, cessamt, totalamt, remarks, focqty, hsnid)
      SELECT v_id, d.itemid, d.billingdescription, d.uom, d.gstid, d.igstrate, d.sgstrate, d.cgstrate, d.cessrate, d.basicamount, d.mrp, d.rate, d.netrate,
             d.orderedquantity, d.itemdiscpercent, d.itemdiscamt, d.netamt, d.igstamt, d.cgstamt, d.sgstamt, d.cessamt, d.totalamt, d.remarks, d.focqty, d.hsnid
        FROM quotedetail d WHERE d.quoteid = quoteid ORDER BY d.id;
    INSERT INTO quotepilevies (piid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, l.levyid, l.quantity, l.rate, l.uom, l.uomid, l.amount, l.hsncode, l.gstid, l.igstamt, l.cgstamt, l.sgstamt, l.igstrate, l.cgstrate, l.sgstrate
        FROM quotelevies l WHERE l.quoteid = quoteid;
    INSERT INTO quotepipaymentterm (piid, srno, paymenttermid, paymentterm, createdby, createdon, percent, amount)
      SELECT v_id, t.srno, t.paymenttermid, t.paymentterm, userid, CURDATE(), t.percent, t.amount FROM quotepaymentterm t WHERE t.Quoteid = quoteid;
    INSERT INTO quotepiterms (piid, srno, termsandconditionsid, termsandcondition, createdby, createdon)
      SELECT v_id, t.srno, t.termsandconditionsid, t.termsandcondition, userid, CURDATE() FROM quoteterms t WHERE t.quoteid = quoteid;
    UPDATE quoteheader q SET q.orderstatus = 'PI' WHERE q.id = quoteid;
    SELECT v_id AS id, v_no AS pino, 'Proforma invoice made from the quotation' AS message;
  END IF;
END //

-- Quotation -> customer order (db_sop.customerorder, the next order number): the order of the quotation's customer and lines;
-- the quotation becomes Ordered and its enquiry Ordered. Answers id (the oaid), oano and message; id 0 when it cannot.
CREATE PROCEDURE pr_convertquotetoorder(statementtype VARCHAR(20), quoteid BIGINT, userid INT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_no VARCHAR(100); DECLARE v_coid INT; DECLARE v_fyid INT; DECLARE v_status VARCHAR(50);
  SELECT q.coid, q.fyid, q.orderstatus INTO v_coid, v_fyid, v_status FROM quoteheader q WHERE q.id = quoteid;
  IF v_status IS NULL THEN
    SELECT 0 AS id, NULL AS oano, 'Quotation not found' AS message;
  ELSEIF v_status IN ('Rejected', 'Ordered') THEN
    SELECT 0 AS id, NULL AS oano, CONCAT('A quotation ', v_status, ' cannot become an order') AS message;
  ELSE
    SELECT CAST(IFNULL(MAX(CAST(o.oano AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_no FROM db_sop.customerorder o WHERE o.coid <=> v_coid AND o.fyid <=> v_fyid;
    INSERT INTO db_sop.customerorder (oano, oadate, customerid, customername, customeraddr1, customeraddr2, city, state, pin, customergstno,
        customercontactpersonname, customercontactpersonphone, customercontactpersondesignation, customercontactpersondepartment, ourquoteno, ourquotedate,
        basicamt, discamt, netamt, igstamt, cgstamt, sgstamt, orderamt, cessamt, userid, orderstatus, amendmentno, remarks, coid, boid, fyid, createdby,
        createdon, ordertype, marketexecutive, roundoff, currency, conversionrate, country)
      SELECT v_no, CURDATE(), q.customerid, IFNULL(NULLIF(q.customername, ''), p.name), q.customeraddr1, q.customeraddr2, q.city, q.state, q.pin, q.customergstno,
             q.customercontactpersonname, q.customercontactpersonphone, q.customercontactpersondesignation, q.customercontactpersondepartment, q.quoteno,
             q.quotedate, q.basicamt, q.discamt, q.netamt, q.igstamt, q.cgstamt, q.sgstamt, q.orderamt, q.cessamt, userid, 'Open', '0', q.remarks, q.coid,
             q.boid, q.fyid, userid, CURDATE(), q.ordertype, q.marketexecutive, q.roundoff, q.currency, q.conversionrate, q.country
        FROM quoteheader q LEFT JOIN db_masters.party p ON p.id = q.customerid WHERE q.id = quoteid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO db_sop.customerorderdetail (orderid, itemid, billingdescription, isfoc, issample, specialcode, packing, uom, gstid, igstrate, sgstrate,
        cgstrate, cessrate, basicamount, mrp, rate, netrate, orderedquantity, itemdiscpercent, itemdiscamt, netamt, igstamt, cgstamt, sgstamt, cessamt,
        totalamt, remarks, qtyalreadydispatched, coid, boid, fyid, focqty, rateinfc)
      SELECT v_id, d.itemid, d.billingdescription, d.isfoc, d.issample, d.specialcode, d.packing, d.uom, d.gstid, d.igstrate, d.sgstrate, d.cgstrate,
             d.cessrate, d.basicamount, d.mrp, d.rate, d.netrate, d.orderedquantity, d.itemdiscpercent, d.itemdiscamt, d.netamt, d.igstamt, d.cgstamt,
             d.sgstamt, d.cessamt, d.totalamt, d.remarks, 0, d.coid, d.boid, d.fyid, d.focqty, d.rateinfc
        FROM quotedetail d WHERE d.quoteid = quoteid ORDER BY d.id;
    UPDATE quoteheader q SET q.orderstatus = 'Ordered' WHERE q.id = quoteid;
    UPDATE enqheader h JOIN quoteheader q ON q.enqid = h.id SET h.enqstatus = 6 WHERE q.id = quoteid;
    SELECT v_id AS id, v_no AS oano, 'Customer order made from the quotation' AS message;
  END IF;
END //

-- PI -> customer order: the order of the PI's customer and lines; the PI is marked converted, its quotation and enquiry Ordered.
-- Answers id (the oaid), oano and message; id 0 when the PI is unknown or already converted.
CREATE PROCEDURE pr_convertpi_order(piid BIGINT, userid INT, coid INT, boid INT, fyid INT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_no VARCHAR(100); DECLARE v_coid INT; DECLARE v_fyid INT; DECLARE v_done INT;
  SELECT p.coid, p.fyid, IFNULL(p.isconverttoorder, 0) INTO v_coid, v_fyid, v_done FROM quotepi p WHERE p.id = piid;
  IF v_done IS NULL THEN
    SELECT 0 AS id, NULL AS oano, 'Proforma invoice not found' AS message;
  ELSEIF v_done = 1 THEN
    SELECT 0 AS id, NULL AS oano, 'Proforma invoice is already an order' AS message;
  ELSE
    SELECT CAST(IFNULL(MAX(CAST(o.oano AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_no FROM db_sop.customerorder o WHERE o.coid <=> v_coid AND o.fyid <=> v_fyid;
    INSERT INTO db_sop.customerorder (oano, oadate, customerid, customername, customeraddr1, customeraddr2, city, state, pin, customergstno, ourquoteno,
        ourquotedate, basicamt, discamt, netamt, igstamt, cgstamt, sgstamt, orderamt, cessamt, userid, orderstatus, amendmentno, remarks, coid, boid, fyid,
        createdby, createdon, ordertype, marketexecutive, roundoff, currency, conversionrate, country)
      SELECT v_no, CURDATE(), p.customerid, IFNULL(NULLIF(p.customername, ''), c.name), p.customeraddr1, p.customeraddr2, p.city, p.state, p.pin, p.customergstno, p.quoteNo,
             p.quotedate, p.basicamt, p.discamt, p.netamt, p.igstamt, p.cgstamt, p.sgstamt, p.totalamt, p.cessamt, userid, 'Open', '0',
             CONCAT_WS(' ', CONCAT('PI ', p.pino), p.remarks), p.coid, p.boid, p.fyid, userid, CURDATE(), p.ordertype, p.marketexecutive, p.roundoff,
             p.Currency, p.conversionrate, p.country
        FROM quotepi p LEFT JOIN db_masters.party c ON c.id = p.customerid WHERE p.id = piid;
    SET v_id = LAST_INSERT_ID();
    INSERT INTO db_sop.customerorderdetail (orderid, itemid, billingdescription, uom, gstid, igstrate, sgstrate, cgstrate, cessrate, basicamount, mrp, rate,
        netrate, orderedquantity, itemdiscpercent, itemdiscamt, netamt, igstamt, cgstamt, sgstamt, cessamt, totalamt, remarks, qtyalreadydispatched,
        coid, boid, fyid, focqty)
      SELECT v_id, d.itemid, d.billingdescription, d.uom, d.gstid, d.igstrate, d.sgstrate, d.cgstrate, d.cessrate, d.basicamount, d.mrp, d.rate,
             d.netrate, d.orderedquantity, d.itemdiscpercent, d.itemdiscamt, d.netamt, d.igstamt, d.cgstamt, d.sgstamt, d.cessamt, d.totalamt, d.remarks, 0,
             v_coid, boid, v_fyid, d.focqty
        FROM quotepidetail d WHERE d.piid = piid ORDER BY d.id;
    UPDATE quotepi p SET p.isconverttoorder = 1 WHERE p.id = piid;
    UPDATE quoteheader q JOIN quotepi p ON p.quoteid = q.id SET q.orderstatus = 'Ordered' WHERE p.id = piid;
    UPDATE enqheader h JOIN quoteheader q ON q.enqid = h.id JOIN quotepi p ON p.quoteid = q.id SET h.enqstatus = 6 WHERE p.id = piid;
    SELECT v_id AS id, v_no AS oano, 'Customer order made from the proforma invoice' AS message;
  END IF;
END //

-- A page of the customers (type 'C') or prospects ('P'; both when blank), name/phone/e-mail LIKE search, then the count.
CREATE PROCEDURE pr_getcustomerorprspect(PageNumber INT, Pagesize INT, coid INT, boid INT, type CHAR(1), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS p.id, p.name, p.partytype, p.address1, p.address2, p.city, p.state, p.pin, p.gstin, p.mobile_number, p.phone_number, p.email,
         p.zone, p.region, p.mktguserid
    FROM db_masters.party p
   WHERE p.partytype IN ('C', 'P') AND (IFNULL(type, '') = '' OR p.partytype = type) AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR p.mobile_number LIKE CONCAT('%', search, '%') OR p.email LIKE CONCAT('%', search, '%'))
   ORDER BY p.name LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The customers or prospects with how many enquiries, quotations, PIs and orders each has.
CREATE PROCEDURE reports_customerporspect_fy_report(coid INT, boid INT, customertype CHAR(1), search VARCHAR(200))
BEGIN
  SELECT p.id, p.name, p.partytype, p.mobile_number, p.email,
         (SELECT COUNT(*) FROM enqheader h WHERE h.customerid = p.id) AS enquiries,
         (SELECT COUNT(*) FROM quoteheader q WHERE q.customerid = p.id) AS quotations,
         (SELECT COUNT(*) FROM quotepi i WHERE i.customerid = p.id) AS proformainvoices,
         (SELECT IFNULL(SUM(q.orderamt), 0) FROM quoteheader q WHERE q.customerid = p.id) AS quotedamount
    FROM db_masters.party p
   WHERE p.partytype IN ('C', 'P') AND (IFNULL(customertype, '') = '' OR p.partytype = customertype) AND (IFNULL(coid, 0) = 0 OR p.coid = coid)
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%'))
   ORDER BY p.name;
END //

-- A page of the contacts of customer or prospect custorprospectid, then the count.
CREATE PROCEDURE pr_getcustomerorprspecontact(PageNumber INT, Pagesize INT, coid INT, boid INT, type CHAR(1), custorprospectid BIGINT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(Pagesize, 0) > 0, Pagesize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(Pagesize, 0) > 0, Pagesize, 0);
  SELECT SQL_CALC_FOUND_ROWS c.id, c.partyid, p.name AS partyname, c.name, c.mobile, c.phone, c.email, c.designation, c.department
    FROM db_masters.party_contacts c JOIN db_masters.party p ON p.id = c.partyid
   WHERE c.partyid = custorprospectid AND (IFNULL(type, '') = '' OR p.partytype = type) AND c.isactive = 1
   ORDER BY c.id LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- statementtype Insert adds the tender items of tenderitem_tvp, Update changes them by id, Delete removes them.
-- Answers id and message; id 0 when a name is missing or already taken by another tender item of the company.
CREATE PROCEDURE pr_savetenderitemmaster(statementtype VARCHAR(20), fyid INT, tenderitem_tvp LONGTEXT)
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_tender;
  CREATE TEMPORARY TABLE tmp_tender AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.catid, '') AS catid, TRIM(j.name) AS name, j.description, NULLIF(j.brandid, '') AS brandid, j.units,
           j.technicalspecs, j.remarks, j.code, NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.userid, '') AS userid
      FROM JSON_TABLE(tenderitem_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', catid VARCHAR(20) PATH '$.catid', name VARCHAR(300) PATH '$.name',
             description VARCHAR(1000) PATH '$.description', brandid VARCHAR(20) PATH '$.brandid', units VARCHAR(50) PATH '$.units',
             technicalspecs VARCHAR(2000) PATH '$.technicalspecs', remarks VARCHAR(500) PATH '$.remarks', code VARCHAR(100) PATH '$.code',
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', userid VARCHAR(20) PATH '$.userid')) j;
  IF statementtype = 'Delete' THEN
    DELETE t FROM tenderitem t JOIN tmp_tender x ON x.id = t.id;
    SELECT (SELECT x.id FROM tmp_tender x LIMIT 1) AS id, 'Deleted successfully' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_tender x WHERE IFNULL(x.name, '') = '') OR NOT EXISTS (SELECT 1 FROM tmp_tender x) THEN
    SELECT 0 AS id, 'Item name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_tender x JOIN tenderitem t ON t.name = x.name AND t.coid <=> x.coid
                  AND t.id <> IF(statementtype = 'Update', IFNULL(x.id, 0), 0)) THEN
    SELECT 0 AS id, 'Item already exists' AS message;
  ELSEIF statementtype = 'Update' THEN
    UPDATE tenderitem t JOIN tmp_tender x ON x.id = t.id
       SET t.catid = x.catid, t.name = x.name, t.description = x.description, t.brandid = x.brandid, t.units = x.units, t.technicalspecs = x.technicalspecs,
           t.remarks = x.remarks, t.code = x.code, t.userid = x.userid;
    SELECT (SELECT x.id FROM tmp_tender x LIMIT 1) AS id, 'Updated successfully' AS message;
  ELSE
    INSERT INTO tenderitem (catid, name, description, brandid, units, technicalspecs, remarks, code, coid, boid, userid)
      SELECT x.catid, x.name, x.description, x.brandid, x.units, x.technicalspecs, x.remarks, x.code, x.coid, x.boid, x.userid FROM tmp_tender x;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_tender;
END //

-- Whether a tender item of that name exists in the company: its id and name, or no row.
CREATE PROCEDURE pr_checkduplicate_item(coid INT, boid INT, userid INT, itemname VARCHAR(300))
BEGIN
  SELECT t.id, t.name, 'Item already exists' AS message FROM tenderitem t WHERE t.name = TRIM(itemname) AND t.coid <=> coid;
END //

-- The marketing terms and conditions of a kind (type; all when 0).
CREATE PROCEDURE pr_marketingterms(coid INT, boid INT, type INT)
BEGIN
  SELECT t.id, t.name, t.type FROM marketingterms t WHERE t.isactive = 1 AND t.coid <=> coid AND (IFNULL(type, 0) = 0 OR t.type = type) ORDER BY t.id;
END //

-- The marketing reports' filters: users, customers and prospects, business segments, enquiry statuses, zones, regions, states,
-- enquiry types, sources, sizes, stages; type is the report asking.
CREATE PROCEDURE pr_report_commanapiformarketing(coid INT, boid INT, fyid INT, type VARCHAR(20))
BEGIN
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT p.id, p.name, p.partytype FROM db_masters.party p WHERE p.partytype IN ('C', 'P') AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT b.id, b.name FROM db_masters.businesssegment b ORDER BY b.id;
  SELECT s.id, s.name FROM enqstatus s ORDER BY s.id;
  SELECT z.id, z.name FROM db_masters.zone z ORDER BY z.name;
  SELECT r.id, r.name FROM db_masters.region r ORDER BY r.name;
  SELECT s.id, s.name FROM db_masters.state s ORDER BY s.name;
  SELECT m.id, m.name, m.type FROM mktgmaster m WHERE m.type IN ('enqtype', 'source', 'size', 'stage') ORDER BY m.type, m.id;
END //

-- The marketing register between fromdate and todate with the filters given: reportid 2 the quotations, 3 the PIs, otherwise the enquiries.
CREATE PROCEDURE reports_marketingregister(coid INT, boid INT, fyid INT, userid INT, fromdate DATE, todate DATE, customertype CHAR(1), bsegmt INT, status INT,
    zone INT, region INT, mktgexec INT, state INT, enqtype INT, enqsourceid INT, buisnesssizeid INT, enqstage INT, customerid BIGINT, associateid INT, reportid INT)
BEGIN
  IF reportid = 2 THEN
    SELECT q.id AS quoteid, q.quoteno, q.quotedate, q.enqNo, IFNULL(p.name, q.customername) AS custname, u.name AS marketexecutive, q.basicamt, q.netamt,
           q.orderamt, q.orderstatus
      FROM quoteheader q LEFT JOIN db_masters.party p ON p.id = q.customerid LEFT JOIN db_general.users u ON u.id = q.marketexecutive
     WHERE q.coid <=> coid AND (fromdate IS NULL OR q.quotedate >= fromdate) AND (todate IS NULL OR q.quotedate <= todate)
       AND (IFNULL(customerid, 0) = 0 OR q.customerid = customerid) AND (IFNULL(mktgexec, 0) = 0 OR q.marketexecutive = mktgexec)
       AND (IFNULL(customertype, '') = '' OR p.partytype = customertype) AND (IFNULL(zone, 0) = 0 OR p.zone = zone) AND (IFNULL(region, 0) = 0 OR p.region = region)
     ORDER BY q.quotedate, q.id;
  ELSEIF reportid = 3 THEN
    SELECT i.id AS piid, i.pino, i.pidate, i.quoteNo, IFNULL(p.name, i.customername) AS custname, i.totalamt, i.isconverttoorder
      FROM quotepi i LEFT JOIN db_masters.party p ON p.id = i.customerid
     WHERE i.coid <=> coid AND (fromdate IS NULL OR i.pidate >= fromdate) AND (todate IS NULL OR i.pidate <= todate)
       AND (IFNULL(customerid, 0) = 0 OR i.customerid = customerid) AND (IFNULL(customertype, '') = '' OR p.partytype = customertype)
     ORDER BY i.pidate, i.id;
  ELSE
    SELECT h.id AS enqid, h.enqno, h.enqdate, IFNULL(p.name, h.customername) AS custname, p.partytype, u.name AS marketexecutive, s.name AS statusname,
           h.quoteNo, h.nextfollowupdate, (SELECT COUNT(*) FROM enqdetail d WHERE d.enqid = h.id) AS items
      FROM enqheader h LEFT JOIN db_masters.party p ON p.id = h.customerid LEFT JOIN db_general.users u ON u.id = h.marketexecutive
      LEFT JOIN enqstatus s ON s.id = h.enqstatus
     WHERE h.coid <=> coid AND (fromdate IS NULL OR h.enqdate >= fromdate) AND (todate IS NULL OR h.enqdate <= todate)
       AND (IFNULL(userid, 0) = 0 OR h.userid = userid OR h.marketexecutive = userid) AND (IFNULL(customertype, '') = '' OR p.partytype = customertype)
       AND (IFNULL(bsegmt, 0) = 0 OR h.businesssegment = bsegmt) AND (IFNULL(status, 0) = 0 OR h.enqstatus = status)
       AND (IFNULL(zone, 0) = 0 OR p.zone = zone) AND (IFNULL(region, 0) = 0 OR p.region = region) AND (IFNULL(mktgexec, 0) = 0 OR h.marketexecutive = mktgexec)
       AND (IFNULL(state, 0) = 0 OR h.state = state) AND (IFNULL(enqtype, 0) = 0 OR h.enqType = enqtype)
       AND (IFNULL(enqsourceid, 0) = 0 OR h.enqsourceid = enqsourceid) AND (IFNULL(buisnesssizeid, 0) = 0 OR h.buisnesssizeid = buisnesssizeid)
       AND (IFNULL(enqstage, 0) = 0 OR h.enqstage = enqstage) AND (IFNULL(customerid, 0) = 0 OR h.customerid = customerid)
       AND (IFNULL(associateid, 0) = 0 OR h.dealerid = associateid)
     ORDER BY h.enqdate, h.id;
  END IF;
END //

-- The customers and prospects of a marketing user (party.mktguserid, or enquiries the user handled) with their enquiry and quotation counts.
CREATE PROCEDURE reports_userwiseclientsregister(coid INT, boid INT, fyid INT, userid INT, search VARCHAR(200))
BEGIN
  SELECT p.id, p.name, p.partytype, p.mobile_number, p.email,
         (SELECT COUNT(*) FROM enqheader h WHERE h.customerid = p.id AND (IFNULL(userid, 0) = 0 OR h.marketexecutive = userid OR h.userid = userid)) AS enquiries,
         (SELECT COUNT(*) FROM quoteheader q WHERE q.customerid = p.id AND (IFNULL(userid, 0) = 0 OR q.marketexecutive = userid OR q.userid = userid)) AS quotations
    FROM db_masters.party p
   WHERE p.partytype IN ('C', 'P') AND (IFNULL(coid, 0) = 0 OR p.coid = coid) AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%'))
     AND (IFNULL(userid, 0) = 0 OR p.mktguserid = userid
          OR EXISTS (SELECT 1 FROM enqheader h WHERE h.customerid = p.id AND (h.marketexecutive = userid OR h.userid = userid)))
   ORDER BY p.name;
END //

-- A page of the customer ratings (customer name or remarks LIKE search), then the count.
CREATE PROCEDURE pr_getcustomersratinglist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                           userid VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS r.*, p.name AS customername FROM customerrating r LEFT JOIN db_masters.party p ON p.id = r.customerid
   WHERE r.coid <=> coid AND IFNULL(r.isactive, 1) = 1
     AND (IFNULL(search, '') = '' OR p.name LIKE CONCAT('%', search, '%') OR r.remarks LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sort = 'customername', p.name, LPAD(r.id, 10, '0')) LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- statementtype Insert adds the ratings of customerrating_tvp, Update replaces them by id. Answers id and message; id 0 without a customer.
CREATE PROCEDURE pr_save_customerrating(statementtype VARCHAR(20), userid INT, customerrating_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT;
  SELECT NULLIF(j.id, '') INTO v_id FROM JSON_TABLE(customerrating_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id')) j LIMIT 1;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF EXISTS (SELECT 1 FROM JSON_TABLE(customerrating_tvp, '$[*]' COLUMNS(customerid VARCHAR(20) PATH '$.customerid')) j WHERE IFNULL(j.customerid, '') = '') THEN
    SELECT 0 AS id, 'Customer is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM customerrating r WHERE r.id = v_id) THEN
    SELECT 0 AS id, 'Rating not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      DELETE r FROM customerrating r WHERE r.id = v_id;
    END IF;
    INSERT INTO customerrating (id, customerid, rating, remarks, monthlyproduction, shiptoid, eqpttype, pyttypeid, transportid, businesssegmentid, procuringfrom,
      deliverytypeid, itemsreqid, make, model, coid, boid, fyid, isactive, createdby, createdon, modifiedby, modifiedon, followup, nextfollowupon)
      SELECT IF(statementtype = 'Update', v_id, NULL), NULLIF(j.customerid, ''), NULLIF(j.rating, ''), j.remarks, NULLIF(j.monthlyproduction, ''),
             NULLIF(j.shiptoid, ''), j.eqpttype, NULLIF(j.pyttypeid, ''), NULLIF(j.transportid, ''), NULLIF(j.businesssegmentid, ''), j.procuringfrom,
             NULLIF(j.deliverytypeid, ''), NULLIF(j.itemsreqid, ''), j.make, j.model, NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''),
             IFNULL(NULLIF(j.isactive, ''), '1') IN ('1', 'true', 'True'), IFNULL(NULLIF(j.createdby, ''), userid),
             IFNULL(db_general.fn_todate(j.createdon), CURDATE()), NULLIF(j.modifiedby, ''), db_general.fn_todate(j.modifiedon),
             NULLIF(j.followup, ''), db_general.fn_todate(j.nextfollowupon)
        FROM JSON_TABLE(customerrating_tvp, '$[*]' COLUMNS(
             id VARCHAR(40) PATH '$.id', customerid VARCHAR(40) PATH '$.customerid', rating VARCHAR(40) PATH '$.rating',
             remarks VARCHAR(1000) PATH '$.remarks', monthlyproduction VARCHAR(40) PATH '$.monthlyproduction', shiptoid VARCHAR(40) PATH '$.shiptoid',
             eqpttype VARCHAR(1000) PATH '$.eqpttype', pyttypeid VARCHAR(40) PATH '$.pyttypeid', transportid VARCHAR(40) PATH '$.transportid',
             businesssegmentid VARCHAR(40) PATH '$.businesssegmentid', procuringfrom VARCHAR(1000) PATH '$.procuringfrom',
             deliverytypeid VARCHAR(40) PATH '$.deliverytypeid', itemsreqid VARCHAR(40) PATH '$.itemsreqid', make VARCHAR(1000) PATH '$.make',
             model VARCHAR(1000) PATH '$.model', coid VARCHAR(40) PATH '$.coid', boid VARCHAR(40) PATH '$.boid', fyid VARCHAR(40) PATH '$.fyid',
             isactive VARCHAR(40) PATH '$.isactive', createdby VARCHAR(40) PATH '$.createdby', createdon VARCHAR(40) PATH '$.createdon',
             modifiedby VARCHAR(40) PATH '$.modifiedby', modifiedon VARCHAR(40) PATH '$.modifiedon', followup VARCHAR(40) PATH '$.followup',
             nextfollowupon VARCHAR(40) PATH '$.nextfollowupon')) j LIMIT 1;
    SET v_id = IF(statementtype = 'Update', v_id, LAST_INSERT_ID());
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- The sales forecast screen's look-ups: marketing executives, enquiry types, customers and prospects, items.
CREATE PROCEDURE pr_commonapisaleforecast(coid INT, boid INT, fyid INT, userid INT)
BEGIN
  SELECT u.id, u.name FROM db_general.users u WHERE u.isactive = 1 ORDER BY u.name;
  SELECT m.id, m.name FROM mktgmaster m WHERE m.type = 'enqtype' ORDER BY m.id;
  SELECT p.id, p.name, p.partytype FROM db_masters.party p WHERE p.partytype IN ('C', 'P') AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i WHERE i.isactive = 1 ORDER BY i.itemname;
END //

-- A sales forecast: header, then its lines with customer and item names and the amount ordered so far (customer orders of the period).
CREATE PROCEDURE pr_getsaleforecastdata(coid INT, boid INT, saleforecastid BIGINT, userid INT)
BEGIN
  SELECT f.*, u.name AS mktexecname FROM saleforecast f LEFT JOIN db_general.users u ON u.id = f.mktexec WHERE f.id = saleforecastid;
  SELECT d.*, p.name AS customername, i.itemname FROM saleforecastdetail d LEFT JOIN db_masters.party p ON p.id = d.customerid
    LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.saleforcastid = saleforecastid ORDER BY d.id;
END //

-- A page of the sales forecasts (executive name LIKE search; periods overlapping fromdate..todate; executive mktexecid), then the count.
CREATE PROCEDURE pr_getsaleforecastlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
                                        fromdate VARCHAR(30), todate VARCHAR(30), mktexecid INT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS f.id, f.mktexec, u.name AS mktexecname, f.enqtypeid, m.name AS enqtype, f.fromdate, f.todate,
         (SELECT IFNULL(SUM(d.amt), 0) FROM saleforecastdetail d WHERE d.saleforcastid = f.id) AS forecastamt,
         (SELECT IFNULL(SUM(d.achievedamt), 0) FROM saleforecastdetail d WHERE d.saleforcastid = f.id) AS achievedamt
    FROM saleforecast f LEFT JOIN db_general.users u ON u.id = f.mktexec LEFT JOIN mktgmaster m ON m.id = f.enqtypeid
   WHERE f.coid <=> coid AND IFNULL(f.isactive, 1) = 1 AND (IFNULL(mktexecid, 0) = 0 OR f.mktexec = mktexecid)
     AND (IFNULL(search, '') = '' OR u.name LIKE CONCAT('%', search, '%'))
     AND (db_general.fn_todate(fromdate) IS NULL OR f.todate >= db_general.fn_todate(fromdate))
     AND (db_general.fn_todate(todate) IS NULL OR f.fromdate <= db_general.fn_todate(todate))
   ORDER BY f.id DESC LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- statementtype Insert adds a forecast (hdrrarray_tvp) with its lines (dtlrarray_tvp); Update replaces them. Answers id and message;
-- id 0 without an executive or a period, or for an unknown forecast.
CREATE PROCEDURE pr_savesaleforecastdata(statementtype VARCHAR(20), userid INT, hdrrarray_tvp LONGTEXT, dtlrarray_tvp LONGTEXT)
BEGIN
  DECLARE v_id INT; DECLARE v_exec VARCHAR(20); DECLARE v_from DATE; DECLARE v_to DATE;
  SELECT NULLIF(j.id, ''), NULLIF(j.mktexec, ''), db_general.fn_todate(j.fromdate), db_general.fn_todate(j.todate) INTO v_id, v_exec, v_from, v_to
    FROM JSON_TABLE(hdrrarray_tvp, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', mktexec VARCHAR(20) PATH '$.mktexec', fromdate VARCHAR(30) PATH '$.fromdate',
                                                todate VARCHAR(30) PATH '$.todate')) j LIMIT 1;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF v_exec IS NULL OR v_from IS NULL OR v_to IS NULL OR v_to < v_from THEN
    SELECT 0 AS id, 'Executive and a period are required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM saleforecast f WHERE f.id = v_id) THEN
    SELECT 0 AS id, 'Forecast not found' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      DELETE f FROM saleforecast f WHERE f.id = v_id;
      DELETE d FROM saleforecastdetail d WHERE d.saleforcastid = v_id;
    ELSE
      SET v_id = NULL;
    END IF;
    INSERT INTO saleforecast (id, mktexec, enqtypeid, fromdate, todate, coid, boid, fyid, isactive, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, NULLIF(j.mktexec, ''), NULLIF(j.enqtypeid, ''), db_general.fn_todate(j.fromdate), db_general.fn_todate(j.todate),
             NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.fyid, ''), IFNULL(NULLIF(j.isactive, ''), '1') IN ('1', 'true', 'True'),
             IFNULL(NULLIF(j.createdby, ''), userid), IFNULL(db_general.fn_todate(j.createdon), CURDATE()), NULLIF(j.modifiedby, ''),
             db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(hdrrarray_tvp, '$[*]' COLUMNS(
             id VARCHAR(40) PATH '$.id', mktexec VARCHAR(40) PATH '$.mktexec', enqtypeid VARCHAR(40) PATH '$.enqtypeid',
             fromdate VARCHAR(40) PATH '$.fromdate', todate VARCHAR(40) PATH '$.todate', coid VARCHAR(40) PATH '$.coid',
             boid VARCHAR(40) PATH '$.boid', fyid VARCHAR(40) PATH '$.fyid', isactive VARCHAR(40) PATH '$.isactive',
             createdby VARCHAR(40) PATH '$.createdby', createdon VARCHAR(40) PATH '$.createdon', modifiedby VARCHAR(40) PATH '$.modifiedby',
             modifiedon VARCHAR(40) PATH '$.modifiedon')) j LIMIT 1;
    SET v_id = IFNULL(v_id, LAST_INSERT_ID());
    INSERT INTO saleforecastdetail (saleforcastid, customertype, customerid, itemid, qty, amt, expecteddate, isactive, achievedamt, remarks)
      SELECT v_id, j.customertype, NULLIF(j.customerid, ''), NULLIF(j.itemid, ''), NULLIF(j.qty, ''), NULLIF(j.amt, ''),
             db_general.fn_todate(j.expecteddate), IFNULL(NULLIF(j.isactive, ''), '1') IN ('1', 'true', 'True'), NULLIF(j.achievedamt, ''), j.remarks
        FROM JSON_TABLE(IFNULL(dtlrarray_tvp, '[]'), '$[*]' COLUMNS(
             customertype VARCHAR(1000) PATH '$.customertype', customerid VARCHAR(40) PATH '$.customerid', itemid VARCHAR(40) PATH '$.itemid',
             qty VARCHAR(40) PATH '$.qty', amt VARCHAR(40) PATH '$.amt', expecteddate VARCHAR(40) PATH '$.expecteddate',
             isactive VARCHAR(40) PATH '$.isactive', achievedamt VARCHAR(40) PATH '$.achievedamt', remarks VARCHAR(1000) PATH '$.remarks')) j;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

DELIMITER ;
