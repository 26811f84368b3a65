-- db_mm: material management: items, stores and stock, GST rates and HSN codes, and their procedures.

CREATE TABLE gstmaster (
  id INT AUTO_INCREMENT PRIMARY KEY, description VARCHAR(200) NOT NULL, code VARCHAR(50),
  igst DECIMAL(9,2), cgst DECIMAL(9,2), sgst DECIMAL(9,2), cess DECIMAL(9,2),
  igstinputacid INT, cgstinputacid INT, sgstinputacid INT, cessinputacid INT,
  igstoutputacid INT, cgstoutputacid INT, sgstoutputacid INT, cessoutputacid INT,
  remarks VARCHAR(500), saleacid INT, purchaseacid INT,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE hsnmaster (
  id INT AUTO_INCREMENT PRIMARY KEY, hsncode VARCHAR(20) NOT NULL, gstid INT, cocnid INT,
  coid INT, boid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);

-- items; the item master owns them, every other module reads them
CREATE TABLE itemmaster (
  id INT AUTO_INCREMENT PRIMARY KEY,
  itemcategoryid INT, itemcode VARCHAR(200), itemname VARCHAR(500), itemalias VARCHAR(200), billingdescription VARCHAR(500), itemspecification VARCHAR(500),
  oldcode VARCHAR(200), specialcode VARCHAR(200), hsncode VARCHAR(200), taxrate DECIMAL(18,4), receivingunitid INT, issuingunitid INT,
  unitconversionfactor DECIMAL(18,4), itemimage VARCHAR(200), itemdrawing VARCHAR(200), openingstock DECIMAL(18,4), openingstockissuingunit DECIMAL(18,4), openingrate DECIMAL(18,4),
  openingvalue DECIMAL(18,4), landedrate DECIMAL(18,4), lastpurchaserate DECIMAL(18,4), eoq DECIMAL(18,4), moq DECIMAL(18,4), itemclassABC VARCHAR(200),
  minlevel DECIMAL(18,4), maxlevel DECIMAL(18,4), rol DECIMAL(18,4), previousitemid INT, coid INT, boid INT,
  isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME, deactivatedby INT,
  deactivatedon DATETIME, location VARCHAR(200), accessories VARCHAR(500), remarks VARCHAR(500), packing VARCHAR(200), gstid INT,
  mrp DECIMAL(18,4), drawingrefno VARCHAR(200), tomonitor TINYINT(1), model VARCHAR(200), make VARCHAR(200), itemmrp DECIMAL(18,4),
  leadtime INT);
-- item categories (a tree by parentid); the item master owns them
CREATE TABLE itemcategory (id INT AUTO_INCREMENT PRIMARY KEY, parentid INT NOT NULL DEFAULT 0, code VARCHAR(50), name VARCHAR(200) NOT NULL,
  purchaseitem TINYINT(1) NOT NULL DEFAULT 0, saleitem TINYINT(1) NOT NULL DEFAULT 0, coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP, modifiedby INT, modifiedon DATETIME);
CREATE TABLE store (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(200) NOT NULL, code VARCHAR(50), coid INT, boid INT, isactive TINYINT(1) NOT NULL DEFAULT 1);
-- every movement of stock: qty > 0 comes into the store, qty < 0 goes out; trantype/tranid name the document that moved it
CREATE TABLE stockledger (
  id INT AUTO_INCREMENT PRIMARY KEY, itemid INT NOT NULL, storeid INT, brandid INT, trantype VARCHAR(30) NOT NULL, tranid INT, tranno VARCHAR(50),
  trandate DATE, qty DECIMAL(18,4) NOT NULL, rate DECIMAL(18,4), batchno VARCHAR(50), arno VARCHAR(50), grnid INT, expirydate DATE, mfgdate DATE,
  coid INT, boid INT, fyid INT, createdby INT, createdon DATETIME DEFAULT CURRENT_TIMESTAMP);

INSERT INTO store (id, name, code, coid, boid) VALUES (1, 'Main Store', 'MS', 1, 1);

DELIMITER //

CREATE PROCEDURE pr_getgstData(coid INT, boid INT, Gstid INT)
BEGIN
  SELECT g.id AS gstid, g.description, g.code, g.igst, g.cgst, g.sgst, g.cess, g.igstinputacid, g.cgstinputacid, g.sgstinputacid,
         g.cessinputacid, g.igstoutputacid, g.cgstoutputacid, g.sgstoutputacid, g.cessoutputacid, g.remarks, g.coid, g.boid,
         g.createdby, g.createdon, g.saleacid, g.purchaseacid
    FROM gstmaster g WHERE g.id = Gstid;
END //

-- The rates in gstmaster (rows of gstmodel): statementtype Insert adds them, Update changes the rows their gstid names.
CREATE PROCEDURE pr_savegstmaster(statementtype VARCHAR(20), userid INT, gstmaster LONGTEXT)
BEGIN
  DECLARE v_id INT;
  CREATE TEMPORARY TABLE tmp_gst AS
    SELECT NULLIF(j.gstid, '') AS gstid, j.description, NULLIF(j.code, '') AS code, NULLIF(j.igst, '') AS igst, NULLIF(j.cgst, '') AS cgst,
           NULLIF(j.sgst, '') AS sgst, NULLIF(j.cess, '') AS cess, NULLIF(j.igstinputacid, '') AS igstinputacid,
           NULLIF(j.cgstinputacid, '') AS cgstinputacid, NULLIF(j.sgstinputacid, '') AS sgstinputacid, NULLIF(j.cessinputacid, '') AS cessinputacid,
           NULLIF(j.igstoutputacid, '') AS igstoutputacid, NULLIF(j.cgstoutputacid, '') AS cgstoutputacid,
           NULLIF(j.sgstoutputacid, '') AS sgstoutputacid, NULLIF(j.cessoutputacid, '') AS cessoutputacid, j.remarks,
           NULLIF(j.coid, '') AS coid, NULLIF(j.boid, '') AS boid, NULLIF(j.saleacid, '') AS saleacid, NULLIF(j.purchaseacid, '') AS purchaseacid
      FROM JSON_TABLE(gstmaster, '$[*]' COLUMNS(
             gstid VARCHAR(20) PATH '$.gstid', description VARCHAR(200) PATH '$.description', code VARCHAR(50) PATH '$.code',
             igst VARCHAR(20) PATH '$.igst', cgst VARCHAR(20) PATH '$.cgst', sgst VARCHAR(20) PATH '$.sgst', cess VARCHAR(20) PATH '$.cess',
             igstinputacid VARCHAR(20) PATH '$.igstinputacid', cgstinputacid VARCHAR(20) PATH '$.cgstinputacid',
             sgstinputacid VARCHAR(20) PATH '$.sgstinputacid', cessinputacid VARCHAR(20) PATH '$.cessinputacid',
             igstoutputacid VARCHAR(20) PATH '$.igstoutputacid', cgstoutputacid VARCHAR(20) PATH '$.cgstoutputacid',
             sgstoutputacid VARCHAR(20) PATH '$.sgstoutputacid', cessoutputacid VARCHAR(20) PATH '$.cessoutputacid',
             remarks VARCHAR(500) PATH '$.remarks', coid VARCHAR(20) PATH '$.coid', boid VARCHAR(20) PATH '$.boid',
             saleacid VARCHAR(20) PATH '$.saleacid', purchaseacid VARCHAR(20) PATH '$.purchaseacid')) j;
  IF EXISTS (SELECT 1 FROM tmp_gst t WHERE IFNULL(t.description, '') = '') THEN
    SELECT 0 AS id, 'Description is required' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO gstmaster (description, code, igst, cgst, sgst, cess, igstinputacid, cgstinputacid, sgstinputacid, cessinputacid,
                           igstoutputacid, cgstoutputacid, sgstoutputacid, cessoutputacid, remarks, saleacid, purchaseacid, coid, boid, createdby)
      SELECT t.description, t.code, t.igst, t.cgst, t.sgst, t.cess, t.igstinputacid, t.cgstinputacid, t.sgstinputacid, t.cessinputacid,
             t.igstoutputacid, t.cgstoutputacid, t.sgstoutputacid, t.cessoutputacid, t.remarks, t.saleacid, t.purchaseacid, t.coid, t.boid, userid
        FROM tmp_gst t;
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' THEN
    UPDATE gstmaster g JOIN tmp_gst t ON t.gstid = g.id
       SET g.description = t.description, g.code = t.code, g.igst = t.igst, g.cgst = t.cgst, g.sgst = t.sgst, g.cess = t.cess,
           g.igstinputacid = t.igstinputacid, g.cgstinputacid = t.cgstinputacid, g.sgstinputacid = t.sgstinputacid,
           g.cessinputacid = t.cessinputacid, g.igstoutputacid = t.igstoutputacid, g.cgstoutputacid = t.cgstoutputacid,
           g.sgstoutputacid = t.sgstoutputacid, g.cessoutputacid = t.cessoutputacid, g.remarks = t.remarks,
           g.saleacid = t.saleacid, g.purchaseacid = t.purchaseacid, g.modifiedby = userid, g.modifiedon = NOW();
    SELECT (SELECT CAST(MIN(t.gstid) AS SIGNED) FROM tmp_gst t) AS id, IF(ROW_COUNT() > 0, 'Updated successfully', 'GST rate not found') AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Unknown statement type ', statementtype) AS message;
  END IF;
  DROP TEMPORARY TABLE tmp_gst;
END //

CREATE PROCEDURE pr_gethsnData(coid INT, boid INT, hsnid INT)
BEGIN
  SELECT h.id AS hsnid, h.hsncode, h.gstid, g.description AS gst, g.igst, g.cgst, g.sgst, g.cess, h.cocnid, h.coid, h.boid
    FROM hsnmaster h LEFT JOIN gstmaster g ON g.id = h.gstid
   WHERE h.id = hsnid;
END //

-- statementtype Insert adds an HSN code with its GST rate; Update changes the code hsnid.
CREATE PROCEDURE pr_savehsnmaster(statementtype VARCHAR(20), userid INT, coid INT, boid INT, gstid INT, cocnid INT, hsncode VARCHAR(20), hsnid INT)
BEGIN
  IF IFNULL(hsncode, '') = '' THEN
    SELECT 0 AS id, 'HSN code is required' AS message;
  ELSEIF EXISTS (SELECT 1 FROM hsnmaster h WHERE h.hsncode = hsncode AND h.coid <=> coid AND h.id <> IFNULL(hsnid, 0)) THEN
    SELECT 0 AS id, 'HSN code already exists' AS message;
  ELSEIF statementtype = 'Insert' THEN
    INSERT INTO hsnmaster (hsncode, gstid, cocnid, coid, boid, createdby) VALUES (hsncode, gstid, cocnid, coid, boid, userid);
    SELECT LAST_INSERT_ID() AS id, 'Saved successfully' AS message;
  ELSEIF statementtype = 'Update' AND EXISTS (SELECT 1 FROM hsnmaster h WHERE h.id = hsnid) THEN
    UPDATE hsnmaster h SET h.hsncode = hsncode, h.gstid = gstid, h.cocnid = cocnid, h.modifiedby = userid, h.modifiedon = NOW()
     WHERE h.id = hsnid;
    SELECT hsnid AS id, 'Updated successfully' AS message;
  ELSE
    SELECT 0 AS id, CONCAT('Nothing to ', statementtype) AS message;
  END IF;
END //

DELIMITER ;
