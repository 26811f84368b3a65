-- db_qc: the QC module: QC set-up (tests with their parameters and the items they apply to) and inspection reports on
-- the intimations to QC, which are the received GRN batches (db_mm.grnbatchwise; the intimation number is the batch id).

CREATE TABLE qctype (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL);
CREATE TABLE qcparameter (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL);
CREATE TABLE qcvaluetype (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(100) NOT NULL);
INSERT INTO qctype (id, name) VALUES (1, 'Incoming'), (2, 'In-process'), (3, 'Final');
INSERT INTO qcparameter (id, name) VALUES (1, 'Appearance'), (2, 'Assay'), (3, 'Loss on drying');
INSERT INTO qcvaluetype (id, name) VALUES (1, 'Range'), (2, 'Text');

CREATE TABLE qcsetup (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, qctypeid INT, testno INT, testdate DATE, qctestname VARCHAR(200) NOT NULL,
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE qcsetupdetail (
  id INT AUTO_INCREMENT PRIMARY KEY, testid INT NOT NULL, itemid INT, qctestid INT, qcvaluetypeid INT, qcstdvalue1 VARCHAR(100), qcstdvalue2 VARCHAR(100),
  operatorid INT, unitid INT, groupid INT, coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE qcitemtest (id INT AUTO_INCREMENT PRIMARY KEY, testid INT NOT NULL, itemid INT NOT NULL, coid INT, boid INT, createdby INT);
CREATE TABLE qcinspection (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, testid INT, testno INT, qcintimationno INT, qcintimationdate DATE, qclablocationid INT,
  arno VARCHAR(50), date DATE, grnno VARCHAR(50), grndate DATE, grnid INT, grnqty DECIMAL(18,4), itemid INT, brandid INT, mfgdate DATE, expirydate DATE,
  batchno VARCHAR(50), qty DECIMAL(18,4), sampleqty DECIMAL(18,4), samplecollectedon DATE, qcby INT, nextqcdate DATE, releasedate DATE,
  okqty DECIMAL(18,4), quantityrejected DECIMAL(18,4), remarks VARCHAR(500), generalobservations VARCHAR(1000), isdeviation TINYINT(1),
  deviationrefno VARCHAR(50), deviationrefdt DATE, deviationapprovedby INT, deviationapprovedon DATE, supplierid INT, refno VARCHAR(50), refdate DATE,
  inspectedon DATE, apvlremarks VARCHAR(500), createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE qcinspectiondetail (
  id INT AUTO_INCREMENT PRIMARY KEY, inspectionid INT NOT NULL, testid INT, qcparameterid INT, qcparametername VARCHAR(200), qcstdvalue1 VARCHAR(100),
  qcstdvalue2 VARCHAR(100), qcobservedvalue1 VARCHAR(100), qcobservedvalue2 VARCHAR(100), coid INT, boid INT, fyid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

DELIMITER //

-- The set-up screen's look-ups: QC types (Table), parameters (Table1), value types (Table2), items (Table3).
CREATE PROCEDURE pr_commonapiqc(coid INT, boid INT)
BEGIN
  SELECT t.id, t.name FROM qctype t ORDER BY t.id;
  SELECT p.id, p.name FROM qcparameter p ORDER BY p.name;
  SELECT v.id, v.name FROM qcvaluetype v ORDER BY v.id;
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
END //

-- statementtype Insert saves a QC test (hdr_qcsetup) with its parameters (hdr_qcdtl) and items (itemwise_qctest); Update replaces them.
CREATE PROCEDURE pr_saveqcsetup(statementtype VARCHAR(20), hdr_qcsetup LONGTEXT, hdr_qcdtl LONGTEXT, itemwise_qctest LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_qh;
  CREATE TEMPORARY TABLE tmp_qh AS
    SELECT NULLIF(j.id, '') + 0 AS id, NULLIF(j.coid, '') + 0 AS coid, NULLIF(j.boid, '') + 0 AS boid, NULLIF(j.userid, '') + 0 AS userid,
           NULLIF(j.fyid, '') + 0 AS fyid, NULLIF(j.qctypeid, '') + 0 AS qctypeid, NULLIF(j.testno, '') + 0 AS testno,
           db_general.fn_todate(j.testdate) AS testdate, NULLIF(TRIM(j.qctestname), '') AS qctestname
      FROM JSON_TABLE(hdr_qcsetup, '$[*]' COLUMNS(
             id VARCHAR(20) PATH '$.id', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', userid VARCHAR(20) PATH '$.userid',
             fyid VARCHAR(20) PATH '$.fyid', qctypeid VARCHAR(20) PATH '$.qctypeid', testno VARCHAR(20) PATH '$.testno',
             testdate VARCHAR(30) PATH '$.testdate', qctestname VARCHAR(200) PATH '$.qctestname')) j
     LIMIT 1;
  SELECT h.id INTO v_id FROM tmp_qh h;
  IF NOT EXISTS (SELECT 1 FROM tmp_qh h WHERE h.qctestname IS NOT NULL) THEN
    SELECT 0 AS id, 'QC test name is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_qh h JOIN qcsetup s ON s.qctestname = h.qctestname AND s.coid <=> h.coid WHERE s.id <> IFNULL(h.id, 0)) THEN
    SELECT 0 AS id, 'QC test already exists' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM qcsetup s WHERE s.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO qcsetup (coid, boid, fyid, qctypeid, testno, testdate, qctestname, createdby)
        SELECT h.coid, h.boid, h.fyid, h.qctypeid, IFNULL(h.testno, (SELECT IFNULL(MAX(s.testno), 0) + 1 FROM qcsetup s)), IFNULL(h.testdate, CURDATE()),
               h.qctestname, h.userid
          FROM tmp_qh h;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE qcsetup s JOIN tmp_qh h ON h.id = s.id
         SET s.qctypeid = h.qctypeid, s.testdate = IFNULL(h.testdate, s.testdate), s.qctestname = h.qctestname, s.modifiedby = h.userid, s.modifiedon = NOW();
      DELETE d FROM qcsetupdetail d WHERE d.testid = v_id;
      DELETE t FROM qcitemtest t WHERE t.testid = v_id;
    END IF;
    INSERT INTO qcsetupdetail (testid, itemid, qctestid, qcvaluetypeid, qcstdvalue1, qcstdvalue2, operatorid, unitid, groupid, coid, boid, fyid, createdby)
      SELECT v_id, NULLIF(j.itemid, '') + 0, NULLIF(j.qctestid, '') + 0, NULLIF(j.qcvaluetypeid, '') + 0, j.qcstdvalue1, j.qcstdvalue2,
             NULLIF(j.operatorid, '') + 0, NULLIF(j.unitid, '') + 0, NULLIF(j.groupid, '') + 0, NULLIF(j.coid, '') + 0, NULLIF(j.boid, '') + 0,
             NULLIF(j.fyid, '') + 0, NULLIF(j.userid, '') + 0
        FROM JSON_TABLE(IFNULL(hdr_qcdtl, '[]'), '$[*]' COLUMNS(
               itemid VARCHAR(20) PATH '$.itemid', qctestid VARCHAR(20) PATH '$.qctestid', qcvaluetypeid VARCHAR(20) PATH '$.qcvaluetypeid',
               qcstdvalue1 VARCHAR(100) PATH '$.qcstdvalue1', qcstdvalue2 VARCHAR(100) PATH '$.qcstdvalue2', operatorid VARCHAR(20) PATH '$.operatorid',
               unitid VARCHAR(20) PATH '$.unitid', groupid VARCHAR(20) PATH '$.groupid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
               fyid VARCHAR(20) PATH '$.fyid', userid VARCHAR(20) PATH '$.userid')) j;
    INSERT INTO qcitemtest (testid, itemid, coid, boid, createdby)
      SELECT v_id, j.itemid, NULLIF(j.coid, '') + 0, NULLIF(j.boid, '') + 0, NULLIF(j.userid, '') + 0
        FROM JSON_TABLE(IFNULL(itemwise_qctest, '[]'), '$[*]' COLUMNS(
               itemid INT PATH '$.itemid', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', userid VARCHAR(20) PATH '$.userid')) j
       WHERE j.itemid IS NOT NULL;
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_qh;
END //

-- A page of QC tests (name LIKE search) with their type and number of items, then the total count.
CREATE PROCEDURE pr_getqctestlist(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS s.id AS testid, s.testno, s.testdate, s.qctestname, s.qctypeid, t.name AS qctype,
         (SELECT COUNT(*) FROM qcitemtest x WHERE x.testid = s.id) AS items, (SELECT COUNT(*) FROM qcsetupdetail d WHERE d.testid = s.id) AS parameters
    FROM qcsetup s LEFT JOIN qctype t ON t.id = s.qctypeid
   WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(search, '') = '' OR s.qctestname LIKE CONCAT('%', search, '%'))
   ORDER BY IF(TRIM(sortorder) = 'desc', IF(TRIM(sort) = 'qctestname', s.qctestname, LPAD(s.id, 10, '0')), NULL) DESC,
            IF(TRIM(sort) = 'qctestname', s.qctestname, LPAD(s.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- A QC test (Table), its parameters (Table1; those of itemid when it is given) and its items (Table2). With no testid, the tests of itemid.
CREATE PROCEDURE pr_getsetupqcdetails(coid INT, boid INT, fyid INT, itemid BIGINT, testid BIGINT)
BEGIN
  SELECT s.id AS testid, s.testno, s.testdate, s.qctestname, s.qctypeid, t.name AS qctype, s.coid, s.boid, s.fyid
    FROM qcsetup s LEFT JOIN qctype t ON t.id = s.qctypeid
   WHERE s.id = testid OR (IFNULL(testid, 0) = 0 AND EXISTS (SELECT 1 FROM qcitemtest x WHERE x.testid = s.id AND x.itemid = itemid));
  SELECT d.id, d.testid, d.itemid, d.qctestid, p.name AS qctestname, d.qcvaluetypeid, v.name AS qcvaluetype, d.qcstdvalue1, d.qcstdvalue2, d.operatorid,
         d.unitid, d.groupid
    FROM qcsetupdetail d LEFT JOIN qcparameter p ON p.id = d.qctestid LEFT JOIN qcvaluetype v ON v.id = d.qcvaluetypeid
   WHERE (d.testid = testid OR (IFNULL(testid, 0) = 0 AND EXISTS (SELECT 1 FROM qcitemtest x WHERE x.testid = d.testid AND x.itemid = itemid)))
     AND (IFNULL(itemid, 0) = 0 OR d.itemid IS NULL OR d.itemid = itemid)
   ORDER BY d.id;
  SELECT x.id, x.testid, x.itemid, i.itemcode, i.itemname
    FROM qcitemtest x LEFT JOIN db_mm.itemmaster i ON i.id = x.itemid
   WHERE x.testid = testid OR (IFNULL(testid, 0) = 0 AND x.itemid = itemid) ORDER BY x.id;
END //

-- The inspection screen's look-ups: QC tests (Table), items (Table1), suppliers (Table2), employees who inspect (Table3).
CREATE PROCEDURE pr_commonapiinspectionrpt(coid INT, boid INT)
BEGIN
  SELECT s.id AS testid, s.testno, s.qctestname FROM qcsetup s WHERE IFNULL(coid, 0) = 0 OR s.coid = coid ORDER BY s.qctestname;
  SELECT i.id, i.itemcode, i.itemname FROM db_mm.itemmaster i WHERE i.isactive = 1 AND (IFNULL(coid, 0) = 0 OR i.coid = coid) ORDER BY i.itemname;
  SELECT p.id, p.name FROM db_masters.party p WHERE p.partytype = 'S' AND p.isactive = 1 AND (IFNULL(coid, 0) = 0 OR p.coid = coid) ORDER BY p.name;
  SELECT e.id, e.empno, e.empname FROM db_masters.employee e WHERE e.isactive = 1 AND (IFNULL(coid, 0) = 0 OR e.coid = coid) ORDER BY e.empname;
END //

-- A page of intimations to QC (received GRN batches of active GRNs) with their inspection report if there is one, then the total count.
CREATE PROCEDURE pr_getQcintimationList(PageNumber INT, PageSize INT, coid INT, boid INT, sort VARCHAR(50), sortorder VARCHAR(10), search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS b.id AS intimationno, g.grndate AS intimationdate, g.id AS grnid, g.grnnumber AS grnno, g.grndate, g.suplid AS supplierid,
         p.name AS supplier, b.itemid, i.itemname, b.batchno, b.arnumber, b.quantity, b.releasedate, q.id AS inspectionid, q.inspectedon,
         q.okqty, q.quantityrejected
    FROM db_mm.grnbatchwise b JOIN db_mm.grn g ON g.id = b.grnid LEFT JOIN db_mm.itemmaster i ON i.id = b.itemid
    LEFT JOIN db_masters.party p ON p.id = g.suplid LEFT JOIN qcinspection q ON q.id = (SELECT MAX(x.id) FROM qcinspection x WHERE x.qcintimationno = b.id)
   WHERE g.isactive = 1 AND (IFNULL(coid, 0) = 0 OR g.coid = coid)
     AND (IFNULL(search, '') = '' OR i.itemname LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%')
          OR b.batchno LIKE CONCAT('%', search, '%') OR b.arnumber LIKE CONCAT('%', search, '%') OR g.grnnumber = search)
   ORDER BY IF(TRIM(sortorder) = 'desc', LPAD(b.id, 10, '0'), NULL) DESC, LPAD(b.id, 10, '0')
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- An intimation (Table: the GRN batch intimationno), the QC parameters set up for its item (Table1), and its inspection report
-- (Table2, by id or else the latest of the intimation) with the observed values (Table3).
CREATE PROCEDURE pr_getintimationdetails(coid INT, boid INT, fyid INT, id BIGINT, intimationno BIGINT)
BEGIN
  DECLARE v_ins INT;
  SELECT IFNULL(NULLIF(id, 0), (SELECT MAX(x.id) FROM qcinspection x WHERE x.qcintimationno = intimationno)) INTO v_ins;
  SELECT b.id AS intimationno, g.grndate AS intimationdate, g.id AS grnid, g.grnnumber AS grnno, g.grndate, g.suplid AS supplierid, p.name AS supplier,
         b.itemid, i.itemname, b.brandid, b.batchno, b.arnumber AS arno, b.mfgdate, b.expirydate, b.quantity AS grnqty, b.sampleqty
    FROM db_mm.grnbatchwise b JOIN db_mm.grn g ON g.id = b.grnid LEFT JOIN db_mm.itemmaster i ON i.id = b.itemid
    LEFT JOIN db_masters.party p ON p.id = g.suplid
   WHERE b.id = IFNULL(NULLIF(intimationno, 0), (SELECT q.qcintimationno FROM qcinspection q WHERE q.id = v_ins));
  SELECT d.testid, s.qctestname, d.qctestid AS qcparameterid, pr.name AS qcparametername, d.qcvaluetypeid, d.qcstdvalue1, d.qcstdvalue2
    FROM qcsetupdetail d JOIN qcsetup s ON s.id = d.testid JOIN qcitemtest x ON x.testid = d.testid LEFT JOIN qcparameter pr ON pr.id = d.qctestid
   WHERE x.itemid = (SELECT b.itemid FROM db_mm.grnbatchwise b
                      WHERE b.id = IFNULL(NULLIF(intimationno, 0), (SELECT q.qcintimationno FROM qcinspection q WHERE q.id = v_ins)))
     AND (d.itemid IS NULL OR d.itemid = x.itemid)
   ORDER BY d.testid, d.id;
  SELECT q.* FROM qcinspection q WHERE q.id = v_ins;
  SELECT d.* FROM qcinspectiondetail d WHERE d.inspectionid = v_ins ORDER BY d.id;
END //

-- statementtype Insert saves the inspection report of an intimation (hdr_qcinsrpt) with its observed values (hdr_qcdtlrpt);
-- Update replaces report id. A released report passes its result to the GRN batch (of a GRN not yet confirmed), whose incoming QC it is.
CREATE PROCEDURE pr_saveqcinspectionrpt(statementtype VARCHAR(20), hdr_qcinsrpt LONGTEXT, hdr_qcdtlrpt LONGTEXT)
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_qi;
  CREATE TEMPORARY TABLE tmp_qi AS
    SELECT NULLIF(j.coid, '') + 0 AS coid, NULLIF(j.boid, '') + 0 AS boid, NULLIF(j.id, '') + 0 AS id, NULLIF(j.testid, '') + 0 AS testid,
           NULLIF(j.testno, '') + 0 AS testno, NULLIF(j.qcintimationno, '') + 0 AS qcintimationno, db_general.fn_todate(j.qcintimationdate) AS qcintimationdate,
           NULLIF(j.qclablocationid, '') + 0 AS qclablocationid, NULLIF(j.arno, '') AS arno, db_general.fn_todate(j.date) AS date, NULLIF(j.grnno, '') AS grnno,
           db_general.fn_todate(j.grndate) AS grndate, NULLIF(j.grnid, '') + 0 AS grnid, NULLIF(j.grnqty, '') + 0 AS grnqty, NULLIF(j.itemid, '') + 0 AS itemid,
           NULLIF(j.brandid, '') + 0 AS brandid, db_general.fn_todate(j.mfgdate) AS mfgdate, db_general.fn_todate(j.expirydate) AS expirydate,
           NULLIF(j.batchno, '') AS batchno, NULLIF(j.qty, '') + 0 AS qty, NULLIF(j.sampleqty, '') + 0 AS sampleqty,
           db_general.fn_todate(j.samplecollectedon) AS samplecollectedon, NULLIF(j.qcby, '') + 0 AS qcby, db_general.fn_todate(j.nextqcdate) AS nextqcdate,
           db_general.fn_todate(j.releasedate) AS releasedate, IFNULL(NULLIF(j.okqty, ''), 0) + 0 AS okqty,
           IFNULL(NULLIF(j.quantityrejected, ''), 0) + 0 AS quantityrejected, j.remarks, j.generalobservations,
           IF(j.isdeviation IN ('1', 'true', 'True', 'Y'), 1, 0) AS isdeviation, NULLIF(j.deviationrefno, '') AS deviationrefno,
           db_general.fn_todate(j.deviationrefdt) AS deviationrefdt, NULLIF(j.deviationapprovedby, '') + 0 AS deviationapprovedby,
           db_general.fn_todate(j.deviationapprovedon) AS deviationapprovedon, NULLIF(j.createdby, '') + 0 AS createdby,
           NULLIF(j.modifiedby, '') + 0 AS modifiedby, NULLIF(j.supplierid, '') + 0 AS supplierid, NULLIF(j.refno, '') AS refno,
           db_general.fn_todate(j.refdate) AS refdate, db_general.fn_todate(j.inspectedon) AS inspectedon, j.apvlremarks
      FROM JSON_TABLE(hdr_qcinsrpt, '$[*]' COLUMNS(
             coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', id VARCHAR(20) PATH '$.id', testid VARCHAR(20) PATH '$.testid',
             testno VARCHAR(20) PATH '$.testno', qcintimationno VARCHAR(20) PATH '$.qcintimationno', qcintimationdate VARCHAR(30) PATH '$.qcintimationdate',
             qclablocationid VARCHAR(20) PATH '$.qclablocationid', arno VARCHAR(50) PATH '$.arno', date VARCHAR(30) PATH '$.date',
             grnno VARCHAR(50) PATH '$.grnno', grndate VARCHAR(30) PATH '$.grndate', grnid VARCHAR(20) PATH '$.grnid', grnqty VARCHAR(30) PATH '$.grnqty',
             itemid VARCHAR(20) PATH '$.itemid', brandid VARCHAR(20) PATH '$.brandid', mfgdate VARCHAR(30) PATH '$.mfgdate',
             expirydate VARCHAR(30) PATH '$.expirydate', batchno VARCHAR(50) PATH '$.batchno', qty VARCHAR(30) PATH '$.qty',
             sampleqty VARCHAR(30) PATH '$.sampleqty', samplecollectedon VARCHAR(30) PATH '$.samplecollectedon', qcby VARCHAR(20) PATH '$.qcby',
             nextqcdate VARCHAR(30) PATH '$.nextqcdate', releasedate VARCHAR(30) PATH '$.releasedate', okqty VARCHAR(30) PATH '$.okqty',
             quantityrejected VARCHAR(30) PATH '$.quantityrejected', remarks VARCHAR(500) PATH '$.remarks',
             generalobservations VARCHAR(1000) PATH '$.generalobservations', isdeviation VARCHAR(10) PATH '$.isdeviation',
             deviationrefno VARCHAR(50) PATH '$.deviationrefno', deviationrefdt VARCHAR(30) PATH '$.deviationrefdt',
             deviationapprovedby VARCHAR(20) PATH '$.deviationapprovedby', deviationapprovedon VARCHAR(30) PATH '$.deviationapprovedon',
             createdby VARCHAR(20) PATH '$.createdby', modifiedby VARCHAR(20) PATH '$.modifiedby', supplierid VARCHAR(20) PATH '$.supplierid',
             refno VARCHAR(50) PATH '$.refno', refdate VARCHAR(30) PATH '$.refdate', inspectedon VARCHAR(30) PATH '$.inspectedon',
             apvlremarks VARCHAR(500) PATH '$.apvlremarks')) j
     LIMIT 1;
  SELECT t.id INTO v_id FROM tmp_qi t;
  IF NOT EXISTS (SELECT 1 FROM tmp_qi t JOIN db_mm.grnbatchwise b ON b.id = t.qcintimationno) THEN
    SELECT 0 AS id, 'Intimation not found' AS message;
  ELSEIF EXISTS (SELECT 1 FROM tmp_qi t JOIN db_mm.grnbatchwise b ON b.id = t.qcintimationno WHERE t.okqty + t.quantityrejected > b.quantity) THEN
    SELECT 0 AS id, 'Accepted and rejected quantities exceed the quantity received' AS message;
  ELSEIF statementtype = 'Insert' AND EXISTS (SELECT 1 FROM tmp_qi t JOIN qcinspection q ON q.qcintimationno = t.qcintimationno) THEN
    SELECT 0 AS id, 'The intimation already has an inspection report' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM qcinspection q WHERE q.id = v_id)) THEN
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  ELSE
    IF statementtype = 'Update' THEN
      DELETE q FROM qcinspection q WHERE q.id = v_id;
      DELETE d FROM qcinspectiondetail d WHERE d.inspectionid = v_id;
    END IF;
    INSERT INTO qcinspection (id, coid, boid, testid, testno, qcintimationno, qcintimationdate, qclablocationid, arno, date, grnno, grndate, grnid, grnqty,
                              itemid, brandid, mfgdate, expirydate, batchno, qty, sampleqty, samplecollectedon, qcby, nextqcdate, releasedate, okqty,
                              quantityrejected, remarks, generalobservations, isdeviation, deviationrefno, deviationrefdt, deviationapprovedby,
                              deviationapprovedon, supplierid, refno, refdate, inspectedon, apvlremarks, createdby, modifiedby, modifiedon)
      SELECT IF(statementtype = 'Update', v_id, NULL), t.coid, t.boid, t.testid, t.testno, t.qcintimationno, t.qcintimationdate, t.qclablocationid,
             IFNULL(t.arno, b.arnumber), IFNULL(t.date, CURDATE()), IFNULL(t.grnno, g.grnnumber), IFNULL(t.grndate, g.grndate), b.grnid, b.quantity, b.itemid,
             b.brandid, IFNULL(t.mfgdate, b.mfgdate), IFNULL(t.expirydate, b.expirydate), IFNULL(t.batchno, b.batchno), t.qty, t.sampleqty,
             t.samplecollectedon, t.qcby, t.nextqcdate, t.releasedate, t.okqty, t.quantityrejected, t.remarks, t.generalobservations, t.isdeviation,
             t.deviationrefno, t.deviationrefdt, t.deviationapprovedby, t.deviationapprovedon, IFNULL(t.supplierid, g.suplid), t.refno, t.refdate,
             IFNULL(t.inspectedon, CURDATE()), t.apvlremarks, t.createdby, t.modifiedby, IF(statementtype = 'Update', NOW(), NULL)
        FROM tmp_qi t JOIN db_mm.grnbatchwise b ON b.id = t.qcintimationno JOIN db_mm.grn g ON g.id = b.grnid;
    SET v_id = IFNULL(v_id, LAST_INSERT_ID());
    INSERT INTO qcinspectiondetail (inspectionid, testid, qcparameterid, qcparametername, qcstdvalue1, qcstdvalue2, qcobservedvalue1, qcobservedvalue2,
                                    coid, boid, fyid, createdby)
      SELECT v_id, NULLIF(j.testid, '') + 0, NULLIF(j.qcparameterid, '') + 0, j.qcparametername, j.qcstdvalue1, j.qcstdvalue2, j.qcobservedvalue1,
             j.qcobservedvalue2, NULLIF(j.coid, '') + 0, NULLIF(j.boid, '') + 0, NULLIF(j.fyid, '') + 0, NULLIF(j.createdby, '') + 0
        FROM JSON_TABLE(IFNULL(hdr_qcdtlrpt, '[]'), '$[*]' COLUMNS(
               testid VARCHAR(20) PATH '$.testid', qcparameterid VARCHAR(20) PATH '$.qcparameterid', qcparametername VARCHAR(200) PATH '$.qcparametername',
               qcstdvalue1 VARCHAR(100) PATH '$.qcstdvalue1', qcstdvalue2 VARCHAR(100) PATH '$.qcstdvalue2',
               qcobservedvalue1 VARCHAR(100) PATH '$.qcobservedvalue1', qcobservedvalue2 VARCHAR(100) PATH '$.qcobservedvalue2',
               coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid', fyid VARCHAR(20) PATH '$.fyid', createdby VARCHAR(20) PATH '$.createdby')) j;
    UPDATE db_mm.grnbatchwise b JOIN tmp_qi t ON t.qcintimationno = b.id JOIN db_mm.grn g ON g.id = b.grnid AND g.isconfirmed = 0
       SET b.sampleqty = IFNULL(t.sampleqty, b.sampleqty), b.sampledate = IFNULL(t.samplecollectedon, b.sampledate), b.qcdate = IFNULL(t.inspectedon, CURDATE()),
           b.qcby = t.qcby, b.nextqcdate = t.nextqcdate, b.releasedate = t.releasedate, b.quantityrejected = t.quantityrejected
     WHERE t.releasedate IS NOT NULL;
    UPDATE db_mm.grn g JOIN db_mm.grnbatchwise x ON x.grnid = g.id JOIN tmp_qi t ON t.qcintimationno = x.id
       SET g.iqcdone = NOT EXISTS (SELECT 1 FROM db_mm.grnbatchwise b WHERE b.grnid = g.id AND b.releasedate IS NULL);
    SELECT v_id AS id, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_qi;
END //

DELIMITER ;
