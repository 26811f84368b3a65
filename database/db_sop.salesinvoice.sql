-- db_sop, sales invoices over the salesinvoice/salesinvoicedetail tables of db_sop.invoice.sql: the save with its
-- arrays, data, list, submit, passing (confirmation), cancel, the proformas' confirmation, the invoice screen's look-ups, and the
-- export-invoice proof. A proforma is a row of invoicetype 'PI' with a pino; an invoice has an invno (an invoice made from a proforma keeps its pino).

ALTER TABLE salesinvoice ADD COLUMN IF NOT EXISTS issubmitted TINYINT(1) NOT NULL DEFAULT 0, ADD COLUMN IF NOT EXISTS submittedby INT,
  ADD COLUMN IF NOT EXISTS submittedon DATETIME, ADD COLUMN IF NOT EXISTS exportproofno VARCHAR(200), ADD COLUMN IF NOT EXISTS ishardcopyreceived VARCHAR(10),
  ADD COLUMN IF NOT EXISTS exportremarks VARCHAR(500), ADD COLUMN IF NOT EXISTS exportconfirmedby INT, ADD COLUMN IF NOT EXISTS exportconfirmedon DATETIME;

-- the other arrays of the invoice screen (itembatchdetailsmodel, levies, lc, expcarriage, paymentterms, SOPtransportmodel, SOPpackinglistmodel)
CREATE TABLE salesinvoicebatch (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, oaid BIGINT, itemid BIGINT, packing VARCHAR(500), qty DECIMAL(18,4), focqty DECIMAL(18,4), batch VARCHAR(500), mfgdate DATE, expdate DATE, grnno VARCHAR(500), grndate DATE, supplier VARCHAR(500), suplid BIGINT, arnumber VARCHAR(500));
CREATE TABLE salesinvoicelevies (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, levyid BIGINT, quantity DECIMAL(18,4), rate DECIMAL(18,4), uom VARCHAR(500), uomid BIGINT, amount DECIMAL(18,4), hsncode VARCHAR(500), gstid BIGINT, igstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), igstrate DECIMAL(18,4), cgstrate DECIMAL(18,4), sgstrate DECIMAL(18,4));
CREATE TABLE salesinvoicelc (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, lcno VARCHAR(500), lcdate DATE, lcamendmentno VARCHAR(500), lcamendmentdate DATE, lcdescription VARCHAR(500), lcbankname VARCHAR(500), lcbankbranch VARCHAR(500), lcareacode VARCHAR(500), lctinno VARCHAR(500), lcvatno VARCHAR(500));
CREATE TABLE salesinvoiceexpcarriage (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, precarriageby VARCHAR(500), placeofreceiptbyprecarriage VARCHAR(500), vesselflightno VARCHAR(500), portofloading VARCHAR(500), portofdischarge VARCHAR(500), postcarriageby VARCHAR(500), placeofreceiptbypostcarriage VARCHAR(500), finaldestination VARCHAR(500));
CREATE TABLE salesinvoicepaymentterm (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, srno DECIMAL(18,4), paymentterm VARCHAR(500), percent DECIMAL(18,4), amount DECIMAL(18,4));
CREATE TABLE salesinvoicetransport (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, transportid BIGINT, transportname VARCHAR(500), dispatchqty DECIMAL(18,4), dispatchdate DATE, expecteddeliverydate DATE, glrno VARCHAR(500), glrdate DATE, vehicleno VARCHAR(500), weight DECIMAL(18,4));
CREATE TABLE salesinvoicepacking (id BIGINT AUTO_INCREMENT PRIMARY KEY, invid BIGINT NOT NULL, catno VARCHAR(500), couriertype VARCHAR(500), description VARCHAR(500), qty DECIMAL(18,4), unit VARCHAR(500), netweight DECIMAL(18,4), grossweight DECIMAL(18,4), length DECIMAL(18,4), breadth DECIMAL(18,4), height DECIMAL(18,4), totalweight DECIMAL(18,4), amount DECIMAL(18,4), packingtypeid BIGINT, packingmaterialid BIGINT, shiptypeid BIGINT, machineref VARCHAR(500), partref VARCHAR(500));

DELIMITER //

-- Insert or Update an invoice with its lines and arrays (statementtype). A new invoice gets the next invno of the company and year unless
-- one is given; a new proforma (invoicetype 'PI') the next pino. Refused (id 0) without a customer or without lines, and when the invoice
-- to update is confirmed or cancelled.
CREATE PROCEDURE pr_saveinvoice(statementtype VARCHAR(20), userid INT, sopinvoiceheader LONGTEXT, sopinvoicedetail LONGTEXT, itemsbatchwise LONGTEXT,
  leviesarray LONGTEXT, lcarray LONGTEXT, expcarriagearray LONGTEXT, paymentterms LONGTEXT, transport LONGTEXT, packingitems LONGTEXT)
BEGIN
  DECLARE v_id BIGINT;
  DROP TEMPORARY TABLE IF EXISTS tmp_inv;
  CREATE TEMPORARY TABLE tmp_inv AS SELECT j.* FROM JSON_TABLE(IFNULL(sopinvoiceheader, '[]'), '$[*]' COLUMNS(id TEXT PATH '$.id', oaids TEXT PATH '$.oaids', pino TEXT PATH '$.pino', pidate TEXT PATH '$.pidate', confirmed TEXT PATH '$.confirmed', confirmedbyuserid TEXT PATH '$.confirmedbyuserid', confirmedon TEXT PATH '$.confirmedon', invno TEXT PATH '$.invno', invdate TEXT PATH '$.invdate', revisedbyuserid TEXT PATH '$.revisedbyuserid', revisedon TEXT PATH '$.revisedon', cancelledon TEXT PATH '$.cancelledon', cancelledbyuserid TEXT PATH '$.cancelledbyuserid', invprefix TEXT PATH '$.invprefix', invpostfix TEXT PATH '$.invpostfix', customerid TEXT PATH '$.customerid', customername TEXT PATH '$.customername', customeraddr1 TEXT PATH '$.customeraddr1', customeraddr2 TEXT PATH '$.customeraddr2', city TEXT PATH '$.city', state TEXT PATH '$.state', pin TEXT PATH '$.pin', customergstno TEXT PATH '$.customergstno', billtocustomerid TEXT PATH '$.billtocustomerid', billtocustomername TEXT PATH '$.billtocustomername', billtocustomeraddr1 TEXT PATH '$.billtocustomeraddr1', billtocustomeraddr2 TEXT PATH '$.billtocustomeraddr2', billtocity TEXT PATH '$.billtocity', billtostate TEXT PATH '$.billtostate', billtopin TEXT PATH '$.billtopin', billtocustomergstno TEXT PATH '$.billtocustomergstno', consigneecustomerid TEXT PATH '$.consigneecustomerid', consigneecustomername TEXT PATH '$.consigneecustomername', consigneecustomeraddr1 TEXT PATH '$.consigneecustomeraddr1', consigneecustomeraddr2 TEXT PATH '$.consigneecustomeraddr2', consigneecity TEXT PATH '$.consigneecity', consigneestate TEXT PATH '$.consigneestate', consigneepin TEXT PATH '$.consigneepin', consigneecustomergstno TEXT PATH '$.consigneecustomergstno', custPoNo TEXT PATH '$.custPoNo', custPodate TEXT PATH '$.custPodate', basicamt TEXT PATH '$.basicamt', discamt TEXT PATH '$.discamt', netamt TEXT PATH '$.netamt', igstamt TEXT PATH '$.igstamt', cgstamt TEXT PATH '$.cgstamt', sgstamt TEXT PATH '$.sgstamt', invamt TEXT PATH '$.invamt', userid TEXT PATH '$.userid', approvedbymarketingheaduserid TEXT PATH '$.approvedbymarketingheaduserid', approvedbycommercialuserid TEXT PATH '$.approvedbycommercialuserid', approvedbyaccountsuserid TEXT PATH '$.approvedbyaccountsuserid', remarks TEXT PATH '$.remarks', coid TEXT PATH '$.coid', boid TEXT PATH '$.boid', fyid TEXT PATH '$.fyid', invoicetype TEXT PATH '$.invoicetype', currency TEXT PATH '$.currency', conversionrate TEXT PATH '$.conversionrate', invcertification TEXT PATH '$.invcertification', totalamtinfc TEXT PATH '$.totalamtinfc', levyamount TEXT PATH '$.levyamount', title TEXT PATH '$.title')) j LIMIT 1;
  SET v_id = (SELECT NULLIF(NULLIF(t.id, ''), '0') FROM tmp_inv t);
  IF NOT EXISTS (SELECT 1 FROM tmp_inv t WHERE IFNULL(t.customerid, '') NOT IN ('', '0')) THEN
    SELECT 0 AS id, NULL AS invno, NULL AS pino, 'Customer is required' AS message;
  ELSEIF JSON_LENGTH(IFNULL(sopinvoicedetail, '[]')) = 0 THEN
    SELECT 0 AS id, NULL AS invno, NULL AS pino, 'An invoice needs at least one item' AS message;
  ELSEIF statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM salesinvoice s WHERE s.id = v_id AND IFNULL(s.confirmed, '0') <> '1' AND s.cancelledon IS NULL) THEN
    SELECT 0 AS id, NULL AS invno, NULL AS pino, 'Only an invoice that is neither confirmed nor cancelled can be changed' AS message;
  ELSE
    IF statementtype = 'Update' THEN
      UPDATE salesinvoice s JOIN tmp_inv t SET s.oaids = t.oaids, s.pidate = db_general.fn_todate(t.pidate), s.invdate = db_general.fn_todate(t.invdate), s.invprefix = t.invprefix, s.invpostfix = t.invpostfix, s.customerid = NULLIF(t.customerid, ''), s.customername = t.customername, s.customeraddr1 = t.customeraddr1, s.customeraddr2 = t.customeraddr2, s.city = t.city, s.state = t.state, s.pin = t.pin, s.customergstno = t.customergstno, s.billtocustomerid = NULLIF(t.billtocustomerid, ''), s.billtocustomername = t.billtocustomername, s.billtocustomeraddr1 = t.billtocustomeraddr1, s.billtocustomeraddr2 = t.billtocustomeraddr2, s.billtocity = t.billtocity, s.billtostate = t.billtostate, s.billtopin = t.billtopin, s.billtocustomergstno = t.billtocustomergstno, s.consigneecustomerid = NULLIF(t.consigneecustomerid, ''), s.consigneecustomername = t.consigneecustomername, s.consigneecustomeraddr1 = t.consigneecustomeraddr1, s.consigneecustomeraddr2 = t.consigneecustomeraddr2, s.consigneecity = t.consigneecity, s.consigneestate = t.consigneestate, s.consigneepin = t.consigneepin, s.consigneecustomergstno = t.consigneecustomergstno, s.custPoNo = t.custPoNo, s.custPodate = db_general.fn_todate(t.custPodate), s.basicamt = NULLIF(t.basicamt, ''), s.discamt = NULLIF(t.discamt, ''), s.netamt = NULLIF(t.netamt, ''), s.igstamt = NULLIF(t.igstamt, ''), s.cgstamt = NULLIF(t.cgstamt, ''), s.sgstamt = NULLIF(t.sgstamt, ''), s.invamt = NULLIF(t.invamt, ''), s.userid = NULLIF(t.userid, ''), s.approvedbymarketingheaduserid = NULLIF(t.approvedbymarketingheaduserid, ''), s.approvedbycommercialuserid = NULLIF(t.approvedbycommercialuserid, ''), s.approvedbyaccountsuserid = NULLIF(t.approvedbyaccountsuserid, ''), s.remarks = t.remarks, s.invoicetype = t.invoicetype, s.currency = t.currency, s.conversionrate = NULLIF(t.conversionrate, ''), s.invcertification = t.invcertification, s.totalamtinfc = NULLIF(t.totalamtinfc, ''), s.levyamount = NULLIF(t.levyamount, ''), s.title = t.title, s.revisedbyuserid = userid, s.revisedon = CURDATE() WHERE s.id = v_id;
      DELETE FROM salesinvoicebatch WHERE invid = v_id; DELETE FROM salesinvoicelevies WHERE invid = v_id; DELETE FROM salesinvoicelc WHERE invid = v_id; DELETE FROM salesinvoiceexpcarriage WHERE invid = v_id; DELETE FROM salesinvoicepaymentterm WHERE invid = v_id; DELETE FROM salesinvoicetransport WHERE invid = v_id; DELETE FROM salesinvoicepacking WHERE invid = v_id;
      DELETE FROM salesinvoicedetail WHERE invid = v_id;
    ELSE
      INSERT INTO salesinvoice (oaids, pidate, invdate, invprefix, invpostfix, customerid, customername, customeraddr1, customeraddr2, city, state, pin, customergstno, billtocustomerid, billtocustomername, billtocustomeraddr1, billtocustomeraddr2, billtocity, billtostate, billtopin, billtocustomergstno, consigneecustomerid, consigneecustomername, consigneecustomeraddr1, consigneecustomeraddr2, consigneecity, consigneestate, consigneepin, consigneecustomergstno, custPoNo, custPodate, basicamt, discamt, netamt, igstamt, cgstamt, sgstamt, invamt, userid, approvedbymarketingheaduserid, approvedbycommercialuserid, approvedbyaccountsuserid, remarks, coid, boid, fyid, invoicetype, currency, conversionrate, invcertification, totalamtinfc, levyamount, title, invno, pino, confirmed, createdby)
        SELECT t.oaids, db_general.fn_todate(t.pidate), db_general.fn_todate(t.invdate), t.invprefix, t.invpostfix, NULLIF(t.customerid, ''), t.customername, t.customeraddr1, t.customeraddr2, t.city, t.state, t.pin, t.customergstno, NULLIF(t.billtocustomerid, ''), t.billtocustomername, t.billtocustomeraddr1, t.billtocustomeraddr2, t.billtocity, t.billtostate, t.billtopin, t.billtocustomergstno, NULLIF(t.consigneecustomerid, ''), t.consigneecustomername, t.consigneecustomeraddr1, t.consigneecustomeraddr2, t.consigneecity, t.consigneestate, t.consigneepin, t.consigneecustomergstno, t.custPoNo, db_general.fn_todate(t.custPodate), NULLIF(t.basicamt, ''), NULLIF(t.discamt, ''), NULLIF(t.netamt, ''), NULLIF(t.igstamt, ''), NULLIF(t.cgstamt, ''), NULLIF(t.sgstamt, ''), NULLIF(t.invamt, ''), NULLIF(t.userid, ''), NULLIF(t.approvedbymarketingheaduserid, ''), NULLIF(t.approvedbycommercialuserid, ''), NULLIF(t.approvedbyaccountsuserid, ''), t.remarks, NULLIF(t.coid, ''), NULLIF(t.boid, ''), NULLIF(t.fyid, ''), t.invoicetype, t.currency, NULLIF(t.conversionrate, ''), t.invcertification, NULLIF(t.totalamtinfc, ''), NULLIF(t.levyamount, ''), t.title,
               IF(IFNULL(t.invoicetype, '') = 'PI', NULL, IFNULL(NULLIF(t.invno, ''), (SELECT CAST(IFNULL(MAX(CAST(s.invno AS UNSIGNED)), 0) + 1 AS CHAR)
                  FROM salesinvoice s WHERE s.coid <=> NULLIF(t.coid, '') AND s.fyid <=> NULLIF(t.fyid, '') AND s.invno IS NOT NULL))),
               IF(IFNULL(t.invoicetype, '') = 'PI', (SELECT CAST(IFNULL(MAX(CAST(s.pino AS UNSIGNED)), 0) + 1 AS CHAR)
                  FROM salesinvoice s WHERE s.coid <=> NULLIF(t.coid, '') AND s.fyid <=> NULLIF(t.fyid, '')), NULLIF(t.pino, '')), '0', userid
          FROM tmp_inv t;
      SET v_id = LAST_INSERT_ID();
      UPDATE salesinvoice s SET s.invdate = IFNULL(s.invdate, CURDATE()) WHERE s.id = v_id AND s.invno IS NOT NULL;
      UPDATE salesinvoice s SET s.pidate = IFNULL(s.pidate, CURDATE()) WHERE s.id = v_id AND s.invoicetype = 'PI';
    END IF;
    INSERT INTO salesinvoicedetail (invid, fyid, oaid, itemid, billingdescription, isfoc, issample, specialcode, packing, uom, gstid, igstrate, sgstrate, cgstrate, cessrate, basicamount, rate, itemdiscpercent, itemdiscamt, netrate, orderedquantity, qtyalreadydispatched, qtytodispatch, netamt, igstamt, cgstamt, sgstamt, cessamt, totalamt, remarks, batch, totalamtinfc, rateinfc)
      SELECT v_id, NULLIF(j.fyid, ''), NULLIF(j.oaid, ''), NULLIF(j.itemid, ''), j.billingdescription, j.isfoc, j.issample, j.specialcode, j.packing, j.uom, NULLIF(j.gstid, ''), NULLIF(j.igstrate, ''), NULLIF(j.sgstrate, ''), NULLIF(j.cgstrate, ''), NULLIF(j.cessrate, ''), NULLIF(j.basicamount, ''), NULLIF(j.rate, ''), NULLIF(j.itemdiscpercent, ''), NULLIF(j.itemdiscamt, ''), NULLIF(j.netrate, ''), NULLIF(j.orderedquantity, ''), NULLIF(j.qtyalreadydispatched, ''), NULLIF(j.qtytodispatch, ''), NULLIF(j.netamt, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.cessamt, ''), NULLIF(j.totalamt, ''), j.remarks, j.batch, NULLIF(j.totalamtinfc, ''), NULLIF(j.rateinfc, '')
        FROM JSON_TABLE(sopinvoicedetail, '$[*]' COLUMNS(id VARCHAR(1000) PATH '$.id', fyid VARCHAR(1000) PATH '$.fyid', invid VARCHAR(1000) PATH '$.invid', oaid VARCHAR(1000) PATH '$.oaid', itemid VARCHAR(1000) PATH '$.itemid', billingdescription VARCHAR(1000) PATH '$.billingdescription', isfoc VARCHAR(1000) PATH '$.isfoc', issample VARCHAR(1000) PATH '$.issample', specialcode VARCHAR(1000) PATH '$.specialcode', packing VARCHAR(1000) PATH '$.packing', uom VARCHAR(1000) PATH '$.uom', gstid VARCHAR(1000) PATH '$.gstid', igstrate VARCHAR(1000) PATH '$.igstrate', sgstrate VARCHAR(1000) PATH '$.sgstrate', cgstrate VARCHAR(1000) PATH '$.cgstrate', cessrate VARCHAR(1000) PATH '$.cessrate', basicamount VARCHAR(1000) PATH '$.basicamount', rate VARCHAR(1000) PATH '$.rate', itemdiscpercent VARCHAR(1000) PATH '$.itemdiscpercent', itemdiscamt VARCHAR(1000) PATH '$.itemdiscamt', netrate VARCHAR(1000) PATH '$.netrate', orderedquantity VARCHAR(1000) PATH '$.orderedquantity', qtyalreadydispatched VARCHAR(1000) PATH '$.qtyalreadydispatched', qtytodispatch VARCHAR(1000) PATH '$.qtytodispatch', netamt VARCHAR(1000) PATH '$.netamt', igstamt VARCHAR(1000) PATH '$.igstamt', cgstamt VARCHAR(1000) PATH '$.cgstamt', sgstamt VARCHAR(1000) PATH '$.sgstamt', cessamt VARCHAR(1000) PATH '$.cessamt', totalamt VARCHAR(1000) PATH '$.totalamt', remarks VARCHAR(1000) PATH '$.remarks', batch VARCHAR(1000) PATH '$.batch', totalamtinfc VARCHAR(1000) PATH '$.totalamtinfc', rateinfc VARCHAR(1000) PATH '$.rateinfc')) j;
    INSERT INTO salesinvoicebatch (invid, oaid, itemid, packing, qty, focqty, batch, mfgdate, expdate, grnno, grndate, supplier, suplid, arnumber)
      SELECT v_id, NULLIF(j.oaid, ''), NULLIF(j.itemid, ''), j.packing, NULLIF(j.qty, ''), NULLIF(j.focqty, ''), j.batch, db_general.fn_todate(j.mfgdate), db_general.fn_todate(j.expdate), j.grnno, db_general.fn_todate(j.grndate), j.supplier, NULLIF(j.suplid, ''), j.arnumber
        FROM JSON_TABLE(IFNULL(itemsbatchwise, '[]'), '$[*]' COLUMNS(oaid VARCHAR(500) PATH '$.oaid', itemid VARCHAR(500) PATH '$.itemid', packing VARCHAR(500) PATH '$.packing', qty VARCHAR(500) PATH '$.qty', focqty VARCHAR(500) PATH '$.focqty', batch VARCHAR(500) PATH '$.batch', mfgdate VARCHAR(500) PATH '$.mfgdate', expdate VARCHAR(500) PATH '$.expdate', grnno VARCHAR(500) PATH '$.grnno', grndate VARCHAR(500) PATH '$.grndate', supplier VARCHAR(500) PATH '$.supplier', suplid VARCHAR(500) PATH '$.suplid', arnumber VARCHAR(500) PATH '$.arnumber')) j;
    INSERT INTO salesinvoicelevies (invid, levyid, quantity, rate, uom, uomid, amount, hsncode, gstid, igstamt, cgstamt, sgstamt, igstrate, cgstrate, sgstrate)
      SELECT v_id, NULLIF(j.levyid, ''), NULLIF(j.quantity, ''), NULLIF(j.rate, ''), j.uom, NULLIF(j.uomid, ''), NULLIF(j.amount, ''), j.hsncode, NULLIF(j.gstid, ''), NULLIF(j.igstamt, ''), NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.igstrate, ''), NULLIF(j.cgstrate, ''), NULLIF(j.sgstrate, '')
        FROM JSON_TABLE(IFNULL(leviesarray, '[]'), '$[*]' COLUMNS(levyid VARCHAR(500) PATH '$.levyid', quantity VARCHAR(500) PATH '$.quantity', rate VARCHAR(500) PATH '$.rate', uom VARCHAR(500) PATH '$.uom', uomid VARCHAR(500) PATH '$.uomid', amount VARCHAR(500) PATH '$.amount', hsncode VARCHAR(500) PATH '$.hsncode', gstid VARCHAR(500) PATH '$.gstid', igstamt VARCHAR(500) PATH '$.igstamt', cgstamt VARCHAR(500) PATH '$.cgstamt', sgstamt VARCHAR(500) PATH '$.sgstamt', igstrate VARCHAR(500) PATH '$.igstrate', cgstrate VARCHAR(500) PATH '$.cgstrate', sgstrate VARCHAR(500) PATH '$.sgstrate')) j;
    INSERT INTO salesinvoicelc (invid, lcno, lcdate, lcamendmentno, lcamendmentdate, lcdescription, lcbankname, lcbankbranch, lcareacode, lctinno, lcvatno)
      SELECT v_id, j.lcno, db_general.fn_todate(j.lcdate), j.lcamendmentno, db_general.fn_todate(j.lcamendmentdate), j.lcdescription, j.lcbankname, j.lcbankbranch, j.lcareacode, j.lctinno, j.lcvatno
        FROM JSON_TABLE(IFNULL(lcarray, '[]'), '$[*]' COLUMNS(lcno VARCHAR(500) PATH '$.lcno', lcdate VARCHAR(500) PATH '$.lcdate', lcamendmentno VARCHAR(500) PATH '$.lcamendmentno', lcamendmentdate VARCHAR(500) PATH '$.lcamendmentdate', lcdescription VARCHAR(500) PATH '$.lcdescription', lcbankname VARCHAR(500) PATH '$.lcbankname', lcbankbranch VARCHAR(500) PATH '$.lcbankbranch', lcareacode VARCHAR(500) PATH '$.lcareacode', lctinno VARCHAR(500) PATH '$.lctinno', lcvatno VARCHAR(500) PATH '$.lcvatno')) j;
    INSERT INTO salesinvoiceexpcarriage (invid, precarriageby, placeofreceiptbyprecarriage, vesselflightno, portofloading, portofdischarge, postcarriageby, placeofreceiptbypostcarriage, finaldestination)
      SELECT v_id, j.precarriageby, j.placeofreceiptbyprecarriage, j.vesselflightno, j.portofloading, j.portofdischarge, j.postcarriageby, j.placeofreceiptbypostcarriage, j.finaldestination
        FROM JSON_TABLE(IFNULL(expcarriagearray, '[]'), '$[*]' COLUMNS(precarriageby VARCHAR(500) PATH '$.precarriageby', placeofreceiptbyprecarriage VARCHAR(500) PATH '$.placeofreceiptbyprecarriage', vesselflightno VARCHAR(500) PATH '$.vesselflightno', portofloading VARCHAR(500) PATH '$.portofloading', portofdischarge VARCHAR(500) PATH '$.portofdischarge', postcarriageby VARCHAR(500) PATH '$.postcarriageby', placeofreceiptbypostcarriage VARCHAR(500) PATH '$.placeofreceiptbypostcarriage', finaldestination VARCHAR(500) PATH '$.finaldestination')) j;
    INSERT INTO salesinvoicepaymentterm (invid, srno, paymentterm, percent, amount)
      SELECT v_id, NULLIF(j.srno, ''), j.paymentterm, NULLIF(j.percent, ''), NULLIF(j.amount, '')
        FROM JSON_TABLE(IFNULL(paymentterms, '[]'), '$[*]' COLUMNS(srno VARCHAR(500) PATH '$.srno', paymentterm VARCHAR(500) PATH '$.paymentterm', percent VARCHAR(500) PATH '$.percent', amount VARCHAR(500) PATH '$.amount')) j;
    INSERT INTO salesinvoicetransport (invid, transportid, transportname, dispatchqty, dispatchdate, expecteddeliverydate, glrno, glrdate, vehicleno, weight)
      SELECT v_id, NULLIF(j.transportid, ''), j.transportname, NULLIF(j.dispatchqty, ''), db_general.fn_todate(j.dispatchdate), db_general.fn_todate(j.expecteddeliverydate), j.glrno, db_general.fn_todate(j.glrdate), j.vehicleno, NULLIF(j.weight, '')
        FROM JSON_TABLE(IFNULL(transport, '[]'), '$[*]' COLUMNS(transportid VARCHAR(500) PATH '$.transportid', transportname VARCHAR(500) PATH '$.transportname', dispatchqty VARCHAR(500) PATH '$.dispatchqty', dispatchdate VARCHAR(500) PATH '$.dispatchdate', expecteddeliverydate VARCHAR(500) PATH '$.expecteddeliverydate', glrno VARCHAR(500) PATH '$.glrno', glrdate VARCHAR(500) PATH '$.glrdate', vehicleno VARCHAR(500) PATH '$.vehicleno', weight VARCHAR(500) PATH '$.weight')) j;
    INSERT INTO salesinvoicepacking (invid, catno, couriertype, description, qty, unit, netweight, grossweight, length, breadth, height, totalweight, amount, packingtypeid, packingmaterialid, shiptypeid, machineref, partref)
      SELECT v_id, j.catno, j.couriertype, j.description, NULLIF(j.qty, ''), j.unit, NULLIF(j.netweight, ''), NULLIF(j.grossweight, ''), NULLIF(j.length, ''), NULLIF(j.breadth, ''), NULLIF(j.height, ''), NULLIF(j.totalweight, ''), NULLIF(j.amount, ''), NULLIF(j.packingtypeid, ''), NULLIF(j.packingmaterialid, ''), NULLIF(j.shiptypeid, ''), j.machineref, j.partref
        FROM JSON_TABLE(IFNULL(packingitems, '[]'), '$[*]' COLUMNS(catno VARCHAR(500) PATH '$.catno', couriertype VARCHAR(500) PATH '$.couriertype', description VARCHAR(500) PATH '$.description', qty VARCHAR(500) PATH '$.qty', unit VARCHAR(500) PATH '$.unit', netweight VARCHAR(500) PATH '$.netweight', grossweight VARCHAR(500) PATH '$.grossweight', length VARCHAR(500) PATH '$.length', breadth VARCHAR(500) PATH '$.breadth', height VARCHAR(500) PATH '$.height', totalweight VARCHAR(500) PATH '$.totalweight', amount VARCHAR(500) PATH '$.amount', packingtypeid VARCHAR(500) PATH '$.packingtypeid', packingmaterialid VARCHAR(500) PATH '$.packingmaterialid', shiptypeid VARCHAR(500) PATH '$.shiptypeid', machineref VARCHAR(500) PATH '$.machineref', partref VARCHAR(500) PATH '$.partref')) j;
    SELECT s.id, s.invno, s.pino, IF(statementtype = 'Update', 'Updated successfully', 'Saved successfully') AS message FROM salesinvoice s WHERE s.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_inv;
END //

-- The invoice, its lines (with the item), then its batches, levies, LCs, export carriage, payment terms, transport and packing list.
CREATE PROCEDURE pr_getinvoicedata(coid INT, boid INT, invid INT)
BEGIN
  SELECT s.* FROM salesinvoice s WHERE s.id = invid;
  SELECT d.*, i.itemcode, i.itemname FROM salesinvoicedetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.invid = invid ORDER BY d.id;
  SELECT x.id, x.invid, x.oaid, x.itemid, x.packing, x.qty, x.focqty, x.batch, x.mfgdate, x.expdate, x.grnno, x.grndate, x.supplier, x.suplid, x.arnumber FROM salesinvoicebatch x WHERE x.invid = invid ORDER BY x.id;
  SELECT x.id, x.invid, x.levyid, x.quantity, x.rate, x.uom, x.uomid, x.amount, x.hsncode, x.gstid, x.igstamt, x.cgstamt, x.sgstamt, x.igstrate, x.cgstrate, x.sgstrate FROM salesinvoicelevies x WHERE x.invid = invid ORDER BY x.id;
  SELECT x.id, x.invid, x.lcno, x.lcdate, x.lcamendmentno, x.lcamendmentdate, x.lcdescription, x.lcbankname, x.lcbankbranch, x.lcareacode, x.lctinno, x.lcvatno FROM salesinvoicelc x WHERE x.invid = invid ORDER BY x.id;
  SELECT x.id, x.invid, x.precarriageby, x.placeofreceiptbyprecarriage, x.vesselflightno, x.portofloading, x.portofdischarge, x.postcarriageby, x.placeofreceiptbypostcarriage, x.finaldestination FROM salesinvoiceexpcarriage x WHERE x.invid = invid ORDER BY x.id;
  SELECT x.id, x.invid, x.srno, x.paymentterm, x.percent, x.amount FROM salesinvoicepaymentterm x WHERE x.invid = invid ORDER BY x.id;
  SELECT x.id, x.invid, x.transportid, x.transportname, x.dispatchqty, x.dispatchdate, x.expecteddeliverydate, x.glrno, x.glrdate, x.vehicleno, x.weight FROM salesinvoicetransport x WHERE x.invid = invid ORDER BY x.id;
  SELECT x.id, x.invid, x.catno, x.couriertype, x.description, x.qty, x.unit, x.netweight, x.grossweight, x.length, x.breadth, x.height, x.totalweight, x.amount, x.packingtypeid, x.packingmaterialid, x.shiptypeid, x.machineref, x.partref FROM salesinvoicepacking x WHERE x.invid = invid ORDER BY x.id;
END //

-- A page of the invoices (type 'PI': the proformas, another type: the invoices of that type, none: all; searchtype 'pending': submitted
-- and waiting for passing, 'confirmed', 'cancelled'; number or customer LIKE search), then the total count.
CREATE PROCEDURE pr_getinvoicelist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200),
  type VARCHAR(20), searchtype VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS s.id, s.invno, s.invdate, s.pino, s.pidate, s.oaids, s.customerid, s.customername, s.customergstno, s.invoicetype,
         s.netamt, s.igstamt, s.cgstamt, s.sgstamt, s.invamt, s.issubmitted, s.confirmed, s.confirmedon, s.cancelledon,
         IF(s.cancelledon IS NOT NULL, 'Cancelled', IF(s.confirmed = '1', 'Confirmed', IF(s.issubmitted = 1, 'Submitted', 'Open'))) AS status
    FROM salesinvoice s
   WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(type, '') = '' OR IFNULL(s.invoicetype, '') = type OR (type = 'PI' AND s.invno IS NULL))
     AND (IFNULL(searchtype, '') = '' OR (searchtype = 'pending' AND s.issubmitted = 1 AND IFNULL(s.confirmed, '0') <> '1' AND s.cancelledon IS NULL)
          OR (searchtype = 'confirmed' AND s.confirmed = '1' AND s.cancelledon IS NULL) OR (searchtype = 'cancelled' AND s.cancelledon IS NOT NULL))
     AND (IFNULL(search, '') = '' OR s.invno LIKE CONCAT('%', search, '%') OR s.pino LIKE CONCAT('%', search, '%') OR s.customername LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'customername', s.customername, IF(sort = 'invno', LPAD(s.invno, 20, '0'), LPAD(s.id, 20, '0'))), NULL) DESC,
            IF(sort = 'customername', s.customername, IF(sort = 'invno', LPAD(s.invno, 20, '0'), LPAD(s.id, 20, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Submits an invoice for passing (issubmit 1) or takes it back (0); refused once it is confirmed or cancelled.
CREATE PROCEDURE pr_submitinvoice(coid INT, boid INT, fyid INT, userid INT, id INT, issubmit TINYINT(1))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM salesinvoice s WHERE s.id = id AND IFNULL(s.confirmed, '0') <> '1' AND s.cancelledon IS NULL) THEN
    SELECT 0 AS id, 'Only an invoice that is neither confirmed nor cancelled can be submitted' AS message;
  ELSE
    UPDATE salesinvoice s SET s.issubmitted = IFNULL(issubmit, 1), s.submittedby = userid, s.submittedon = NOW() WHERE s.id = id;
    SELECT id AS id, IF(IFNULL(issubmit, 1) = 1, 'Submitted', 'Taken back') AS message;
  END IF;
END //

-- Passing: confirms one submitted invoice (saveinvoicepassing calls it once a row).
CREATE PROCEDURE pr_confirminvoice(coid INT, boid INT, fyid INT, userid INT, invid INT)
BEGIN
  UPDATE salesinvoice s SET s.confirmed = '1', s.confirmedbyuserid = userid, s.confirmedon = CURDATE()
   WHERE s.id = invid AND s.issubmitted = 1 AND IFNULL(s.confirmed, '0') <> '1' AND s.cancelledon IS NULL;
END //

-- Cancels an invoice; refused when it is cancelled already.
CREATE PROCEDURE pr_cancelinvoice(coid INT, boid INT, invid INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM salesinvoice s WHERE s.id = invid AND s.cancelledon IS NULL) THEN
    SELECT 0 AS id, 'Invoice not found or cancelled already' AS message;
  ELSE
    UPDATE salesinvoice s SET s.cancelledon = CURDATE() WHERE s.id = invid;
    SELECT invid AS id, 'Cancelled' AS message;
  END IF;
END //

-- Confirms the proformas whose ids are in the comma list ids (those not confirmed or cancelled yet); answers how many.
CREATE PROCEDURE pr_confirmProformaInvoice(coid INT, boid INT, userid INT, ids VARCHAR(4000))
BEGIN
  UPDATE salesinvoice s SET s.confirmed = '1', s.confirmedbyuserid = userid, s.confirmedon = CURDATE()
   WHERE FIND_IN_SET(s.id, REPLACE(IFNULL(ids, ''), ' ', '')) AND s.invoicetype = 'PI' AND IFNULL(s.confirmed, '0') <> '1' AND s.cancelledon IS NULL;
  SELECT ROW_COUNT() AS id, IF(ROW_COUNT() > 0, 'Proforma confirmed', 'No open proforma given') AS message;
END //

-- The lines of the orders in the comma list oaid with the quantity still to invoice (ordered less what the invoices not cancelled hold).
CREATE PROCEDURE pr_getcustomerorderitems(coid INT, boid INT, oaid VARCHAR(4000))
BEGIN
  SELECT d.orderid AS oaid, o.oano, o.oadate, d.id AS orderdetailid, d.itemid, i.itemcode, i.itemname, d.billingdescription, d.isfoc, d.issample,
         d.specialcode, d.packing, d.uom, d.hsncode, d.gstid, d.igstrate, d.sgstrate, d.cgstrate, d.cessrate, d.rate, d.itemdiscpercent, d.netrate,
         d.orderedquantity, IFNULL(v.qty, 0) AS qtyalreadydispatched, d.orderedquantity - IFNULL(v.qty, 0) AS qtytodispatch, d.rateinfc
    FROM customerorderdetail d JOIN customerorder o ON o.id = d.orderid LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid
    LEFT JOIN (SELECT x.oaid, x.itemid, SUM(x.qtytodispatch) AS qty FROM salesinvoicedetail x JOIN salesinvoice s ON s.id = x.invid
                WHERE s.invno IS NOT NULL AND s.cancelledon IS NULL GROUP BY x.oaid, x.itemid) v ON v.oaid = d.orderid AND v.itemid = d.itemid
   WHERE FIND_IN_SET(d.orderid, REPLACE(IFNULL(oaid, ''), ' ', '')) ORDER BY d.orderid, d.id;
END //

-- Confirmed proformas of the customer (and of dispatch advices of the order type given) that no invoice has taken yet.
CREATE PROCEDURE pr_getpendingordersPI(coid INT, boid INT, customerid INT, ordertype INT)
BEGIN
  SELECT s.id AS piid, s.pino, s.pidate, s.oaids, s.daid, s.customerid, s.customername, s.netamt, s.igstamt, s.cgstamt, s.sgstamt, s.invamt
    FROM salesinvoice s
   WHERE s.invoicetype = 'PI' AND s.confirmed = '1' AND s.cancelledon IS NULL AND (IFNULL(coid, 0) = 0 OR s.coid = coid)
     AND (IFNULL(customerid, 0) = 0 OR s.customerid = customerid)
     AND (IFNULL(ordertype, 0) = 0 OR EXISTS (SELECT 1 FROM dispatchadvice a WHERE a.id = s.daid AND a.ordertype = ordertype))
     AND NOT EXISTS (SELECT 1 FROM salesinvoice v WHERE v.pino = s.pino AND v.coid <=> s.coid AND v.fyid <=> s.fyid AND v.invno IS NOT NULL AND v.cancelledon IS NULL)
   ORDER BY s.id;
END //

-- The customers that have confirmed orders of the order type given.
CREATE PROCEDURE pr_getordertypecustomers(coid INT, boid INT, type INT)
BEGIN
  SELECT DISTINCT o.customerid AS id, o.customername AS name FROM customerorder o
   WHERE o.orderstatus = 'Confirmed' AND (IFNULL(coid, 0) = 0 OR o.coid = coid) AND (IFNULL(type, 0) = 0 OR o.ordertype = type)
   ORDER BY o.customername;
END //

-- The customers (or the one whose custid is given) with the address and GSTIN that an invoice copies.
CREATE PROCEDURE pr_getcustomersinvoice(coid INT, boid INT, custid INT)
BEGIN
  SELECT p.id, p.name, p.address1, p.address2, IFNULL(c.name, p.newcity) AS city, IFNULL(st.name, p.newstate) AS state, p.pin, p.gstin, p.paymenttermid
    FROM db_masters.party p LEFT JOIN db_masters.city c ON c.id = p.city LEFT JOIN db_masters.state st ON st.id = p.state
   WHERE p.partytype = 'C' AND p.isactive = 1 AND (IFNULL(custid, 0) = 0 OR p.id = custid) AND (IFNULL(coid, 0) = 0 OR p.coid = coid OR p.coid IS NULL)
   ORDER BY p.name;
END //

-- The next proforma number of the company and year.
CREATE PROCEDURE pr_getlastpino(coid INT, boid INT, fyid INT)
BEGIN
  SELECT CAST(IFNULL(MAX(CAST(s.pino AS UNSIGNED)), 0) + 1 AS CHAR) AS pino FROM salesinvoice s
   WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid);
END //

-- A page of the export invoices (type 'P': proof pending, 'C': proof received; number or customer LIKE search), then the total count.
CREATE PROCEDURE pr_getexportlist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, userid INT, sort VARCHAR(50), sortorder VARCHAR(10),
  search VARCHAR(200), type VARCHAR(20))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS s.id, s.invno, s.invdate, s.customerid, s.customername, s.currency, s.conversionrate, s.totalamtinfc, s.invamt,
         s.exportproofno, s.ishardcopyreceived, s.exportremarks, s.exportconfirmedon
    FROM salesinvoice s
   WHERE s.invoicetype = 'Export' AND s.invno IS NOT NULL AND s.cancelledon IS NULL
     AND (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(type, '') = '' OR (type = 'P' AND s.exportproofno IS NULL) OR (type = 'C' AND s.exportproofno IS NOT NULL))
     AND (IFNULL(search, '') = '' OR s.invno LIKE CONCAT('%', search, '%') OR s.customername LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'customername', s.customername, LPAD(s.id, 20, '0')), NULL) DESC,
            IF(sort = 'customername', s.customername, LPAD(s.id, 20, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- Records the export proof (exportbillsaleorder rows: id, invno, exportproofno, ishardcopyrecived, remarks); refused (id 0) when a row has no proof number.
CREATE PROCEDURE pr_confirmexportbillproof(exportsaleorder LONGTEXT, coid INT, boid INT, fyid INT, userid INT, accesstoken VARCHAR(500))
BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_proof;
  CREATE TEMPORARY TABLE tmp_proof AS
    SELECT NULLIF(j.id, '') AS id, NULLIF(j.exportproofno, '') AS exportproofno, j.ishardcopyrecived, j.remarks
      FROM JSON_TABLE(IFNULL(exportsaleorder, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', exportproofno VARCHAR(200) PATH '$.exportproofno',
             ishardcopyrecived VARCHAR(10) PATH '$.ishardcopyrecived', remarks VARCHAR(500) PATH '$.remarks')) j;
  IF NOT EXISTS (SELECT 1 FROM tmp_proof) OR EXISTS (SELECT 1 FROM tmp_proof t WHERE t.exportproofno IS NULL) THEN
    SELECT 0 AS id, 'Every invoice needs its export proof number' AS message;
  ELSE
    UPDATE salesinvoice s JOIN tmp_proof t ON t.id = s.id
       SET s.exportproofno = t.exportproofno, s.ishardcopyreceived = t.ishardcopyrecived, s.exportremarks = t.remarks,
           s.exportconfirmedby = userid, s.exportconfirmedon = NOW();
    SELECT ROW_COUNT() AS id, 'Export proof saved' AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_proof;
END //

DELIMITER ;
