-- Purchase service vouchers (saved from api/HR/HR/savepurchaseservice and api/FA/FA/savepurchaseservice, listed by the FA module):
-- the header (a supplier's bill for services, with its GST and TDS) and its rows by account head.
CREATE TABLE purchaseservice (
  id INT AUTO_INCREMENT PRIMARY KEY, coid INT, boid INT, fyid INT, spvno VARCHAR(200), spvdate DATE, partyid INT, partybillno VARCHAR(200),
  partybilldate DATE, remarks VARCHAR(200), isunderrcm TINYINT(1), tdsid INT, tdsamount DECIMAL(18,2), basicamount DECIMAL(18,2),
  disamount DECIMAL(18,2), igstamount DECIMAL(18,2), cgstamount DECIMAL(18,2), sgstamountt DECIMAL(18,2), roundoffamount DECIMAL(18,2),
  taxableamount DECIMAL(18,2), totalamount DECIMAL(18,2), tdspercent DECIMAL(18,2), subtrntypeid INT, reversecharges TINYINT(1),
  createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE purchaseservice_dtl (
  id INT AUTO_INCREMENT PRIMARY KEY, spvid INT, accountheadid INT, accounthead VARCHAR(200), basicamt DECIMAL(18,2), disamt DECIMAL(18,2),
  igstamt DECIMAL(18,2), cgstamt DECIMAL(18,2), sgstamt DECIMAL(18,2), taxableamt DECIMAL(18,2), totalamt DECIMAL(18,2),
  isitcallowed TINYINT(1), hsncode VARCHAR(200), gstid INT, igstrate DECIMAL(18,2), cgstrate DECIMAL(18,2), sgstrate DECIMAL(18,2));

DELIMITER //

-- statementtype Insert adds the voucher (the one row of header) with its rows and gives it the next number of its year when it has none;
-- Update changes the one its id names and replaces its rows. No supplier, no row, or the supplier's bill number a second time answers id 0.
CREATE PROCEDURE pr_savepurchaseservice(header LONGTEXT, detail LONGTEXT, statementtype VARCHAR(20), userid INT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_spv AS
    SELECT 
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.fyid, '') AS fyid, NULLIF(j.id, '') AS id, j.spvno,
           db_general.fn_todate(j.spvdate) AS spvdate, NULLIF(j.partyid, '') AS partyid, j.partybillno,
           db_general.fn_todate(j.partybilldate) AS partybilldate, j.remarks, IFNULL(j.isunderrcm, '') IN ('1', 'true') AS isunderrcm,
           NULLIF(j.tdsid, '') AS tdsid, NULLIF(j.tdsamount, '') AS tdsamount, NULLIF(j.basicamount, '') AS basicamount,
           NULLIF(j.disamount, '') AS disamount, NULLIF(j.igstamount, '') AS igstamount, NULLIF(j.cgstamount, '') AS cgstamount,
           NULLIF(j.sgstamountt, '') AS sgstamountt, NULLIF(j.roundoffamount, '') AS roundoffamount,
           NULLIF(j.taxableamount, '') AS taxableamount, NULLIF(j.totalamount, '') AS totalamount, NULLIF(j.tdspercent, '') AS tdspercent,
           NULLIF(j.subtrntypeid, '') AS subtrntypeid, IFNULL(j.reversecharges, '') IN ('1', 'true') AS reversecharges
      FROM JSON_TABLE(IFNULL(header, '[]'), '$[*]' COLUMNS(
         coid VARCHAR(200) PATH '$.coid', boid VARCHAR(200) PATH '$.boid', fyid VARCHAR(200) PATH '$.fyid', id VARCHAR(200) PATH '$.id',
         spvno VARCHAR(200) PATH '$.spvno', spvdate VARCHAR(200) PATH '$.spvdate', partyid VARCHAR(200) PATH '$.partyid',
         partybillno VARCHAR(200) PATH '$.partybillno', partybilldate VARCHAR(200) PATH '$.partybilldate',
         remarks VARCHAR(200) PATH '$.remarks', isunderrcm VARCHAR(200) PATH '$.isunderrcm', tdsid VARCHAR(200) PATH '$.tdsid',
         tdsamount VARCHAR(200) PATH '$.tdsamount', basicamount VARCHAR(200) PATH '$.basicamount',
         disamount VARCHAR(200) PATH '$.disamount', igstamount VARCHAR(200) PATH '$.igstamount',
         cgstamount VARCHAR(200) PATH '$.cgstamount', sgstamountt VARCHAR(200) PATH '$.sgstamountt',
         roundoffamount VARCHAR(200) PATH '$.roundoffamount', taxableamount VARCHAR(200) PATH '$.taxableamount',
         totalamount VARCHAR(200) PATH '$.totalamount', tdspercent VARCHAR(200) PATH '$.tdspercent',
         subtrntypeid VARCHAR(200) PATH '$.subtrntypeid', reversecharges VARCHAR(200) PATH '$.reversecharges')) j;
  SELECT t.id INTO v_id FROM tmp_spv t LIMIT 1;
  IF (SELECT COUNT(*) FROM tmp_spv t JOIN db_masters.party p ON p.id = t.partyid AND p.partytype = 'S') <> 1 THEN
    SELECT 0 AS id, 'One voucher of a supplier is required' AS message;
  ELSEIF JSON_LENGTH(IFNULL(detail, '[]')) = 0 THEN
    SELECT 0 AS id, 'At least one account row is required' AS message;
  ELSEIF statementtype NOT IN ('Insert', 'Update') OR (statementtype = 'Update' AND NOT EXISTS (SELECT 1 FROM purchaseservice p WHERE p.id = v_id)) THEN
    SELECT 0 AS id, 'Unknown statement type or voucher' AS message;
  ELSEIF EXISTS (SELECT 1 FROM purchaseservice p JOIN tmp_spv t ON t.partyid = p.partyid AND t.partybillno = p.partybillno AND p.fyid <=> t.fyid
                  WHERE IFNULL(t.partybillno, '') <> '' AND (statementtype = 'Insert' OR p.id <> v_id)) THEN
    SELECT 0 AS id, 'This bill of the supplier is already entered' AS message;
  ELSE
    IF statementtype = 'Insert' THEN
      INSERT INTO purchaseservice (spvno, createdby)
        SELECT IF(IFNULL(t.spvno, '') = '', (SELECT IFNULL(MAX(CAST(p.spvno AS UNSIGNED)), 0) + 1 FROM purchaseservice p WHERE p.fyid <=> t.fyid AND p.coid <=> t.coid),
                  t.spvno), userid
          FROM tmp_spv t;
      SET v_id = LAST_INSERT_ID();
    ELSE
      UPDATE purchaseservice p SET p.modifiedby = userid, p.modifiedon = NOW() WHERE p.id = v_id;
    END IF;
    UPDATE purchaseservice p JOIN tmp_spv t SET 
           p.coid = t.coid, p.boid = t.boid, p.fyid = t.fyid, p.spvdate = t.spvdate, p.partyid = t.partyid, p.partybillno = t.partybillno,
           p.partybilldate = t.partybilldate, p.remarks = t.remarks, p.isunderrcm = t.isunderrcm, p.tdsid = t.tdsid,
           p.tdsamount = t.tdsamount, p.basicamount = t.basicamount, p.disamount = t.disamount, p.igstamount = t.igstamount,
           p.cgstamount = t.cgstamount, p.sgstamountt = t.sgstamountt, p.roundoffamount = t.roundoffamount,
           p.taxableamount = t.taxableamount, p.totalamount = t.totalamount, p.tdspercent = t.tdspercent, p.subtrntypeid = t.subtrntypeid,
           p.reversecharges = t.reversecharges WHERE p.id = v_id;
    DELETE d FROM purchaseservice_dtl d WHERE d.spvid = v_id;
  INSERT INTO purchaseservice_dtl (
        accountheadid, accounthead, basicamt, disamt, igstamt, cgstamt, sgstamt, taxableamt, totalamt, isitcallowed, hsncode, gstid,
        igstrate, cgstrate, sgstrate, spvid)
    SELECT 
        NULLIF(j.accountheadid, ''), j.accounthead, NULLIF(j.basicamt, ''), NULLIF(j.disamt, ''), NULLIF(j.igstamt, ''),
        NULLIF(j.cgstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.taxableamt, ''), NULLIF(j.totalamt, ''),
        IFNULL(j.isitcallowed, '') IN ('1', 'true'), j.hsncode, NULLIF(j.gstid, ''), NULLIF(j.igstrate, ''), NULLIF(j.cgstrate, ''),
        NULLIF(j.sgstrate, ''), v_id
      FROM JSON_TABLE(IFNULL(detail, '[]'), '$[*]' COLUMNS(
           id VARCHAR(200) PATH '$.id', accountheadid VARCHAR(200) PATH '$.accountheadid', accounthead VARCHAR(200) PATH '$.accounthead',
           basicamt VARCHAR(200) PATH '$.basicamt', disamt VARCHAR(200) PATH '$.disamt', igstamt VARCHAR(200) PATH '$.igstamt',
           cgstamt VARCHAR(200) PATH '$.cgstamt', sgstamt VARCHAR(200) PATH '$.sgstamt', taxableamt VARCHAR(200) PATH '$.taxableamt',
           totalamt VARCHAR(200) PATH '$.totalamt', isitcallowed VARCHAR(200) PATH '$.isitcallowed', hsncode VARCHAR(200) PATH '$.hsncode',
           gstid VARCHAR(200) PATH '$.gstid', igstrate VARCHAR(200) PATH '$.igstrate', cgstrate VARCHAR(200) PATH '$.cgstrate',
           sgstrate VARCHAR(200) PATH '$.sgstrate')) j;
    SELECT p.id, p.spvno, IF(statementtype = 'Insert', 'Saved successfully', 'Updated successfully') AS message FROM purchaseservice p WHERE p.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_spv;
END //

-- A page of the vouchers of the year with the supplier's name (number, supplier or bill number LIKE search), then the total count.
CREATE PROCEDURE pr_getpurchaseservicelist(PageNumber INT, PageSize INT, coid INT, boid INT, fyid INT, sort VARCHAR(50), sortorder VARCHAR(10),
                                           search VARCHAR(200))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS s.id, s.spvno, s.spvdate, s.partyid, p.name AS partyname, s.partybillno, s.partybilldate, s.basicamount,
         s.taxableamount, s.igstamount, s.cgstamount, s.sgstamountt, s.tdsamount, s.totalamount, s.remarks
    FROM purchaseservice s LEFT JOIN db_masters.party p ON p.id = s.partyid
   WHERE (IFNULL(coid, 0) = 0 OR s.coid = coid) AND (IFNULL(fyid, 0) = 0 OR s.fyid = fyid)
     AND (IFNULL(search, '') = '' OR s.spvno LIKE CONCAT('%', search, '%') OR p.name LIKE CONCAT('%', search, '%')
          OR s.partybillno LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'partyname', p.name, LPAD(s.id, 10, '0')), NULL) DESC, IF(sort = 'partyname', p.name, LPAD(s.id, 10, '0'))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

-- The voucher, then its rows.
CREATE PROCEDURE pr_getpurchaseservicedata(coid INT, boid INT, id INT)
BEGIN
  SELECT s.*, p.name AS partyname FROM purchaseservice s LEFT JOIN db_masters.party p ON p.id = s.partyid WHERE s.id = id;
  SELECT d.* FROM purchaseservice_dtl d WHERE d.spvid = id ORDER BY d.id;
END //

DELIMITER ;
