-- db_sop, debit and credit notes of the invoice screen: a note to a customer (db_masters.party), optionally against an invoice.

CREATE TABLE drcrnote (id INT AUTO_INCREMENT PRIMARY KEY, noteno INT, notedate DATE, partyid INT, name VARCHAR(500), address VARCHAR(500),
  city VARCHAR(200), state VARCHAR(200), country VARCHAR(200), gstin VARCHAR(50), drcr CHAR(1), invid BIGINT, reasonid INT, taxableamt DECIMAL(18,4),
  igstamt DECIMAL(18,4), sgstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), totalamt DECIMAL(18,4), coid INT, boid INT, fyid INT, createdby INT,
  createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE drcrnotedetail (id INT AUTO_INCREMENT PRIMARY KEY, noteid INT NOT NULL, itemid INT, billedqty DECIMAL(18,4), noteqty DECIMAL(18,4),
  rate DECIMAL(18,4), taxableamt DECIMAL(18,4), gstid INT, igst DECIMAL(9,2), sgst DECIMAL(9,2), cgst DECIMAL(9,2), igstamt DECIMAL(18,4),
  sgstamt DECIMAL(18,4), cgstamt DECIMAL(18,4), totalamt DECIMAL(18,4), notetypeid INT);

DELIMITER //

-- Insert or Update a note (header SOPDrCrNoteHeaderModel, lines SOPDrCrNoteDetailModel, whose int ids come as 0 when not given); a new note
-- without a number gets the next number of its type (D or C) in the year. Refused (id 0) without a party, without D or C, or without lines.
CREATE PROCEDURE pr_savedrcrnote(action VARCHAR(20), userid INT, coid INT, boid INT, fyid INT, header LONGTEXT, detail LONGTEXT, accesstoken VARCHAR(500))
BEGIN
  DECLARE v_id INT;
  DROP TEMPORARY TABLE IF EXISTS tmp_note;
  CREATE TEMPORARY TABLE tmp_note AS
    SELECT NULLIF(NULLIF(j.id, ''), '0') AS id, NULLIF(NULLIF(j.noteno, ''), '0') AS noteno, db_general.fn_todate(j.notedate) AS notedate, NULLIF(NULLIF(j.partyid, ''), '0') AS partyid,
           j.name, j.address, j.city, j.state, j.country, j.gstin, UPPER(LEFT(j.drcr, 1)) AS drcr, NULLIF(NULLIF(j.invid, ''), '0') AS invid,
           NULLIF(NULLIF(j.reasonid, ''), '0') AS reasonid, NULLIF(j.taxableamt, '') AS taxableamt, NULLIF(j.igstamt, '') AS igstamt,
           NULLIF(j.sgstamt, '') AS sgstamt, NULLIF(j.cgstamt, '') AS cgstamt, NULLIF(j.totalamt, '') AS totalamt
      FROM JSON_TABLE(IFNULL(header, '[]'), '$[*]' COLUMNS(id VARCHAR(20) PATH '$.id', noteno VARCHAR(50) PATH '$.noteno',
             notedate VARCHAR(30) PATH '$.notedate', partyid VARCHAR(20) PATH '$.partyid', name VARCHAR(500) PATH '$.name',
             address VARCHAR(500) PATH '$.address', city VARCHAR(200) PATH '$.city', state VARCHAR(200) PATH '$.state',
             country VARCHAR(200) PATH '$.country', gstin VARCHAR(50) PATH '$.gstin', drcr VARCHAR(10) PATH '$.drcr', invid VARCHAR(20) PATH '$.invid',
             reasonid VARCHAR(20) PATH '$.reasonid', taxableamt VARCHAR(30) PATH '$.taxableamt', igstamt VARCHAR(30) PATH '$.igstamt',
             sgstamt VARCHAR(30) PATH '$.sgstamt', cgstamt VARCHAR(30) PATH '$.cgstamt', totalamt VARCHAR(30) PATH '$.totalamt')) j LIMIT 1;
  SET v_id = (SELECT t.id FROM tmp_note t);
  IF NOT EXISTS (SELECT 1 FROM tmp_note t WHERE t.partyid IS NOT NULL AND t.drcr IN ('D', 'C')) THEN
    SELECT 0 AS id, 'A party and a note type (D or C) are required' AS message;
  ELSEIF JSON_LENGTH(IFNULL(detail, '[]')) = 0 THEN
    SELECT 0 AS id, 'A note needs at least one line' AS message;
  ELSEIF action = 'Update' AND NOT EXISTS (SELECT 1 FROM drcrnote n WHERE n.id = v_id) THEN
    SELECT 0 AS id, 'Note not found' AS message;
  ELSE
    IF action = 'Update' THEN
      UPDATE drcrnote n JOIN tmp_note t ON t.id = n.id
         SET n.notedate = IFNULL(t.notedate, n.notedate), n.partyid = t.partyid, n.name = t.name, n.address = t.address, n.city = t.city,
             n.state = t.state, n.country = t.country, n.gstin = t.gstin, n.drcr = t.drcr, n.invid = t.invid, n.reasonid = t.reasonid,
             n.taxableamt = t.taxableamt, n.igstamt = t.igstamt, n.sgstamt = t.sgstamt, n.cgstamt = t.cgstamt, n.totalamt = t.totalamt,
             n.modifiedby = userid, n.modifiedon = NOW();
      DELETE FROM drcrnotedetail WHERE noteid = v_id;
    ELSE
      INSERT INTO drcrnote (noteno, notedate, partyid, name, address, city, state, country, gstin, drcr, invid, reasonid, taxableamt, igstamt, sgstamt,
             cgstamt, totalamt, coid, boid, fyid, createdby)
        SELECT IFNULL(t.noteno, (SELECT IFNULL(MAX(n.noteno), 0) + 1 FROM drcrnote n WHERE n.drcr = t.drcr AND n.coid <=> coid AND n.fyid <=> fyid)),
               IFNULL(t.notedate, CURDATE()), t.partyid, t.name, t.address, t.city, t.state, t.country, t.gstin, t.drcr, t.invid, t.reasonid,
               t.taxableamt, t.igstamt, t.sgstamt, t.cgstamt, t.totalamt, coid, boid, fyid, userid
          FROM tmp_note t;
      SET v_id = LAST_INSERT_ID();
    END IF;
    INSERT INTO drcrnotedetail (noteid, itemid, billedqty, noteqty, rate, taxableamt, gstid, igst, sgst, cgst, igstamt, sgstamt, cgstamt, totalamt, notetypeid)
      SELECT v_id, NULLIF(NULLIF(j.itemid, ''), '0'), NULLIF(j.billedqty, ''), NULLIF(j.noteqty, ''), NULLIF(j.rate, ''), NULLIF(j.taxableamt, ''), NULLIF(NULLIF(j.gstid, ''), '0'),
             NULLIF(j.igst, ''), NULLIF(j.sgst, ''), NULLIF(j.cgst, ''), NULLIF(j.igstamt, ''), NULLIF(j.sgstamt, ''), NULLIF(j.cgstamt, ''),
             NULLIF(j.totalamt, ''), NULLIF(NULLIF(j.notetypeid, ''), '0')
        FROM JSON_TABLE(detail, '$[*]' COLUMNS(itemid VARCHAR(20) PATH '$.itemid', billedqty VARCHAR(30) PATH '$.billedqty', noteqty VARCHAR(30) PATH '$.noteqty',
               rate VARCHAR(30) PATH '$.rate', taxableamt VARCHAR(30) PATH '$.taxableamt', gstid VARCHAR(20) PATH '$.gstid', igst VARCHAR(20) PATH '$.igst',
               sgst VARCHAR(20) PATH '$.sgst', cgst VARCHAR(20) PATH '$.cgst', igstamt VARCHAR(30) PATH '$.igstamt', sgstamt VARCHAR(30) PATH '$.sgstamt',
               cgstamt VARCHAR(30) PATH '$.cgstamt', totalamt VARCHAR(30) PATH '$.totalamt', notetypeid VARCHAR(20) PATH '$.notetypeid')) j;
    SELECT n.id, n.noteno, IF(action = 'Update', 'Updated successfully', 'Saved successfully') AS message FROM drcrnote n WHERE n.id = v_id;
  END IF;
  DROP TEMPORARY TABLE tmp_note;
END //

-- The note, then its lines with the item.
CREATE PROCEDURE pr_getDrCrDetail(coid INT, boid INT, id INT, accesstoken VARCHAR(500))
BEGIN
  SELECT n.id, n.noteno, n.notedate, n.partyid, n.name, n.address, n.city, n.state, n.country, n.gstin, n.drcr, n.invid, n.reasonid,
         n.taxableamt, n.igstamt, n.sgstamt, n.cgstamt, n.totalamt, n.coid, n.boid, n.fyid
    FROM drcrnote n WHERE n.id = id;
  SELECT d.id, d.noteid, d.itemid, i.itemcode, i.itemname, d.billedqty, d.noteqty, d.rate, d.taxableamt, d.gstid, d.igst, d.sgst, d.cgst,
         d.igstamt, d.sgstamt, d.cgstamt, d.totalamt, d.notetypeid
    FROM drcrnotedetail d LEFT JOIN db_mm.itemmaster i ON i.id = d.itemid WHERE d.noteid = id ORDER BY d.id;
END //

-- A page of the notes (type D or C when given; number or party LIKE search), then the total count.
CREATE PROCEDURE pr_getnotelist(PageNumber INT, PageSize INT, sort VARCHAR(50), sortorder VARCHAR(10), coid INT, boid INT, search VARCHAR(200),
  type VARCHAR(20), searchtype VARCHAR(20), accesstoken VARCHAR(500))
BEGIN
  DECLARE v_size INT DEFAULT IF(IFNULL(PageSize, 0) > 0, PageSize, 2147483647);
  DECLARE v_skip INT DEFAULT (GREATEST(IFNULL(PageNumber, 1), 1) - 1) * IF(IFNULL(PageSize, 0) > 0, PageSize, 0);
  SELECT SQL_CALC_FOUND_ROWS n.id, n.noteno, n.notedate, n.drcr, n.partyid, n.name, n.gstin, n.invid, n.taxableamt, n.igstamt, n.sgstamt, n.cgstamt, n.totalamt
    FROM drcrnote n
   WHERE (IFNULL(coid, 0) = 0 OR n.coid = coid) AND (IFNULL(type, '') = '' OR n.drcr = LEFT(type, 1))
     AND (IFNULL(search, '') = '' OR n.noteno = search OR n.name LIKE CONCAT('%', search, '%'))
   ORDER BY IF(sortorder = 'desc', IF(sort = 'noteno', LPAD(n.noteno, 10, '0'), IF(sort = 'name', n.name, LPAD(n.id, 10, '0'))), NULL) DESC,
            IF(sort = 'noteno', LPAD(n.noteno, 10, '0'), IF(sort = 'name', n.name, LPAD(n.id, 10, '0')))
   LIMIT v_skip, v_size;
  SELECT FOUND_ROWS() AS totalcount;
END //

DELIMITER ;
