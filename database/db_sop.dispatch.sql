-- db_sop, dispatch advices: a dispatch advice (DA) of the lines of confirmed customer orders, its arrays,
-- confirmation by sales, check and approval, acceptance by dispatch (which adds the quantities to the orders' qtyalreadydispatched)
-- and conversion of an accepted DA into a proforma (db_sop.salesinvoice).
-- status: Open, Confirmed, Accepted, Cancelled.
CREATE TABLE dispatchadvice (
  id BIGINT AUTO_INCREMENT PRIMARY KEY,
  coid BIGINT,
  boid BIGINT,
  irdid BIGINT,
  oaids VARCHAR(200),
  invprefix VARCHAR(200),
  invpostfix VARCHAR(200),
  billseriesid BIGINT,
  dano VARCHAR(200),
  dadate DATE,
  wono VARCHAR(200),
  wodate DATE,
  customerid BIGINT,
  customername VARCHAR(200),
  customeraddr1 TEXT,
  customeraddr2 TEXT,
  city VARCHAR(200),
  state VARCHAR(200),
  pin VARCHAR(200),
  country VARCHAR(200),
  phone VARCHAR(200),
  customergstno VARCHAR(200),
  billtocustomerid BIGINT,
  billtocustomername VARCHAR(200),
  billtocustomeraddr1 TEXT,
  billtocustomeraddr2 TEXT,
  billtocity VARCHAR(200),
  billtostate VARCHAR(200),
  billtopin VARCHAR(200),
  billtocountry VARCHAR(200),
  billtophone VARCHAR(200),
  billtocustomergstno VARCHAR(200),
  consigneeid BIGINT,
  consigneecustomername VARCHAR(200),
  consigneecustomeraddr1 TEXT,
  consigneecustomeraddr2 TEXT,
  consigneecity VARCHAR(200),
  consigneestate VARCHAR(200),
  consigneepin VARCHAR(200),
  consigneecountry VARCHAR(200),
  consigneecustomergstno VARCHAR(200),
  freight VARCHAR(200),
  pytdetailid BIGINT,
  pytdetail TEXT,
  specialinstruction TEXT,
  remarks TEXT,
  userid BIGINT,
  fyid BIGINT,
  confirmed VARCHAR(200),
  confirmedbyuserid BIGINT,
  confirmedon DATE,
  revisedbyuserid BIGINT,
  revisedon DATE,
  cancelledon DATE,
  cancelledbyuserid BIGINT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  ordertype VARCHAR(200),
  revisedno VARCHAR(200),
  deliverytypeid BIGINT,
  pendingamount DECIMAL(18,4),
  freightamount DECIMAL(18,4),
  freighttypeid BIGINT,
  deliveryarea VARCHAR(200),
  tobecheckedby VARCHAR(200),
  status VARCHAR(20) NOT NULL DEFAULT 'Open', checkedby INT, checkedon DATETIME, checkedremarks TEXT, approvedby INT,
  approvedon DATETIME, approvedremarks TEXT, acceptedby INT, acceptedon DATETIME, dispatchremarks TEXT,
  cancelledreason TEXT, proformaid BIGINT);
CREATE TABLE dispatchadvicedetail (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  fyid BIGINT,
  oano VARCHAR(200),
  oaid BIGINT,
  itemid BIGINT,
  uom VARCHAR(200),
  hsncode VARCHAR(200),
  gstid BIGINT,
  orderedquantity DECIMAL(18,4),
  qtybooked DECIMAL(18,4),
  qtytodispatch DECIMAL(18,4),
  totalamt DECIMAL(18,4),
  collectedfrom VARCHAR(200),
  collectfrmdate DATE,
  remarks TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE,
  dispatched_qty DECIMAL(18,4),
  dispatchremarks TEXT,
  rate DECIMAL(18,4),
  nextdeliverydate DATE,
  igstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4),
  cgstamt DECIMAL(18,4));
CREATE TABLE dispatchpackinglist (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  catno VARCHAR(200),
  couriertype VARCHAR(200),
  description TEXT,
  qty DECIMAL(18,4),
  unit VARCHAR(200),
  netweight DECIMAL(18,4),
  grossweight DECIMAL(18,4),
  length VARCHAR(200),
  breadth VARCHAR(200),
  height VARCHAR(200),
  totalweight DECIMAL(18,4),
  amount DECIMAL(18,4),
  packingtypeid BIGINT,
  packingmaterialid BIGINT,
  shiptypeid BIGINT,
  machineref VARCHAR(200),
  partref VARCHAR(200));
CREATE TABLE dispatchexpcarriage (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  precarriageby VARCHAR(200),
  placeofreceiptbyprecarriage VARCHAR(200),
  vesselflightno VARCHAR(200),
  portofloading VARCHAR(200),
  portofdischarge VARCHAR(200),
  postcarriageby VARCHAR(200),
  placeofreceiptbypostcarriage VARCHAR(200),
  finaldestination VARCHAR(200),
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE dispatchpackinginstruction (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  srno VARCHAR(200),
  packinginstructionid BIGINT,
  packinginstruction TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE dispatchpaymentterm (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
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
CREATE TABLE dispatchlc (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  lcno VARCHAR(200),
  lcdate DATE,
  lcamendmentno VARCHAR(200),
  lcamendmentdate DATE,
  lcdescription TEXT,
  lcbankname VARCHAR(200),
  lcbankbranch VARCHAR(200),
  lcareacode VARCHAR(200),
  lctinno VARCHAR(200),
  lcvatno VARCHAR(200),
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE dispatchtnc (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  srno VARCHAR(200),
  termsandconditionsid BIGINT,
  termsandcondition TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE dispatchdelivery (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  itemid BIGINT,
  remarks TEXT,
  deliverydate DATE,
  qtytobedispatch DECIMAL(18,4),
  dispatchqty DECIMAL(18,4),
  dispatchon DATE,
  deliverydatebyproduction DATE);
CREATE TABLE dispatchdocuments (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  srno VARCHAR(200),
  documentid BIGINT,
  documentinfo TEXT,
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE dispatchtransport (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  dispatchqty DECIMAL(18,4),
  dispatchdate DATE,
  expecteddeliverydate DATE,
  glrno VARCHAR(200),
  glrdate DATE,
  transportid BIGINT,
  transportname VARCHAR(200),
  vehicleno VARCHAR(200),
  weight DECIMAL(18,4),
  createdby VARCHAR(200),
  createdon DATE,
  modifiedby VARCHAR(200),
  modifiedon DATE);
CREATE TABLE dispatchlevies (
  id BIGINT AUTO_INCREMENT PRIMARY KEY, daid BIGINT NOT NULL,
  levyid BIGINT,
  quantity DECIMAL(18,4),
  rate DECIMAL(18,4),
  amount DECIMAL(18,4),
  hsncode VARCHAR(200),
  gstid BIGINT,
  igstamt DECIMAL(18,4),
  cgstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4),
  igstrate DECIMAL(18,4),
  cgstrate DECIMAL(18,4),
  sgstrate DECIMAL(18,4));

DELIMITER //

-- Saves a DA with its arrays (Insert, or Update of an Open DA whose id is given); a blank dano takes the next number.
-- Answers id, dano and message; id 0 when the customer is missing, the number is taken, or the DA is unknown or no longer Open.
CREATE PROCEDURE pr_savedispatchadvice(statementtype VARCHAR(20), userid INT, daheader LONGTEXT, dadetail LONGTEXT, dapackinglist LONGTEXT,
  daexpcarriage LONGTEXT, dapackinginstructions LONGTEXT, dapaymentterms LONGTEXT, dalcarray LONGTEXT, datermsandconditionarray LONGTEXT,
  dadeliveryschedule LONGTEXT, dadocumentsrequiredarray LONGTEXT, datransport LONGTEXT, dalevies LONGTEXT)
BEGIN
  DECLARE v_id BIGINT; DECLARE v_dano VARCHAR(200); DECLARE v_cust BIGINT; DECLARE v_coid INT; DECLARE v_fyid INT;
  SELECT NULLIF(j.id, ''), NULLIF(TRIM(j.dano), ''), NULLIF(j.customerid, ''), NULLIF(j.coid, ''), NULLIF(j.fyid, '')
    INTO v_id, v_dano, v_cust, v_coid, v_fyid
    FROM JSON_TABLE(daheader, '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', dano VARCHAR(200) PATH '$.dano', customerid VARCHAR(20) PATH '$.customerid',
           coid VARCHAR(20) PATH '$.coid', fyid VARCHAR(20) PATH '$.fyid')) j LIMIT 1;
  IF statementtype = 'Update' THEN
    SELECT IFNULL(v_dano, d.dano) INTO v_dano FROM dispatchadvice d WHERE d.id = v_id;
  ELSEIF v_dano IS NULL THEN
    SELECT CAST(IFNULL(MAX(CAST(d.dano AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_dano FROM dispatchadvice d WHERE d.coid <=> v_coid AND d.fyid <=> v_fyid;
  END IF;
  IF statementtype NOT IN ('Insert', 'Update') THEN
    SELECT 0 AS id, NULL AS dano, CONCAT('Unknown statement type ', statementtype) AS message;
  ELSEIF NOT EXISTS (SELECT 1 FROM db_masters.party p WHERE p.id = v_cust AND p.partytype = 'C') THEN
    SELECT 0 AS id, NULL AS dano, 'Customer is required' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM dispatchadvice d WHERE d.id = v_id AND d.status = 'Open') THEN
    SELECT 0 AS id, v_dano AS dano, 'Dispatch advice not found or no longer open' AS message;
  ELSEIF EXISTS (SELECT 1 FROM dispatchadvice d WHERE d.dano = v_dano AND d.coid <=> v_coid AND d.fyid <=> v_fyid AND d.id <> IFNULL(v_id, 0)) THEN
    SELECT 0 AS id, v_dano AS dano, 'Dispatch advice number already exists' AS message;
  ELSE
    CREATE OR REPLACE TEMPORARY TABLE tmp_daheader AS SELECT j.* FROM JSON_TABLE(IFNULL(daheader, '[]'), '$[*]' COLUMNS(
             id TEXT PATH '$.id', coid TEXT PATH '$.coid', boid TEXT PATH '$.boid', irdid TEXT PATH '$.irdid',
             oaids TEXT PATH '$.oaids', invprefix TEXT PATH '$.invprefix', invpostfix TEXT PATH '$.invpostfix',
             billseriesid TEXT PATH '$.billseriesid', dano TEXT PATH '$.dano', dadate TEXT PATH '$.dadate',
             wono TEXT PATH '$.wono', wodate TEXT PATH '$.wodate', customerid TEXT PATH '$.customerid',
             customername TEXT PATH '$.customername', customeraddr1 TEXT PATH '$.customeraddr1',
             customeraddr2 TEXT PATH '$.customeraddr2', city TEXT PATH '$.city', state TEXT PATH '$.state',
             pin TEXT PATH '$.pin', country TEXT PATH '$.country', phone TEXT PATH '$.phone',
             customergstno TEXT PATH '$.customergstno', billtocustomerid TEXT PATH '$.billtocustomerid',
             billtocustomername TEXT PATH '$.billtocustomername', billtocustomeraddr1 TEXT PATH '$.billtocustomeraddr1',
             billtocustomeraddr2 TEXT PATH '$.billtocustomeraddr2', billtocity TEXT PATH '$.billtocity',
             billtostate TEXT PATH '$.billtostate', billtopin TEXT PATH '$.billtopin',
             billtocountry TEXT PATH '$.billtocountry', billtophone TEXT PATH '$.billtophone',
             billtocustomergstno TEXT PATH '$.billtocustomergstno', consigneeid TEXT PATH '$.consigneeid',
             consigneecustomername TEXT PATH '$.consigneecustomername',
             consigneecustomeraddr1 TEXT PATH '$.consigneecustomeraddr1',
             consigneecustomeraddr2 TEXT PATH '$.consigneecustomeraddr2', consigneecity TEXT PATH '$.consigneecity',
             consigneestate TEXT PATH '$.consigneestate', consigneepin TEXT PATH '$.consigneepin',
             consigneecountry TEXT PATH '$.consigneecountry', consigneecustomergstno TEXT PATH '$.consigneecustomergstno',
             freight TEXT PATH '$.freight', pytdetailid TEXT PATH '$.pytdetailid', pytdetail TEXT PATH '$.pytdetail',
             specialinstruction TEXT PATH '$.specialinstruction', remarks TEXT PATH '$.remarks',
             userid TEXT PATH '$.userid', fyid TEXT PATH '$.fyid', confirmed TEXT PATH '$.confirmed',
             confirmedbyuserid TEXT PATH '$.confirmedbyuserid', confirmedon TEXT PATH '$.confirmedon',
             revisedbyuserid TEXT PATH '$.revisedbyuserid', revisedon TEXT PATH '$.revisedon',
             cancelledon TEXT PATH '$.cancelledon', cancelledbyuserid TEXT PATH '$.cancelledbyuserid',
             createdby TEXT PATH '$.createdby', createdon TEXT PATH '$.createdon', modifiedby TEXT PATH '$.modifiedby',
             modifiedon TEXT PATH '$.modifiedon', ordertype TEXT PATH '$.ordertype', revisedno TEXT PATH '$.revisedno',
             deliverytypeid TEXT PATH '$.deliverytypeid', pendingamount TEXT PATH '$.pendingamount',
             freightamount TEXT PATH '$.freightamount', freighttypeid TEXT PATH '$.freighttypeid',
             deliveryarea TEXT PATH '$.deliveryarea', tobecheckedby TEXT PATH '$.tobecheckedby')) j;
    IF statementtype = 'Insert' THEN
      INSERT INTO dispatchadvice (coid, boid, irdid, oaids, invprefix, invpostfix, billseriesid, dano, dadate, wono, wodate, customerid, customername, customeraddr1,
         customeraddr2, city, state, pin, country, phone, customergstno, billtocustomerid, billtocustomername, billtocustomeraddr1,
         billtocustomeraddr2, billtocity, billtostate, billtopin, billtocountry, billtophone, billtocustomergstno, consigneeid,
         consigneecustomername, consigneecustomeraddr1, consigneecustomeraddr2, consigneecity, consigneestate, consigneepin,
         consigneecountry, consigneecustomergstno, freight, pytdetailid, pytdetail, specialinstruction, remarks, userid, fyid, confirmed,
         confirmedbyuserid, confirmedon, revisedbyuserid, revisedon, cancelledon, cancelledbyuserid, createdby, createdon, modifiedby,
         modifiedon, ordertype, revisedno, deliverytypeid, pendingamount, freightamount, freighttypeid, deliveryarea, tobecheckedby)
      SELECT NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.irdid, ''), j.oaids, j.invprefix, j.invpostfix, NULLIF(j.billseriesid, ''),
         v_dano, db_general.fn_todate(j.dadate), j.wono, db_general.fn_todate(j.wodate), NULLIF(j.customerid, ''), j.customername,
         j.customeraddr1, j.customeraddr2, j.city, j.state, j.pin, j.country, j.phone, j.customergstno, NULLIF(j.billtocustomerid, ''),
         j.billtocustomername, j.billtocustomeraddr1, j.billtocustomeraddr2, j.billtocity, j.billtostate, j.billtopin, j.billtocountry,
         j.billtophone, j.billtocustomergstno, NULLIF(j.consigneeid, ''), j.consigneecustomername, j.consigneecustomeraddr1,
         j.consigneecustomeraddr2, j.consigneecity, j.consigneestate, j.consigneepin, j.consigneecountry, j.consigneecustomergstno,
         j.freight, NULLIF(j.pytdetailid, ''), j.pytdetail, j.specialinstruction, j.remarks, userid, NULLIF(j.fyid, ''), '0',
         NULLIF(j.confirmedbyuserid, ''), db_general.fn_todate(j.confirmedon), NULLIF(j.revisedbyuserid, ''),
         db_general.fn_todate(j.revisedon), db_general.fn_todate(j.cancelledon), NULLIF(j.cancelledbyuserid, ''), userid, NOW(),
         j.modifiedby, db_general.fn_todate(j.modifiedon), j.ordertype, j.revisedno, NULLIF(j.deliverytypeid, ''),
         NULLIF(j.pendingamount, ''), NULLIF(j.freightamount, ''), NULLIF(j.freighttypeid, ''), j.deliveryarea, j.tobecheckedby
        FROM tmp_daheader j;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE dispatchadvice t JOIN tmp_daheader j ON t.id = j.id
       SET t.coid = NULLIF(j.coid, ''), t.boid = NULLIF(j.boid, ''), t.irdid = NULLIF(j.irdid, ''), t.oaids = j.oaids,
           t.invprefix = j.invprefix, t.invpostfix = j.invpostfix, t.billseriesid = NULLIF(j.billseriesid, ''), t.dano = v_dano,
           t.dadate = db_general.fn_todate(j.dadate), t.wono = j.wono, t.wodate = db_general.fn_todate(j.wodate),
           t.customerid = NULLIF(j.customerid, ''), t.customername = j.customername, t.customeraddr1 = j.customeraddr1,
           t.customeraddr2 = j.customeraddr2, t.city = j.city, t.state = j.state, t.pin = j.pin, t.country = j.country, t.phone = j.phone,
           t.customergstno = j.customergstno, t.billtocustomerid = NULLIF(j.billtocustomerid, ''),
           t.billtocustomername = j.billtocustomername, t.billtocustomeraddr1 = j.billtocustomeraddr1,
           t.billtocustomeraddr2 = j.billtocustomeraddr2, t.billtocity = j.billtocity, t.billtostate = j.billtostate,
           t.billtopin = j.billtopin, t.billtocountry = j.billtocountry, t.billtophone = j.billtophone,
           t.billtocustomergstno = j.billtocustomergstno, t.consigneeid = NULLIF(j.consigneeid, ''),
           t.consigneecustomername = j.consigneecustomername, t.consigneecustomeraddr1 = j.consigneecustomeraddr1,
           t.consigneecustomeraddr2 = j.consigneecustomeraddr2, t.consigneecity = j.consigneecity, t.consigneestate = j.consigneestate,
           t.consigneepin = j.consigneepin, t.consigneecountry = j.consigneecountry, t.consigneecustomergstno = j.consigneecustomergstno,
           t.freight = j.freight, t.pytdetailid = NULLIF(j.pytdetailid, ''), t.pytdetail = j.pytdetail,
           t.specialinstruction = j.specialinstruction, t.remarks = j.remarks, t.userid = t.userid, t.fyid = NULLIF(j.fyid, ''),
           t.confirmed = t.confirmed, t.confirmedbyuserid = NULLIF(j.confirmedbyuserid, ''),
           t.confirmedon = db_general.fn_todate(j.confirmedon), t.revisedbyuserid = userid, t.revisedon = NOW(),
           t.cancelledon = db_general.fn_todate(j.cancelledon), t.cancelledbyuserid = NULLIF(j.cancelledbyuserid, ''),
           t.createdby = t.createdby, t.createdon = t.createdon, t.modifiedby = userid, t.modifiedon = NOW(), t.ordertype = j.ordertype,
           t.revisedno = IFNULL(t.revisedno, 0) + 1, t.deliverytypeid = NULLIF(j.deliverytypeid, ''),
           t.pendingamount = NULLIF(j.pendingamount, ''), t.freightamount = NULLIF(j.freightamount, ''),
           t.freighttypeid = NULLIF(j.freighttypeid, ''), t.deliveryarea = j.deliveryarea, t.tobecheckedby = j.tobecheckedby;
    END IF;
    DROP TEMPORARY TABLE tmp_daheader;
    DELETE x FROM dispatchadvicedetail x WHERE x.daid = v_id;
    DELETE x FROM dispatchpackinglist x WHERE x.daid = v_id;
    DELETE x FROM dispatchexpcarriage x WHERE x.daid = v_id;
    DELETE x FROM dispatchpackinginstruction x WHERE x.daid = v_id;
    DELETE x FROM dispatchpaymentterm x WHERE x.daid = v_id;
    DELETE x FROM dispatchlc x WHERE x.daid = v_id;
    DELETE x FROM dispatchtnc x WHERE x.daid = v_id;
    DELETE x FROM dispatchdelivery x WHERE x.daid = v_id;
    DELETE x FROM dispatchdocuments x WHERE x.daid = v_id;
    DELETE x FROM dispatchtransport x WHERE x.daid = v_id;
    DELETE x FROM dispatchlevies x WHERE x.daid = v_id;
    INSERT INTO dispatchadvicedetail (daid, fyid, oano, oaid, itemid, uom, hsncode, gstid, orderedquantity, qtybooked, qtytodispatch, totalamt, collectedfrom,
    collectfrmdate, remarks, createdby, createdon, modifiedby, modifiedon, dispatched_qty, dispatchremarks, rate, nextdeliverydate,
    igstamt, sgstamt, cgstamt)
      SELECT v_id, NULLIF(j.fyid, ''), j.oano, NULLIF(j.oaid, ''), NULLIF(j.itemid, ''), j.uom, j.hsncode, NULLIF(j.gstid, ''),
           NULLIF(j.orderedquantity, ''), NULLIF(j.qtybooked, ''), NULLIF(j.qtytodispatch, ''), NULLIF(j.totalamt, ''), j.collectedfrom,
           db_general.fn_todate(j.collectfrmdate), j.remarks, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon), NULLIF(j.dispatched_qty, ''), j.dispatchremarks, NULLIF(j.rate, ''),
           db_general.fn_todate(j.nextdeliverydate), NULLIF(j.igstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.cgstamt, '')
        FROM JSON_TABLE(IFNULL(dadetail, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', fyid VARCHAR(500) PATH '$.fyid', daid VARCHAR(500) PATH '$.daid', oano VARCHAR(500) PATH '$.oano',
             oaid VARCHAR(500) PATH '$.oaid', itemid VARCHAR(500) PATH '$.itemid', uom VARCHAR(500) PATH '$.uom',
             hsncode VARCHAR(500) PATH '$.hsncode', gstid VARCHAR(500) PATH '$.gstid', orderedquantity VARCHAR(500) PATH '$.orderedquantity',
             qtybooked VARCHAR(500) PATH '$.qtybooked', qtytodispatch VARCHAR(500) PATH '$.qtytodispatch',
             totalamt VARCHAR(500) PATH '$.totalamt', collectedfrom VARCHAR(500) PATH '$.collectedfrom',
             collectfrmdate VARCHAR(500) PATH '$.collectfrmdate', remarks VARCHAR(500) PATH '$.remarks',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon', dispatched_qty VARCHAR(500) PATH '$.dispatched_qty',
             dispatchremarks VARCHAR(500) PATH '$.dispatchremarks', rate VARCHAR(500) PATH '$.rate',
             nextdeliverydate VARCHAR(500) PATH '$.nextdeliverydate', igstamt VARCHAR(500) PATH '$.igstamt',
             sgstamt VARCHAR(500) PATH '$.sgstamt', cgstamt VARCHAR(500) PATH '$.cgstamt')) j;
    INSERT INTO dispatchpackinglist (daid, catno, couriertype, description, qty, unit, netweight, grossweight, length, breadth, height, totalweight, amount,
    packingtypeid, packingmaterialid, shiptypeid, machineref, partref)
      SELECT v_id, j.catno, j.couriertype, j.description, NULLIF(j.qty, ''), j.unit, NULLIF(j.netweight, ''), NULLIF(j.grossweight, ''),
           j.length, j.breadth, j.height, NULLIF(j.totalweight, ''), NULLIF(j.amount, ''), NULLIF(j.packingtypeid, ''),
           NULLIF(j.packingmaterialid, ''), NULLIF(j.shiptypeid, ''), j.machineref, j.partref
        FROM JSON_TABLE(IFNULL(dapackinglist, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', catno VARCHAR(500) PATH '$.catno',
             couriertype VARCHAR(500) PATH '$.couriertype', description VARCHAR(500) PATH '$.description', qty VARCHAR(500) PATH '$.qty',
             unit VARCHAR(500) PATH '$.unit', netweight VARCHAR(500) PATH '$.netweight', grossweight VARCHAR(500) PATH '$.grossweight',
             length VARCHAR(500) PATH '$.length', breadth VARCHAR(500) PATH '$.breadth', height VARCHAR(500) PATH '$.height',
             totalweight VARCHAR(500) PATH '$.totalweight', amount VARCHAR(500) PATH '$.amount',
             packingtypeid VARCHAR(500) PATH '$.packingtypeid', packingmaterialid VARCHAR(500) PATH '$.packingmaterialid',
             shiptypeid VARCHAR(500) PATH '$.shiptypeid', machineref VARCHAR(500) PATH '$.machineref', partref VARCHAR(500) PATH '$.partref')) j;
    INSERT INTO dispatchexpcarriage (daid, precarriageby, placeofreceiptbyprecarriage, vesselflightno, portofloading, portofdischarge, postcarriageby,
    placeofreceiptbypostcarriage, finaldestination, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.precarriageby, j.placeofreceiptbyprecarriage, j.vesselflightno, j.portofloading, j.portofdischarge, j.postcarriageby,
           j.placeofreceiptbypostcarriage, j.finaldestination, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(daexpcarriage, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', precarriageby VARCHAR(500) PATH '$.precarriageby',
             placeofreceiptbyprecarriage VARCHAR(500) PATH '$.placeofreceiptbyprecarriage', vesselflightno VARCHAR(500) PATH '$.vesselflightno',
             portofloading VARCHAR(500) PATH '$.portofloading', portofdischarge VARCHAR(500) PATH '$.portofdischarge',
             postcarriageby VARCHAR(500) PATH '$.postcarriageby',
             placeofreceiptbypostcarriage VARCHAR(500) PATH '$.placeofreceiptbypostcarriage',
             finaldestination VARCHAR(500) PATH '$.finaldestination', createdby VARCHAR(500) PATH '$.createdby',
             createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO dispatchpackinginstruction (daid, srno, packinginstructionid, packinginstruction, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.packinginstructionid, ''), j.packinginstruction, j.createdby, db_general.fn_todate(j.createdon),
           j.modifiedby, db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(dapackinginstructions, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', srno VARCHAR(500) PATH '$.srno',
             packinginstructionid VARCHAR(500) PATH '$.packinginstructionid', packinginstruction VARCHAR(500) PATH '$.packinginstruction',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO dispatchpaymentterm (daid, srno, paymenttermid, paymentterm, createdby, createdon, modifiedby, modifiedon, coid, boid, percent, amount)
      SELECT v_id, j.srno, NULLIF(j.paymenttermid, ''), j.paymentterm, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon), NULLIF(j.coid, ''), NULLIF(j.boid, ''), NULLIF(j.percent, ''), NULLIF(j.amount, '')
        FROM JSON_TABLE(IFNULL(dapaymentterms, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', srno VARCHAR(500) PATH '$.srno',
             paymenttermid VARCHAR(500) PATH '$.paymenttermid', paymentterm VARCHAR(500) PATH '$.paymentterm',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon', coid VARCHAR(500) PATH '$.coid', boid VARCHAR(500) PATH '$.boid',
             percent VARCHAR(500) PATH '$.percent', amount VARCHAR(500) PATH '$.amount')) j;
    INSERT INTO dispatchlc (daid, lcno, lcdate, lcamendmentno, lcamendmentdate, lcdescription, lcbankname, lcbankbranch, lcareacode, lctinno, lcvatno,
    createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.lcno, db_general.fn_todate(j.lcdate), j.lcamendmentno, db_general.fn_todate(j.lcamendmentdate), j.lcdescription,
           j.lcbankname, j.lcbankbranch, j.lcareacode, j.lctinno, j.lcvatno, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(dalcarray, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', lcno VARCHAR(500) PATH '$.lcno', lcdate VARCHAR(500) PATH '$.lcdate',
             lcamendmentno VARCHAR(500) PATH '$.lcamendmentno', lcamendmentdate VARCHAR(500) PATH '$.lcamendmentdate',
             lcdescription VARCHAR(500) PATH '$.lcdescription', lcbankname VARCHAR(500) PATH '$.lcbankname',
             lcbankbranch VARCHAR(500) PATH '$.lcbankbranch', lcareacode VARCHAR(500) PATH '$.lcareacode',
             lctinno VARCHAR(500) PATH '$.lctinno', lcvatno VARCHAR(500) PATH '$.lcvatno', createdby VARCHAR(500) PATH '$.createdby',
             createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO dispatchtnc (daid, srno, termsandconditionsid, termsandcondition, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.termsandconditionsid, ''), j.termsandcondition, j.createdby, db_general.fn_todate(j.createdon),
           j.modifiedby, db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(datermsandconditionarray, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', srno VARCHAR(500) PATH '$.srno',
             termsandconditionsid VARCHAR(500) PATH '$.termsandconditionsid', termsandcondition VARCHAR(500) PATH '$.termsandcondition',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO dispatchdelivery (daid, itemid, remarks, deliverydate, qtytobedispatch, dispatchqty, dispatchon, deliverydatebyproduction)
      SELECT v_id, NULLIF(j.itemid, ''), j.remarks, db_general.fn_todate(j.deliverydate), NULLIF(j.qtytobedispatch, ''),
           NULLIF(j.dispatchqty, ''), db_general.fn_todate(j.dispatchon), db_general.fn_todate(j.deliverydatebyproduction)
        FROM JSON_TABLE(IFNULL(dadeliveryschedule, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', itemid VARCHAR(500) PATH '$.itemid',
             remarks VARCHAR(500) PATH '$.remarks', deliverydate VARCHAR(500) PATH '$.deliverydate',
             qtytobedispatch VARCHAR(500) PATH '$.qtytobedispatch', dispatchqty VARCHAR(500) PATH '$.dispatchqty',
             dispatchon VARCHAR(500) PATH '$.dispatchon', deliverydatebyproduction VARCHAR(500) PATH '$.deliverydatebyproduction')) j;
    INSERT INTO dispatchdocuments (daid, srno, documentid, documentinfo, createdby, createdon, modifiedby, modifiedon)
      SELECT v_id, j.srno, NULLIF(j.documentid, ''), j.documentinfo, j.createdby, db_general.fn_todate(j.createdon), j.modifiedby,
           db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(dadocumentsrequiredarray, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', srno VARCHAR(500) PATH '$.srno',
             documentid VARCHAR(500) PATH '$.documentid', documentinfo VARCHAR(500) PATH '$.documentinfo',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO dispatchtransport (daid, dispatchqty, dispatchdate, expecteddeliverydate, glrno, glrdate, transportid, transportname, vehicleno, weight, createdby,
    createdon, modifiedby, modifiedon)
      SELECT v_id, NULLIF(j.dispatchqty, ''), db_general.fn_todate(j.dispatchdate), db_general.fn_todate(j.expecteddeliverydate), j.glrno,
           db_general.fn_todate(j.glrdate), NULLIF(j.transportid, ''), j.transportname, j.vehicleno, NULLIF(j.weight, ''), j.createdby,
           db_general.fn_todate(j.createdon), j.modifiedby, db_general.fn_todate(j.modifiedon)
        FROM JSON_TABLE(IFNULL(datransport, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', dispatchqty VARCHAR(500) PATH '$.dispatchqty',
             dispatchdate VARCHAR(500) PATH '$.dispatchdate', expecteddeliverydate VARCHAR(500) PATH '$.expecteddeliverydate',
             glrno VARCHAR(500) PATH '$.glrno', glrdate VARCHAR(500) PATH '$.glrdate', transportid VARCHAR(500) PATH '$.transportid',
             transportname VARCHAR(500) PATH '$.transportname', vehicleno VARCHAR(500) PATH '$.vehicleno', weight VARCHAR(500) PATH '$.weight',
             createdby VARCHAR(500) PATH '$.createdby', createdon VARCHAR(500) PATH '$.createdon', modifiedby VARCHAR(500) PATH '$.modifiedby',
             modifiedon VARCHAR(500) PATH '$.modifiedon')) j;
    INSERT INTO dispatchlevies (daid, levyid, quantity, rate, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, NULLIF(j.levyid, ''), NULLIF(j.quantity, ''), NULLIF(j.rate, ''), NULLIF(j.amount, ''), j.hsncode, NULLIF(j.gstid, ''),
           NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.igstrate, ''), NULLIF(j.cgstrate, ''),
           NULLIF(j.sgstrate, '')
        FROM JSON_TABLE(IFNULL(dalevies, '[]'), '$[*]' COLUMNS(
             id VARCHAR(500) PATH '$.id', daid VARCHAR(500) PATH '$.daid', levyid VARCHAR(500) PATH '$.levyid',
             quantity VARCHAR(500) PATH '$.quantity', rate VARCHAR(500) PATH '$.rate', amount VARCHAR(500) PATH '$.amount',
             hsncode VARCHAR(500) PATH '$.hsncode', gstid VARCHAR(500) PATH '$.gstid', igstamt VARCHAR(500) PATH '$.igstamt',
             cgstamt VARCHAR(500) PATH '$.cgstamt', sgstamt VARCHAR(500) PATH '$.sgstamt', igstrate VARCHAR(500) PATH '$.igstrate',
             cgstrate VARCHAR(500) PATH '$.cgstrate', sgstrate VARCHAR(500) PATH '$.sgstrate')) j;
    SELECT v_id AS id, v_dano AS dano, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
END //

-- One DA: header, lines (with item and order), then packing list, export carriage, packing instructions, payment terms, LC,
-- terms and conditions, delivery schedule, documents required, transport, levies.
CREATE PROCEDURE pr_getdispatchdata(coid INT, boid INT, fyid INT, daid BIGINT)
BEGIN
  SELECT d.id, d.coid, d.boid, d.irdid, d.oaids, d.invprefix, d.invpostfix, d.billseriesid, d.dano, d.dadate, d.wono, d.wodate,
         d.customerid, d.customername, d.customeraddr1, d.customeraddr2, d.city, d.state, d.pin, d.country, d.phone, d.customergstno,
         d.billtocustomerid, d.billtocustomername, d.billtocustomeraddr1, d.billtocustomeraddr2, d.billtocity, d.billtostate, d.billtopin,
         d.billtocountry, d.billtophone, d.billtocustomergstno, d.consigneeid, d.consigneecustomername, d.consigneecustomeraddr1,
         d.consigneecustomeraddr2, d.consigneecity, d.consigneestate, d.consigneepin, d.consigneecountry, d.consigneecustomergstno,
         d.freight, d.pytdetailid, d.pytdetail, d.specialinstruction, d.remarks, d.userid, d.fyid, d.confirmed, d.confirmedbyuserid,
         d.confirmedon, d.revisedbyuserid, d.revisedon, d.cancelledon, d.cancelledbyuserid, d.createdby, d.createdon, d.modifiedby,
         d.modifiedon, d.ordertype, d.revisedno, d.deliverytypeid, d.pendingamount, d.freightamount, d.freighttypeid, d.deliveryarea,
         d.tobecheckedby, d.status, d.checkedon, d.checkedremarks, d.approvedon, d.approvedremarks, d.acceptedon, d.dispatchremarks,
         d.cancelledreason, d.proformaid FROM dispatchadvice d WHERE d.id = daid;
  SELECT x.id, x.daid, x.fyid, x.oano, x.oaid, x.itemid, x.uom, x.hsncode, x.gstid, x.orderedquantity, x.qtybooked, x.qtytodispatch,
         x.totalamt, x.collectedfrom, x.collectfrmdate, x.remarks, x.createdby, x.createdon, x.modifiedby, x.modifiedon, x.dispatched_qty,
         x.dispatchremarks, x.rate, x.nextdeliverydate, x.igstamt, x.sgstamt, x.cgstamt, i.itemcode, i.itemname FROM dispatchadvicedetail x LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.catno, x.couriertype, x.description, x.qty, x.unit, x.netweight, x.grossweight, x.length, x.breadth, x.height,
         x.totalweight, x.amount, x.packingtypeid, x.packingmaterialid, x.shiptypeid, x.machineref, x.partref FROM dispatchpackinglist x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.precarriageby, x.placeofreceiptbyprecarriage, x.vesselflightno, x.portofloading, x.portofdischarge,
         x.postcarriageby, x.placeofreceiptbypostcarriage, x.finaldestination, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM dispatchexpcarriage x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.srno, x.packinginstructionid, x.packinginstruction, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM dispatchpackinginstruction x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.srno, x.paymenttermid, x.paymentterm, x.createdby, x.createdon, x.modifiedby, x.modifiedon, x.coid, x.boid,
         x.percent, x.amount FROM dispatchpaymentterm x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.lcno, x.lcdate, x.lcamendmentno, x.lcamendmentdate, x.lcdescription, x.lcbankname, x.lcbankbranch, x.lcareacode,
         x.lctinno, x.lcvatno, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM dispatchlc x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.srno, x.termsandconditionsid, x.termsandcondition, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM dispatchtnc x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.itemid, x.remarks, x.deliverydate, x.qtytobedispatch, x.dispatchqty, x.dispatchon, x.deliverydatebyproduction FROM dispatchdelivery x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.srno, x.documentid, x.documentinfo, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM dispatchdocuments x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.dispatchqty, x.dispatchdate, x.expecteddeliverydate, x.glrno, x.glrdate, x.transportid, x.transportname,
         x.vehicleno, x.weight, x.createdby, x.createdon, x.modifiedby, x.modifiedon FROM dispatchtransport x WHERE x.daid = daid ORDER BY x.id;
  SELECT x.id, x.daid, x.levyid, x.quantity, x.rate, x.amount, x.hsncode, x.gstid, x.igstamt, x.cgstamt, x.sgstamt, x.igstrate, x.cgstrate,
         x.sgstrate FROM dispatchlevies x WHERE x.daid = daid ORDER BY x.id;
END //

-- The DA print: header with the customer's GSTIN, then its lines with item, HSN and order number.
CREATE PROCEDURE pr_printdispatch(coid INT, boid INT, id BIGINT, userid INT)
BEGIN
  SELECT d.id, d.coid, d.boid, d.irdid, d.oaids, d.invprefix, d.invpostfix, d.billseriesid, d.dano, d.dadate, d.wono, d.wodate,
         d.customerid, d.customername, d.customeraddr1, d.customeraddr2, d.city, d.state, d.pin, d.country, d.phone, d.customergstno,
         d.billtocustomerid, d.billtocustomername, d.billtocustomeraddr1, d.billtocustomeraddr2, d.billtocity, d.billtostate, d.billtopin,
         d.billtocountry, d.billtophone, d.billtocustomergstno, d.consigneeid, d.consigneecustomername, d.consigneecustomeraddr1,
         d.consigneecustomeraddr2, d.consigneecity, d.consigneestate, d.consigneepin, d.consigneecountry, d.consigneecustomergstno,
         d.freight, d.pytdetailid, d.pytdetail, d.specialinstruction, d.remarks, d.userid, d.fyid, d.confirmed, d.confirmedbyuserid,
         d.confirmedon, d.revisedbyuserid, d.revisedon, d.cancelledon, d.cancelledbyuserid, d.createdby, d.createdon, d.modifiedby,
         d.modifiedon, d.ordertype, d.revisedno, d.deliverytypeid, d.pendingamount, d.freightamount, d.freighttypeid, d.deliveryarea,
         d.tobecheckedby, d.status, d.checkedon, d.checkedremarks, d.approvedon, d.approvedremarks, d.acceptedon, d.dispatchremarks,
         d.cancelledreason, d.proformaid, p.gstin, p.email AS customeremail FROM dispatchadvice d LEFT JOIN db_masters.party p ON p.id = d.customerid WHERE d.id = id;
  SELECT x.id, x.daid, x.fyid, x.oano, x.oaid, x.itemid, x.uom, x.hsncode, x.gstid, x.orderedquantity, x.qtybooked, x.qtytodispatch,
         x.totalamt, x.collectedfrom, x.collectfrmdate, x.remarks, x.createdby, x.createdon, x.modifiedby, x.modifiedon, x.dispatched_qty,
         x.dispatchremarks, x.rate, x.nextdeliverydate, x.igstamt, x.sgstamt, x.cgstamt, i.itemcode, i.itemname, o.oano AS orderno, o.custpono
    FROM dispatchadvicedetail x LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid LEFT JOIN customerorder o ON o.id = x.oaid
   WHERE x.daid = id ORDER BY x.id;
  SELECT t.transportname, t.vehicleno, t.glrno, t.glrdate, t.dispatchdate, t.weight FROM dispatchtransport t WHERE t.daid = id ORDER BY t.id;
END //

-- The look-ups of the DA screen: customers with confirmed orders, the lines still to dispatch, payment terms, terms and conditions,
-- documents required, and the next DA number.
CREATE PROCEDURE pr_commonapida(coid INT, boid INT, fyid INT)
BEGIN
  SELECT DISTINCT p.id, p.name, p.gstin, p.address1, p.address2, p.pin, p.phone_number
    FROM customerorder o JOIN db_masters.party p ON p.id = o.customerid WHERE o.orderstatus = 'Confirmed' ORDER BY p.name;
  SELECT o.id AS oaid, o.oano, o.oadate, o.customerid, o.ordertype, d.id AS orderdetailid, d.itemid, i.itemcode, i.itemname, d.uom, d.hsncode, d.gstid,
         d.rate, d.orderedquantity, IFNULL(d.qtyalreadydispatched, 0) AS qtyalreadydispatched,
         d.orderedquantity - IFNULL(d.qtyalreadydispatched, 0) AS pendingqty
    FROM customerorder o JOIN customerorderdetail d ON d.orderid = o.id LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
   WHERE o.orderstatus = 'Confirmed' AND d.orderedquantity > IFNULL(d.qtyalreadydispatched, 0) AND (IFNULL(coid, 0) = 0 OR o.coid = coid)
   ORDER BY o.id, d.id;
  SELECT p.id, p.name AS paymentterm FROM db_masters.paymentterm p WHERE p.isactive = 1 ORDER BY p.name;
  SELECT t.id, t.name AS termsandcondition FROM termsandconditions t WHERE t.isactive = 1 ORDER BY t.id;
  SELECT d.id, d.name AS documentinfo FROM documentsrequired d WHERE d.isactive = 1 ORDER BY d.id;
  SELECT CAST(IFNULL(MAX(CAST(d.dano AS UNSIGNED)), 0) + 1 AS CHAR) AS dano FROM dispatchadvice d
   WHERE (IFNULL(coid, 0) = 0 OR d.coid = coid) AND (IFNULL(fyid, 0) = 0 OR d.fyid = fyid);
END //

-- Sales confirms an Open DA (called once a DA).
CREATE PROCEDURE pr_confirmdispatchadvice(coid INT, boid INT, fyid INT, daid BIGINT)
BEGIN
  UPDATE dispatchadvice d SET d.status = 'Confirmed', d.confirmed = '1', d.confirmedon = NOW() WHERE d.id = daid AND d.status = 'Open';
END //

-- Check (passtype 'C') or approval (any other passtype) of confirmed DAs with remarks; action 'Reject' sends them back to Open.
CREATE PROCEDURE pr_checkdispatchorder(coid INT, boid INT, fyid INT, userid INT, action VARCHAR(20), passtype VARCHAR(10), checkda LONGTEXT)
BEGIN
  DECLARE v_n INT;
  UPDATE dispatchadvice d JOIN JSON_TABLE(IFNULL(checkda, '[]'), '$[*]' COLUMNS(daid VARCHAR(20) PATH '$.daid', checkedremarks TEXT PATH '$.checkedremarks',
           approvedremarks TEXT PATH '$.approvedremarks')) j ON d.id = j.daid
     SET d.status = IF(action = 'Reject', 'Open', d.status), d.confirmed = IF(action = 'Reject', '0', d.confirmed),
         d.checkedby = IF(passtype = 'C', userid, d.checkedby), d.checkedon = IF(passtype = 'C', NOW(), d.checkedon),
         d.checkedremarks = IF(passtype = 'C', j.checkedremarks, d.checkedremarks),
         d.approvedby = IF(passtype = 'C', d.approvedby, userid), d.approvedon = IF(passtype = 'C', d.approvedon, NOW()),
         d.approvedremarks = IF(passtype = 'C', d.approvedremarks, j.approvedremarks)
   WHERE d.status = 'Confirmed';
  SET v_n = ROW_COUNT();
  SELECT v_n AS id, IF(v_n = 0, 'No confirmed dispatch advice given', IF(action = 'Reject', 'Sent back', IF(passtype = 'C', 'Checked', 'Approved'))) AS message;
END //

-- Dispatch accepts confirmed DAs (their quantities go to the orders' qtyalreadydispatched), or with action 'Cancel' or 'Reject' cancels them.
CREATE PROCEDURE pr_acceptdispatchorder(coid INT, boid INT, fyid INT, userid INT, action VARCHAR(20), acceptda LONGTEXT)
BEGIN
  DECLARE v_n INT;
  CREATE OR REPLACE TEMPORARY TABLE tmp_acc AS
    SELECT CAST(j.daid AS UNSIGNED) AS daid, j.dispatchremarks, j.cancelledreason
      FROM JSON_TABLE(IFNULL(acceptda, '[]'), '$[*]' COLUMNS(daid VARCHAR(20) PATH '$.daid', dispatchremarks TEXT PATH '$.dispatchremarks',
             cancelledreason TEXT PATH '$.cancelledreason')) j
      JOIN dispatchadvice d ON d.id = j.daid WHERE d.status = 'Confirmed';
  SELECT COUNT(*) INTO v_n FROM tmp_acc;
  IF IFNULL(action, '') IN ('Cancel', 'Reject') THEN
    UPDATE dispatchadvice d JOIN tmp_acc t ON t.daid = d.id
       SET d.status = 'Cancelled', d.cancelledreason = t.cancelledreason, d.cancelledbyuserid = userid, d.cancelledon = NOW();
  ELSE
    UPDATE dispatchadvice d JOIN tmp_acc t ON t.daid = d.id
       SET d.status = 'Accepted', d.dispatchremarks = t.dispatchremarks, d.acceptedby = userid, d.acceptedon = NOW();
    UPDATE customerorderdetail od
      JOIN (SELECT x.oaid, x.itemid, SUM(x.qtytodispatch) AS qty FROM dispatchadvicedetail x JOIN tmp_acc t ON t.daid = x.daid GROUP BY x.oaid, x.itemid) q
        ON q.oaid = od.orderid AND q.itemid = od.itemid
       SET od.qtyalreadydispatched = IFNULL(od.qtyalreadydispatched, 0) + q.qty;
    UPDATE dispatchadvicedetail x JOIN tmp_acc t ON t.daid = x.daid SET x.dispatched_qty = x.qtytodispatch;
  END IF;
  DROP TEMPORARY TABLE tmp_acc;
  SELECT v_n AS id, IF(v_n = 0, 'No confirmed dispatch advice given', IF(IFNULL(action, '') IN ('Cancel', 'Reject'), 'Cancelled', 'Accepted')) AS message;
END //

-- An accepted DA becomes a proforma (db_sop.salesinvoice with pino and invoicetype 'PI', lines priced from the order) in the financial year given.
CREATE PROCEDURE pr_convertdatoproforma(coid INT, boid INT, fyid INT, daid BIGINT)
BEGIN
  DECLARE v_inv BIGINT; DECLARE v_pino VARCHAR(200);
  IF NOT EXISTS (SELECT 1 FROM dispatchadvice d WHERE d.id = daid AND d.status = 'Accepted') THEN
    SELECT 0 AS id, NULL AS pino, 'Dispatch advice is not accepted' AS message;
  ELSEIF EXISTS (SELECT 1 FROM dispatchadvice d WHERE d.id = daid AND d.proformaid IS NOT NULL) THEN
    SELECT 0 AS id, NULL AS pino, 'Dispatch advice is already a proforma' AS message;
  ELSE
    SELECT CAST(IFNULL(MAX(CAST(s.pino AS UNSIGNED)), 0) + 1 AS CHAR) INTO v_pino FROM salesinvoice s WHERE s.coid <=> coid AND s.fyid <=> fyid;
    INSERT INTO salesinvoice (oaids, pino, pidate, confirmed, customerid, customername, customeraddr1, customeraddr2, city, state, pin, customergstno,
           billtocustomerid, billtocustomername, billtocustomeraddr1, billtocustomeraddr2, billtocity, billtostate, billtopin, billtocustomergstno,
           consigneecustomerid, consigneecustomername, consigneecustomeraddr1, consigneecustomeraddr2, consigneecity, consigneestate, consigneepin,
           consigneecustomergstno, remarks, coid, boid, fyid, invoicetype, daid)
    SELECT d.oaids, v_pino, CURDATE(), '0', d.customerid, d.customername, d.customeraddr1, d.customeraddr2, d.city, d.state, d.pin, d.customergstno,
           d.billtocustomerid, d.billtocustomername, d.billtocustomeraddr1, d.billtocustomeraddr2, d.billtocity, d.billtostate, d.billtopin,
           d.billtocustomergstno, d.consigneeid, d.consigneecustomername, d.consigneecustomeraddr1, d.consigneecustomeraddr2, d.consigneecity,
           d.consigneestate, d.consigneepin, d.consigneecustomergstno, d.remarks, coid, boid, fyid, 'PI', d.id
      FROM dispatchadvice d WHERE d.id = daid;
    SET v_inv = LAST_INSERT_ID();
    INSERT INTO salesinvoicedetail (invid, fyid, oaid, itemid, billingdescription, uom, gstid, igstrate, cgstrate, sgstrate, rate, orderedquantity,
           qtyalreadydispatched, qtytodispatch, basicamount, netamt, igstamt, cgstamt, sgstamt, totalamt)
    SELECT v_inv, fyid, x.oaid, x.itemid, od.billingdescription, x.uom, IFNULL(x.gstid, od.gstid), od.igstrate, od.cgstrate, od.sgstrate,
           IFNULL(x.rate, od.rate), x.orderedquantity, od.qtyalreadydispatched, x.qtytodispatch,
           x.qtytodispatch * IFNULL(x.rate, od.rate), x.qtytodispatch * IFNULL(x.rate, od.rate),
           x.qtytodispatch * IFNULL(x.rate, od.rate) * IFNULL(od.igstrate, 0) / 100, x.qtytodispatch * IFNULL(x.rate, od.rate) * IFNULL(od.cgstrate, 0) / 100,
           x.qtytodispatch * IFNULL(x.rate, od.rate) * IFNULL(od.sgstrate, 0) / 100,
           x.qtytodispatch * IFNULL(x.rate, od.rate) * (100 + IFNULL(od.igstrate, 0) + IFNULL(od.cgstrate, 0) + IFNULL(od.sgstrate, 0)) / 100
      FROM dispatchadvicedetail x LEFT JOIN customerorderdetail od ON od.orderid = x.oaid AND od.itemid = x.itemid
     WHERE x.daid = daid ORDER BY x.id;
    UPDATE salesinvoice s JOIN (SELECT SUM(x.netamt) AS net, SUM(x.igstamt) AS igst, SUM(x.cgstamt) AS cgst, SUM(x.sgstamt) AS sgst, SUM(x.totalamt) AS total
                                  FROM salesinvoicedetail x WHERE x.invid = v_inv) t
       SET s.basicamt = t.net, s.netamt = t.net, s.igstamt = t.igst, s.cgstamt = t.cgst, s.sgstamt = t.sgst, s.invamt = t.total WHERE s.id = v_inv;
    UPDATE dispatchadvice d SET d.proformaid = v_inv WHERE d.id = daid;
    SELECT v_inv AS id, v_pino AS pino, 'Proforma created' AS message;
  END IF;
END //

-- A page of DAs for the lists below (onlystatus, when given, the status; passtype 'C' not checked, 'A' checked and not approved;
-- noproforma 1 only those without a proforma), then the count.
CREATE PROCEDURE pr_dispatchpage(PageNumber INT, PageSize INT, coid INT, sortorder VARCHAR(10), search VARCHAR(200), type VARCHAR(10),
  onlystatus VARCHAR(20), passtype VARCHAR(10), noproforma TINYINT)
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS d.id AS daid, d.dano, d.dadate, d.customerid, d.customername, d.ordertype, d.oaids, d.status, d.checkedon, d.approvedon,
         d.acceptedon, d.proformaid, d.remarks
    FROM dispatchadvice d
   WHERE (onlystatus IS NULL OR d.status = onlystatus) AND (IFNULL(passtype, '') <> 'C' OR d.checkedon IS NULL)
     AND (IFNULL(passtype, '') <> 'A' OR (d.checkedon IS NOT NULL AND d.approvedon IS NULL)) AND (noproforma = 0 OR d.proformaid IS NULL)
     AND (IFNULL(coid, 0) = 0 OR d.coid = coid) AND (IFNULL(type, '') = '' OR d.ordertype = type)
     AND (IFNULL(search, '') = '' OR d.dano LIKE CONCAT('%', search, '%') OR d.customername LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'asc', d.id, NULL), IF(IFNULL(sortorder, '') <> 'asc', d.id, NULL) DESC
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A page of all DAs (type filters the order type), then the count.
CREATE PROCEDURE pr_getdispatchlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), userid VARCHAR(20), type VARCHAR(10))
BEGIN
  CALL pr_dispatchpage(PageNumber, PageSize, coid, sortorder, search, type, NULL, NULL, 0);
END //

-- DAs waiting: passtype 'C' confirmed and not checked, 'A' checked and not approved, otherwise confirmed and not accepted; then the count.
CREATE PROCEDURE pr_getpendingaccepteddispatchlist(PageNumber INT, PageSize INT, coid INT, boid INT, userid INT, sort VARCHAR(50),
  sortorder VARCHAR(10), search VARCHAR(200), type VARCHAR(10), passtype VARCHAR(10))
BEGIN
  CALL pr_dispatchpage(PageNumber, PageSize, coid, sortorder, search, type, 'Confirmed', passtype, 0);
END //

-- Accepted DAs, then the count.
CREATE PROCEDURE pr_getaccepteddispatchlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), type VARCHAR(10))
BEGIN
  CALL pr_dispatchpage(PageNumber, PageSize, coid, sortorder, search, type, 'Accepted', NULL, 0);
END //

-- Accepted DAs not yet turned into a proforma, then the count.
CREATE PROCEDURE pr_getdispatchadvicelist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), type VARCHAR(10))
BEGIN
  CALL pr_dispatchpage(PageNumber, PageSize, coid, sortorder, search, type, 'Accepted', NULL, 1);
END //

DELIMITER ;
